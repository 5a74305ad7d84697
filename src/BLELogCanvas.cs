/*
 * Shows entries from MakerBLELog in an on-screen debug console, filtered by a chosen level. It
 * also offers buttons that act on the log, the sequence queue, toy pairing and the coded response
 * slots. Awake builds a fixed pool of text lines, subscribes to new-entry notifications and wires
 * every button, and OnDestroy undoes that wiring. Each shown entry takes the next pooled line in
 * round-robin order and moves it to the bottom of the layout. Changing the level hides all lines
 * and replays the whole stored log through the same filter.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class BLELogCanvas : MonoBehaviour
{
	public Text prefabLine;
	public Button toggleButton;
	public Button markerButton;
	public Button stopButton;
	public Button trashButton;
	public Button clearScreenButton;
	public Button clearButton;
	public Button copyButton;
	public Button scrollButton;
	public Button        codeButton;
	/// <summary>
	/// Holds one clone of codeButton per MakerCodingBucketSlot value, built in SetupCodeButtons, so
	/// OnDestroy can clear their listeners.
	/// </summary>
	private Button[]     codeButtons;
	public Transform     content;
	public Transform logContent;
	public ScrollRect logScrollRect;
	public Button[] levelButtons;
	/// <summary>
	/// Entries whose level compares below this are not shown; until a level button is pressed it
	/// keeps the enum's default value.
	/// </summary>
	BLELogLevel logLevel;

	/// <summary>
	/// When on, Update pins the view to the newest line on every frame, except while the primary
	/// mouse button is held so the user can drag.
	/// </summary>
	bool autoScroll;


	Text[] linePool;
	/// <summary>
	/// Next pool slot to hand out; GetLineFromPool wraps it back to zero past the end.
	/// </summary>
	int linePoolIndex;

	void Awake() {
		CreateLinePool();
		// The handler is removed again in OnDestroy so the static event no longer calls into a
		// destroyed canvas.
		MakerBLELog.OnEntryAdded += HandleEntryAdded;
		this.toggleButton.onClick.AddListener(HandleToggle);
		this.markerButton.onClick.AddListener(HandleMarker);
		this.stopButton.onClick.AddListener(HandleStop);
		this.trashButton.onClick.AddListener(HandleDebugTrash);
		this.clearButton.onClick.AddListener(HandleClear);
		this.clearScreenButton.onClick.AddListener(HandleClearScreen);
		this.copyButton.onClick.AddListener(HandleCopy);
		this.scrollButton.onClick.AddListener(HandleScroll);
		this.content.gameObject.SetActive(false);

		foreach (var levelButton in levelButtons) {
			// Each lambda keeps its own button and passes it to HandleLevelButton, which acts on
			// that button's name.
			Button b = levelButton;
			levelButton.onClick.AddListener(() => { HandleLevelButton(b); } );
		}
		AdjustButtons();

		SetupCodeButtons();
	}

	void OnDestroy() {
		MakerBLELog.OnEntryAdded -= HandleEntryAdded;
		this.toggleButton.onClick.RemoveAllListeners();
		this.markerButton.onClick.RemoveAllListeners();
		this.stopButton.onClick.RemoveAllListeners();
		this.trashButton.onClick.RemoveAllListeners();
		this.clearButton.onClick.RemoveAllListeners();
		this.clearScreenButton.onClick.RemoveAllListeners();
		this.copyButton.onClick.RemoveAllListeners();
		this.scrollButton.onClick.RemoveAllListeners();

		foreach (var levelButton in levelButtons) {
			levelButton.onClick.RemoveAllListeners();
		}

		foreach (Button button in codeButtons) {
			button.onClick.RemoveAllListeners();
		}
	}

	void Update() {
		if (autoScroll && !Input.GetMouseButton(0)) {
			// Zero is the bottom of the vertical range, where the newest lines are placed.
			logScrollRect.verticalNormalizedPosition = 0f;
		}
	}

	void CreateLinePool() {
		// With 500 lines, the 501st shown entry reuses the first line object, so at most 500
		// entries are visible at once.
		int count = 500;
		linePool = new Text[count];
		for (int i=0; i < count; ++i) {
			var line = Instantiate(prefabLine, logContent);
			line.transform.localScale = Vector3.one;
			line.gameObject.name = "Line";
			line.gameObject.SetActive(false);
			linePool[i] = line;
		}
	}

	Text GetLineFromPool() {
		if (linePoolIndex < 0)
			linePoolIndex = 0;
		if (linePoolIndex >= linePool.Length)
			linePoolIndex = 0;
		return linePool[linePoolIndex++];
	}


	void HandleEntryAdded(BLELogEntry entry) {
		ShowEntry(entry);
	}

	void ShowEntry(BLELogEntry entry) {
		// Filtered entries are only hidden here and stay in the stored log.
		if (entry.level < logLevel) {
			return;
		}
		Text text = GetLineFromPool();
		text.gameObject.SetActive(true);
		// A reused line is moved to the end so it appears below every other line.
		text.transform.SetAsLastSibling();
		text.text = TextForEntry(entry);
		text.color = ColorForEntry(entry);
	}

	string TextForEntry(BLELogEntry entry) {
		string result = string.Empty;

		BLELogEntryPacket packet = entry as BLELogEntryPacket;
		if (packet != null) {
			// "F3" gives three decimals, so 1.5 becomes "1.500"; BitConverter writes the bytes as
			// hyphen-separated hex pairs.
			result = packet.time.ToString("F3") + " ";
			result += "[" + packet.transferType.ToString() + "] ";

			result += string.Empty + packet.opCodeName + " ";
			result += "[" + BitConverter.ToString(packet.contents) + "] ";

			switch (packet.transferType) {
			case BLETransferType.Rx:
				result += ExtraTextForPacketRx(packet);
				break;
			case BLETransferType.Tx:
				result += ExtraTextForPacketTx(packet);
				break;
			}
		}

		// An entry that is neither a packet nor an event yields an empty line.
		BLELogEntryEvent e = entry as BLELogEntryEvent;
		if (e != null) {
			result = e.time.ToString("F3") + " ";
			result += "[" + e.eventType.ToString() + "] ";
			result += string.Empty + e.message + " ";
		}

		return result;
	}

	string ExtraTextForPacketRx(BLELogEntryPacket packet) {
		string result = string.Empty;

		byte[] packetBytes = packet.contents;
		// The first byte is read as the opcode; for a file-transfer response the second byte is
		// shown as its status name.
		ToyToAppOpCodes opCode = ((ToyToAppOpCodes)packet.contents[0]);
		switch (opCode) {
		case ToyToAppOpCodes.FileTransferResponse:
			result += ((MakerFileTransferResponseStatus)packetBytes[1]).ToString();
			break;
		}

		return result;
	}
	string ExtraTextForPacketTx(BLELogEntryPacket packet) {
		string result = string.Empty;
		return result;
	}

	Color ColorForEntry(BLELogEntry entry) {
		Color result = Color.white;

		BLELogEntryPacket packet = entry as BLELogEntryPacket;
		if (packet != null) {
			result = Color.white;
			if (packet.transferType == BLETransferType.Tx)
				result = Color.cyan;
			if (packet.transferType == BLETransferType.Rx)
				result = Color.red;
			if (packet.level == BLELogLevel.Medium)
				result *= 0.9f;
			if (packet.level == BLELogLevel.Low)
				result *= 0.8f;
		}

		BLELogEntryEvent evt = entry as BLELogEntryEvent;
		if (evt != null) {
			result = Color.yellow;
			if (evt.eventType == BLEEventType.Description)
				result = Color.white;
			if (evt.level == BLELogLevel.Medium)
				result *= 0.9f;
			if (evt.level == BLELogLevel.Low)
				result *= 0.8f;
		}
		return result;
	}

	void RefreshLog() {
		// Hides the lines without touching the stored log, then replays every stored entry; if
		// more than 500 pass the filter, only the last 500 stay visible.
		Clear(false);
		BLELogEntry[] entries = MakerBLELog.GetEntries();
		foreach (var entry in entries) {
			ShowEntry(entry);
		}
	}

	void HandleToggle() {
		this.content.gameObject.SetActive(!this.content.gameObject.activeSelf);
	}

	void HandleMarker() {
		// The marker is written into the stored log at High level like any other event.
		MakerBLELog.AddEntry(new BLELogEntryEvent {
			eventType = BLEEventType.Generic,
			message = "------------------------------{ Marker }------------------------------",
			level = BLELogLevel.High,
		});
	}
	void HandleClear() {
		Clear(true);
	}

	void HandleStop() {
		MakerAPI.instance.sequenceQueue.StopAndClear();
	}

    void HandleDebugTrash(){
        ResetToy();
    }

    /// <summary>
    /// Resets pairing, removes the current toy if there was one, resets ToyManager's loaded IDs,
    /// profile and gesture, deletes every PlayerPref and then loads the Hub scene.
    /// </summary>
    void ResetToy() {
		print("Reset Toy!");

		MakerAPI.instance.ResetAllPairing();

		BluetoothToy toy = MakerAPI.instance.currentToy;
		ToyManager.instance.ForceDisconnectCurrentToy();
		if (toy != null) {
			ToyManager.instance.RemoveToy(toy.id);
		}
		ToyManager.instance.didOpenConnect = false;
		ToyManager.instance.LoadedSaveID  = "DefaultID";
		ToyManager.instance.LoadedToyID   = "DefaultID";
		ToyManager.instance.LoadedProfile = ToyManager.DefaultProfile;
		ToyManager.instance.LoadedGesture = "gesture-v";

		PlayerPrefs.DeleteAll();
		ToyManager.instance.CheckAutoOffline();

		LoaderManager.instance.LoadSceneInstant("Hub");
	}

	void HandleClearScreen() {
		Clear(false);
	}

	void HandleCopy() {
		var entries = MakerBLELog.GetEntries();
		var sb = new StringBuilder();
		// Copies every stored entry, one per line, whatever the current level filter.
		foreach (var entry in entries) {
			sb.AppendLine(TextForEntry(entry));
		}
		UniClipboard.SetText(sb.ToString());
	}

	void HandleScroll() {
		autoScroll = !autoScroll;
		AdjustButtons();
	}


	/// <summary>
	/// Matches on the GameObject names "High", "Medium" and "Low". A matching button refreshes
	/// twice, because SetLogLevel already adjusts and refreshes.
	/// </summary>
	void HandleLevelButton(Button button) {
		if (button.name == "High")
			SetLogLevel(BLELogLevel.High);
		if (button.name == "Medium")
			SetLogLevel(BLELogLevel.Medium);
		if (button.name == "Low")
			SetLogLevel(BLELogLevel.Low);

		AdjustButtons();
		RefreshLog();
	}
	void SetLogLevel(BLELogLevel level) {
		logLevel = level;
		AdjustButtons();
		RefreshLog();
	}

	void AdjustButtons() {
		foreach (var levelButton in levelButtons) {
			// The button for the current level is disabled, so button names must equal the enum
			// names.
			levelButton.interactable = logLevel.ToString() != levelButton.name;
		}
		string scrollString = "AutoScroll: ";
		scrollString += autoScroll ? "On" : "Off";
		this.scrollButton.GetComponentInChildren<Text>().text = scrollString;
	}

	/// <summary>
	/// With false, only the pooled lines are hidden; with true, MakerBLELog is emptied as well.
	/// linePoolIndex is not reset.
	/// </summary>
	void Clear(bool clearSource) {
		foreach (var line in this.linePool) {
			line.gameObject.SetActive(false);
		}
		if (clearSource) {
			MakerBLELog.Clear();
		}
	}

	void SetupCodeButtons() {
		var codeSlots = Enum.GetValues(typeof(MakerCodingBucketSlot));
		codeButtons = new Button[Enum.GetValues(typeof(MakerCodingBucketSlot)).Length];
		int i = 0;
		foreach (var bucketSlot in codeSlots) {
			var currentSlot = (MakerCodingBucketSlot)bucketSlot;
			string name = currentSlot.ToString();
			var button = Instantiate(codeButton, codeButton.transform.parent);
			button.transform.localScale = Vector3.one;
			button.gameObject.name = name;
			button.GetComponentInChildren<Text>().text = "Code: " + name;
			// currentSlot is declared inside the loop, so each listener keeps its own slot.
			button.onClick.AddListener(()=> { HandleButtonCustom(currentSlot); } );
			codeButtons[i] = button;
			i++;
		}
		// The template button is hidden after cloning, so only the clones stay on screen.
		codeButton.gameObject.SetActive(false);
	}

	void HandleButtonCustom(MakerCodingBucketSlot bucketSlot) {
		
		Debug.Log("HandleButtonCustom: " + bucketSlot.ToString());
		MakerAPI.instance.PlayResponseBucket(bucketSlot);
	}
}
