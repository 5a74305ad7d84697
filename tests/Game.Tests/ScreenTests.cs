// Jobs 11, 12 and 13: the Coding, Emotion and Controller screens program and drive the simulated toy.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using valvorio.ble;
using Xunit;

// The app is online with the simulated toy set up, its tutorials done; screens are built from the scene's part.
public abstract class ScreenSim : Sim
{
	protected static SimulatedToy Toy => SimulatedToy.Instance;
	protected readonly Transform Prefabs;

	protected ScreenSim()
	{
		SimulatedToy.Reset();
		Boot("Loader");
		MakerAPI.instance.logLevel = MakerLogLevel.Error;
		foreach (var s in new[] { "connection", "coding", "codingsecond", "codingthird", "programming", "programmingsecond", "programmingthird", "controller", "controllergesture" })
			SaveManager.AddSectionComplete(s);
		// Prefab assets: templates under an inactive holder, so only their copies live in the scene.
		Prefabs = new GameObject("Prefabs").transform;
		Prefabs.gameObject.SetActive(false);
	}

	// A screen object of the scene, inactive until Activate.
	protected static T Make<T>(string name) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	// As a loaded scene: references still empty get blank children carrying the declared component (and
	// theirs), then the screen objects are activated.
	protected static void Activate(params Component[] screens)
	{
		foreach (var c in screens) Fill(c, 1);
		foreach (var c in screens) c.gameObject.SetActive(true);
	}

	static void Fill(Component c, int depth)
	{
		foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			var t = f.FieldType;
			if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(HideInInspector)) || f.GetValue(c) is UnityEngine.Object o && o != null
				|| t != typeof(GameObject) && (t.IsAbstract || !typeof(Component).IsAssignableFrom(t))) continue;
			var go = SceneParts.Add(c.transform, f.Name);
			object v = t == typeof(GameObject) ? go : go.GetComponent(t) ?? go.AddComponent(t);
			f.SetValue(c, v);
			if (depth > 0 && v is Component child && !(v is Transform)) Fill(child, depth - 1);
		}
	}

	// A touch that goes down on the item, moves up out of the tray, over to the target and lifts there.
	protected static void Drag(tk2dUIItem item, Vector3 target)
	{
		Vector3 from = item.transform.position;
		Input.mousePosition = from;
		item.Press(from);
		Frames(1);
		Input.mousePosition = from + Vector3.up * 100f;
		Frames(2);
		Input.mousePosition = target;
		Advance(1f);
		item.Lift();
	}

	protected static ushort[] Words(AppToToyOpCodes op) => Toy.Received.Where(p => p[0] == (byte)op)
		.SelectMany(p => Enumerable.Range(0, (p.Length - 1) / 2).Select(i => BitConverter.ToUInt16(p, 1 + i * 2))).ToArray();

	// A code of one column holding the movement, saved for the gesture as the Coding screen saves it.
	protected void SaveCode(string gesture, string movement)
	{
		var json = JSON.Parse("{\"Node0\":{\"x\":0,\"y\":0,\"code\":\"Motion\",\"dog\":\"Default\",\"node\":\"" + movement + "\",\"pattern\":\"\"}}");
		Directory.CreateDirectory(Path.GetDirectoryName(SavePath("coding/" + gesture)));
		json.SaveToFile(SavePath("coding/" + gesture));
	}

	protected string SavePath(string file) => Path.Combine(DataPath, "localuser", ToyManager.instance.LoadedSaveID, file + ".json");
}

public class CodingTests : ScreenSim
{
	CodingNodes nodes;
	CodingTray tray;

