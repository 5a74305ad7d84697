/*
 * Mirrors the toy's input state in a grid of generated buttons and flashes two panels when
 * microphone or interaction events arrive. OnEnable subscribes the accelerometer buttons and the
 * toy input events. OnDisable removes them and also turns accelerometer reporting off. Start
 * builds one button per input code, and the press and release handlers flip that button's
 * interactable flag, so a pressed input shows as enabled. Update fades both panels back toward the
 * first mic colour every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakerAPITestSectionInputs : MakerAPITestSection {

    // Inspector

    public Button accelOnButton;
    public Button accelOffButton;
    public Image micEventPanel;
    /// <summary>
    /// Index 0 is the resting colour both panels fade back to, and index n+1 is the flash colour
    /// for mic event code n.
    /// </summary>
    public Color[] micEventColors;
    public Image interactionEventPanel;
    public Button buttonPrefab;

    // State

    Button[] buttons;

    // Lifecycle

    protected override void OnEnable() { // Overridden from MonoBehaviour

        base.OnEnable();

        // Setup

        accelOnButton.onClick.AddListener(HandleAccelOnButton);
        accelOffButton.onClick.AddListener(HandleAccelOffButton);
        api.toyInput.OnMicEvent += HandleMicEvent;
        api.toyInput.OnInputPressed += HandleInputPressed;
        api.toyInput.OnInputReleased += HandleInputReleased;
        api.toyInput.OnInteraction += HandleInteraction;
	}

    protected override void OnDisable() { // Overridden from MonoBehaviour

        base.OnDisable();

        // Clean-up

        accelOnButton.onClick.RemoveAllListeners();
        accelOffButton.onClick.RemoveAllListeners();
        api.toyInput.OnMicEvent -= HandleMicEvent;
        api.toyInput.OnInputPressed -= HandleInputPressed;
        api.toyInput.OnInputReleased -= HandleInputReleased;
        api.toyInput.OnInteraction -= HandleInteraction;

        api.toyInput.SetAccelerometerReporting(false);
    }

	/// <summary>
	/// Unity calls OnEnable before Start, so toy events can arrive while buttons is still null,
	/// which is why the handlers check for it.
	/// </summary>
	private void Start() {

        // Create a button per input code

        int numCodes = System.Enum.GetValues(typeof(MakerToyInputCode)).Length;

        buttons = new Button[numCodes];
        for (int i = 0; i < numCodes; i++) {

            // Casting the loop index assumes the enum values run from 0 to count-1, so buttons[i]
            // lines up with the code the handlers cast back to int.
            var code = (MakerToyInputCode) i;

            var button = GameObject.Instantiate(buttonPrefab, transform);
            button.transform.localScale = Vector3.one;
            button.gameObject.name = code.ToString();
            button.GetComponentInChildren<Text>().text = code.ToString();
            buttons[i] = button;

            // Interactable serves as the pressed indicator, seeded here from the toy's current
            // state.
            button.interactable = api.toyInput.InputIsPressed(code);
        }
    }

    private void Update() {

        // Update UI

        micEventPanel.color = Color.Lerp(micEventPanel.color, micEventColors[0], Time.deltaTime);
        interactionEventPanel.color = Color.Lerp(interactionEventPanel.color, micEventColors[0], Time.deltaTime);
	}

    void UpdateInputs() {
        if (buttons == null) {
            return;
        }

        // Update button states based on which inputs are currently pressed

        int numCodes = System.Enum.GetValues(typeof(MakerToyInputCode)).Length;

        for (int i = 0; i < numCodes; i++) {

            var code = (MakerToyInputCode) i;
            var button = buttons[i];

            button.interactable = api.toyInput.InputIsPressed(code);
        }
    }

    // Event handlers

    void HandleInputPressed(MakerToyInputCode inputCode) {
        if (buttons == null) {
            return;
        }

        buttons[(int) inputCode].interactable = true;
    }

    void HandleInputReleased(MakerToyInputCode inputCode) {
        if (buttons == null) {
            return;
        }

        buttons[(int) inputCode].interactable = false;
    }

    void HandleAccelOnButton() {
        api.toyInput.SetAccelerometerReporting(true);
    }

    void HandleAccelOffButton() {
        api.toyInput.SetAccelerometerReporting(false);
    }

    void HandleMicEvent(MakerMicEventCode eventCode) {
        Debug.LogWarning(eventCode.ToString());

        // Update UI
        if ((int)eventCode + 1 < micEventColors.Length) {
            micEventPanel.color = micEventColors[(int) eventCode + 1];
        }
    }

    void HandleInteraction(MakerToyInteraction interaction) {
        Debug.Log("HandleInteraction: " + interaction.ToString());

        // Update UI
        interactionEventPanel.GetComponentInChildren<Text>().text = "Interaction: " + interaction.ToString();
        // Magenta is a flash that Update then fades back toward micEventColors[0].
        interactionEventPanel.color = Color.magenta;
    }
}
