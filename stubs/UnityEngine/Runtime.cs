// Stand-in for the Unity player loop: scene loading through builders the host registers, the frame loop in fixed
// 1/60 s frames, messages (Awake, OnEnable, Start, Update, OnDisable, OnTrigger*), coroutines, Instantiate with
// reference remapping, Destroy at the end of the frame, the serializer's defaults, and sphere-collider contacts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal string name;
		internal object wait;
		internal float until;
		internal bool done;
	}

	public static class Runtime
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static bool loading;
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly HashSet<(SphereCollider, SphereCollider)> contacts = new HashSet<(SphereCollider, SphereCollider)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int pendingScene = -1;
		/// <summary>Run after Update each frame (the tween engines hook here).</summary>
		public static event Action LateFrame;
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;

		public static void RegisterScene(int index, Action build) { scenes[index] = build; }

		/// <summary>The objects of the loaded scenes (not prefabs), active or not.</summary>
		public static IEnumerable<GameObject> SceneObjects { get { return objects.Where(o => o.InScene).ToArray(); } }

		/// <summary>Keeps a template out of the scene, as a prefab asset: no messages, not found by Find.</summary>
		public static GameObject MakePrefab(GameObject go) { go.prefab = true; go.transform.parent = null; return go; }

		/// <summary>Forgets every object, coroutine and tween: a fresh player.</summary>
		public static void Reset()
		{
			foreach (var go in objects) MarkDestroyed(go);
			objects.Clear(); coroutines.Clear(); doomed.Clear(); contacts.Clear();
			pendingScene = -1; QuitRequested = false;
			Time.Reset(0f); Input.Reset();
		}

		public static void LoadLevel(int index) { pendingScene = index; }

		static void LoadNow(int index)
		{
			Action build;
			if (!scenes.TryGetValue(index, out build)) { Console.WriteLine("scene " + index + " has no builder yet"); return; }
			foreach (var go in objects.ToArray())
				if (go.transform.parent == null && !go.keep && !go.prefab) DestroyNow(go); // prefabs are assets: they outlive scenes
			objects.RemoveAll(o => o.destroyed);
			var before = new HashSet<GameObject>(objects);
			Application.loadedLevel = index;
			Time.Reset(Time.time);
			loading = true;
			try { build(); } finally { loading = false; }
			foreach (var go in objects.ToArray())
				if (!before.Contains(go) && go.InScene && go.activeInHierarchy) WakeObject(go);
		}

		/// <summary>Loads a scene at once (the host's start).</summary>
		public static void Start(int index) { LoadNow(index); }

		public static void RunSeconds(float seconds)
		{
			int frames = (int)Math.Round(seconds / Time.deltaTime);
			for (int i = 0; i < frames && !QuitRequested; i++) Frame();
		}

		public static void Frame()
		{
			Time.Advance();
			Physics();
			foreach (var b in LiveBehaviours())
				if (!b.started && b.awoken && b.enabled) { b.started = true; StartOf(b); }
			foreach (var b in LiveBehaviours())
				if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "Update", null, false);
			StepCoroutines();
			LateFrame?.Invoke();
			foreach (var a in objects.ToArray().Where(o => o.InScene && o.activeInHierarchy).SelectMany(o => o.GetComponents<AudioSource>())) a.Advance(Time.deltaTime);
			Input.EndFrame();
			foreach (var d in doomed.ToArray())
				if (d.Value <= Time.time) { doomed.Remove(d); DestroyNow(d.Key); }
			objects.RemoveAll(o => o.destroyed);
			if (pendingScene >= 0) { int s = pendingScene; pendingScene = -1; LoadNow(s); }
		}

		static IEnumerable<Behaviour> LiveBehaviours()
		{
			return objects.ToArray().Where(o => o.InScene && o.activeInHierarchy).SelectMany(o => o.components.ToArray()).OfType<Behaviour>();
		}

		static void StartOf(Behaviour b)
		{
			var m = Method(b.GetType(), "Start");
			if (m == null) return;
			try
			{
				object r = m.Invoke(b, null);
				if (r is IEnumerator) StartCoroutine((MonoBehaviour)b, (IEnumerator)r, "Start");
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		// ---- messages ----
		internal static MethodInfo Method(Type t, string name)
		{
			MethodInfo m;
			if (methods.TryGetValue((t, name), out m)) return m;
			for (Type k = t; k != null && m == null; k = k.BaseType)
				m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return methods[(t, name)] = m;
		}

		/// <summary>Calls a message on one component; with an argument, a one-parameter overload is preferred.</summary>
		internal static bool Call(Component c, string name, object arg, bool withArg)
		{
			var m = Method(c.GetType(), name);
			if (m == null) return false;
			if (withArg && arg != null && m.GetParameters().Length == 0)
			{
				var m1 = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(arg));
				if (m1 != null) m = m1;
			}
			try
			{
				object r = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r, name);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}

		internal static void Wake(Component c)
		{
			var b = c as Behaviour;
			if (b == null || b.awoken) return;
			b.awoken = true;
			Call(b, "Awake", null, false);
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable", null, false);
		}

		static void WakeObject(GameObject go)
		{
			foreach (var c in go.components.ToArray()) if (go.activeInHierarchy) Wake(c);
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was == now || loading || !go.InScene) return;
			foreach (var t in Subtree(go.transform))
			{
				if (!t.gameObject.active) continue;
				foreach (var c in t.gameObject.components.ToArray().OfType<Behaviour>())
				{
					if (now && !c.awoken) Wake(c);
					else if (c.enabled && c.awoken) Call(c, now ? "OnEnable" : "OnDisable", null, false);
					if (!now) StopCoroutines(c as MonoBehaviour, null);
				}
			}
		}

		static IEnumerable<Transform> Subtree(Transform t)
		{
			yield return t;
			foreach (var c in t.children.ToArray())
				if (c.gameObject.active) foreach (var d in Subtree(c)) yield return d;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var co = new Coroutine { routine = routine, owner = owner, name = name };
			// Logged as a warning here; Unity reports this case as an error.
			if (!owner.gameObject.activeInHierarchy || !owner.gameObject.InScene)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (var co in coroutines.ToArray())
				if (co.owner == owner && (name == null || co.name == name)) { co.done = true; coroutines.Remove(co); }
		}

		static void Step(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext()) { co.done = true; coroutines.Remove(co); return; }
			}
			catch (Exception e) { Debug.LogException(e); co.done = true; coroutines.Remove(co); return; }
			co.wait = co.routine.Current;
			var w = co.wait as WaitForSeconds;
			if (w != null) co.until = Time.time + w.seconds;
		}

		static void StepCoroutines()
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
				// Only WaitForSeconds and a yielded Coroutine are waited on; any other yielded
				// value, WaitForEndOfFrame included, just resumes on the next frame, while Unity
				// resumes WaitForEndOfFrame at the end of the same frame.
				if (co.wait is WaitForSeconds && Time.time < co.until - 1e-4f) continue;
				if (co.wait is Coroutine && !((Coroutine)co.wait).done) continue;
				Step(co);
			}
		}

		// ---- destroy ----
		internal static void Destroy(Object obj, float t)
		{
			if (obj != null) doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			var go = obj as GameObject;
			if (go == null)
			{
				// A destroyed component is dropped silently: it gets neither OnDisable nor
				// OnDestroy, both of which Unity sends to a destroyed Behaviour.
				var c = (Component)obj;
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, null);
				return;
			}
			// OnDisable is the last message a destroyed object's scripts get; OnDestroy, which
			// Unity sends on destruction, is never called here.
			if (go.activeInHierarchy && go.InScene)
				foreach (var t in Subtree(go.transform))
					foreach (var b in t.gameObject.components.OfType<Behaviour>().ToArray())
						if (b.awoken && b.enabled) Call(b, "OnDisable", null, false);
			go.transform.parentT?.children.Remove(go.transform);
			go.transform.parentT = null;
			MarkDestroyed(go);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (var c in go.components) { c.destroyed = true; if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, null); }
			foreach (var ch in go.transform.children) MarkDestroyed(ch.gameObject);
		}

		// ---- physics: sphere colliders touch when their centres are closer than the sum of their radii and one of
		// them moves with a Rigidbody (on its object or a parent), as Unity's triggers need ----
		static void Physics()
		{
			var all = objects.ToArray().Where(o => o.InScene && o.activeInHierarchy)
				.SelectMany(o => o.GetComponents<SphereCollider>()).Where(s => s.enabled).ToArray();
			var centres = all.Select(s => s.transform.TransformPoint(s.center)).ToArray();
			var radii = all.Select(s => { var l = s.transform.lossyScale; return s.radius * Math.Max(Math.Abs(l.x), Math.Max(Math.Abs(l.y), Math.Abs(l.z))); }).ToArray();
			var bodies = all.Select(s => { var t = s.transform; while (t != null && t.gameObject.GetComponent<Rigidbody>() == null) t = t.parent; return t != null; }).ToArray();
			var now = new HashSet<(SphereCollider, SphereCollider)>();
			// Only sphere colliders are tested, every pair counts as a trigger since no trigger
			// flag is checked, and there is no OnTriggerStay or collision message, unlike Unity.
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
					if (all[i].gameObject != all[j].gameObject && (bodies[i] || bodies[j]) && Vector3.Distance(centres[i], centres[j]) < radii[i] + radii[j])
						now.Add((all[i], all[j]));
			foreach (var p in now.Where(p => !contacts.Contains(p)).ToArray()) Trigger(p, "OnTriggerEnter");
			foreach (var p in contacts.Where(p => !now.Contains(p)).ToArray())
				if (p.Item1 != null && p.Item2 != null && p.Item1.gameObject.activeInHierarchy && p.Item2.gameObject.activeInHierarchy && p.Item1.enabled && p.Item2.enabled)
					Trigger(p, "OnTriggerExit");
			contacts.Clear();
			contacts.UnionWith(now);
		}

		static void Trigger((SphereCollider, SphereCollider) p, string message)
		{
			// Disabled MonoBehaviours are skipped here, while Unity sends trigger messages to
			// disabled MonoBehaviours too.
			foreach (var c in p.Item1.gameObject.components.OfType<MonoBehaviour>().ToArray()) if (c.enabled && p.Item2 != null) Call(c, message, p.Item2, true);
			foreach (var c in p.Item2.gameObject.components.OfType<MonoBehaviour>().ToArray()) if (c.enabled && p.Item1 != null) Call(c, message, p.Item1, true);
		}

		// ---- the serializer ----
		/// <summary>Unity's serializer: public fields of serializable kinds are never null.</summary>
		internal static void FillSerialized(object o)
		{
			// Only public fields are filled; private fields marked SerializeField, which Unity's
			// serializer also fills, are left as they are.
			for (Type k = o.GetType(); k != null && k != typeof(MonoBehaviour) && k != typeof(Component); k = k.BaseType)
				foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					object v = f.GetValue(o);
					Type ft = f.FieldType;
					if (v == null) { v = NewSerialized(ft); if (v != null) f.SetValue(o, v); }
					else if (ft.IsArray && IsSerializableClass(ft.GetElementType()))
					{
						var a = (Array)v;
						for (int i = 0; i < a.Length; i++) if (a.GetValue(i) == null) a.SetValue(NewSerialized(ft.GetElementType()), i);
					}
				}
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t) && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object NewSerialized(Type t)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (!IsSerializableClass(t)) return null;
			object o = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
			FillSerialized(o);
			return o;
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			var comp = original as Component;
			GameObject src = comp != null ? comp.gameObject : original as GameObject;
			if (src == null) return original;
			var map = new Dictionary<object, object>();
			GameObject copy = CloneTree(src, map);
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = position ?? src.transform.position;
			copy.transform.localRotation = rotation ?? src.transform.rotation;
			foreach (var pair in map.ToArray())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			if (!loading && copy.activeInHierarchy)
				foreach (var t in Subtree(copy.transform)) WakeObject(t.gameObject);
			return comp != null ? (Object)map[comp] : copy;
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name) { active = src.active, tag = src.tag, layer = src.layer };
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(n);
				map[c] = n;
			}
			foreach (var child in src.transform.children)
			{
				var cg = CloneTree(child.gameObject, map);
				cg.transform.parentT = go.transform;
				go.transform.children.Add(cg.transform);
			}
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type k = from.GetType(); k != null && k != typeof(Component) && k != typeof(object); k = k.BaseType)
				foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private fields are copied here as well, whereas Unity's Instantiate copies
					// only serialized fields (public or SerializeField) and leaves the clone's
					// other fields at their initial values.
					if (f.IsNotSerialized) continue;
					object v = f.GetValue(from), c;
					if (CopyValue(v, f.FieldType, map, out c)) f.SetValue(to, c);
				}
		}

		static bool CopyValue(object v, Type t, Dictionary<object, object> map, out object copy)
		{
			copy = v;
			if (v == null || v is string || t.IsValueType || t.IsEnum) return true;
			if (v is Object) { object m; if (map.TryGetValue(v, out m)) copy = m; return true; }
			if (v is Delegate) return false;
			if (v is Array)
			{
				var a = (Array)v;
				var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e; if (CopyValue(a.GetValue(i), a.GetType().GetElementType(), map, out e)) n.SetValue(e, i); }
				copy = n;
				return true;
			}
			var vt = v.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(vt);
				foreach (var e in (IList)v) { object ce; CopyValue(e, vt.GetGenericArguments()[0], map, out ce); list.Add(ce); }
				copy = list;
				return true;
			}
			if (IsSerializableClass(vt))
			{
				object n = RuntimeHelpers.GetUninitializedObject(vt);
				CopyFields(v, n, map);
				copy = n;
				return true;
			}
			return false;
		}
	}
}
