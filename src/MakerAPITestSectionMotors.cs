/*
 * Drives the toy's left and right motors from two sliders. The Start button sets shouldSetPower,
 * after which Update sends both slider values at most once per updateInterval. Stop clears the
 * flag and calls StopMotors, and disabling the section does the same. AdjustUI keeps the controls
 * consistent with the flag: the sliders, Zero and Stop are usable only while power is being sent,
 * and Start only while it is not.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakerAPITestSectionMotors : MakerAPITestSection {

    // Inspector

    public Transform leftRow;
    public Transform rightRow;

    public Button startButton;
    public Button zeroButton;
    public Button stopButton;

    // State

    Slider leftSlider;
    Slider rightSlider;

    Text leftSliderValue;
    Text rightSliderValue;

    float timeSinceUpdate;
    /// <summary>
    /// Start runs after OnEnable and raises this to 1 s when running in the macOS editor.
    /// </summary>
    float updateInterval = 0.05f; // 50ms = 20Hz

    /// <summary>
    /// Gates sending in Update; it is reset to false on each OnEnable, so re-enabling never resumes
    /// sending by itself.
    /// </summary>
    bool shouldSetPower;

    // Lifecycle

    void Start() {

        if (Application.platform == RuntimePlatform.OSXEditor) { // NOTE: For some reason the Browser Plugin fails to properly send the SetMotor command if it's sent within the Update() method...
            updateInterval = 1f; // NOTE: TEMP: Send the command once per second in the mac editor
        }
    }

    protected override void OnEnable() { // Overridden from MonoBehaviour

        base.OnEnable();

        // Setup

        leftSlider = leftRow.GetComponentInChildren<Slider>();
        rightSlider = rightRow.GetComponentInChildren<Slider>();

        leftSliderValue = leftRow.Find("Value").GetComponentInChildren<Text>();
        rightSliderValue = rightRow.Find("Value").GetComponentInChildren<Text>();

        leftSlider.onValueChanged.AddListener(HandleSliderChanged);
        rightSlider.onValueChanged.AddListener(HandleSliderChanged);

        startButton.onClick.AddListener(HandleStartButton);
        zeroButton.onClick.AddListener(HandleZeroButton);
        stopButton.onClick.AddListener(HandleStopButton);

        // Update state

        shouldSetPower = false;

        api.toyInput.OnInputPressed += HandleInputPressed;
        api.toyInput.OnInputReleased += HandleInputReleased;

        // Update UI

        AdjustUI();
    }

    protected override void OnDisable() { // Overridden from MonoBehaviour

        base.OnDisable();

        // Clean-up

        leftSlider.onValueChanged.RemoveAllListeners();
        rightSlider.onValueChanged.RemoveAllListeners();
        startButton.onClick.RemoveAllListeners();
        zeroButton.onClick.RemoveAllListeners();
        stopButton.onClick.RemoveAllListeners();

        api.toyInput.OnInputPressed -= HandleInputPressed;
        api.toyInput.OnInputReleased -= HandleInputReleased;

        api.StopMotors();
    }

    void Update() {

        // Send power commands

        if (timeSinceUpdate > updateInterval) {
            if (shouldSetPower) {
                api.SetMotorsPower(leftSlider.value, rightSlider.value);
            }
            timeSinceUpdate = 0f;
        } else {
            timeSinceUpdate += Time.deltaTime;
        }
    }

    // Event handlers

    void HandleSliderChanged(float value) {

        // Update UI

        AdjustUI();
    }

    void AdjustUI() {
        // Shows two decimals, so 0.5 appears as "0.50".
        leftSliderValue.text = leftSlider.value.ToString("F2");
        rightSliderValue.text = rightSlider.value.ToString("F2");

        startButton.interactable = !shouldSetPower;

        leftSlider.interactable = shouldSetPower;
        rightSlider.interactable = shouldSetPower;
        zeroButton.interactable = shouldSetPower;
        stopButton.interactable = shouldSetPower;
    }

    void HandleStartButton() {
        shouldSetPower = true;
        AdjustUI();
    }

    void HandleZeroButton() {
        // Setting the sliders fires HandleSliderChanged, and the next send in Update then powers
        // both motors at 0.
        leftSlider.value = 0f;
        rightSlider.value = 0f;

        shouldSetPower = true;
        AdjustUI();
    }

    void HandleStopButton() {
        // Clearing the flag first keeps Update from sending the slider values again after
        // StopMotors.
        shouldSetPower = false;
        AdjustUI();

        api.StopMotors();
    }

    void HandleInputPressed(MakerToyInputCode inputCode) {
    }

    void HandleInputReleased(MakerToyInputCode inputCode) {
    }
}
