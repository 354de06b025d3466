// Stand-in for the Unity engine's physics (Rigidbody2D, Collider2D, CircleCollider2D, Collider,
// SphereCollider, Collision2D, Physics2D, RaycastHit2D): plain circles and spheres. Each fixed step moves
// the bodies (with drag), sends collision enter/exit and trigger enter to both sides, and pushes solid
// circles apart.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public float drag, mass = 1;
		internal Vector2 velocity;
		public void AddForce(Vector2 force) => velocity += force * (Engine.fixedTime / mass);
		public void MoveRotation(float angle) => transform.rotation = Quaternion.Euler(angle);
		internal override void Deactivated() => velocity = Vector2.zero;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class Collision2D
	{
		public GameObject gameObject { get; internal set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	public static class Physics2D
	{
		static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		static readonly HashSet<(Object, Object)> touching = new HashSet<(Object, Object)>();
		const float contactSlop = 0.01f;

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore) { ignored.Add((layer1, layer2)); ignored.Add((layer2, layer1)); }
			else { ignored.Remove((layer1, layer2)); ignored.Remove((layer2, layer1)); }
		}

		/// <summary>
		/// This stub ignores direction and distance: it returns the first enabled circle on a
		/// masked layer whose centre lies within its radius of the origin, where Unity casts a ray
		/// along the direction up to the distance.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => new RaycastHit2D
		{
			collider = Engine.Live().SelectMany(o => o.components).OfType<CircleCollider2D>()
				.FirstOrDefault(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && Vector3.Distance(c.transform.position, origin) <= c.radius)
		};

		internal static void Step(float dt)
		{
			var live = Engine.Live().SelectMany(o => o.components).ToArray();
			foreach (var body in live.OfType<Rigidbody2D>())
			{
				// No gravity is applied here, unlike Unity, where a dynamic body falls under a
				// gravity scale of 1 by default.
				body.velocity *= 1 / (1 + dt * body.drag);
				body.transform.position += (Vector3)(body.velocity * dt);
			}
			var messages = new List<(GameObject to, string message, object arg)>();
			var now = new HashSet<(Object, Object)>();
			var circles = live.OfType<CircleCollider2D>().Where(c => c.enabled).ToArray();
			for (int i = 0; i < circles.Length; i++)
				for (int j = i + 1; j < circles.Length; j++)
				{
					CircleCollider2D a = circles[i], b = circles[j];
					var ra = a.GetComponent<Rigidbody2D>(); var rb = b.GetComponent<Rigidbody2D>();
					if (a.gameObject == b.gameObject || ra == null && rb == null || ignored.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
					Vector3 pa = a.transform.position, pb = b.transform.position;
					float d = Vector3.Distance(pa, pb), reach = a.radius + b.radius;
					if (d > reach + contactSlop) continue;
					now.Add((a, b));
					bool trigger = a.isTrigger || b.isTrigger;
					if (!touching.Contains((a, b)))
					{
						if (trigger) { messages.Add((a.gameObject, "OnTriggerEnter2D", b)); messages.Add((b.gameObject, "OnTriggerEnter2D", a)); }
						else { messages.Add((a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject })); messages.Add((b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject })); }
					}
					if (!trigger && d < reach)
					{
						var push = d > 1e-5f ? (pb - pa) * ((reach - d) / d) : new Vector3(reach, 0, 0);
						float share = ra == null ? 0 : rb == null ? 1 : 0.5f;
						if (ra != null) a.transform.position -= push * share;
						if (rb != null) b.transform.position += push * (1 - share);
					}
				}
			// Only collisions get an exit message here; Unity also sends OnTriggerExit2D when a
			// trigger contact ends.
			foreach (var (a, b) in touching.Where(p => !now.Contains(p)))
				if (a is Collider2D ca && !ca.isTrigger && b is Collider2D cb && !cb.isTrigger && ca.gameObject.live && cb.gameObject.live)
				{
					messages.Add((ca.gameObject, "OnCollisionExit2D", new Collision2D { gameObject = cb.gameObject }));
					messages.Add((cb.gameObject, "OnCollisionExit2D", new Collision2D { gameObject = ca.gameObject }));
				}
			var spheres = live.OfType<SphereCollider>().Where(c => c.enabled).ToArray();
			for (int i = 0; i < spheres.Length; i++)
				for (int j = i + 1; j < spheres.Length; j++)
				{
					SphereCollider a = spheres[i], b = spheres[j];
					if (!(a.isTrigger || b.isTrigger) || Vector3.Distance(a.transform.position, b.transform.position) > a.radius + b.radius) continue;
					now.Add((a, b));
					if (!touching.Contains((a, b))) { messages.Add((a.gameObject, "OnTriggerEnter", b)); messages.Add((b.gameObject, "OnTriggerEnter", a)); }
				}
			touching.Clear();
			touching.UnionWith(now);
			foreach (var (to, message, arg) in messages)
				if (to.live) Engine.Send(to, message, arg);
		}

		internal static void Reset() => touching.Clear();
	}
}
