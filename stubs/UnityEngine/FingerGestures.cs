// Stand-in for the FingerGestures plug-in's two events: a touch sends OnFingerDown and then OnFingerUp
// to every active object, Selection being the object touched.
using UnityEngine;

public class FingerDownEvent
{
	public GameObject Selection;
}

public class FingerUpEvent
{
	public GameObject Selection;
}
