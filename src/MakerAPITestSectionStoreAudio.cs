/*
 * Test panel that uploads audio files to toy slots, plays them back, and shows the progress of
 * each transfer. The panel's existing child buttons encode their action in their names, split on
 * '-': "slot-Play" plays that slot, and "slot-Store-file" uploads audioFiles[file] into it. While
 * the panel is enabled, the four slotsManager transfer events drive a slider and a status text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakerAPITestSectionStoreAudio : MakerAPITestSection {

	#region Public Methods
	public TextAsset[] audioFiles;
	public GameObject progressIndicator;
	public Button buttonPrefab;
	#endregion

	#region Private Methods
	Slider progressSlider;
	Text progressInfo;
	Button[] buttons;
	int testAudioIndex;
	ushort slotIndex;
	#endregion

	#region Unity Methods
	void Awake() {
		// Buttons are collected once here. OnEnable and OnDisable only add and remove their
		// listeners, so the set of buttons is fixed after Awake.
		buttons = GetComponentsInChildren<Button>();
		progressSlider = progressIndicator.GetComponentInChildren<Slider>();
		progressInfo = progressIndicator.GetComponentInChildren<Text>();
		progressSlider.interactable = false;
		progressSlider.value = 0;
		progressInfo.text = "Select A Transfer.";
	}
	#endregion

	protected override void OnEnable() {
		base.OnEnable();
		foreach (Button _button in buttons) {
			Button clickedButton = _button;
			_button.onClick.AddListener(()=> { HandleButton(clickedButton); });
		}
		api.slotsManager.OnFileTransferStart += HandleFileTransferStart;
		api.slotsManager.OnFileTransferProgress += HandleFileTransferProgress;
		api.slotsManager.OnFileTransferError += HandleFileTransferError;
		api.slotsManager.OnFileTransferComplete += HandleFileTransferComplete;
	}
	
	protected override void OnDisable() {
		base.OnDisable();
		foreach (Button button in buttons) {
			button.onClick.RemoveAllListeners();
		}
		api.slotsManager.OnFileTransferStart -= HandleFileTransferStart;
		api.slotsManager.OnFileTransferProgress -= HandleFileTransferProgress;
		api.slotsManager.OnFileTransferError -= HandleFileTransferError;
		api.slotsManager.OnFileTransferComplete -= HandleFileTransferComplete;
	}

	private void HandleButton(Button clickedButton)
	{
		// For example, "2-Store-1" gives slot 2 and audioFiles[1], and "2-Play" plays slot 2. The
		// first part must parse as a ushort.
		string[] buttonNameParts = clickedButton.name.Split('-');
		slotIndex = ushort.Parse(buttonNameParts[0]);
		if (buttonNameParts[1] == "Play") {
			// The playback id is the slot index shifted by eNUM_A18_DLC_SLOTS_RANGE and narrowed
			// to ushort.
			api.PlayAudioSequence((ushort)(MakerToySlotsManager.eNUM_A18_DLC_SLOTS_RANGE + slotIndex));
		}
		else if (buttonNameParts[1] == "Store") {
			testAudioIndex = int.Parse(buttonNameParts[2]);
			api.slotsManager.SaveAudioToToy(audioFiles[testAudioIndex].bytes, slotIndex);
		}
	}

	void HandleFileTransferStart(MakerSlotType transferSlotType)
	{
		progressInfo.text = "Starting Transfer...";
	}

	void HandleFileTransferProgress(MakerSlotType transferSlotType, float percent)
	{
		// The slider takes percent as it is. The "P2" format multiplies it by 100, so a percent of
		// 0.25 shows as about 25.00%.
		progressSlider.value = percent;
		progressInfo.text = "Transfering: " + percent.ToString("P2");
	}

	void HandleFileTransferError(MakerSlotType transferSlotType)
	{
		progressInfo.text = "Error!";
	}

	void HandleFileTransferComplete(MakerSlotType transferSlotType)
	{
		// Logged at warning level, the same way the sequence panel logs its BKT step.
		api.Log(MakerLogLevel.Warning, "BKT Stored");
		progressInfo.text = "Complete!";
	}

}
