// Stand-in for the Unity player: boots the first scene, runs frames (1/60 s each) and executes typed commands.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
	static bool paced;
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static long frames;

	static int Main(string[] args)
	{
		// Application.persistentDataPath comes from PERSISTENT_DATA_PATH, else ~/.config/unity3d/Game.
		Engine.Boot(args.Length > 0 ? args[0] : "Init");
		paced = !Console.IsInputRedirected;

		var lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.In.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		while (true)
		{
			string line;
			if (paced)
			{
				if (!lines.TryTake(out line))
				{
					if (lines.IsCompleted) break;
					Frame();
					continue;
				}
			}
			else if (!lines.TryTake(out line, Timeout.Infinite)) break;
			if (!Run(line.Trim())) return Quit();
		}
		RunFor(1f);
		return Quit();
	}

	static int Quit()
	{
		PlayerPrefs.Save();
		return 0;
	}

	// One command; returns false for quit.
	static bool Run(string line)
	{
		if (line.Length == 0) return true;
		var parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		try
		{
			switch (parts[0])
			{
				case "wait": RunFor(float.Parse(arg, CultureInfo.InvariantCulture)); break;
				case "scene": Application.LoadLevel(arg); break;
				case "press": valvorio.ble.SimulatedToy.Instance.Press(Enum.Parse<MakerToyInputCode>(arg, true)); break;
				case "release": valvorio.ble.SimulatedToy.Instance.Release(Enum.Parse<MakerToyInputCode>(arg, true)); break;
				case "tap": Tap(arg); break;
				case "gesture": GestureBehaviour.Recognize(arg, 1f); break;
				case "quit": return false;
				default: Console.WriteLine("Unknown command: " + line); break;
			}
		}
		catch (Exception e) { Console.WriteLine("Command failed: " + line + ": " + e.Message); }
		return true;
	}

	// tap [OWNER/]NAME: the active item or Button named NAME in OWNER (default: the scene's manager) or
	// in the `items` it lists; where none exists, a placeholder item of that name joins the owner's
	// `items` and the owner is re-enabled so that it subscribes (a button of the unwritten scene).
	static void Tap(string arg)
	{
		int slash = arg.LastIndexOf('/');
		string name = arg.Substring(slash + 1), ownerName = slash < 0 ? "" : arg.Substring(0, slash);
		var owner = slash < 0 ? UIManager.instance?.gameObject : UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == ownerName)?.gameObject;
		if (owner == null) throw new Exception("no active " + (slash < 0 ? "scene manager" : ownerName));
		var lists = owner.GetComponents<MonoBehaviour>().Select(c => (c, f: c.GetType().GetField("items", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)))
			.Where(l => l.f?.FieldType == typeof(tk2dUIItem[])).ToArray();
		bool Live(Component c) => c != null && c.name == name && c.gameObject.activeInHierarchy;
		var item = lists.SelectMany(l => (tk2dUIItem[])l.f.GetValue(l.c)).Concat(owner.GetComponentsInChildren<tk2dUIItem>()).FirstOrDefault(Live);
		var button = owner.GetComponentsInChildren<Button>().FirstOrDefault(Live);
		if (item == null && button != null) { if (button.interactable) button.onClick.Invoke(); return; }
		if (item == null)
		{
			if (lists.Length == 0) throw new Exception("no item " + name + " in " + owner.name);
			var go = new GameObject(name);
			go.transform.SetParent(owner.transform, false);
			item = go.AddComponent<tk2dUIItem>();
			var (c, f) = lists[0];
			f.SetValue(c, ((tk2dUIItem[])f.GetValue(c)).Append(item).ToArray());
			c.enabled = false;
			c.enabled = true;
		}
		if (!item.Press(item.transform.position)) throw new Exception(name + " takes no input now");
		item.Lift();
	}

	static void RunFor(float seconds)
	{
		for (int n = (int)Math.Ceiling(seconds * 60 - 1e-3); n > 0; n--) Frame();
	}

	// One frame; when a person is typing, frames keep to real time.
	static void Frame()
	{
		Engine.Step();
		if (!paced) return;
		double ahead = ++frames * 1000.0 / 60 - clock.Elapsed.TotalMilliseconds;
		if (ahead > 0) Thread.Sleep((int)ahead);
	}
}
