/*
 * Turns raw toy packets into button, gesture, accelerometer and mic events, and into higher-level
 * interactions. ProcessInput and ProcessGestureState unpack bit fields and act only when a bit
 * changes. Presses and releases feed handlers that count taps, detect head-to-back strokes and
 * report parts being attached or detached. UpdateWithDeltaTime must be called each frame to
 * advance the timers behind held presses, stroke windows and the 30-second idle reset. Every
 * interaction goes through InteractionHappened, which logs it and forwards it only while the toy
 * is connected, paired and not sleeping.
 */
using UnityEngine;

using System;
using System.Diagnostics;

public class MakerToyInput {
	private MakerAPI api;
	/// <summary>
	/// Indexed by the MakerToyInputCode value; ProcessInput fills all 13 slots.
	/// </summary>
	private bool[] inputStates = new bool[13];
	private bool[] gestureStates = new bool[16];

	// autonomous state interaction recording variables
	private const float interactionResetThreshold = 30.0f; // 30 seconds
	/// <summary>
	/// Zeroed by every press, release and interaction; reaching 30 s calls ResetInteractions.
	/// </summary>
	private float timeSinceInteraction;

	private const float menuHeldThreshold = 3.0f; // 3 seconds
	private float menuPressTime = 0.0f;
	private bool menuIsPressed = false;
	/// <summary>
	/// Cleared once the hold fires, so a hold fires only once per press; a release sets it again.
	/// </summary>
	private bool menuAllowHeld = true;

	private const float noseHeldThreshold = 2.0f; // 2 seconds
	/// <summary>
	/// Cycles 1 to 10 and is zeroed only by ResetInteractions.
	/// </summary>
	private int nosePressCount = 0;
	private float nosePressTime = 0.0f;
	private bool noseIsPressed = false;
	private bool noseAllowHeld = true;

	private const float headHeldThreshold = 2.0f; // 2 seconds
	private int headPressCount = 0;
	private float headPressTime = 0.0f;
	private bool headIsPressed = false;
	private bool headAllowHeld = true;
	/// <summary>
	/// Seconds since the last head press or release; it stops growing just past petThreshold.
	/// </summary>
	private float timeSinceHead;

	private const float backHeldThreshold = 2.0f; // 2 seconds
	private float backPressTime = 0.0f;
	private bool backIsPressed = false;
	private bool backAllowHeld = true;
	private float timeSinceBack;

	private const float petThreshold = 0.5f; // 0.5s
	private const float afterPetThreshold = 1.0f; // 1s
	/// <summary>
	/// Time since a stroke was detected; head taps and back releases are ignored until it reaches
	/// afterPetThreshold.
	/// </summary>
	private float timeSincePet = 0.0f;
	
	public event Action<MakerToyInteraction> OnInteraction;
	public event Action<MakerToyInputCode> OnInputPressed;
	public event Action<MakerToyInputCode> OnInputReleased;
	public event Action<Vector3> OnAccelerometerUpdate;
	public event Action<MakerToyGestureState> OnGestureState;
	public event Action<MakerMicEventCode> OnMicEvent;
	public Vector3 accelerometer { get; private set; }

	public MakerToyInput(MakerAPI apiInstance) {
		api = apiInstance;
	}

	public bool InputIsPressed(MakerToyInputCode inputCode) {
		// The code must be below 13, the array length.
		return inputStates[(int)inputCode];
	}

	public void ProcessInput(byte[] data) {
		for (int i=0; i<13; ++i) {
			// Bit i sits in byte (i/8)+1 at bit i%8, lowest bit first, and byte 0 is skipped. For
			// example, i=10 reads bit 2 of byte 2, so data needs at least 3 bytes.
			int byteIndex = (i/8) + 1;
			byte dataByte = data[byteIndex];
			int shiftDistance = i%8;
			// Shift binds tighter than &, so this is (dataByte >> shiftDistance) & 1.
			bool isPressed = (dataByte >> shiftDistance & 1) > 0;

			MakerToyInputCode inputCode = (MakerToyInputCode)i;
			UpdateInputState(inputCode,isPressed);
		}
	}
	private void UpdateInputState(MakerToyInputCode inputCode,bool state) {
		int index = (int)inputCode;
		bool lastState = inputStates[index];
		// Repeated reports of an unchanged state raise nothing.
		if (state != lastState) {
			inputStates[index] = state;

			// The interaction handler runs before OnInputPressed subscribers are notified.
			if (state) {
				HandleInteractionInputPressed(inputCode);
				if (OnInputPressed != null) {
					OnInputPressed(inputCode);
				}
			} else {
				HandleInteractionInputReleased(inputCode);
				if (OnInputReleased != null) {
					OnInputReleased(inputCode);
				}
			}
		}
	}

