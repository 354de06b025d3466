/*
 * After each spawn, waits fadeOutDelay seconds, then fades the named MasterAudio group on
 * transformToFade out over fadeOutTime seconds.
 */
using System;
using DarkTonic.MasterAudio;
using UnityEngine;

[Serializable]
public class OnSpawnDelayFadeOut : MonoBehaviour {

	public string audioGroupName = string.Empty;
	public float fadeOutTime = 1f;
	public float fadeOutDelay = 5f;
	public Transform transformToFade;

	public virtual void OnSpawned () {
	
		Invoke ("FadeOutTransformAudio", fadeOutDelay);

	}

	public virtual void FadeOutTransformAudio () {
		
		MasterAudio.FadeOutSoundGroupOfTransform (transformToFade, audioGroupName, fadeOutTime);

	}
}
