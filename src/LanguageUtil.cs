using System;
using System.Collections.Generic;
using UnityEngine;

public class LanguageUtil {
	public static Action languageChange;
	public static bool enabled = true;

	private static Dictionary<string, string> texts;

	// the text of the code in the language in force, or the code where there is none
	public static string getText(string code) {
		if (texts == null)
			load(UserUtil.getUser().lang);

		string text;
		return texts.TryGetValue(code, out text) ? text : code;
	}

	// the member's language
	public static void loadLanguage() {
		forceLanguage(UserUtil.getUser().lang);
	}

	public static void forceLanguage(string lang) {
		load(lang);
		if (languageChange != null)
			languageChange();
	}

	private static void load(string lang) {
		texts = new Dictionary<string, string>();
		TextAsset asset = (TextAsset)Resources.Load(lang == "tr" ? "tr" : "en");
		foreach (string line in asset.text.Split('\n')) {
			int i = line.IndexOf('=');
			if (i > 0)
				texts[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
		}
	}
}
