/*
 * Holds the state of one peripheral: connection, pairing, sleep flag, nonce, signal strength and a
 * password. The password is kept in PlayerPrefs as Base64 under the id plus "_password", so a toy
 * seen again with the same id regains it when constructed. The setters only assign, except
 * SetPassword, which also writes or deletes the stored key.
 */
using UnityEngine;

public class BluetoothToy {
	public BluetoothToy(string peripheralId, string peripheralName) {
		id = peripheralId;
		name = peripheralName;
		connected = false;
		paired = false;
		nonce = null;
		password = null;
		rssi = -9999;

		string encodedPassword = PlayerPrefs.GetString(id + "_password", null);
		// An empty stored string counts as no password, so nothing is decoded.
		if (encodedPassword != null && encodedPassword.Length > 0) {
			password = System.Convert.FromBase64String(encodedPassword);
		}
	}

	public string id { get; private set; }
	public string name { get; private set; }
	public bool connected { get; private set; }
	public bool paired { get; private set; }
	public bool goingToSleep { get; private set; }
	public byte[] nonce { get; private set; }
	public byte[] password { get; private set; }
	public int rssi { get; private set; }

	public void SetPassword(byte[] p) {
		password = p;

		if (p == null) {
			PlayerPrefs.DeleteKey(id + "_password");
		} else {
			string encodedPassword = System.Convert.ToBase64String(password);
			PlayerPrefs.SetString(id + "_password", encodedPassword);
		}
		// Flushes PlayerPrefs at once so the change survives an unexpected exit.
		PlayerPrefs.Save();
	}

	public void SetNonce(byte[] n) {
		nonce = n;
	}

	public void SetConnected(bool c) {
		connected = c;
	}

	public void SetPaired(bool p) {
		paired = p;
	}

	public void SetRSSI(int i) {
		rssi = i;
	}

	public void SetGoingToSleep(bool s) {
		goingToSleep = s;
	}
}
