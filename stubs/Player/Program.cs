// Stand-in for the Unity player: boots the first scene, runs frames (1/60 s each) and executes typed commands.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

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
				case "quit": return false;
				default: Console.WriteLine("Unknown command: " + line); break;
			}
		}
		catch (Exception e) { Console.WriteLine("Command failed: " + line + ": " + e.Message); }
		return true;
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
