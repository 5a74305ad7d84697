// Jobs 1-4, 8-10, 22 and 25: the app's start, the scene changes, the Hub, and ToyManager's Connect, Name, Merge and
// Confirm dialogs with the simulated toy, driven as the player drives them (taps on the tk2d items).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using valvorio.ble;
using Xunit;

public class AppFlowTests : Sim, IDisposable
{
	static SimulatedToy Toy => SimulatedToy.Instance;
	readonly TextWriter stdout = Console.Out;
	readonly StringWriter log = new StringWriter();

	public AppFlowTests()
	{
		SimulatedToy.Reset();
		Console.SetOut(log);
	}

	void IDisposable.Dispose()
	{
		Console.SetOut(stdout);
		Dispose();
	}

	static T Dialog<T>() where T : Component => ToyManager.instance.GetComponentInChildren<T>(true);
	static AudioClip Music(string name) => CuriousSound.instance.StoredMusicSets["All"][name];
	static AudioClip Playing => CuriousSound.instance.GetComponent<AudioSource>().clip;

	// A start of the app as a new user makes it: Init, Title, PlayButton, then a choice in the Connect dialog.
	static void StartAndChoose(string connectButton, bool toured = false)
	{
		Boot();
		Frames(3);
		// A returning user has seen every tutorial (their general clicker holds all other items, and a chain left
		// open runs on in the next scene, which lacks the content it points at).
		if (toured)
			foreach (var tutorial in SimpleJSON.JSON.Parse(Resources.Load<TextAsset>("Tutorials/tutorials").text).Childs)
				SaveManager.AddSectionComplete(tutorial["section"].Value);
		Tap(UIManager.instance, "PlayButton");
		Advance(1.5f);
		Tap(Dialog<ConnectManager>(), connectButton);
		Advance(5f);
	}

	void Restart()
	{
		Engine.Reset();
		Engine.PersistentDataPath = DataPath;
		Toy.Received.Clear();
	}

	[Fact]
	public void BootReachesTitle()
	{
		Boot();
		Frames(3);
		Assert.Equal("Title", Application.loadedLevelName);
		foreach (var line in new[] { "Loader Manager Setup!", "Maker API Setup!", "Badge Manager Setup!", "Tutorial Manager Setup!", "Toy Manager Setup!", "PlayFullScreenMovie: Videos/" })
			Assert.Contains(line, log.ToString());
	}

	[Fact]
	public void PlayButtonFadesToHubWithScreenAnalytics()
	{
		Boot();
		Frames(3);
		var blocker = LoaderManager.instance.transform.Find("LoaderCamera/Anchor (MiddleCenter)/InputBlocker").gameObject;
		var dot = LoaderManager.instance.transform.Find("LoaderCamera/Anchor (MiddleCenter)/Loader/Dot").GetComponent<tk2dSprite>();
		Tap(UIManager.instance, "PlayButton");
		Assert.True(blocker.activeSelf);
		Advance(0.4f);
		Assert.Equal("Title", Application.loadedLevelName);
		// The loading dots fade in with the loader while the scene loads.
		float dotAlpha = 0;
		for (float end = Time.time + 1f; Time.time < end; Frames())
			dotAlpha = Math.Max(dotAlpha, dot.color.a);
		Assert.Equal(1f, dotAlpha);
		Assert.Equal("Hub", Application.loadedLevelName);
		Assert.False(blocker.activeSelf);
		Assert.Same(Music("hub"), Playing);
		Assert.Contains("tagScreen Title", log.ToString());
		Assert.Contains("tagEvent Screen Viewed {Screen=Title, Time=0 to 10 seconds, Toy Connected=False}", log.ToString());
	}

	[Fact]
	public void HubOfflineButtonsLoadTheirScenesAndPlaytimeIsEarned()
	{
		StartAndChoose("OfflineButton", toured: true);
		Assert.Empty(Toy.Received);
		Assert.Empty(MakerAPI.instance.discoveredToys);

		// The panel's content (a game button and its label in the scene) fades out on close and back in on reopen.
		var hub = (HubUIManager)UIManager.instance;
		var gameButton = SceneParts.Add(hub.GameHub.transform, "FetchGameButton", typeof(tk2dSprite)).GetComponent<tk2dSprite>();
		var label = SceneParts.Add(gameButton.transform, "Label", typeof(Text)).GetComponent<Text>();
		Tap(hub.CloseHubButton);
		Advance(0.5f);
		Assert.False(hub.GameHub.gameObject.activeSelf);
		Assert.Equal(0f, label.color.a);
		Tap(hub, "GameButton");
		Advance(0.5f);
		Assert.True(hub.GameHub.gameObject.activeSelf);
		Assert.Equal(1f, gameButton.color.a);
		Assert.Equal(1f, label.color.a);

		Assert.False(SaveManager.CheckBadgeEarned("games", "playtime-101"));
		foreach (var (button, scene, music) in new[] {
			("EmotionButton", "Emotion", "ambient"), ("CodingButton", "Coding", "ambient"), ("ControllerButton", "Controller", "ambient"),
			("BadgeButton", "Badge", "ambient"), ("VideoButton", "Video", "ambient"), ("InformationButton", "Legal", "ambient"), ("FetchGameButton", "FetchGame", "game"),
			("HouseGameButton", "HouseGame", "game"), ("SimonGameButton", "SimonGame", "game") })
		{
			Tap(UIManager.instance, button);
			Advance(1.5f);
			Assert.Equal(scene, Application.loadedLevelName);
			Assert.Same(Music(music), Playing);
			LoaderManager.instance.LoadSceneInstant("Hub");
			Frames(2);
		}
		Assert.True(SaveManager.CheckBadgeEarned("games", "playtime-101"));
	}

