/*
 * Shows one tab per MakerSlotType value and, for the selected tab, a row of numbered buttons whose
 * interactable state shows which slots of that type are active. Picking a tab sets loading, asks
 * slotsManager for that type's active slots and subscribes HandleActiveSlotsByType. The reply
 * clears loading and stores the flags in currentSlots. AdjustUI redraws from the shared fields
 * currentTab, loading and currentSlots, and a reset button asks slotsManager to reset all slots.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakerAPITestSectionSlots : MakerAPITestSection {

	#region Public Methods
	public Button resetButton;
	public Transform tabsHolder;
	public Button buttonPrefab;
	public Transform contentHolder;
	public GameObject loadingIndicator;
	#endregion

	#region Private Methods
	Button currentTab;
	MakerSlotType currentSlotType;
	Button[] tabs;
	Button[] buttons;
	bool loading = false;
	bool[] currentSlots;
	#endregion

	protected override void OnEnable() {
		base.OnEnable();
		// Tabs are created only once and kept across disable and enable; only their click
		// listeners are removed and added again.
		if (tabs == null) {
			int length = System.Enum.GetValues(typeof(MakerSlotType)).Length;
			tabs = new Button[length];
			for (int i = 0; i < length; i++) {
				MakerSlotType slotType = (MakerSlotType)i;
				// The tab name is the enum text, which HandleTab later parses back into the slot
				// type.
				string slotName = slotType.ToString();
				Button button = Instantiate<Button>(buttonPrefab, tabsHolder);
				button.transform.localScale = Vector3.one;
				button.name = slotName;
				button.GetComponentInChildren<Text>().text = slotName;
				tabs[i] = button;
			}
		}

		foreach (Button _tab in tabs) {
			Button clickedTab = _tab;
			_tab.onClick.AddListener(()=> { HandleTab(clickedTab); });
		}

		// Selecting the first tab on each enable sends a fresh request, so the content never shows
		// flags from before the panel was disabled.
		HandleTab(tabs[0]);
		resetButton.onClick.AddListener(HandleResetButton);

		AdjustUI();
	}

	protected override void OnDisable() {
		base.OnDisable();
		foreach (Button tab in tabs) {
			tab.onClick.RemoveAllListeners();
		}
		api.slotsManager.OnActiveSlotsByType -= HandleActiveSlotsByType;
		resetButton.onClick.RemoveAllListeners();
	}

	void HandleResetButton()
	{
		api.slotsManager.ResetAllSlots();
	}

	void HandleTab(Button tab) {
		currentTab = tab;

		loading = true;
		currentSlotType = (MakerSlotType)System.Enum.Parse(typeof(MakerSlotType), tab.name);
		api.slotsManager.RequestActiveSlotsByType(currentSlotType);
		// Removing before adding keeps a single subscription, even when tabs are clicked several
		// times before a reply arrives.
		api.slotsManager.OnActiveSlotsByType -= HandleActiveSlotsByType;
		api.slotsManager.OnActiveSlotsByType += HandleActiveSlotsByType;

		AdjustUI();
	}

	void HandleActiveSlotsByType(MakerSlotType slotType, bool[] slots)
	{
		// This is a one-shot handler that unsubscribes on the reply for the current tab's type.
		if (slotType != currentSlotType) {
			// A reply for a tab that is no longer selected is dropped, and the handler stays
			// subscribed for the current one.
			return;
		}
		api.slotsManager.OnActiveSlotsByType -= HandleActiveSlotsByType;
		loading = false;
		currentSlots = slots;
		AdjustUI();
	}

	void AdjustUI()
	{
		// tabs
		foreach (Button tab in tabs) {
			// The selected tab is made non-interactable; every other tab stays clickable.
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
		loadingIndicator.SetActive(loading);
		// While loading, only the indicator is shown and no content is built, so currentSlots is
		// first read only after a reply has set it.
		if (loading) {
			return;
		}

		int length = currentSlots.Length;
		buttons = new Button[length];
		for (int i = 0; i < length; i++) {

			Button button = Instantiate<Button>(buttonPrefab, contentHolder);
			button.transform.localScale = Vector3.one;
			button.name = i.ToString();
			button.GetComponentInChildren<Text>().text = i.ToString();
			// For example, a reply of {true, false, true} gives buttons 0, 1 and 2, with button 1
			// greyed out.
			button.interactable = currentSlots[i];
			buttons[i] = button;
		}
	}

	void HandleButton() {

	}

}
