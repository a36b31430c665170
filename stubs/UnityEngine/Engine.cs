// Stand-in for the Unity engine's player loop (Unity is a host engine that is not rebuilt): the
// runner that the host program and the tests call (one frame, N seconds, reset the world), with
// Unity's message order, coroutines, deferred destroys, simple sphere contacts and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame advances time by this fixed step, unlike Unity, where deltaTime follows the
		/// real length of the frame.
		/// </summary>
		public static float FrameTime = 1f / 30f;
		public static event Action Tweens;
		public static event Action Resetting;
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static int frame;
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<GameObject> pending = new List<GameObject>();
		static int building;
		static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

		// Objects made inside Build (and by scene builders) wake up together when it ends, as a
		// scene's objects do when it loads.
		public static void Build(Action build)
		{
			building++;
			try { build(); }
			finally
			{
				if (--building == 0)
				{
					var woken = pending.ToList();
					pending.Clear();
					foreach (var go in woken) if (!go.destroyed && go.activeInHierarchy) Activate(go);
				}
			}
		}

		// Marks an object as a prefab: a template that never runs and is only instantiated.
		public static void Prefab(GameObject go) { go.prefab = true; go.scene = null; }

		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f; t += FrameTime) Frame();
		}

		public static void Frame()
		{
			frame++;
			Time.unscaledDeltaTime = FrameTime;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.NextFrame();
			Contacts();
			foreach (var b in Behaviours().Where(b => !b.started)) Start(b);
			// Only Update and LateUpdate are sent each frame; unlike Unity, no FixedUpdate runs.
			foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, "Update");
			foreach (var c in routines.Where(c => !(c.waitingOn is WaitForEndOfFrame)).ToList()) if (!c.done && Ready(c)) Step(c);
			foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, "LateUpdate");
			if (Tweens != null) Tweens();
			foreach (var c in routines.Where(c => c.waitingOn is WaitForEndOfFrame && c.resumeFrame <= frame).ToList()) if (!c.done) Step(c);
			foreach (var d in destroyQueue.Where(d => d.Value <= Time.time).ToList())
			{
				destroyQueue.Remove(d);
				DestroyNow(d.Key);
			}
			SceneManager.Process();
		}

		public static void Reset()
		{
			foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
			objects.Clear(); routines.Clear(); destroyQueue.Clear(); pending.Clear(); touching.Clear(); Exceptions.Clear();
			building = 0; frame = 0;
			Time.time = 0; Time.timeScale = 1;
			// Unlike Unity's domain reload, which reruns field initializers and static
			// constructors, each writable static field of the Assembly-CSharp types, outside open
			// generic types, is set to null, or to zero for value types, and no static constructor
			// runs again.
			foreach (var type in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name == "Assembly-CSharp").SelectMany(a => a.GetTypes()))
			{
				if (type.ContainsGenericParameters) continue;
				foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
			}
			SceneManagement.SceneManager.Clear(); Resources.Clear(); Application.Clear(); PlayerPrefs.Clear(); QualitySettings.Clear();
			AudioListener.volume = 1; Debug.Logged.Clear();
			if (Resetting != null) Resetting();
		}

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in objects.ToList())
				if (go.activeInHierarchy) foreach (var c in go.components) { var b = c as MonoBehaviour; if (b != null && b.enabled && b.awoken) list.Add(b); }
			return list;
		}

		// Every live component of a kind, for the host to look up what is on screen.
		public static IEnumerable<T> LiveObjects<T>() { return Live().OfType<T>(); }

		internal static IEnumerable<Object> Live()
		{
			foreach (var go in objects.ToList())
				if (!go.destroyed && !go.transform.root.gameObject.prefab) { yield return go; foreach (var c in go.components) yield return c; }
		}

		static void Start(MonoBehaviour b)
		{
			if (!b.isActiveAndEnabled || b.destroyed) return;
			b.started = true;
			var e = Send(b, "Start") as IEnumerator;
			if (e != null) StartRoutine(b, e, null);
		}

		// Messages are found by name whatever their access, as Unity finds them.
		internal static MethodInfo FindMessage(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo m;
			if (messages.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.ContainsGenericParameters);
			return messages[key] = m;
		}

		internal static object Send(Component c, string name, params object[] args)
		{
			var m = FindMessage(c.GetType(), name, args.Length);
			if (m == null && args.Length > 0) m = FindMessage(c.GetType(), name, 0);
			if (m == null) return null;
			try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		internal static void Adopt(GameObject go, Component transform)
		{
			go.scene = SceneManager.Target;
			objects.Add(go);
			if (building > 0) pending.Add(go);
		}

		internal static void Added(Component c)
		{
			if (building > 0 || !c.gameObject.activeInHierarchy) return;
			Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.destroyed) return;
			if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
			var b = c as Behaviour;
			if (b != null && b.enabled && !b.enabledSent && !c.destroyed && c.gameObject.activeInHierarchy) SendEnable(b);
		}

		internal static void Activate(GameObject go)
		{
			if (building > 0) return;
			foreach (var c in go.components.ToList()) { Wake(c); if (!go.activeInHierarchy) return; }
			foreach (Transform child in go.transform) if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (var c in go.components.ToList())
			{
				var b = c as Behaviour;
				if (b != null) SendDisable(b);
				var mb = c as MonoBehaviour;
				if (mb != null) mb.StopAllCoroutines();
			}
			foreach (Transform child in go.transform) if (child.gameObject.activeSelf) Deactivate(child.gameObject);
		}

		internal static void Reparented(GameObject go, bool was)
		{
			if (!was && go.activeInHierarchy) Activate(go);
			else if (was && !go.activeInHierarchy) Deactivate(go);
		}

		internal static void SendEnable(Behaviour b) { b.enabledSent = true; Send(b, "OnEnable"); }
		internal static void SendDisable(Behaviour b)
		{
			if (!b.enabledSent) return;
			b.enabledSent = false;
			Send(b, "OnDisable");
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			if (obj) destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			var go = obj as GameObject;
			var comp = obj as Component;
			if (go != null)
			{
				var all = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
				foreach (var g in all) foreach (var c in g.components.ToList()) Remove(c);
				foreach (var g in all) { g.destroyed = true; objects.Remove(g); }
				if ((object)go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			}
			else if (comp != null && !(comp is Transform)) { Remove(comp); comp.gameObject.components.Remove(comp); }
			else obj.destroyed = true;
		}

		static void Remove(Component c)
		{
			var b = c as Behaviour;
			if (b != null) SendDisable(b);
			var mb = c as MonoBehaviour;
			if (mb != null) { mb.StopAllCoroutines(); if (mb.awoken) Send(mb, "OnDestroy"); }
			c.destroyed = true;
		}

		internal static void KeepOnLoad(Object target)
		{
			var go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.scene = SceneManager.Kept;
		}

		// Coroutines run at once up to their first yield, then once a frame after Update.
		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e, string name)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, methodName = name };
			c.stack.Push(e);
			owner.routines.Add(c);
			routines.Add(c);
			Step(c);
			return c;
		}

		static bool Ready(Coroutine c)
		{
			object w = c.waitingOn;
			if (w is WaitForSeconds) return Time.time >= c.resumeAt;

			var child = w as Coroutine;
			if (child != null) return child.done;
			var op = w as AsyncOperation;
			if (op != null) return op.isDone;
			return frame >= c.resumeFrame;
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.Stop(); return; }
				if (c.done) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { c.Stop(); return; }
					continue;
				}
				object y = top.Current;
				var nested = y as IEnumerator;
				if (nested != null) { c.stack.Push(nested); continue; }
				c.waitingOn = y;
				var ws = y as WaitForSeconds;
				if (ws != null) c.resumeAt = Time.time + ws.seconds;
				c.resumeFrame = y is WaitForEndOfFrame ? frame : frame + 1;
				return;
			}
		}

		// Bodies move by their velocity; overlapping spheres report triggers and collisions.
		static void Contacts()
		{
			var live = objects.Where(g => g.activeInHierarchy).ToList();
			foreach (var go in live)
			{
				var rb = go.GetComponent<Rigidbody>();
				// Bodies move only by velocity times deltaTime: gravity, mass, drag and
				// angularVelocity have no effect here, and touching bodies are not pushed apart,
				// unlike Unity's physics.
				if (rb != null) go.transform.position += rb.velocity * Time.deltaTime;
			}
			var cols = live.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();
			var now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < cols.Count; i++)
			{
				Collider a = cols[i];
				Rigidbody ra = a.attachedRigidbody;
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider b = cols[j];
					if ((object)ra == null && (object)b.attachedRigidbody == null) continue;
					if (a.transform.root == b.transform.root) continue;
					if (Vector3.Distance(a.transform.position, b.transform.position) > a.radius + b.radius) continue;
					var pair = Tuple.Create(a, b);
					now.Add(pair);
					if (touching.Remove(pair)) continue;
					if (a.isTrigger || b.isTrigger) { Tell(a, "OnTriggerEnter", b); Tell(b, "OnTriggerEnter", a); }
					else { Tell(a, "OnCollisionEnter", new Collision(b)); Tell(b, "OnCollisionEnter", new Collision(a)); }
				}
			}
			foreach (var pair in touching)
			{
				// Trigger pairs get no OnTriggerExit, and no Stay message is sent for any pair,
				// unlike Unity, which sends OnTriggerExit and the Stay messages.
				if (!pair.Item1 || !pair.Item2 || pair.Item1.isTrigger || pair.Item2.isTrigger) continue;
				if (!pair.Item1.gameObject.activeInHierarchy || !pair.Item2.gameObject.activeInHierarchy) continue;
				Tell(pair.Item1, "OnCollisionExit", new Collision(pair.Item2));
				Tell(pair.Item2, "OnCollisionExit", new Collision(pair.Item1));
			}
			touching = now;
		}

		static void Tell(Collider self, string message, object arg)
		{
			var targets = new List<GameObject> { self.gameObject };
			var rb = self.attachedRigidbody;
			if ((object)rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
			foreach (var go in targets)
				foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
					if (b.isActiveAndEnabled && !b.destroyed) Send(b, message, arg);
		}

		// Instantiate: copies the whole hierarchy and points references inside it at the copies.
		internal static Object Clone(Object original, Transform parent, bool world, Vector3 position, Quaternion rotation)
		{
			var src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (src == null) return original.Copy();
			var map = new Dictionary<Object, Object>();
			var copy = CopyTree(src, map);
			copy.name = src.name + "(Clone)";
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
				Remap(pair.Value, pair.Value.GetType(), map);
			if ((object)parent != null) copy.transform.SetParent(parent, false);
			else copy.scene = SceneManager.Target;
			if (world) { copy.transform.position = position; copy.transform.rotation = rotation; }
			if (copy.activeInHierarchy) Activate(copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			go.self = src.self;
			map[src] = go;
			Transform st = src.transform;
			if (st is RectTransform) go.AddComponentInternal(typeof(RectTransform));
			Transform t = go.transform;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			map[st] = t;
			foreach (var c in src.components.Skip(1))
			{
				var n = (Component)c.Copy();
				n.gameObject = go;
				n.Fresh();
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in st)
			{
				var cc = CopyTree(child.gameObject, map);
				cc.transform.SetParent(t, false);
			}
			return go;
		}

		static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

		/// <summary>
		/// Every instance field of the game's own classes, public or private, serialized or not, is
		/// pointed at the copies, whereas Unity's Instantiate carries only serialized fields into
		/// the clone.
		/// </summary>
		static void Remap(object target, Type type, Dictionary<Object, Object> map)
		{
			for (Type t = type; t != null && !engineBases.Contains(t) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(target, MapValue(f.GetValue(target), map));
		}

		static object MapValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return v;
			var o = v as Object;
			if (o != null) { Object n; return map.TryGetValue(o, out n) ? n : v; }
			var arr = v as Array;
			if (arr != null)
			{
				var copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(MapValue(copy.GetValue(i), map), i);
				return copy;
			}
			var list = v as IList;
			if (list != null && v.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (var item in list) copy.Add(MapValue(item, map));
				return copy;
			}
			// An object of a class without [Serializable] is kept as is, so the original and the
			// clone share that one instance; Unity does not serialize such fields, so its clones
			// do not share them.
			if (!Attribute.IsDefined(v.GetType(), typeof(SerializableAttribute))) return v;
			var clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
			Remap(clone, clone.GetType(), map);
			return clone;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale = 1f;
	}

	public enum KeyCode { None, Escape, K }

	public static class Input
	{
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

		// The host presses a key; it is down during the next frame only.
		public static void Press(KeyCode key) { pressed.Add(key); }
		internal static void NextFrame() { down = pressed; pressed = new HashSet<KeyCode>(); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		/// <summary>
		/// A name that is not a KeyCode here gives false, unlike Unity, which throws an
		/// ArgumentException for an unknown key name.
		/// </summary>
		public static bool GetKeyDown(string name)
		{
			KeyCode key;
			return Enum.TryParse(name, true, out key) && down.Contains(key);
		}
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		// Every line the game logs, in order, for the host to print and the tests to read.
		public static readonly List<string> Logged = new List<string>();
		static void Write(LogType type, object message)
		{
			Logged.Add(type == LogType.Log ? message + "" : type + ": " + message);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception e)
		{
			Engine.Exceptions.Add(e);
			Write(LogType.Exception, e);
		}
	}
}
