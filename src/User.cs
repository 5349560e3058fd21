/*
 * Holds a player's account data, filled from a SimpleJSON node, and answers queries over the
 * tickets array. Active tickets count as open, and inactive ones are treated as won. Each ticket
 * lookup skips null entries and returns nothing useful on a null or empty array.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

[System.Serializable]
public class User {
	public string id;
	public string uid;
	public string name;
	public string surname;
	public string email;
	public string password;
	public string phone;
	public bool isActive;

	public string lang;
	public string token;
	public string birthdate;

	public Ticket[] tickets;
	/// <summary>
	/// Only the parameterless constructor keeps 100; the JSON constructor overwrites it with
	/// Credit.
	/// </summary>
	public int credit = 100;
	public bool isNew = true;

	public User() {
	}

	public User(JSONNode node) {
		id = node ["ID"];
		name = node ["Name"];
		surname = node ["Surname"];
		email = node ["Email"];
		password = node ["Password"];
		phone = node ["Phone"];
		// IsActive arrives as an integer, and only 1 counts as true.
		isActive = (node ["IsActive"].AsInt == 1);
		uid = node ["UID"];
		credit = node ["Credit"].AsInt;
		// Language is an object whose ID 1 maps to "tr"; any other ID, or a null node, maps to
		// "en".
		lang = getLang(node ["Language"].AsObject);
		token = node ["Token"];
		try {
			// BirthDate comes as /Date(n)/, and stripping the wrapper leaves n for TextUtils to
			// format. Any exception is swallowed, leaving birthdate at the last value assigned
			// before it.
			birthdate = node ["BirthDate"];
			birthdate = birthdate.Replace("/Date(", string.Empty);
			birthdate = birthdate.Replace(")/", string.Empty);
			birthdate = TextUtils.getBirthdateFormat(System.Convert.ToInt64(birthdate));
		} catch(System.Exception) {
		}
	}

	/// <summary>
	/// With only a surname set, the result starts with a space.
	/// </summary>
	public string getFullName() {
		string result = string.Empty;
		if (!string.IsNullOrEmpty(name)) {
			result = name;
		}
		if (!string.IsNullOrEmpty(surname)) {
			result += " " + surname;
		}
			
		return result;
	}

	public int getTicketCount() {
		int count = 0;
		if (tickets != null && tickets.Length > 0) {
			for (int i = 0; i < tickets.Length; i++) {
				Ticket t = tickets[i];
				if (t != null) {
					if( t.isActive ) {
						count++;
					}
				}
			}
		}
		return count;
	}

	public ArrayList getWonTickets() {
		ArrayList list = new ArrayList();
		if (tickets != null && tickets.Length > 0) {
			for (int i = 0; i < tickets.Length; i++) {
				Ticket t = tickets[i];
				if (t != null) {
					if (!t.isActive) {
						list.Add(t);
					}
				}
			}
		}
		return list;
    }

    /// <summary>
    /// Returns the first active ticket in array order, or null if none is active.
    /// </summary>
    public Ticket getFirstValidNotWonTicket() {
        if (tickets != null && tickets.Length > 0) {
            for (int i = 0; i < tickets.Length; i++) {
                Ticket t = tickets[i];
                if (t != null) {
                    if (t.isActive) {
                        return t;
                    }
                }
            }
        }
        return null;
    }

	public Ticket getTicket(string no) {
		if (tickets != null && tickets.Length > 0) {
			for (int i = 0; i < tickets.Length; i++) {
				Ticket t = tickets[i];
				if (t != null) {
					// Matches by exact string equality on no, returning the first match.
					if (t.no == no) {
						return t;
					}
				}
			}
		}
		return null;
	}

	public string getLang(JSONNode node) {
		if (node != null) {
			return node["ID"].AsInt == 1 ? "tr" : "en";
		}
		return "en";
	}

}
