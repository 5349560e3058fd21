// Stand-in for the iTween plug-in: RotateTo sets the rotation to "x" at once and sends "oncomplete"
// to the target after "time" seconds of game time.
using System;
using System.Collections;
using UnityEngine;

public class iTween
{
	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void RotateTo(GameObject target, Hashtable args) {
		Vector3 angles = target.transform.rotation.eulerAngles;
		target.transform.rotation = Quaternion.Euler(Convert.ToSingle(args["x"]), angles.y, angles.z);
		Engine.schedule(Convert.ToSingle(args["time"]), () => { target.SendMessage((string)args["oncomplete"]); return -1f; });
	}
}
