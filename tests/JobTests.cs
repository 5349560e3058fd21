/*
 * Each test installs a new game against a new GameServer held in memory, drives it through Game
 * with tap, type, wait, send and back commands, and checks both what the scene shows and what the
 * server holds. Several tests change a server member directly and then call Game.restart, so a
 * value seen afterwards can only have come from the server. Restart keeps PlayerPrefs, so the
 * saved member carries over from one start to the next, and taps act on whatever form is open at
 * that moment.
 */
using UnityEngine;
using Xunit;

// one test a job of ../shared/JOBS.md, through the scripts as the example joins them
public class JobTests
{
	[Fact]
	public void splashOpensRegisterOrLogsTheSavedMemberInAgain() {
		Game.install();
		Assert.True(Game.visible("RegisterForm"));
		Game.register();
		// Credit 250 differs from the 100 a new member gets, so seeing it after restart shows the
		// saved member was logged in again with the server's data.
		Game.server.members[0].Credit = 250;
		Game.restart();
		Assert.False(Game.visible("UserForms"));
		Assert.Equal("250", Game.text("Credit"));
		// A changed password makes the next automatic login fail; the member is then expected back
		// as new, on the register form.
		Game.server.members[0].Password = "other";
		Game.restart();
		Assert.True(UserUtil.getUser().isNew);
		Assert.True(Game.visible("RegisterForm"));
	}

	[Fact]
	public void homeSceneTakesTheParametersAndTheReturningMember() {
		// Arguments are gift 0, MaxBet 2 and NewMemberCredit 70; the 70 is read back before any
		// member exists, so the parameters are fetched at start.
		Game.install(0, 2, 70);
		Assert.Equal(70, OptionsUtil.getOptions().newMemberCredit);
		Game.register();
		// Clearing the UID and adding ticket 50 on the server checks that restart sends the UID
		// again and takes the new ticket in; with no gift ticket the count is 1.
		Game.server.members[0].UID = null;
		Game.server.members[0].Tickets.Add(new GameServer.Ticket { ID = 50, GiftValue = 10 });
		Game.restart();
		// The bet starts at 1: the first tap gives 2 and the second is held back by MaxBet 2.
		Game.play("tap PlusBet", "tap PlusBet");
		Assert.Equal("2", Game.text("Bet"));
		Assert.Equal(UIDUtil.getUID(), Game.server.members[0].UID);
		Assert.Equal(1, UserUtil.getUser().getTicketCount());
		Animator star = Program.find("HeaderLogoStar").GetComponent<Animator>();
		// Clearing the animator's parameters first means blink can only have been set during the 3
		// seconds waited.
		star.parameters.Clear();
		Game.play("wait 3");
		Assert.True(star.parameters.ContainsKey("blink"));
	}

	[Fact]
	public void registerCreatesTheMemberInTheChosenLanguage() {
		Game.install(0, 50, 70);
		Game.fill("ali@mail.example");
		Game.play("tap RegLangTR", "tap Confirm");
		Assert.False(Game.visible("UserForms"));
		Assert.Equal("70", Game.text("Credit"));
		Assert.Equal("BAHİS", Game.text("BetTitle"));
		GameServer.Member member = Game.server.members[0];
		// 01.02.1990 is 7336 days after 01.01.1970, and 7336 × 86,400,000 ms gives 633830400000.
		Assert.Equal(new[] { "Ali", "Veli", "5551234567", "abcd", "/Date(633830400000)/" }, new[] { member.Name, member.Surname, member.Phone, member.Password, member.BirthDate });
		// GameServer stores 1 for the language tr.
		Assert.Equal(1, member.Language.ID);
	}

	[Fact]
	public void loginBringsBackTheCreditAndTickets() {
		// Gift value 300 gives the new member a ticket worth 300; credit 40, set on the server,
		// must reach the screen through the login after logout.
		Game.install(300);
		Game.register();
		Game.server.members[0].Credit = 40;
		Game.play("tap Profile", "tap Logout", "tap OpenLogin", "tap LoginEmail", "type ali@mail.example", "type abcd", "tap Login");
		Assert.False(Game.visible("UserForms"));
		Assert.Equal("40", Game.text("Credit"));
		Assert.Equal(300, UserUtil.getUser().getFirstValidNotWonTicket().value);
	}

