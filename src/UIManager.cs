using System;
using UnityEngine;

[Serializable]
public class UIManager : MonoBehaviour
{
	//Animator for the UI
	public Animator animatorUI;
	
	//Timer Checks for the orientation updates
	public float timerCheck;
	public float orientationCheckFreq = 0.5f;
	
	//String to memorize the previous state of the device orientation
	string savedDO = "Portrait";
	
	//String to memorize the current state of the device orientation
	string currentDO = string.Empty;
	
	//Cache Script
	public GameObject GameManager;
	MiscManager ch_miscManager;
	
	
	//====================================
	//AWAKE
	//====================================
	public void  Awake ()
	{
		//Find Game manager
		GameManager = GameObject.FindWithTag("GameManager");
		
		//Cache MiscManager
        ch_miscManager = (MiscManager)GameManager.GetComponent(typeof(MiscManager));
	}
	
	//====================================
	//UPDATE
	//====================================
	public void  Update ()
	{
		//Update Interval
		if(Time.realtimeSinceStartup >= timerCheck)
		{
			// Real time keeps the orientation polling at 2 Hz even while timeScale is 0.
			timerCheck = Time.realtimeSinceStartup + orientationCheckFreq;
            
            // Each Animator trigger must be named exactly as a DeviceOrientation value, such as
            // "LandscapeLeft".
            currentDO = Input.deviceOrientation.ToString();
            
			//If current device orientation is not the same as the old one update and animate
			if(currentDO != savedDO)
				if(currentDO != "FaceUp" && currentDO != "FaceDown" && currentDO != "Unknown")
				{
					animatorUI.SetTrigger(currentDO);
					savedDO = currentDO;
				}
		}
	}
}
