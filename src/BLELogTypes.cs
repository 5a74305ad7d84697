/// <summary>
/// Importance of a BLE log entry; the log canvas shows entries at or above the selected level.
/// </summary>
public enum BLELogLevel {
	Low,
	Medium,
	High
}

public enum BLEEventType {
	Generic,
	Description,
	Connected,
	Disconnected,
	BH_Error,
	BH_AdaptorUpdate,
	BH_DiscoveredPeripheral,
	BH_ConnectionEvent,
	BH_DiscoveredCharacteristic,
	BH_NotifcationStateChange
}

public enum BLETransferType {
	Tx,
	Rx
}
