using UnityEngine;

// Keyframes are the components for a motor animation.  Each keyframe wants a specific motor to do
// a specific command at a specific time.  Most commands are for turning the motor on or off.
// Time is measured from the start of the animation.  For example, a clockwise full spin for both motors and
// then stop would look like this as a keyframe list:

// Time:      Motor:   Command:   Power:    Description:
// 0.0        Left     Run        1.0       
// 0.0        Right    Run       -1.0       Make both the left and right motors run (one clockwise
// 1.0        Left     Run        0.0	     the other counter clockwise) for 1.0 second.  After a 
// 1.0        Right    Run        0.0       total of 1.0 seconds, stop both the left and right motor.


public struct MakerCodingMotorsKeyFrame {

	public float time { get; private set; }
	public MakerMotor motor { get; private set; }
	public MakerMotorCommand command { get; private set; }
	public float power { get; private set; }
    
	/// <summary>
	/// Power is clamped to -1..1 here, so RunMotor's own clamp never changes a keyframe's power.
	/// Stop keyframes pass 0, and GetCommandsForKeyframes ignores power for them. Time is seconds
	/// from the start of the movement.
	/// </summary>
	public MakerCodingMotorsKeyFrame (float time, MakerMotor motor, MakerMotorCommand command, float power=0f)
	{
		this.time = time;
		this.motor = motor;
		this.command = command;
		this.power = Mathf.Clamp(power, -1f, 1f);
	}
}
