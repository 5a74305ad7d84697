// Stand-in for Unity's uGUI (UnityEngine.UI), RectTransform and UnityEvent: the values the game sets and reads,
// and events that call their listeners. Nothing is drawn or laid out.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke() { foreach (var c in calls.ToArray()) c(); }
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => calls.Add(call);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
	}
}

namespace UnityEngine
{
	// A GameObject with a RectTransform has it in place of its Transform.
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public abstract class Graphic : MonoBehaviour
	{
		static Material defaultMaterial;
		Material mat;

		public Color color { get; set; } = Color.white;
		public RectTransform rectTransform => transform as RectTransform;
		// Unity gives a shared default material when none is set.
		public Material material { get => mat ?? (defaultMaterial ??= new Material()); set => mat = value; }
	}

	public class Text : Graphic
	{
		public string text { get; set; } = "";
	}

	public class Image : Graphic
	{
		public Sprite overrideSprite { get; set; }
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get; set; } = 0f;
		public float maxValue { get; set; } = 1f;

		float val;
		// Listeners hear only a change.
		public float value
		{
			get => val;
			set
			{
				float v = Mathf.Clamp(value, Math.Min(minValue, maxValue), Math.Max(minValue, maxValue));
				if (v == val) return;
				val = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Toggle : Selectable
	{
		public bool isOn { get; set; } = true;
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = "";
	}

	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content { get; set; }
		public bool vertical { get; set; } = true;
		public Vector2 velocity { get; set; }
		// No layout here: the position is kept as set (1 top, 0 bottom).
		public float verticalNormalizedPosition { get => pos; set => pos = Mathf.Clamp01(value); }
		float pos = 1f;
	}
}
