/*
 * Test panel that builds a MakerToyPIM and saves it to a toy slot through
 * slotsManager.SavePIMToToy, showing transfer progress the same way the other store panels do.
 * Each button name holds slot, personality and preset, separated by '-'. The "Custom" preset maps
 * the nose interactions to GestureSwipeUp and the ear and tail interactions to GestureSwipeRight
 * on a DOG_MEDIUM PIM. Any other preset assigns a single response bucket, chosen from personality
 * and preset, to all ten interactions.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakerAPITestSectionStorePersonality : MakerAPITestSection {

	#region Public Methods
	public GameObject progressIndicator;
	public Button buttonPrefab;
	#endregion

	#region Private Methods
	Slider progressSlider;
	Text progressInfo;
	Button[] buttons;
	#endregion

	#region Unity Methods
	void Awake() {
		// Collected once, in the same way as the other store panels; the listeners are attached on
		// each enable.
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
		// A name needs at least three parts, for example "1-Small-Ouch" for slot 1, the Small
		// personality and the Ouch preset. Index 2 is read before anything else, so even Custom
		// buttons need a middle part.
		string[] buttonNameParts = clickedButton.name.Split('-');
		// Parsed as uint here, unlike the ushort slot indices in the audio and sequence panels.
		uint slotIndex = uint.Parse(buttonNameParts[0]);
		if (buttonNameParts[2] == "Custom") {
			// For Custom the personality part of the name is not read; the PIM is always
			// DOG_MEDIUM.
			MakerToyPIM customPIM = new MakerToyPIM(MakerPersonality.DOG_MEDIUM);
			// All four nose interactions share the GestureSwipeUp response.
			customPIM.SetInteractionResponse(MakerToyInteraction.NOSE_PRESS_1_4, MakerCodingBucketSlot.GestureSwipeUp);
			customPIM.SetInteractionResponse(MakerToyInteraction.NOSE_PRESS_5_7, MakerCodingBucketSlot.GestureSwipeUp);
			customPIM.SetInteractionResponse(MakerToyInteraction.NOSE_PRESS_8_PLUS, MakerCodingBucketSlot.GestureSwipeUp);
			customPIM.SetInteractionResponse(MakerToyInteraction.NOSE_HELD, MakerCodingBucketSlot.GestureSwipeUp);
			// All six attach and detach interactions, for both ears and the tail, share the
			// GestureSwipeRight response.
			customPIM.SetInteractionResponse(MakerToyInteraction.LEFT_EAR_ATTACHED, MakerCodingBucketSlot.GestureSwipeRight);
			customPIM.SetInteractionResponse(MakerToyInteraction.LEFT_EAR_DETACHED, MakerCodingBucketSlot.GestureSwipeRight);
			customPIM.SetInteractionResponse(MakerToyInteraction.RIGHT_EAR_ATTACHED, MakerCodingBucketSlot.GestureSwipeRight);
			customPIM.SetInteractionResponse(MakerToyInteraction.RIGHT_EAR_DETACHED, MakerCodingBucketSlot.GestureSwipeRight);
			customPIM.SetInteractionResponse(MakerToyInteraction.TAIL_ATTACHED, MakerCodingBucketSlot.GestureSwipeRight);
			customPIM.SetInteractionResponse(MakerToyInteraction.TAIL_DETACHED, MakerCodingBucketSlot.GestureSwipeRight);
			api.slotsManager.SavePIMToToy(customPIM, slotIndex);
		}
		else {
			// These act as defaults. An unmatched personality keeps DOG_MEDIUM with eBabble_big,
			// and an unmatched preset keeps eBabble_big under the chosen personality; for example,
			// "3-Big-Wag" saves DOG_BIG with eBabble_big.
			MakerResponseBucket preset = MakerResponseBucket.eBabble_big;
			MakerPersonality personality = MakerPersonality.DOG_MEDIUM;
			// Each personality case picks the Sneeze, Ouch or EasterEgg bucket that carries its
			// own size suffix, so the bucket always matches the personality.
			switch (buttonNameParts[1]) {
			case "Small":
				personality = MakerPersonality.DOG_SMALL;
				switch (buttonNameParts[2]) {
				case "Sneeze": preset = MakerResponseBucket.eSneeze_small; break;
				case "Ouch": preset = MakerResponseBucket.eOuch_small; break;
				case "Egg": preset = MakerResponseBucket.eEasterEgg_small; break;
				}
				break;
			case "Medium":
				personality = MakerPersonality.DOG_MEDIUM;
				switch (buttonNameParts[2]) {
				case "Sneeze": preset = MakerResponseBucket.eSneeze_medium; break;
				case "Ouch": preset = MakerResponseBucket.eOuch_medium; break;
				case "Egg": preset = MakerResponseBucket.eEasterEgg_medium; break;
				}
				break;
			case "Big":
				personality = MakerPersonality.DOG_BIG;
				switch (buttonNameParts[2]) {
				case "Sneeze": preset = MakerResponseBucket.eSneeze_big; break;
				case "Ouch": preset = MakerResponseBucket.eOuch_big; break;
				case "Egg": preset = MakerResponseBucket.eEasterEgg_big; break;
				}
				break;
			case "Robot":
				personality = MakerPersonality.ROBOT;
				switch (buttonNameParts[2]) {
				case "Sneeze": preset = MakerResponseBucket.eSneeze_robot; break;
				case "Ouch": preset = MakerResponseBucket.eOuch_robot; break;
				case "Egg": preset = MakerResponseBucket.eEasterEgg_robot; break;
				}
				break;
			}
			MakerToyPIM presetPIM = new MakerToyPIM(personality);
			// The same preset bucket is set for all ten interactions, so every touch on the toy
			// gives one response.
			presetPIM.SetInteractionResponse(MakerToyInteraction.NOSE_PRESS_1_4, preset);
			presetPIM.SetInteractionResponse(MakerToyInteraction.NOSE_PRESS_5_7, preset);
			presetPIM.SetInteractionResponse(MakerToyInteraction.NOSE_PRESS_8_PLUS, preset);
			presetPIM.SetInteractionResponse(MakerToyInteraction.NOSE_HELD, preset);
			presetPIM.SetInteractionResponse(MakerToyInteraction.LEFT_EAR_ATTACHED, preset);
			presetPIM.SetInteractionResponse(MakerToyInteraction.LEFT_EAR_DETACHED, preset);
			presetPIM.SetInteractionResponse(MakerToyInteraction.RIGHT_EAR_ATTACHED, preset);
			presetPIM.SetInteractionResponse(MakerToyInteraction.RIGHT_EAR_DETACHED, preset);
			presetPIM.SetInteractionResponse(MakerToyInteraction.TAIL_ATTACHED, preset);
			presetPIM.SetInteractionResponse(MakerToyInteraction.TAIL_DETACHED, preset);
			// The finished PIM goes to the slot parsed from the name; its progress is reported
			// through the transfer events subscribed in OnEnable.
			api.slotsManager.SavePIMToToy(presetPIM, slotIndex);
		}
	}

	void HandleFileTransferStart(MakerSlotType transferSlotType)
	{
		progressInfo.text = "Starting Transfer...";
	}

	void HandleFileTransferProgress(MakerSlotType transferSlotType, float percent)
	{
		// Same mapping as in the audio panel: the raw value drives the slider and "P2" shows it
		// scaled to a percentage.
		progressSlider.value = percent;
		progressInfo.text = "Transfering: " + percent.ToString("P2");
	}

	void HandleFileTransferError(MakerSlotType transferSlotType)
	{
		progressInfo.text = "Error!";
	}

	void HandleFileTransferComplete(MakerSlotType transferSlotType)
	{
		// Unlike the audio panel, completion here only updates the text and writes no log.
		progressInfo.text = "Complete!";
	}

}
