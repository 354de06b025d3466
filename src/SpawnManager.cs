using System;
using UnityEngine;
using DarkTonic.MasterAudio;
using TMPro;

[Serializable]
public class SpawnManager : MonoBehaviour
{
    //====================================
    //CACHED
    //====================================
	public GameObject GameManager;

	//====================================
	//PUBLIC
	//====================================
	//Array of enemies
	public Transform[] ArrayEnemies;
	
	//Max amount of enemies that can be on the screen at once for performance reasons
	public int maxEnemyCount = 100;

	//Variables to set distance from which we spawn the enemies (distance from player)
	public float minSpawnDistance;
	public float maxSpawnDistance;

	//Spawn positions
	Vector2 spawnPosition = new Vector2(0, 0);
	Transform spawnedEnemy;

	//Waves
	int waveNumber = 1;
	/// <summary>
	/// Set to the first wave in Start, which writes "Wave 1" and runs waveFade once.
	/// </summary>
	int oldWaveNum;

	//UI wave text 
	public TextMeshProUGUI waveGUI;

	//Zombie attributes (Begining of the wave)
	public float initZombiesPerSecond;
	
	//Zombie attributes (Every new wave adds this much zombies per second)  
	public float addZombiesPerSecond;
	
	//Begining of the wave the will be this much zombies spawned
	public int initZombiesTotalCount;
	
	//Every new wave adds this much zombies spawned
	public int addTotalCount;
	
	//Limit of zombies per second (I.E. once you reach this amount it wont add more zombies per second only increase total num substantionally)
    public float limitZombiesPerSecond;
	
	//Hard limit on the total amount of zombies per wave
	public int limitZombiesTotalCount;

    //====================================
    //PRIVATE
    //====================================
    //Zombie and wave count stuff
    int zombieCount = 0;
	float spawnInterval;

	bool newWave = false;
	
	bool isCoolingDown;

    //Cache box
    EnemyManager ch_enemyManager;
    MiscManager ch_miscManager;

    //====================================
    //AWAKE
    //====================================
    void Awake ()
	{
		//Find Game manager
		GameManager = GameObject.FindWithTag("GameManager");
		
		//Cache EnemyManager
        ch_enemyManager = (EnemyManager)GameManager.GetComponent(typeof(EnemyManager));
        
        //Cache MiscManager
        ch_miscManager = (MiscManager)GameManager.GetComponent(typeof(MiscManager));

        //Init spawnInterval
		spawnInterval = 1/initZombiesPerSecond;
	}
	
	//====================================
	//START
	//====================================
	void Start ()
	{
		waveGUI.text = "Wave " + waveNumber.ToString();
		oldWaveNum = waveNumber;
		waveFade();
	}
	
	//====================================
	//UPDATE
	//====================================
	void Update () 
	{
		// Nothing runs while the enemy cap is reached, neither spawning nor the wave change.
		if(ch_enemyManager.returnEnemyCount() < maxEnemyCount)
		{
			//If we aren't in cooldown timer and NOT in between rounds
			if((!isCoolingDown) && (!newWave))
			{
				//Spawn zombie
				spawn(0, (int)minSpawnDistance, (int)maxSpawnDistance);
				zombieCount++;
        
				//SET COOLDOWN
				isCoolingDown = true; 
        
				// Invoke runs on scaled time, so pausing also stops this cooldown.
				Invoke("CoolDown", spawnInterval);
			}
       
			//New round logic
			if(newWave && (ch_enemyManager.returnEnemyCount() == 0))
			{
				// The next wave begins only after every enemy of the last one is gone. With init
				// 1, add 0.5 and limit 3, the rates run 1, 1.5, 2, 2.5, 3, then stay at 3.
				newWave = false;
            
				waveNumber++;
            
				//Init zombies per second
				initZombiesPerSecond += addZombiesPerSecond;
				if(!(initZombiesPerSecond <= limitZombiesPerSecond))
				initZombiesPerSecond = limitZombiesPerSecond;
            
				//Set spawn time
				spawnInterval = 1/initZombiesPerSecond;
            
				//Init amount of zombies this wave will have
				initZombiesTotalCount += addTotalCount;
                if(initZombiesTotalCount > limitZombiesTotalCount)
                initZombiesTotalCount = limitZombiesTotalCount;
                
                //SET COOLDOWN
				isCoolingDown = true; 
        
				// The first spawn of a new wave waits one full interval.
				Invoke("CoolDown", spawnInterval);
            }
        
           
			//====================================
			//NEW ROUND 
			//====================================
			if(zombieCount == initZombiesTotalCount)
			{
				// Once the quota is spawned, newWave blocks further spawns until the field is
				// clear.
				newWave = true;
                
				zombieCount = 0;
            }
        
			//Print wave number in UI and Save for other managers
			if(oldWaveNum != waveNumber)
			{
				waveGUI.text = "Wave " + waveNumber.ToString();
				oldWaveNum = waveNumber;
				waveFade();
            
				//LOCK POWER UP DROPS
				if(waveNumber == 25)
					ch_miscManager.SetPowerUpLockModifier(0);
				
				else if(waveNumber == 20)
					ch_miscManager.SetPowerUpLockModifier(1);
				
				else if(waveNumber == 15)
					ch_miscManager.SetPowerUpLockModifier(2);
				
				else if(waveNumber == 10)
					ch_miscManager.SetPowerUpLockModifier(3);
				
				else if(waveNumber == 5)
					ch_miscManager.SetPowerUpLockModifier(4);
            }
		}
	}
	
	//====================================
	//CooldownTimer for zombie spawning
	//====================================
	public void CoolDown ()
 	{
    	isCoolingDown = false;
    }
    
	//====================================
	//Late Update
	//====================================
	void LateUpdate ()
	{
	}
	//====================================
	//Wave number fade animation 
	//====================================
	public void waveFade ()
	{
		waveGUI.GetComponent<Animation>().Play("waveFade");
		
        MasterAudio.PlaySoundAndForget("NewWave");
		
        // Forces a blocking full collection on every call, including the one from Start.
        GC.Collect();
	}
	
	//====================================
	//SPAWN ZOMBIE
	//====================================
	public void spawn (int index, int minDistance, int maxDistance)
	{
		//Set zombies position based on a Random.insideunitcircle in 2D
		spawnPosition = UnityEngine.Random.insideUnitCircle.normalized * UnityEngine.Random.Range(minDistance, maxDistance);
		
		//Instantiate Zombie using Pool Manager
		PathologicalGames.PoolManager.Pools["Enemies"].Spawn(ArrayEnemies[index], spawnPosition, transform.rotation);
	}
	
	//====================================
	//RETURN MAX SPAWN DISTANCE
	//====================================
	public float  returnMaxSpawnDistance ()
	{
		return maxSpawnDistance;
	}
	
	//====================================
	//RETURN WAVE NUMBER
	//====================================
	public int  returnWaveNumber ()
	{
		return waveNumber;
	}
}
