/*
 * Log record that adds an event type to the timestamped base entry.
 */
using UnityEngine;

public class BLELogEntryEvent : BLELogEntry {
	public BLEEventType eventType;

	public BLELogEntryEvent() {
	}
}