	[Fact]
	public void betStaysWithinOneTheCreditAndMaxBet() {
		Game.install(0, 3);
		Game.register();
		// With MaxBet 3 and a start of 1, the four taps go 2, 3, 3, 3; the three minus taps then
		// go 2, 1, 1.
		Game.play("tap PlusBet", "tap PlusBet", "tap PlusBet", "tap PlusBet");
		Assert.Equal("3", Game.text("Bet"));
		Game.play("tap MinusBet", "tap MinusBet", "tap MinusBet");
		Assert.Equal("1", Game.text("Bet"));
		// Credit 2 now limits the bet below MaxBet 3, so two taps stop at 2.
		Game.server.members[0].Credit = 2;
		Game.restart();
		Game.play("tap PlusBet", "tap PlusBet");
		Assert.Equal("2", Game.text("Bet"));
	}

	[Fact]
	public void spinPaysOrTakesTheBetAndSendsTheGame() {
		Game.install();
		Game.register();
		// The PlusBet tap comes while the reels turn, and the bet staying at 1 shows it is ignored
		// then.
		Game.play("tap SlotKol", "tap PlusBet", "wait 2");
		Assert.Equal("1", Game.text("Bet"));
		// Whichever label shows is added to the start credit of 100, so a loss is expected to
		// carry its minus sign, and the server must hold the same sum.
		string won = Game.visible("Win") ? Game.text("WinValue") : Game.text("LostValue");
		Assert.Equal(100 + int.Parse(won) + "", Game.text("Credit"));
		Assert.Equal(100 + int.Parse(won), Game.server.members[0].Credit);
		Assert.Single(Game.server.games);
		Game.play("wait 2");
		// With credit 0 the bet shows 0, and a spin gives the zero-bet message without sending a
		// second game.
		Game.server.members[0].Credit = 0;
		Game.restart();
		Assert.Equal("0", Game.text("Bet"));
		Game.spin();
		Assert.Equal(LanguageUtil.getText("label.bet.zero"), Game.text("MessageText"));
		Assert.Single(Game.server.games);
	}

	[Fact]
	public void jackpotShowsAndUsesTheTicket() {
		Game.install(500);
		Game.register();
		// The loop stops once the ticket form shows, or after 20 spins.
		for (int i = 0; i < 20 && !Game.visible("TicketForm"); i++)
			Game.spin();
		GameServer.Ticket ticket = Game.server.members[0].Tickets[0];
		Assert.Equal(new[] { "500", "Ali Veli", "No " + ticket.ID }, new[] { Game.text("TicketWin"), Game.text("TicketName"), Game.text("TicketNo") });
		// The won ticket is used at once: inactive on the server and gone from the saved member's
		// count.
		Assert.Equal(0, ticket.IsActive);
		Assert.Equal(0, UserUtil.getUser().getTicketCount());
		Game.play("tap TicketOK");
		Assert.False(Game.visible("TicketForm"));
	}

	[Fact]
	public void profileShowsTheMemberAndSavesAPasswordAndLanguage() {
		Game.install();
		Game.register();
		Game.play("tap Profile");
		// The password shows as ****, and EN is ticked because no language was chosen at
		// registration.
		Assert.Equal(new[] { "Ali", "ali@mail.example", "01.02.1990", "****" }, new[] { Game.text("ProfileName"), Game.text("ProfileEmail"), Game.text("ProfileBirthdate"), Game.text("ProfilePassword") });
		Assert.True(Program.find("ProfileLangEN").GetComponent<CheckBox>().check);
		Game.play("tap ProfilePassword", "type wxyz", "type wxyz", "tap ProfileLangTR", "tap SaveProfile");
		Assert.Equal("wxyz", Game.server.members[0].Password);
		Assert.Equal(1, Game.server.members[0].Language.ID);
		// The loader must be gone once the save has gone through.
		Assert.False(Game.visible("Loader"));
	}

	[Fact]
	public void languageSwitchesLabelsAndMessages() {
		Game.install();
		// The language buttons already switch labels and messages before any member exists.
		Game.play("tap RegLangTR");
		Assert.Equal("ÜYE OL", Game.text("RegisterTitle"));
		Game.play("tap Confirm");
		Assert.Equal("Lütfen boş alanları doldurun.", Game.text("MessageText"));
		Game.play("tap MessageOK", "tap RegLangEN");
		Assert.Equal("REGISTER", Game.text("RegisterTitle"));
		Assert.Equal("BET", Game.text("BetTitle"));
	}

