/*
 * Global bounded log of BLE entries. AddEntry drops the oldest entry once 500 are held, then
 * appends and notifies OnEntryAdded subscribers. GetEntries returns a copy made by ToArray.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MakerBLELog {
	public const int maxEntries = 500;
	static List<BLELogEntry> entries = new List<BLELogEntry>();

	public static event Action<BLELogEntry> OnEntryAdded;
	public static void AddEntry(BLELogEntry entry) {
		if (entries.Count >= maxEntries) {
			entries.RemoveAt(0);
		}
		entries.Add(entry);
		if (OnEntryAdded != null) {
			OnEntryAdded(entry);
		}
	}

	public static void Clear() {
		entries = new List<BLELogEntry>();
	}

	public static BLELogEntry[] GetEntries() {
		return entries.ToArray();
	}
}
