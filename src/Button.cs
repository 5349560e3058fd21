/*
 * Tracks a press that starts on this object while no spin runs and mirrors it in an Animator bool.
 * Releasing over the same object plays a sound and sends a named message.
 */
using UnityEngine;

public class Button : MonoBehaviour {
	
	public GameObject messageTarget;
	public string messageName;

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
				anim.SetBool("pressed", pressed);
			}
		}
	}
	
	public void OnFingerUp(FingerUpEvent e) {
		// Any release clears the press, but only a release over this object counts as a click.
		if (pressed) {
			pressed = false;
			if (e.Selection == gameObject) {
				onClick();
			}
			if (anim != null) {
				anim.SetBool("pressed", pressed);
			}
		}
	}
	
	public void onClick() {
		AudioManager.playAudio(audio);
		if (messageTarget != null && messageName != null) {
			messageTarget.SendMessage(messageName);
		}
	}
}
