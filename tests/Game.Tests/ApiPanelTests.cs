// Job 24: the toy API test panels (MakerAPITestSection*) send their packets to the simulated toy and show its answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using valvorio.ble;
using Xunit;

// The panels' scene part: objects built inactive, fields set, then activated as a loaded scene would.
static class Ui
{
	public static SimulatedToy Toy => SimulatedToy.Instance;

	// The app starts (MakerAPI's initializer), finds the simulated toy, connects and pairs.
	public static MakerAPI Pair()
	{
		SimulatedToy.Reset();
		// MakerAPI's non-public static Load is reached through reflection, and the next line reads
		// MakerAPI.instance, so Load has to run first.
		typeof(MakerAPI).GetMethod("Load", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
		var api = MakerAPI.instance;
		// Error level keeps pairing quiet; the storage tests raise it to Warning before they count
		// "Stored" lines in the captured console.
		api.logLevel = MakerLogLevel.Error;
		// Engine steps and 0.1 s and 3 s of engine time separate scan, connect and pairing; the
		// assert then fails the constructor, and so every test, if the toy is not connected,
		// paired and awake.
		Engine.Step();
		api.ScanForToys(5f);
		Engine.Step();
		api.ConnectToToy(SimulatedToy.Id);
		Engine.Advance(0.1f);
		api.TriggerFirstTimePairing();
		Engine.Advance(3f);
		Assert.True(api.ToyIsConnectedPairedAndNotSleeping());
		// The handshake's packets and log entries are dropped, so Toy.Received and MakerBLELog
		// hold only what the test's own panels cause.
		Toy.Received.Clear();
		MakerBLELog.Clear();
		return api;
	}

	public static T Add<T>(string name, Component parent = null) where T : Component
	{
		var go = new GameObject(name);
		// Reparenting keeps the world pose, which for objects made at the origin with unit scale
		// leaves the local values unchanged.
		if (parent != null) go.transform.SetParent(parent.transform);
		return go.AddComponent<T>();
	}

	// A button with its label, as the scene's button prefab has it.
	public static Button Button(string name, Component parent = null)
	{
		var b = Add<Button>(name, parent);
		// The child must hold a Text, since Label reads the first Text found under a holder.
		Add<Text>("Text", b);
		return b;
	}

	// A holder with one child per component type (a slider row, a progress bar, a list's content).
	public static Transform Group(string name, Component parent, params Type[] children)
	{
		var holder = new GameObject(name).transform;
		if (parent != null) holder.SetParent(parent.transform);
		// Each child is named by the type's short name (typeof(Slider) gives "Slider"), is made as
		// a root and is then moved under the holder.
		foreach (var t in children) new GameObject(t.Name).AddComponent(t).transform.SetParent(holder);
		return holder;
	}

	public static T Panel<T>(Action<T> fill = null) where T : MonoBehaviour
	{
		var go = new GameObject(typeof(T).Name);
		// The object is inactive while the panel is added and filled, so, as in a loaded scene,
		// the panel wakes only at SetActive(true), with its fields already set.
		go.SetActive(false);
		var panel = go.AddComponent<T>();
		fill?.Invoke(panel);
		go.SetActive(true);
		return panel;
	}

	/// <summary>
	/// Takes the first button of that name under the holder, the holder included, and fires onClick
	/// directly, whatever its interactable is; if none matches, First throws and the test fails.
	/// </summary>
	public static void Tap(Component holder, string name) =>
		holder.GetComponentsInChildren<Button>().First(b => b.name == name).onClick.Invoke();

	/// <summary>
	/// Reads the first Text under the holder; for a button or a Group with a Text child this is its
	/// label.
	/// </summary>
	public static string Label(Component holder) => holder.GetComponentInChildren<Text>().text;

	/// <summary>
	/// Keeps the toy's received packets whose first byte is the opcode, in arrival order; for
	/// example the LED test's { SetLED, 255, 0, 255 }.
	/// </summary>
	public static List<byte[]> Sent(AppToToyOpCodes op) => Toy.Received.Where(p => p[0] == (byte)op).ToList();

	/// <summary>
	/// Every EnqueueSequenceCommand packet is read as 16-bit words after its opcode byte, in
	/// BitConverter's byte order: a 5-byte packet gives (5 - 1) / 2 = 2 words at offsets 1 and 3,
	/// and an odd trailing byte is dropped.
	/// </summary>
	public static List<ushort> Words() => Sent(AppToToyOpCodes.EnqueueSequenceCommand)
		.SelectMany(p => Enumerable.Range(0, (p.Length - 1) / 2).Select(i => BitConverter.ToUInt16(p, 1 + 2 * i))).ToList();
}

/// <summary>
/// xUnit builds a new instance for each test, so the constructor pairs a fresh API and toy before
/// every test.
/// </summary>
public class ApiPanelTests : Sim
{
	static SimulatedToy Toy => Ui.Toy;
	readonly MakerAPI api;

