/*
 * Log record holding a packet's transfer type, raw bytes and op-code name.
 */
using UnityEngine;

public class BLELogEntryPacket : BLELogEntry {
	public BLETransferType transferType;
	public byte[] contents;

	// Packet-specific properties
	public string opCodeName;

	public BLELogEntryPacket() {
	}
}
