/*
 * Turns one step's optional parts (screen animation, audio, motors and LED) into one flat array of
 * ushort commands. GetDuration takes the longest part's duration. GetCommands emits the LCD
 * commands first, then the audio commands. Next it merges the motor and LED keyframes into one
 * time-ordered stream with delays between them. Last, it adds one wait-until-finished command for
 * whichever of LCD and audio are set. The fields are public and set by callers, and a null field
 * means that part is absent from the step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// A MakerCodingStep holds all info for one step in a block
// Inludes settings for the LCD, Piezo, Motors and LED
// One step, once resolved, generates all commands required for that step

public class MakerCodingStep {
	/// <summary>
	/// Each part may be null, and every member of this class checks for null before using it.
	/// </summary>
	public MakerCodingLCD lcd;
	public MakerCodingAudio audio;
	public MakerCodingMotors motors;
	public MakerCodingLED led;
	
	public MakerCodingStep() {
		led = null;
		lcd = null;
		audio = null;
		motors = null;
	}

	// Determine longest duration of all parts of this Block
	public float GetDuration() {
		// Stays 0 when every part is null. For example, an LCD of 2 and audio of 3.5 give 3.5. The
		// LED part counts through its minDuration rather than a duration field.
		float duration = 0;

		if (lcd != null) {
			if (lcd.duration > duration) {
				duration = lcd.duration;
			}
		}

		if (audio != null) {
			if (audio.duration > duration) {
				duration = audio.duration;
			}
		}

		if (motors != null) {
			if (motors.duration > duration) {
				duration = motors.duration;
			}
		}

		if (led != null) {
			if (led.minDuration > duration) {
				duration = led.minDuration;
			}
		}

		return duration;
	}

	public ushort[] GetCommands() {
		List<ushort> commands = new List<ushort>();

		MakerAPI.instance.Log(MakerLogLevel.Debug, "<color=teal>Step Blocks</color>");
		if (lcd != null) {
			MakerAPI.instance.Log(MakerLogLevel.Debug, "<color=teal>LCD: " + lcd.animation + "</color>");
		}

		if (audio != null) {
			MakerAPI.instance.Log(MakerLogLevel.Debug, "<color=teal>Audio: " + audio.audioCategory + " (" + audio.audioPhrase + ")</color>");
		}

		if (motors != null) {
			MakerAPI.instance.Log(MakerLogLevel.Debug, "<color=teal>Movement: " + motors.movement + "</color>");
		}

		if (led != null) {
			MakerAPI.instance.Log(MakerLogLevel.Debug, "<color=teal>LED: " + led.pattern + "</color>");
		}
		MakerAPI.instance.Log(MakerLogLevel.Debug, "<color=teal>-------------</color>");


		// Computed once before the keyframes are built, because it is used twice: to generate the
		// LED keyframes and to pad the final delay.
		float duration = GetDuration();

		// Add LCD commands
		if (lcd != null) {
			ushort[] lcdCommands = lcd.GetCommands();

			for (int i = 0; i < lcdCommands.Length; i++) {
				commands.Add(lcdCommands[i]);
			}
		}

		// Add audio commands
		if (audio != null) {
			ushort[] audioCommands = audio.GetCommands();
			for (int i = 0; i < audioCommands.Length; i++) {
				commands.Add(audioCommands[i]);
			}
		}


		// Handle motors
		List<MakerCodingMotorsKeyFrame> motorFrames = new List<MakerCodingMotorsKeyFrame>();
		if (motors != null) {
			// The motors' own list is passed on as it is. CommandsForKeyframes copies it before
			// removing entries, so the list is not emptied.
			motorFrames = motors.keyframes;
		}


		List<MakerCodingLEDKeyFrame> ledFrames = new List<MakerCodingLEDKeyFrame>();

		if (led != null) {
			ledFrames = MakerCodingLED.GetKeyframesForLED(led, duration);
		} else {
			// With no LED part, an Off pattern in black is still built, so the merge below still
			// gets LED frames generated for the step's duration.
			MakerCodingLED noLedCoding = new MakerCodingLED(MakerCodingLEDPattern.Off, Color.black, 1, 1);
			ledFrames = MakerCodingLED.GetKeyframesForLED(noLedCoding, duration);
		}

		ushort[] keyframeCommands = CommandsForKeyframes(motorFrames, ledFrames, duration);

		for (int i = 0; i < keyframeCommands.Length; i++) {
			commands.Add(keyframeCommands[i]);
		}


		// Wait for LCD/Audio to finish
		if (lcd != null && audio == null) {
			MakerSequenceQueue.debugCommandList.Add("((int)MakerHighLevelCommand.HL_WAIT_FINISH | (int)MakerHighLevelCommand.WAIT_FINISH_SCREEN_ANIMATION)");
			commands.Add((	ushort)((int)MakerHighLevelCommand.HL_WAIT_FINISH | (int)MakerHighLevelCommand.WAIT_FINISH_SCREEN_ANIMATION));
		} else if (lcd == null && audio != null) {
			MakerSequenceQueue.debugCommandList.Add("((int)MakerHighLevelCommand.HL_WAIT_FINISH | (int)MakerHighLevelCommand.WAIT_FINISH_AUDIO_PLAYLIST)");
			commands.Add((	ushort)((int)MakerHighLevelCommand.HL_WAIT_FINISH | (int)MakerHighLevelCommand.WAIT_FINISH_AUDIO_PLAYLIST));
		} else if (lcd != null && audio != null) {
			MakerSequenceQueue.debugCommandList.Add("((int)MakerHighLevelCommand.HL_WAIT_FINISH | (int)MakerHighLevelCommand.WAIT_FINISH_AUDIO_PLAYLIST | (int)MakerHighLevelCommand.WAIT_FINISH_SCREEN_ANIMATION)");
			commands.Add((	ushort)((int)MakerHighLevelCommand.HL_WAIT_FINISH | (int)MakerHighLevelCommand.WAIT_FINISH_AUDIO_PLAYLIST | (int)MakerHighLevelCommand.WAIT_FINISH_SCREEN_ANIMATION));
		}

		return commands.ToArray();
	}

	/// <summary>
	/// Merges two lists by always taking the earlier head, and the motor frame wins a tie. Each
	/// input must already be in ascending time order, because only the heads are compared. For
	/// example, motors at 0 and 1.0, an LED at 0.5 and a duration of 2 give: motor, delay 0.5, LED
	/// fade, delay 0.5, motor, delay 1.0.
	/// </summary>
	private ushort[] CommandsForKeyframes(List<MakerCodingMotorsKeyFrame> motorFrames, List<MakerCodingLEDKeyFrame> ledFrames, float duration) {

		MakerAPI.instance.Log(MakerLogLevel.Warning, "motorframes: " + motorFrames.Count + ", ledFrames: " + ledFrames.Count);

		// Works on copies, so RemoveAt does not shorten the caller's lists.
		List<MakerCodingMotorsKeyFrame> localMotorFrames = new List<MakerCodingMotorsKeyFrame>(motorFrames);
		List<MakerCodingLEDKeyFrame> localLedFrames = new List<MakerCodingLEDKeyFrame>(ledFrames);
		List<ushort> commands = new List<ushort>();

		float lastTime = 0;
		float delta = 0;

		// Placeholders only. Each one is compared only while its own list still has frames.
		MakerCodingMotorsKeyFrame nextMotorFrame = new MakerCodingMotorsKeyFrame();
		MakerCodingLEDKeyFrame nextLedFrame = new MakerCodingLEDKeyFrame();

		while (localMotorFrames.Count > 0 || localLedFrames.Count > 0) {
			if (localMotorFrames.Count > 0) {
				nextMotorFrame = localMotorFrames[0];
			}
			if (localLedFrames.Count > 0) {
				nextLedFrame = localLedFrames[0];
			}

			if (localMotorFrames.Count > 0 && ((localLedFrames.Count == 0) || (nextMotorFrame.time <= nextLedFrame.time))) {
				// A frame at or before lastTime gets no delay, so frames at the same time are sent
				// back to back.
				if (nextMotorFrame.time > lastTime) {
					delta = nextMotorFrame.time - lastTime;
					MakerAPI.instance.Log(MakerLogLevel.Warning, lastTime.ToString("F2") + " - MOTOR Command Delay: " + delta);
					commands.Add(MakerSequenceQueue.HighLevelDelay(delta));
				}
				switch (nextMotorFrame.command) {
				case MakerMotorCommand.MOTOR_RUN:
					MakerAPI.instance.Log(MakerLogLevel.Warning, lastTime.ToString("F2") + " - Command Run Motors: " + nextMotorFrame.motor + ": " + nextMotorFrame.power);
					commands.Add(MakerCodingMotors.RunMotor(nextMotorFrame.motor, nextMotorFrame.power));
					break;
				case MakerMotorCommand.MOTOR_STOP:
					MakerAPI.instance.Log(MakerLogLevel.Warning, lastTime.ToString("F2") + " - Command STOP Motors: " + nextMotorFrame.motor);
					commands.Add(MakerCodingMotors.BrakeMotor(nextMotorFrame.motor));
					break;
				}
				lastTime = nextMotorFrame.time;
				localMotorFrames.RemoveAt(0);
			} else if (localLedFrames.Count > 0 && ((localMotorFrames.Count == 0) || (nextLedFrame.time <= nextMotorFrame.time))) {
				if (nextLedFrame.time > lastTime) {
					delta = nextLedFrame.time - lastTime;
					MakerAPI.instance.Log(MakerLogLevel.Warning, lastTime.ToString("F2") + " - LED Command Delay: " + delta);
					commands.Add(MakerSequenceQueue.HighLevelDelay(delta));
				}
				MakerAPI.instance.Log(MakerLogLevel.Warning, lastTime.ToString("F2") + " - Command FadeToColor: " + nextLedFrame.color + ": " + nextLedFrame.fadeTime);
				ushort[] colors = MakerCodingLED.FadeToColor(nextLedFrame.color, nextLedFrame.fadeTime);
				for (int i = 0, l = colors.Length; i < l; i++) {
					commands.Add(colors[i]);
				}
				lastTime = nextLedFrame.time;
				localLedFrames.RemoveAt(0);
			} else {
				break;
			}
		}
		// Pads the step out to its full duration. For example, with a duration of 2 and the last
		// frame at 1, the delay is 1. The delay is added even when it is zero.
		float remainingDuration = duration - lastTime;
		commands.Add(MakerSequenceQueue.HighLevelDelay(remainingDuration));

		return commands.ToArray();
	}
}
