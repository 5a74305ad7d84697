/*
 * Asks the toy for its language on a button click and shows the answer, which arrives separately
 * through the OnToyLanguage event subscribed only while the section is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakerAPITestSectionLanguage : MakerAPITestSection {

    // Inspector

    public Button checkButton;
    public Text languageText;

    // Lifecycle

    protected override void OnEnable() { // Overridden from MonoBehaviour

        base.OnEnable();

        // Setup

        checkButton.onClick.AddListener(HandleCheckButton);
        api.OnToyLanguage += HandleLanguage;
    }

    protected override void OnDisable() { // Overridden from MonoBehaviour

        base.OnDisable();

        // Clean-up

        checkButton.onClick.RemoveAllListeners();
        api.OnToyLanguage -= HandleLanguage;
    }

    // Event handlers

    void HandleCheckButton() {
        // Nothing is returned here; HandleLanguage updates the label when the reply comes.
        api.RequestLanguage();
    }

    void HandleLanguage(MakerToyLanguage language) {
        languageText.text = language.ToString();
    }
}
