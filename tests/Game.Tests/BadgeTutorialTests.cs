// Jobs 14 (badges) and 15 (tutorials): BadgeManager earning, saving, showing and unlocking; the Badge screen's
// lists; TutorialManager's sections and chain. The Badge scene is not here: the tests build what its code looks up.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// A screen's part of an unwritten scene: objects by path (made where missing), built inactive and then activated.
static class SceneParts
{
	public static GameObject Root(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	public static GameObject Add(GameObject parent, string path, params Type[] types) => Add(parent.transform, path, types);

	// The object at path under parent (made where missing), with the components it lacks.
	public static GameObject Add(Transform parent, string path, params Type[] types)
	{
		var t = parent;
		foreach (var name in path.Split('/'))
		{
			var child = t.Find(name);
			if (child == null)
			{
				child = new GameObject(name).transform;
				child.SetParent(t, false);
			}
			t = child;
		}
		foreach (var type in types) if (t.GetComponent(type) == null) t.gameObject.AddComponent(type);
		return t.gameObject;
	}

	public static T Add<T>(GameObject parent, string path) where T : Component => Add(parent, path, typeof(T)).GetComponent<T>();

	public static string Sprite(Transform t, string path) => t.Find(path).GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;
}

public class BadgeTutorialTests : Sim
{
	// The Badge scene's tray and scroller, with the badge prefab they copy (held under an inactive parent, as an asset).
	static (BadgeTray tray, Transform content) BuildBadgeScreen()
	{
		var ui = SceneParts.Root("BadgeScreen");
		var assets = SceneParts.Add(ui, "Assets");
		assets.SetActive(false);
		var prefab = SceneParts.Add(assets, "BadgePrefab", typeof(tk2dUIItem), typeof(BadgeInfo));
		foreach (var p in new[] { "Over/BadgeIcon", "Over/BadgeIcon/Icon", "Over/Top", "Over/Middle", "Over/Arrow", "Over/Lock", "Under/Unlock/Icon" })
			SceneParts.Add(prefab, p, typeof(tk2dSprite));
		SceneParts.Add(prefab, "Over/Lock", typeof(MeshRenderer));
		SceneParts.Add(prefab, "Over/Overlay");
		foreach (var p in new[] { "Over/Middle/Title", "Over/Text", "Under/Text" }) SceneParts.Add(prefab, p, typeof(Text));

		var area = SceneParts.Add<tk2dUIScrollableArea>(ui, "BadgeScroller");
		area.contentContainer = SceneParts.Add(ui, "BadgeScroller/Content");
		area.backgroundUIItem = SceneParts.Add<tk2dUIItem>(ui, "BadgeScroller/Background");
		var scroller = area.gameObject.AddComponent<BadgeScroller>();
		scroller.BadgePrefab = prefab;
		scroller.scrollArea = area;
		scroller.Anchor = SceneParts.Add(ui, "Anchor").transform;
		scroller.Shadow = SceneParts.Add<tk2dSprite>(ui, "Shadow");

		var tray = SceneParts.Add<BadgeTray>(ui, "Tray");
		tray.tabText = SceneParts.Add<Text>(ui, "Tray/Label");
		tray.Selector = SceneParts.Add(ui, "Tray/Selector").transform;
		tray.scroller = scroller;
		tray.Tabs = new[] { "Tab-Emotion", "Tab-Code", "Tab-Controller", "Tab-Game" }
			.Select(n => SceneParts.Add(ui, "Tray/" + n + "/Icon", typeof(tk2dSprite)).transform.parent.gameObject.AddComponent<tk2dUIItem>()).ToArray();
		ui.SetActive(true);
		return (tray, area.contentContainer.transform);
	}

	[Fact]
	public void BadgeEarnedOnceIsSavedOnceShownAndUnlocksItsItems()
	{
		Boot("Badge");
		// The Coding screen's light switch: its buttons stay locked until expert-coder is earned.
		var lightSwitch = SceneParts.Root("LightSwitch");
		var left = SceneParts.Add<tk2dUIItem>(lightSwitch, "LeftButton");
		var right = SceneParts.Add<tk2dUIItem>(lightSwitch, "RightButton");
		var lockSprite = SceneParts.Add<tk2dSprite>(lightSwitch, "Lock");
		SceneParts.Add(lightSwitch, "Lock/Fanfare");
		lightSwitch.AddComponent<CodingLightSwitch>();
		lightSwitch.SetActive(true);
		Assert.False(left.enabled || right.enabled);

		var output = new StringWriter();
		var console = Console.Out;
		Console.SetOut(output);
		try
		{
			var badge = new BadgeData("coding", "expert-coder");
			BadgeManager.instance.EarnBadge(badge);
			BadgeManager.instance.EarnBadge(badge);
			Frames(1);
			var box = BadgeManager.instance.transform.Find("BadgeCamera/Anchor (UpperCenter)/BadgeBox");
			var body = box.Find("Layout/Body").GetComponent<Text>();
			Assert.True(box.gameObject.activeSelf);
			Assert.Equal("EXPERT CODER", box.Find("Layout/Title").GetComponent<Text>().text);
			Assert.Equal("Every gesture has a code.", body.text);
			Assert.Equal("expert-coder", SceneParts.Sprite(box, "Badge/Icon"));
			Assert.Contains("\"coding-expert-coder\"", File.ReadAllText(Path.Combine(DataPath, "localuser", "SaveGame.json")));
			Assert.False(left.enabled);

			// The body turns into the unlock text, then the items unlock with a fanfare and the box leaves.
			Advance(3.6f);
			Assert.Equal("Unlocks Blink and Pulse lights.", body.text);
			Assert.True(left.enabled && right.enabled);
			Advance(3f);
			Assert.Equal(0f, lockSprite.color.a, 3);
			Assert.False(box.gameObject.activeSelf);

			BadgeManager.instance.EarnBadge(badge);
			Frames(1);
			Assert.False(box.gameObject.activeSelf);
			Assert.Single(output.ToString().Split('\n'), l => l.Contains("tagEvent Badge Earned"));
		}
		finally { Console.SetOut(console); }
	}

