// Jobs 16, 17 and 18: the Fetch, House and Simon games with the simulated toy. Their scenes are not here:
// each test builds what the game's code looks up (inactive, fields set, then activated).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using valvorio.ble;
using Xunit;
using static SceneParts;

/// <summary>
/// Each test opens its scene with Open, builds the parts the game's code looks up, goes Online, and
/// then reads what reached the simulated toy through Buckets and SequenceWords.
/// </summary>
public class GameTests : Sim
{
	/// <summary>
	/// Every helper reads this one instance, and Open calls Reset on it before the scene boots.
	/// </summary>
	static SimulatedToy Toy => SimulatedToy.Instance;

	// The scene loads; its content (built by the test) comes with it.
	static void Open(string scene, string sectionDone = null)
	{
		// Reset runs before Boot, so anything the scene sends while loading reaches the toy after
		// the reset.
		SimulatedToy.Reset();
		Boot(scene);
		// The section is marked complete only after Boot. A null sectionDone, as in the Fetch
		// test, skips this step.
		if (sectionDone != null) SaveManager.AddSectionComplete(sectionDone);
	}

	/// <summary>
	/// The bubble prefab has three holders, each with a Bubble child, but only Holder3's Bubble
	/// gets a sprite Icon. The Fetch toy location and the House tray both use it.
	/// </summary>
	static GameObject Bubble(GameObject assets)
	{
		var bubble = Add(assets, "Bubble");
		foreach (var h in new[] { "Holder1", "Holder2", "Holder3" }) Add(bubble, h + "/Bubble");
		Add(bubble, "Holder3/Bubble/Icon", typeof(tk2dSprite));
		return bubble;
	}

