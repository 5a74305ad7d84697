/*
 * Lets buttons switch accelerometer reporting on the toy on or off and prints each reported
 * reading. Listeners and the event subscription are attached on enable and removed on disable,
 * where reporting is also switched off.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakerAPITestSectionAccelerometer : MakerAPITestSection
{
    public Button onButton;
    public Button offButton;
    public Text readout;

    protected override void OnEnable()
    {
        base.OnEnable();

        onButton.onClick.AddListener(HandleOnButton);
        offButton.onClick.AddListener(HandleOffButton);
        
        api.toyInput.OnAccelerometerUpdate += HandleAccelerometerUpdate;
        readout.text = string.Empty;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        onButton.onClick.RemoveAllListeners();
        offButton.onClick.RemoveAllListeners();
        api.toyInput.OnAccelerometerUpdate -= HandleAccelerometerUpdate;
        // Reporting is turned off here so it does not keep running while the panel is hidden.
        api.toyInput.SetAccelerometerReporting(false);
    }
    
    private void HandleOnButton()
    {
        api.toyInput.SetAccelerometerReporting(true);
    }
    
    private void HandleOffButton()
    {
        api.toyInput.SetAccelerometerReporting(false);
    }
    
    private void HandleAccelerometerUpdate(Vector3 accel)
    {
        // Builds x, blank line, y, blank line, z; e.g. (1, 0, -9.8) shows "x: 1", "y: 0", "z:
        // -9.8" on separate lines.
        string value = string.Empty;
        value += "x: " + accel.x + "\n\n";
        value += "y: " + accel.y + "\n\n";
        value += "z: " + accel.z;
        readout.text = value;
    } 
}
