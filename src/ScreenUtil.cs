using UnityEngine;

public class ScreenUtil {
	// the keyboard covers the screen below this height, in world units from the view's centre
	public static float KEYBOARD_TOP = -1f;

	private static Vector3 origin;
	private static bool moved = false;

	// shifts the view down so that t stays above the keyboard
	public static void move(Transform t) {
		Transform view = Camera.main.transform;
		if (!moved)
			origin = view.position;
		moved = true;

		float y = t.position.y - origin.y;
		view.position = origin + new Vector3(0f, y < KEYBOARD_TOP ? y - KEYBOARD_TOP : 0f, 0f);
	}

	public static void reset() {
		if (moved)
			Camera.main.transform.position = origin;
		moved = false;
	}
}
