using UnityEngine;
using Xunit;

public class ToyRecordTests : Sim
{
	[Fact]
	public void ToyPasswordIsKeptPerToyAndForgotten()
	{
		var password = new byte[] { 1, 2, 3, 4 };
		new BluetoothToy("toy-1", "Makers").SetPassword(password);

		Assert.Equal(password, new BluetoothToy("toy-1", "Makers").password);
		Assert.Null(new BluetoothToy("toy-2", "Makers").password);

		Engine.Reset(); // a new start of the app reads the saved PlayerPrefs
		Assert.Equal(password, new BluetoothToy("toy-1", "Makers").password);

		new BluetoothToy("toy-1", "Makers").SetPassword(null);
		Assert.Null(new BluetoothToy("toy-1", "Makers").password);
	}

	[Fact]
	public void BLELogKeepsTheNewest500Entries()
	{
		MakerBLELog.Clear();
		for (int i = 0; i < 600; i++) MakerBLELog.AddEntry(new BLELogEntry { message = "entry " + i });

		var entries = MakerBLELog.GetEntries();
		Assert.Equal(MakerBLELog.maxEntries, entries.Length);
		Assert.Equal("entry 100", entries[0].message);
		Assert.Equal("entry 599", entries[499].message);
	}
}
