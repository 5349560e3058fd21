/*
 * Keeps one identifier per install. The first call makes and stores a new GUID when none is saved,
 * and clearData forces a new one next time.
 */
using UnityEngine;

public class UIDUtil {
	private static string KEY = "uid";

	public static string getUID() {
		string uid = PlayerPrefs.GetString(KEY);
		if (string.IsNullOrEmpty(uid)) {
			uid = System.Guid.NewGuid().ToString();
			PlayerPrefs.SetString(KEY, uid);
			PlayerPrefs.Save();
		}
		return uid;
	}

	public static void clearData() {
		PlayerPrefs.DeleteKey(KEY);
	}
}
