/*
 * Keeps the running score, redraws the score text only when the value changes, and at game over
 * turns score and wave into a final score. updateScoreIfHigher reads the wave from the
 * SpawnManager on the object Awake finds by the "GameManager" tag, and saves the final score only
 * when it beats the stored best. It then submits that score through a component found on a named
 * scene object, and picks a rank label from the wave. GetRank returns an empty string until
 * updateScoreIfHigher has run.
 */
using System;
using UnityEngine;
using TMPro;

[Serializable]
public class ScoreManager : MonoBehaviour
{
	//Cache GameManager
	public GameObject GameManager;
	
	//Player Score value
	public int score;
	/// <summary>
	/// Starts at 0, so while score is still 0 Update writes nothing and the label keeps its scene
	/// text.
	/// </summary>
	int oldScore;

	//UI Score text
	public TextMeshProUGUI scoreGUI;
	public TextMeshProUGUI highScoreMessage;
	
	//Rank shown with the final score
	string rank = string.Empty;

	//====================================
	//AWAKE
	//====================================
	public void  Awake ()
	{
		GameManager = GameObject.FindWithTag("GameManager");
	}
	
	//====================================
	//UPDATE
	//====================================
	public void  Update ()
	{
		// Comparing against the last drawn value skips rebuilding the string on frames where the
		// score has not moved.
		if(oldScore != score)
		{
			scoreGUI.text = "score: " + score.ToString();
			oldScore = score;
		}
	}
	
	//====================================
	//ADD SCORE
	//====================================
	public void  AddScore (int value)
	{
		// No clamping, so a negative value lowers the score.
		score += value;
	}
	
	//====================================
	//GET SCORE
	//====================================
	public int  GetScore ()
	{
		return score;
	}
	
	//====================================
	//GET RANK
	//====================================
	public string  GetRank ()
	{
		return rank;
	}
	
