/*
 * Toggles a checked state, shows one of two objects to match it, and sends a named message to a
 * target after each toggle.
 */
using UnityEngine;

public class CheckBox : MonoBehaviour {

	public GameObject checkedObj;
	public GameObject uncheckedObj;
	public GameObject messageTarget;
	public string messageName;
	public bool check;

	public void Awake() {
		// Starts unchecked, overriding any inspector value of check.
		setCheck(false);
	}

	public void onClickButton() {
		setCheck(!check);
		if (messageTarget != null && messageName != null) {
			messageTarget.SendMessage(messageName);
		}
	}

	public void setCheck(bool check) {
		this.check = check;
		checkedObj.SetActive(check);
		uncheckedObj.SetActive(!check);
	}
}
