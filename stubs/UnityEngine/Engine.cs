// Stand-in for the Unity player loop: boot, scene loading (DESIGN rules (a)-(c)), the frame loop, lifecycle
// messages, deferred destroys, and Instantiate's copying with Unity's serialization rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();
		static readonly List<(string scene, AsyncOperation op)> loads = new List<(string, AsyncOperation)>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		static Assembly game;

		public static Assembly GameAssembly => game ??= Assembly.Load("Assembly-CSharp");
		public static string PersistentDataPath { get => Application.persistentDataPath; set => Application.persistentDataPath = value; }

		// Unity's start: the first scene is the loaded level, BeforeSceneLoad initializers run, the scene is built
		// (Awake, OnEnable), then AfterSceneLoad initializers; Start comes with the first frame.
		public static void Boot(string firstScene = "Init")
		{
			Application.loadedLevelName = firstScene;
			RunInitializers(RuntimeInitializeLoadType.BeforeSceneLoad);
			BuildScene(firstScene);
			RunInitializers(RuntimeInitializeLoadType.AfterSceneLoad);
		}

		public static void Step()
		{
			while (loads.Count > 0)
			{
				var (scene, op) = loads[0];
				loads.RemoveAt(0);
				foreach (var root in objects.Where(g => g.transform.parent == null && !g.keep).ToArray()) DestroyNow(root);
				Application.loadedLevelName = scene;
				BuildScene(scene);
				if (op != null) op.isDone = true;
			}
			Time.frameCount++;
			Time.deltaTime = 1f / 60;
			Time.now += Time.deltaTime;
			foreach (var b in behaviours.ToArray())
				if (b.live && !b.started && !b.destroyed)
				{
					b.started = true;
					if (Send(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
				}
			Call("Update");
			Coroutines.Resume(false);
			Call("LateUpdate");
			Coroutines.Resume(true);
			foreach (var d in doomed.ToArray())
				if (d.due <= Time.now + 1e-9) { doomed.Remove(d); DestroyNow(d.obj); }
		}

		// Runs frames until that much game time has passed.
		public static void Advance(float seconds)
		{
			double end = Time.now + seconds - 1e-6;
			while (Time.now < end) Step();
		}

		// Forgets everything, as a fresh start of the player would: every behaviour gets OnDisable and OnDestroy as at
		// the end of play, then objects (destroyed, so the game's singletons see == null), scenes, time, pending work,
		// PlayerPrefs and Resources caches go.
		public static void Reset()
		{
			foreach (var b in behaviours.ToArray()) if (!b.destroyed) Retire(b);
			foreach (var g in objects)
			{
				g.destroyed = true;
				foreach (var c in g.components) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			Coroutines.all.Clear();
			doomed.Clear();
			loads.Clear();
			Resources.cache.Clear();
			PlayerPrefs.Forget();
			Time.now = 0;
			Time.frameCount = 0;
			Time.deltaTime = 0;
			Application.loadedLevelName = "";
		}

		internal static void QueueLoad(string scene, AsyncOperation op) => loads.Add((scene, op));

		static void RunInitializers(RuntimeInitializeLoadType when)
		{
			foreach (var type in GameAssembly.GetTypes())
			{
				if (type.ContainsGenericParameters) continue;
				foreach (var m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()?.loadType == when)
						Invoke(m, null);
			}
		}

		// Rule (a): the scene's content is a root holding its <Scene>UIManager, whose empty references to scene
		// objects are blank objects carrying the declared component.
		static void BuildScene(string scene)
		{
			if (scene != "Loader")
			{
				string typeName = (scene == "SimonGame" ? "Simon" : scene) + "UIManager";
				var type = GameAssembly.GetType(typeName);
				var root = new GameObject(typeName) { active = false };
				if (type != null && typeof(MonoBehaviour).IsAssignableFrom(type)) FillReferences(root.AddComponent(type), false);
				else Debug.Log("[Engine] Scene " + scene + ": no " + typeName + " in the build");
				root.SetActive(true);
			}
			Debug.Log("[Engine] Loaded scene " + scene);
		}

		internal static void FillReferences(Component c, bool placeholders)
		{
			var go = c.gameObject;
			if (placeholders && go.depth >= 3) return;
			foreach (var f in Cloner.Fields(c.GetType()))
			{
				var type = f.FieldType;
				bool isObject = type == typeof(GameObject);
				if (f.GetValue(c) != null || !isObject && (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))) continue;
				GameObject child;
				if (placeholders) { child = Placeholder(f.Name, go.transform); child.depth++; }
				else { child = new GameObject(f.Name); child.transform.SetParent(go.transform, false); }
				f.SetValue(c, isObject ? child : child.GetComponent(type) ?? child.AddComponent(type));
			}
		}

		// Rule (c): a child made on demand under a placeholder, itself a placeholder.
		internal static GameObject Placeholder(string name, Transform parent)
		{
			var go = new GameObject(name) { placeholder = true, depth = parent.gameObject.depth };
			go.transform.SetParent(parent, false);
			return go;
		}

		// Awake on first activation, OnEnable/OnDisable as the behaviour goes live or not; deactivation ends coroutines.
		internal static void Refresh(GameObject go)
		{
			foreach (var c in go.components.ToArray()) if (c is MonoBehaviour b) Refresh(b);
			foreach (var t in go.transform.children.ToArray()) Refresh(t.gameObject);
		}

		internal static void Refresh(MonoBehaviour b)
		{
			if (b.destroyed) return;
			bool active = b.gameObject.activeInHierarchy;
			if (active && !b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
				active = b.gameObject.activeInHierarchy && !b.destroyed;
			}
			if (!active) Coroutines.Stop(b, r => true);
			bool on = active && b.enabled;
			if (on == b.live) return;
			b.live = on;
			Send(b, on ? "OnEnable" : "OnDisable");
		}

		static void Call(string message)
		{
			foreach (var b in behaviours.ToArray())
				if (b.live && b.started && !b.destroyed) Send(b, message);
		}

		// Calls a message method by name, private ones and those of base classes included.
		internal static object Send(MonoBehaviour b, string name)
		{
			var m = Method(b, name);
			return m == null ? null : Invoke(m, b);
		}

		// A parameterless instance method by name, private ones and those of base classes included.
		internal static MethodInfo Method(MonoBehaviour b, string name)
		{
			var key = (b.GetType(), name);
			if (!messages.TryGetValue(key, out var m))
			{
				for (var t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messages[key] = m;
			}
			return m;
		}

		static object Invoke(MethodInfo m, object target)
		{
			try { return m.Invoke(target, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		internal static void DestroyLater(Object obj, float delay) => doomed.Add((obj, Time.now + delay));

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			switch (obj)
			{
				case GameObject go:
					go.transform.parentT?.children.Remove(go.transform);
					DestroyTree(go);
					break;
				case Transform t:
					Debug.LogError("Destroying the transform component is not allowed (" + t.name + ").");
					break;
				case Component c:
					if (c is MonoBehaviour b) Retire(b);
					c.gameObject.components.Remove(c);
					c.destroyed = true;
					break;
				default:
					obj.destroyed = true;
					break;
			}
		}

		static void DestroyTree(GameObject go)
		{
			foreach (var c in go.components.ToArray()) if (c is MonoBehaviour b) Retire(b);
			foreach (var t in go.transform.children.ToArray()) DestroyTree(t.gameObject);
			foreach (var c in go.components) c.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
		}

		static void Retire(MonoBehaviour b)
		{
			Coroutines.Stop(b, r => true);
			if (b.live) { b.live = false; Send(b, "OnDisable"); }
			if (b.awoken) Send(b, "OnDestroy");
			behaviours.Remove(b);
		}
	}

	// Instantiate's copy and Unity's serialization rules: which fields are serialized, their defaults, their copies.
	internal static class Cloner
	{
		static readonly Assembly engine = typeof(Object).Assembly;
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// Serialized fields of the game's own types: public or [SerializeField], not [NonSerialized] or readonly.
		internal static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (var t = type; t != null && t.Assembly != engine && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Declared))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType))
						yield return f;
		}

		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			var e = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
			if (e != null) return !e.IsArray && !IsList(e) && Serializable(e);
			return !t.IsArray && IsCustom(t);
		}

		// Engine value types, and the game's [Serializable] classes and structs.
		static bool IsCustom(Type t)
		{
			if (t.IsValueType && t.Assembly == engine) return true;
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsGenericType && !t.IsPrimitive && !t.IsEnum
				&& !(t.Namespace ?? "").StartsWith("System") && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t);
		}

		internal static object New(Type t)
		{
			var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
		}

		// Unity's defaults: null strings "", null arrays and lists empty, null [Serializable] classes new.
		internal static void Defaults(object o, int depth = 0)
		{
			foreach (var f in Fields(o.GetType()))
			{
				var t = f.FieldType;
				var v = f.GetValue(o);
				bool custom = !t.IsValueType && IsCustom(t) && depth < 7;
				if (v == null)
				{
					if (t == typeof(string)) v = "";
					else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
					else if (IsList(t)) v = Activator.CreateInstance(t);
					else if (custom) v = New(t);
					else continue;
					f.SetValue(o, v);
				}
				if (custom) Defaults(v, depth + 1);
			}
		}

		// Copies a hierarchy: objects and components first, then their fields with references into the copied
		// hierarchy pointed at the copies; Awake and OnEnable run once the copy is complete.
		internal static Dictionary<Object, Object> Clone(GameObject source, Transform parent)
		{
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var root = Build(source, null, map);
			root.name = source.name + "(Clone)";
			foreach (var pair in map.ToArray())
				if (pair.Key is Component c) CopyComponent(c, (Component)pair.Value, map);
			if (parent != null) root.transform.SetParent(parent, false);
			root.asset = false;
			Engine.Refresh(root);
			return map;
		}

		static GameObject Build(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(s.name, parent == null) { active = s.active, layer = s.layer, tag = s.tag, placeholder = s.placeholder, depth = s.depth };
			map[s] = g;
			foreach (var c in s.components)
			{
				if (c is Transform t)
				{
					if (t.GetType() != typeof(Transform)) g.Attach((Transform)Activator.CreateInstance(t.GetType(), true));
					map[c] = g.transform;
					continue;
				}
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(copy);
				if (copy is MonoBehaviour b) Engine.behaviours.Add(b);
				map[c] = copy;
			}
			if (parent != null)
			{
				g.transform.parentT = parent;
				parent.children.Add(g.transform);
			}
			foreach (var child in s.transform.children) Build(child.gameObject, g.transform, map);
			return g;
		}

		static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Transform st)
			{
				var dt = (Transform)dst;
				dt.localPosition = st.localPosition;
				dt.localRotation = st.localRotation;
				dt.localScale = st.localScale;
			}
			if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
			for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
			{
				// Engine components keep all their state (Unity serializes it natively); the game's follow its rules.
				bool all = t.Assembly == engine;
				foreach (var f in all ? t.GetFields(Declared) : Fields(t).Where(f => f.DeclaringType == t))
				{
					var v = Copy(f.GetValue(src), map, 0, out bool ok);
					if (ok) f.SetValue(dst, v);
				}
			}
			if (src.GetType().Assembly != engine) Defaults(dst);
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth, out bool ok)
		{
			ok = true;
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
			var t = v.GetType();
			if (v is Array a && a.Rank == 1)
			{
				var copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, depth, out _), i);
				return copy;
			}
			if (IsList(t))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (var item in (IList)v) list.Add(Copy(item, map, depth, out _));
				return list;
			}
			if (depth < 7 && IsCustom(t))
			{
				var copy = New(t);
				foreach (var f in Fields(t))
				{
					var fv = Copy(f.GetValue(v), map, depth + 1, out bool fok);
					if (fok) f.SetValue(copy, fv);
				}
				return copy;
			}
			ok = false;
			return null;
		}
	}
}