	[Fact]
	public void ConnectOnlineSetsUpToyThenReconnectsAndMergesChangedFile()
	{
		StartAndChoose("OnlineButton");
		Assert.Equal(ToyManager.DogStatus.Connected, ToyManager.instance.dogStatus);
		Assert.Equal(SimulatedToy.Id, ToyManager.instance.LoadedSaveID);
		Assert.Single(Toy.Received, p => p[0] == (byte)AppToToyOpCodes.TriggerFirstTimePairing);
		// Setup sent the gesture buckets; the merge found the toy's slots empty and sent every profile and code.
		Assert.Equal(new[] { 10, 3, 10 }, new[] { MakerSlotType.BKT, MakerSlotType.PIM, MakerSlotType.HLS }.Select(t => Toy.Slots.Keys.Count(k => k.type == t)));
		Assert.False(Dialog<MergeManager>().gameObject.activeSelf);
		Assert.True(Dialog<NameManager>().gameObject.activeSelf);
		Assert.Contains("Toy Connected=True", log.ToString());

		// A later start: the stored password pairs, and only the file whose checksum differs on the toy is sent again.
		var stored = Toy.Slots[(MakerSlotType.PIM, 1)];
		Toy.Slots[(MakerSlotType.PIM, 1)] = new byte[] { 1, 2, 3 };
		Restart();
		StartAndChoose("OnlineButton");
		Assert.Equal(ToyManager.DogStatus.Connected, ToyManager.instance.dogStatus);
		Assert.DoesNotContain(Toy.Received, p => p[0] == (byte)AppToToyOpCodes.TriggerFirstTimePairing);
		Assert.Single(Toy.Received, p => p[0] == (byte)AppToToyOpCodes.FileTransferRequest);
		Assert.Equal(stored, Toy.Slots[(MakerSlotType.PIM, 1)]);
		Assert.False(Dialog<MergeManager>().gameObject.activeSelf);
	}

	[Fact]
	public void NameDialogAcceptStoresPickedName()
	{
		StartAndChoose("OnlineButton");
		var name = Dialog<NameManager>();
		Tap(name.LeftContent.GetComponentsInChildren<Text>().First(t => t.text == "BRAINY").GetComponent<tk2dUIItem>());
		Tap(name, "Accept");
		Assert.False(name.gameObject.activeSelf);
		Assert.Equal(new[] { "BRAINY", "Max" }, ToyManager.instance.FindToyName(SimulatedToy.Id, false));
	}

	[Fact]
	public void ConfirmAcceptReplaysTutorialAndCancelDoesNot()
	{
		Boot("SimonGame");
		Frames(2);
		SaveManager.AddSectionComplete("ditto");
		var simon = UIManager.instance;
		var confirm = Dialog<ConfirmManager>();
		int accepted = 0;
		ToyManager.instance.OnConfirmAccept += () => accepted++;

		Tap(simon, "HelpButton");
		Assert.True(confirm.gameObject.activeSelf);
		Tap(confirm, "Cancel");
		Assert.False(confirm.gameObject.activeSelf);
		Assert.Equal(0, accepted);
		Assert.True(SaveManager.CheckSectionComplete("ditto"));

		Tap(simon, "HelpButton");
		Tap(confirm, "Accept");
		Assert.Equal(1, accepted);
		Assert.False(SaveManager.CheckSectionComplete("ditto"));
		Advance(1.5f);
		Assert.Equal("SimonGame", Application.loadedLevelName);
		Assert.NotSame(simon, UIManager.instance);
	}

	[Fact]
	public void SaveFlagsAndCountersSurviveARestart()
	{
		Boot();
		Frames(1);
		SaveManager.AddSectionComplete("hub");
		SaveManager.AddVisitedScreen("Fetch");
		SaveManager.AddClearedCode();
		SaveManager.AddClearedCode();
		SaveManager.AddVisitedHouse();
		ToyManager.instance.LoadedSaveID = "toy-a";
		SaveManager.SaveHouseGame("blue", "stripes", new[] { "lamp" }, new string[0]);

		Restart();
		Boot();
		Frames(1);
		Assert.True(SaveManager.CheckSectionComplete("hub"));
		Assert.True(SaveManager.CheckVisitedScreen("Fetch"));
		Assert.False(SaveManager.CheckVisitedScreen("House"));
		Assert.Equal(2, SaveManager.CheckClearedCode());
		Assert.Equal(1, SaveManager.CheckVisitedHouse());
		Assert.Equal("", SaveManager.LoadHouseGame()["paint"].Value);
		ToyManager.instance.LoadedSaveID = "toy-a";
		Assert.Equal("blue", SaveManager.LoadHouseGame()["paint"].Value);
		Assert.True(File.Exists(Path.Combine(DataPath, "localuser", "toy-a", "SaveGame.json")));
	}
}
