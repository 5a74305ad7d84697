// Jobs 19 (Legal) and 20 (Video). The Video screen asks the video search server's replacement (stubs/VideoServer),
// started here on a free loopback port and reached through WWW_REDIRECT. Their scenes' parts are built by the tests.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Legal tests drive the trash button by hand with Press, pointer positions and Lift. Video tests
/// capture Console output through Logged.
/// </summary>
public class LegalVideoTests : Sim
{
	[Fact]
	public void LegalTrashDragAndAcceptDeleteTheSavesCancelKeepsThem()
	{
		Boot("Legal");
		SaveManager.AddBadgeEarned("games", "playtime-101");
		ToyManager.instance.UpdateSavedToyName("toy-1", "Sir", "Barks");
		// The save file must exist after the badge and the toy name are saved.
		string save = Path.Combine(DataPath, "localuser", "SaveGame.json");
		Assert.True(File.Exists(save));

		// The scene's tabs, the trash button's icon, the selector's sprite and mask.
		var legal = (LegalUIManager)UIManager.instance;
		// The manager is deactivated while its parts are added, reactivated, and then given one
		// frame.
		legal.gameObject.SetActive(false);
		legal.Tabs = new[] { "Tab-Agreement", "Tab-Privacy", "Tab-Trash" }.Select(n => SceneParts.Add<tk2dUIItem>(legal.gameObject, n)).ToArray();
		SceneParts.Add(legal.TrashButton.gameObject, "Icon", typeof(tk2dSprite));
		legal.Selector.gameObject.AddComponent<tk2dSlicedSprite>();
		SceneParts.Add(legal.Selector.gameObject, "Mask", typeof(tk2dUIMask));
		// The trash button starts at x -200.
		legal.TrashButton.transform.localPosition = new Vector3(-200f, 0f, 0f);
		legal.gameObject.SetActive(true);
		Frames(1);

		Tap(legal.Tabs[2]);
		Assert.True(legal.TrashContent.gameObject.activeSelf);
		Assert.False(legal.AgreementContent.gameObject.activeSelf);
		Assert.Same(legal.TrashContent, legal.Scroller.content);

		var confirm = ToyManager.instance.GetComponentInChildren<ConfirmManager>(true);
		void DragTrash()
		{
			Input.mousePosition = Vector3.zero;
			legal.TrashButton.Press(Vector2.zero);
			// A move of 150 units changes the icon to icon-trash-big. At 450 the button stops at
			// 200 rather than -200 + 450 = 250, and shows icon-check.
			Input.mousePosition = new Vector3(150f, 0f, 0f);
			Frames(2);
			Assert.Equal("icon-trash-big", SceneParts.Sprite(legal.TrashButton.transform, "Icon"));
			Input.mousePosition = new Vector3(450f, 0f, 0f);
			Frames(2);
			Assert.Equal(200f, legal.TrashButton.transform.localPosition.x);
			Assert.Equal("icon-check", SceneParts.Sprite(legal.TrashButton.transform, "Icon"));
			legal.TrashButton.Lift();
			// Lifting opens the confirm dialog, and 0.6 s passes before the caller taps a button.
			Assert.True(confirm.gameObject.activeSelf);
			Assert.Equal("Are you sure you want to delete all save data?", confirm.transform.Find("Text").GetComponent<Text>().text);
			Advance(0.6f);
		}

		DragTrash();
		Tap(confirm, "Cancel");
		Assert.False(confirm.gameObject.activeSelf);
		Assert.True(File.Exists(save));
		Assert.True(SaveManager.CheckBadgeEarned("games", "playtime-101"));

		DragTrash();
		Tap(confirm, "Accept");
		// Accept deletes the file, the badge and the toy's saved name.
		Assert.False(File.Exists(save));
		Assert.False(SaveManager.CheckBadgeEarned("games", "playtime-101"));
		Assert.Null(ToyManager.instance.FindToyName("toy-1", false));
	}

	// The Video scene with its YoutubeManager; frames run until done() or 10 s of real time.
	static bool OpenVideoScreen(string server, Func<bool> done)
	{
		// The variable is set before Boot, and Logged clears it again.
		Environment.SetEnvironmentVariable("WWW_REDIRECT", server);
		Boot("Video");
		var videos = SceneParts.Root("Videos");
		videos.AddComponent<YoutubeManager>();
		videos.SetActive(true);
		var clock = Stopwatch.StartNew();
		// Each frame is followed by a 1 ms sleep, so the server's thread can answer. Five extra
		// frames run before the final check.
		while (!done() && clock.Elapsed.TotalSeconds < 10)
		{
			Frames(1);
			Thread.Sleep(1);
		}
		Frames(5);
		return done();
	}

	/// <summary>
	/// Output goes to a StringWriter while run executes. The finally block restores the console and
	/// clears WWW_REDIRECT even if an assertion throws.
	/// </summary>
	static T Logged<T>(Func<StringWriter, T> run)
	{
		var output = new StringWriter();
		var console = Console.Out;
		Console.SetOut(output);
		try { return run(output); }
		finally
		{
			Console.SetOut(console);
			Environment.SetEnvironmentVariable("WWW_REDIRECT", null);
		}
	}

	[Fact]
	public void VideoScreenLaysOutTheChannelsNewestVideosAndATapOpensOne()
	{
		using var server = new VideoServer();
		string log = Logged(output =>
		{
			Assert.True(OpenVideoScreen("http://127.0.0.1:" + server.Port, () => UnityEngine.Object.FindObjectsOfType<VideoThumbnail>().Length >= 4));
			var thumbs = UnityEngine.Object.FindObjectsOfType<VideoThumbnail>().OrderBy(t => t.transform.position.x).ToArray();
			// The channel's videos, newest first: its playlist and the other channel's video are left out.
			Assert.Equal(new[] { "program-moods", "first-code", "pup-meets-ball", "ditto-game" }, thumbs.Select(t => t.id));
			// Sorted by x, the thumbnails start at 0 and are spaced 500 apart.
			Assert.Equal(new[] { 0f, 500f, 1000f, 1500f }, thumbs.Select(t => t.transform.position.x));
			Assert.Equal(new Vector3(480f, 360f, 0f), thumbs[1].GetComponent<tk2dSprite>().GetBounds().size);
			Tap(thumbs[1].GetComponent<tk2dUIItem>());
			return output.ToString();
		});
		// Tapping the second thumbnail (first-code) logs the web view call with its embed URL.
		Assert.Contains("[EtceteraAndroid] showCustomWebView https://www.youtube.com/embed/first-code?", log);
	}

	[Fact]
	public void VideoScreenWithoutServerLogsTheError()
	{
		// A server is started and then disposed, leaving a port where nothing listens.
		var gone = new VideoServer();
		int port = gone.Port;
		gone.Dispose();
		Logged(output =>
		{
			// The wait ends once the log mentions the address, and no thumbnail appears.
			Assert.True(OpenVideoScreen("http://127.0.0.1:" + port, () => output.ToString().Contains("127.0.0.1:" + port)));
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<VideoThumbnail>());
			return 0;
		});
	}
}
