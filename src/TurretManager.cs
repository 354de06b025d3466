using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class TurretManager : MonoBehaviour
{
	//Cache Script
	public GameObject GameManager;
	
	//Turret List
	public List<GameObject> listTurrets;
	
	//Initialize
	 public TurretManager ()
	{
		// Keeps the list non-null before any addTurret call.
		listTurrets = new List<GameObject>();
	}
	
	// Use this for initialization
	public void  Awake ()
	{
		GameManager = GameObject.FindWithTag("GameManager");
	}
	
	//====================================
	//GAME OVER WHEN NO TURRETS ARE LEFT
	//====================================
	public void  Update ()
	{
		// If no turret has registered by this script's first Update, the game ends at once.
		if(listTurrets.Count == 0)
		{
            StartCoroutine(((GameOverManager)GameManager.GetComponent(typeof(GameOverManager))).itsGameOver());
            
            //Disable this script so that we don't iterate this block
            enabled = false;
		}
	}
	
	//====================================
	//ADD TURRET TO LIST
	//====================================
	public void  addTurret (GameObject turret)
	{
		listTurrets.Add(turret);
        
	}
	
	//====================================
	//REMOVE TURRET FROM LIST
	//====================================
	public void  removeTurret (GameObject turret)
	{
        // Removes only the first match, so a turret added twice still counts.
        listTurrets.Remove(turret);
	}
	
	//====================================
	//FIND CLOSEST TURRET
	//====================================
	public GameObject  closestTurretToParameter (GameObject  target)
	{
		// A turret farther than this start value is never chosen, and null comes back.
		float closestDistance = 999999;
		float currentDistance = 0;
		GameObject closestObj = null;
		
		//If not empty
		if(listTurrets.Count > 0)
		{
			foreach(GameObject turret in listTurrets)
			{
				currentDistance = Vector3.Distance(target.transform.position, turret.transform.position);
				if(currentDistance < closestDistance)
				{
					closestDistance = currentDistance;
					closestObj = turret;
				}
			}
			return closestObj;
		}
		else
		return null;
	}
}
