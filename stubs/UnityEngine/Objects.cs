// Plain stand-in for the Unity engine (the host, not rebuilt here): objects, components and the transform
// hierarchy. Messages, coroutines and scenes are run by Engine (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Unity-like objects: an Object that reads as null once destroyed, a GameObject that registers
	/// itself with Engine on creation and holds its component list, Behaviour and MonoBehaviour
	/// handing enable changes, coroutines and repeated invokes to Engine, and a Transform keeping
	/// its local offset and its children; activating, parenting and enabling call back into Engine
	/// to send Awake, OnEnable and OnDisable.
	/// </summary>
	public enum HideFlags { None = 0, HideAndDontSave = 61 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

	public class Object
	{
		static int lastId;
		internal readonly int id = ++lastId;
		internal bool destroyed;
		string objectName = string.Empty;
		public HideFlags hideFlags;

		public virtual string name { get => objectName; set => objectName = value; }
		public int GetInstanceID() => id;
		public override string ToString() => name;
		public override bool Equals(object other) => ReferenceEquals(this, other);
		public override int GetHashCode() => id;

		/// <summary>A destroyed object compares equal to null, as in Unity.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) { if (obj) Engine.pendingDestroys.Add(obj); }
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.kept = true;
		}
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type type) =>
			Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray<Object>();
		public static Object Instantiate(Object original) => Engine.Clone(original, null);
		/// <summary>
		/// The rotation argument is ignored in this stub, unlike Unity, which gives the copy that
		/// rotation.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isActive = true, isPrefab, kept;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf => isActive;
		public bool activeInHierarchy => isActive && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (isActive == value) return;
			isActive = value;
			Engine.RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.Refresh(c);
			return c;
		}

		public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
		/// <summary>Components of this object and its descendants that are active.</summary>
		public T[] GetComponentsInChildren<T>() =>
			transform.Tree().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
		public bool CompareTag(string value) => tag == value;

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
					received |= Engine.Send(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.Log("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// Only an exact name match counts here; Unity's GameObject.Find also accepts a path of
		/// names separated by slashes.
		/// </summary>
		public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) =>
			Engine.Live().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		internal bool awoken, onEnabled, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public Camera camera => GetComponent<Camera>();
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public bool CompareTag(string value) => gameObject.CompareTag(value);
		/// <summary>Called when the component becomes active and enabled.</summary>
		internal virtual void EngineEnable() { }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;
		public bool enabled
		{
			get => isEnabled;
			set { if (isEnabled == value) return; isEnabled = value; Engine.Refresh(this); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine at once up to its first yield.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		/// <summary>Stops the routines running now, the caller's own too.</summary>
		public void StopAllCoroutines() => Engine.StopCoroutines(this);
		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
	}

	public sealed class Coroutine { }
	public sealed class WaitForEndOfFrame { }
	public sealed class WaitForFixedUpdate { }
	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// A child's position is its parent's position plus its localPosition; parent rotation and scale are
	/// not applied. The rotation is the z angle alone.
	/// </summary>
	public sealed class Transform : Component, IEnumerable
	{
		internal Vector3 local, scale = Vector3.one;
		internal float angle;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get => local; set => local = value; }
		public Vector3 position
		{
			get => parentTransform is null ? local : parentTransform.position + local;
			set => local = parentTransform is null ? value : value - parentTransform.position;
		}
		public Vector3 localScale { get => scale; set => scale = value; }
		public Vector3 eulerAngles { get => new Vector3(0, 0, angle); set => angle = ((value.z % 360) + 360) % 360; }
		float Radians => angle * (float)Math.PI / 180;
		public Vector3 up => new Vector3(-(float)Math.Sin(Radians), (float)Math.Cos(Radians));
		public Vector3 right => new Vector3((float)Math.Cos(Radians), (float)Math.Sin(Radians));
		internal Transform root => parentTransform is null ? this : parentTransform.root;

		/// <summary>Setting the parent keeps the world position.</summary>
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = world;
				if (value != null && value.gameObject.isPrefab) Engine.MakePrefab(gameObject);
				Engine.RefreshTree(gameObject);
			}
		}
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public Transform FindChild(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
		/// <summary>Walks the children by index, as Unity does.</summary>
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < childCount; i++) yield return children[i];
		}
		internal IEnumerable<Transform> Tree() => new[] { this }.Concat(children.ToArray().SelectMany(c => c.Tree()));

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.Self)
				translation = right * translation.x + up * translation.y + new Vector3(0, 0, translation.z);
			position += translation;
		}

		/// <summary>Turns about a point around the z axis (the only one a 2D game turns about).</summary>
		public void RotateAround(Vector3 point, Vector3 axis, float degrees)
		{
			float a = degrees * Math.Sign(axis.z) * (float)Math.PI / 180;
			Vector3 d = position - point;
			float cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);
			position = point + new Vector3(d.x * cos - d.y * sin, d.x * sin + d.y * cos, d.z);
			eulerAngles = new Vector3(0, 0, angle + degrees * Math.Sign(axis.z));
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	public abstract class PropertyAttribute : Attribute { }
	public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
	public sealed class ExecuteInEditMode : Attribute { }
	/// <summary>
	/// The attribute takes a type and does nothing in this stub, unlike Unity, which adds the named
	/// component when the component carrying the attribute is added.
	/// </summary>
	public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
