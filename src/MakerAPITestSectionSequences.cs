/*
 * Groups MakerHLSequence values into tabs by the tags in their names and plays the clicked
 * sequence through the API's sequence queue. OnEnable wires each tab, selects the one named
 * "General" and builds the buttons. Each tab click calls AdjustUI again, which disables the
 * selected tab, destroys the previous buttons and instantiates one button per matching sequence
 * under contentHolder.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakerAPITestSectionSequences : MakerAPITestSection {

    // Inspector

    public Transform tabsHolder;
    public Button buttonPrefab;
    public Transform contentHolder;

    // State

    Button currentTab;
    Button[] tabs;

    /// <summary>
    /// Sized to the whole enum, but only matching sequences get a button; the rest stay null, hence
    /// the null check when removing.
    /// </summary>
    Button[] buttons;

    // Lifecycle

    protected override void OnEnable() { // Overridden from MonoBehaviour

        base.OnEnable();

        // Setup

        tabs = tabsHolder.GetComponentsInChildren<Button>();

        foreach (var tab in tabs) {
            var clickedTab = tab; // NOTE: Create separate variable to prevent capturing the loop index
            tab.onClick.AddListener(() => { HandleTab(clickedTab); });

            if (tab.name == "General") {
                currentTab = tab;
            }
        }

        AdjustUI();
    }

    protected override void OnDisable() { // Overridden from MonoBehaviour
        base.OnDisable();

        // Clean-up

        foreach (var tab in tabs) {
            tab.onClick.RemoveAllListeners();
        }
    }

    // Event handlers

    void HandleTab(Button tab) {
        currentTab = tab;

        AdjustUI();
    }

    void AdjustUI() {

        // Update state

        foreach (var t in tabs) {
            t.interactable = (t != currentTab);
        }

        // Remove old buttons

        if (buttons != null) {
            foreach (var button in buttons) {
                if (button != null) {
                    button.onClick.RemoveAllListeners();
                    GameObject.Destroy(button.gameObject);
                }
            }
        }

        // Create a button per sequence in the current tab

        string sequencePrefix = "_all";
        // Maps each tab name to the tag searched for in sequence names; any other name falls back
        // to "_all".
        switch (currentTab.name) {
            case "General": sequencePrefix = "_general"; break;
            case "Small": sequencePrefix = "_Small"; break;
            case "Medium": sequencePrefix = "_Medium"; break;
            case "Big": sequencePrefix = "_Big"; break;
            case "Robot": sequencePrefix = "_Robot"; break;
        }

        int numsequences = System.Enum.GetValues(typeof(MakerHLSequence)).Length;

        buttons = new Button[numsequences];
        for (int i = 0; i < numsequences; i++) {

            var sequence = (MakerHLSequence) i;
            string name = sequence.ToString();

            bool shouldIncludeButton = true;
            if (name.Contains("_Small")) shouldIncludeButton = false;
            if (name.Contains("_Medium")) shouldIncludeButton = false;
            if (name.Contains("_Big")) shouldIncludeButton = false;
            if (name.Contains("_Robot")) shouldIncludeButton = false;
            // Because && is evaluated before ||, General shows untagged names plus any containing
            // "_general", while Big shows only names containing "_Big".
            if (sequencePrefix == "_general" && shouldIncludeButton || name.Contains(sequencePrefix)) {

                var button = GameObject.Instantiate(buttonPrefab, contentHolder);
                button.transform.localScale = Vector3.one;
                button.gameObject.name = name;
                button.GetComponentInChildren<Text>().text = name;
                // sequence is a per-iteration local, so each lambda plays its own value.
                button.onClick.AddListener(() => { HandleButton(sequence); });
                buttons[i] = button;
            }
        }
    }

    void HandleButton(MakerHLSequence sequence) {
        Debug.Log("HandleButton: " + sequence.ToString());
        // Playback goes through sequenceQueue rather than a direct API call.
        api.sequenceQueue.PlayHLSequence(sequence);
    }
}
