/*
 * Holds one gift ticket built from a JSON object; IsActive counts as true only when it equals 1.
 * createTickets maps a JSON array to tickets and returns null, not an empty array, for null or
 * empty input.
 */
using System;

using UnityEngine;
using SimpleJSON;

[System.Serializable]
public class Ticket {	
	public string no;
	public string name;
	public string guid;	
	public bool isActive;
	public int value;

	public Ticket(){
	}

	public Ticket(JSONNode node){
		no = node [ "ID" ];
		name = node [ "Name" ];
		guid = node [ "GUID" ];
		isActive = node [ "IsActive" ].AsInt == 1;
		value = node [ "GiftValue" ].AsInt;
	}

	public static Ticket[] createTickets(JSONArray jsonArray){
		if (jsonArray != null && jsonArray.Count > 0) {
			Ticket[] tickets = new Ticket[ jsonArray.Count ];
			for (int i = 0; i < jsonArray.Count; i++) {
				tickets [i] = new Ticket (jsonArray [i]);
			}

			return tickets;
		}

		return null;
	}
}