	// The Coding scene's part: the grid (CodingNodes), the tray (CodingTray), the gesture panel and their prefabs.
	void Build()
	{
		var hex = SceneParts.Add(Prefabs, "Hex", typeof(tk2dSprite), typeof(tk2dUIItem), typeof(HexInfo));
		foreach (var child in new[] { "Border", "Border/Pip1", "Border/Pip2", "Border/Pip3", "Border/Pip4", "Icon", "Glow" })
			SceneParts.Add(hex.transform, child, typeof(tk2dSprite));
		var particle = SceneParts.Add(Prefabs, "Particle", typeof(tk2dSprite));
		nodes = Make<CodingNodes>("Nodes");
		tray = Make<CodingTray>("Tray");
		var gestures = Make<CodingGestures>("Gestures");
		var confirm = Make<CodingConfirm>("Confirm");
		nodes.HexPrefab = tray.HexPrefab = hex;
		nodes.NodePrefab = SceneParts.Add(Prefabs, "Node", typeof(tk2dSprite), typeof(CodingNode), typeof(MeshRenderer), typeof(MeshFilter));
		nodes.ResetPrefab = SceneParts.Add(Prefabs, "Reset");
		SceneParts.Add(Prefabs, "Reset/ResetButton/Icon");
		SceneParts.Add(Prefabs, "Reset/ResetButton", typeof(tk2dUIItem));
		nodes.ConnectionPrefab = SceneParts.Add(Prefabs, "Connection", typeof(tk2dSprite));
		SceneParts.Add(Prefabs, "Connection/Link", typeof(tk2dSprite));
		nodes.PlayheadPrefab = SceneParts.Add(Prefabs, "Playhead/Spinner").transform.parent.gameObject;
		nodes.GlowPrefab = SceneParts.Add(Prefabs, "ColumnGlow", typeof(tk2dSprite), typeof(CodingPlayhead));
		nodes.GlowPrefab.GetComponent<CodingPlayhead>().ParticlePrefab = tray.ParticlePrefab = particle;
		nodes.tileWidth = nodes.tileHeight = 200f;
		nodes.Tray = tray;
		nodes.Confirm = confirm;
		tray.Nodes = gestures.Nodes = confirm.Nodes = nodes;
		tray.EmptyHexPrefab = SceneParts.Add(Prefabs, "EmptyHex", typeof(tk2dSprite));
		SceneParts.Add(Prefabs, "EmptyHex/Icon", typeof(tk2dSprite));
		foreach (var name in new[] { "SelectorCodeExtension", "SelectorDogExtension", "NodeCodeExtension", "NodeDogExtension" })
			SceneParts.Add(tray.transform, name, typeof(tk2dSlicedSprite));
		SceneParts.Add(gestures.transform, "Grid/Gesture", typeof(tk2dSprite));
		SceneParts.Add(gestures.transform, "GestureScroller", typeof(BoxCollider2D));
		Activate(nodes, tray, gestures, confirm);
	}

	HexInfo HexAt(int x, int y) => nodes.FindNode(x, y)?.transform.Find("Hex")?.GetComponent<HexInfo>();

	[Fact]
	public void CodingScreen()
	{
		Online();
		Build();
		Advance(1f);
		// A Motion tile dragged from the tray onto the empty slot of gesture-v's grid.
		var tile = tray.TrayButtonContainer.GetComponentsInChildren<HexInfo>().First(h => h.NodeType == "ForwardFull");
		Drag(tile.GetComponent<tk2dUIItem>(), nodes.FindNode(0, 0).transform.position);
		Assert.Equal("ForwardFull", HexAt(0, 0).NodeType);
		var saved = JSONNode.LoadFromFile(SavePath("coding/gesture-v"));
		Assert.Equal("Motion", saved["Node0"]["code"].Value);
		Advance(8f);
		Assert.Equal(CodeManager.BuildCode("gesture-v").GetByteArray(), Toy.Slots[(MakerSlotType.HLS, 0)]);

		// Play sends the code's words to the toy's sequence queue.
		Toy.Received.Clear();
		Tap(nodes.startNode.GetComponent<tk2dUIItem>());
		Advance(1f);
		Assert.Equal(CodeManager.BuildCode("gesture-v").GetCommands(), Words(AppToToyOpCodes.EnqueueSequenceCommand));

		// A drawn gesture switches to its own (empty) code; drawing gesture-v brings the tile back.
		GestureBehaviour.Recognize("gesture-swipe-right");
		Advance(1f);
		Assert.Equal("gesture-swipe-right", ToyManager.instance.LoadedGesture);
		Assert.Null(HexAt(0, 0));
		GestureBehaviour.Recognize("gesture-v");
		Advance(1f);
		Assert.Equal("ForwardFull", HexAt(0, 0).NodeType);
	}