	[Fact]
	public void BadgeScreenShowsACategorysEarnedAndLockedBadges()
	{
		Boot("Badge");
		SaveManager.AddSectionComplete("badge");
		SaveManager.AddBadgeEarned("coding", "coding-101");
		var (tray, content) = BuildBadgeScreen();
		Advance(1f);
		Assert.Equal(8, content.childCount);
		Assert.All(content.Cast<Transform>(), b => Assert.Equal("icon-lock", SceneParts.Sprite(b, "Over/BadgeIcon/Icon")));

		Tap(tray.Tabs[1]);
		Advance(1f);
		Assert.Equal("CODING", tray.tabText.text);
		var badges = content.Cast<Transform>().ToList();
		Assert.Equal(11, badges.Count);
		Assert.Equal(11, badges.Select(b => b.localPosition.x).Distinct().Count());
		var earned = Assert.Single(badges, b => !b.Find("Over/Overlay").gameObject.activeSelf);
		Assert.Equal("CODING 101", earned.Find("Over/Middle/Title").GetComponent<Text>().text);
		Assert.Equal("coding-101", SceneParts.Sprite(earned, "Over/BadgeIcon/Icon"));
		Assert.Equal("MEDIUM BLOCKS READY.", earned.Find("Under/Text").GetComponent<Text>().text);
		var locked = badges.First(b => b != earned);
		Assert.Equal("icon-lock", SceneParts.Sprite(locked, "Over/BadgeIcon/Icon"));
		Assert.Equal("UNLOCKS BIG BLOCKS.", locked.Find("Under/Text").GetComponent<Text>().text);
	}

	[Fact]
	public void TutorialOfACompleteSectionIsNotShownHidingOneRecordsItsSectionAndShowsTheNext()
	{
		Boot("Badge");
		var (tray, content) = BuildBadgeScreen();
		Advance(0.5f);
		var tutorials = TutorialManager.instance;
		Assert.Equal("tut-badge-1", tutorials.GetCurrentTutorial());
		Assert.False(tray.Tabs[1].enabled);

		// It dismisses itself after its voice-over; the next one points at the first badge.
		Advance(3f);
		Assert.Equal("tut-badge-2", tutorials.GetCurrentTutorial());
		Assert.False(SaveManager.CheckSectionComplete("badge"));
		Assert.False(tray.Tabs[1].enabled);

		Tap(content.GetChild(0).GetComponent<tk2dUIItem>());
		Frames(1);
		Assert.Equal("", tutorials.GetCurrentTutorial());
		Assert.True(SaveManager.CheckSectionComplete("badge"));
		Assert.Contains("section-badge", File.ReadAllText(Path.Combine(DataPath, "localuser", "SaveGame.json")));
		Assert.True(tray.Tabs[1].enabled);

		// The section is complete: a new layout does not show its tutorial again.
		Tap(tray.Tabs[1]);
		Advance(1f);
		Assert.Equal("", tutorials.GetCurrentTutorial());
		Assert.True(tray.Tabs[0].enabled);
	}

	// A tutorial shown over one that has a next (a toy paired on this screen) replaces it; hidden, it leaves the screen usable.
	[Fact]
	public void TutorialShownOverOneWithANextReplacesItAndHidingItRestoresTheItems()
	{
		Boot("Badge");
		var (tray, _) = BuildBadgeScreen();
		Advance(0.5f);
		var tutorials = TutorialManager.instance;
		Assert.Equal("tut-badge-1", tutorials.GetCurrentTutorial());

		tutorials.ShowTutorial(new TutorialData("tut-connection-3") { autoDismiss = true, useGeneralClicker = true });
		Assert.Equal("tut-connection-3", tutorials.GetCurrentTutorial());
		Advance(6f);
		Assert.Equal("", tutorials.GetCurrentTutorial());
		Assert.True(tray.Tabs[1].enabled);
		Assert.DoesNotContain(tutorials.transform.Find("TutorialCamera/Anchor (MiddleCenter)").Cast<Transform>(), t => t.name == "Tutorial-Container");
	}
}
