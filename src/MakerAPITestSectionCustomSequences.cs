/*
 * Builds fixed toy routines on each enable and plays one of them when a button is pressed.
 * SetupSequence fills three steps, each combining a faceplate image, a sound phrase, a movement
 * and a light pattern, plus a light-only step, and wraps them into two sequences. HandleButton
 * picks by the pressed button's GameObject name, turns the chosen step or sequence into a ushort
 * command array and hands it to api.sequenceQueue.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakerAPITestSectionCustomSequences : MakerAPITestSection
{
    public Button[] buttons;
    
    private MakerCodingStep step1;
    private MakerCodingStep step2;
    private MakerCodingStep step3;
    private MakerCodingSequence sequence;
    
    private MakerCodingStep longStep;
    private MakerCodingSequence longSequence;

    protected override void OnEnable()
    {
        base.OnEnable();
        
        foreach (var button in buttons)
        {
            // Copying into a local gives each lambda its own button, so each listener reports the
            // button it was added to.
            Button clickedButton = button;
            button.onClick.AddListener(() => HandleButton(clickedButton));
        }
        
        // Rebuilt on every enable, replacing the previous step and sequence objects.
        SetupSequence();
    }
    
    protected override void OnDisable()
    {
        base.OnDisable();
        
        foreach (var button in buttons)
        {
            button.onClick.RemoveAllListeners();
        }
    }
    
    private void SetupSequence()
    {
        // Example 1. A robot saying, "I am a robot", moving forward at full speed and pulsing red.
        
        step1 = new MakerCodingStep();
        step1.lcd = new MakerCodingLCD(MakerLCDSpriteFrames.eLCD_Robot_IAmARobot);
        step1.audio = new MakerCodingAudio(MakerAudioPhrase.eP4_254_Babble_Robot3);
        step1.motors = new MakerCodingMotors(MakerCodingMovement.ForwardFull);
        step1.led = new MakerCodingLED(MakerCodingLEDPattern.Pulse, Color.red, 0.5f, 1);
        
        // Example 2.  A big dog sneezing, moving backwards, blinking green, and showing the sneeze on the faceplate.  
        step2 = new MakerCodingStep();
        step2.lcd = new MakerCodingLCD(MakerLCDSpriteFrames.eLCD_BigDog_Sneeze);
        step2.audio = new MakerCodingAudio(MakerAudioPhrase.eP3_132_Sneeze_Big3);
        step2.motors = new MakerCodingMotors(MakerCodingMovement.Backward);
        step2.led = new MakerCodingLED(MakerCodingLEDPattern.Blink, Color.green, 0.5f, 2);
        
        // Example 3.  A small dog howling, moving out and back, pulsing blue, and showing a big howl on the faceplate.
        step3 = new MakerCodingStep();
        step3.lcd = new MakerCodingLCD(MakerLCDSpriteFrames.eLCD_SmallDog_BigHowl);
        step3.audio = new MakerCodingAudio(MakerAudioPhrase.eP1_218_Howl_Small2);
        step3.motors = new MakerCodingMotors(MakerCodingMovement.OutAndBack);
        step3.led = new MakerCodingLED(MakerCodingLEDPattern.Pulse, Color.blue, 0.5f, 1);
        
        
        // Steps are added in order, so "All" plays robot, then big dog, then small dog.
        sequence = new MakerCodingSequence();
        sequence.AddStep(step1);
        sequence.AddStep(step2);
        sequence.AddStep(step3);
        
        // Long step test.
        longStep = new MakerCodingStep();
        // Only the LED is set on longStep; lcd, audio and motors are left unassigned.
        longStep.led = new MakerCodingLED(MakerCodingLEDPattern.Pulse, Color.magenta, 2f, 10);
        
        longSequence = new MakerCodingSequence();
        longSequence.AddStep(longStep);
    }
    
    private void HandleButton(Button clickedButton)
    {
        ushort[] commands;
        
        switch (clickedButton.name)
        {
            case "LongTest":
                commands = longSequence.GetCommands();
                break;
            case "Step1":
                commands = step1.GetCommands();
                break;
            case "Step2":
                commands = step2.GetCommands();
                break;
            case "Step3":
                commands = step3.GetCommands();
                break;
            case "All":
            // Any name not listed, as well as "All", falls through to the three-step sequence, so
            // a button with another name plays the full sequence.
            default:
                commands = sequence.GetCommands();
                break;
        }
        
        // The queue is stopped and emptied first, so each press starts from an empty queue instead
        // of adding to earlier commands.
        api.sequenceQueue.StopAndClear();
        api.sequenceQueue.AddCommands(commands);
    }
}