	public ApiPanelTests() { api = Ui.Pair(); }

	// A listing panel: its tab holder, content holder and button prefab.
	static T Listed<T>(Action<T, Transform, Transform, Button> fill) where T : MonoBehaviour =>
		Ui.Panel<T>(p => fill(p, Ui.Group("Tabs", p), Ui.Group("Content", p), Ui.Button("Prefab")));

	/// <summary>
	/// The tab buttons are named by the given strings, which is how the tests later reach them with
	/// Ui.Tap.
	/// </summary>
	static void Tabs(Transform holder, params string[] names) { foreach (var n in names) Ui.Button(n, holder); }

	[Fact]
	public void SensorPanelsShowAccelerometerInputsAndInteractions()
	{
		// Reporting is switched on, the toy sends a reading, and two frames later the readout
		// shows each axis on its own line with a blank line between.
		var accel = Ui.Panel<MakerAPITestSectionAccelerometer>(p => { p.onButton = Ui.Button("On", p); p.offButton = Ui.Button("Off", p); p.readout = Ui.Add<Text>("Readout", p); });
		accel.onButton.onClick.Invoke();
		Toy.SetAccelerometer(10, -20, 64);
		Frames(2);
		Assert.Equal("x: 10\n\ny: -20\n\nz: 64", accel.readout.text);
		accel.offButton.onClick.Invoke();
		// Both packets carry the same first byte, with 1 when the On button is pressed and 0 when
		// Off is pressed, in that order.
		Assert.Equal(new byte[][] { new byte[] { 0x14, 1 }, new byte[] { 0x14, 0 } }, Ui.Sent(AppToToyOpCodes.EnableAccelerometerReporting));
		// The accelerometer panel is hidden here so the end of the test can check that a hidden
		// panel ignores new readings.
		accel.gameObject.SetActive(false);

		var inputs = Ui.Panel<MakerAPITestSectionInputs>(p =>
		{
			p.accelOnButton = Ui.Button("AccelOn", p);
			p.accelOffButton = Ui.Button("AccelOff", p);
			p.micEventPanel = Ui.Add<Image>("Mic", p);
			p.micEventColors = new[] { Color.black, Color.red };
			p.interactionEventPanel = Ui.Add<Image>("Interaction", p);
			Ui.Add<Text>("Text", p.interactionEventPanel);
			p.buttonPrefab = Ui.Button("Prefab");
		});
		Frames(1);
		Toy.Press(MakerToyInputCode.Nose);
		Frames(2);
		// The inputs panel makes one button per input under itself, named after the input; only
		// the pressed Nose turns interactable, and it goes back to not interactable on release.
		var nose = inputs.transform.Find("Nose").GetComponent<Button>();
		Assert.True(nose.interactable);
		Assert.False(inputs.transform.Find("Head").GetComponent<Button>().interactable);
		Toy.Release(MakerToyInputCode.Nose);
		Frames(2);
		Assert.False(nose.interactable);
		// The label is the Text child added to the interaction panel at build time, and shows the
		// interaction that the press and release make.
		Assert.Equal("Interaction: NOSE_PRESS_1_4", Ui.Label(inputs.interactionEventPanel));

		// The inputs panel turns reporting on again: the hidden accelerometer panel keeps its readout.
		inputs.accelOnButton.onClick.Invoke();
		Toy.SetAccelerometer(1, 2, 3);
		Frames(2);
		Assert.Equal("x: 10\n\ny: -20\n\nz: 64", accel.readout.text);
	}

