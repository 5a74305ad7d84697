// Stand-in for Unity's audio: AudioSource, AudioClip, AudioListener and the AudioMixer. No sound is output;
// a source plays for its clip's length (scaled by pitch) on the game clock.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Clips carry no sound data here; a placeholder clip lasts 1 s.
		public float length { get; } = 1f;
		public bool UnloadAudioData() => true;
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public AudioMixerGroup outputAudioMixerGroup { get; set; }

		bool playing;
		float start, oneShotEnd = float.NegativeInfinity;

		float Duration(AudioClip c) => pitch == 0f ? float.PositiveInfinity : c.length / Math.Abs(pitch);

		public void Play() => PlayDelayed(0f);
		public void PlayDelayed(float delay) { playing = true; start = Time.time + delay; }
		public void PlayOneShot(AudioClip c)
		{
			if (c != null) oneShotEnd = Math.Max(oneShotEnd, Time.time + Duration(c));
		}
		public void Stop() { playing = false; oneShotEnd = float.NegativeInfinity; }

		// A waiting PlayDelayed counts as playing, as in Unity; a disabled source plays nothing.
		public bool isPlaying => enabled && (Time.time < oneShotEnd ||
			playing && clip != null && (loop || Time.time < start + Duration(clip)));
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
		internal string path;
	}

	public class AudioMixer : Object
	{
		readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
		readonly Dictionary<string, float> values = new Dictionary<string, float>();

		// The mixer asset is not here: a placeholder has a Master group with Music, SFX and VO under it.
		public AudioMixer()
		{
			foreach (var p in new[] { "Master", "Master/Music", "Master/SFX", "Master/VO" })
				groups.Add(new AudioMixerGroup { name = p.Substring(p.LastIndexOf('/') + 1), path = p });
		}

		// Groups whose path from Master holds subPath.
		public AudioMixerGroup[] FindMatchingGroups(string subPath) =>
			groups.Where(g => g.path.Contains(subPath, StringComparison.OrdinalIgnoreCase)).ToArray();

		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
	}
}
