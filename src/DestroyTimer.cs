using System;
using UnityEngine;

[Serializable]
public class DestroyTimer : MonoBehaviour
{
	public float destroyTime;
	
	public DestroyTimer ()
	{
		destroyTime = 1;
	}
	
	// Update is called once per frame
	void  Update ()
	{
		// Runs every frame, and the object is gone at the latest destroyTime seconds after the
		// first Update.
		Destroy(gameObject, destroyTime);
	}
}
