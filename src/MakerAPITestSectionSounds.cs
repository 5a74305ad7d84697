/*
 * Lists MakerAudioPhrase values as buttons, filtered by the selected tab, and plays a phrase
 * through api.PlayAudioSequence when its button is clicked. The tabs are the existing child
 * buttons of tabsHolder. On enable the child named "General" becomes the selected tab. Each tab
 * click stores the new tab and calls AdjustUI, which destroys the phrase buttons and creates them
 * again for that tab's filter.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakerAPITestSectionSounds : MakerAPITestSection {

	#region Public Methods
	public Transform tabsHolder;
	public Button buttonPrefab;
	public Transform contentHolder;
	#endregion

	#region Private Methods
	Button currentTab;
	Button[] tabs;
	Button[] buttons;
	#endregion

	protected override void OnEnable() {
		base.OnEnable();
		tabs = tabsHolder.GetComponentsInChildren<Button>();
		foreach (Button _tab in tabs) {
			Button clickedTab = _tab;
			_tab.onClick.AddListener(()=> { HandleTab(clickedTab); });
			// On the first enable a child tab named "General" is needed, because AdjustUI reads
			// currentTab.name right away.
			if (_tab.name == "General") {
				currentTab = _tab;
			}
		}

		AdjustUI();
	}

	protected override void OnDisable() {
		base.OnDisable();
		foreach (Button tab in tabs) {
			tab.onClick.RemoveAllListeners();
		}
	}

	void HandleTab(Button tab) {
		
		currentTab = tab;

		AdjustUI();
	}

	void AdjustUI()
	{
		// tabs
		foreach (Button tab in tabs) {
			tab.interactable = (tab != currentTab);
		}

		// recreate buttons
		if (buttons != null) {
			foreach (Button button in buttons) {
				if (button != null) {
					button.onClick.RemoveAllListeners();
					Destroy(button.gameObject);
				}
			}
		}

		// A tab name that no case matches keeps "_all", so only phrases whose names contain "_all"
		// are listed.
		string phraseSuffix = "_all";
		switch (currentTab.name) {
		case "General": phraseSuffix = "_general"; break;
		case "Small": phraseSuffix = "_Small"; break;
		case "Medium": phraseSuffix = "_Medium"; break;
		case "Big": phraseSuffix = "_Big"; break;
		case "Robot": phraseSuffix = "_Robot"; break;
		}

		int length = System.Enum.GetValues(typeof(MakerAudioPhrase)).Length;
		buttons = new Button[length];
		for (int i = 0; i < length; i++) {
			
			// The phrase is made by casting the loop index, and its enum text serves as both the
			// button name and the label.
			MakerAudioPhrase audioPhrase = (MakerAudioPhrase)i;
			string buttonName = audioPhrase.ToString();

			// A phrase counts as general when its name contains none of the four size suffixes.
			// For example, a name containing "_Medium" is listed only under the Medium tab and
			// never under General.
			bool general = true;
			if (buttonName.Contains("_Small")) { general = false; }
			if (buttonName.Contains("_Medium")) { general = false; }
			if (buttonName.Contains("_Big")) { general = false; }
			if (buttonName.Contains("_Robot")) { general = false; }

			if ((phraseSuffix == "_general" && general) || buttonName.Contains(phraseSuffix)) {
				Button button = Instantiate<Button>(buttonPrefab, contentHolder);
				button.transform.localScale = Vector3.one;
				button.name = buttonName;
				button.GetComponentInChildren<Text>().text = buttonName;
				button.onClick.AddListener(()=> { HandleButton(audioPhrase); });
				// buttons stays indexed by enum position, so entries the filter skipped remain
				// null, and the null check at the next rebuild passes over them.
				buttons[i] = button;
			}
		}
	}

	void HandleButton(MakerAudioPhrase audioPhrase) {
		Debug.Log("HandleButton: " + audioPhrase.ToString());
		api.PlayAudioSequence(audioPhrase);
	}

}
