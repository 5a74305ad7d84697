// Stand-in for the DOTween tween engine (DG.Tweening): tweens, sequences and their settings, run each
// frame by a hidden DontDestroyOnLoad updater. Only what the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Core;

namespace DG.Tweening
{
	public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, InCubic, OutCubic, InOutCubic, OutQuint, InOutQuint, OutCirc, InBack, OutBack }
	public enum LoopType { Restart, Yoyo }

	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);

	public abstract class Tween
	{
		internal object id, target;
		internal float delay, delayElapsed, elapsed;
		internal int loops = 1, loopReached;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal float overshoot = 1.70158f;
		internal bool relative, active = true, playing = true, sequenced;
		internal TweenPhase phase;
		internal TweenCallback onStart, onUpdate, onComplete;

		protected Tween() { DOTweenComponent.Add(this); }

		internal abstract float LoopDuration { get; }
		internal float FullDuration => delay + LoopDuration * Math.Max(loops, 1);

		// Reads the start values (once), when the tween first plays after its delay.
		internal abstract void Startup();
		// Shows the state at a position inside one loop.
		internal abstract void Render(int loop, float position);

		internal void Advance(float dt)
		{
			if (!active || !playing || phase == TweenPhase.Done) return;
			if (delayElapsed < delay) {
				delayElapsed += dt;
				if (delayElapsed < delay) return;
				dt = delayElapsed - delay;
			}
			if (!Begin()) return;
			Goto(elapsed + dt);
		}

		internal bool Begin()
		{
			if (phase == TweenPhase.Waiting) {
				phase = TweenPhase.Playing;
				Startup();
				onStart?.Invoke();
			}
			return active;
		}

		// Moves to a time after the delay (over all loops); completes the tween at its end.
		internal void Goto(float time)
		{
			float d = LoopDuration;
			bool done = loops >= 0 && time >= d * loops;
			if (done) time = d * loops;
			elapsed = time;
			int loop = d > 0 ? (int)(time / d) : 0;
			float pos = d > 0 ? time - loop * d : 0;
			if (done) { loop = Math.Max(loops, 1) - 1; pos = d; }
			if (loop > loopReached) {
				Render(loopReached, d); // finish the loop passed over (a sequence's last callbacks)
				loopReached = loop;
				if (!active) return;
			}
			Render(loop, pos);
			if (!active) return;
			onUpdate?.Invoke();
			if (!done) return;
			phase = TweenPhase.Done;
			if (!sequenced) active = false;
			onComplete?.Invoke();
		}

		internal virtual void Despawn() { active = false; }

		internal bool Matches(object idOrTarget) => Equals(id, idOrTarget) || ReferenceEquals(target, idOrTarget);
	}

	public abstract class Tweener : Tween
	{
		internal float duration;
		internal override float LoopDuration => duration;

		internal override void Render(int loop, float position)
		{
			float t = duration > 0 ? position / duration : 1;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
			try { Apply(EaseCurve.Evaluate(ease, t, overshoot)); }
			catch (Exception) { Despawn(); } // the target went away mid-tween: stop quietly
		}

		internal abstract void Apply(float easedPosition);
	}

	public sealed class Sequence : Tween
	{
		class Item { public float at; public Tween tween; public TweenCallback callback; public bool fired; }
		readonly List<Item> items = new List<Item>();
		float duration, lastAppendAt;
		int renderedLoop;

		internal override float LoopDuration => duration;
		internal override void Startup() { }

		internal void Add(float at, Tween t, TweenCallback cb)
		{
			if (t != null) {
				t.sequenced = true;
				if (t.loops < 0) t.loops = 1;
				duration = Math.Max(duration, at + t.FullDuration);
			}
			items.Add(new Item { at = at, tween = t, callback = cb });
		}

		internal void AppendTween(Tween t) { lastAppendAt = duration; Add(duration, t, null); }
		internal void JoinTween(Tween t) => Add(lastAppendAt, t, null);
		internal void AddInterval(float interval) { lastAppendAt = duration; duration += interval; }

		internal override void Render(int loop, float position)
		{
			if (loop != renderedLoop) {
				// a new loop (Restart): nested tweens go back to their start, callbacks fire again
				renderedLoop = loop;
				for (int i = items.Count - 1; i >= 0; i--) {
					Item it = items[i];
					it.fired = false;
					if (it.tween != null && it.tween.phase != TweenPhase.Waiting) {
						it.tween.phase = TweenPhase.Playing;
						it.tween.elapsed = 0;
						it.tween.loopReached = 0;
						it.tween.Render(0, 0);
					}
				}
			}
			foreach (Item it in items) {
				if (!active) return;
				if (it.callback != null) {
					if (!it.fired && position >= it.at) { it.fired = true; it.callback(); }
					continue;
				}
				Tween t = it.tween;
				if (t == null || !t.active || t.phase == TweenPhase.Done) continue;
				if (t.target is UnityEngine.Object o && o == null) { t.Despawn(); continue; }
				float local = position - it.at - t.delay;
				if (local < 0 || !t.Begin()) continue;
				t.Goto(Math.Min(local, t.LoopDuration * t.loops));
			}
		}

		internal override void Despawn()
		{
			base.Despawn();
			foreach (Item it in items) it.tween?.Despawn();
		}
	}

	// A yield instruction that waits while the tween is alive and not complete.
	sealed class TweenCompletion : CustomYieldInstruction
	{
		readonly Tween tween;
		public TweenCompletion(Tween t) { tween = t; }
		public override bool keepWaiting => tween.active && tween.phase != TweenPhase.Done;
	}

	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false) // the game never completes a killed tween
		{
			if (t != null && t.active && !t.sequenced) t.Despawn();
		}

		public static T Play<T>(this T t) where T : Tween
		{
			if (t != null && t.active) t.playing = true;
			return t;
		}

		public static CustomYieldInstruction WaitForCompletion(this Tween t) => t == null ? null : new TweenCompletion(t);
	}

	public static class TweenSettingsExtensions
	{
		static bool Settable(Tween t) => t != null && t.active;

		public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (Settable(t)) t.ease = ease; return t; }
		public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
		{
			if (Settable(t)) { t.ease = ease; t.overshoot = overshoot; }
			return t;
		}
		public static T SetDelay<T>(this T t, float delay) where T : Tween { if (Settable(t)) t.delay = delay; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { if (Settable(t)) t.loops = loops == 0 ? 1 : loops; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			if (Settable(t)) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; }
			return t;
		}
		public static T SetId<T>(this T t, object id) where T : Tween { if (Settable(t)) t.id = id; return t; }
		public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { if (Settable(t)) t.relative = isRelative; return t; }
		public static T From<T>(this T t, bool isRelative = false) where T : Tweener
		{
			if (Settable(t) && t.phase == TweenPhase.Waiting) ((IFromTween)t).From(isRelative);
			return t;
		}
		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (Settable(t)) t.onStart = action; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (Settable(t)) t.onUpdate = action; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (Settable(t)) t.onComplete = action; return t; }

		public static Sequence Append(this Sequence s, Tween t)
		{
			if (Settable(s) && t != null && t.active && !t.sequenced) s.AppendTween(t);
			return s;
		}
		public static Sequence Join(this Sequence s, Tween t)
		{
			if (Settable(s) && t != null && t.active && !t.sequenced) s.JoinTween(t);
			return s;
		}
		public static Sequence AppendInterval(this Sequence s, float interval) { if (Settable(s)) s.AddInterval(interval); return s; }
		public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
		{
			if (Settable(s) && callback != null) s.Add(s.LoopDuration, null, callback);
			return s;
		}
	}
}