	[Fact]
	public void QueryPanelsShowTheToysAnswers()
	{
		var face = Ui.Panel<MakerAPITestSectionFacePlate>(p => { p.checkButton = Ui.Button("Check", p); p.facePlateText = Ui.Add<Text>("FacePlate", p); });
		var language = Ui.Panel<MakerAPITestSectionLanguage>(p => { p.checkButton = Ui.Button("Check", p); p.languageText = Ui.Add<Text>("Language", p); });
		var personality = Ui.Panel<MakerAPITestSectionPersonality>(p =>
		{
			p.buttonPrefab = Ui.Button("Prefab");
			p.checkPersonalityButton = Ui.Button("Check", p);
			p.currentPersonalityText = Ui.Add<Text>("Personality", p);
		});
		// The toy is made to answer NON_USA, which the language text has to show after the frames
		// below.
		Toy.Language = MakerToyLanguage.NON_USA;
		face.checkButton.onClick.Invoke();
		language.checkButton.onClick.Invoke();
		Ui.Tap(personality, "ROBOT");
		personality.checkPersonalityButton.onClick.Invoke();
		// All three checks are sent before any frame passes, and the two frames let every answer
		// arrive before the texts are read.
		Frames(2);

		// Tapping ROBOT sends exactly one SetPersonality packet: opcode, the personality, then a
		// zero byte.
		Assert.Equal(new byte[] { (byte)AppToToyOpCodes.SetPersonality, (byte)MakerPersonality.ROBOT, 0 }, Ui.Sent(AppToToyOpCodes.SetPersonality).Single());
		Assert.Equal(new[] { "DOG", "NON_USA", "ROBOT" }, new[] { face.facePlateText.text, language.languageText.text, personality.currentPersonalityText.text });
	}

