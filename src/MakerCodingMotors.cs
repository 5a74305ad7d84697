/*
 * Turns a named robot movement into a timed list of motor keyframes, and then into an array of
 * 16-bit motor command words. GetKeyframesForMovement builds the keyframes by advancing a running
 * clock. GetCommandsForKeyframes walks them in order and inserts a delay word wherever the time
 * moves forward. RunMotor, BrakeMotor and DelayMotors each pack a single word. The constructor
 * stores the movement, its keyframes and their total duration, and GetCommands rebuilds the words
 * from the stored movement. Every word-building method also appends a readable text form to
 * MakerSequenceQueue.debugCommandList, so each call to GetCommands or GetBlankCommands grows that
 * shared list.
 */
using System.Collections.Generic;
using UnityEngine;

// Convert from animation to motor commands


// Constuct a MakerCodingMotors class with a movement type.  Then query it by using GetCommands.  The
// GetCommands function will return an array of commands for the robot to perform that movement.  
public class MakerCodingMotors 
{
    public MakerCodingMovement movement { get; private set; }
    /// <summary>
    /// Filled once in the constructor. The list is ordered by time and always ends with the closing
    /// zero-power keyframe added by GetKeyframesForMovement.
    /// </summary>
    public List<MakerCodingMotorsKeyFrame> keyframes { get; private set; }
    /// <summary>
    /// Time of the last keyframe in seconds, e.g. 1.6 for Clockwise360 (four quarter spins of 0.4 s
    /// each).
    /// </summary>
    public float duration { get; private set; }

    // Bored about hardcoding times for movements, so we define a way how long it takes to spin and 
    // move forward, and we build the times out of this.
    private static float quaterSpinTime = 400f / 1000f;
    /// <summary>
    /// A 0.1 s pause that follows each brake in the patrol and Z movements. The 0.4 s quarter spin
    /// above is the unit that every spin length is built from.
    /// </summary>
    private static float zPauseTime = 100f / 1000f;

    public MakerCodingMotors(MakerCodingMovement movement)
    {
        this.movement = movement;
        // Keyframes must be assigned before duration, because GetDurationForKeyframes reads the
        // last element of this list.
        keyframes = GetKeyframesForMovement(movement);
        duration = GetDurationForKeyframes(keyframes);
    }
   
    // Get a list of commands to be used for the current movement we have
    public ushort[] GetCommands()
    {
        // Rebuilds the keyframes from movement through the static builder rather than reading the
        // keyframes property. The words therefore match the stored list only because both come
        // from the same code.
        return GetCommandsForMovement(movement);
    }

    // Gets blank commands.  Used to signal the end of a command list.
    public static ushort[] GetBlankCommands()
    {
        ushort[] commands = new ushort[1];
        MakerSequenceQueue.debugCommandList.Add("((int)MakerMotorCommand.MOTOR_STOP | (int)MakerHighLevelCommand.HL_STOP_M1 | (int)MakerHighLevelCommand.HL_STOP_M2)");
        // A single stop word with no delay in front of it, so it can be appended after the
        // commands of any movement.
        commands[0] = (ushort)AppToToyExtendedOpCodes.StopMotors; //High Level Stop (MHighLevelcommand.HL_STOP_M1 and HL_STOP_M2)
        return commands;
    }

