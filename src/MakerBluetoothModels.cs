/*
 * Declares only enums: those without explicit values number their members from zero in listed
 * order, while the slot, LED pattern and face plate enums pin their values.
 */
#region HARDWARE DEFINITIONS

public enum MakerConnectionEvents
{
    Connected,
    Disconnected
}

public enum MakerCodingMovement
{
    /// <summary>
    /// ForwardFull is 0 and Jolt is 16; inserting or reordering members shifts every later value.
    /// </summary>
    ForwardFull,
    ForwardHalf,
    Backward,
    TurnRight,
    TurnLeft,
    ZToTheRight,
    ZToTheLeft,
    Clockwise180,
    CounterClockwise180,
    Clockwise360,
    CounterClockwise360,
    Clockwise90,
    CounterClockwise90,
    ClockwisePatrol,
    CounterClockwisePatrol,
    OutAndBack,
    Jolt,
}

public enum MakerCodingAudioCategory
{
    /// <summary>
    /// Implicitly numbered from Affection = 0 through Yawns = 22.
    /// </summary>
    Affection, Babble, Confused, Content, CrazyLaugh, Eating, Excited, Growls, HappyBarks, HowlAlarm, Hungry,
    Lazy,
    Lick,
    MultipleHappyBarks,
    Music,
    WakingUp,
    Pant,
    Restless,
    Sneezes,
    Surprised,
    Uncomfortable,
    Whines,
    Yawns
}

public enum MakerCodingSequenceSlot
{
    /// <summary>
    /// Ten consecutive values, 0x3BF to 0x3C8; the bucket slot enum repeats them, so a cast between
    /// the two keeps the same gesture name.
    /// </summary>
    GestureV = 0x3BF,
    GestureSwipeRight = 0x3C0,
    GestureSwipeUp = 0x3C1,
    GestureZ = 0x3C2,
    GestureTriangle = 0x3C3,
    GestureSquare = 0x3C4,
    GestureCircle = 0x3C5,
    GestureLoop = 0x3C6,
    GestureS = 0x3C7,
    GestureW = 0x3C8
}

public enum MakerCodingBucketSlot
{
    GestureV = 0x3BF,
    GestureSwipeRight = 0x3C0,
    GestureSwipeUp = 0x3C1,
    GestureZ = 0x3C2,
    GestureTriangle = 0x3C3,
    GestureSquare = 0x3C4,
    GestureCircle = 0x3C5,
    GestureLoop = 0x3C6,
    GestureS = 0x3C7,
    GestureW = 0x3C8
}

public enum MakerCodingLEDPattern
{
    Off = 0,
    On = 1,
    Blink = 2,
    Pulse = 3
}

public enum MakerCodingDogType
{
    Small,
    Medium,
    Big,
    Robot
}

#region MASK

public enum MakerFacePlateRID
{
    /// <summary>
    /// Casting an unlisted byte to this enum still succeeds but yields an unnamed value, which
    /// falls to a switch's default branch.
    /// </summary>
    NO_MASK_DETECTED_OR_UNRECOGNIZED = 0x00,
    DOG = 0x08,
    DINO = 0x0F,
    RESERVED_A = 0x16,
    RESERVED_B = 0x1D,
    RESERVED_C = 0x2B,
    RESERVED_D = 0x32,
    RESERVED_E = 0x39,
    EXT = 0x40
}

#endregion

#region Web file transfer

public enum MakerFileTransferResponseStatus
{
    /// <summary>
    /// Numbered 0 to 6 in listed order.
    /// </summary>
    FileDoesNotExist,
    FileAlreadyexists,
    ReadyToReceiveData,
    DataBlockReceivedOK,
    DataBlockReceivedError,
    FileReceivedOK,
    FileReceivedError
}

#endregion

#endregion
