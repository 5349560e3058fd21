using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// the game as the example runs it, with the server stand-in started here and PlayerPrefs in a temporary file
public static class Game
{
	/// <summary>
	/// The server, the prefs path and the URL are static and shared, so tests must never run in
	/// parallel.
	/// </summary>
	public static GameServer server;

	// a new install and a new server
	public static void install(int giftValue = 0, int maxBet = 50, int newMemberCredit = 100) {
		newPrefs();
		// Port 0 lets the system pick a free loopback port; stopping the listener frees it for the
		// server.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		server = new GameServer { giftValue = giftValue, maxBet = maxBet, newMemberCredit = newMemberCredit };
		server.start(port);
		ServicesUtil.url = "http://localhost:" + port + "/";
		restart();
	}

	public static void newPrefs() {
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
	}

	// the game started again, as a new process starts it
	public static void restart() {
		// Statics outlive a restart in one process, so they are reset; seed 7 repeats the same
		// reels every run.
		GameController.spinning = false;
		InputText.isKeyboardOpened = false;
		UnityEngine.Random.seed = 7;
		LanguageUtil.forceLanguage(UserUtil.getUser().lang);
		Program.start();
	}

	public static void play(params string[] commands) {
		foreach (string command in commands)
			Assert.Equal("", Program.command(command));
	}

	public static string text(string name) {
		return Program.find(name).GetComponent<TextMesh>().text;
	}

	public static bool visible(string name) {
		return Program.find(name) != null;
	}

	public static void fill(string email, string password = "abcd", bool date = true) {
		play("tap RegName", "type Ali", "type Veli", "type " + email, "type 5551234567", "tap RegPassword", "type " + password, "type " + password, "tap RegAgreement");
		if (date)
			play("tap RegBirthdate", "type 01.02.1990");
	}

	public static void register(string email = "ali@mail.example") {
		fill(email);
		play("tap Confirm");
	}

	// spins and waits for the reels and the win or loss to end
	public static void spin() {
		play("tap SpinButton", "wait 4");
	}
}
