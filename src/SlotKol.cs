/*
 * Fires Animator triggers "down" and "up" for a press that starts on this object while no spin
 * runs.
 */
using UnityEngine;

public class SlotKol : MonoBehaviour {
	
	private Animator anim;
	private bool pressed = false;
	
	public void Start() {
		anim = GetComponent<Animator>();
		pressed = false;
	}
	
	public void OnFingerDown(FingerDownEvent e) {
		if (e.Selection == gameObject && !GameController.spinning) {
			pressed = true;
			if (anim != null) {
				anim.SetTrigger("down");
			}
		}
	}
	
	public void OnFingerUp(FingerUpEvent e) {
		// "up" fires on any release after a press, even one off this object.
		if (pressed) {
			pressed = false;
			if (anim != null) {
				anim.SetTrigger("up");
			}
		}
	}
}
