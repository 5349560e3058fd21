/*
 * Stores objects in PlayerPrefs as XML text under a string key, and options use the key "options".
 * loadObject gives a fresh default object when nothing is stored. saveObject serializes by the
 * value's runtime type and saves at once.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class OptionsUtil {
	private static string KEY = "options";

	public static Options getOptions() {
		return loadObject<Options>(KEY);
	}

	public static void saveOptions(Options options) {
		saveObject(KEY, options);
	}

	public static void clearData() {
		PlayerPrefs.DeleteKey(KEY);
	}

	public static T loadObject<T>(string key) where T : new() {
		string xml = PlayerPrefs.GetString(key);
		if (string.IsNullOrEmpty(xml))
			return new T();
		return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));
	}

	public static void saveObject(string key, object value) {
		StringWriter writer = new StringWriter();
		new XmlSerializer(value.GetType()).Serialize(writer, value);
		PlayerPrefs.SetString(key, writer.ToString());
		PlayerPrefs.Save();
	}
}
