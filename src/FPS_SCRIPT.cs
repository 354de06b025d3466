using System;
using UnityEngine;

[Serializable]
public class FPS_SCRIPT : MonoBehaviour
{
	// by default, the interval between frames in seconds.  
	public float updateInterval;
	
	private float accum;
	
	private int frames;
	
	private float timeleft;
	
	public FPS_SCRIPT ()
	{
		updateInterval = 0.5f;
	}
	
	// Use this for initialization
	public void  Start ()
	{
		// Without a GUIText the script disables itself before it counts anything.
		if(!GetComponent<GUIText>())
		{
			print("FramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
		
		timeleft = updateInterval;	
	}
	
	// Update is called once per frame
	public void  Update ()
	{
		// Scaled time, so the display stops updating while paused; paused frames add nothing.
		if(Time.deltaTime == 0) return;
		timeleft -= Time.deltaTime;
		
		// Sums the per-frame rate. At 60 fps for 0.5 seconds, 30 frames add to 1800, and the
		// average is 60.
		accum += (Time.timeScale/Time.deltaTime);
		frames++;
		
		if(timeleft <= 0.0)
		{  
			GetComponent<GUIText>().text = "" + (accum/frames).ToString("f2");
			timeleft = updateInterval;
			accum = 0;
			frames = 0;
		}     	
	}
}
