// Stand-in for the GestureRecognizer plug-in's GestureBehaviour and Result. Its templates are asset
// data that is absent, so a drawn stroke matches none; the host (player's `gesture` command,
// tests) recognises a gesture through Recognize.
using System;
using UnityEngine;

namespace GestureRecognizer
{
	public class Result
	{
		public string Name { get; }
		public float Score { get; }

		public Result(string name, float score) { Name = name; Score = score; }
	}
}

public class GestureBehaviour : MonoBehaviour
{
	public static event Action<GestureRecognizer.Result> OnRecognition;

	// Whether strokes are tracked; none is kept, as no template could match it.
	public bool isEnabled;

	public void ClearGesture() { }

	// Host entry point: a stroke was recognised as the named gesture.
	public static void Recognize(string name, float score = 1f) => OnRecognition?.Invoke(new GestureRecognizer.Result(name, score));
}
