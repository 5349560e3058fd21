/*
 * Coroutines that each post a form to one server action, yield until the reply is in, then hand
 * the result to the caller. post builds the form from name and value pairs and sends it to url
 * plus the action name. readUser turns a reply into a member with tickets, or null on any error.
 * The last six skip their callback when the controller is null.
 */
using System.Collections;
using UnityEngine;
using SimpleJSON;

public class ServicesUtil {
	// the game's web server: a setting, this machine by default
	public static string url = "http://localhost:5080/";

	/// <summary>
	/// On a refused or failed request this calls onLoginFail, and on a readable reply it calls
	/// onLoginSuccess with the member.
	/// </summary>
	public static IEnumerator checkLogin(string email, string password, SplashScreen splashScreen) {
		WWW www = post("login", "email", email, "password", password);
		yield return www;

		User user = readUser(www);
		if (user == null)
			splashScreen.onLoginFail();
		else
			splashScreen.onLoginSuccess(user);
	}

	public static IEnumerator login(string email, string password, UserController controller) {
		WWW www = post("login", "email", email, "password", password);
		yield return www;

		controller.onLoginResult(readUser(www));
	}

	public static IEnumerator register(string name, string surname, string email, string phone, string password, string birthdate, string lang, UserController controller) {
		WWW www = post("register", "name", name, "surname", surname, "email", email, "phone", phone, "password", password, "birthdate", birthdate, "lang", lang);
		yield return www;

		controller.onLoginResult(readUser(www));
	}

	public static IEnumerator updateUser(User user, UserController controller) {
		WWW www = post("updateUser", "id", user.id, "name", user.name, "surname", user.surname, "phone", user.phone, "password", user.password,
			"birthdate", user.birthdate, "lang", user.lang, "credit", user.credit + "");
		yield return www;

		if (controller != null)
			controller.onCompleteUpdateUser(readUser(www));
	}

	public static IEnumerator setUID(User user, string uid, UserController controller) {
		WWW www = post("setUID", "id", user.id, "uid", uid);
		yield return www;

		if (controller != null)
			controller.onCompleteSetUID(readUser(www));
	}

	public static IEnumerator getTickets(User user, UserController controller) {
		// Tickets are fetched by asking the getUser action for the whole member.
		WWW www = post("getUser", "id", user.id);
		yield return www;

		if (controller != null)
			controller.onCompleteGetTickets(readUser(www));
	}

	public static IEnumerator useTicket(User user, Ticket ticket, UserController controller) {
		WWW www = post("useTicket", "id", user.id, "ticket", ticket.no);
		yield return www;

		// On success the used ticket comes back to the controller, and on failure null does.
		if (controller != null)
			controller.onCompleteUseTickets(www.error == null ? ticket : null);
	}

	public static IEnumerator addGame(User user, int bet, string result, int winCredit, UserController controller) {
		WWW www = post("addGame", "id", user.id, "bet", bet + "", "result", result, "winCredit", winCredit + "");
		yield return www;

		// The flag passed to the controller is true when the request failed.
		if (controller != null)
			controller.onCompleteAddGame(www.error != null);
	}

	public static IEnumerator getParameterList(User user, UserController controller) {
		WWW www = post("parameters");
		yield return www;

		// The reply is read as a JSON array, and on an error the controller gets null.
		if (controller != null)
			controller.onParamResult(www.error == null ? JSON.Parse(www.text).AsArray : null);
	}

	private static WWW post(string action, params string[] fields) {
		WWWForm form = new WWWForm();
		// Fields alternate name and value: ("email", e, "password", p) becomes email=e and
		// password=p.
		for (int i = 0; i < fields.Length; i += 2)
			form.AddField(fields[i], fields[i + 1]);

		return new WWW(url + action, form);
	}

	// the member with its tickets, or null when the server refused
	private static User readUser(WWW www) {
		if (www.error != null) {
			Debug.Log("server: " + www.error);
			return null;
		}

		JSONNode node = JSON.Parse(www.text);
		User user = new User(node);
		user.tickets = Ticket.createTickets(node["Tickets"].AsArray);
		return user;
	}
}
