/*
 * Builds one button per MakerCodingMovement under contentHolder. On click, a button looks up that
 * movement's command words and appends them to the API's sequence queue. SetupButtons runs on
 * every enable and first destroys the buttons left from the previous enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakerAPITestSectionMovements : MakerAPITestSection {

    // Inspector

    public Button buttonPrefab;
    public Transform contentHolder;

    // State

    Button[] buttons;

    // Lifecycle

    protected override void OnEnable() { // Overridden from MonoBehaviour

        base.OnEnable();

        // Setup

        SetupButtons();
    }

    protected override void OnDisable() { // Overridden from MonoBehaviour

        base.OnDisable();

        // Clean-up

        foreach (var button in buttons) {
            button.onClick.RemoveAllListeners();
        }
    }

    void SetupButtons() {

        // Remove old buttons

        if (buttons != null) {
            foreach (var button in buttons) {
                if (button != null) {
                    button.onClick.RemoveAllListeners();
                    // Unity defers Destroy to the end of the frame, and destroyed buttons later
                    // compare equal to null, which the check above skips.
                    GameObject.Destroy(button.gameObject);
                }
            }
        }

        // Create a button per atomic motor movement

        int numMovements = System.Enum.GetValues(typeof(MakerCodingMovement)).Length;

        buttons = new Button[numMovements];
        for (int i = 0; i < numMovements; i++) {

            var movement = (MakerCodingMovement) i;
            string name = movement.ToString();

            var button = GameObject.Instantiate(buttonPrefab, contentHolder);
            button.transform.localScale = Vector3.one;
            button.gameObject.name = name;
            button.GetComponentInChildren<Text>().text = name;
            // movement is declared inside the loop, so each lambda captures its own value.
            button.onClick.AddListener(() => { HandleButton(movement); });
            buttons[i] = button;
        }
    }

    void HandleButton(MakerCodingMovement movement) {
        Debug.Log("HandleButton: " + movement.ToString());
        // The command words go to sequenceQueue rather than being sent by a direct API call.
        ushort[] commands = MakerCodingMotors.GetCommandsForMovement(movement);
        api.sequenceQueue.AddCommands(commands);
    }
}