	[Fact]
	public void TabbedListsPlayTheirBucketsScreensAndSounds()
	{
		var emotions = Listed<MakerAPITestSectionEmotions>((p, tabs, content, prefab) =>
		{
			Tabs(tabs, "General", "Small", "Custom");
			(p.tabsHolder, p.contentHolder, p.buttonPrefab) = (tabs, content, prefab);
		});
		var screen = Listed<MakerAPITestSectionScreen>((p, tabs, content, prefab) =>
		{
			Tabs(tabs, "General", "Big");
			(p.tabsHolder, p.contentHolder, p.buttonPrefab, p.defaultToggle) = (tabs, content, prefab, Ui.Add<Toggle>("Default", p));
		});
		var sounds = Listed<MakerAPITestSectionSounds>((p, tabs, content, prefab) =>
		{
			Tabs(tabs, "General", "Robot");
			(p.tabsHolder, p.contentHolder, p.buttonPrefab) = (tabs, content, prefab);
		});

		// Before any tab is chosen the content holds only "_all" buttons, the list of the first
		// tab.
		Assert.DoesNotContain(emotions.contentHolder.GetComponentsInChildren<Button>(), b => !b.name.Contains("_all"));
		Ui.Tap(emotions, "eMenuButton_all");
		Ui.Tap(emotions.tabsHolder, "Custom");
		// A frame passes after each tab switch so the new tab's list is in place before its
		// buttons are tapped.
		Frames(1);
		Ui.Tap(emotions.contentHolder, "GestureZ");
		Ui.Tap(screen.tabsHolder, "Big");
		Frames(1);
		// Every button in the Big tab's list carries "_Big" in its name, so the sneeze tapped next
		// belongs to it.
		Assert.All(screen.contentHolder.GetComponentsInChildren<Button>(), b => Assert.Contains("_Big", b.name));
		Ui.Tap(screen.contentHolder, "eLCD_BigDog_Sneeze");
		Ui.Tap(sounds.contentHolder, "eP0_002_MenuButton");

		// The two buckets arrive in tap order, each id read as a 16-bit word after the opcode
		// byte.
		Assert.Equal(new ushort[] { (ushort)MakerResponseBucket.eMenuButton_all, (ushort)MakerCodingBucketSlot.GestureZ },
			Ui.Sent(AppToToyOpCodes.PlayResponseBucket).Select(p => BitConverter.ToUInt16(p, 1)));
		Assert.Equal((ushort)MakerLCDSpriteFrames.eLCD_BigDog_Sneeze, BitConverter.ToUInt16(Ui.Sent(AppToToyOpCodes.PlayLCD).Single(), 1));
		// The Default toggle is left on (the stub's Toggle starts on), so playing a screen also
		// sends it once as the default.
		Assert.Equal((ushort)MakerLCDSpriteFrames.eLCD_BigDog_Sneeze, BitConverter.ToUInt16(Ui.Sent(AppToToyOpCodes.SetDefaultLCD).Single(), 1));
		Assert.Equal((ushort)MakerAudioPhrase.eP0_002_MenuButton, BitConverter.ToUInt16(Ui.Sent(AppToToyOpCodes.PlayAudioSequence).Single(), 1));
	}

	[Fact]
	public void SignalAndPairingButtonsSendTheirCommands()
	{
		// The signal panel makes its buttons from the prefab, one named after each signal,
		// RCAppModeKeepAlive among them.
		var signals = Ui.Panel<MakerAPITestSectionSignals>(p => p.buttonPrefab = Ui.Button("Prefab"));
		var pairing = Ui.Panel<MakerAPITestSectionPairing>(p => p.buttons = new[] { Ui.Button("Other", p), Ui.Button("ResetAllPairing", p) });
		Ui.Tap(signals, "RCAppModeKeepAlive");
		Ui.Tap(pairing, "Other");
		Ui.Tap(pairing, "ResetAllPairing");
		// No frame passes, so the packets are on the toy as soon as the taps return; only two
		// arrive, so the Other button sends nothing.
		Assert.Equal(new[] { (byte)AppToToyOpCodes.AppModeSignal, (byte)AppToToyOpCodes.UnpairAllDevices }, Toy.Received.Select(p => p[0]));
		Assert.Equal((byte)AppModeSignal.RCAppModeKeepAlive, Toy.Received[0][1]);
	}

