// Stand-ins for the game's plug-ins: PathologicalGames' PoolManager (real pooling), DarkTonic's MasterAudio
// (no sound device here: each call prints one line) and TouchScript (fed the player's finger by the host).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict
	{
		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();
		public SpawnPool this[string poolName] => pools[poolName];
		public SpawnPool Create(string poolName) => pools[poolName] = new SpawnPool();
		internal void Clear() => pools.Clear();
	}

	/// <summary>Reuses a despawned instance of the prefab, or clones a new one.</summary>
	public class SpawnPool
	{
		readonly List<(Transform prefab, Transform instance)> items = new List<(Transform, Transform)>();
		readonly HashSet<Transform> spawned = new HashSet<Transform>();

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			var instance = items.FirstOrDefault(i => i.prefab == (object)prefab && !i.instance.destroyed && !spawned.Contains(i.instance)).instance;
			if (instance is null)
			{
				instance = Engine.Clone(prefab.gameObject, pos, rot).transform;
				items.Add((prefab, instance));
			}
			instance.position = pos;
			instance.rotation = rot;
			spawned.Add(instance);
			instance.gameObject.SetActive(true);
			Engine.Send(instance.gameObject, "OnSpawned", null);
			return instance;
		}

		/// <summary>Plays the copy and despawns it when it has finished.</summary>
		public ParticleSystem Spawn(ParticleSystem prefab, Vector3 pos, Quaternion rot)
		{
			var instance = Spawn(prefab.transform, pos, rot);
			var system = instance.GetComponent<ParticleSystem>();
			system.finished = () => Despawn(instance);
			system.Play();
			return system;
		}

		public void Despawn(Transform instance)
		{
			if (!spawned.Remove(instance)) return;
			Engine.Send(instance.gameObject, "OnDespawned", null);
			instance.gameObject.SetActive(false);
		}
	}
}

namespace DarkTonic.MasterAudio
{
	public static class MasterAudio
	{
		public static void PlaySoundAndForget(string sType) => Engine.Print("audio: play " + sType);
		public static void PlaySound3DFollowTransformAndForget(string sType, Transform sourceTrans) => Engine.Print("audio: play " + sType + " at " + sourceTrans.name);
		/// <summary>
		/// originPoint is ignored in this stub, while MasterAudio uses the event's origin to choose
		/// which receivers within range get the custom event.
		/// </summary>
		public static void FireCustomEvent(string customEventName, Vector3 originPoint) => Engine.Print("audio: event " + customEventName);
		public static void StopSoundGroupOfTransform(Transform trans, string sType) => Engine.Print("audio: stop " + sType + " of " + trans.name);
		public static void FadeOutSoundGroupOfTransform(Transform trans, string sType, float fadeTime) => Engine.Print("audio: fade out " + sType + " of " + trans.name + " over " + fadeTime + " s");
		public static void StopAllOfSound(string sType) => Engine.Print("audio: stop all " + sType);
		public static void PauseEverything() => Engine.Print("audio: pause everything");
		public static void UnpauseEverything() => Engine.Print("audio: unpause everything");
		public static void TriggerPlaylistClip(string clipName) => Engine.Print("audio: playlist clip " + clipName);
	}
}

namespace TouchScript
{
	public interface ITouch
	{
		Vector2 Position { get; }
	}

	public class TouchEventArgs : EventArgs
	{
		public IList<ITouch> Touches { get; internal set; }
	}

	/// <summary>One finger, fed by the host's touch, drag and release.</summary>
	public class TouchManager
	{
		class Finger : ITouch { public Vector2 Position { get; set; } }

		public static TouchManager Instance { get; internal set; } = new TouchManager();
		public int NumberOfTouches { get; private set; }
		public event EventHandler<TouchEventArgs> TouchesBegan, TouchesMoved, TouchesEnded;
		readonly Finger finger = new Finger();

		internal void Touch(Vector2 position) { NumberOfTouches = 1; finger.Position = position; Raise(TouchesBegan); }
		internal void Drag(Vector2 position) { finger.Position = position; if (NumberOfTouches > 0) Raise(TouchesMoved); }
		internal void Release() { if (NumberOfTouches == 0) return; NumberOfTouches = 0; Raise(TouchesEnded); }
		void Raise(EventHandler<TouchEventArgs> handler) => handler?.Invoke(this, new TouchEventArgs { Touches = new ITouch[] { finger } });
	}
}

namespace TouchScript.Gestures { }
