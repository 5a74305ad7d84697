using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel of named buttons; only one named "ResetAllPairing" does anything, other names are ignored.
/// </summary>
public class MakerAPITestSectionPairing : MakerAPITestSection {

    // Inspector

    public Button[] buttons;

    // Lifecycle

    protected override void OnEnable() { // Overridden from MonoBehaviour
        base.OnEnable();


        foreach (var button in buttons) {
            var clickedButton = button; // NOTE: Create separate variable to prevent capturing the loop index
            button.onClick.AddListener(() => { HandleButton(clickedButton); });
        }
    }

    protected override void OnDisable() { // Overridden from MonoBehaviour
        base.OnDisable();

        // Clean-up

        foreach (var button in buttons) {
            button.onClick.RemoveAllListeners();
        }
    }

    // Event handlers

    void HandleButton(Button clickedButton) {
        switch (clickedButton.name) {
        // This goes through MakerAPI.instance rather than the api field the other handlers use.
        case "ResetAllPairing": MakerAPI.instance.ResetAllPairing(); break;
        default: break;
        }
    }
}
