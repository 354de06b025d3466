/*
 * Fills the menu's score labels from saved PlayerPrefs values, each 0 if never stored, and turns
 * off multi-touch in both Awake and Start.
 */
using UnityEngine;
using TouchScript.Gestures;
using TMPro;
using UnityEngine.UI;


[System.Serializable]
public class Menu_Init : MonoBehaviour {

	// Score texts shown on the menu
	public TextMeshProUGUI highScoreText;
	public TextMeshProUGUI scoreText;
	public TextMeshProUGUI waveText;

	virtual public void Awake () {
		// Multi Touch Input
		Input.multiTouchEnabled = false;
	}

	// Use this for initialization
	virtual public void  Start () {

		Input.multiTouchEnabled = false;

		highScoreText.text = "HIGH SCORE: "+(PlayerPrefs.GetInt("HighScore", 0)).ToString();

		scoreText.text = "score: "+(PlayerPrefs.GetInt("Score", 0)).ToString();

		waveText.text = "wave: "+(PlayerPrefs.GetInt("Wave", 0)).ToString();

	}
	
	virtual public void Update () {


		// Escape is also the Android back key, so pressing back on the menu quits the app.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}


	}




}