	// A step for each used column, in column order whatever the file's order: LCD names by dog, a Light's
	// pattern and colour for its column, the LED off in a column without one; no saved code plays nothing.
	[Fact]
	public void BuildCodeMakesAStepPerColumn()
	{
		var steps = CodeManager.BuildCode(JSON.Parse(@"{
			""a"": {""x"": 3, ""y"": 0, ""code"": ""Motion"", ""dog"": ""Default"", ""node"": ""Jolt"", ""pattern"": """"},
			""b"": {""x"": 0, ""y"": 0, ""code"": ""LCD"", ""dog"": ""Robot"", ""node"": ""Angry"", ""pattern"": """"},
			""c"": {""x"": 0, ""y"": 1, ""code"": ""Light"", ""dog"": ""Default"", ""node"": ""Red"", ""pattern"": ""Blink""},
			""d"": {""x"": 0, ""y"": -1, ""code"": ""Sound"", ""dog"": ""Small"", ""node"": ""eP1_119_Happy_Small2"", ""pattern"": """"},
			""e"": {""x"": 1, ""y"": 0, ""code"": ""LCD"", ""dog"": ""Big"", ""node"": ""Sad"", ""pattern"": """"}}")).steps;
		Assert.Equal(3, steps.Count);
		Assert.Equal(MakerLCDSpriteFrames.eLCD_Robot_Angry, steps[0].lcd.animation);
		Assert.Equal(MakerAudioPhrase.eP1_119_Happy_Small2, steps[0].audio.audioPhrase);
		Assert.Equal((MakerCodingLEDPattern.Blink, CuriousUtilities.GetRGBColor(242, 94, 44)), (steps[0].led.pattern, steps[0].led.color));
		Assert.Equal(MakerLCDSpriteFrames.eLCD_BigDog_Sad, steps[1].lcd.animation);
		Assert.Equal((MakerCodingLEDPattern.Off, Color.black), (steps[1].led.pattern, steps[1].led.color));
		Assert.Equal(MakerCodingMovement.Jolt, steps[2].motors.movement);
		Assert.Empty(CodeManager.BuildCode("gesture-w").steps);
	}
}

public class EmotionTests : ScreenSim
{
	EmotionTray tray;
	tk2dUIItem nose;

	EmotionProfileMenu menu;

	// The Emotion scene's part: the manager, the tray with its prefabs and one body location, the Nose; the profile
	// menu, closed, so its buttons' colliders are off.
	void Build()
	{
		menu = Make<EmotionProfileMenu>("ProfileMenu");
		SceneParts.Add(menu.transform, "Empty", typeof(tk2dSprite));
		menu.items = new[] { menu.gameObject.AddComponent<tk2dUIItem>() }.Concat(new[] { "Profile1Button", "Profile2Button", "Profile3Button" }
			.Select(n => SceneParts.Add(menu.transform, n, typeof(tk2dUIItem), typeof(tk2dSprite), typeof(BoxCollider2D)).GetComponent<tk2dUIItem>())).ToArray();
		foreach (var collider in menu.GetComponentsInChildren<Collider2D>(true)) collider.enabled = false;
		var button = SceneParts.Add(Prefabs, "TrayButton", typeof(EmotionInfo), typeof(tk2dSprite), typeof(tk2dUIItem));
		foreach (var child in new[] { "Trash", "Border", "Icon" }) SceneParts.Add(button.transform, child, typeof(tk2dSprite));
		var ui = Make<EmotionUIManager>("EmotionUIManager");
		ui.emotionTray = tray = Make<EmotionTray>("Tray");
		tray.TrayButtonPrefab = button;
		tray.ParticlePrefab = SceneParts.Add(Prefabs, "Particle", typeof(tk2dSprite));
		tray.PopupPrefab = SceneParts.Add(Prefabs, "Popup/Flipper", typeof(tk2dSprite)).transform.parent.gameObject;
		SceneParts.Add(Prefabs, "Popup/Bubble", typeof(tk2dSlicedSprite));
		SceneParts.Add(Prefabs, "Popup/Bubble/Shadow", typeof(tk2dSlicedSprite));
		SceneParts.Add(Prefabs, "Popup/Bubble/Slots");
		tray.PopupSlotPrefab = SceneParts.Add(Prefabs, "PopupSlot/Text", typeof(Text)).transform.parent.gameObject;
		SceneParts.Add(Prefabs, "PopupSlot/Slot", typeof(EmotionDropZone));
		tray.EmptyTraySlotPrefab = SceneParts.Add(Prefabs, "EmptySlot", typeof(MeshRenderer));
		SceneParts.Add(Prefabs, "EmptySlot/Icon", typeof(tk2dSprite));
		nose = SceneParts.Add(tray.transform, "Nose", typeof(tk2dUIItem), typeof(tk2dSprite)).GetComponent<tk2dUIItem>();
		SceneParts.Add(nose.transform, "Circle", typeof(tk2dSprite));
		SceneParts.Add(nose.transform, "Pulse", typeof(EmotionLocationPulse));
		SceneParts.Add(nose.transform, "Signal", typeof(EmotionLocationSignal)).GetComponent<EmotionLocationSignal>().SignalPrefab = SceneParts.Add(Prefabs, "Line", typeof(tk2dSprite));
		tray.Locations = new[] { nose };
		menu.tray = tray;
		Activate(ui, tray, menu);
		Advance(1.5f);
	}

	[Fact]
	public void EmotionScreen()
	{
		Online();
		Build();
		// The Nose location opens its inputs; an emotion of the Small tab is dragged onto "Tap 1-4".
		Tap(nose);
		Advance(1f);
		var wakeup = tray.TrayButtonContainer.GetComponentsInChildren<EmotionInfo>().First(i => i.EmotionType == "eWakeup");
		Drag(wakeup.GetComponent<tk2dUIItem>(), tray.transform.Find("Popup/Bubble/Slots/Tap 1-4/Slot").position);
		var saved = JSONNode.LoadFromFile(SavePath("emotion/CUSTOM_1"));
		Assert.Equal("Small", saved["Nose"]["Tap 1-4"]["dog"].Value);
		Assert.Equal("eWakeup", saved["Nose"]["Tap 1-4"]["emotion"].Value);
		Advance(8f);
		Assert.Equal(MakerPersonality.CUSTOM_1, Toy.Personality);
		Assert.Equal(CodeManager.BuildPersonality("CUSTOM_1").GetByteArray(), Toy.Slots[(MakerSlotType.PIM, 0)]);

		// With the bubble closed, a tap on the toy's nose signals the Nose location and opens its inputs.
		Tap(tray.Background);
		Advance(1f);
		Assert.Null(tray.transform.Find("Popup"));
		Toy.Press(MakerToyInputCode.Nose);
		Frames(2);
		Toy.Release(MakerToyInputCode.Nose);
		for (int i = 0; i < 300 && tray.transform.Find("Popup") == null; i++) Frames(1);
		Assert.NotNull(tray.transform.Find("Popup"));
		Assert.Equal(6, nose.transform.Find("Signal").childCount);

		// A tap on a profile button of the closed menu switches nothing; with the menu open it loads that profile.
		var profile2 = menu.items[2];
		Tap(profile2);
		Assert.Equal("CUSTOM_1", ToyManager.instance.LoadedProfile);
		Tap(menu.items[0]);
		Advance(0.5f);
		Tap(profile2);
		Assert.Equal("CUSTOM_2", ToyManager.instance.LoadedProfile);
	}

	// Each input feeds its interactions (both ears share Ear, Tap 7+ feeds the 8-plus taps), an emotion its
	// bucket for the dog, a gesture its coding bucket, an empty input no response; no saved profile, the default.
	[Fact]
	public void BuildPersonalityMapsInputsToInteractions()
	{
		var profile = JSON.Parse(Resources.Load<TextAsset>("Templates/Emotion/emotion-profile").text);
		(profile["Ear"]["On"]["dog"], profile["Ear"]["On"]["emotion"]) = ("Robot", "eHappy");
		(profile["Nose"]["Tap 7+"]["dog"], profile["Nose"]["Tap 7+"]["emotion"]) = ("Medium", "eSleepy");
		(profile["Back"]["Pet"]["dog"], profile["Back"]["Pet"]["emotion"]) = ("Gestures", "gesture-swipe-up");
		byte[] pim = CodeManager.BuildPersonality(profile).GetByteArray();
		ushort Cell(MakerToyInteraction i) => BitConverter.ToUInt16(pim, (int)i * 10);
		Assert.Equal((ushort)MakerResponseBucket.eHappy_robot, Cell(MakerToyInteraction.LEFT_EAR_ATTACHED));
		Assert.Equal((ushort)MakerResponseBucket.eHappy_robot, Cell(MakerToyInteraction.RIGHT_EAR_ATTACHED));
		Assert.Equal((ushort)MakerResponseBucket.eSleepy_medium, Cell(MakerToyInteraction.NOSE_PRESS_8_PLUS));
		Assert.Equal((ushort)MakerCodingBucketSlot.GestureSwipeUp, Cell(MakerToyInteraction.BACK_TO_HEAD));
		Assert.Equal(MakerToyPIM.NULL_RESPONSE, Cell(MakerToyInteraction.NOSE_PRESS_1_4));
		Assert.Equal(new MakerToyPIM().GetByteArray(), CodeManager.BuildPersonality("CUSTOM_3").GetByteArray());
	}

	// programming-challenge-2: Head Pet and Back Pet play gesture codes that turn 360 one of each way.
	[Theory]
	[InlineData("Clockwise360", "CounterClockwise360", true)]
	[InlineData("CounterClockwise360", "Clockwise360", true)]
	[InlineData("CounterClockwise360", "CounterClockwise360", false)]
	public void OppositeTurnsEarnProgrammingChallenge2(string head, string back, bool earned)
	{
		SaveCode("gesture-z", head);
		SaveCode("gesture-w", back);
		var profile = JSON.Parse(Resources.Load<TextAsset>("Templates/Emotion/emotion-profile").text);
		profile["Head"]["Pet"]["emotion"] = "gesture-z";
		profile["Back"]["Pet"]["emotion"] = "gesture-w";
		profile.SaveToFile(SavePath("emotion/CUSTOM_1"));
		Build();
		Assert.Equal(earned, SaveManager.CheckBadgeEarned("programming", "programming-challenge-2"));
	}
}

public class ControllerTests : ScreenSim
{
	ControllerUIManager ui;

	// The Controller scene's part: the manager with its sticks, colour wheel and arrows, an emotion button,
	// the gesture pad and the toy's status panel.
	void Build()
	{
		ui = Make<ControllerUIManager>("ControllerUIManager");
		ui.controlItems = new[] { "LeftStick", "RightStick" }.Select(n => SceneParts.Add(ui.transform, "Sticks/" + n, typeof(tk2dUIItem), typeof(ControlItem)).GetComponent<tk2dUIItem>()).ToArray();
		ui.colorArrows = new[] { "Arrow-Up", "Arrow-Down" }.Select(n => SceneParts.Add(ui.transform, n, typeof(tk2dUIItem)).GetComponent<tk2dUIItem>()).ToArray();
		// The wheel's art: a grey centre, orange above it and green below.
		var wheel = new Texture2D(0, 0);
		wheel.LoadImage(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "wheel.png")));
		SceneParts.Add(ui.transform, "colorWheel", typeof(tk2dSpriteFromTexture)).GetComponent<tk2dSpriteFromTexture>().texture = wheel;
		foreach (var input in new[] { "Nose", "Left Ear", "Right Ear", "Tail", "Face", "Back", "Head" }) SceneParts.Add(ui.transform, "DogStatus/" + input, typeof(tk2dSprite));
		foreach (var axis in new[] { "x", "y", "z", "position" }) SceneParts.Add(ui.transform, "Readout/" + axis, typeof(Text));
		SceneParts.Add(ui.transform, "gestureItem/Gesture", typeof(tk2dSprite));
		var trail = SceneParts.Add(ui.transform, "trailObject", typeof(TrailRenderer), typeof(RadiateRings));
		SceneParts.Add(trail.transform, "Circle", typeof(tk2dSprite));
		trail.GetComponent<RadiateRings>().RingPrefab = SceneParts.Add(Prefabs, "Ring", typeof(tk2dSprite));
		var emotion = SceneParts.Add(ui.transform, "EmotionButton", typeof(tk2dUIItem), typeof(tk2dSprite));
		SceneParts.Add(emotion.transform, "Icon", typeof(tk2dSprite)).GetComponent<tk2dSprite>().SetSprite("eHappy");
		ui.items = new[] { emotion.GetComponent<tk2dUIItem>() };
		Activate(ui);
		Advance(0.5f);
	}

