// Stand-in for the Fate animation plug-in: FateAnimator plays named sequences over time (timeScale,
// looping) and reports their end. Sequence keyframes are asset data that is absent: a sequence
// the animator holds no data for is added as a one-second blank one.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum FateLoopType { Once, Loop }

[Serializable]
public class FateSequenceData
{
	public string name;
	public float duration = 1f; // seconds
}

public class FateAnimator : MonoBehaviour
{
	public List<FateSequenceData> sequences = new List<FateSequenceData>();
	public float timeScale = 1f;

	public event Action<FateAnimator, FateSequenceData> AnimationCompleted;

	FateSequenceData current;
	FateLoopType loopType;
	float time;
	bool playing;

	public void Play(string sequenceName, FateLoopType loop = FateLoopType.Once)
	{
		current = Find(sequenceName);
		loopType = loop;
		time = 0f;
		playing = true;
	}

	// Holds the named sequence at a fraction of its length.
	public void SetSequencePercent(string sequenceName, float percent)
	{
		current = Find(sequenceName);
		time = Mathf.Clamp01(percent) * current.duration;
		playing = false;
	}

	FateSequenceData Find(string sequenceName)
	{
		FateSequenceData data = sequences.Find(s => s.name == sequenceName);
		if (data == null) sequences.Add(data = new FateSequenceData { name = sequenceName });
		return data;
	}

	void Update()
	{
		if (!playing) return;
		time += Time.deltaTime * timeScale;
		if (time < current.duration) return;
		if (loopType == FateLoopType.Loop) {
			time = current.duration > 0f ? time % current.duration : 0f;
			return;
		}
		time = current.duration;
		playing = false;
		AnimationCompleted?.Invoke(this, current);
	}
}