	public void ProcessGestureState(byte[] data) {
		// The 16 bits come from bytes 1 and 2, so data needs at least 3 bytes.
		for (int i=0; i<16; ++i) {
			int byteIndex = (i/8) + 1;
			byte dataByte = data[byteIndex];
			int shiftDistance = i%8;
			bool gestureIsOn = (dataByte >> shiftDistance & 1) > 0;

			MakerToyGestureState gestureState = (MakerToyGestureState)i;
			UpdateGestureState(gestureState,gestureIsOn);
		}
	}
	private void UpdateGestureState(MakerToyGestureState gestureState,bool state) {
		int index = (int)gestureState;
		bool lastState = gestureStates[index];
		if (state != lastState) {
			gestureStates[index] = state;

			// Only entering a gesture raises events; leaving it just stores false, so the gesture
			// can fire again later.
			if (state) {
				HandleGestureStateEntered(gestureState);
				if (OnGestureState != null) {
					OnGestureState(gestureState);
				}
			}
		}
	}
	
	public void ResetInteractions() {
		// reset interaction timer
		timeSinceInteraction = 0.0f;
		
		// reset menu interactions
		menuPressTime = 0.0f;
		menuIsPressed = false;
		menuAllowHeld = true;
		
		// reset nose interactions
		nosePressCount = 0;
		nosePressTime = 0.0f;
		noseIsPressed = false;
		noseAllowHeld = true;
		
		// reset head interactions
		headPressCount = 0;
		headPressTime = 0.0f;
		headIsPressed = false;
		headAllowHeld = true;
		// Equal to petThreshold, so the strict less-than stroke checks fail until a new press or
		// release.
		timeSinceHead = petThreshold;
		
		// reset back interactions
		backPressTime = 0.0f;
		backIsPressed = false;
		backAllowHeld = true;
		timeSinceBack = petThreshold;
		
		// prevents pres reactions after the autonomous minute is complete when the baby is in a non-input state
		timeSincePet = 1.0f;
	}
	/// <summary>
	/// Both pickup gestures map to PICKED_UP, and shaken and jolted both map to JOLTED; unlisted
	/// gestures are ignored.
	/// </summary>
	void HandleGestureStateEntered(MakerToyGestureState gestureState) {
		switch (gestureState) {
			case MakerToyGestureState.PICKED_UP_FROM_BEGGING:
				InteractionHappened(MakerToyInteraction.PICKED_UP);
				break;
			case MakerToyGestureState.PICKED_UP_FROM_UPRIGHT:
				InteractionHappened(MakerToyInteraction.PICKED_UP);
				break;
			case MakerToyGestureState.LAID_ON_LEFT_SIDE:
				InteractionHappened(MakerToyInteraction.LAID_ON_LEFT_SIDE);
				break;
			case MakerToyGestureState.LAID_ON_RIGHT_SIDE:
				InteractionHappened(MakerToyInteraction.LAID_ON_RIGHT_SIDE);
				break;
			case MakerToyGestureState.SHAKEN:
				InteractionHappened(MakerToyInteraction.JOLTED);
				break;
			case MakerToyGestureState.JOLTED:
				InteractionHappened(MakerToyInteraction.JOLTED);
				break;
			case MakerToyGestureState.ROCKED_LIKE_BABY:
				InteractionHappened(MakerToyInteraction.ROCKED_LIKE_BABY);
				break;
		}
	}
	void HandleInteractionInputPressed(MakerToyInputCode inputCode) {
		timeSinceInteraction = 0.0f;

		switch (inputCode) {
			case MakerToyInputCode.Menu:
				menuIsPressed = true;
				menuPressTime = 0.0f;
				break;
			case MakerToyInputCode.Nose:
				noseIsPressed = true;
				nosePressTime = 0.0f;
				break;
			case MakerToyInputCode.Head:
				headIsPressed = true;
				headPressTime = 0.0f;
				// A head press within 0.5 s of a back press or release is a stroke. For example,
				// back released at t=0 and head pressed at t=0.3 gives BACK_TO_HEAD. Zeroing
				// timeSincePet then stops the head release at t=0.6 from counting as a tap.
				if (timeSinceBack < petThreshold) {
					InteractionHappened(MakerToyInteraction.BACK_TO_HEAD);
					timeSincePet = 0.0f;
				}
				// Reset after the check, so this press opens the window that a following Back
				// press tests.
				timeSinceHead = 0.0f;
				break;
			case MakerToyInputCode.Back:
				backIsPressed = true;
				backPressTime = 0.0f;
				if (timeSinceHead < petThreshold) {
					InteractionHappened(MakerToyInteraction.HEAD_TO_BACK);
					timeSincePet = 0.0f;
				}
				timeSinceBack = 0.0f;
				break;
			// Raised only on press; a faceplate release has no case.
			case MakerToyInputCode.Faceplate:
				InteractionHappened(MakerToyInteraction.FACEPLATE_ATTACHED);
				break;
			case MakerToyInputCode.Tail:
				InteractionHappened(MakerToyInteraction.TAIL_ATTACHED);
				break;
			case MakerToyInputCode.LeftEar:
				InteractionHappened(MakerToyInteraction.LEFT_EAR_ATTACHED);
				break;
			case MakerToyInputCode.RightEar:
				InteractionHappened(MakerToyInteraction.RIGHT_EAR_ATTACHED);
				break;
			// Both wheel inputs raise WHEELS_PUSHED on press and again on release.
			case MakerToyInputCode.LeftLegBack:
			case MakerToyInputCode.RightLegForward:
				InteractionHappened(MakerToyInteraction.WHEELS_PUSHED);
				break;
		}
	}

