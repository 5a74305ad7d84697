/*
 * Shows screen animations grouped by tabs and plays the clicked one on the toy's LCD, also making
 * it the default when defaultToggle is on. Each tab click stores the tab and calls AdjustUI.
 * AdjustUI disables the selected tab, destroys the old animation buttons and creates new ones for
 * the names matching that tab. The tab named "General" starts selected on each enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakerAPITestSectionScreen : MakerAPITestSection {

    // Inspector

    public Transform tabsHolder;
    public Button buttonPrefab;
    public Transform contentHolder;
    public Toggle defaultToggle;

    // State

    Button currentTab;
    Button[] tabs;

    /// <summary>
    /// Indexed by enum value; entries for animations filtered out of the current tab stay null,
    /// which the removal loop allows for.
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

        // Create a button per screen animation in the current tab

        string animationPrefix = "_all";
        // A tab name not listed here keeps "_all", so only names containing "_all" are shown.
        switch (currentTab.name) {
            case "General": animationPrefix = "_general"; break;
            case "Small": animationPrefix = "_Small"; break;
            case "Medium": animationPrefix = "_Medium"; break;
            case "Big": animationPrefix = "_Big"; break;
            case "Robot": animationPrefix = "_Robot"; break;
        }

        int numAnimations = System.Enum.GetValues(typeof(MakerLCDSpriteFrames)).Length;

        buttons = new Button[numAnimations];
        for (int i = 0; i < numAnimations; i++) {

            var animation = (MakerLCDSpriteFrames) i;
            string name = animation.ToString();

            bool shouldIncludeButton = true;
            if (name.Contains("_Small")) shouldIncludeButton = false;
            if (name.Contains("_Medium")) shouldIncludeButton = false;
            if (name.Contains("_Big")) shouldIncludeButton = false;
            if (name.Contains("_Robot")) shouldIncludeButton = false;
            // && binds before ||, so on the General tab a name with no size tag is shown, and on
            // any tab a name containing that tab's tag is shown. For example, a name ending in
            // "_Small" is hidden under General and shown under Small.
            if (animationPrefix == "_general" && shouldIncludeButton || name.Contains(animationPrefix)) {

                var button = GameObject.Instantiate(buttonPrefab, contentHolder);
                button.transform.localScale = Vector3.one;
                button.gameObject.name = name;
                button.GetComponentInChildren<Text>().text = name;
                button.onClick.AddListener(() => { HandleButton(animation); });
                buttons[i] = button;
            }
        }
    }

    void HandleButton(MakerLCDSpriteFrames animation) {
        Debug.Log("HandleButton: " + animation.ToString());
        api.PlayLCD(animation);

        if (defaultToggle.isOn) {
            // Sent after PlayLCD, so the animation plays now and is also stored as the default.
            api.SetDefaultLCD(animation);
        }
    }
}