	/// <summary>
	/// Calls a non-public instance method by name with one argument, here the 2D trigger callbacks.
	/// If no such method exists, GetMethod returns null and the call throws.
	/// </summary>
	static void Send(Component c, string message, object arg) =>
		c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new[] { arg });

	/// <summary>
	/// The first byte of each packet is its opcode. The bucket is the ushort in bytes 1 and 2, read
	/// in the machine's byte order.
	/// </summary>
	static List<ushort> Buckets() => Toy.Received.Where(p => p[0] == (byte)AppToToyOpCodes.PlayResponseBucket)
		.Select(p => BitConverter.ToUInt16(p, 1)).ToList();

	/// <summary>
	/// Flattens every sequence packet into ushort words starting at byte 1. The word count is
	/// Length / 2, so a 5-byte packet yields the words at offsets 1 and 3.
	/// </summary>
	static List<ushort> SequenceWords() => Toy.Received.Where(p => p[0] == (byte)AppToToyOpCodes.EnqueueSequenceCommand)
		.SelectMany(p => Enumerable.Range(0, p.Length / 2).Select(i => BitConverter.ToUInt16(p, 1 + i * 2))).ToList();

	// A touch goes down at from, moves through the points (a few frames each) and lifts.
	static void Drag(tk2dUIItem item, Vector2 from, params Vector2[] points)
	{
		// The pointer and the press point both start at from, and the assertion requires Press to
		// accept the touch.
		Input.mousePosition = from;
		Assert.True(item.Press(from));
		Frames(2);
		foreach (var p in points)
		{
			Input.mousePosition = p;
			// The pointer is held at each point for 30 frames before moving to the next.
			Frames(30);
		}
		// One frame after the lift lets the release be handled before the caller goes on.
		item.Lift();
		Frames(1);
	}

	[Fact]
	public void FetchThrowReachingTheToyPlaysItsBucketAndTurnsMissPlaysSad()
	{
		Open("FetchGame");
		var assets = Root("Assets");
		var scene = Root("FetchScene");
		var particle = Add(assets, "Particle", typeof(tk2dSprite));
		var item = Add(assets, "Item", typeof(tk2dSprite), typeof(tk2dUIItem), typeof(BoxCollider2D));
		Add(item, "Shadow");
		var tray = Add(scene, "Tray", typeof(tk2dUIItem), typeof(FetchGameTray)).GetComponent<FetchGameTray>();
		Add(scene, "Tray/Content");
		var toy = Add(scene, "ToyLocation", typeof(BoxCollider2D), typeof(FetchGameToyLocation)).GetComponent<FetchGameToyLocation>();
		Add(scene, "ToyLocation/Circle", typeof(tk2dSprite));
		Add(scene, "ToyLocation/Crumbs", typeof(ParticleSystem));
		// The toy location sits 1200 units up. The drag starts at the origin and moves up, so it
		// heads toward the toy location.
		toy.transform.position = new Vector3(0, 1200, 0);
		// This single particle sprite also serves as the tray's particle and dot prefabs below.
		toy.ParticlePrefab = toy.ReactionPrefab = particle;
		toy.BubblePrefab = Bubble(assets);
		toy.Anchor = Add(scene, "Anchor").transform;
		toy.Anchor.localPosition = new Vector3(1500, 1000, 0);
		toy.TopGradient = Add<tk2dSlicedSprite>(scene, "TopGradient");
		toy.Tray = tray;
		toy.Floor = Add<FetchGameMovingFloor>(scene, "Floor").transform;
		// The toy location holds the floor's transform, and the floor's component points back to
		// the toy location.
		toy.Floor.GetComponent<FetchGameMovingFloor>().toyLocation = toy;
		tray.ParticlePrefab = tray.DotPrefab = particle;
		tray.ItemPrefab = item;
		tray.ToyLocation = toy;
		tray.Lockin = Add<FetchGameLock>(scene, "Lock");
		var boundary = Add<BoxCollider2D>(scene, "PhysicsBoundary");
		scene.SetActive(true);
		Online();

		// The centred item is swiped up and let go: its copy flies; the physics reports where it goes.
		var focused = tray.focusedItem;
		// The tray starts with the treat-bacon item centred, identified by its sprite definition
		// name.
		Assert.Equal("treat-bacon", focused.GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);
		// The touch moves 30 units up, then 700 up, and lifts. This must leave an object named
		// Thrown.
		Drag(focused.GetComponent<tk2dUIItem>(), Vector2.zero, new Vector2(0, 30), new Vector2(0, 700));
		var thrown = GameObject.Find("Thrown").GetComponent<FetchGameThrown>();
		// Entering the toy location's collider is the catch case.
		Send(thrown, "OnTriggerEnter2D", toy.GetComponent<Collider2D>());
		Advance(1f);
		// Exactly one bucket is sent: eEating_medium.
		Assert.Equal(new[] { (ushort)MakerResponseBucket.eEating_medium }, Buckets());
		var turn = MakerCodingMotors.GetCommandsForMovement(MakerCodingMovement.Clockwise90);
		var words = SequenceWords();
		// Joining both lists as comma text makes Contains require the turn's words as one
		// consecutive run. For example, turn 1,2 is found in 7,1,2,9.
		Assert.Contains(string.Join(",", turn), string.Join(",", words));

		// After the reaction the tray is back; a throw that leaves the play area is a sad miss.
		Advance(3f);
		// Clearing Received means the next Buckets call sees only the miss.
		Toy.Received.Clear();
		// The same focused item is thrown again, so the tray must have it back after the 3 s wait.
		Drag(focused.GetComponent<tk2dUIItem>(), Vector2.zero, new Vector2(0, 30), new Vector2(0, 700));
		// Leaving the PhysicsBoundary collider is the miss case.
		Send(GameObject.Find("Thrown").GetComponent<FetchGameThrown>(), "OnTriggerExit2D", boundary);
		Advance(0.5f);
		Assert.Equal(new[] { (ushort)MakerResponseBucket.eSad_medium }, Buckets());
	}

	// The House scene's part: the tray with its prefabs, tabs, scroller and four floor and wall slots.
	static HouseGameTray House()
	{
		// Each call creates new Assets and HouseScene roots. The test calls it again after the
		// reload, so the reloaded game gets fresh parts.
		var assets = Root("Assets");
		var scene = Root("HouseScene");
		var tray = Add<HouseGameTray>(scene, "Tray");
		var particle = Add(assets, "Particle", typeof(tk2dSprite));
		var bg = Add(assets, "Background", typeof(RectTransform));
		Add(bg, "Wall", typeof(Image));
		Add(bg, "Wall/Wallpaper", typeof(Image));
		Add(bg, "Wall/Text1", typeof(Text));
		Add(bg, "Wall/Text2", typeof(Text));
		// Buttons made from this prefab are later found by their sprite definition name (see
		// Button).
		tray.TrayButtonPrefab = Add(assets, "TrayButton", typeof(tk2dSprite), typeof(Renderer), typeof(BoxCollider2D));
		tray.EmptyTraySlotPrefab = tray.ParticlePrefab = particle;
		tray.BackgroundPrefab = bg;
		tray.BubblePrefab = Bubble(assets);
		// Each prop with its own class and the parts that class looks up.
		tray.FateBugPrefab = Add(assets, "Bug", typeof(FateAnimator), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(HouseGameBug));
		tray.FateClockPrefab = Add(assets, "Clock", typeof(FateAnimator), typeof(HouseGameClock));
		Add(tray.FateClockPrefab, "MinuteHand");
		Add(tray.FateClockPrefab, "HourHand");
		tray.FateLavaLampPrefab = Add(assets, "LavaLamp", typeof(HouseGameLavaLamp));
		tray.FateGearsPrefab = Add(assets, "Gears", typeof(FateAnimator), typeof(HouseGameGears));
		tray.AnimWindowPrefab = Add(assets, "Window", typeof(HouseGameWindow));
		Add(tray.AnimWindowPrefab, "Cloud1");
		Add(tray.AnimWindowPrefab, "Cloud2");
		tray.AnimLaptopPrefab = Add(assets, "Laptop", typeof(HouseGameLaptop));
		Add(tray.AnimLaptopPrefab, "Text", typeof(Text));
		var stereo = Add<HouseGameStereo>(assets, "Stereo");
		(stereo.TopSpeakerIcon, stereo.TopSpeaker, stereo.BottomSpeaker) = (Add<tk2dSprite>(stereo.gameObject, "TopSpeaker/Icon"), stereo.transform.Find("TopSpeaker"), Add(stereo.gameObject, "BottomSpeaker").transform);
		tray.AnimStereoPrefab = stereo.gameObject;
		var lights = Add<HouseGameLight>(assets, "Lights");
		(lights.ballsA, lights.ballsB) = (new[] { Add<tk2dSprite>(lights.gameObject, "A1") }, new[] { Add<tk2dSprite>(lights.gameObject, "B1") });
		tray.AnimLightPrefab = lights.gameObject;
		tray.FateDogFoodPrefab = Add(assets, "DogFood", typeof(FateAnimator), typeof(HouseGameDogfood));
		foreach (var f in new[] { "RequestBubbleContainer", "BackgroundContainer", "TrayButtonContainer", "Selector", "Anchor" })
			typeof(HouseGameTray).GetField(f).SetValue(tray, Add(scene, f).transform);
		tray.Trash = Add(scene, "Trash").transform;
		Add(scene, "Trash/Icon/Top");
		// The tk2dUIItem goes on the Icon's parent, which is the tab itself. The order matters:
		// Tabs[1] is Floor and Tabs[2] is Wall.
		tray.Tabs = new[] { "Tab-Paint", "Tab-Floor", "Tab-Wall" }.Select(n => Add(scene, n + "/Icon", typeof(tk2dSprite)).transform.parent.gameObject.AddComponent<tk2dUIItem>()).ToArray();
		tray.TrayScroller = Add<tk2dUIScrollableArea>(scene, "TrayScroller");
		tray.TrayScroller.backgroundUIItem = Add<tk2dUIItem>(scene, "TrayScroller/Background");
		tray.FadeLeft = Add<tk2dSlicedSprite>(scene, "FadeLeft");
		tray.FadeRight = Add<tk2dSlicedSprite>(scene, "FadeRight");
		// Slot x values are -600 + 326·i, giving -600, -274, 52 and 378. Floor slots sit at y 600
		// and wall slots at y 1200.
		tray.FloorSlots = Enumerable.Range(0, 4).Select(i => Slot(scene, "FloorSlots/Slot" + (i + 1), new Vector3(-600 + i * 326, 600, 0))).ToArray();
		tray.WallSlots = Enumerable.Range(0, 4).Select(i => Slot(scene, "WallSlots/Slot" + (i + 1), new Vector3(-600 + i * 326, 1200, 0))).ToArray();
		scene.SetActive(true);
		return tray;
	}

	static HouseGameSlot Slot(GameObject scene, string path, Vector3 pos)
	{
		var slot = Add(scene, path, typeof(tk2dSprite), typeof(HouseGameSlot));
		slot.transform.position = pos;
		return slot.GetComponent<HouseGameSlot>();
	}

	/// <summary>
	/// First throws if no tray button shows that sprite.
	/// </summary>
	static tk2dUIItem Button(HouseGameTray tray, string type) => tray.TrayButtonContainer.GetComponentsInChildren<tk2dUIItem>()
		.First(b => b.GetComponent<tk2dSprite>().GetCurrentSpriteDef().name == type);

	static string Sprite(Transform t) => t.GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;

	// A tray button dragged up out of the tray, then to a point of the room.
	static void Place(HouseGameTray tray, string type, Vector3 to)
	{
		var button = Button(tray, type);
		Vector2 at = button.transform.position;
		// The drag goes 40 units up out of the tray, then to the target, and 0.5 s follows.
		Drag(button, at, at + new Vector2(0, 40), to);
		Advance(0.5f);
	}

	[Fact]
	public void HouseRoomIsSavedAndLoadedBackWithoutTheTrashedItem()
	{
		Open("HouseGame", "house");
		var tray = House();
		Online();
		Advance(0.5f);
		// Yellow paint is dropped into the room; after the reload, the wp-waves button shows a
		// wp-color-yellow Color child.
		Place(tray, "paint-yellow", new Vector3(0, 900, 0));
		Tap(tray.Tabs[1]);
		Advance(1f);
		// The room's slots are on their own layer: a placed item takes it, the copy left in the tray keeps the tray's.
		foreach (var slot in tray.FloorSlots) slot.gameObject.layer = LayerMask.NameToLayer("Room");
		Place(tray, "floor-plant", tray.FloorSlots[0].transform.position);
		// A placed copy becomes the slot's first child.
		Assert.Equal(tray.FloorSlots[0].gameObject.layer, tray.FloorSlots[0].transform.GetChild(0).gameObject.layer);
		Assert.Equal(tray.TrayButtonContainer.gameObject.layer, Button(tray, "floor-plant").gameObject.layer);
		Place(tray, "floor-table", tray.FloorSlots[2].transform.position);
		Assert.Equal("floor-table", Sprite(tray.FloorSlots[2].transform.GetChild(0)));

		// The placed table is dragged off its slot and dropped: it goes to the trash.
		var table = tray.FloorSlots[2].transform.GetChild(0).GetComponent<tk2dUIItem>();
		// The drop point (0, 100) lies below every slot, which sit at y 600 and 1200.
		Drag(table, table.transform.position, new Vector2(0, 100));
		Advance(0.5f);

		// The next visit.
		Application.LoadLevel("HouseGame");
		Frames(1);
		tray = House();
		Advance(1f);
		Assert.Equal("floor-plant", Sprite(tray.FloorSlots[0].transform.GetChild(0)));
		// The trashed table is not restored into slot 2.
		Assert.Equal(0, tray.FloorSlots[2].transform.childCount);
		Assert.Equal("wp-color-yellow", Sprite(Button(tray, "wp-waves").transform.Find("Color")));
	}

	// A special prop still in the tray is only a picture: the tap does nothing; placed, it reacts on the toy.
	// house-pro needs every interactive prop tapped once.
	[Fact]
	public void HouseOnlyAPlacedPropReactsAndEveryOneTappedEarnsHousePro()
	{
		Open("HouseGame", "house");
		var tray = House();
		Online();
		Tap(tray.Tabs[1]);
		Advance(1f);
		// The food is tapped while it is still a tray button.
		Tap(Button(tray, "floor-food"));
		Advance(1.5f);
		Assert.DoesNotContain((ushort)MakerResponseBucket.eEating_medium, Buckets());
		Assert.False(SaveManager.CheckInteractedHouseItem("floor-food"));

		// Places the prop in the slot, taps the placed copy (the slot's first child), and waits
		// 1.5 s.
		void PlaceAndTap(string type, HouseGameSlot slot)
		{
			Place(tray, type, slot.transform.position);
			Tap(slot.transform.GetChild(0).GetComponent<tk2dUIItem>());
			Advance(1.5f);
		}
		PlaceAndTap("floor-food", tray.FloorSlots[1]);
		// Exactly one eEating_medium bucket must be among those sent.
		Assert.Single(Buckets(), b => b == (ushort)MakerResponseBucket.eEating_medium);
		Assert.True(SaveManager.CheckInteractedHouseItem("floor-food"));

		PlaceAndTap("floor-laptop", tray.FloorSlots[2]);
		PlaceAndTap("floor-stereo", tray.FloorSlots[3]);
		Tap(tray.Tabs[2]);
		Advance(1f);
		PlaceAndTap("wall-bug", tray.WallSlots[0]);
		PlaceAndTap("wall-clock", tray.WallSlots[1]);
		PlaceAndTap("wall-gears", tray.WallSlots[2]);
		// After the six props placed so far, the badge is still missing; the seventh, wall-lights,
		// earns it.
		Assert.False(SaveManager.CheckBadgeEarned("games", "house-pro"));
		PlaceAndTap("wall-lights", tray.WallSlots[3]);
		// The sent buckets form the superset, so all three named buckets must be among them.
		Assert.Subset(Buckets().ToHashSet(), new HashSet<ushort> { (ushort)MakerResponseBucket.eUncomfortable_medium, (ushort)MakerResponseBucket.eHyper_medium, (ushort)MakerResponseBucket.eConfused_robot });
		Assert.True(SaveManager.CheckBadgeEarned("games", "house-pro"));
	}

	// The Simon scene's part: the tray named TrayContainer and the on-screen toy with its parts.
	static SimonGameTray Simon()
	{
		var assets = Root("Assets");
		var scene = Root("SimonScene");
		var tray = Add<SimonGameTray>(scene, "TrayContainer");
		var toy = Add<SimonGameToy>(scene, "Toy");
		var sprite = Add(assets, "Sprite", typeof(tk2dSprite));
		tray.Toy = toy;
		// The prefab is the parent of the Fill sprite, so the prefab carries its Fill child.
		tray.HexPrefab = Add(assets, "Hex/Fill", typeof(tk2dSprite)).transform.parent.gameObject;
		tray.InfoText = Add<Text>(scene, "InfoText");
		tray.RoundText = Add<Text>(scene, "RoundText");
		Add(scene, "RoundText/Failed");
		// Confirm is the grandparent of Level/Text, which is where the round's level text is read
		// at the end of the Simon test.
		tray.Confirm = Add<Text>(scene, "Confirm/Level/Text").transform.parent.parent;
		// items[0] is Accept and items[1] is Cancel.
		tray.items = new[] { "Accept", "Cancel" }.Select(n => Add<tk2dUIItem>(scene, "Confirm/" + n)).ToArray();
		tray.NodeLeft = Add(scene, "NodeLeft").transform;
		tray.NodeRight = Add(scene, "NodeRight").transform;
		tray.Fade = Add<tk2dSlicedSprite>(scene, "Fade");
		tray.Ready = Add(scene, "Ready").transform;
		tray.TurnGlow = Add<tk2dSprite>(scene, "TurnGlow");
		toy.Tray = tray;
		toy.HandPrefab = toy.ReactionPrefab = sprite;
		// These parts carry tk2dUIItem so Answer can drag them by name.
		foreach (var n in new[] { "Ear", "Tail", "Head", "Back", "Nose" }) Add(toy.gameObject, n, typeof(tk2dUIItem));
		foreach (var n in new[] { "ReactionPoint", "Wheel-Front", "Wheel-Back", "Waypoint1", "Waypoint2", "Waypoint3" }) Add(toy.gameObject, n);
		Add(toy.gameObject, "Body/Glow-Back", typeof(tk2dSprite));
		toy.treat = Add(scene, "Treat", typeof(tk2dUIItem)).transform;
		toy.crumbs = Add<ParticleSystem>(scene, "Crumbs");
		scene.SetActive(true);
		return tray;
	}

	static void UntilYourTurn(SimonGameTray tray)
	{
		// Runs at most 60·30 = 1800 frames and stops once the turn prompt shows. The assertion
		// fails if it never does.
		for (int i = 0; i < 60 * 30 && tray.InfoText.text != "< YOUR TURN! >"; i++) Frames(1);
		Assert.Equal("< YOUR TURN! >", tray.InfoText.text);
	}

	// The nose is pressed on the toy itself; the other steps are played on the screen's toy.
	static void Answer(SimonGameTray tray, string step)
	{
		// An unknown step name makes Find return null, so the drag branch throws.
		if (step == "Nose")
		{
			Toy.Press(MakerToyInputCode.Nose);
			Frames(2);
			Toy.Release(MakerToyInputCode.Nose);
		}
		else if (step == "Treat") Tap(tray.Toy.treat.GetComponent<tk2dUIItem>());
		else Drag(tray.Toy.transform.Find(step).GetComponent<tk2dUIItem>(), Vector2.zero, new Vector2(0, 300));
		// Three frames pass after each answer before the caller checks anything.
		Frames(3);
	}

	[Fact]
	public void SimonCorrectStepAdvancesWrongOneFailsTheRound()
	{
		Open("SimonGame", "ditto");
		// Both ears and the tail are pressed before the scene is built, and this test never
		// releases them.
		foreach (var input in new[] { MakerToyInputCode.LeftEar, MakerToyInputCode.RightEar, MakerToyInputCode.Tail }) Toy.Press(input);
		var tray = Simon();
		Online();
		// The test keeps this reference to the private list and expects it to hold two steps in
		// round 2.
		var steps = (List<string>)typeof(SimonGameTray).GetField("steps", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tray);

		// Round 1: the right step fills its hex, and the round is won.
		UntilYourTurn(tray);
		string first = steps[0];
		Answer(tray, first);
		// Eating buckets are ignored; the rest must be exactly one eHappy_medium.
		Assert.Equal(new[] { (ushort)MakerResponseBucket.eHappy_medium }, Buckets().Where(b => b != (ushort)MakerResponseBucket.eEating_medium));
		Assert.Equal("1/1", tray.RoundText.text);
		Advance(1.5f);
		Assert.Contains((ushort)MakerResponseBucket.eExcited_medium, Buckets());

		// Round 2 repeats the first step and adds one; a wrong answer fails the round.
		UntilYourTurn(tray);
		Assert.Equal(2, steps.Count);
		Toy.Received.Clear();
		// The answer is whichever of Nose and Treat the first step is not, so it never matches
		// steps[0].
		Answer(tray, first == "Nose" ? "Treat" : "Nose");
		Assert.Contains((ushort)MakerResponseBucket.eGrumpy_medium, Buckets());
		Assert.True(tray.RoundText.transform.Find("Failed").gameObject.activeSelf);
		Advance(8f);
		Assert.True(tray.Confirm.gameObject.activeSelf);
		Assert.Equal("LEVEL 2", tray.Confirm.Find("Level/Text").GetComponent<Text>().text);
	}
}
