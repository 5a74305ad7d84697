/*
 * Lists every MakerPersonality as a button that sets the toy's personality, plus a check button
 * that asks the toy for its current one. The answer comes back through OnToyPersonality, which is
 * subscribed only while the section is enabled, and is shown in currentPersonalityText. AdjustUI
 * rebuilds the buttons on each enable, destroying the previous set first.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakerAPITestSectionPersonality : MakerAPITestSection {

    // Inspector

    public Button buttonPrefab;
    public Button checkPersonalityButton;
    public Text currentPersonalityText;

    // State

    Button[] buttons;

    // Lifecycle

    protected override void OnEnable() { // Overridden from MonoBehaviour

        base.OnEnable();

        // Setup

        AdjustUI();

        checkPersonalityButton.onClick.AddListener(CheckPersonality);
        api.OnToyPersonality += HandlePersonality;
    }

    protected override void OnDisable() { // Overridden from MonoBehaviour

        base.OnDisable();

        // Clean-up

        checkPersonalityButton.onClick.RemoveAllListeners();
        api.OnToyPersonality -= HandlePersonality;
    }

    void AdjustUI() {

        // Remove old buttons

        if (buttons != null) {
            foreach (var button in buttons) {
                if (button != null) {
                    button.onClick.RemoveAllListeners();
                    GameObject.Destroy(button.gameObject);
                }
            }
        }

        // Create a button per personality

        int numPersonalities = System.Enum.GetValues(typeof(MakerPersonality)).Length;

        buttons = new Button[numPersonalities];
        for (int i = 0; i < numPersonalities; i++) {

            var personality = (MakerPersonality) i;
            string name = personality.ToString();

            // Parented to this section's own transform, so the buttons sit beside the
            // inspector-assigned controls.
            var button = GameObject.Instantiate(buttonPrefab, transform);
            button.transform.localScale = Vector3.one;
            button.gameObject.name = name;
            button.GetComponentInChildren<Text>().text = name;
            // personality is declared per iteration, so each lambda keeps its own value.
            button.onClick.AddListener(() => { HandleButton(personality); });
            buttons[i] = button;
        }
    }

    // Event handlers

    void HandleButton(MakerPersonality personality) {
        api.SetPersonality(personality);
    }

    void CheckPersonality() {
        // The result is not used here; HandlePersonality shows the reply when it arrives.
        api.GetCurrentPersonality();
    }

    void HandlePersonality(MakerPersonality personality) {
        currentPersonalityText.text = personality.ToString();
    }
}