	void HandleInteractionInputReleased(MakerToyInputCode inputCode) {
		timeSinceInteraction = 0.0f;

		switch (inputCode) {
			case MakerToyInputCode.Menu:
				menuAllowHeld = true;
				menuIsPressed = false;
				menuPressTime = 0.0f;
				break;
			case MakerToyInputCode.Nose:
				// Counts only a press that was recorded and whose hold did not fire. A press
				// cleared by ResetInteractions, or one turned into NOSE_HELD, is not counted.
				if (noseIsPressed && noseAllowHeld) {
					++nosePressCount;
					// The 11th press wraps to 1: presses 1 to 4, 5 to 7 and 8 to 10 map to the
					// three tiers.
					if (nosePressCount > 10) {
						nosePressCount = 1;
					}

					if (nosePressCount >= 1 && nosePressCount <= 4) {
						InteractionHappened(MakerToyInteraction.NOSE_PRESS_1_4);
					} else if (nosePressCount >= 5 && nosePressCount <= 7) {
						InteractionHappened(MakerToyInteraction.NOSE_PRESS_5_7);
					} else if (nosePressCount >= 8 && nosePressCount <= 10) {
						InteractionHappened(MakerToyInteraction.NOSE_PRESS_8_PLUS);
					}
				}
				noseAllowHeld = true;
				noseIsPressed = false;
				nosePressTime = 0.0f;
				break;
			case MakerToyInputCode.Head:
				// The pet guard keeps the release that ends a stroke from also counting as a tap.
				if (timeSincePet >= afterPetThreshold && headIsPressed && headAllowHeld) {
					++headPressCount;
					if (headPressCount > 10) {
						headPressCount = 1;
					}

					if (headPressCount >= 1 && headPressCount <= 4) {
						InteractionHappened(MakerToyInteraction.HEAD_TAP_1_4);
					} else if (headPressCount >= 5 && headPressCount <= 7) {
						InteractionHappened(MakerToyInteraction.HEAD_TAP_5_7);
					} else if (headPressCount >= 8 && headPressCount <= 10) {
						InteractionHappened(MakerToyInteraction.HEAD_TAP_8_PLUS);
					}
				}
				headAllowHeld = true;
				headIsPressed = false;
				headPressTime = 0.0f;
				// Zeroed on release too, so a back press within 0.5 s of lifting off the head
				// counts as HEAD_TO_BACK.
				timeSinceHead = 0.0f;
				break;
			case MakerToyInputCode.Back:
				if (timeSincePet >= afterPetThreshold && backIsPressed && backAllowHeld) {
					// A back touch has no counter; each qualifying release gives BACK.
					InteractionHappened(MakerToyInteraction.BACK);
				}
				backAllowHeld = true;
				backIsPressed = false;
				backPressTime = 0.0f;
				timeSinceBack = 0.0f;
				break;
			case MakerToyInputCode.Tail:
				InteractionHappened(MakerToyInteraction.TAIL_DETACHED);
				break;
			case MakerToyInputCode.LeftEar:
				InteractionHappened(MakerToyInteraction.LEFT_EAR_DETACHED);
				break;
			case MakerToyInputCode.RightEar:
				InteractionHappened(MakerToyInteraction.RIGHT_EAR_DETACHED);
				break;
			case MakerToyInputCode.LeftLegBack:
			case MakerToyInputCode.RightLegForward:
				InteractionHappened(MakerToyInteraction.WHEELS_PUSHED);
				break;
		}
	}
	