	[Fact]
	public void MotionPanelsQueueTheirSequenceWords()
	{
		var custom = Ui.Panel<MakerAPITestSectionCustomSequences>(p => p.buttons = new[] { Ui.Button("Step1", p) });
		var movements = Listed<MakerAPITestSectionMovements>((p, tabs, content, prefab) => (p.contentHolder, p.buttonPrefab) = (content, prefab));
		var step = new MakerCodingStep();
		step.lcd = new MakerCodingLCD(MakerLCDSpriteFrames.eLCD_Robot_IAmARobot);

		Ui.Tap(custom, "Step1");
		Advance(0.2f);
		Assert.Single(Ui.Sent(AppToToyOpCodes.StopSequenceQueuePlayback));
		// Only the first queued word is compared: the step built here with the robot LCD gives it,
		// and the custom panel stops playback first.
		Assert.Equal(step.GetCommands()[0], Ui.Words()[0]);
		Toy.Received.Clear();
		Ui.Tap(movements, "Jolt");
		Advance(0.2f);
		// A movement queues its words with no stop packet, and they match the words the motors
		// helper gives for Jolt.
		Assert.Empty(Ui.Sent(AppToToyOpCodes.StopSequenceQueuePlayback));
		Assert.Equal(MakerCodingMotors.GetCommandsForMovement(MakerCodingMovement.Jolt), Ui.Words());

		Toy.Received.Clear();
		var motors = Ui.Panel<MakerAPITestSectionMotors>(p =>
		{
			p.leftRow = Ui.Group("Left", p, typeof(Slider));
			p.rightRow = Ui.Group("Right", p, typeof(Slider));
			Ui.Group("Value", p.leftRow, typeof(Text));
			Ui.Group("Value", p.rightRow, typeof(Text));
			(p.startButton, p.zeroButton, p.stopButton) = (Ui.Button("Start", p), Ui.Button("Zero", p), Ui.Button("Stop", p));
		});
		var left = motors.leftRow.GetComponentInChildren<Slider>();
		// Both sliders now span -1 to 1 (the stub's maximum stays 1); setting the left one from 0
		// to 1 is a change, so the stub's Slider fires onValueChanged.
		left.minValue = motors.rightRow.GetComponentInChildren<Slider>().minValue = -1f;
		motors.startButton.onClick.Invoke();
		left.value = 1f;
		Advance(0.1f);
		motors.stopButton.onClick.Invoke();
		Advance(0.1f);
		Assert.Equal("1.00", Ui.Label(motors.leftRow.Find("Value")));
		// Distinct keeps each word once in first-sent order, so words repeated while the motors
		// run collapse to the left and right motor words and the stop.
		Assert.Equal(new ushort[] { 0x74FF, 0x7800, (ushort)AppToToyExtendedOpCodes.StopMotors }, Ui.Words().Distinct());
	}

	[Fact]
	public void LedPanelSendsTheChosenColourAndPattern()
	{
		var led = Ui.Panel<MakerAPITestSectionLED>(p =>
		{
			p.colorBar = Ui.Add<Image>("ColorBar", p);
			p.redRow = Ui.Group("Red", p, typeof(Slider));
			p.greenRow = Ui.Group("Green", p, typeof(Slider));
			p.blueRow = Ui.Group("Blue", p, typeof(Slider));
			foreach (var row in new[] { p.redRow, p.greenRow, p.blueRow })
			{
				// The panel object is inactive during fill, so the slider can only be found when
				// inactive objects are searched too.
				row.GetComponentInChildren<Slider>(true).maxValue = 255f;
				Ui.Group("Value", row, typeof(Text));
			}
			p.colorButtonsGrid = Ui.Group("Colors", p);
			// The grid button carries an Image coloured magenta, the colour the panel applies when
			// the button is tapped.
			Ui.Button("Magenta", p.colorButtonsGrid).gameObject.AddComponent<Image>().color = Color.magenta;
			p.patternButtons = new[] { Ui.Button("On", p), Ui.Button("Off", p) };
		});
		Ui.Tap(led.colorButtonsGrid, "Magenta");
		Ui.Tap(led, "On");
		Frames(2);
		Assert.Equal("255", Ui.Label(led.blueRow.Find("Value")));
		// Magenta is (1, 0, 1), scaled by 255 to the 255, 0, 255 that follow the opcode; Last
		// takes the newest SetLED packet.
		Assert.Equal(new byte[] { (byte)AppToToyOpCodes.SetLED, 255, 0, 255 }, Ui.Sent(AppToToyOpCodes.SetLED).Last());
		// The chosen pattern's button is made not interactable, so On, tapped above, is the one
		// turned off.
		Assert.False(led.patternButtons[0].interactable);
	}