namespace DG.Tweening.Core.Enums
{
	// Waiting: delay not over, start values not read yet.
	enum TweenPhase { Waiting, Playing, Done }
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T value);

	interface IFromTween { void From(bool isRelative); }

	// A value tween: T1 is the tweened type (the game's tweens all have T1 == T2).
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener, IFromTween where TPlugOptions : struct
	{
		readonly DOGetter<T1> getter;
		readonly DOSetter<T1> setter;
		readonly Func<T1, T1, float, T1> lerp;
		readonly Func<T1, T1, T1> add;
		T1 start, end;
		bool valuesSet;

		internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T1 endValue, float duration, Func<T1, T1, float, T1> lerp, Func<T1, T1, T1> add)
		{
			this.getter = getter;
			this.setter = setter;
			this.lerp = lerp;
			this.add = add;
			end = endValue;
			this.duration = duration;
		}

		internal override void Startup()
		{
			if (valuesSet) return;
			valuesSet = true;
			try {
				start = getter();
				if (relative) end = add(start, end);
			}
			catch (Exception) { Despawn(); }
		}

		void IFromTween.From(bool isRelative)
		{
			T1 current = getter();
			start = isRelative ? add(current, end) : end;
			end = current;
			valuesSet = true;
			setter(start);
		}

		internal override void Apply(float easedPosition) => setter(lerp(start, end, easedPosition));
	}

	// The hidden updater: created on first use, and again when the engine was reset (its instance
	// destroyed), in which case tweens of the old world are dropped.
	sealed class DOTweenComponent : MonoBehaviour
	{
		static DOTweenComponent instance;
		static readonly List<Tween> tweens = new List<Tween>();

		internal static void Add(Tween t)
		{
			if (instance == null) {
				tweens.Clear();
				var go = new GameObject("[DOTween]");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<DOTweenComponent>();
			}
			tweens.Add(t);
		}

		internal static List<Tween> Running()
		{
			tweens.RemoveAll(t => !t.active || t.sequenced);
			return new List<Tween>(tweens);
		}

		void Update()
		{
			foreach (Tween t in Running()) {
				if (!t.active || t.sequenced) continue;
				if (t.target is UnityEngine.Object o && o == null) { t.Despawn(); continue; }
				t.Advance(Time.deltaTime);
			}
		}
	}
}

namespace DG.Tweening.Plugins.Core
{
	static class EaseCurve
	{
		public static float Evaluate(Ease ease, float t, float s)
		{
			switch (ease) {
			case Ease.Linear: return t;
			case Ease.InSine: return 1 - MathF.Cos(t * MathF.PI / 2);
			case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2);
			case Ease.InOutSine: return -(MathF.Cos(MathF.PI * t) - 1) / 2;
			case Ease.InCubic: return t * t * t;
			case Ease.OutCubic: return 1 - MathF.Pow(1 - t, 3);
			case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - MathF.Pow(2 - 2 * t, 3) / 2;
			case Ease.OutQuint: return 1 - MathF.Pow(1 - t, 5);
			case Ease.InOutQuint: return t < 0.5f ? 16 * MathF.Pow(t, 5) : 1 - MathF.Pow(2 - 2 * t, 5) / 2;
			case Ease.OutCirc: return MathF.Sqrt(1 - (t - 1) * (t - 1));
			case Ease.InBack: return t * t * ((s + 1) * t - s);
			case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
			default: return 1 - (1 - t) * (1 - t); // OutQuad, DOTween's default ease
			}
		}
	}
}
