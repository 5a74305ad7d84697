// Stand-in for UnityEngine.GameObject: name, transform, active state, layer, tag, components, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool asset;        // a prefab (or a copy being built): never active in the scene
		internal bool keep;         // DontDestroyOnLoad, for roots
		internal bool placeholder;  // DESIGN rule (c): missing children and components are made on demand
		internal int depth;         // placeholder nesting, bounds the filling of references

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			Attach(new Transform());
			Engine.objects.Add(this);
		}

		public Transform transform { get; private set; }
		public GameObject gameObject => this;
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf => active;
		public bool activeInHierarchy => !destroyed && active && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Engine.Refresh(this);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			if (c is Transform t)
			{
				var old = transform;
				transform = t;
				if (old != null)
				{
					t.TakeOver(old);
					components[components.IndexOf(old)] = t;
					old.destroyed = true;
					return;
				}
			}
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) throw new ArgumentException("Cannot add component " + type);
			if (type == typeof(Transform) || transform.GetType() == type) return transform;
			// uGUI components live on a RectTransform, as Unity's RequireComponent gives them.
			if (type.Namespace == "UnityEngine.UI" && !(transform is RectTransform)) AddComponent(typeof(RectTransform));
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour b) Engine.behaviours.Add(b);
			Cloner.Defaults(c);
			if (placeholder) Engine.FillReferences(c, true);
			if (c is MonoBehaviour mb) Engine.Refresh(mb);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
			// On a placeholder, a concrete component type that is missing is added and returned;
			// Unity's GetComponent returns null when the object has no such component.
			if (placeholder && !destroyed && !type.IsAbstract && typeof(Component).IsAssignableFrom(type)) return AddComponent(type);
			return null;
		}

		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			found.AddRange(go.components.OfType<T>());
			foreach (var child in go.transform.children) Collect(child.gameObject, includeInactive, found);
		}

		// Active objects only, by name or by path; rule (b): a name that is in no scene gives a blank root of that name.
		public static GameObject Find(string name)
		{
			if (name.Contains('/'))
			{
				var parts = name.TrimStart('/').Split('/', 2);
				foreach (var go in Engine.objects.ToArray())
				{
					if (go.transform.parent != null || go.name != parts[0] || !go.activeInHierarchy) continue;
					var t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			var named = Engine.objects.Where(g => g.name == name && !g.transform.root.gameObject.asset).ToList();
			// A name that no scene object has gives a new active root object here, where Unity's
			// Find returns null.
			if (named.Count == 0) return new GameObject(name);
			return named.FirstOrDefault(g => g.activeInHierarchy);
		}

		/// <summary>
		/// The tag is not checked against any list of defined tags: an unknown tag gives null in
		/// this stub, where Unity throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
	}
}