	[Fact]
	public void SlotsPanelListsActiveSlotsAndResetsThem()
	{
		var slots = Listed<MakerAPITestSectionSlots>((p, tabs, content, prefab) =>
			(p.tabsHolder, p.contentHolder, p.buttonPrefab, p.loadingIndicator, p.resetButton) = (tabs, content, prefab, Ui.Group("Loading", p).gameObject, Ui.Button("Reset", p)));
		Frames(2);
		// After two frames the first tab lists three buttons.
		Assert.Equal(3, slots.contentHolder.GetComponentsInChildren<Button>().Length);
		Ui.Tap(slots.tabsHolder, "BKT");
		// The loading indicator shows as soon as the BKT tab is tapped, before any answer arrives.
		Assert.True(slots.loadingIndicator.activeSelf);
		Frames(2);
		var active = slots.contentHolder.GetComponentsInChildren<Button>().Select(b => b.interactable).ToList();
		// The BKT tab lists 64 slots, and only the first ten are interactable on this toy.
		Assert.Equal(Enumerable.Range(0, 64).Select(i => i < 10), active);
		Assert.False(slots.loadingIndicator.activeSelf);

		// After the reset the list is refreshed by switching tabs away and back; three frames
		// later the toy has no slots and no button is interactable.
		slots.resetButton.onClick.Invoke();
		Ui.Tap(slots.tabsHolder, "PIM");
		Ui.Tap(slots.tabsHolder, "BKT");
		Frames(3);
		Assert.Empty(Toy.Slots);
		Assert.DoesNotContain(slots.contentHolder.GetComponentsInChildren<Button>(), b => b.interactable);
	}

	static T Store<T>(params string[] buttons) where T : MakerAPITestSection => Ui.Panel<T>(p =>
	{
		var progress = Ui.Group("Progress", p, typeof(Slider), typeof(Text));
		// The progress holder is set through reflection by its field name, so any T used here
		// needs a public field called progressIndicator.
		typeof(T).GetField("progressIndicator").SetValue(p, progress.gameObject);
		foreach (var name in buttons) Ui.Button(name, p);
	});

	/// <summary>
	/// Counts the captured console lines that contain the text; two stores logging "BKT Stored"
	/// give 2.
	/// </summary>
	static int Printed(StringWriter output, string line) => output.ToString().Split('\n').Count(l => l.Contains(line));

	[Fact]
	public void FilePanelsStoreOnTheToyAndShowProgress()
	{
		var appData = Ui.Panel<MakerAPITestSectionAppData>(p =>
		{
			foreach (var side in new[] { "Save", "Load" })
			{
				// No fields are assigned: the children carry the names, such as SaveButton and
				// SaveProgress, that the taps and lookups below use.
				Ui.Add<InputField>(side + "InputField", p);
				Ui.Add<Text>(side + "Info", p);
				Ui.Button(side + "Button", p);
				Ui.Group(side + "Progress", p, typeof(Slider), typeof(Text));
			}
		});
		Frames(1);
		Ui.Tap(appData, "SaveButton");
		Advance(1f);
		// The save writes the UTF-8 bytes of the device id to APP slot 0; the id is a hex SHA-1
		// digest, 40 characters, so the info reads "40 bytes".
		Assert.Equal(System.Text.Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier), Toy.Slots[(MakerSlotType.APP, 0)]);
		Assert.Equal(SystemInfo.deviceUniqueIdentifier.Length + " bytes", Ui.Label(appData.transform.Find("SaveInfo")));
		Assert.Equal("Save Complete", Ui.Label(appData.transform.Find("SaveProgress")));
		appData.gameObject.SetActive(false);

