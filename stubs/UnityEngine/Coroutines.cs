// Stand-in for Unity's coroutine scheduler and yield instructions: null, WaitForSeconds, WaitForEndOfFrame,
// a Coroutine, an AsyncOperation, and any IEnumerator (CustomYieldInstruction, plug-ins' instructions), run nested.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Routine routine;
		internal Coroutine(Routine r) { routine = r; }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	internal enum Wait { Frame, Seconds, EndOfFrame, Routine, Async }

	internal sealed class Routine
	{
		internal MonoBehaviour owner;
		internal IEnumerator body;
		internal string methodName;
		internal Coroutine handle;
		internal bool done, yieldedAtEnd;
		internal Wait wait;
		internal int frame;
		internal double resumeAt;
		internal Routine waitOn, child;
		internal AsyncOperation op;
	}

	internal static class Coroutines
	{
		internal static readonly List<Routine> all = new List<Routine>();
		static bool endPhase;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator body, string methodName)
		{
			if (body == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var r = new Routine { owner = owner, body = body, methodName = methodName };
			r.handle = new Coroutine(r);
			all.Add(r);
			Advance(r);
			return r.handle;
		}

		internal static void Stop(MonoBehaviour owner, Func<Routine, bool> match)
		{
			foreach (var r in all.ToArray())
				if (!r.done && ReferenceEquals(r.owner, owner) && match(r)) End(r, false);
		}

		static void End(Routine r, bool finished)
		{
			r.done = true;
			all.Remove(r);
			if (r.child != null && !r.child.done) End(r.child, false);
			if (finished)
				foreach (var w in all.ToArray())
					if (!w.done && w.waitOn == r) Advance(w);
		}

		// Runs the routine to its next yield and records what it waits for.
		static void Advance(Routine r)
		{
			while (!r.done)
			{
				bool more;
				try { more = r.body.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; }
				if (r.done) return;
				if (!more) { End(r, true); return; }
				object y = r.body.Current;
				r.frame = Time.frameCount;
				r.yieldedAtEnd = endPhase;
				r.waitOn = r.child = null;
				r.op = null;
				switch (y)
				{
					case WaitForSeconds w: r.wait = Wait.Seconds; r.resumeAt = Time.now + w.seconds; return;
					case WaitForEndOfFrame: r.wait = Wait.EndOfFrame; return;
					case AsyncOperation op: r.wait = Wait.Async; r.op = op; return;
					case Coroutine c:
						if (c.routine.done) continue;
						r.wait = Wait.Routine; r.waitOn = c.routine; return;
					case IEnumerator e:
						var child = new Routine { owner = r.owner, body = e };
						all.Add(child);
						r.child = child;
						Advance(child);
						if (child.done) continue;
						r.wait = Wait.Routine; r.waitOn = child; return;
					default: r.wait = Wait.Frame; return;
				}
			}
		}

		static bool Ready(Routine r, bool atEnd)
		{
			if (atEnd) return r.wait == Wait.EndOfFrame && (Time.frameCount > r.frame || !r.yieldedAtEnd);
			if (Time.frameCount <= r.frame) return false;
			switch (r.wait)
			{
				case Wait.Frame: return true;
				case Wait.Seconds: return Time.now >= r.resumeAt - 1e-9;
				case Wait.Async: return r.op.isDone;
				default: return false;
			}
		}

		internal static void Resume(bool atEnd)
		{
			endPhase = atEnd;
			foreach (var r in all.ToArray())
				if (!r.done && Ready(r, atEnd)) Advance(r);
			endPhase = false;
		}
	}
}
