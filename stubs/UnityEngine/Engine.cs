// Plain stand-in for the Unity engine (the host, not rebuilt here): the player loop, messages, coroutines,
// scenes and Instantiate, and the host's seam (Step, Run, AddScene, Prefab, SetTouches, Clear) through
// which a start or a test does Unity's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int waitPhase, since;
			public float due;
			public bool stopped;
		}

		internal class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due, rate;
		}

		const int StartPhase = 0, FixedPhase = 2, UpdatePhase = 4, EndPhase = 7;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroys = new List<Object>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		internal static int frame;
		static int stamp, building;

		// ---- the host's seam ----

		/// <summary>Registers what a scene holds: Application.LoadLevel(name) runs the builder.</summary>
		public static void AddScene(string name, Action build) => scenes[name] = build;

		/// <summary>A prefab: kept out of the scene, gets no messages, found by no search; objects parented
		/// under it become part of it.</summary>
		public static GameObject Prefab(string name)
		{
			var go = new GameObject(name);
			MakePrefab(go);
			return go;
		}

		/// <summary>The touches Input reports from the next frame on, until set again.</summary>
		public static void SetTouches(params Touch[] touches) => Input.current = touches;

		/// <summary>Runs the frames of so many seconds of game time.</summary>
		public static void Run(float seconds)
		{
			for (int i = (int)Math.Ceiling(seconds * 60 - 1e-3); i > 0; i--) Step();
		}

		/// <summary>Drops all objects (they compare equal to null from then on), scenes, prefabs, coroutines,
		/// time and touches, with no messages, and the billing and ads stand-ins' state.</summary>
		public static void Clear()
		{
			foreach (var c in objects.SelectMany(g => g.components)) c.destroyed = true;
			foreach (var g in objects) g.destroyed = true;
			objects.Clear(); pendingDestroys.Clear(); invokes.Clear(); routines.Clear(); scenes.Clear();
			frame = stamp = building = 0;
			Input.current = new Touch[0];
			Application.loadedLevelName = string.Empty;
			Random.source = new System.Random(0);
			Soomla.Store.SoomlaStore.assets = null;
			Soomla.Store.StoreEvents.OnMarketPurchase = delegate { };
			AdmobAdLib.AdmobAd.instance = null;
		}

		/// <summary>One frame: Start, FixedUpdate, WaitForFixedUpdate, Update, null/WaitForSeconds,
		/// InvokeRepeating, LateUpdate, WaitForEndOfFrame, deferred destroys.</summary>
		public static void Step()
		{
			frame++;
			stamp = frame * 10 + StartPhase;
			foreach (var b in Behaviours().Where(b => !b.started))
				if (Running(b)) { b.started = true; Send(b, "Start", null); }
			stamp++;
			Call("FixedUpdate");
			stamp++;
			Resume(FixedPhase, r => r.since < stamp);
			stamp++;
			Call("Update");
			foreach (var a in Live().SelectMany(g => g.GetComponents<Animator>()).Where(a => a.enabled && a.gameObject.activeInHierarchy).ToArray())
				a.time += Time.deltaTime * a.speed;
			stamp++;
			Resume(UpdatePhase, r => r.since / 10 < frame && Time.time + 1e-4f >= r.due);
			stamp++;
			foreach (var i in invokes.ToArray())
			{
				if (!i.owner) { invokes.Remove(i); continue; }
				if (i.due > Time.time + 1e-4f || !i.owner.gameObject.activeInHierarchy) continue;
				while (i.due <= Time.time + 1e-4f) i.due += Math.Max(i.rate, 1e-3f);
				Send(i.owner, i.method, null);
			}
			stamp++;
			Call("LateUpdate");
			stamp++;
			Resume(EndPhase, r => r.since < stamp);
			stamp++;
			var destroys = pendingDestroys.ToArray();
			pendingDestroys.Clear();
			foreach (var o in destroys) DestroyNow(o);
		}

		// ---- objects and messages ----

		internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed && !g.isPrefab).ToArray();
		static MonoBehaviour[] Behaviours() => Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
		static bool Running(MonoBehaviour b) => !b.destroyed && b.isEnabled && b.gameObject.activeInHierarchy;

		static void Call(string message)
		{
			foreach (var b in Behaviours())
				if (b.started && Running(b)) Send(b, message, null);
		}

		static MethodInfo Message(Type type, string name)
		{
			if (messages.TryGetValue((type, name), out var found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			return messages[(type, name)] = found;
		}

		/// <summary>Calls a message found by reflection; an exception is printed and the caller goes on.
		/// A message that returns IEnumerator runs as a coroutine.</summary>
		internal static bool Send(Component target, string name, object argument)
		{
			var method = Message(target.GetType(), name);
			if (method == null) return false;
			try
			{
				object result = method.Invoke(target, method.GetParameters().Length == 1 ? new[] { argument } : null);
				if (result is IEnumerator routine) StartCoroutine((MonoBehaviour)target, routine);
			}
			catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
			return true;
		}

		/// <summary>Awake when first active; OnEnable / OnDisable when active-and-enabled changes.</summary>
		internal static void Refresh(Component c)
		{
			if (building > 0 || c.destroyed || c.gameObject.isPrefab) return;
			bool active = c.gameObject.activeInHierarchy;
			if (active && !c.awoken)
			{
				c.awoken = true;
				if (c is MonoBehaviour) Send(c, "Awake", null);
				if (c.destroyed) return;
			}
			bool on = active && (!(c is Behaviour b) || b.isEnabled);
			if (on == c.onEnabled) return;
			c.onEnabled = on;
			if (on) c.EngineEnable();
			if (c is MonoBehaviour) Send(c, on ? "OnEnable" : "OnDisable", null);
		}

		internal static void RefreshTree(GameObject go)
		{
			foreach (var t in go.transform.Tree())
			{
				foreach (var c in t.gameObject.components.ToArray()) Refresh(c);
				if (!t.gameObject.activeInHierarchy)
					foreach (var b in t.gameObject.components.OfType<MonoBehaviour>()) StopCoroutines(b);
			}
		}

		internal static void MakePrefab(GameObject go)
		{
			foreach (var t in go.transform.Tree()) t.gameObject.isPrefab = true;
		}

		/// <summary>OnDisable, then OnDestroy, for the object's components and its children's.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (var c in go.components.ToArray()) DestroyComponent(c);
				foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
			}
			else if (obj is Component c && !(c is Transform))
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else if (!(obj is Component)) obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.onEnabled && c is MonoBehaviour) Send(c, "OnDisable", null);
			if (c.awoken && c is MonoBehaviour) Send(c, "OnDestroy", null);
			c.destroyed = true;
			routines.RemoveAll(r => ReferenceEquals(r.owner, c));
			invokes.RemoveAll(i => ReferenceEquals(i.owner, c));
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			var r = new Routine { owner = owner, body = body };
			routines.Add(r);
			Advance(r);
			return new Coroutine();
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var r in routines.Where(r => ReferenceEquals(r.owner, owner))) r.stopped = true;
			routines.RemoveAll(r => r.stopped);
		}

		static void Resume(int phase, Func<Routine, bool> due)
		{
			foreach (var r in routines.Where(r => r.waitPhase == phase && due(r)).ToArray())
				if (!r.stopped && routines.Contains(r)) Advance(r);
		}

		static void Advance(Routine r)
		{
			bool more = false;
			try { more = r.body.MoveNext(); }
			catch (Exception e) { Console.WriteLine(e); }
			if (!more || r.stopped || r.owner.destroyed) { routines.Remove(r); return; }
			r.since = stamp;
			r.due = 0;
			switch (r.body.Current)
			{
				case WaitForFixedUpdate _: r.waitPhase = FixedPhase; break;
				case WaitForEndOfFrame _: r.waitPhase = EndPhase; break;
				case WaitForSeconds w: r.waitPhase = UpdatePhase; r.due = Time.time + w.seconds; break;
				default: r.waitPhase = UpdatePhase; break;
			}
		}

		// ---- scenes ----

		/// <summary>A full load destroys every root object not kept by DontDestroyOnLoad and sets
		/// loadedLevelName; both kinds then build what the host registered for the name.</summary>
		internal static void LoadScene(string name, bool additive)
		{
			Application.isLoadingLevel = true;
			if (!additive)
			{
				foreach (var root in Live().Where(g => g.transform.parent == null && !g.kept)) DestroyNow(root);
				Application.loadedLevelName = name;
			}
			Build(() => { if (scenes.TryGetValue(name, out var build)) build(); });
			Application.isLoadingLevel = false;
		}

		/// <summary>Runs host or engine code that makes objects; Awake and OnEnable come after it.</summary>
		static void Build(Action make)
		{
			int before = objects.Count;
			building++;
			try { make(); }
			finally { building--; }
			if (building == 0)
				foreach (var go in objects.Skip(before).ToArray())
					foreach (var c in go.components.ToArray()) Refresh(c);
		}

		// ---- Instantiate ----

		/// <summary>A copy of the object with its children and components: new components, then their
		/// serialized fields copied, references into the copied hierarchy pointing at the copy's
		/// counterparts. The copy is a root and keeps the original's active state.</summary>
		internal static Object Clone(Object original, Vector3? position)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = null;
			Build(() =>
			{
				copy = CopyTree(source, map);
				copy.name = source.name + "(Clone)";
				copy.transform.local = position ?? source.transform.position;
				foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToArray())
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
			});
			return original is GameObject ? copy : map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, isActive = source.isActive };
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.local = source.transform.local;
			go.transform.scale = source.transform.scale;
			go.transform.angle = source.transform.angle;
			foreach (var c in source.components.Where(c => !(c is Transform)))
			{
				var added = (Component)Activator.CreateInstance(c.GetType(), true);
				added.gameObject = go;
				go.components.Add(added);
				map[c] = added;
			}
			foreach (var child in source.transform.children)
			{
				var childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.parent = go.transform;
				childCopy.transform.local = child.local;
			}
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Engine).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engineType ? !f.IsInitOnly : Serialized(f))
						f.SetValue(to, Remap(f.GetValue(from), map));
			}
		}

		static bool Serialized(FieldInfo f) =>
			!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && SerializedType(f.FieldType);

		static bool SerializedType(Type t) =>
			t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
			|| (t.IsValueType && t.Namespace == "UnityEngine") || (t.IsArray && SerializedType(t.GetElementType()))
			|| (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false));

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out var counterpart) ? counterpart : o;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			return value;
		}
	}
}