    // For a movement type, we get the keyframes to make that movement
    public static List<MakerCodingMotorsKeyFrame> GetKeyframesForMovement(MakerCodingMovement movement)
    {
        List<MakerCodingMotorsKeyFrame> keyframes = new List<MakerCodingMotorsKeyFrame>();
        // Running clock in seconds. Each case adds its keyframes at the current time and then
        // advances the clock by the segment length, so keyframes come out in non-decreasing time
        // order. GetCommandsForKeyframes and GetDurationForKeyframes rely on that order.
        float time = 0f;

        switch (movement)
        {
            case MakerCodingMovement.Backward:
                // Straight movements use one keyframe for both motors and last 2 s. Backward uses
                // power -1 and ForwardHalf uses 0.5.
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_RUN, -1.0f));
                time += 2f;
                break;
            case MakerCodingMovement.ForwardFull:
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_RUN, 1.0f));
                time += 2f;
                break;
            case MakerCodingMovement.ForwardHalf:
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_RUN, 0.5f));
                time += 2f;
                break;
            case MakerCodingMovement.Clockwise360:
                // A spin drives the two motors in opposite directions at the same instant, here
                // left forward and right backward. The counterclockwise cases swap the two signs.
                // A full turn is 4 × 0.4 = 1.6 s, and the 180 and 90 degree cases take 0.8 s and
                // 0.4 s.
                keyframes.Add(new MakerCodingMotorsKeyFrame(
                    time, MakerMotor.Left, MakerMotorCommand.MOTOR_RUN, 1.0f));
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Right, MakerMotorCommand.MOTOR_RUN, -1.0f));
                time += quaterSpinTime * 4;
                break;
            case MakerCodingMovement.Clockwise180:
                keyframes.Add(new MakerCodingMotorsKeyFrame(
                    time, MakerMotor.Left, MakerMotorCommand.MOTOR_RUN, 1.0f));
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Right, MakerMotorCommand.MOTOR_RUN, -1.0f));
                time += quaterSpinTime * 2;
                break;
            case MakerCodingMovement.Clockwise90:
                keyframes.Add(new MakerCodingMotorsKeyFrame(
                    time, MakerMotor.Left, MakerMotorCommand.MOTOR_RUN, 1.0f));
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Right, MakerMotorCommand.MOTOR_RUN, -1.0f));
                time += quaterSpinTime;
                break;
            case MakerCodingMovement.CounterClockwise360:
                keyframes.Add(new MakerCodingMotorsKeyFrame(
                    time, MakerMotor.Left, MakerMotorCommand.MOTOR_RUN, -1.0f));
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Right, MakerMotorCommand.MOTOR_RUN, 1.0f));
                time += quaterSpinTime * 4;
                break;
            case MakerCodingMovement.CounterClockwise180:
                keyframes.Add(new MakerCodingMotorsKeyFrame(
                    time, MakerMotor.Left, MakerMotorCommand.MOTOR_RUN, -1.0f));
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Right, MakerMotorCommand.MOTOR_RUN, 1.0f));
                time += quaterSpinTime * 2;
                break;
            case MakerCodingMovement.CounterClockwise90:
                keyframes.Add(new MakerCodingMotorsKeyFrame(
                    time, MakerMotor.Left, MakerMotorCommand.MOTOR_RUN, -1.0f));
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Right, MakerMotorCommand.MOTOR_RUN, 1.0f));
                time += quaterSpinTime;
                break;
            case MakerCodingMovement.TurnLeft:
                // Both motors run forward at unequal power (left 0.4, right 1) for 5 × 0.4 = 2 s.
                // This gives an arc rather than a turn in place. TurnRight swaps the two powers.
                keyframes.Add(new MakerCodingMotorsKeyFrame(
                    time, MakerMotor.Left, MakerMotorCommand.MOTOR_RUN, 0.40f));
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Right, MakerMotorCommand.MOTOR_RUN, 1f));
                time += quaterSpinTime * 5f;
                break;
            case MakerCodingMovement.TurnRight:
                keyframes.Add(new MakerCodingMotorsKeyFrame(
                    time, MakerMotor.Left, MakerMotorCommand.MOTOR_RUN, 1f));
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Right, MakerMotorCommand.MOTOR_RUN, 0.40f));
                time += quaterSpinTime * 5f;
                break;
            case MakerCodingMovement.ClockwisePatrol:
                // Each of the four legs drives forward for 1.5 s, brakes, pauses 0.1 s, spins for
                // 2.2 quarter spins (0.88 s), brakes and pauses 0.1 s again. One leg takes 2.58 s,
                // so the patrol ends at 10.32 s. The counterclockwise patrol differs only in the
                // spin signs.
                for (int i=0; i<4; i++)
                {
                    keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_RUN, 1.0f));
                    time += 1.5f;
                    keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_STOP, 0.0f));
                    time += zPauseTime;
                    keyframes.Add(new MakerCodingMotorsKeyFrame(
                        time, MakerMotor.Left, MakerMotorCommand.MOTOR_RUN, 1.0f));
                    keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Right, MakerMotorCommand.MOTOR_RUN, -1.0f));
                    time += quaterSpinTime * 2.2f;
                    keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_STOP, 0.0f));
                    time += zPauseTime;
                }
                break;
            case MakerCodingMovement.CounterClockwisePatrol:
                for (int i=0; i<4; i++)
                {
                    keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_RUN, 1.0f));
                    time += 1.5f;
                    keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_STOP, 0.0f));
                    time += zPauseTime;
                    keyframes.Add(new MakerCodingMotorsKeyFrame(
                        time, MakerMotor.Left, MakerMotorCommand.MOTOR_RUN, -1.0f));
                    keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Right, MakerMotorCommand.MOTOR_RUN, 1.0f));
                    time += quaterSpinTime*2.2f;
                    keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_STOP, 0.0f));
                    time += zPauseTime;
                }
                break;
            case MakerCodingMovement.ZToTheLeft:
                // Alternates spins and forward runs, with a brake and 0.1 s pause between every
                // segment. The spins use the CounterClockwise signs for 0.6 s, then the Clockwise
                // signs for 1.0 s, then CounterClockwise for 1.0 s, and finally CounterClockwise
                // for 0.6 s. They are separated by forward runs of 1, 1.5 and 1 s, for a total of
                // 7.3 s.
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Left, MakerMotorCommand.MOTOR_RUN, -1.0f));
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Right, MakerMotorCommand.MOTOR_RUN, 1.0f));
                time += quaterSpinTime*1.5f;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_STOP, 0.0f));
                time += zPauseTime;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_RUN, 1.0f));
                time += 1f;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_STOP, 0.0f));
                time += zPauseTime;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Left, MakerMotorCommand.MOTOR_RUN, 1.0f));
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Right, MakerMotorCommand.MOTOR_RUN, -1.0f));
                time += quaterSpinTime*2.5f;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_STOP, 0.0f));
                time += zPauseTime;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_RUN, 1.0f));
                time += 1.5f;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_STOP, 0.0f));
                time += zPauseTime;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Left, MakerMotorCommand.MOTOR_RUN, -1.0f));
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Right, MakerMotorCommand.MOTOR_RUN, 1.0f));
                time += quaterSpinTime*2.5f;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_STOP, 0.0f));
                time += zPauseTime;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_RUN, 1.0f));
                time += 1f;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_STOP, 0.0f));
                time += zPauseTime;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Left, MakerMotorCommand.MOTOR_RUN, -1.0f));
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Right, MakerMotorCommand.MOTOR_RUN, 1.0f));
                time += quaterSpinTime*1.5f;
                break;
            case MakerCodingMovement.ZToTheRight:
                // Same timing as ZToTheLeft, 7.3 s in total, but every spin uses the opposite
                // signs.
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Left, MakerMotorCommand.MOTOR_RUN, 1.0f));
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Right, MakerMotorCommand.MOTOR_RUN, -1.0f));
                time += quaterSpinTime*1.5f;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_STOP, 0.0f));
                time += zPauseTime;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_RUN, 1.0f));
                time += 1f;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_STOP, 0.0f));
                time += zPauseTime;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Left, MakerMotorCommand.MOTOR_RUN, -1.0f));
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Right, MakerMotorCommand.MOTOR_RUN, 1.0f));
                time += quaterSpinTime*2.5f;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_STOP, 0.0f));
                time += zPauseTime;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_RUN, 1.0f));
                time += 1.5f;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_STOP, 0.0f));
                time += zPauseTime;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Left, MakerMotorCommand.MOTOR_RUN, 1.0f));
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Right, MakerMotorCommand.MOTOR_RUN, -1.0f));
                time += quaterSpinTime*2.5f;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_STOP, 0.0f));
                time += zPauseTime;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_RUN, 1.0f));
                time += 1f;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_STOP, 0.0f));
                time += zPauseTime;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Left, MakerMotorCommand.MOTOR_RUN, 1.0f));
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Right, MakerMotorCommand.MOTOR_RUN, -1.0f));
                time += quaterSpinTime*1.5f;
                break;
            case MakerCodingMovement.OutAndBack:
                // Drives forward 4 s, spins with the CounterClockwise signs for 0.8 s, then drives
                // forward another 4 s, ending at 8.8 s. No brake is placed between segments; each
                // new run keyframe simply replaces the motor power.
                keyframes.Add(new MakerCodingMotorsKeyFrame(
                    time, MakerMotor.Both, MakerMotorCommand.MOTOR_RUN, 1f));
                time += 4;
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Left, MakerMotorCommand.MOTOR_RUN,
                    -1.0f));
                keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Right, MakerMotorCommand.MOTOR_RUN,
                    1.0f));
                time += quaterSpinTime * 2f;
                keyframes.Add(new MakerCodingMotorsKeyFrame(
                    time, MakerMotor.Both, MakerMotorCommand.MOTOR_RUN, 1f));
                time += 4f;
                break;
            case MakerCodingMovement.Jolt:
                // Forward for 0.2 s and backward for 0.7 s, then three quick swings of 0.2 s each
                // way. The total is 0.9 + 3 × 0.4 = 2.1 s.
                keyframes.Add(new MakerCodingMotorsKeyFrame(
                time, MakerMotor.Both, MakerMotorCommand.MOTOR_RUN, 1f));
                time += 0.2f;
                keyframes.Add(new MakerCodingMotorsKeyFrame(
                    time, MakerMotor.Both, MakerMotorCommand.MOTOR_RUN, -1f));
                time += 0.7f;
                for(int i = 0; i < 3; i++)
                {
                    keyframes.Add(new MakerCodingMotorsKeyFrame(
                    time, MakerMotor.Left, MakerMotorCommand.MOTOR_RUN, -1f));
                    keyframes.Add(new MakerCodingMotorsKeyFrame(
                    time, MakerMotor.Right, MakerMotorCommand.MOTOR_RUN, 1f));
                    time += 0.2f;
                    keyframes.Add(new MakerCodingMotorsKeyFrame(
                    time, MakerMotor.Left, MakerMotorCommand.MOTOR_RUN, 1f));
                    keyframes.Add(new MakerCodingMotorsKeyFrame(
                    time, MakerMotor.Right, MakerMotorCommand.MOTOR_RUN, -1f));
                    time += 0.2f;
                }
                break;
            // An unhandled movement adds no motion keyframes. The list then holds only the closing
            // keyframe at time 0, and the duration is 0.
            default:
                break;
        }

        // The closing keyframe sets both motors to zero power at the accumulated time. It keeps
        // every returned list non-empty and makes its time the duration of the movement.
        keyframes.Add(new MakerCodingMotorsKeyFrame(time, MakerMotor.Both, MakerMotorCommand.MOTOR_RUN, 0.0f));

        return keyframes;
    }

    // Get the duration in time of the last keyframe
    public static float GetDurationForKeyframes(List<MakerCodingMotorsKeyFrame> keyframes)
    {
        // Reads the last element, so the list must be non-empty and sorted by time. An empty list
        // makes the List indexer throw ArgumentOutOfRangeException.
        return keyframes[keyframes.Count - 1].time;
    }

    // Convert the list of keyframes to a list of motor commands
    public static ushort[] GetCommandsForKeyframes(List<MakerCodingMotorsKeyFrame> keyframes)
    {
        List<ushort> commands = new List<ushort>();
        // Starts at 0 so that a first keyframe at time 0 gets no leading delay.
        float lastTime = 0f;
        float deltaTime;
        foreach (MakerCodingMotorsKeyFrame keyframe in keyframes)
        {
            // Keyframes that share a time are emitted back to back, and a delay word is added only
            // when the time strictly increases. For Clockwise90, the keyframes (0, Left, 1), (0,
            // Right, -1), (0.4, Both, 0) produce RunMotor Left, RunMotor Right, DelayMotors(0.4) =
            // 0x1190, and RunMotor Both 0 = 0x7C00.
            if (keyframe.time > lastTime)
            {
                deltaTime = keyframe.time - lastTime;
                commands.Add(DelayMotors(deltaTime));
            }
        
            // A command other than MOTOR_RUN or MOTOR_STOP adds no word, though any delay for its
            // time has already been added.
            switch (keyframe.command)
            {
                case MakerMotorCommand.MOTOR_RUN:
                    commands.Add(RunMotor(keyframe.motor, keyframe.power));
                    break;
                case MakerMotorCommand.MOTOR_STOP:
                    commands.Add(BrakeMotor(keyframe.motor));
                    break;
            }
            // Each delay is measured from the previous keyframe, not from the start, because
            // lastTime moves on every iteration.
            lastTime = keyframe.time;
        }
        return commands.ToArray();
    }

    // Returns a list of commands for the current movement
    public static ushort[] GetCommandsForMovement(MakerCodingMovement movement)
    {
        // Each call builds a fresh keyframe list, and the word builders append debug text as a
        // side effect.
        List<MakerCodingMotorsKeyFrame> keyframes = GetKeyframesForMovement(movement);
        return GetCommandsForKeyframes(keyframes);
    }

    // Create a valid motor command to run the given motor at a specific power level.
    // Power level should be -1.0 (full backwards) to 1.0 (full forwards)
    public static ushort RunMotor(MakerMotor motor, float power)
    {
        power = Mathf.Clamp(power, -1f, 1f);
        // The clamp above limits power to -1..1, so the scaled value lies in -255..255. For
        // example, 0.4 gives 102 and -1 gives -255.
        int power8 = Mathf.RoundToInt(power * 255);
        if (power8 < -255) power8 = -255;
        if (power8 > 255) power8 = 255;

        switch (motor)
        {
            case MakerMotor.Left:
                MakerSequenceQueue.debugCommandList.Add(
                    "((int)MakerMotorCommand.MOTOR_RUN | (int)MakerMotorCommand.MOTOR_M1 | ((int)MakerMotorCommand.MOTOR_PWM_DUTY_MASK & " + power8 + "))");
                // The low nine bits hold the signed power in two's complement form. For example,
                // 1.0 gives 255 = 0xFF and the word 0x74FF, while -1.0 gives -255, which masks to
                // 0x101 and the word 0x7501. The base value selects the motor: 0x7400 for left,
                // 0x7800 for right, and 0x7C00 for both, which is the bitwise OR of the two.
                return (ushort)(0x7400 | (511 & power8));
            case MakerMotor.Right:
                MakerSequenceQueue.debugCommandList.Add(
                    "((int)MakerMotorCommand.MOTOR_RUN | (int)MakerMotorCommand.MOTOR_M2 | ((int)MakerMotorCommand.MOTOR_PWM_DUTY_MASK & " + power8 + "))");
                return (ushort)(0x7800 | (511 & power8));
            case MakerMotor.Both:
            // Both, and any other enum value, drive the two motors together.
            default:
                MakerSequenceQueue.debugCommandList.Add(
                    "((int)MakerMotorCommand.MOTOR_RUN | (int)MakerMotorCommand.MOTOR_M1 | (int)MakerMotorCommand.MOTOR_M2 | ((int)MakerMotorCommand.MOTOR_PWM_DUTY_MASK & " + power8 + "))");
                return (ushort)(0x7c00 | (511 & power8));
        }
    }

    // Create a valid motor command to brake one or both motors
    public static ushort BrakeMotor(MakerMotor motor)
    {
        switch (motor)
        {
            case MakerMotor.Left:
                MakerSequenceQueue.debugCommandList.Add("((int)MakerMotorCommand.MOTOR_STOP | (int)MakerHighLevelCommand.HL_STOP_M1)");
                // The brake words are 0x5020 for left and 0x5040 for right. The both-motors word
                // 0x5060 is their bitwise OR.
                return 0x5020; //High Level Stop (MakerhighLevelCommand.HL_STOP_M1)
            case MakerMotor.Right:
                MakerSequenceQueue.debugCommandList.Add("((int)MakerMotorCommand.MOTOR_STOP | (int)MakerHighLevelCommand.HL_STOP_M2)"); 
                return 0x5040; //High Level Stop (Markerhighlevelcommand.HL_STOP_M2)
            case MakerMotor.Both:
            // Both, and any unknown value, brake the two motors together.
            default:
                MakerSequenceQueue.debugCommandList.Add("((int)MakerMotorCommand.MOTOR_STOP | (int)MakerHighLevelCommand.HL_STOP_M1 | (int)MakerHighLevelCommand.HL_STOP_M2)");
                return 0x5060; //High Level Stop (Markerhighlevelcommand.HL_STOP_M1 and HL_STOP_M2)
        }
    }

    // Create a valid motor command to delay for a given number of seconds
    // Clamps the value between times we can encode into 14 bit.
    public static ushort DelayMotors(float seconds)
    {
        // Below 4 s the delay is stored in milliseconds after the 0x1000 marker. The value is at
        // most 4000, which is less than 0x1000, so it never overlaps the marker bit. Negative
        // input clamps to 0, giving the word 0x1000, and 1.5 s gives 1500 and the word 0x15DC.
        if (seconds < 4f)
        {
            seconds = Mathf.Clamp(seconds, 0f, 4f);
            int milliseconds = Mathf.RoundToInt(seconds * 1000f);
            MakerSequenceQueue.debugCommandList.Add("((int)MakerMotorCommand.MOTOR_DELAY | " + milliseconds);
            return (ushort)(0x1000 | milliseconds);
        }
        else
        {
            // From 4 s upward the delay is stored in tenths of a second after the 0x2000 marker,
            // capped at 400 s (4000 tenths). For example, 4 s gives 40 and the word 0x2028.
            // Because of rounding, 4.04 s also gives 40, so long delays keep only 0.1 s
            // resolution.
            seconds = Mathf.Clamp(seconds, 0f, 400f);
            int tenth_seconds = Mathf.RoundToInt(seconds * 10f);
            MakerSequenceQueue.debugCommandList.Add("((int)MakerMotorCommand.MOTOR_LONG_DELAY | " + tenth_seconds);
            return (ushort)(0x2000 | tenth_seconds);
        }
    }
}
