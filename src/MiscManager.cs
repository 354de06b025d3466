using System;
using UnityEngine;
using DarkTonic.MasterAudio;

[Serializable]
public class MiscManager : MonoBehaviour
{
	//====================================
	//CACHED
	//====================================
	public GameObject GameManager;

	//====================================
	//PRIVATE
	//====================================
	bool isPaused;
	
	//====================================
	//PUBLIC
	//====================================
	 // Script that sits on the gun that the power up mod will affect
	public Turret turret;
	
	//Array of power ups in game
	public Transform[] powerUpType;
	
	//Array to store how many zombies have been spawned since last power up drop
	int[] powerUpAttemptCount = new int[5];
	
	//Max amount of zombies allowed to spawn before power up drop
    public int[] powerUpMaxAttemptCount;
	
	//Drop percentages for each power up type
    public float[] powerUpDropPercentageDecimal;

	/// <summary>
	/// -1 means no power up can drop at all. Any other value n excludes the last n types, so 4
	/// leaves only type 0 and 0 leaves all five. Only SpawnManager sets it, at waves 5 to 25.
	/// </summary>
	int powerUpLockModifier = -1;
	//Float to get random value between 0 and 1
	float randomValue;
	//Bool to mark if power up was already dropped this round
	bool droppedPowerUp;
	
	
    //Cache box
	SpawnManager ch_spawnManager;
	ButtonManager ch_buttonManager;
	GameOverManager ch_gameOverManager;

	void Awake ()
	{
		//Find Game manager
		GameManager = GameObject.FindWithTag("GameManager");
		   
		//Cache Scripts
		ch_spawnManager	  = (SpawnManager)GameManager.GetComponent(typeof(SpawnManager));
		ch_buttonManager  = (ButtonManager)GameManager.GetComponent(typeof(ButtonManager));
        ch_gameOverManager = (GameOverManager)GameManager.GetComponent(typeof(GameOverManager));
        
		//Set multitouch enabled
		Input.multiTouchEnabled = true;
		
		//Set timescale to default value
		Time.timeScale = 1;
	}
	
	//====================================
	//START
	//====================================
	void Start ()
	{	
	}
	
	//====================================
	//UPDATE
	//====================================
	void Update () 
	{
	}
	
	//====================================
	//DROP RANDOM POWERUPS
	//====================================
	public void RandomPowerUpDrop(Transform trans) 
	{
		int i;
        int k;
		 
		 //Increment powerUpAttemptCounter array
		 for (int j = 0; j < powerUpAttemptCount.Length; j++) {
			 // Every counter advances on every call, including counters for locked types.
			 powerUpAttemptCount[j] = powerUpAttemptCount[j] + 1;
		 }
		 //Check which power ups are locked
		 if(powerUpLockModifier != -1)
		 {
			 //Iterate through powerUpAttemptCounter array
			 for(i=0; i < (powerUpAttemptCount.Length - powerUpLockModifier);  i++)
			 {
				 //Check if a power up has reached max power up attempt
				 if(powerUpAttemptCount[i] >= powerUpMaxAttemptCount[i])
				 {
					 //Drop power up and reset counter
					 PathologicalGames.PoolManager.Pools["Upgrades"].Spawn(powerUpType[i],  trans.position,  trans.rotation);
					 powerUpAttemptCount[i] = 0;
					 droppedPowerUp = true;
					 // At most one forced drop per call; later types that are also due wait for a
					 // later call.
					 break;
				 }
			 }
			 //If no power up was forced, get random value and check each power up type to see if power up dropped
			 if(droppedPowerUp == false)
			 {
				randomValue = UnityEngine.Random.value;
				 
                 // Type 0's chance gates all random drops. With percentages 0.3, 0.2, 0.1, a value
                 // below 0.7 drops nothing.
                 if(!(randomValue < 1 - powerUpDropPercentageDecimal[0]))
				 {
					// Scans from the highest unlocked type down, and the first threshold passed
					// wins. A value of 0.85 fails 0.9 for type 2, then passes 0.8, so type 1
					// drops.
					for(k=((powerUpType.Length - 1) - powerUpLockModifier); k >= 0; k--)
					{   
						if(randomValue > (1 - powerUpDropPercentageDecimal[k]))
						{
					 		PathologicalGames.PoolManager.Pools["Upgrades"].Spawn(powerUpType[k],  trans.position,  trans.rotation);
							powerUpAttemptCount[k] = 0;
							break;
						}
					}
				 }
			 }
			 // Cleared here so the next call can roll again.
			 droppedPowerUp = false;
		 }
		
	}
	
	//====================================
	//SET POWER UP LOCK MODIFIER
	//====================================
	public void SetPowerUpLockModifier(int val)
	{
		powerUpLockModifier = val;
	}
	
	/// <summary>
	/// Only pauses, and not after game over. Resuming is left to SetPause(false).
	/// </summary>
	public void  OnApplicationPause ()
	{
		if (!ch_gameOverManager.GetIsGameOver())
		{
			SetPause(true);
		}
	}
	
	//====================================
	//PAUSE FUNCTION
	//====================================
	public void  SetPause (bool val)
	{
		if (val)
		{
			MasterAudio.PauseEverything();
			// A timeScale of 0 also halts Invoke timers, so spawning stops with the game.
			Time.timeScale = 0;
		}
		else
		{		
			MasterAudio.UnpauseEverything();     
			Time.timeScale = 1;
		}
		
		ch_buttonManager.buttonMenuActive(val);
		
		isPaused = val;
	}
	
	//====================================
	//GET PAUSE
	//====================================
	public bool GetPause()
	{
		return isPaused;
	}
}
