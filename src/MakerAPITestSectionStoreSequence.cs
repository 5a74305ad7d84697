/*
 * Test panel that stores prebuilt coding sequences on the toy and plays them back. Storing takes
 * two transfers in a fixed order. The sequence is first written to an HLS slot offset by
 * eNUM_HLS_DLC_SLOTS_RANGE. When that finishes, HandleFileTransferCompleteHLS saves a bucket
 * pointing at that HLS slot into the BKT slot of the same index, and HandleFileTransferComplete
 * reports the end. The field slotIndexBothHLSAndBKT carries the index between these steps, and the
 * completion handlers subscribe and unsubscribe each other on OnFileTransferComplete to track
 * which stage is running.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakerAPITestSectionStoreSequence : MakerAPITestSection {

	#region Public Methods
	public GameObject progressIndicator;
	public Button buttonPrefab;
	#endregion

	#region Private Methods
	Slider progressSlider;
	Text progressInfo;
	Button[] buttons;
	/// <summary>
	/// Filled in Awake with three sequences; a Store button's third name part indexes into this
	/// array.
	/// </summary>
	MakerCodingSequence[] sequences;
	int testSequenceIndex;
	/// <summary>
	/// Written on every click and read again when the HLS transfer completes, so the bucket goes to
	/// whichever slot was clicked last.
	/// </summary>
	ushort slotIndexBothHLSAndBKT;
	#endregion

	#region Unity Methods
	void Awake() {
		// The sequences are built before any button can be clicked, so HandleButton can index
		// them.
		SetupSequences();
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
		// No completion handler is subscribed here; each Store click adds the HLS-stage handler
		// itself.
		api.slotsManager.OnFileTransferError += HandleFileTransferError;
	}
	
	protected override void OnDisable() {
		base.OnDisable();
		foreach (Button button in buttons) {
			button.onClick.RemoveAllListeners();
		}
		api.slotsManager.OnFileTransferStart -= HandleFileTransferStart;
		api.slotsManager.OnFileTransferProgress -= HandleFileTransferProgress;
		api.slotsManager.OnFileTransferError -= HandleFileTransferError;
		// Both completion handlers are removed, so a two-stage store that is still running does
		// not reach its second stage while the panel is disabled.
		api.slotsManager.OnFileTransferComplete -= HandleFileTransferComplete;
		api.slotsManager.OnFileTransferComplete -= HandleFileTransferCompleteHLS;
	}

	private void HandleButton(Button clickedButton)
	{
		// For example, "4-Store-2" writes sequences[2] to HLS slot 4 plus the HLS offset and then
		// a bucket at slot 4, while "4-Play" plays bucket 4 plus the BKT offset.
		string[] buttonNameParts = clickedButton.name.Split('-');
		slotIndexBothHLSAndBKT = ushort.Parse(buttonNameParts[0]);
		if (buttonNameParts[1] == "Play") {
			api.PlayResponseBucket((MakerCodingBucketSlot)(slotIndexBothHLSAndBKT + MakerToySlotsManager.eNUM_BKT_DLC_SLOTS_RANGE));
		}
		else if (buttonNameParts[1] == "Store") {
			// The third part must be 0, 1 or 2, the indices filled by SetupSequences.
			testSequenceIndex = int.Parse(buttonNameParts[2]);
			// Subscribed before the save starts, so that the HLS transfer's completion is caught.
			api.slotsManager.OnFileTransferComplete += HandleFileTransferCompleteHLS;
			MakerCodingSequence sequence = sequences[testSequenceIndex];
			api.slotsManager.SaveSequenceToToy(sequence, (MakerCodingSequenceSlot)(slotIndexBothHLSAndBKT + MakerToySlotsManager.eNUM_HLS_DLC_SLOTS_RANGE));
		}
	}

	void HandleFileTransferCompleteHLS(MakerSlotType transferSlotType)
	{
		// stop listening for HLS complete callback
		api.Log(MakerLogLevel.Warning, "HLS Stored");
		progressInfo.text = "HLS Stored!";
		// The handlers are swapped before the bucket save starts, so the bucket transfer's
		// completion goes to HandleFileTransferComplete and does not trigger another bucket save
		// here.
		api.slotsManager.OnFileTransferComplete -= HandleFileTransferCompleteHLS;
		api.slotsManager.OnFileTransferComplete += HandleFileTransferComplete;

		// save the sequence bucket
		ushort[] bucket = new ushort[]{(ushort)(slotIndexBothHLSAndBKT + MakerToySlotsManager.eNUM_HLS_DLC_SLOTS_RANGE)};
		// The bucket has one entry, the HLS slot just written; for slot 4 that is {4 +
		// eNUM_HLS_DLC_SLOTS_RANGE}, saved at bucket index 4.
		api.slotsManager.SaveBucketToToy(bucket, slotIndexBothHLSAndBKT);
	}

	void HandleFileTransferStart(MakerSlotType transferSlotType)
	{
		progressInfo.text = "Starting Transfer...";
	}

	void HandleFileTransferProgress(MakerSlotType transferSlotType, float percent)
	{
		progressSlider.value = percent;
		progressInfo.text = "Transfering: " + percent.ToString("P2");
	}

	void HandleFileTransferError(MakerSlotType transferSlotType)
	{
		progressInfo.text = "Error!";
	}

	void HandleFileTransferComplete(MakerSlotType transferSlotType)
	{
		api.Log(MakerLogLevel.Warning, "BKT Stored");
		progressInfo.text = "Complete!";
		// stop listening for HLS complete callback
		api.slotsManager.OnFileTransferComplete -= HandleFileTransferCompleteHLS;
		// Removing both handlers leaves no completion subscription until the next Store click.
		api.slotsManager.OnFileTransferComplete -= HandleFileTransferComplete;
	}

	void SetupSequences()
	{
		// Three sequences of one, two and three steps, matching the store indices 0 to 2.
		sequences = new MakerCodingSequence[3];

		// sequence with one step
		MakerCodingSequence sequence = new MakerCodingSequence();

		MakerCodingStep step = new MakerCodingStep();
		step.lcd = new MakerCodingLCD(MakerLCDSpriteFrames.eLCD_Stars);
		step.audio = new MakerCodingAudio(MakerAudioPhrase.eP3_228_Lazy_Big4);
		step.motors = new MakerCodingMotors(MakerCodingMovement.ForwardFull);
		step.led = new MakerCodingLED(MakerCodingLEDPattern.On, Color.red, 0.5f, 1);
		// Each step sets its screen, audio, motors and LED together before it is appended, and the
		// steps keep the order in which they are added.
		sequence.AddStep(step);

		// store reference to sequence
		sequences[0] = sequence;

		// sequence with multiple steps
		sequence = new MakerCodingSequence();

		step = new MakerCodingStep();
		step.lcd = new MakerCodingLCD(MakerLCDSpriteFrames.eLCD_SpiralEyes);
		step.audio = new MakerCodingAudio(MakerAudioPhrase.eP2_253_Babble_Medium2);
		step.motors = new MakerCodingMotors(MakerCodingMovement.ForwardFull);
		step.led = new MakerCodingLED(MakerCodingLEDPattern.Blink, Color.red, 0.5f, 1);
		sequence.AddStep(step);

		step = new MakerCodingStep();
		step.lcd = new MakerCodingLCD(MakerLCDSpriteFrames.eLCD_MediumDog_Sneeze);
		step.audio = new MakerCodingAudio(MakerAudioPhrase.eP2_132_Sneeze_Medium3);
		step.motors = new MakerCodingMotors(MakerCodingMovement.Backward);
		step.led = new MakerCodingLED(MakerCodingLEDPattern.Blink, Color.green, 0.5f, 2);
		sequence.AddStep(step);

		// store reference to sequence
		sequences[1] = sequence;

		// another sequence with multiple steps
		sequence = new MakerCodingSequence();

		step = new MakerCodingStep();
		step.lcd = new MakerCodingLCD(MakerLCDSpriteFrames.eLCD_SmallDog_Annoyed);
		step.audio = new MakerCodingAudio(MakerAudioPhrase.eP1_218_Howl_Small2);
		step.motors = new MakerCodingMotors(MakerCodingMovement.ForwardFull);
		step.led = new MakerCodingLED(MakerCodingLEDPattern.On, Color.red, 0.5f, 1);
		sequence.AddStep(step);

		step = new MakerCodingStep();
		step.lcd = new MakerCodingLCD(MakerLCDSpriteFrames.eLCD_SmallDog_Scared);
		step.audio = new MakerCodingAudio(MakerAudioPhrase.eP1_211_CrazyLaugh_Small1);
		step.motors = new MakerCodingMotors(MakerCodingMovement.Backward);
		step.led = new MakerCodingLED(MakerCodingLEDPattern.Off, Color.green, 0.5f, 2);
		sequence.AddStep(step);

		step = new MakerCodingStep();
		step.lcd = new MakerCodingLCD(MakerLCDSpriteFrames.eLCD_SmallDog_BigHowl);
		step.audio = new MakerCodingAudio(MakerAudioPhrase.eP1_217_Howl_Small1);
		step.motors = new MakerCodingMotors(MakerCodingMovement.ForwardHalf);
		step.led = new MakerCodingLED(MakerCodingLEDPattern.On, Color.blue, 0.5f, 1);
		sequence.AddStep(step);

		// store reference to sequence
		sequences[2] = sequence;
	}

}
