/*
 * Lets the user choose an LED colour, with three 0–255 sliders or preset colour buttons, and a
 * pattern, with named buttons, then sends both to the toy. OnEnable looks up the slider rows,
 * wires every control and sends black with the Off pattern; OnDisable unwires them and stops the
 * pattern. AdjustColor is the shared path that copies a colour into the bar, sliders and labels.
 * The colour and pattern handlers then call StartLEDPattern with the bar's colour. Moving a slider
 * only changes the on-screen colour, and the toy receives it with the next colour or pattern
 * click.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakerAPITestSectionLED : MakerAPITestSection {
    
    // Inspector

    public Image colorBar;

    public Transform redRow;
    public Transform greenRow;
    public Transform blueRow;

    public Transform colorButtonsGrid;
    public Button[] patternButtons;

    // State

    Slider redSlider;
    Slider greenSlider;
    Slider blueSlider;

    Text redSliderValue;
    Text greenSliderValue;
    Text blueSliderValue;

    Button[] colorButtons;

    float timeSinceUpdate;
    float updateInterval = 0.1f; // 100ms = 10Hz

    MakerCodingLEDPattern currentPattern;
    /// <summary>
    /// The pattern button shown as selected; AdjustColor disables it and enables all the others.
    /// </summary>
    Button currentPatternButton;

    // Lifecycle

    protected override void OnEnable() { // Overridden from MonoBehaviour

        base.OnEnable();

        // Setup

        redSlider = redRow.GetComponentInChildren<Slider>();
        greenSlider = greenRow.GetComponentInChildren<Slider>();
        blueSlider = blueRow.GetComponentInChildren<Slider>();

        // Each row needs a child named "Value" holding the label Text, since Transform.Find
        // returns null otherwise.
        redSliderValue = redRow.Find("Value").GetComponentInChildren<Text>();
        greenSliderValue = greenRow.Find("Value").GetComponentInChildren<Text>();
        blueSliderValue = blueRow.Find("Value").GetComponentInChildren<Text>();

        // Collected from the grid's children; HandleColorButton reads each button's Image colour
        // as its preset.
        colorButtons = colorButtonsGrid.GetComponentsInChildren<Button>();

        redSlider.onValueChanged.AddListener(HandleSliderChanged);
        greenSlider.onValueChanged.AddListener(HandleSliderChanged);
        blueSlider.onValueChanged.AddListener(HandleSliderChanged);

        foreach (var button in colorButtons) {
            var clickedButton = button; // NOTE: Create separate variable to prevent capturing the loop index
            button.onClick.AddListener(() => { HandleColorButton(clickedButton); });
        }

        foreach (var button in patternButtons) {
            var clickedButton = button; // NOTE: Create separate variable to prevent capturing the loop index
            button.onClick.AddListener(() => { HandlePatternButton(clickedButton); });

            // Button names double as pattern identifiers, both here and in HandlePatternButton.
            if (button.name == "Off") {
                currentPatternButton = button;
                currentPattern = MakerCodingLEDPattern.Off;
            }
        }

        // Update state

        AdjustColor(Color.black);

        // The initial send uses currentPattern, set back to Off with its button above.
        api.StartLEDPattern(colorBar.color, currentPattern, 1f);
    }

    protected override void OnDisable() { // Overridden from MonoBehaviour

        base.OnDisable();

        // Clean-up

        redSlider.onValueChanged.RemoveAllListeners();
        greenSlider.onValueChanged.RemoveAllListeners();
        blueSlider.onValueChanged.RemoveAllListeners();

        foreach (var button in colorButtons) {
            button.onClick.RemoveAllListeners();
        }

        foreach (var button in patternButtons) {
            button.onClick.RemoveAllListeners();
        }

        api.StopLEDPattern();
    }

    private void Update() {
        // Counts frame time up and resets to zero once it exceeds updateInterval (0.1 s).
        if (timeSinceUpdate > updateInterval) {
            timeSinceUpdate = 0f;
        } else {
            timeSinceUpdate += Time.deltaTime;
        }
	}

    void AdjustColor(Color color) {

        colorBar.color = color;
        
        // Convert color channels to slider values

        int red = Mathf.RoundToInt(color.r * 255f);
        int green = Mathf.RoundToInt(color.g * 255f);
        int blue = Mathf.RoundToInt(color.b * 255f);

        // Setting a slider value fires onValueChanged when the value changes, so
        // HandleSliderChanged re-enters AdjustColor with partly updated sliders; after the blue
        // assignment, the inner call leaves colorBar at the rounded slider colour.
        redSlider.value = red;
        greenSlider.value = green;
        blueSlider.value = blue;

        // Update UI

        redSliderValue.text = red.ToString();
        greenSliderValue.text = green.ToString();
        blueSliderValue.text = blue.ToString();

        foreach (var button in patternButtons) {
            button.interactable = (currentPatternButton != button);
        }
    }

    // Event handlers

    void HandleSliderChanged(float value) {
        // Reads all three sliders, not just the one that moved, because one handler serves all
        // three.
        var color = new Color(redSlider.value / 255f, greenSlider.value / 255f, blueSlider.value / 255f);
        AdjustColor(color);
    }

    void HandleColorButton(Button button) {
        var color = button.GetComponent<Image>().color;
        AdjustColor(color);

        // Sends the colour as stored by AdjustColor together with the currently selected pattern.
        api.StartLEDPattern(colorBar.color, currentPattern, 1f);
    }

    void HandlePatternButton(Button button) {
        currentPatternButton = button;
        // Called first so the new selection's interactable state is refreshed; the colour itself
        // is unchanged.
        AdjustColor(colorBar.color);

        // A button name not listed here leaves currentPattern as it was, while the button is still
        // marked selected.
        switch (button.name) {
            case "Blink": currentPattern = MakerCodingLEDPattern.Blink; break;
            case "Pulse": currentPattern = MakerCodingLEDPattern.Pulse; break;
            case "On": currentPattern = MakerCodingLEDPattern.On; break;
            case "Off": currentPattern = MakerCodingLEDPattern.Off; break;
        }

        api.StartLEDPattern(colorBar.color, currentPattern, 1f);
    }
}
