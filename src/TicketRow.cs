/*
 * Shows a ticket's number and value in two text meshes, and hides the row when given no ticket.
 */
using UnityEngine;

public class TicketRow : MonoBehaviour {

	public TextMesh noText;
	public TextMesh valueText;

	public void setTicket(Ticket ticket) {
		if(ticket == null) {
			gameObject.SetActive(false);
			return;
		}
		noText.text = ticket.no;
		valueText.text = ticket.value + string.Empty;
		gameObject.SetActive(true);

	}
}