	[Fact]
	public void wonTicketsListOneARow() {
		Game.install(500);
		Game.register();
		// The gift ticket and ticket 60 are both marked used on the server, so the list has two
		// rows and no third.
		Game.server.members[0].Tickets[0].IsActive = 0;
		Game.server.members[0].Tickets.Add(new GameServer.Ticket { ID = 60, GiftValue = 200, IsActive = 0 });
		Game.restart();
		Game.play("tap Profile", "tap Tickets");
		TicketRow row = Program.find("TicketRow2").GetComponent<TicketRow>();
		// Value, found by name, reads 500, the gift ticket's value; the second row holds ticket
		// 60, worth 200.
		Assert.Equal(new[] { "500", "60", "200" }, new[] { Game.text("Value"), row.noText.text, row.valueText.text });
		Assert.False(Game.visible("TicketRow3"));
		Game.play("tap TicketsOK");
		Assert.True(Game.visible("ProfileForm"));
	}

	[Fact]
	public void payTableHidesTheBackgroundUntilOKOrBack() {
		Game.install();
		Game.register();
		// Both ways of closing are checked in turn, each reopening the table first.
		foreach (string close in new[] { "tap PayTableOK", "back" }) {
			Game.play("tap PayTable");
			Assert.True(Game.visible("PayTableForm"));
			Assert.False(Game.visible("Background"));
			Game.play(close);
			Assert.False(Game.visible("PayTableForm"));
			Assert.True(Game.visible("Background"));
		}
	}

	[Fact]
	public void soundTurnsOffAndOnAcrossStarts() {
		Game.install();
		Game.register();
		// Sound is turned off before restart, so no sound playing after it shows the setting was
		// kept.
		Game.play("tap Sound");
		Game.restart();
		Game.play("tap SpinButton");
		Assert.DoesNotContain("sound playing", Program.show());
		// The wait of 4 seconds lets the first spin end before sound is turned on and a second
		// spin starts.
		Game.play("wait 4", "tap Sound", "tap SpinButton");
		Assert.Contains("sound playing: spin", Program.show());
	}

	[Fact]
	public void logoutForgetsTheMemberOptionsAndUID() {
		Game.install();
		Game.register();
		string uid = UIDUtil.getUID();
		Game.play("tap Profile", "tap Logout");
		Assert.True(Game.visible("RegisterForm"));
		Assert.True(UserUtil.getUser().isNew);
		Assert.Equal("", PlayerPrefs.GetString("options"));
		Assert.NotEqual(uid, UIDUtil.getUID());
	}

	[Fact]
	public void backKeyClosesMessageThenWindowThenQuits() {
		Game.install();
		// The first back, with a text field tapped, must not bring up the quit window.
		Game.play("tap RegName", "back");
		Assert.False(Game.visible("QuitWin"));
		Game.play("type Ali");
		Game.register();
		Game.play("tap Profile", "tap Tickets", "back");
		Assert.True(Game.visible("ProfileForm"));
		// While the loader shows, back is ignored and the profile stays open.
		Program.find("UITools").GetComponent<UITools>().showLoader("msg.saving");
		Game.play("back");
		Assert.True(Game.visible("ProfileForm"));
		Program.find("UITools").GetComponent<UITools>().hideLoader();
		// Two more backs close the profile and then open the quit window.
		Game.play("back", "back");
		Assert.True(Game.visible("QuitWin"));
		Assert.Equal("the game has quit\n", Program.command("tap QuitOK"));
	}

	[Fact]
	public void notificationShowsItsText() {
		Game.install();
		// The send command calls onReceiveNotification on UserController with the rest of the line
		// as its text.
		Game.play("send UserController onReceiveNotification A new ticket waits");
		Assert.Equal("A new ticket waits", Game.text("MessageText"));
	}

	[Fact]
	public void installUIDReachesTheServerAndIsNewAfterLogout() {
		Game.install();
		Game.register();
		Assert.Equal(UIDUtil.getUID(), Game.server.members[0].UID);
		Game.play("tap Profile", "tap Logout");
		// A second member registered after logout gets a UID different from the first member's.
		Game.register("veli@mail.example");
		Assert.Equal(UIDUtil.getUID(), Game.server.members[1].UID);
		Assert.NotEqual(Game.server.members[0].UID, Game.server.members[1].UID);
		Assert.Equal(Game.server.members[1].UID, UserUtil.getUser().uid);
	}
}
