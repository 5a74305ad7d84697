/*
 * Holds numeric codes for the toy: sequence-type bit fields, wait and stop bitmasks, slot types,
 * gesture states, interactions, input codes and the opcodes of messages the toy sends to the app.
 * Members with explicit values keep those exact numbers, while the other enums number their
 * members from zero in declaration order.
 */
using UnityEngine;
using valvorio.ble;

public enum MakerSequenceTypeCommand
{
	/// <summary>
	/// The shift is 10, so each type sits in bits 10 and 11: LED is 0, motor is 1&lt;&lt;10 = 1024,
	/// high-level is 2&lt;&lt;10 = 2048 and screen is 3&lt;&lt;10 = 3072.
	/// </summary>
	SEQ_TYPE_SHIFT = 0x0A,
	SEQ_TYPE_HL = (0X02 << SEQ_TYPE_SHIFT),
	SEQ_TYPE_LED = (0X00 << SEQ_TYPE_SHIFT),
	SEQ_TYPE_MOTOR = (0X01 << SEQ_TYPE_SHIFT),
	SEQ_TYPE_SCREEN = (0X03 << SEQ_TYPE_SHIFT)
}

public enum MakerSequenceWaitCommand
{
	/// <summary>
	/// Each value is a distinct single bit within one byte, so several waits can be ORed into one
	/// mask.
	/// </summary>
	WAIT_FINISH_HL_SEQUENCE = 0x01,
	WAIT_FINISH_LED_SEQUENCE = 0x02,
	WAIT_FINISH_MOTOR_SEQUENCE = 0x04,
	WAIT_FINISH_SCREEN_SEQUENCE = 0x08,
	WAIT_FINISH_AUDIO_PLAYLIST = 0x10,
	WAIT_FINISH_MOTOR_1 = 0x20,
	WAIT_FINISH_MOTOR_2 = 0x40,
	WAIT_FINISH_SCREEN_ANIMATION = 0x80
}

public enum MakerStopSequenceFlag
{
	/// <summary>
	/// Bit positions differ from the wait mask above, for example Motor1 is 0x08 here but 0x20
	/// there, and All is 0x3F, the OR of the six flags.
	/// </summary>
	HLSequence = 0x01,
	LEDSequence = 0x02,
	MotorSequence = 0x04,
	Motor1 = 0x08,
	Motor2 = 0x10,
	AudioPlayList = 0x20,
	All = 0x3F
}

public enum MakerSlotType
{
	PIM = 0,
	BKT = 1,
	HLS = 2,
	LCS = 3,
	SPR = 4,
	A18 = 5,
	APP = 6
}

public enum MakerToyGestureState
{
	/// <summary>
	/// Values run 0 to 15 by position, so inserting or reordering members changes every later
	/// number.
	/// </summary>
	LOW_G,
	ON_GROUND,
	BACK_UP,
	L_SIDE_UP,
	R_SIDE_UP,
	FACE_UP,
	LEGS_UP,
	BUTT_UP,
	PICKED_UP_FROM_UPRIGHT,
	JOLTED,
	SHAKEN,
	ROCKED_LIKE_BABY,
	PICKED_UP_FROM_BEGGING,
	LAID_ON_LEFT_SIDE,
	LAID_ON_RIGHT_SIDE,
	SHOULD_DISABLE_WHEELS
}

public enum ToyToAppOpCodes
{
	/// <summary>
	/// Declaration order does not follow numeric order and the numbers have gaps, so look values up
	/// by name, not by position.
	/// </summary>
	ReportFaceplateRID = 0x09,
	PlaylistEnded = 0x10,
	SendInputState = 0x20,
	PasswordStatus = 0x40,
	SecurityChallenge = 0x41,
	IndicateToyPassword = 0x42,
	AppModeSignal = 0x50,
	FileTransferResponse = 0x54,
	DebugString = 0x60,
	LogString = 0x61,
	ErrorString = 0x62,
	IndicateLVDValue = 0x21,
	IndicateToyVolume = 0x22,
	IndicateGestureState = 0x24,
	MicEvent = 0x1B,
	SequenceHasEnded = 0x17,
	IndicateSequenceQueueFreeSpace = 0x13,
	ReportAccelerometerValues = 0x14,
	RequestLanguageReturn = 0x70,
	ReturnActiveSlotsByType = 0x80,
	ReturnSlotChecksum = 0x81,
	ReportCurrentPersonality = 0x91
}

public enum MakerToyInteraction
{
	/// <summary>
	/// Numbered 0 to 48 by position, and a member added anywhere but the end shifts every value
	/// after it.
	/// </summary>
	EXT_INT_HIGH,
	EXT_INT_LOW,
	LEFT_EAR_ATTACHED,
	RIGHT_EAR_ATTACHED,
	LEFT_EAR_DETACHED,
	RIGHT_EAR_DETACHED,
	TAIL_ATTACHED,
	TAIL_DETACHED,
	FACEPLATE_ATTACHED,
	NOSE_HELD,
	HEAD_TO_BACK,
	BACK_TO_HEAD,
	LAID_ON_LEFT_SIDE,
	LAID_ON_RIGHT_SIDE,
	JOLTED,
	BACK,
	WHEELS_PUSHED,
	NOSE_PRESS_1_4,
	NOSE_PRESS_5_7,
	NOSE_PRESS_8_PLUS,
	HEAD_TAP_1_4,
	HEAD_TAP_5_7,
	HEAD_TAP_8_PLUS,
	ROCKED_LIKE_BABY,
	PICKED_UP,
	HEAD_HELD,
	BACK_HELD,
	HANGOUT_PHASE_1,
	HANGOUT_PHASE_2,
	HANGOUT_PHASE_3,
	HANGOUT_PHASE_4,
	SOUND_RESPONSE,
	BLE_PAIR_PROMPT,
	WAKEUP,
	SLEEPY,
	REV_UP,
	REV_RELEASE,
	SPIN_OUT,
	CHASE_TAIL,
	SHAKEN,
	AFTER_SHAKEN,
	CRAZYLAUGH,
	CANT_HEAR,
	RESPONSE_BARK,
	BABBLE,
	MUSIC,
	DANCE,
	PLAY,
	EYE_ANIMATION
}

public enum MakerToyLanguage
{
	USA,
	NON_USA
}

public enum MakerToyInputCode
{
	Menu,                                       //Primary side yellow input.  Tell opposite button
	Nose,                                       //Primary side primary input.  Smell
	Tail,                                       //Primary side secondary input.  Eat
	Lift,                                       //Secondary side yellow input.  Go
	LeftLegBack,                                //Secondary side primary input.  Sleep
	RightLegForward,                            //Secondary side secondary input.  WALKIES
	LeftEar,
	RightEar,
	Back,                                       //Back Button
	Head,                                       //Head Button
	Faceplate,                                  //Faceplate Button
	RotaryA,                                    //RotaryA and RotaryB are a 2-bit rotary switch
	RotaryB,
};
