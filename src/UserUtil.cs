using System.Collections;
using UnityEngine;

public class UserUtil {
	private static string KEY = "user";

	public static User getUser() {
		return OptionsUtil.loadObject<User>(KEY);
	}

	public static void saveUser(User user) {
		OptionsUtil.saveObject(KEY, user);
	}

	public static void clearData() {
		PlayerPrefs.DeleteKey(KEY);
	}

	// saves the server's member over the saved one; a ticket used here that the server still holds active
	// stays used, and is returned so that it can be used on the server again
	public static ArrayList updateUser(User user) {
		User saved = getUser();
		ArrayList usedTickets = new ArrayList();
		for (int i = 0; user.tickets != null && i < user.tickets.Length; i++) {
			Ticket ticket = user.tickets[i];
			Ticket savedTicket = saved.getTicket(ticket.no);
			if (ticket.isActive && savedTicket != null && !savedTicket.isActive) {
				ticket.isActive = false;
				usedTickets.Add(ticket);
			}
		}
		user.isNew = saved.isNew;
		saveUser(user);
		return usedTickets;
	}
}