		var personality = Store<MakerAPITestSectionStorePersonality>("1-Robot-Ouch", "2-Small-Custom");
		Ui.Tap(personality, "1-Robot-Ouch");
		Advance(0.1f);
		Assert.Equal("Save Complete", appData.transform.Find("SaveProgress").GetComponentInChildren<Text>(true).text); // the hidden panel follows no transfer
		Advance(2f);
		Ui.Tap(personality, "2-Small-Custom");
		Advance(2f);
		// The bucket for an interaction is read as a 16-bit word at the interaction's index times
		// 10 within the stored PIM slot.
		Assert.Equal((ushort)MakerResponseBucket.eOuch_robot, BitConverter.ToUInt16(Toy.Slots[(MakerSlotType.PIM, 1)], (int)MakerToyInteraction.NOSE_PRESS_1_4 * 10));
		Assert.Equal((ushort)MakerCodingBucketSlot.GestureSwipeRight, BitConverter.ToUInt16(Toy.Slots[(MakerSlotType.PIM, 2)], (int)MakerToyInteraction.TAIL_ATTACHED * 10));
		Assert.Equal("Complete!", Ui.Label(personality.progressIndicator.transform));
		personality.gameObject.SetActive(false);

		// The audio panel listens while enabled, so each of two stores completes and is logged once.
		var output = new StringWriter();
		var console = Console.Out;
		// Console output is captured so the "Stored" lines logged at Warning can be counted; it is
		// restored before the checks.
		Console.SetOut(output);
		api.logLevel = MakerLogLevel.Warning;
		var audio = Store<MakerAPITestSectionStoreAudio>("12-Store-0", "13-Store-0", "12-Play");
		audio.audioFiles = new[] { new TextAsset(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20 }) };
		Ui.Tap(audio, "12-Store-0");
		Advance(1f);
		Assert.Equal("Complete!", Ui.Label(audio.progressIndicator.transform));
		Ui.Tap(audio, "13-Store-0");
		Advance(1f);
		Console.SetOut(console);
		Assert.Equal("Complete!", Ui.Label(audio.progressIndicator.transform));
		Assert.Equal(audio.audioFiles[0].bytes, Toy.Slots[(MakerSlotType.A18, 13)]);
		// Each of the two stores logs "BKT Stored" exactly once, so a listener left behind would
		// show as an extra line.
		Assert.Equal(2, Printed(output, "BKT Stored"));
		Ui.Tap(audio, "12-Play");
		// Play sends 959 plus the slot number: 971 for slot 12.
		Assert.Equal((ushort)(959 + 12), BitConverter.ToUInt16(Ui.Sent(AppToToyOpCodes.PlayAudioSequence).Single(), 1));
	}

	[Fact]
	public void StoreSequencePanelStoresABucketThatPlaysTheSequence()
	{
		var output = new StringWriter();
		var console = Console.Out;
		Console.SetOut(output);
		api.logLevel = MakerLogLevel.Warning;
		var panel = Store<MakerAPITestSectionStoreSequence>("13-Store-0", "12-Store-1", "12-Play");
		Ui.Tap(panel, "13-Store-0");
		Advance(2f);
		Ui.Tap(panel, "12-Store-1");
		Advance(2f);
		Console.SetOut(console);
		// Each of the two stores logs one HLS and one BKT line, two of each in all.
		Assert.Equal(new[] { 2, 2 }, new[] { Printed(output, "HLS Stored"), Printed(output, "BKT Stored") });
		Assert.Equal("Complete!", Ui.Label(panel.progressIndicator.transform));
		Assert.Equal(new byte[] { 0xCB, 0x03, 0xFF, 0xFF }, Toy.Slots[(MakerSlotType.BKT, 12)]);
		Assert.NotEmpty(Toy.Slots[(MakerSlotType.HLS, 12)]);

		Ui.Tap(panel, "12-Play");
		Advance(0.1f);
		Assert.Equal((ushort)(959 + 12), BitConverter.ToUInt16(Ui.Sent(AppToToyOpCodes.PlayResponseBucket).Single(), 1));
		// Only 0.1 s have passed since Play, so none of the last three logged packets may be
		// SequenceHasEnded.
		Assert.DoesNotContain(MakerBLELog.GetEntries().OfType<BLELogEntryPacket>().TakeLast(3), e => e.opCodeName == "SequenceHasEnded");
	}
}
