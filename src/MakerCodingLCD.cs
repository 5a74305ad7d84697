/*
 * Builds the single 16-bit command word that plays one LCD sprite animation, and pairs it with a
 * fixed duration taken from a lookup table. The constructor stores the chosen animation and
 * resolves its duration right away through the static table, so both values stay fixed for the
 * object's lifetime. GetCommands packs the animation's enum value under a constant prefix and
 * appends a readable form of that command to the static debug list on MakerSequenceQueue. The
 * table is a plain switch, and any animation without its own case falls back to 1.0.
 */
using UnityEngine;

/// <summary>
/// One instance stands for one "show this animation" step. Neither property can change after
/// construction, so the command word from GetCommands and the stored duration always describe the
/// same animation.
/// </summary>
public class MakerCodingLCD {

	#region Properties

	/// <summary>
	/// The animation whose integer value GetCommands places in the low bits of the command word. It
	/// is set only in the constructor.
	/// </summary>
	public MakerLCDSpriteFrames animation { get; private set; }
	/// <summary>
	/// Resolved once from DurationForAnimation when the object is built. To change a timing, edit
	/// the table rather than this property, because the private setter is never called again after
	/// construction.
	/// </summary>
	public float duration { get; private set; }

	#endregion

	#region Construction

	/// <summary>
	/// No validation is done here. An animation with no case in the table still constructs and
	/// simply gets the 1.0 fallback duration.
	/// </summary>
	public MakerCodingLCD(MakerLCDSpriteFrames animation) {
		this.animation = animation;
		// The static lookup is called at construction, not on each read, so the stored value
		// reflects the table as it stood when this object was made.
		duration = DurationForAnimation(animation);
	}

	#endregion

	#region Public

	/// <summary>
	/// Each call allocates a new one-element array, so callers may keep or change the result
	/// without affecting later calls. Each call also adds one entry to the static
	/// MakerSequenceQueue.debugCommandList. Calling this twice for the same step logs it twice, and
	/// that list is shared by every instance.
	/// </summary>
	public ushort[] GetCommands() {
		// 0xB800 has its low 11 bits clear, so enum values from 0 to 0x7FF sit in those bits
		// without touching the prefix. For example, a value of 5 gives 0xB800 | 5 = 0xB805
		// (47109). A value of 0x800 or more would overlap the prefix bits. Anything above 0xFFFF
		// would also lose its high bits in the ushort cast.
		ushort[] commands = new ushort[1] { (ushort)(0xB800 | (int)animation) };
		// The logged text is a readable expression built from MakerLCDCommand names with the
		// animation's integer appended, not the packed number itself. With a value of 5 the entry
		// ends in "| 5)".
		MakerSequenceQueue.debugCommandList.Add("((int)MakerLCDCommand.SCREEN_PLAY_ANIMATION | (int)MakerLCDCommand.SCREEN_ANIMATION_HOLD_LAST_FRAME | " + (int)animation + ")");
		// The array always holds exactly one command. A caller that concatenates command arrays
		// from several steps can count on one word per LCD step.
		return commands;
	}

