// Op codes and codes of the app <-> toy protocol. A request whose answer has a ToyToAppOpCodes value
// shares that value; the others are distinct and collide with neither set.
public enum AppToToyOpCodes
{
	SetLED = 0x01,
	PlayAudioSequence = 0x02,
	PlayLCD = 0x03,
	SetDefaultLCD = 0x04,
	PlayResponseBucket = 0x05,
	PlaySequence = 0x06,
	StopSequence = 0x07,
	SetToyVolume = 0x08,
	GetFacePlateRID = 0x09,
	EnqueueSequenceCommand = 0x11,
	StopSequenceQueuePlayback = 0x12,
	CheckSequenceQueueFreeSpace = 0x13,
	EnableAccelerometerReporting = 0x14,
	RequestInputSate = 0x20,
	RequestLVDValue = 0x21,
	CheckToyVolume = 0x22,
	SetPassword = 0x30,
	SecurityChallengeResponse = 0x31,
	TriggerFirstTimePairing = 0x32,
	UnpairAllDevices = 0x33,
	AppModeSignal = 0x50,
	FileTransferStatus = 0x54,
	RequestLanguage = 0x70,
	RequestActiveSlotsByType = 0x80,
	RequestSlotChecksumByType = 0x81,
	ResetAllSlots = 0x82,
	FileTransferRequest = 0x83,
	SetPersonality = 0x90,
	GetCurrentPersonality = 0x91,
	FileTransferData = 0xC0
}

// Sequence command words sent through the sequence queue (9-bit power in the low bits of the motor words).
public enum AppToToyExtendedOpCodes : ushort
{
	SetLeftMotorPower = 0x7400,
	SetRightMotorPower = 0x7800,
	StopMotors = 0x5060
}

public enum AppModeSignal : byte
{
	RCAppModeKeepAlive = 0x01,
	EnterLowPowerSleepMode = 0x02,
	EndAppMode = 0x03
}

public enum PasswordStatusCode : byte
{
	PasswordAssignedOrMatched = 0x00,
	PasswordMismatch = 0x01,
	NA = 0x02
}

public enum MakerAdapterEvents
{
	PoweredOn,
	PoweredOff,
	Resetting,
	Unauthorized,
	Unsupported,
	Unknown
}

public enum MakerLogLevel
{
	Verbose,
	Debug,
	Warning,
	Error
}

public enum MakerPacketType : byte
{
	GetActiveSlotsByType = 0x80,
	GetSlotChecksumByType = 0x81,
	File = 0x83
}

public enum MakerFilePacketType : byte
{
	Request = 0x01
}

public enum MakerMicEventCode
{
}

public enum MakerPersonality
{
	DOG_SMALL,
	DOG_MEDIUM,
	DOG_BIG,
	ROBOT,
	CUSTOM_1,
	CUSTOM_2,
	CUSTOM_3
}

public enum MakerHLSequence
{
}

public enum MakerMotor
{
	Left,
	Right,
	Both
}

public enum MakerMotorCommand
{
	MOTOR_STOP = 0x5000,
	MOTOR_RUN = 0x7000
}

// High-level sequence words: the wait word takes the MakerSequenceWaitCommand bits of what it waits for.
public enum MakerHighLevelCommand
{
	WAIT_FINISH_AUDIO_PLAYLIST = 0x10,
	WAIT_FINISH_SCREEN_ANIMATION = 0x80,
	HL_WAIT_FINISH = 0x6000
}
