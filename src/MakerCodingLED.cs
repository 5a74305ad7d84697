using System.Collections.Generic;
using UnityEngine;

// One LED block of a coding step: a pattern in one colour, repeated with a period for at least minCycles.
public class MakerCodingLED {
	public MakerCodingLEDPattern pattern { get; private set; }
	public Color color { get; private set; }
	public float period { get; private set; }
	public int minCycles { get; private set; }

	public float minDuration {
		get { return period * minCycles; }
	}

	public MakerCodingLED (MakerCodingLEDPattern pattern, Color color, float period, int minCycles) {
		this.pattern = pattern;
		this.color = color;
		this.period = period;
		this.minCycles = minCycles;
	}

	// The pattern spread over the duration: whole cycles, stretched so that they fill it.
	public static List<MakerCodingLEDKeyFrame> GetKeyframesForLED (MakerCodingLED led, float duration) {
		List<MakerCodingLEDKeyFrame> keyframes = new List<MakerCodingLEDKeyFrame> ();
		switch (led.pattern) {
		case MakerCodingLEDPattern.On:
			keyframes.Add (new MakerCodingLEDKeyFrame (0f, led.color, 0f));
			break;
		case MakerCodingLEDPattern.Blink:
		case MakerCodingLEDPattern.Pulse:
			int cycles = System.Math.Max (1, (int)(duration / led.period));
			float cyclePeriod = duration > 0f ? duration / cycles : led.period;
			float half = cyclePeriod * 0.5f;
			float fade = led.pattern == MakerCodingLEDPattern.Pulse ? half : 0f;
			for (int i = 0; i < cycles; i++) {
				keyframes.Add (new MakerCodingLEDKeyFrame (i * cyclePeriod, led.color, fade));
				keyframes.Add (new MakerCodingLEDKeyFrame (i * cyclePeriod + half, Color.black, fade));
			}
			break;
		case MakerCodingLEDPattern.Off:
		default:
			keyframes.Add (new MakerCodingLEDKeyFrame (0f, Color.black, 0f));
			break;
		}
		return keyframes;
	}

	// LED fade words: the fade time in hundredths of a second behind 0x4000, then red|green and blue.
	public static ushort[] FadeToColor (Color color, float fadeTime) {
		int hundredths = Mathf.Clamp (Mathf.RoundToInt (fadeTime * 100f), 0, 0xFFF);
		int r = Mathf.Clamp (Mathf.RoundToInt (color.r * 255f), 0, 255);
		int g = Mathf.Clamp (Mathf.RoundToInt (color.g * 255f), 0, 255);
		int b = Mathf.Clamp (Mathf.RoundToInt (color.b * 255f), 0, 255);
		return new ushort[] { (ushort)(0x4000 | hundredths), (ushort)((r << 8) | g), (ushort)b };
	}
}
