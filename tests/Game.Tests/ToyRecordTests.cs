/*
 * Fills the BLE log past its cap and checks that GetEntries keeps only the newest entries, oldest
 * first.
 */
using Xunit;

public class ToyRecordTests : Sim
{
	[Fact]
	public void BLELogKeepsTheNewest500Entries()
	{
		MakerBLELog.Clear();
		for (int i = 0; i < 600; i++) MakerBLELog.AddEntry(new BLELogEntry { message = "entry " + i });

		var entries = MakerBLELog.GetEntries();
		Assert.Equal(MakerBLELog.maxEntries, entries.Length);
		// Of the 600 entries added, 500 are kept, so entry 100 comes first.
		Assert.Equal("entry 100", entries[0].message);
		Assert.Equal("entry 599", entries[499].message);
	}
}
