/*
 * Makes a TextMesh behave as a tappable input field. A finger-down on the object opens a
 * TouchScreenKeyboard. With datePicker set on Android, it instead opens a native DatePickerDialog
 * on the Android UI thread through pickDate. Update polls the keyboard or the date proxy each
 * frame and copies the result in through setText. The static selectInputText delegate tells every
 * subscribed instance which field was picked, so the others drop their keyboard and active flag;
 * isKeyboardOpened is shared by all instances.
 */
using UnityEngine;

public class InputText : MonoBehaviour {

	public delegate void SelectInputTextDelegate(InputText inputText);
	public static SelectInputTextDelegate selectInputText;

	private static InputText lastSelected;
	public static bool isKeyboardOpened = false;

	public InputText next;
	public TextMesh textMesh;
	public TouchScreenKeyboardType inputType = TouchScreenKeyboardType.Default;
	public bool password = false;
	public bool datePicker = false;
	public string text;

	public GameObject selected;

	private System.DateTime date;
	private TouchScreenKeyboard keyboard;
	private bool active = false;

	private AndroidJavaObject activity;

	public class DateCallBackProxy : AndroidJavaProxy {
		public bool done = false;
		public string text;
		/// <summary>
		/// Implements the Java listener interface so the dialog can call onDateSet; the result is
		/// only stored here and picked up later by Update polling done.
		/// </summary>
		public DateCallBackProxy() : base("android.app.DatePickerDialog$OnDateSetListener") {}
		public void onDateSet(AndroidJavaObject view, int year, int monthOfYear, int dayOfMonth) {
			// Android months are zero-based, so year 1990, month 4, day 9 formats as 09.05.1990.
			text = string.Format("{0:00}.{1:00}.{2:0000}", dayOfMonth, monthOfYear + 1, year);
			done = true;
		}
	}

	private DateCallBackProxy dateCallbackProxy;

	private Vector3 originalVector;

	public void Awake() {
		selectInputText += onInputSelected;
		originalVector = textMesh.transform.position;
	}

	public void Update() {
		selected.SetActive(active);

		if(keyboard != null) {
			if(keyboard.done == false) {
				selected.SetActive(true);
				isKeyboardOpened = true;
				ScreenUtil.move(textMesh.transform);
			} else {
				if(next != null) {
					next.clicked();
				}
				ScreenUtil.reset();
				Invoke("later", 0.5f);
			}
		}

		// setText clears active, so the next line restores it until the keyboard reports done,
		// mirroring live typing every frame meanwhile.
		if(active && keyboard != null && datePicker == false) {
			setText(keyboard.text);
			active = !keyboard.done;
		} else if(datePicker &&  dateCallbackProxy != null && dateCallbackProxy.done == true) {
			// Resetting done first keeps the same picked date from being applied again on later
			// frames.
			dateCallbackProxy.done = false;
			active = false;
			setText(dateCallbackProxy.text);
		}
	}

	public void later() {
		selected.SetActive(false);
		isKeyboardOpened = false;
	}

	public void onInputSelected(InputText inputText) {
		if(inputText != this) {
			active = false;
			keyboard = null;
		}	
	}

	public void pickDate() {
		if(dateCallbackProxy == null) {
			dateCallbackProxy = new DateCallBackProxy();
		}
		dateCallbackProxy.done = false;
		// The dialog expects a zero-based month, hence Month - 1 from the stored DateTime.
		new AndroidJavaObject("android.app.DatePickerDialog", new object[]{activity, dateCallbackProxy, date.Year, date.Month - 1, date.Day}).Call("show");
	}

	public void OnFingerDown(FingerDownEvent e) {
		if (e.Selection == gameObject && textMesh != null && active == false) {
			clicked();
		}
	}

	private void clicked() {
		if(datePicker && Application.platform == RuntimePlatform.Android) {
			ScreenUtil.reset();

			active = true;
			// OnFingerDown ignores taps while active, so this blocks repeat taps for half a second
			// until setPassive clears it.
			Invoke("setPassive", 0.5f);
			keyboard = null;

			// Seeds the picker with the date parsed from the field's current text.
			date = TextUtils.getBirthdateObject(getText());

			if(activity == null) {
				var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				activity = actClass.GetStatic<AndroidJavaObject>("currentActivity");	
			}
			
			activity.Call("runOnUiThread", new AndroidJavaRunnable(pickDate));
		} else if(datePicker == false) {
			lastSelected = this;
			// Runs before the keyboard opens so other fields drop theirs; this instance also
			// receives the call and ignores it.
			selectInputText(this);
			keyboard = TouchScreenKeyboard.Open(getText(), inputType);
			keyboard.text = getText();
			isKeyboardOpened = true;
			selected.SetActive(true);
			active = true;
		}
	}

	public string getText() {
		// An empty stored value falls back to the mesh's current text, and that value is then kept
		// in text.
		if(string.IsNullOrEmpty(text)) {
			text = textMesh.text;
		}
		return text;
	}

	public void setText(string text) {
		active = false;
		// text keeps the plain value; with password set the mesh shows one asterisk per character,
		// e.g. "abc" shows "***".
		textMesh.text = this.text = text;
		if(password) {
			string pass = string.Empty;
			for(int i = 0; i < text.Length; i++) {
				pass += "*";
			}
			textMesh.text = pass;
		}
		// Re-applies the display a tenth of a second later through refresh, using the same masking
		// rule.
		Invoke("refresh", 0.1f);
	}

	public void setPassive() {
		active = false;
	}

	public void refresh() {
		textMesh.text = getText();
		if(password) {
			string pass = string.Empty;
			for(int i = 0; i < getText().Length; i++) {
				pass += "*";
			}
			textMesh.text = pass;
		}
	}

}
