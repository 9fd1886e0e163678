// Stand-in for Unity's UnityEngine object model (not the engine): Object, GameObject, Component,
// Behaviour, MonoBehaviour and Transform, written from what the game's scripts call. The frame
// loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The required type is dropped in this stub, so AddComponent adds no required component,
		/// unlike Unity, which adds the required one along with the component.
		/// </summary>
		public RequireComponent(Type requiredComponent) { }
	}

	public class Object
	{
		[NonSerialized] string objectName = "";
		[NonSerialized] internal bool destroyed;

		public string name
		{
			get { Component c = this as Component; return c != null ? c.gameObject.name : objectName; }
			set { Component c = this as Component; if (c != null) c.gameObject.name = value; else objectName = value; }
		}

		// A destroyed object compares equal to null and tests false, as in Unity.
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) return aNull == bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override string ToString() { return name; }

		public static Object Instantiate(Object original) { return Engine.Copy(original, null, Quaternion.identity); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Copy(original, position, rotation);
		}

		public static void Destroy(Object obj) { Engine.Destroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.kept = true;
		}

		public static Object FindObjectOfType(Type type) { return Engine.Find(type).FirstOrDefault(); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = Engine.Find(type).ToList();
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool prefab;
		internal bool kept;
		Transform ownTransform;

		public int layer;

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool isPrefab)
		{
			this.name = name;
			prefab = isPrefab;
			ownTransform = new Transform();
			ownTransform.Attach(this);
			if (!prefab) Engine.Register(this);
		}

		public Transform transform { get { return ownTransform; } }

		public bool active
		{
			get { return activeSelf; }
			set
			{
				if (activeSelf == value) return;
				activeSelf = value;
				if (!prefab && !destroyed) Engine.SetActive(this, value);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.SetActiveRecursively(state);
		}

		public static GameObject Find(string name)
		{
			return Engine.LiveObjects().FirstOrDefault(g => g.activeSelf && g.name == name);
		}

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.Attach(this);
			if (!prefab) Engine.Added(c);
			return c;
		}

		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		}

		public Component GetComponent(string type)
		{
			return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component[] GetComponents(Type type)
		{
			return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			List<Component> found = new List<Component>(GetComponents(type));
			foreach (Transform child in transform.children)
				if (child.gameObject.activeSelf)
					found.AddRange(child.gameObject.GetComponentsInChildren(type));
			return found.ToArray();
		}

		/// <summary>
		/// The options are ignored in this stub, so a message that no component receives passes
		/// silently, where Unity logs an error under RequireReceiver.
		/// </summary>
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.Send(this, methodName, value, true);
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
	}

	public class Component : Object
	{
		[NonSerialized] GameObject owner;
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;

		internal void Attach(GameObject go)
		{
			owner = go;
			go.components.Add(this);
		}

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public Component[] GetComponents(Type type) { return owner.GetComponents(type); }
		public Component[] GetComponentsInChildren(Type type) { return owner.GetComponentsInChildren(type); }

		public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			owner.SendMessage(methodName, value, options);
		}

		public Collider collider { get { return owner.collider; } }
		public Renderer renderer { get { return owner.renderer; } }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Animation animation { get { return owner.animation; } }
		public ParticleEmitter particleEmitter { get { return owner.particleEmitter; } }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (awoken && !destroyed && gameObject.activeSelf)
					Engine.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class Coroutine { }

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return Engine.StartRoutine(this, (IEnumerator)Engine.Call(this, methodName, value, value != null), methodName);
		}

		public void StopCoroutine(string methodName) { Engine.StopRoutines(this, methodName); }

		public void Invoke(string methodName, float time) { Engine.Schedule(this, methodName, time); }
	}

	public class Transform : Component
	{
		public Vector3 position = Vector3.zero;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		[NonSerialized] Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		// Hierarchy only: a child keeps its own world position.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (!ReferenceEquals(parentTransform, null)) parentTransform.children.Remove(this);
				parentTransform = value;
				if (!ReferenceEquals(value, null)) value.children.Add(this);
			}
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public void Rotate(Vector3 eulerAngles) { rotation = rotation * Quaternion.Euler(eulerAngles); }

		public void LookAt(Transform target) { LookAt(target.position); }

		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up); }

		public int GetChildCount() { return children.Count; }
	}
}