	/// <summary>
	/// This method is static so callers can ask for a duration without building an instance. The
	/// constructor uses it the same way. It is a pure lookup with no side effects: the first case
	/// that matches returns, and control reaches the fallback only when no case matches.
	/// </summary>
	public static float DurationForAnimation(MakerLCDSpriteFrames animation) {
		// Enum members that share an underlying value would produce duplicate case labels, which
		// C# rejects at compile time. Every member listed here therefore has its own distinct
		// integer value.
		switch (animation) {
		// Entries without a character prefix, such as this one, are separate from the Robot_
		// entries further down. For example, AngryEmoji gives 2.83 here, while Robot_AngryEmoji
		// gives 3.17.
		case MakerLCDSpriteFrames.eLCD_AngryEmoji: return 2.83f;
		case MakerLCDSpriteFrames.eLCD_App_Achievement: return 3.0f;
		// Most App_ entries return the same short 0.08 value. The exceptions are App_Achievement
		// and App_DataTransfer, which return 3.0. A sequence built from one of these short entries
		// moves on almost at once.
		case MakerLCDSpriteFrames.eLCD_App_Awards: return 0.08f;
		case MakerLCDSpriteFrames.eLCD_App_DataTransfer: return 3.0f;
		case MakerLCDSpriteFrames.eLCD_App_LCDBlock: return 0.08f;
		case MakerLCDSpriteFrames.eLCD_App_LightBlock: return 0.08f;
		case MakerLCDSpriteFrames.eLCD_App_MotionBlock: return 0.08f;
		case MakerLCDSpriteFrames.eLCD_App_Programming: return 0.08f;
		case MakerLCDSpriteFrames.eLCD_App_SoundBlock: return 0.08f;
		case MakerLCDSpriteFrames.eLCD_App_Treats: return 0.08f;
		case MakerLCDSpriteFrames.eLCD_App_TV: return 0.08f;
		// BatteryLow is 2.33 here. Its Robot_ counterpart, Robot_BatteryLow, is 1.83.
		case MakerLCDSpriteFrames.eLCD_BatteryLow: return 2.33f;
		// The BigDog_ block runs through BigDog_WideEyed. The MediumDog_ and SmallDog_ blocks
		// repeat the same suffix list with their own values, so changing one size's timing leaves
		// the other two unchanged.
		case MakerLCDSpriteFrames.eLCD_BigDog_AffectionateEyes: return 2.42f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Angry: return 2.17f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Annoyed: return 2.33f;
		case MakerLCDSpriteFrames.eLCD_BigDog_BarkLevel1: return 1.33f;
		case MakerLCDSpriteFrames.eLCD_BigDog_BarkLevel2: return 1.67f;
		case MakerLCDSpriteFrames.eLCD_BigDog_BarkLevel3: return 1.92f;
		case MakerLCDSpriteFrames.eLCD_BigDog_BigHowl: return 2.75f;
		// Blink is 0.75 in each of the BigDog, MediumDog and SmallDog blocks, the shortest value
		// in each block.
		case MakerLCDSpriteFrames.eLCD_BigDog_Blink: return 0.75f;
		// The Bored entries (7.25 here, 7.42 for MediumDog, 6.92 for SmallDog) are the three
		// largest values in the whole table. A Bored step therefore holds its sequence far longer
		// than any other step.
		case MakerLCDSpriteFrames.eLCD_BigDog_Bored: return 7.25f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Comfy: return 2.08f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Confused: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Content: return 3.0f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Crossed: return 1.75f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Cute: return 2.83f;
		case MakerLCDSpriteFrames.eLCD_BigDog_DropLeft: return 2.83f;
		case MakerLCDSpriteFrames.eLCD_BigDog_DropRight: return 2.83f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Eating: return 2.42f;
		case MakerLCDSpriteFrames.eLCD_BigDog_ExcitedLevel1: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_BigDog_ExcitedLevel2: return 2.5f;
		case MakerLCDSpriteFrames.eLCD_BigDog_ExcitedLevel3: return 3.08f;
		case MakerLCDSpriteFrames.eLCD_BigDog_EyesClosed: return 2.42f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Happy1: return 2.17f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Happy2: return 2.08f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Howl: return 2.0f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Licking: return 1.5f;
		case MakerLCDSpriteFrames.eLCD_BigDog_LookAround: return 2.58f;
		case MakerLCDSpriteFrames.eLCD_BigDog_LookDown: return 2.67f;
		case MakerLCDSpriteFrames.eLCD_BigDog_LookLeft: return 2.08f;
		case MakerLCDSpriteFrames.eLCD_BigDog_LookRight: return 2.08f;
		case MakerLCDSpriteFrames.eLCD_BigDog_LookUp: return 2.67f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Nauseous: return 2.67f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Neutral: return 3.5f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Ouch: return 1.33f;
		case MakerLCDSpriteFrames.eLCD_BigDog_RollEyes: return 1.83f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Rolling: return 3.33f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Sad: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Scared: return 3.5f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Shaking: return 2.83f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Sleepy: return 3.58f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Sneeze: return 1.58f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Sniff: return 1.83f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Spin: return 1.83f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Squint: return 2.08f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Surprised: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Teary: return 2.83f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Uncomfortable: return 2.17f;
		case MakerLCDSpriteFrames.eLCD_BigDog_Wakeup: return 4.17f;
		case MakerLCDSpriteFrames.eLCD_BigDog_WideEyed: return 2.25f;
		// The BLE pair is Connected 2.67 and Disconnected 2.17. Their Robot_ counterparts reverse
		// the ordering, at 1.83 and 2.58.
		case MakerLCDSpriteFrames.eLCD_BLE_Connected: return 2.67f;
		case MakerLCDSpriteFrames.eLCD_BLE_Disconnected: return 2.17f;
		case MakerLCDSpriteFrames.eLCD_DiscoBalls: return 2.67f;
		// Both ears share one value for each state: 3.5 when attached and 4.17 when detached. The
		// Robot_ ear entries use the same two numbers, so editing one ear without the other breaks
		// that symmetry.
		case MakerLCDSpriteFrames.eLCD_LeftEar_Attached: return 3.5f;
		case MakerLCDSpriteFrames.eLCD_RightEar_Attached: return 3.5f;
		case MakerLCDSpriteFrames.eLCD_LeftEar_Detached: return 4.17f;
		case MakerLCDSpriteFrames.eLCD_RightEar_Detached: return 4.17f;
		case MakerLCDSpriteFrames.eLCD_ExclamationMarks: return 2.0f;
		case MakerLCDSpriteFrames.eLCD_HappyEmoji: return 2.67f;
		case MakerLCDSpriteFrames.eLCD_Hearts: return 2.0f;
		case MakerLCDSpriteFrames.eLCD_HungryBone: return 3.08f;
		case MakerLCDSpriteFrames.eLCD_HungryDogFood: return 3.42f;
		case MakerLCDSpriteFrames.eLCD_HungryHotDog: return 3.75f;
		case MakerLCDSpriteFrames.eLCD_LoadWheel: return 2.92f;
		// The MediumDog_ block follows the same suffix order as BigDog_. Its values differ in
		// places; for example, ExcitedLevel1 is 3.33 here but 2.25 for BigDog.
		case MakerLCDSpriteFrames.eLCD_MediumDog_AffectionateEyes: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Angry: return 2.5f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Annoyed: return 2.0f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_BarkLevel1: return 1.33f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_BarkLevel2: return 1.58f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_BarkLevel3: return 1.92f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_BigHowl: return 1.58f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Blink: return 0.75f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Bored: return 7.42f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Comfy: return 2.0f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Confused: return 1.58f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Content: return 1.92f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Crossed: return 2.0f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Cute: return 2.0f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_DropLeft: return 2.83f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_DropRight: return 2.83f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Eating: return 2.42f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_ExcitedLevel1: return 3.33f;
		// Unlike the BigDog and SmallDog blocks, the MediumDog ExcitedLevel values do not rise
		// with the level: 3.33, then 1.33, then 1.92.
		case MakerLCDSpriteFrames.eLCD_MediumDog_ExcitedLevel2: return 1.33f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_ExcitedLevel3: return 1.92f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_EyesClosed: return 2.42f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Happy1: return 2.08f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Happy2: return 2.0f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Howl: return 1.58f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Licking: return 1.5f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_LookAround: return 1.75f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_LookDown: return 2.08f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_LookLeft: return 1.58f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_LookRight: return 2.0f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_LookUp: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Nauseous: return 2.42f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Neutral: return 3.75f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Ouch: return 1.25f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_RollEyes: return 1.42f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Rolling: return 3.33f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Sad: return 2.08f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Scared: return 3.08f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Shaking: return 2.58f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Sleepy: return 3.0f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Sneeze: return 1.42f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Sniff: return 1.25f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Spin: return 2.08f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Squint: return 2.0f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Surprised: return 1.08f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Teary: return 3.33f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Uncomfortable: return 2.17f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_Wakeup: return 3.92f;
		case MakerLCDSpriteFrames.eLCD_MediumDog_WideEyed: return 2.17f;
		case MakerLCDSpriteFrames.eLCD_MusicNotes: return 2.0f;
		case MakerLCDSpriteFrames.eLCD_NoEars: return 2.0f;
		case MakerLCDSpriteFrames.eLCD_NoTail: return 2.0f;
		// The Robot_ block runs through Robot_WideEyed. It has its own set of suffixes as well as
		// counterparts of many unprefixed entries.
		case MakerLCDSpriteFrames.eLCD_Robot_Angry: return 2.17f;
		case MakerLCDSpriteFrames.eLCD_Robot_AngryEmoji: return 3.17f;
		case MakerLCDSpriteFrames.eLCD_Robot_Annoyed: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_Robot_App_Achievement: return 2.5f;
		// The Robot_App_ entries mirror the unprefixed App_ ones: 0.08 for most of them.
		// Robot_App_Achievement is 2.5 and Robot_App_DataTransfer is 2.25, where the unprefixed
		// versions are both 3.0.
		case MakerLCDSpriteFrames.eLCD_Robot_App_Awards: return 0.08f;
		case MakerLCDSpriteFrames.eLCD_Robot_App_DataTransfer: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_Robot_App_LCDBlock: return 0.08f;
		case MakerLCDSpriteFrames.eLCD_Robot_App_LightBlock: return 0.08f;
		case MakerLCDSpriteFrames.eLCD_Robot_App_MotionBlock: return 0.08f;
		case MakerLCDSpriteFrames.eLCD_Robot_App_Programming: return 0.08f;
		case MakerLCDSpriteFrames.eLCD_Robot_App_SoundBlock: return 0.08f;
		case MakerLCDSpriteFrames.eLCD_Robot_App_Treats: return 0.08f;
		case MakerLCDSpriteFrames.eLCD_Robot_App_TV: return 0.08f;
		case MakerLCDSpriteFrames.eLCD_Robot_Back: return 2.5f;
		case MakerLCDSpriteFrames.eLCD_Robot_BarkLevel1: return 1.25f;
		case MakerLCDSpriteFrames.eLCD_Robot_BarkLevel2: return 1.17f;
		case MakerLCDSpriteFrames.eLCD_Robot_BarkLevel3: return 1.5f;
		case MakerLCDSpriteFrames.eLCD_Robot_BatteryLow: return 1.83f;
		case MakerLCDSpriteFrames.eLCD_Robot_Blastoff: return 3.67f;
		case MakerLCDSpriteFrames.eLCD_Robot_BLE_Connected: return 1.83f;
		case MakerLCDSpriteFrames.eLCD_Robot_BLE_Disconnected: return 2.58f;
		case MakerLCDSpriteFrames.eLCD_Robot_Bored: return 2.08f;
		case MakerLCDSpriteFrames.eLCD_Robot_ChaseTail: return 2.5f;
		case MakerLCDSpriteFrames.eLCD_Robot_Comfy: return 2.08f;
		case MakerLCDSpriteFrames.eLCD_Robot_Confused: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_Robot_Content: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_Robot_Crying: return 2.17f;
		case MakerLCDSpriteFrames.eLCD_Robot_CylonEye: return 3.67f;
		case MakerLCDSpriteFrames.eLCD_Robot_Dance: return 2.08f;
		case MakerLCDSpriteFrames.eLCD_Robot_DialVisual: return 2.0f;
		case MakerLCDSpriteFrames.eLCD_Robot_DiscoBall: return 3.33f;
		case MakerLCDSpriteFrames.eLCD_Robot_Dislike: return 2.17f;
		case MakerLCDSpriteFrames.eLCD_Robot_Dizzy: return 2.08f;
		// The Robot_ ear durations match the unprefixed ear entries exactly: 3.5 when attached and
		// 4.17 when detached.
		case MakerLCDSpriteFrames.eLCD_Robot_LeftEar_Attached: return 3.5f;
		case MakerLCDSpriteFrames.eLCD_Robot_RightEar_Attached: return 3.5f;
		case MakerLCDSpriteFrames.eLCD_Robot_LeftEar_Detached: return 4.17f;
		case MakerLCDSpriteFrames.eLCD_Robot_RightEar_Detached: return 4.17f;
		case MakerLCDSpriteFrames.eLCD_Robot_Eating: return 2.17f;
		case MakerLCDSpriteFrames.eLCD_Robot_ElectricSheep: return 2.67f;
		case MakerLCDSpriteFrames.eLCD_Robot_Electrocute: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_Robot_EmojiMadness: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_Robot_Error: return 2.75f;
		case MakerLCDSpriteFrames.eLCD_Robot_ExcitedLevel1: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_Robot_ExcitedLevel2: return 2.67f;
		case MakerLCDSpriteFrames.eLCD_Robot_ExclamationMarks: return 3.0f;
		case MakerLCDSpriteFrames.eLCD_Robot_Explosion: return 2.5f;
		case MakerLCDSpriteFrames.eLCD_Robot_Flying: return 3.67f;
		case MakerLCDSpriteFrames.eLCD_Robot_Friend: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_Robot_Fun: return 2f;
		case MakerLCDSpriteFrames.eLCD_Robot_Gears: return 3.5f;
		case MakerLCDSpriteFrames.eLCD_Robot_Glitchy: return 2.75f;
		case MakerLCDSpriteFrames.eLCD_Robot_GoGoGo: return 2.33f;
		case MakerLCDSpriteFrames.eLCD_Robot_GoodMorning: return 2.67f;
		case MakerLCDSpriteFrames.eLCD_Robot_Happy1: return 2.08f;
		case MakerLCDSpriteFrames.eLCD_Robot_Happy2: return 2.42f;
		case MakerLCDSpriteFrames.eLCD_Robot_HappyEmoji: return 3.17f;
		case MakerLCDSpriteFrames.eLCD_Robot_Head: return 2.5f;
		case MakerLCDSpriteFrames.eLCD_Robot_HearLoud: return 2.92f;
		case MakerLCDSpriteFrames.eLCD_Robot_HearMusic: return 2.5f;
		case MakerLCDSpriteFrames.eLCD_Robot_HearSpeech: return 2.58f;
		case MakerLCDSpriteFrames.eLCD_Robot_Hearts: return 2.75f;
		case MakerLCDSpriteFrames.eLCD_Robot_Hey: return 1.92f;
		case MakerLCDSpriteFrames.eLCD_Robot_Hi: return 1.83f;
		case MakerLCDSpriteFrames.eLCD_Robot_HoldMe: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_Robot_Hug: return 2f;
		case MakerLCDSpriteFrames.eLCD_Robot_Hungry: return 2.17f;
		case MakerLCDSpriteFrames.eLCD_Robot_IAmARobot: return 2.67f;
		case MakerLCDSpriteFrames.eLCD_Robot_ILoveYou: return 2.5f;
		case MakerLCDSpriteFrames.eLCD_Robot_LetsPlay: return 2.5f;
		case MakerLCDSpriteFrames.eLCD_Robot_Levels: return 2.92f;
		// Robot_Loading_Anim, at 4.25, is the longest value in the Robot_ block. The unprefixed
		// LoadWheel is 2.92 and Robot_LoadWheel is 2.67.
		case MakerLCDSpriteFrames.eLCD_Robot_Loading_Anim: return 4.25f;
		case MakerLCDSpriteFrames.eLCD_Robot_LoadWheel: return 2.67f;
		case MakerLCDSpriteFrames.eLCD_Robot_Love: return 2f;
		case MakerLCDSpriteFrames.eLCD_Robot_MusicNotes: return 2.5f;
		case MakerLCDSpriteFrames.eLCD_Robot_MyFriend: return 2.42f;
		case MakerLCDSpriteFrames.eLCD_Robot_Nauseous: return 2.33f;
		case MakerLCDSpriteFrames.eLCD_Robot_No: return 1.83f;
		case MakerLCDSpriteFrames.eLCD_Robot_NoEars: return 2.0f;
		case MakerLCDSpriteFrames.eLCD_Robot_Nom: return 2.5f;
		case MakerLCDSpriteFrames.eLCD_Robot_Nose: return 2.5f;
		case MakerLCDSpriteFrames.eLCD_Robot_NoTail: return 2.0f;
		case MakerLCDSpriteFrames.eLCD_Robot_Ouch: return 2.0f;
		case MakerLCDSpriteFrames.eLCD_Robot_Overload: return 2.33f;
		case MakerLCDSpriteFrames.eLCD_Robot_Overloading: return 2.5f;
		case MakerLCDSpriteFrames.eLCD_Robot_PetMe: return 2.17f;
		case MakerLCDSpriteFrames.eLCD_Robot_Phew: return 2.0f;
		case MakerLCDSpriteFrames.eLCD_Robot_PlayTime: return 2.5f;
		case MakerLCDSpriteFrames.eLCD_Robot_Processing: return 2.75f;
		case MakerLCDSpriteFrames.eLCD_Robot_QuestionMark: return 2.5f;
		case MakerLCDSpriteFrames.eLCD_Robot_Radar: return 2.0f;
		case MakerLCDSpriteFrames.eLCD_Robot_Ready: return 2.08f;
		case MakerLCDSpriteFrames.eLCD_Robot_Sad: return 1.92f;
		case MakerLCDSpriteFrames.eLCD_Robot_SadEmoji: return 3.17f;
		case MakerLCDSpriteFrames.eLCD_Robot_Scanning: return 2.58f;
		case MakerLCDSpriteFrames.eLCD_Robot_Scrambled: return 2.5f;
		case MakerLCDSpriteFrames.eLCD_Robot_ScreenSaver: return 2.33f;
		case MakerLCDSpriteFrames.eLCD_Robot_Searching: return 2.42f;
		case MakerLCDSpriteFrames.eLCD_Robot_Siren: return 2.67f;
		case MakerLCDSpriteFrames.eLCD_Robot_SleepingZ: return 2.0f;
		case MakerLCDSpriteFrames.eLCD_Robot_Sleepy: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_Robot_Sniffing: return 2.33f;
		case MakerLCDSpriteFrames.eLCD_Robot_SoSad: return 2.42f;
		case MakerLCDSpriteFrames.eLCD_Robot_Stars: return 2.67f;
		case MakerLCDSpriteFrames.eLCD_Robot_Surprised: return 2.42f;
		// The Robot_ tail values, 3.42 attached and 3.5 detached, differ from the unprefixed tail
		// entries, which are 3.5 and 3.75. Unlike the ear values, the tail values are not shared
		// between the two sets.
		case MakerLCDSpriteFrames.eLCD_Robot_Tail_Attached: return 3.42f;
		case MakerLCDSpriteFrames.eLCD_Robot_Tail_Detached: return 3.5f;
		case MakerLCDSpriteFrames.eLCD_Robot_TheMatrix: return 3.5f;
		case MakerLCDSpriteFrames.eLCD_Robot_Thinking: return 2.33f;
		// The four Robot_Tut_ entries are listed separately from the unprefixed Tut_Complete near
		// the end of the switch, which at 4.92 is the longest value outside the Bored entries.
		case MakerLCDSpriteFrames.eLCD_Robot_Tut_Ear1: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_Robot_Tut_Ear2: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_Robot_Tut_Face: return 1.92f;
		case MakerLCDSpriteFrames.eLCD_Robot_Tut_Tail: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_Robot_Uhoh: return 2.08f;
		case MakerLCDSpriteFrames.eLCD_Robot_VideoGame1: return 2f;
		case MakerLCDSpriteFrames.eLCD_Robot_VideoGame2: return 2.33f;
		case MakerLCDSpriteFrames.eLCD_Robot_Waiting: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_Robot_Wakeup: return 2.42f;
		case MakerLCDSpriteFrames.eLCD_Robot_Walking: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_Robot_WalkMe: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_Robot_WaveForm: return 2.08f;
		case MakerLCDSpriteFrames.eLCD_Robot_WhatsThat: return 2.67f;
		case MakerLCDSpriteFrames.eLCD_Robot_WhatsUp: return 2.5f;
		case MakerLCDSpriteFrames.eLCD_Robot_Whining: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_Robot_Why: return 2.08f;
		case MakerLCDSpriteFrames.eLCD_Robot_WideEyed: return 1.92f;
		// SadEmoji is 4.33 here, against 3.17 for Robot_SadEmoji, so the unprefixed and Robot_
		// emoji entries are timed differently.
		case MakerLCDSpriteFrames.eLCD_SadEmoji: return 4.33f;
		case MakerLCDSpriteFrames.eLCD_SleepingZ_Eyes: return 2.5f;
		// The SmallDog_ block repeats the BigDog_ suffix list. Its three ExcitedLevel values rise
		// with the level (2.42, 3.5, 4.08), so a higher level holds the sequence longer.
		case MakerLCDSpriteFrames.eLCD_SmallDog_AffectionateEyes: return 2.5f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Angry: return 3.08f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Annoyed: return 2.17f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_BarkLevel1: return 1.33f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_BarkLevel2: return 1.58f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_BarkLevel3: return 1.92f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_BigHowl: return 1.67f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Blink: return 0.75f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Bored: return 6.92f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Comfy: return 2.33f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Confused: return 2.17f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Content: return 2.42f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Crossed: return 2f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Cute: return 3.33f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_DropLeft: return 2.83f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_DropRight: return 2.83f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Eating: return 2.42f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_ExcitedLevel1: return 2.42f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_ExcitedLevel2: return 3.5f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_ExcitedLevel3: return 4.08f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_EyesClosed: return 2.58f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Happy1: return 2.17f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Happy2: return 2.0f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Howl: return 1.58f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Licking: return 1.5f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_LookAround: return 1.92f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_LookDown: return 2.75f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_LookLeft: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_LookRight: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_LookUp: return 2.75f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Nauseous: return 2.92f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Neutral: return 4.17f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Ouch: return 1.5f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_RollEyes: return 1.75f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Rolling: return 2.33f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Sad: return 2.17f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Scared: return 3.25f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Shaking: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Sleepy: return 3.67f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Sneeze: return 1.5f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Sniff: return 1.25f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Spin: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Squint: return 2.25f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Surprised: return 1.58f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Teary: return 2.83f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Uncomfortable: return 2.5f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_Wakeup: return 4.0f;
		case MakerLCDSpriteFrames.eLCD_SmallDog_WideEyed: return 2.42f;
		// These last unprefixed entries sit after the SmallDog_ block rather than next to the
		// other unprefixed names. When adding a case, the switch order has no effect on the
		// result, since each case returns directly.
		case MakerLCDSpriteFrames.eLCD_SpiralEyes: return 3.5f;
		case MakerLCDSpriteFrames.eLCD_Stars: return 2.0f;
		case MakerLCDSpriteFrames.eLCD_Tail_Attached: return 3.5f;
		case MakerLCDSpriteFrames.eLCD_Tail_Detached: return 3.75f;
		// Tut_Complete, at 4.92, is the last explicit case. Any enum member added later that is
		// not listed above falls through to the fallback below.
		case MakerLCDSpriteFrames.eLCD_Tut_Complete: return 4.92f;
		}

		// The fallback used for any animation with no case above, including members added to the
		// enum later and not listed here. Such animations still build and send a valid command
		// word but are given this fixed 1.0 duration.
		return 1.0f;
	}

	#endregion
}
