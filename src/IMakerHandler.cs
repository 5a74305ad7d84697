// The callbacks that the BLE plug-in (valvorio.ble.BluetoothHandler) hands to the app; MakerAPI implements them.
public interface IMakerHandler {
	void onError (string error);
	void onAdapterUpdate (MakerAdapterEvents state);
	void onDiscoveredPeripherial (string peripheralID, string name);
	void onRSSIUpdate (string peripheralID, string rssi);
	void onConnectionEvent (MakerConnectionEvents type, string peripheralID, string name);
	void onDiscoveredCharacteristic (string peripheralId, string service, string characteristic);
}