	[Fact]
	public void ControllerScreen()
	{
		Online();
		SaveCode("gesture-v", "Jolt");
		Build();
		var api = MakerAPI.instance;
		// The left stick pushed to the top of its track drives the left motor at full power.
		Toy.Received.Clear();
		var left = ui.controlItems[0];
		left.Press(left.transform.position + Vector3.up * 300f);
		Advance(0.5f);
		left.Lift();
		Assert.Contains((ushort)((ushort)AppToToyExtendedOpCodes.SetLeftMotorPower | 255), Words(AppToToyOpCodes.EnqueueSequenceCommand));

		// The Arrow-Down switches the wheel's colour to Blink: the LED goes on and off.
		Advance(1f);
		Toy.Received.Clear();
		Tap(ui.colorArrows[1]);
		Advance(2f);
		Assert.InRange(Toy.Received.Count(p => p[0] == (byte)AppToToyOpCodes.SetLED), 3, 5);

		// The emotion button plays its bucket for the medium dog; a stroke on the pad recognised as gesture-v plays its code.
		Toy.Received.Clear();
		Tap(ui.items[0]);
		Advance(0.5f);
		Assert.Equal(BitConverter.GetBytes((ushort)MakerResponseBucket.eHappy_medium), Toy.Received.Single(p => p[0] == (byte)AppToToyOpCodes.PlayResponseBucket).Skip(1));
		Toy.Received.Clear();
		var pad = ui.gestureItem;
		pad.Press(pad.transform.position);
		GestureBehaviour.Recognize("gesture-v");
		Advance(0.5f);
		pad.Lift();
		Assert.Equal(CodeManager.BuildCode("gesture-v").GetCommands(), Words(AppToToyOpCodes.EnqueueSequenceCommand));
	}

	// pro-driver needs Blink with a colour picked off the wheel's centre: Blink at the centre earns nothing; a pick
	// above the centre sends the wheel's orange to the toy, and Blink with it earns the badge.
	[Fact]
	public void ProDriverNeedsBlinkWithAColourPickedOffTheCentre()
	{
		Online();
		Build();
		Tap(ui.colorArrows[1]);
		Advance(2f);
		Assert.False(SaveManager.CheckBadgeEarned("controller", "pro-driver"));

		Toy.Received.Clear();
		ui.colorWheel.Press(ui.colorWheel.transform.position + Vector3.up * 200f);
		Advance(0.5f);
		ui.colorWheel.Lift();
		Assert.Contains(Toy.Received, p => p.SequenceEqual(new byte[] { (byte)AppToToyOpCodes.SetLED, 242, 94, 44 }));
		Assert.True(SaveManager.CheckBadgeEarned("controller", "pro-driver"));
	}
}
