/*
 * Splash screen that starts a coroutine in Start, waits waitTime seconds, then loads the scene at
 * build index levelToLoad. Multi-touch is turned off in Awake.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using TouchScript.Gestures;
using System.Collections.Generic;
using System;
using Object = System.Object;


[System.Serializable]
public class SPLASHSCREEN : MonoBehaviour {


	public float waitTime;
	public int levelToLoad;


	virtual public void Awake () {
		// Multi Touch Input
		Input.multiTouchEnabled = false;
	}


	virtual public void Start () {
		StartCoroutine(LoadLevel(levelToLoad));

	}

	virtual public void OnApplicationFocus () {
	}

	virtual public void Update () {

		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
		
	}




	virtual public IEnumerator LoadLevel(int level) {

		// WaitForSeconds counts scaled time, so the delay follows Time.timeScale.
		yield return new WaitForSeconds(waitTime);
		Application.LoadLevel(level);
	}

}
