// Stand-in for UnityEngine.Transform: the hierarchy and full TRS (local and world position, rotation, scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lp = Vector3.zero, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }

		public Vector3 position
		{
			get => parentT == null ? lp : parentT.TransformPoint(lp);
			set => lp = parentT == null ? value : parentT.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parentT == null ? lr : parentT.rotation * lr;
			set => lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}

		internal Vector3 worldScale => parentT == null ? ls : Vector3.Scale(parentT.worldScale, ls);

		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;

		public Vector3 TransformPoint(Vector3 p)
		{
			var local = lr * Vector3.Scale(ls, p) + lp;
			return parentT == null ? local : parentT.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var local = (parentT == null ? p : parentT.InverseTransformPoint(p)) - lp;
			return Vector3.Scale(Inverse(ls), Quaternion.Inverse(lr) * local);
		}

		static Vector3 Inverse(Vector3 s) => new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z);

		public void Rotate(float x, float y, float z) => lr = lr * Quaternion.Euler(x, y, z);

		public Transform parent { get => parentT; set => SetParent(value, true); }

		public Transform root
		{
			get { var t = this; while (t.parentT != null) t = t.parentT; return t; }
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// Walks a copy of the child list, so reparenting children inside a foreach reaches every
		/// one of them; Unity's enumerator reads the live list by index, and moving children out
		/// during the loop skips some.
		/// </summary>
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public void SetAsLastSibling()
		{
			// A root object keeps its place here; in Unity it moves to the end of its scene's list
			// of root objects.
			if (parentT == null) return;
			parentT.children.Remove(this);
			parentT.children.Add(this);
		}

		// Children by name or by path ("a/b"), inactive ones included; a placeholder makes the ones it lacks (rule (c)).
		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.children) if (c.name == part) { next = c; break; }
				if (next == null && t.gameObject.placeholder && !t.destroyed) next = Engine.Placeholder(part, t).transform;
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public void SetParent(Transform p) => SetParent(p, true);

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentT)) return;
			for (var a = p; a != null; a = a.parentT) if (a == this) return;
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 pos = position, scale = worldScale;
			Quaternion rot = rotation;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				ls = p == null ? scale : Vector3.Scale(scale, Inverse(p.worldScale));
			}
			if (wasActive != gameObject.activeInHierarchy) Engine.Refresh(gameObject);
		}

		// A RectTransform added to an object replaces its Transform in place.
		internal void TakeOver(Transform old)
		{
			lp = old.lp; lr = old.lr; ls = old.ls;
			parentT = old.parentT;
			if (parentT != null) parentT.children[parentT.children.IndexOf(old)] = this;
			foreach (var c in old.children) { c.parentT = this; children.Add(c); }
			old.children.Clear();
			old.parentT = null;
		}
	}
}
