using System;
using UnityEngine;
using DarkTonic.MasterAudio;

[Serializable]
public class AnimationEventFunctions : MonoBehaviour
{
	//Animation Effects
	public GameObject[] ArrayObjects;
	
	// Destroy Self after animation event
	public void  Destroy ()
	{
		// The call takes an argument, so it reaches Object.Destroy rather than this method.
		Destroy(gameObject);
	}
	
	// Play Sound on Master Audio Custom Event
	public void  PlayMasterAudioCustomEvent (string eventName)
	{
		MasterAudio.FireCustomEvent(eventName, transform.position);
	}
	
	// Spawn Object
	public void  SpawnObject (int objArrayIndex)
	{
		// The effect is created without the pool and is not tracked here.
		Instantiate(ArrayObjects[objArrayIndex], transform.position, transform.rotation);
	}
	
	// Despawn Object
	public void  Despawn (string  poolName)
	{
		// Needs a pool with this name that spawned this transform.
		PathologicalGames.PoolManager.Pools[poolName].Despawn(transform);
	}
}
