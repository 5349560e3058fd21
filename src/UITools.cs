/*
 * Shows and hides three overlays: a message window, a loading panel and a quit window. Text codes
 * are turned into text through LanguageUtil before display, while showTextMessage takes text as it
 * is. The has… properties report only each panel's own flag, not its parents'.
 */
using UnityEngine;

public class UITools : MonoBehaviour {

	public GameObject messageWin;
	public TextMesh messageText;
	public GameObject loader;
	public TextMesh loaderText;
	public GameObject quitWin;

	public bool hasLoaderOnScreen { get { return loader.activeSelf; } }
	public bool hasMessageOnScreen { get { return messageWin.activeSelf; } }

	public void showMessage(string code) {
		showTextMessage(LanguageUtil.getText(code));
	}

	public void showTextMessage(string text) {
		messageText.text = text;
		messageWin.SetActive(true);
	}

	public void onClickOK() {
		messageWin.SetActive(false);
	}

	public void showLoader(string code) {
		loaderText.text = LanguageUtil.getText(code);
		loader.SetActive(true);
	}

	public void hideLoader() {
		loader.SetActive(false);
	}

	public void showAppQuitWin() {
		quitWin.SetActive(true);
	}

	public void onClickQuitOK() {
		Application.Quit();
	}

	public void onClickQuitCancel() {
		quitWin.SetActive(false);
	}
}
