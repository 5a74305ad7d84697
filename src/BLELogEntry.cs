/*
 * Base log record, stamped with unscaled game time when constructed.
 */
using UnityEngine;

public class BLELogEntry {
	public float time { get; private set; }
	public BLELogLevel level;
	public string message;

	public BLELogEntry() {
		time = Time.unscaledTime;
	}
}
