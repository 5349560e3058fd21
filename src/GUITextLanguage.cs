/*
 * Fills the TextMesh with the raw textCode or LanguageUtil's text for it, on Start and on every
 * LanguageUtil.languageChange.
 */
using UnityEngine;

public class GUITextLanguage : MonoBehaviour {

	public string textCode;
	public bool isTextOrLang;

	public void Awake() {
		LanguageUtil.languageChange += changeLanguage;
	}

	public void Start() {
		changeLanguage();
	}

	public void changeLanguage() {
		var textMesh = GetComponent<TextMesh>();
		if(!isTextOrLang) {
			if(textMesh != null && LanguageUtil.enabled) {
				textMesh.text = LanguageUtil.getText(textCode);	
			}
		} else {
			 textMesh.text = textCode;
		}

	}


}
