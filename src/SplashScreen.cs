/*
 * Startup scene: a stored, non-new user is re-checked via ServicesUtil.checkLogin with this
 * component for callbacks, and either way scene index 1 loads after a short delay.
 */
using UnityEngine;
using System.Collections;

public class SplashScreen : MonoBehaviour {
	public void Start() {
		Options options = OptionsUtil.getOptions ();
		User user  =  UserUtil.getUser();

		if (!user.isNew)
			StartCoroutine( ServicesUtil.checkLogin( user.email, user.password, this ) );
		else
			StartCoroutine (gotoHomeScene (0.5f));
	}
		
	public IEnumerator gotoHomeScene(float timeInSeconds) {
		yield return new WaitForSeconds(timeInSeconds);
		Application.LoadLevel(1);
	}

	/// <summary>
	/// A failed check wipes the stored user, so the next start treats them as new.
	/// </summary>
	public void onLoginFail(){		
		UserUtil.clearData ();
		StartCoroutine (gotoHomeScene (0.2f));
	}

	public void onLoginSuccess(User user){		
		if (user == null)
			UserUtil.clearData ();
		else {
			// Clearing isNew makes the next start take the login-check path.
			user.isNew = false;
			UserUtil.saveUser (user);
		}

		StartCoroutine (gotoHomeScene (0.2f));
	}
}
