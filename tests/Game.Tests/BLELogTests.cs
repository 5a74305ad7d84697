// Job 23: the BLE log panel (BLELogCanvas) lists the toy traffic, filters it, and its trash forgets the toy.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using valvorio.ble;
using Xunit;

/// <summary>
/// Each test gets its own panel built by Canvas and a MakerAPI from Ui.Pair.
/// </summary>
public class BLELogTests : Sim
{
	readonly MakerAPI api;

	public BLELogTests() { api = Ui.Pair(); }

	/// <summary>
	/// Every field the canvas reads is set to an object made by the Ui helpers; the code button
	/// sits in its own Codes group, so tests tap codes through that group.
	/// </summary>
	static BLELogCanvas Canvas() => Ui.Panel<BLELogCanvas>(p =>
	{
		p.prefabLine = Ui.Add<Text>("Line");
		p.content = Ui.Group("Content", p);
		p.logContent = Ui.Group("Log", p.content);
		p.logScrollRect = Ui.Add<ScrollRect>("Scroll", p);
		(p.toggleButton, p.markerButton, p.stopButton, p.trashButton) = (Ui.Button("Toggle", p), Ui.Button("Marker", p), Ui.Button("Stop", p), Ui.Button("Trash", p));
		(p.clearScreenButton, p.clearButton, p.copyButton, p.scrollButton) = (Ui.Button("ClearScreen", p), Ui.Button("Clear", p), Ui.Button("Copy", p), Ui.Button("Scroll", p));
		p.codeButton = Ui.Button("Code", Ui.Group("Codes", p));
		p.levelButtons = new[] { Ui.Button("High", p), Ui.Button("Medium", p), Ui.Button("Low", p) };
	});

	/// <summary>
	/// Only lines whose own object is active count, so lines the filter hides drop out.
	/// </summary>
	static string[] Lines(BLELogCanvas log) =>
		log.logContent.GetComponentsInChildren<Text>(true).Where(t => t.gameObject.activeSelf).Select(t => t.text).ToArray();

	[Fact]
	public void LogListsAndFiltersTheToyTraffic()
	{
		var log = Canvas();
		log.toggleButton.onClick.Invoke();
		Assert.True(log.content.gameObject.activeSelf);
		api.RequestLanguage();
		Frames(2);
		// Split(' ', 2)[1] drops each line's first token and keeps the rest, trailing space
		// included.
		Assert.Equal(new[] { "[Tx] RequestLanguage [70] ", "[Rx] RequestLanguageReturn [70-00] " }, Lines(log).Select(l => l.Split(' ', 2)[1]));

		Ui.Tap(log.codeButton.transform.parent, "GestureZ");
		log.stopButton.onClick.Invoke();
		log.markerButton.onClick.Invoke();
		Ui.Tap(log, "High");
		Assert.Equal(new[] { "[Tx] PlayResponseBucket [05-C2-03] ", "[Tx] StopSequenceQueuePlayback [12] ", "[Generic] ------------------------------{ Marker }------------------------------ " },
			Lines(log).Select(l => l.Split(' ', 2)[1]));
		Assert.False(log.levelButtons[0].interactable);

		log.copyButton.onClick.Invoke();
		log.clearScreenButton.onClick.Invoke();
		Assert.Empty(Lines(log));
		Ui.Tap(log, "Low");
		Assert.Equal(MakerBLELog.GetEntries().Length, Lines(log).Length);
		Assert.Equal(UniClipboard.GetText(), string.Concat(Lines(log).Select(l => l + System.Environment.NewLine)));
		log.clearButton.onClick.Invoke();
		Ui.Tap(log, "Medium");
		Assert.Empty(Lines(log));
	}

	[Fact]
	public void TrashUnpairsAndForgetsTheToy()
	{
		var log = Canvas();
		log.trashButton.onClick.Invoke();
		Frames(2);
		// Only the first two packets are checked, in order.
		Assert.Equal(new[] { AppToToyOpCodes.UnpairAllDevices, AppToToyOpCodes.AppModeSignal }, SimulatedToy.Instance.Received.Select(p => (AppToToyOpCodes)p[0]).Take(2));
		Assert.Null(api.currentToy);
		Assert.Equal("Hub", Application.loadedLevelName);

		// The next start of the app has no password for the toy, so it must pair again.
		Engine.Reset();
		// The path is set again after the reset so saved data is read from the same folder.
		Engine.PersistentDataPath = DataPath;
		// A null default tells a missing key apart from an empty one.
		Assert.Null(PlayerPrefs.GetString(SimulatedToy.Id + "_password", null));
	}
}
