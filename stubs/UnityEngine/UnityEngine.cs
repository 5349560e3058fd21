// Stand-in for the Unity engine (UnityEngine), not the engine itself: only what the game's scripts and
// its host (example/) call. Engine runs the frames in game time; the host builds the scenes and drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Engine
	{
		public static List<GameObject> objects = new List<GameObject>();
		public static List<Component> components = new List<Component>();
		public static Action<int> loader;
		public static float time, step = 1f / 30f;
		public static bool quit;
		internal static int level = -1;
		class Timer { public float due; public Func<float> next; }
		static List<Timer> timers = new List<Timer>();

		// clears the scene and has the host build the level
		public static void load(int level) {
			objects.Clear();
			components.Clear();
			timers.Clear();
			loader(level);
		}

		// runs action after seconds of game time, and again after each delay it returns that is not negative
		public static void schedule(float seconds, Func<float> action) {
			timers.Add(new Timer { due = time + seconds, next = action });
		}

		internal static void startCoroutine(IEnumerator routine) {
			Func<float> next = () => !routine.MoveNext() ? -1f : routine.Current is WaitForSeconds ? ((WaitForSeconds)routine.Current).seconds : 0f;
			float wait = next();
			if (wait >= 0)
				schedule(wait, next);
		}

		public static void frame() {
			foreach (Component c in components.ToArray()) {
				MonoBehaviour m = c as MonoBehaviour;
				// Awake runs at the start of the next frame for every MonoBehaviour, including
				// those on inactive objects. Unity instead runs it when the component is added to
				// an active object, or when the object is first activated.
				if (m != null && !m.awoken) {
					m.awoken = true;
					call(m, "Awake");
				}
			}
			time += step;
			foreach (string method in new[] { "Start", "Update" }) {
				foreach (Component c in components.ToArray()) {
					MonoBehaviour m = c as MonoBehaviour;
					if (m == null || !m.gameObject.activeInHierarchy || (method == "Start") == m.started)
						continue;
					m.started = true;
					call(m, method);
				}
			}
			foreach (Timer t in timers.ToArray()) {
				if (t.due <= time) {
					float next = t.next();
					if (next < 0)
						timers.Remove(t);
					else
						t.due = time + next;
				}
			}
			Input.down = KeyCode.None;
			if (level >= 0) {
				int l = level;
				level = -1;
				load(l);
			}
		}

		public static void run(float seconds) {
			for (float end = time + seconds - step / 2; time < end && !quit;)
				frame();
		}

		// calls a method by name, public or private, with the value where it takes one; an exception is logged, as Unity does
		public static void call(object target, string name, object value = null) {
			MethodInfo method = target.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			// A method that no component has is passed over with no message, whereas Unity's
			// SendMessage logs an error when no receiver is found.
			if (method == null)
				return;
			try {
				method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
			} catch (TargetInvocationException e) {
				Debug.Log(e.InnerException);
			}
		}
	}

	public class GameObject
	{
		public string name;
		public Transform transform;
		public bool activeSelf { get; private set; }
		List<Component> list = new List<Component>();

		public GameObject(string name) : this(name, null) {
		}

		public GameObject(string name, GameObject parent) {
			this.name = name;
			activeSelf = true;
			transform = AddComponent<Transform>();
			transform.parent = parent == null ? null : parent.transform;
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// Only the flag changes here: no OnEnable or OnDisable is called, unlike Unity.
		/// </summary>
		public void SetActive(bool value) {
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			list.Add(c);
			Engine.components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component {
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type) {
			return list.Find(type.IsInstanceOfType);
		}

		public void SendMessage(string name, object value = null) {
			foreach (Component c in list.ToArray())
				if (c is MonoBehaviour)
					Engine.call(c, name, value);
		}
	}

	public class Component
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type) {
			return gameObject.GetComponent(type);
		}

		public void SendMessage(string name, object value = null) {
			gameObject.SendMessage(name, value);
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine) {
			Engine.startCoroutine(routine);
		}

		public void Invoke(string name, float time) {
			Engine.schedule(time, () => { Engine.call(this, name); return -1f; });
		}

		public void InvokeRepeating(string name, float time, float repeatRate) {
			Engine.schedule(time, () => { Engine.call(this, name); return repeatRate; });
		}
	}

	public class Transform : Component
	{
		public Transform parent;
		public Vector3 position;
		public Quaternion rotation;
	}

	public class Camera : Component
	{
		/// <summary>
		/// This is a plain field that the host sets, whereas Unity's Camera.main looks up the
		/// enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main;
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion Euler(float x, float y, float z) {
			return new Quaternion { eulerAngles = new Vector3(x, y, z) };
		}
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class Animator : Component
	{
		public Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetBool(string name, bool value) {
			parameters[name] = value;
		}

		public void SetInteger(string name, int value) {
			parameters[name] = value;
		}

		public void SetTrigger(string name) {
			parameters[name] = true;
		}
	}

	public class AudioClip
	{
		public string name;
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop, playOnAwake;
		public float volume;
		public bool isPlaying { get; private set; }

		public void Play() {
			// The clip is never played or timed, so isPlaying stays true until Stop. In Unity it
			// turns false when a non-looping clip ends.
			isPlaying = true;
		}

		public void Stop() {
			isPlaying = false;
		}
	}

	public class TextAsset
	{
		public string text;
	}

	// Resources.Load reads path.txt from the Resources folder beside the program
	public static class Resources
	{
		public static object Load(string path) {
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } : null;
		}
	}

	public static class Mathf
	{
		public static int RoundToInt(float f) {
			return (int)Math.Round(f);
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static int seed { set { random = new System.Random(value); } }

		public static int Range(int min, int max) {
			return random.Next(min, max);
		}

		public static float Range(float min, float max) {
			return min + (float)random.NextDouble() * (max - min);
		}
	}

	public static class Debug
	{
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public enum RuntimePlatform { Android, WindowsEditor }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.Android;

		public static void LoadLevel(int level) {
			Engine.level = level;
		}

		public static void Quit() {
			Engine.quit = true;
		}
	}

	// kept in a file, as on the phone; the host names it
	public static class PlayerPrefs
	{
		static string file;
		static Dictionary<string, string> prefs = new Dictionary<string, string>();

		public static string path {
			set {
				file = value;
				prefs = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
			}
		}

		public static string GetString(string key) {
			string value;
			return prefs.TryGetValue(key, out value) ? value : "";
		}

		public static void SetString(string key, string value) {
			prefs[key] = value;
			// Writes the file at once on every change, while Unity keeps changes in memory until
			// Save or quitting.
			Save();
		}

		public static void SetInt(string key, int value) {
			SetString(key, value.ToString());
		}

		public static void DeleteKey(string key) {
			prefs.Remove(key);
			Save();
		}

		public static void Save() {
			if (file != null)
				File.WriteAllText(file, JsonSerializer.Serialize(prefs));
		}
	}

	public enum KeyCode { None, Escape }

	// the host presses a key for one frame
	public static class Input
	{
		public static KeyCode down;

		public static bool GetKeyDown(KeyCode key) {
			return key != KeyCode.None && key == down;
		}
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public class WaitForSeconds
	{
		public float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	// a real HTTP request, complete when the constructor returns
	public class WWW
	{
		static HttpClient client = new HttpClient();
		public string text, error;

		public WWW(string url, WWWForm form) {
			try {
				HttpResponseMessage response = client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
				text = response.Content.ReadAsStringAsync().Result;
				if (!response.IsSuccessStatusCode)
					error = (int)response.StatusCode + " " + text;
			} catch (Exception e) {
				error = e.GetBaseException().Message;
			}
		}
	}

	public class WWWForm
	{
		internal Dictionary<string, string> fields = new Dictionary<string, string>();

		public void AddField(string name, string value) {
			fields[name] = value;
		}
	}

	public enum TouchScreenKeyboardType { Default, EmailAddress, PhonePad }

	// Open gives a keyboard whose text the host types and whose done it sets
	public class TouchScreenKeyboard
	{
		public static TouchScreenKeyboard current;
		public string text;
		public bool done;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type) {
			// The keyboard type is ignored here, unlike Unity, which opens a keyboard of that
			// type.
			return current = new TouchScreenKeyboard { text = text };
		}
	}

	public delegate void AndroidJavaRunnable();

	// the Android bridge as InputText calls it: runOnUiThread runs the runnable; show leaves the dialog open for the host
	public class AndroidJavaObject
	{
		public static AndroidJavaObject shown;
		public object[] args;

		public AndroidJavaObject(string className, params object[] args) {
			this.args = args;
		}

		public void Call(string method, params object[] args) {
			if (method == "runOnUiThread")
				((AndroidJavaRunnable)args[0])();
			else if (method == "show")
				shown = this;
		}

		public T GetStatic<T>(string field) where T : AndroidJavaObject {
			// Any field name gives a new empty object, unlike Unity, which reads the Java static
			// field.
			return (T)new AndroidJavaObject(field);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) {
		}
	}

	public class AndroidJavaProxy
	{
		public AndroidJavaProxy(string javaInterface) {
		}

		public AndroidJavaObject Invoke(string methodName, object[] args) {
			GetType().GetMethod(methodName).Invoke(this, args);
			return null;
		}
	}
}
