/*
 * Sets the Animator integer "blink" to a random value from 0 to 2 on start and again every 3
 * seconds.
 */
using UnityEngine;

public class HeaderLogoStar : MonoBehaviour {

	private Animator anim;

	public void Start(){
		anim = GetComponent<Animator> ();
		changeAnimation ();
		InvokeRepeating ("changeAnimation", 3f, 3f);
	}

	public void changeAnimation(){
		if (anim != null) {
			anim.SetInteger ("blink", Mathf.RoundToInt (UnityEngine.Random.Range (0, 3)));		
		}
	}
}
