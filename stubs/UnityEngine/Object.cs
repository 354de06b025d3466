// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour, SerializeField): a plain stand-in, not a rebuild. Objects live in Engine's
// list; prefabs are assets that get no messages until cloned.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Object
	{
		string objectName;
		internal bool destroyed;

		/// <summary>A component's name is its object's.</summary>
		public string name
		{
			get => this is Component c ? c.gameObject.name : objectName;
			set { if (this is Component c) c.gameObject.name = value; else objectName = value; }
		}

		static bool Dead(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => o is Object other ? this == other : o is null && Dead(this);
		public override int GetHashCode() => base.GetHashCode();

		public static Object Instantiate(Object original) => Instantiate(original, Owner(original).transform.position, Owner(original).transform.rotation);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Engine.Clone(Owner(original), position, rotation);
			// The clone is always made active in this stub, while Unity's clone keeps the active
			// state of the original.
			copy.SetActive(true);
			return original is Component c ? copy.GetComponent(c.GetType()) : copy;
		}

		static GameObject Owner(Object o) => o is Component c ? c.gameObject : (GameObject)o;

		public static void Destroy(Object obj) => Destroy(obj, 0);
		/// <summary>
		/// Destroying a component here schedules its whole GameObject for destruction; Unity
		/// destroys only that component.
		/// </summary>
		public static void Destroy(Object obj, float t) { if (!Dead(obj)) Engine.ScheduleDestroy(Owner(obj), t); }
		public static void DontDestroyOnLoad(Object target) => Owner(target).transform.root.gameObject.keepOnLoad = true;
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true, isPrefab, awoken, keepOnLoad;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			isPrefab = Engine.buildingPrefab;
			if (!isPrefab) Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
		internal bool live => !destroyed && !isPrefab && activeInHierarchy;

		public void SetActive(bool value)
		{
			if (value == activeSelf) return;
			bool was = live;
			activeSelf = value;
			if (live && !was) Engine.Activate(this);
			else if (was && !live) Engine.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (awoken && live) Engine.Wake(c);
			return c;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(string type)
		{
			foreach (var c in components)
				for (var t = c.GetType(); t != null; t = t.BaseType)
					if (t.Name == type) return c;
			return null;
		}
		/// <summary>
		/// Inactive children are searched too in this stub; Unity's GetComponentInChildren skips
		/// components on inactive GameObjects unless told to include them.
		/// </summary>
		public Component GetComponentInChildren(Type type)
		{
			var c = GetComponent(type);
			for (int i = 0; c == null && i < transform.childCount; i++)
				c = transform.GetChild(i).gameObject.GetComponentInChildren(type);
			return c;
		}

		public bool CompareTag(string t) => tag == t;
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.live && o.name == name);
		public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.live && o.tag == tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.live && o.tag == tag).ToArray();
		public void SendMessage(string methodName, object value) => Engine.Send(this, methodName, value);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(string type) => gameObject.GetComponent(type);
		public Component GetComponentInChildren(Type type) => gameObject.GetComponentInChildren(type);
		public bool CompareTag(string t) => gameObject.CompareTag(t);
		/// <summary>The engine's own components hook activation here.</summary>
		internal virtual void Activated() { }
		internal virtual void Deactivated() { }
		internal virtual void Tick(float deltaTime) { }
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 p = position; Quaternion r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = p; rotation = r;
			}
		}
		public Transform root => parentTransform is null ? this : parentTransform.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public Vector3 position
		{
			get => parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation.Rotate(localPosition);
			set => localPosition = parentTransform is null ? value : Quaternion.Euler(-parentTransform.rotation.angle).Rotate(value - parentTransform.position);
		}
		public Quaternion rotation
		{
			get => parentTransform is null ? localRotation : Quaternion.Euler(parentTransform.rotation.angle + localRotation.angle);
			set => localRotation = parentTransform is null ? value : Quaternion.Euler(value.angle - parentTransform.rotation.angle);
		}
		/// <summary>The object's facing: its local y axis.</summary>
		public Vector3 up => rotation.Rotate(new Vector3(0, 1, 0));
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;
		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (value == isEnabled) return;
				isEnabled = value;
				if (gameObject.live && gameObject.awoken && this is MonoBehaviour mb) Engine.Call(mb, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Pending { target = this, method = methodName, due = Engine.gameTime + time });
		public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.target == (object)this);
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName);
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(co);
			Engine.Step(co);
			return co;
		}
		public static void print(object message) => Engine.Print(message?.ToString());
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float resumeAt;
		internal bool done;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
