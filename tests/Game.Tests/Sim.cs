// Shared set-up: each test starts with a fresh engine and its own empty persistentDataPath.
using System;
using System.IO;
using System.Linq;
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

	// Online (the Connect dialog's choice): the toy is found, paired and set up, its files merged.
	protected static void Online()
	{
		ToyManager.instance.CloseConnect(true);
		Advance(6f);
		Assert.Equal(ToyManager.DogStatus.Connected, ToyManager.instance.dogStatus);
		Assert.False(ToyManager.instance.GetIsMerging());
		valvorio.ble.SimulatedToy.Instance.Received.Clear();
	}

	protected static void Frames(int count = 1)
	{
		for (int i = 0; i < count; i++) Engine.Step();
	}

	// The player's `tap`: presses and lifts the item named `name` that `owner` lists in `items`; a button of the
	// unwritten scene is added as a child and the owner re-enabled so that it subscribes.
	protected static tk2dUIItem Tap(MonoBehaviour owner, string name)
	{
		var f = owner.GetType().GetField("items");
		var item = ((tk2dUIItem[])f.GetValue(owner)).FirstOrDefault(i => i.name == name);
		if (item != null) return Tap(item);
		(item = new GameObject(name).AddComponent<tk2dUIItem>()).transform.SetParent(owner.transform, false);
		f.SetValue(owner, ((tk2dUIItem[])f.GetValue(owner)).Append(item).ToArray());
		owner.enabled = false;
		owner.enabled = true;
		return Tap(item);
	}

	protected static tk2dUIItem Tap(tk2dUIItem item)
	{
		item.Press(item.transform.position);
		item.Lift();
		return item;
	}

	public void Dispose()
	{
		Engine.Reset();
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}
}
