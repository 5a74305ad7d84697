// Stand-in for UnityEngine.Object: names, instance ids, Unity's null (a destroyed object == null and is false),
// Destroy (end of frame), DestroyImmediate, Instantiate (deep copy of a hierarchy), DontDestroyOnLoad, FindObjectOfType(s).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		int id = ++lastId;
		string objName = "";
		internal bool destroyed;

		public virtual string name { get => objName; set => objName = value; }
		public int GetInstanceID() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		static bool Alive(Object o) => (object)o != null && !o.destroyed;
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other ? this == other : o == null && !Alive(this);
		public override int GetHashCode() => id;

		internal Object ShallowCopy()
		{
			var copy = (Object)MemberwiseClone();
			copy.id = ++lastId;
			return copy;
		}

		public static void Destroy(Object obj, float t = 0f) { if (Alive(obj)) Engine.DestroyLater(obj, t); }
		public static void DestroyObject(Object obj, float t = 0f) => Destroy(obj, t);
		public static void DestroyImmediate(Object obj) { if (Alive(obj)) Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

		public static Object Instantiate(Object original, Transform parent)
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				// Unlike Unity, which duplicates an asset's own data, this copy is made member by
				// member, so any reference-typed field of the clone points at the same object as
				// the original's; only the id and name are new.
				var copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = Cloner.Clone(go, parent);
			return map[original];
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectsOfType(typeof(T)).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

		// Only objects in the loaded scenes that are active, as in Unity.
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var go in Engine.objects)
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (var c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}
}