	public void UpdateWithDeltaTime(float deltaTime) {

		// update interaction timer
		timeSinceInteraction += deltaTime;
		// The reset returns early, skipping the stroke and hold timers for this frame.
		if (timeSinceInteraction >= interactionResetThreshold) {
			ResetInteractions();
			return;
		}

		// These timers advance only while at or below their threshold. For example, 0.49 + 0.02
		// gives 0.51, after which the timer stops.
		if (timeSinceHead <= petThreshold) {
			timeSinceHead += deltaTime;
		}
		if (timeSinceBack <= petThreshold) {
			timeSinceBack += deltaTime;
		}
		if (timeSincePet <= afterPetThreshold) {
			timeSincePet += deltaTime;
		}

		// process menuPressTime logic
		//It is long and should be over 3 seconds
		if (menuIsPressed && menuAllowHeld) {
			menuPressTime += deltaTime;
			// Strict >, so the hold fires on the first update after 3 s. Clearing the flag stops
			// repeats; for nose, head and back it also stops the release from counting as a tap.
			if (menuPressTime > menuHeldThreshold) {
				menuAllowHeld = false;
				MenuHeld();
			}
		}

		// process nosePressTime logic
		//It is long and should be over 2 seconds
		if (noseIsPressed && noseAllowHeld) {
			nosePressTime += deltaTime;
			if (nosePressTime > noseHeldThreshold) {
				noseAllowHeld = false;
				InteractionHappened(MakerToyInteraction.NOSE_HELD);
			}
		}
		
		// process headPressTime logic
		//It is long and should be over 2 seconds
		if (headIsPressed && headAllowHeld) {
			headPressTime += deltaTime;
			if (headPressTime > headHeldThreshold) {
				headAllowHeld = false;
				InteractionHappened(MakerToyInteraction.HEAD_HELD);
			}
		}
		
		// process backPressTime logic
		//It is long and should be over 2 seconds
		if (backIsPressed && backAllowHeld) {
			backPressTime += deltaTime;
			if (backPressTime > backHeldThreshold) {
				backAllowHeld = false;
				InteractionHappened(MakerToyInteraction.BACK_HELD);
			}
		}
	}

	// MAKER EDITS START //

	void InteractionHappened(MakerToyInteraction interaction) {
		// Even an interaction that is not forwarded resets the idle timer and is logged.
		timeSinceInteraction = 0.0f;
		api.LogDescription("InteractionHappened: " + interaction.ToString());
		if (api.ToyIsConnectedPairedAndNotSleeping()) {
			if (OnInteraction != null) {
				OnInteraction(interaction);
			}
		}
	}

	/// <summary>
	/// Puts the toy to sleep directly, bypassing InteractionHappened, so a menu hold is neither
	/// logged nor gated on the connection state.
	/// </summary>
	void MenuHeld() {
		api.EnterSleepMode();
	}

	// MAKER EDITS END //

	#region Raw Accelerometer

	public void SetAccelerometerReporting(bool shouldReport) {
		// Two bytes: the op code, then 1 to enable or 0 to disable reporting.
		byte[] packet = new byte[2];
		packet[0] = (byte)AppToToyOpCodes.EnableAccelerometerReporting;
		packet[1] = (shouldReport) ? (byte)0x01 : (byte)0x00;
		api.SendPacketToToy(packet);
	}

	public void ProcessAccelerometer(byte[] data) {
		// Bytes 4 to 6 are read as signed bytes in the range -128 to 127, so 0xFF becomes -1; data
		// needs at least 7 bytes.
		int newX = (sbyte)data[4];
		int newY = (sbyte)data[5];
		int newZ = (sbyte)data[6];

		Vector3 newAccel = new Vector3(newX,newY,newZ);
		// Subscribers are notified only when the vector changes.
		if (newAccel != accelerometer) {
			accelerometer = newAccel;

			if (OnAccelerometerUpdate != null) {
				OnAccelerometerUpdate(accelerometer);
			}
		}
	}

	#endregion

	public void ProcessMicEvent(byte[] data) {
		api.Log(MakerLogLevel.Debug,"ProcessMicEvent: " + BitConverter.ToString(data));

		// Byte 1 is cast to the event code without a range check.
		MakerMicEventCode eventCode = (MakerMicEventCode)data[1];

		if (OnMicEvent != null) {
			OnMicEvent(eventCode);
		}

		// Every mic packet raises SOUND_RESPONSE after OnMicEvent, whatever its code.
		InteractionHappened(MakerToyInteraction.SOUND_RESPONSE);
	}
}