	//====================================
	//UPDATE IF HIGHER HIGH SCORE
	//====================================
	public void  updateScoreIfHigher ()
	{
		int wave = ((SpawnManager)GameManager.GetComponent(typeof(SpawnManager))).returnWaveNumber();
		// The final score is the wave multiplied by the raw score, e.g. wave 7 with score 1200
		// gives 8400.
		int finalScore = wave * score;
		
		// A missing key reads as 0, so the first positive final score is saved. A tie or a final
		// score of 0 is not saved and shows the FINAL SCORE text instead.
		if(PlayerPrefs.GetInt("HighScore", 0) < finalScore)
		{
			PlayerPrefs.SetInt("HighScore",finalScore);
			// Wave and raw score are stored next to the best final score so the three keys
			// describe the same run.
			PlayerPrefs.SetInt("Wave", wave);
			PlayerPrefs.SetInt("Score", score);
			// Writes the prefs to disk right away instead of waiting for the application to quit.
			PlayerPrefs.Save();
			highScoreMessage.text = "\n NEW HIGH SCORE: "+finalScore.ToString() + "\n Wave: " + wave;
		}
		else
			highScoreMessage.text = "\n FINAL SCORE: "+finalScore.ToString() + "\n Wave: " + wave;

		((KongregateAPI)GameObject.Find("Kongregate").GetComponent(typeof(KongregateAPI))).Submit("HighScore", finalScore);
		// Holds the score message so each branch below adds exactly one rank line to it.
		string temp = highScoreMessage.text;
		// Bands are five waves wide from 5 up to 100, then fifty wide up to 500. Each branch
		// returns, so only the first match sets the rank, and any wave below 5, zero or negative
		// included, lands here. For example, wave 37 skips every branch until the 35 to 40 band.
		if(wave < 5)
        {
			highScoreMessage.text = temp + "\n Rank: Full Retard";
			rank = "Full Retard";
			return;
		}
		if(wave >= 5 && wave < 10)
		{
			highScoreMessage.text = temp + "\n Rank: Severe Paraplegic";
			rank = "Severe Paraplegic";
			return;
		}
		if(wave >= 10 && wave < 15)
        {
            highScoreMessage.text = temp + "\n Rank: Hand Trauma Victim";
			rank = "Hand Trauma Victim";
			return;
		}
		if(wave >= 15 && wave < 20)
        {
            highScoreMessage.text = temp + "\n Rank: Attention Disorder";
			rank = "Attention Disorder";
			return;
		}
		if(wave >= 20 && wave < 25)
        {
            highScoreMessage.text = temp + "\n Rank: Cross Eyed";
			rank = "Cross Eyed";
			return;
		}
		if(wave >= 25 && wave < 30)
        {
            highScoreMessage.text = temp + "\n Rank: Todler";	
			rank = "Todler";
			return;
		}
		if(wave >= 30 && wave < 35)
        {
            highScoreMessage.text = temp + "\n Rank: Water Boy";		
			rank = "Water Boy";
			return;
		}
		if(wave >= 35 && wave < 40)
        {
            highScoreMessage.text = temp + "\n Rank: Grasshopper";			
			rank = "Grasshopper";
			return;
		}
		if(wave >= 40 && wave < 45)
        {
            highScoreMessage.text = temp + "\n Rank: Marine";		
			rank = "Marine";
			return;
		}
		if(wave >= 45 && wave < 50)
        {
            highScoreMessage.text = temp + "\n Rank: Seal Team 6";		
			rank = "Seal Team 6";
			return;
		}
		if(wave >= 50 && wave < 55)
        {
            highScoreMessage.text = temp + "\n Rank: Gladiator";			
			rank = "Gladiator";
			return;
		}
		if(wave >= 55 && wave < 60)
        {
            highScoreMessage.text = temp + "\n Rank: Agent Smith";		
			rank = "Agent Smith";
			return;
		}
		if(wave >= 60 && wave < 65)
        {
            highScoreMessage.text = temp + "\n Rank: Neo";		
			rank = "Neo";
			return;
		}
		if(wave >= 65 && wave < 70)
        {
            highScoreMessage.text = temp + "\n Rank: Medal of Honor";		
			rank = "Medal of Honor";
			return;
		}
		if(wave >= 70 && wave < 75)
        {
            highScoreMessage.text = temp + "\n Rank: John Connor";		
			rank = "John Connor";
			return;
		}
		if(wave >= 75 && wave < 80)
        {
            highScoreMessage.text = temp + "\n Rank: Rambo";			
			rank = "Rambo";
			return;
		}
		if(wave >= 80 && wave < 85)
        {
            highScoreMessage.text = temp + "\n Rank: Illuminati";	
			rank = "Illuminati";
			return;
		}
		if(wave >= 85 && wave < 90)
        {
            highScoreMessage.text = temp + "\n Rank: Prophet";		
			rank = "Prophet";
			return;
		}
		if(wave >= 90 && wave < 95)
        {
            highScoreMessage.text = temp + "\n Rank: Jesus";	
			rank = "Jesus";
			return;
		}
		if(wave >= 95 && wave < 100)
        {
            highScoreMessage.text = temp + "\n Rank: Legend";		
			rank = "Legend";
			return;
		}
		// From here each band covers fifty waves instead of five.
		if(wave >= 100 && wave < 150)
        {
            highScoreMessage.text = temp + "\n Rank: God Among Men";		
			rank = "God Among Men";
			return;
		}
		if(wave >= 150 && wave < 200)
        {
            highScoreMessage.text = temp + "\n Rank: God Among GODS!";		
			rank = "God Among GODS!";
			return;
		}
		if(wave >= 200 && wave < 250)
        {
            highScoreMessage.text = temp + "\n Rank: Thanos";			
			rank = "Thanos";
			return;
		}
		if(wave >= 250 && wave < 300)
        {
            highScoreMessage.text = temp + "\n Rank: Charles Bronson";		
			rank = "Charles Bronson";
			return;
		}
		if(wave >= 300 && wave < 350)
        {
            highScoreMessage.text = temp + "\n Rank: Chuck Norris";		
			rank = "Chuck Norris";
			return;
		}
		if(wave >= 350 && wave < 400)
        {
            highScoreMessage.text = temp + "\n Rank: Bruce Lee";		
			rank = "Bruce Lee";
			return;
		}
		if(wave >= 400 && wave < 450)
        {
            highScoreMessage.text = temp + "\n Rank: OVER 9000!!!";		
			rank = "OVER 9000!!!";
			return;
		}
		if(wave >= 450 && wave < 500)
        {
            highScoreMessage.text = temp + "\n Rank: 72 Virgins";			
			rank = "72 Virgins";
			return;
		}
		// Open-ended last band, so every wave of 500 or more gets the same rank.
		if(wave >= 500)
        {
            highScoreMessage.text = temp + "\n Rank: Agoraphobia";		
			rank = "Agoraphobia";
			return;
		}
	}
}
