/*
 * Plays and stops Unity audio sources only while the saved sound option is on, throttles each
 * source by its last accepted play time, and attaches configured AudioSource components to game
 * objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager
{
	public static Dictionary<AudioSource, long> timeList = new Dictionary<AudioSource, long> ();
	/// <summary>
	/// In ticks of 100 ns this is 2,000,000 ticks, so a source can be accepted at most once per 0.2
	/// s.
	/// </summary>
	public static long MIN_DIFF = 20 * 100000;

	public static void playAudio (AudioSource audio)
	{
		if (audio != null && canPlay(audio))
			audio.Play ();
	}

	public static void stopAudio (AudioSource audio)
	{
		if (audio != null)
			audio.Stop ();
	}

	public static bool canPlay(AudioSource audio){
		if (!OptionsUtil.getOptions().sound)
			return false;

		if (timeList.ContainsKey (audio)) {
			long start = timeList [audio];
			long diff = DateTime.Now.Ticks - start;

			// The gap must strictly exceed MIN_DIFF, and a refused call keeps the old timestamp,
			// so repeated calls do not push the window forward.
			if (MIN_DIFF < diff) {
				timeList.Remove (audio);
				timeList.Add (audio, DateTime.Now.Ticks);

				return true;
			}

			return false;
		}

		timeList.Add (audio, DateTime.Now.Ticks);	
		return true;
	}

	public static AudioSource addAudio (GameObject gameObject, AudioClip clip, bool loop, bool playAwake, float vol)
	{
		AudioSource newAudio = gameObject.AddComponent<AudioSource> ();
		newAudio.clip = clip;
		newAudio.loop = loop;
		newAudio.playOnAwake = playAwake;
		newAudio.volume = vol;	
		
		return newAudio;
	}
}
