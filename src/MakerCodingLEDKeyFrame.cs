using UnityEngine;

// Keyframes are the components for a Marker animation.  Each keyframe wants a specific LED to have
// a specific color at a specific time.
public struct MakerCodingLEDKeyFrame
{
	public float time { get; private set; }
	public Color color { get; private set; }
	public float fadeTime { get; private set; }

	/// <summary>
	/// Fields are assigned only here; no value is clamped or checked.
	/// </summary>
	public MakerCodingLEDKeyFrame (float time, Color color, float fadeTime)
	{
		this.time = time;
		this.color = color;
		this.fadeTime = fadeTime;
	}
}
