// Shared set-up: each test starts with a fresh engine and its own empty persistentDataPath.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Sim : IDisposable
{
	protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected Sim()
	{
		Engine.Reset();
		Directory.CreateDirectory(DataPath);
		Engine.PersistentDataPath = DataPath;
	}

	protected static void Boot(string scene = "Init") => Engine.Boot(scene);
	protected static void Advance(float seconds) => Engine.Advance(seconds);

	protected static void Frames(int count = 1)
	{
		for (int i = 0; i < count; i++) Engine.Step();
	}

	public void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}
}
