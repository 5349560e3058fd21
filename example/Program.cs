// The start, a plain stand-in for Unity's part and no more: builds scene 0 and, on Application.LoadLevel(1),
// scene 1 in code (objects, components, the fields that the Inspector holds), runs the frames, takes touches,
// typing and keys from the console and prints the screen as text. Art and animation clips are blank placeholders.
// Start: dotnet run --project example [server address] [PlayerPrefs file]
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public class Program
{
	/// <summary>
	/// The optional first argument replaces the server address and the optional second names the
	/// prefs file, which is slot.prefs.json otherwise. The path is set before start() because
	/// setting it loads that file into memory, and any read made earlier would see an empty store.
	/// </summary>
	public static void Main(string[] args) {
		if (args.Length > 0)
			ServicesUtil.url = args[0];
		PlayerPrefs.path = args.Length > 1 ? args[1] : "slot.prefs.json";
		start();
		Console.WriteLine("commands: tap NAME, type TEXT, back, send NAME METHOD [TEXT], wait SECONDS, show");
		string line;
		// Runs one command per console line until the game quits or input ends, when ReadLine
		// gives null. Each command's reply, possibly empty, is printed as it is.
		while (!Engine.quit && (line = Console.ReadLine()) != null)
			Console.Write(command(line));
		Console.WriteLine("quit");
	}

	/// <summary>
	/// The loader must be installed before load(0), which clears every object, component and timer
	/// and then calls it. The one second of frames lets scene 0 wake, start and fire its first
	/// timers before the first prompt appears.
	/// </summary>
	public static void start() {
		Engine.quit = false;
		Engine.loader = build;
		Engine.load(0);
		Engine.run(1f);
	}

	// one console command, then half a second of frames, or the seconds waited
	public static string command(string line) {
		// Only the first space separates the command from its argument, so "type John Smith"
		// passes "John Smith" whole.
		string[] words = line.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1] : "";
		// Used only by send, which takes up to three parts: "send Slot1 spin fast now" gives
		// object Slot1, method spin and text "fast now".
		string[] send = arg.Split(' ', 3);
		// Read before any frame runs, so the type branch sees the keyboard that was open when the
		// command arrived.
		TouchScreenKeyboard keyboard = TouchScreenKeyboard.current;
		DateTime date;
		// A wait whose argument is not a number leaves seconds at 0 from TryParse, and run(0) then
		// runs no frame at all.
		float seconds = 0.5f;
		if (words[0] == "show")
			return show();
		else if (words[0] == "wait")
			float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
		else if (words[0] == "back")
			Input.down = KeyCode.Escape;
		else if (words[0] == "tap" && find(arg) != null) {
			// Every active object gets the down event before any object gets the up event, and
			// both events name the same target. ToArray lets handlers add objects without breaking
			// the loop.
			GameObject target = find(arg);
			foreach (GameObject o in Engine.objects.ToArray())
				if (o.activeInHierarchy)
					o.SendMessage("OnFingerDown", new FingerDownEvent { Selection = target });
			foreach (GameObject o in Engine.objects.ToArray())
				if (o.activeInHierarchy)
					o.SendMessage("OnFingerUp", new FingerUpEvent { Selection = target });
		} else if (words[0] == "send" && send.Length > 1 && find(send[0]) != null) {
			// The optional text goes as the single argument where the method takes one. An unknown
			// method name is passed over without a message.
			find(send[0]).SendMessage(send[1], send.Length > 2 ? send[2] : null);
		} else if (words[0] == "type" && AndroidJavaObject.shown != null && DateTime.TryParseExact(arg, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) {
			((AndroidJavaProxy)AndroidJavaObject.shown.args[1]).Invoke("onDateSet", new object[] { null, date.Year, date.Month - 1, date.Day });
			// The month went over above as Month - 1, counted from 0, so "05.03.1990" gives 1990,
			// 2, 5. Clearing shown closes the dialog, so a later type command reaches the keyboard
			// branch.
			AndroidJavaObject.shown = null;
		} else if (words[0] == "type" && keyboard != null && !keyboard.done) {
			// One frame runs with the text in place while done is still false, and only then is
			// done set. Scripts therefore see the typed text before the keyboard reports that it
			// is finished.
			keyboard.text = arg;
			Engine.frame();
			keyboard.done = true;
		} else
			return "can't: " + line + "\n";
		// After a successful command, half a second of frames runs, or the seconds waited. A
		// command that quits the game stops the run early and is reported.
		Engine.run(seconds);
		return Engine.quit ? "the game has quit\n" : "";
	}

	public static GameObject find(string name) {
		// Gives the first active object with exactly this name, or null. Objects under a hidden
		// form are inactive and cannot be found, so tapping them answers can't.
		return Engine.objects.Find(o => o.name == name && o.activeInHierarchy);
	}

	// every visible object with its text, and the sounds playing
	public static string show() {
		StringBuilder screen = new StringBuilder();
		foreach (GameObject o in Engine.objects) {
			if (!o.activeInHierarchy)
				continue;
			// Two spaces per ancestor show the hierarchy. Children of an inactive parent are
			// skipped too, since activeInHierarchy checks the whole chain.
			for (Transform t = o.transform.parent; t != null; t = t.parent)
				screen.Append("  ");
			TextMesh text = o.GetComponent<TextMesh>();
			screen.Append(o.name + (text == null ? "" : ": " + text.text) + "\n");
		}
		// Sounds are looked up across every component, not only those on visible objects.
		foreach (Component c in Engine.components)
			if (c is AudioSource && ((AudioSource)c).isPlaying)
				screen.Append("sound playing: " + ((AudioSource)c).clip.name + "\n");
		return screen.ToString();
	}

	/// <summary>
	/// Level 0 builds only the splash screen, and every other number builds the home scene.
	/// Engine.load has already cleared the previous scene by the time this runs.
	/// </summary>
	static void build(int level) {
		if (level == 0)
			new GameObject("SplashScreen").AddComponent<SplashScreen>();
		else
			buildHome();
	}

	/// <summary>
	/// A null parent makes a root object. Passing false for active hides the object and, through
	/// activeInHierarchy, everything under it.
	/// </summary>
	static GameObject make(string name, GameObject parent, bool active = true) {
		GameObject o = new GameObject(name, parent);
		o.SetActive(active);
		return o;
	}

	/// <summary>
	/// With a text code, a GUITextLanguage is added and given the code. Without one, the text is
	/// left for the scripts to set.
	/// </summary>
	static TextMesh label(string name, GameObject parent, string textCode = null) {
		TextMesh text = make(name, parent).AddComponent<TextMesh>();
		if (textCode != null)
			text.gameObject.AddComponent<GUITextLanguage>().textCode = textCode;
		return text;
	}

	static Button button(string name, GameObject parent, GameObject target, string message) {
		Button button = make(name, parent).AddComponent<Button>();
		button.messageTarget = target;
		button.messageName = message;
		return button;
	}

	/// <summary>
	/// An input is a label whose TextMesh the InputText writes to. Its cursor is a hidden child
	/// named after it, such as RegNameCursor.
	/// </summary>
	static InputText input(string name, GameObject parent, bool password = false, bool datePicker = false) {
		InputText input = label(name, parent).gameObject.AddComponent<InputText>();
		input.textMesh = input.GetComponent<TextMesh>();
		input.password = password;
		input.datePicker = datePicker;
		input.selected = make(name + "Cursor", input.gameObject, false);
		return input;
	}

	/// <summary>
	/// Links each input to the one after it, and the last keeps no next: chain(a, b, c) sets a.next
	/// = b and b.next = c. A single input changes nothing.
	/// </summary>
	static void chain(params InputText[] inputs) {
		for (int i = 0; i + 1 < inputs.Length; i++)
			inputs[i].next = inputs[i + 1];
	}

	static CheckBox check(string name, GameObject parent, GameObject target = null, string message = null) {
		// The button is made before the CheckBox exists, so its target is set just after to the
		// check box's own object. That object then receives onClickButton.
		CheckBox check = button(name, parent, null, "onClickButton").gameObject.AddComponent<CheckBox>();
		check.GetComponent<Button>().messageTarget = check.gameObject;
		// Two children, [x] and [ ], give the checked and unchecked looks. Target and message stay
		// null when none is given.
		check.checkedObj = make("[x]", check.gameObject);
		check.uncheckedObj = make("[ ]", check.gameObject);
		check.messageTarget = target;
		check.messageName = message;
		return check;
	}

	/// <summary>
	/// All fields below are filled straight after AddComponent, before any frame runs. Engine calls
	/// Awake only at the start of the next frame, so scripts find their fields set when they wake.
	/// </summary>
	static void buildHome() {
		Camera.main = make("Camera", null).AddComponent<Camera>();
		GameObject game = make("GameController", null), users = make("UserController", null), tools = make("UITools", null);
		GameObject background = make("Background", null);
		make("HeaderLogoStar", null).AddComponent<Animator>().gameObject.AddComponent<HeaderLogoStar>();
		label("BetTitle", null, "label.bet");
		TextMesh bet = label("Bet", null);
		label("CreditTitle", null, "label.credit");
		TextMesh credit = label("Credit", null);
		// Slots are numbered from 1, and each reports to GameController through onSpinComplete.
		GameObject[] slots = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			Slot slot = make("Slot" + (i + 1), null).AddComponent<Slot>();
			slot.slotNumber = i + 1;
			slot.messageTarget = game;
			slot.messageName = "onSpinComplete";
			slots[i] = slot.gameObject;
		}
		// Win, Lost and Jackpot start hidden. label always makes active objects, so JackpotLabel
		// is hidden right after it is made.
		GameObject win = make("Win", null, false), lost = make("Lost", null, false), jackpot = make("Jackpot", null, false);
		label("WinTitle", win, "label.win");
		TextMesh winValue = label("WinValue", win);
		label("LostTitle", lost, "label.lost");
		TextMesh lostValue = label("LostValue", lost);
		GameObject jackpotLabel = label("JackpotLabel", null, "label.jackpot").gameObject;
		jackpotLabel.SetActive(false);
		button("MinusBet", null, game, "onClickMinusBet");
		button("PlusBet", null, game, "onClickPlusBet");
		button("Profile", null, game, "onClickProfile");
		button("Sound", null, game, "onClickSound");
		button("PayTable", null, users, "onClickPayTable");
		// The spin button and the SlotKol object send the same message to GameController, giving
		// two ways to start a spin.
		SpinButton spin = make("SpinButton", null).AddComponent<SpinButton>();
		spin.messageTarget = game;
		spin.messageName = "onClickSlotKol";
		button("SlotKol", null, game, "onClickSlotKol").gameObject.AddComponent<SlotKol>();

		// The forms root and each form all start hidden. A form shows only when both it and
		// UserForms are active.
		GameObject forms = make("UserForms", null, false);
		GameObject register = make("RegisterForm", forms, false);
		label("RegisterTitle", register, "label.register");
		InputText regName = input("RegName", register), regSurname = input("RegSurname", register), regEmail = input("RegEmail", register);
		InputText regPhone = input("RegPhone", register), regBirthdate = input("RegBirthdate", register, false, true);
		InputText regPassword = input("RegPassword", register, true), regRePassword = input("RegRePassword", register, true);
		// These are two separate chains, one for the contact fields and one for the password pair.
		// The birthdate input opens a date picker and is in neither chain.
		chain(regName, regSurname, regEmail, regPhone);
		chain(regPassword, regRePassword);
		regEmail.inputType = TouchScreenKeyboardType.EmailAddress;
		regPhone.inputType = TouchScreenKeyboardType.PhonePad;
		CheckBox regAgreement = check("RegAgreement", register);
		label("AgreementText", register, "label.agreement");
		CheckBox regLangEN = check("RegLangEN", register, users, "onRegENClick"), regLangTR = check("RegLangTR", register, users, "onRegTRClick");
		button("Confirm", register, users, "onClickConfirm");
		button("OpenLogin", register, users, "openLogin");

		GameObject login = make("LoginForm", forms, false);
		label("LoginTitle", login, "label.login");
		InputText loginEmail = input("LoginEmail", login), loginPassword = input("LoginPassword", login, true);
		chain(loginEmail, loginPassword);
		button("Login", login, users, "onClickLogin");
		button("OpenRegister", login, users, "openRegister");

		GameObject ticket = make("TicketForm", forms, false);
		TextMesh ticketDearName = label("TicketDearName", ticket), ticketWin = label("TicketWin", ticket);
		TextMesh ticketName = label("TicketName", ticket), ticketNo = label("TicketNo", ticket);
		button("TicketOK", ticket, users, "onClickTicketOK");

		GameObject payTable = make("PayTableForm", forms, false);
		label("PayTableTitle", payTable, "label.pay.table");
		button("PayTableOK", payTable, users, "onClickPayTableOK");

		GameObject profile = make("ProfileForm", forms, false);
		label("ProfileTitle", profile, "label.profile");
		TextMesh profileName = label("ProfileName", profile), profileSurname = label("ProfileSurname", profile);
		TextMesh profileEmail = label("ProfileEmail", profile), profilePhone = label("ProfilePhone", profile);
		TextMesh profileBirthdate = label("ProfileBirthdate", profile);
		InputText profilePassword = input("ProfilePassword", profile, true), profileRePassword = input("ProfileRePassword", profile, true);
		chain(profilePassword, profileRePassword);
		CheckBox profileLangEN = check("ProfileLangEN", profile, users, "onProfileENClick");
		CheckBox profileLangTR = check("ProfileLangTR", profile, users, "onProfileTRClick");
		button("SaveProfile", profile, users, "onClickSaveProfile");
		button("ProfileOK", profile, users, "onClickProfileOK");
		button("Tickets", profile, users, "onClickTickets");
		button("Logout", profile, users, "onClickLogout");

		GameObject tickets = make("TicketsForm", forms, false);
		label("TicketsTitle", tickets, "label.tickets");
		// Three rows, each with a No label and a Value label, are handed to UserController as
		// ticketRows.
		TicketRow[] rows = new TicketRow[3];
		for (int i = 0; i < rows.Length; i++) {
			rows[i] = make("TicketRow" + (i + 1), tickets).AddComponent<TicketRow>();
			rows[i].noText = label("No", rows[i].gameObject);
			rows[i].valueText = label("Value", rows[i].gameObject);
		}
		button("TicketsOK", tickets, users, "onClicTicketsOK");

		// The message, loader and quit windows start hidden, and their buttons send to the UITools
		// object itself.
		UITools ui = tools.AddComponent<UITools>();
		ui.messageWin = make("MessageWin", tools, false);
		ui.messageText = label("MessageText", ui.messageWin);
		button("MessageOK", ui.messageWin, tools, "onClickOK");
		ui.loader = make("Loader", tools, false);
		ui.loaderText = label("LoaderText", ui.loader);
		ui.quitWin = make("QuitWin", tools, false);
		label("QuitText", ui.quitWin, "msg.quit");
		button("QuitOK", ui.quitWin, tools, "onClickQuitOK");
		button("QuitCancel", ui.quitWin, tools, "onClickQuitCancel");

		GameController gc = game.AddComponent<GameController>();
		gc.guiTextBet = bet;
		gc.guiTextCredit = credit;
		gc.slots = slots;
		gc.jackpotComponent = jackpot;
		gc.jackpotLabelComponent = jackpotLabel;
		gc.winComponent = win;
		gc.winValueLabel = winValue;
		gc.lostComponent = lost;
		gc.lostValueLabel = lostValue;
		// Clips carry only names, which show() prints while a source is playing them.
		gc.audioClipSpin = new AudioClip { name = "spin" };
		gc.audioClipLost = new AudioClip { name = "lost" };
		gc.audioClipWin = new AudioClip { name = "win" };
		gc.audioClipJackPot = new AudioClip { name = "jackpot" };

		// GameController and UserController hold references to each other, set both ways before
		// the first frame.
		UserController uc = users.AddComponent<UserController>();
		gc.userController = uc;
		uc.gameController = gc;
		uc.uiTools = ui;
		uc.userForms = forms;
		uc.bgComponent = background;
		uc.registerForm = register;
		uc.loginForm = login;
		uc.ticketForm = ticket;
		uc.payTableForm = payTable;
		uc.profileForm = profile;
		uc.ticketsForm = tickets;
		uc.ticketRows = rows;
		uc.regName = regName;
		uc.regSurname = regSurname;
		uc.regEmail = regEmail;
		uc.regPhone = regPhone;
		uc.regBirthdate = regBirthdate;
		uc.regPassword = regPassword;
		uc.regRePassword = regRePassword;
		uc.regAgreement = regAgreement;
		uc.regLangEN = regLangEN;
		uc.regLangTR = regLangTR;
		uc.loginEmail = loginEmail;
		uc.loginPassword = loginPassword;
		uc.ticketWinLabel = ticketWin;
		uc.ticketNameLabel = ticketName;
		uc.ticketNoLabel = ticketNo;
		uc.ticketDearNameLabel = ticketDearName;
		uc.profileName = profileName;
		uc.profileSurname = profileSurname;
		uc.profileEmail = profileEmail;
		uc.profilePhone = profilePhone;
		uc.profileBirthdate = profileBirthdate;
		uc.profilePassword = profilePassword;
		uc.profileRePassword = profileRePassword;
		uc.profileLangEN = profileLangEN;
		uc.profileLangTR = profileLangTR;
	}
}
