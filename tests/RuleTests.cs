/*
 * Theories drive the game into one pay-table rule or one refusal each and compare the result with
 * the credit, with the language file's message or with what the server stores; two facts call
 * UserUtil and AudioManager directly on new PlayerPrefs, with no server. Messages are compared
 * through LanguageUtil.getText, so the expectations follow the language file, not fixed text.
 */
using System.Collections;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// the rules, branches and error paths that the jobs rest on
public class RuleTests
{
	[Theory]
	[InlineData(3, 3, 3, 1000)]
	[InlineData(1, 1, 1, 250)]
	[InlineData(2, 2, 2, 150)]
	[InlineData(6, 6, 6, 100)]
	[InlineData(5, 5, 5, 50)]
	[InlineData(4, 4, 4, 20)]
	[InlineData(1, 2, 1, 10)]
	[InlineData(2, 8, 2, 4)]
	[InlineData(4, 6, 5, 3)]
	[InlineData(8, 2, 3, 2)]
	[InlineData(8, 3, 1, -1)]
	public void payTablePaysTheBetTimes(int first, int second, int third, int times) {
		Game.install();
		Game.register();
		Game.play("tap PlusBet");
		GameController game = Program.find("GameController").GetComponent<GameController>();
		// InlineData counts reels from 1 and the enum from 0, so 3 becomes slotItem3.
		SlotItemType[] reels = { (SlotItemType)(first - 1), (SlotItemType)(second - 1), (SlotItemType)(third - 1) };
		// The private slotTypes field is set by reflection and onSpinComplete is called directly,
		// so no spin or randomness is involved.
		typeof(GameController).GetField("slotTypes", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, reels);
		game.onSpinComplete();
		// The bet is 2 after one tap: three 3s pay 2 × 1000 for a credit of 2100, while 8, 3, 1 is
		// -1 for a credit of 98.
		Assert.Equal(100 + 2 * times + "", Game.text("Credit"));
		Assert.Equal(100 + 2 * times, Game.server.members[0].Credit);
	}

	[Theory]
	[InlineData("tap RegRePassword|type abce", "msg.password.match.error")]
	[InlineData("tap RegSurname|type ", "msg.fill.blank.fields")]
	[InlineData("tap RegEmail|type ali@mail", "msg.email.not.valid")]
	[InlineData("tap RegPassword|type abc|type abc", "msg.password.min.char")]
	[InlineData("no date", "msg.date.not.valid")]
	[InlineData("tap RegAgreement", "msg.check.agreement")]
	[InlineData("taken", "msg.check.fields")]
	public void registerRefusesWithItsMessage(string mistake, string code) {
		Game.install();
		// A member with the same e-mail makes GameServer refuse with 409, which is expected to
		// show as msg.check.fields.
		if (mistake == "taken")
			Game.server.members.Add(new GameServer.Member { ID = 9, Email = "ali@mail.example" });
		Game.fill("ali@mail.example", "abcd", mistake != "no date");
		// Each mistake is a list of commands split at |, run after the form is filled: a second
		// RegAgreement tap unticks the agreement, and type with nothing after it leaves the
		// surname empty.
		if (mistake.StartsWith("tap"))
			Game.play(mistake.Split('|'));
		Game.play("tap Confirm");
		Assert.Equal(LanguageUtil.getText(code), Game.text("MessageText"));
		Assert.True(Game.visible("RegisterForm"));
	}

	[Theory]
	[InlineData("ali@mail", "abcd", "msg.email.not.valid")]
	[InlineData("ali@mail.example", "", "msg.fill.blank.fields")]
	[InlineData("ali@mail.example", "abce", "msg.check.fields")]
	public void loginRefusesWithItsMessage(string email, string password, string code) {
		Game.install();
		// The member exists on the server with password abcd, so a login with abce is refused by
		// the server's password check.
		Game.server.members.Add(new GameServer.Member { ID = 9, Email = "ali@mail.example", Password = "abcd" });
		Game.play("tap OpenLogin", "tap LoginEmail", "type " + email, "type " + password, "tap Login");
		Assert.Equal(LanguageUtil.getText(code), Game.text("MessageText"));
		Assert.True(Game.visible("LoginForm"));
	}

	[Theory]
	[InlineData("wxyz", "wxya", "msg.password.match.error")]
	[InlineData("abc", "abc", "msg.password.min.char")]
	public void profileRefusesAPasswordWithItsMessage(string password, string repeat, string code) {
		Game.install();
		Game.register();
		Game.play("tap Profile", "tap ProfilePassword", "type " + password, "type " + repeat, "tap SaveProfile");
		Assert.Equal(LanguageUtil.getText(code), Game.text("MessageText"));
		// The server's password is still abcd, so the refused change was not sent.
		Assert.Equal("abcd", Game.server.members[0].Password);
	}

	[Fact]
	public void updateUserKeepsATicketUsedHereAndReturnsIt() {
		Game.newPrefs();
		// Saved tickets: 1 used and 2 active; the server's tickets 1, 2 and 3 are all active.
		UserUtil.saveUser(new User { isNew = false, tickets = new[] { new Ticket { no = "1" }, new Ticket { no = "2", isActive = true } } });
		User fromServer = new User { tickets = new[] { new Ticket { no = "1", isActive = true }, new Ticket { no = "2", isActive = true }, new Ticket { no = "3", isActive = true } } };
		// Ticket 1 was used here but the server still holds it active, so it stays inactive and is
		// returned; 2 matches, and 3 has no saved ticket, so both stay active.
		ArrayList used = UserUtil.updateUser(fromServer);
		Assert.Equal("1", ((Ticket)Assert.Single(used)).no);
		User saved = UserUtil.getUser();
		Assert.Equal(new[] { false, true, true }, new[] { saved.tickets[0].isActive, saved.tickets[1].isActive, saved.tickets[2].isActive });
		// isNew is copied from the saved member, which is false.
		Assert.False(saved.isNew);
	}

	[Fact]
	public void aSoundIsNotRestartedWithinAFifthOfASecond() {
		Game.newPrefs();
		AudioSource sound = new GameObject("Sound").AddComponent<AudioSource>();
		AudioManager.playAudio(sound);
		sound.Stop();
		// Coming right after the first play, this call is held back; after 250 ms, more than a
		// fifth of a second, the sound plays again.
		AudioManager.playAudio(sound);
		Assert.False(sound.isPlaying);
		Thread.Sleep(250);
		AudioManager.playAudio(sound);
		Assert.True(sound.isPlaying);
	}
}
