// Stand-in for the Unity engine's rendering, animation and particle components (SpriteRenderer, GUIText,
// Animator, Camera, Animation, ParticleSystem): plain, with nothing drawn. Animation clips carry events
// that are sent to the object's scripts as the clip passes them (Play stops the others in the clip's
// layer and starts it from 0 unless it is already playing); a particle system that plays sends
// OnParticleCollision for each enabled 3D collider within its reach (and cone).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public class Animator : Behaviour
	{
		public void SetTrigger(string name) => Engine.Print("animator: trigger " + name);
	}

	public class Camera : Behaviour
	{
		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

		/// <summary>Orthographic: screen pixels (origin bottom left) to world units around the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(
			(position.x - Engine.screenWidth / 2f) / Engine.pixelsPerUnit + transform.position.x,
			(position.y - Engine.screenHeight / 2f) / Engine.pixelsPerUnit + transform.position.y,
			position.z + transform.position.z);
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public object parameter;
		public AnimationEvent(float time, string functionName, object parameter = null) { this.time = time; this.functionName = functionName; this.parameter = parameter; }
	}

	public class AnimationClip
	{
		public string name;
		public float length;
		public bool loop;
		public AnimationEvent[] events;
		public AnimationClip(string name, float length, params AnimationEvent[] events) { this.name = name; this.length = length; this.events = events; }
	}

	public class AnimationState
	{
		public int layer;
		internal AnimationClip clip;
		internal float time;
		internal bool playing;
	}

	public class Animation : Behaviour
	{
		public AnimationClip[] clips = new AnimationClip[0];
		public bool playAutomatically;
		Dictionary<string, AnimationState> states;

		Dictionary<string, AnimationState> States => states ??= clips.ToDictionary(c => c.name, c => new AnimationState { clip = c });
		public AnimationState this[string name] => States.TryGetValue(name, out var s) ? s : null;

		public bool Play(string name)
		{
			var state = this[name];
			if (state == null) return false;
			foreach (var other in States.Values.Where(o => o.layer == state.layer && o != state)) other.playing = false;
			if (!state.playing) state.time = 0;
			state.playing = true;
			return true;
		}

		public void Stop()
		{
			foreach (var s in States.Values) s.playing = false;
		}

		internal override void Activated() { if (playAutomatically && clips.Length > 0) Play(clips[0].name); }
		internal override void Deactivated() => Stop();

		internal override void Tick(float deltaTime)
		{
			if (!enabled) return;
			foreach (var s in States.Values.Where(s => s.playing).ToArray())
			{
				float from = s.time;
				s.time += deltaTime;
				bool ended = s.time >= s.clip.length;
				foreach (var e in s.clip.events)
					if (s.playing && e.time >= from && (e.time < s.time || ended && e.time <= s.clip.length) && gameObject.live)
						Engine.Send(gameObject, e.functionName, e.parameter);
				if (ended) { if (s.clip.loop) s.time = 0; else s.playing = false; }
			}
		}
	}

	public class ParticleSystem : Component
	{
		public float duration = 1;
		public bool loop, playOnAwake;
		/// <summary>How far the particles reach, and the cone's whole angle around the facing (0: all around).</summary>
		public float reach, coneAngle;
		internal System.Action finished;
		bool playing;
		float time;

		public void Play() { playing = true; time = 0; }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren)
		{
			if (!playing) return;
			playing = false;
			finished?.Invoke();
		}

		internal override void Activated() { if (playOnAwake) Play(); }
		internal override void Deactivated() => playing = false;

		internal override void Tick(float deltaTime)
		{
			if (!playing || deltaTime <= 0) return;
			if (reach > 0)
				foreach (var c in Engine.Live().SelectMany(o => o.components).OfType<Collider>().Where(c => c.enabled).ToArray())
				{
					var to = c.transform.position - transform.position;
					if (to.magnitude <= reach && (coneAngle <= 0 || Angle(to) <= coneAngle / 2))
						Engine.Send(gameObject, "OnParticleCollision", c.gameObject);
				}
			time += deltaTime;
			if (!loop && time >= duration) Stop();
		}

		float Angle(Vector3 to)
		{
			var up = transform.up;
			double cos = (to.x * up.x + to.y * up.y) / (to.magnitude * up.magnitude + 1e-6);
			return (float)(System.Math.Acos(System.Math.Clamp(cos, -1, 1)) * Mathf.Rad2Deg);
		}
	}
}
