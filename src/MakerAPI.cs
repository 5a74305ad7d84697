/*
 * Connects the app to a toy over Bluetooth LE and exposes it as one persistent Unity singleton.
 * The flow is: scan by advertised name, connect, find the two protocol characteristics, subscribe
 * to notifications, then run a password and nonce handshake before normal traffic. Single-packet
 * commands are byte arrays whose first byte is an opcode, written through SendPacketToToy. Motor,
 * stop and LED-fade commands are 16-bit words handed to the sequence queue instead. Incoming
 * notifications reach onCharacteristicData, are logged, and are dispatched by their first byte to
 * local Process methods or to the input, log, slots and sequence helpers, which raise C# events.
 * Update drives keep-alives, the helpers, the scan timeout and the ignore list every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using System.Runtime.CompilerServices;

using UnityEngine;
using UnityEngine.UI;

using valvorio.ble;

/// <summary>
/// The public lower-case on... methods receive adapter, discovery, RSSI, connection and
/// characteristic callbacks. Everything else is either an outgoing command or a reply decoder
/// reached from onCharacteristicData.
/// </summary>
public class MakerAPI : MonoBehaviour, IMakerHandler {
	private static MakerAPI _instance = null;
	/// <summary>
	/// The first access creates a GameObject that survives scene loads and attaches this component
	/// to it. Every later access returns that same component.
	/// </summary>
	public static MakerAPI instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject ("Maker API");
				DontDestroyOnLoad (go);
				_instance = go.AddComponent<MakerAPI> ();
			}
			return _instance;
		}
	}
	/// <summary>
	/// Log drops any message whose level is ordered below this one. Setup overrides it to Error on
	/// Android and iOS.
	/// </summary>
	public MakerLogLevel logLevel;

	BluetoothHandler bleHandler;

	/// <summary>
	/// The app-to-toy characteristic is where SendPacketToToy writes. The toy-to-app characteristic
	/// is the one enableNotifications subscribes to.
	/// </summary>
	const string appToToyCharacteristic = "5DAE1383-4D7A-4E00-8DA8-43C2E1954626";
	const string toyToAppCharacteristic = "5DAE1382-4D7A-4E00-8DA8-43C2E1954626";
	/// <summary>
	/// Both flags must be true before enableNotifications subscribes. ConnectToToy resets them so
	/// that each connection waits for its own discovery callbacks.
	/// </summary>
	bool appToToyCharacteristicFound = false;
	bool toyToAppCharacteristicFound = false;
	/// <summary>
	/// Holds the service reported with whichever protocol characteristic was discovered last. It is
	/// used for both writes and the subscription.
	/// </summary>
	string currentServiceID;
	/// <summary>
	/// Set when the toy-to-app subscription is confirmed and cleared by ToyWasDisconnected. It is
	/// the first condition of ToyIsConnectedPairedAndNotSleeping.
	/// </summary>
	bool connectedWithNotifications = false;

	/// <summary>
	/// Accumulates frame time while the toy is usable. It resets to zero each time a keep-alive is
	/// sent.
	/// </summary>
	float timeSinceKeepAlive = 0;

	bool scanningForToys = false;
	float timeSinceScanStart = 0f;

	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	static void Load() {
		// Unity's Object-to-bool conversion makes this comparison true when no BluetoothHandler
		// exists in the loaded scene. Only then does reading instance create the singleton, and
		// Setup builds the helpers.
		if (FindObjectOfType<BluetoothHandler> () == false) {
			instance.Setup ();
		}
	}

	/// <summary>
	/// Created by onConnectionEvent on a Connected event and nulled by ToyWasDisconnected.
	/// ToyConnected, ToyPaired, the security handlers and onDiscoveredCharacteristic read it
	/// without a null check, so they rely on a connection existing.
	/// </summary>
	public BluetoothToy currentToy { get; private set; } = null;
	public bool bluetoothIsReady { get; private set; } = false;
	public MakerToySlotsManager slotsManager { get; private set; } = null;
	public MakerToyInput toyInput { get; private set; } = null;
	public MakerToyLog toyLog { get; private set; } = null;
	public MakerSequenceQueue sequenceQueue { get; private set; } = null;

	public event System.Action OnBluetoothReady;
	public event System.Action OnBluetoothNotReady;
	public event System.Action<BluetoothToy> OnToyDiscovered;
	public event System.Action<BluetoothToy> OnToyRSSIUpdate;
	public event System.Action OnScanTimedOut;

	public event System.Action OnToyConnected;
	public event System.Action OnToyPaired;
	public event System.Action OnToyPairFailed;
	public event System.Action<string,bool> OnToyDisconnected;
	public event System.Action OnToySetupComplete;
	public event System.Action<AppModeSignal> OnAppModeSignal;

	public event System.Action<float> OnToyBatteryLevel;

	public event System.Action<int> OnToyVolume;
	public event System.Action<MakerToyLanguage> OnToyLanguage;

	public event System.Action<MakerAudioPhrase> OnPlaylistEnded;

	public event System.Action<MakerFacePlateRID> OnFacePlateRID;
	public event System.Action<MakerPersonality> OnToyPersonality;

	/// <summary>
	/// Builds the input and log helpers first, then the slots manager and the sequence queue. The
	/// Bluetooth handler is created last, as a child object, so it shares this object's lifetime
	/// across scenes.
	/// </summary>
	private void Setup() {
		Log (MakerLogLevel.Verbose, "Maker API Setup!");

		this.toyInput = new MakerToyInput (this);
		this.toyLog = new MakerToyLog ();

		ResetSlotsManager ();

		this.sequenceQueue = new MakerSequenceQueue (this);

		GameObject bleGO = new GameObject ("Bluetooth Handler");
		bleGO.transform.SetParent (transform);
		this.bleHandler = bleGO.AddComponent<BluetoothHandler> ();
		bool disableThreading = false;
		this.bleHandler.Setup (disableThreading, gameObject);

		// On mobile this replaces any inspector value, so only Error messages reach the console
		// there.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			this.logLevel = MakerLogLevel.Error;
		}
	}

	/// <summary>
	/// Creates the manager and subscribes HandleSlotsManagerSetup only once. Later calls from
	/// ToyPaired therefore reset state without adding duplicate event handlers.
	/// </summary>
	private void ResetSlotsManager () {
		if (this.slotsManager == null) {
			this.slotsManager = new MakerToySlotsManager (this);
			this.slotsManager.OnToySetupComplete += this.HandleSlotsManagerSetup;
		}
		this.slotsManager.ResetState ();
	}

	/// <summary>
	/// The keep-alive timer and the three helpers advance only while the toy is connected, paired
	/// and awake, so their timers pause otherwise. For example, at 60 fps the timer passes 2
	/// seconds after about 121 frames, one keep-alive goes out, and any leftover time is discarded
	/// by the reset.
	/// </summary>
	private void Update() {
		if (this.ToyIsConnectedPairedAndNotSleeping ()) {
			this.timeSinceKeepAlive += Time.deltaTime;
			if (this.timeSinceKeepAlive > keepAliveInterval) {
				SendAppModeSignal (AppModeSignal.RCAppModeKeepAlive);
				this.timeSinceKeepAlive = 0;
			}

			this.toyInput.UpdateWithDeltaTime (Time.deltaTime);
			this.sequenceQueue.UpdateWithDeltaTime (Time.deltaTime);

			this.slotsManager.UpdateWithDeltaTime (Time.deltaTime);
		}

		if (scanningForToys) {
			// A duration of 0 means no timeout. Otherwise elapsed time is added only in the else
			// branch, so a scan of 10 seconds stops on the first frame whose accumulated time from
			// earlier frames reaches 10, then OnScanTimedOut fires.
			if (scanDuration > 0f && timeSinceScanStart >= scanDuration) {
				StopScanningForToys ();
				if (OnScanTimedOut != null) {
					OnScanTimedOut ();
				}
			} else {
				timeSinceScanStart += Time.deltaTime;
			}
		}


		// Runs regardless of connection state, so ignore countdowns continue while scanning or
		// idle.
		UpdateIgnoredToys (Time.deltaTime);
	}


	#region Public API

	/// <summary>
	/// Discovery accepts a peripheral only when its name equals this string exactly. A null or
	/// empty filter accepts every name.
	/// </summary>
	string toyNameFilter = "Makers";
	/// <summary>
	/// Replaced by a new list at each scan start. Entries are unique by id because
	/// onDiscoveredPeripherial checks before adding.
	/// </summary>
	public List<BluetoothToy> discoveredToys = new List<BluetoothToy> ();
	/// <summary>
	/// Maps a toy id to the seconds left before discovery stops skipping it.
	/// </summary>
	Dictionary<string, float> ignoreToys = new Dictionary<string, float> ();

	float keepAliveInterval = 2f;
	float scanDuration = 10f;

	/// <summary>
	/// Returns false and does nothing until onAdapterUpdate has reported PoweredOn. The default
	/// duration of 0 scans until StopScanningForToys or ConnectToToy ends it.
	/// </summary>
	public bool ScanForToys(float duration = 0f) {
		if (this.bluetoothIsReady) {
			scanDuration = duration;
			timeSinceScanStart = 0f;
			scanningForToys = true;

			discoveredToys = new List<BluetoothToy> ();
			this.bleHandler.Scan ();
			return true;
		} else {
			Log (MakerLogLevel.Warning, "ScanForToys: Bluetooth NOT ready to scan.");
			return false;
		}
	}

	/// <summary>
	/// Clearing the flag stops Update from counting toward the timeout.
	/// </summary>
	public void StopScanningForToys() {
		this.bleHandler.StopScanning ();
		scanningForToys = false;
	}

	/// <summary>
	/// Disconnecting first raises OnToyDisconnected with forced set to true, even when no toy was
	/// connected, in which case the id is null. currentToy is not set here; it is created only when
	/// the Connected callback arrives.
	/// </summary>
	public void ConnectToToy(string toyID) {
		DisconnectFromCurrentToy ();
		StopScanningForToys ();
		appToToyCharacteristicFound = false;
		toyToAppCharacteristicFound = false;
		this.bleHandler.Connect (toyID);
	}

	/// <summary>
	/// The sleep signal is sent before anything else while currentToy is still set, because
	/// SendPacketToToy needs it. Marking goingToSleep makes ToyIsConnectedPairedAndNotSleeping
	/// false, which stops keep-alives and helper updates. The 11-second ignore keeps the toy out of
	/// discovery during that window.
	/// </summary>
	public void EnterSleepMode() {
		SendAppModeSignal (AppModeSignal.EnterLowPowerSleepMode);
		if (currentToy != null) {
			IgnoreToy (currentToy.id, 11f);
			currentToy.SetGoingToSleep (true);
		}
	}

	/// <summary>
	/// Dictionary.Add throws on an existing key, so any old entry is removed first. Ignoring an id
	/// again therefore restarts its countdown from forSeconds instead of adding to it.
	/// </summary>
	private void IgnoreToy(string toyID, float forSeconds) {
		if (ignoreToys.ContainsKey (toyID)) {
			ignoreToys.Remove (toyID);
		}
		ignoreToys.Add (toyID, forSeconds);

		LogEvent (BLEEventType.Generic, "IgnoreToy: "+toyID, BLELogLevel.High);
	}

	// TRIGGER: MakerAPI.Update
	private void UpdateIgnoredToys(float deltaTime) {
		// The keys are copied because writing dictionary values while enumerating its Keys
		// collection would invalidate the enumerator. Removals are deferred to a second loop. The
		// test is strictly below zero, so an entry that reaches exactly 0 survives one more frame.
		List<string> removeKeys = new List<string>();
		List<string> keys = new List<string> (ignoreToys.Keys);
		foreach (string key in keys) {
			float timeRemaining = ignoreToys[key];
			timeRemaining -= deltaTime;
			if (timeRemaining < 0f) {
				removeKeys.Add (key);
			} else {
				ignoreToys[key] = timeRemaining;
			}
		}
		foreach (string key in removeKeys) {
			ignoreToys.Remove(key);
			LogEvent (BLEEventType.Generic, "Stop Ignoring Toy: "+key, BLELogLevel.High);
		}
	}

	/// <summary>
	/// With no current toy this still raises OnToyDisconnected(null, true), so listeners get a
	/// notification either way.
	/// </summary>
	public void DisconnectFromCurrentToy() {
		if (currentToy != null) {
			DisconnectFromToy (currentToy.id);
		} else {
			ToyWasDisconnected (null, true);
		}
	}

	/// <summary>
	/// EndAppMode is sent before Disconnect while the link and currentToy still exist. State is
	/// cleared immediately, so the stack's later Disconnected callback finds currentToy null and
	/// ToyDisconnected ignores it.
	/// </summary>
	void DisconnectFromToy(string toyID) {
		SendAppModeSignal (AppModeSignal.EndAppMode);
		bleHandler.Disconnect (toyID);
		ToyWasDisconnected (toyID, true);
	}


	// BLUETOOTH EVENTS
	void ToyConnected() {
		Log (MakerLogLevel.Verbose, "ToyConnected");

		LogEvent (BLEEventType.Connected, "Toy Connected: "+currentToy.id, BLELogLevel.High);

		currentToy.SetConnected (true);
		if (OnToyConnected != null) {
			OnToyConnected ();
		}
	}

	/// <summary>
	/// Disconnect reports for any id other than the current toy's are only logged.
	/// </summary>
	void ToyDisconnected(string toyID) {
		Log (MakerLogLevel.Verbose, "ToyDisconnected: "+toyID);

		LogEvent (BLEEventType.Disconnected, "Toy Disconnected: "+toyID, BLELogLevel.High);

		if (currentToy != null && currentToy.id == toyID) {
			ToyWasDisconnected (toyID, false);
		}
	}

	// INTERNAL
	void ToyWasDisconnected(string toyID, bool forced) {
		currentToy = null;
		connectedWithNotifications = false;

		if (OnToyDisconnected != null) {
			OnToyDisconnected (toyID, forced);
		}
	}

	/// <summary>
	/// All four conditions must hold. A freshly connected but unpaired toy, or one told to sleep,
	/// fails this check.
	/// </summary>
	public bool ToyIsConnectedPairedAndNotSleeping() {
		return connectedWithNotifications && currentToy != null && currentToy.paired && currentToy.goingToSleep == false;
	}

	/// <summary>
	/// paired is set first so that RequestInputState's guard passes. The method then turns
	/// accelerometer reporting off, asks for input state and queue free space, and restarts slot
	/// setup, whose completion surfaces as OnToySetupComplete through HandleSlotsManagerSetup.
	/// </summary>
	void ToyPaired() {
		currentToy.SetPaired (true);

		if (OnToyPaired != null) {
			OnToyPaired ();
		}

		this.toyInput.SetAccelerometerReporting (false);
		RequestInputState ();
		this.sequenceQueue.CheckSequenceQueueFreespace ();
		ResetSlotsManager ();
		this.slotsManager.SetupToy ();
	}

	/// <summary>
	/// Clearing the stored password means SecurityChallengeResponse will not answer again until a
	/// new IndicateToyPassword packet supplies one.
	/// </summary>
	void ToyPairFailed() {
		currentToy.SetPaired (false);
		currentToy.SetPassword (null);

		if (OnToyPairFailed != null) {
			OnToyPairFailed ();
		}
	}


	// Security and Pairing

	void ProcessPasswordStatus(byte[] data) {
		// Byte 0 is the opcode and byte 1 is the status. Every value other than
		// PasswordAssignedOrMatched, including NA and values outside the enum, leads to
		// ToyPairFailed.
		PasswordStatusCode statusCode = (PasswordStatusCode)data [1];
		switch (statusCode) {
		case PasswordStatusCode.PasswordAssignedOrMatched:
			Log (MakerLogLevel.Warning, "<color=green>ProcessPasswordStatus: Authentication OK</color>");
			ToyPaired ();
			break;
		case PasswordStatusCode.PasswordMismatch:
			Log (MakerLogLevel.Warning, "<color=red>ProcessPasswordStatus: Authentication Failed</color>");
			ToyPairFailed ();
			break;
		case PasswordStatusCode.NA:
		default:
			Log (MakerLogLevel.Warning, "<color=blue>ProcessPasswordStatus: N/A</color>");
			ToyPairFailed ();
			break;
		}
	}

	/// <summary>
	/// The nonce is packet bytes 1 to 16. Array.Copy throws if the packet is shorter than 17 bytes.
	/// </summary>
	void ProcessSecurityChallenge(byte[] data) {
		Log (MakerLogLevel.Debug, "<color=orange>ProcessSecurityChallenge</color>");
		byte[] nonce = new byte[16];
		Array.Copy (data, 1, nonce, 0, 16);
		Log (MakerLogLevel.Verbose, "nonce: "+System.Text.Encoding.ASCII.GetString (nonce));
		currentToy.SetNonce (nonce);
		SecurityChallengeResponse ();
	}

	/// <summary>
	/// The password is packet bytes 1 to 16, stored on the toy. If a nonce is already known, the
	/// response is sent right away.
	/// </summary>
	void ProcessIndicateToyPassword(byte[] data) {
		Log (MakerLogLevel.Warning, "<color=orange>ProcessIndicateToyPassword</color>");

		byte[] password = new byte[16];
		Array.Copy (data, 1, password, 0, 16);
		Log (MakerLogLevel.Verbose, "password received");

		currentToy.SetPassword (password);
		SecurityChallengeResponse ();
	}

	// We get Nonce from challenge, combine with shared secret password to get challenge response which we can use to validate secured connection
	void SecurityChallengeResponse() {
		if (currentToy.paired) {
			Log (MakerLogLevel.Warning, "SecurityChallengeResponse: Toy already paired. Responding anyway.");
		}
		if (currentToy.nonce == null) {
			Log (MakerLogLevel.Warning, "SecurityChallengeResponse: Not responding because nonce not set: <color=orange>nonce: " + currentToy.nonce + "</color>");
			SendAppModeSignal (AppModeSignal.RCAppModeKeepAlive); // keep alive
			return;
		}
		if (currentToy.password == null) {
			Log (MakerLogLevel.Warning, "SecurityChallengeResponse: Not responding because password not set: <color=orange>password: " + currentToy.password + "</color>");
			return;
		}

		Log (MakerLogLevel.Warning, "<color=green>SecurityChallengeResponse:  </color> <color=orange>nonce: "+currentToy.nonce + "</color>");

		// The buffer is the password followed by the nonce; with the two 16-byte arrays from the
		// handlers that is 32 bytes.
		byte[] combinedArray = new byte[currentToy.password.Length + currentToy.nonce.Length];
		System.Array.Copy (currentToy.password, combinedArray, currentToy.password.Length);
		System.Array.Copy (currentToy.nonce, 0, combinedArray, currentToy.password.Length, currentToy.nonce.Length);

		uint responseValue = FletcherChecksum.ChecksumFromData (combinedArray);

		// The packet is 5 bytes: the opcode, then the 4 checksum bytes in BitConverter's host byte
		// order.
		byte[] responsePacket = new byte[5];
		responsePacket [0] = (byte)AppToToyOpCodes.SecurityChallengeResponse;

		byte[] b = BitConverter.GetBytes (responseValue);
		System.Array.Copy (b, 0, responsePacket, 1, 4);

		SendPacketToToy (responsePacket);
	}

	// For first time pairing, send trigger packet
	// Toy returns Security Challenge
	public void TriggerFirstTimePairing() {
		Log (MakerLogLevel.Warning, "<color=green>TriggerFirstTimePairing</color>");
		byte[] responsePacket = new byte[1];
		responsePacket [0] = (byte)AppToToyOpCodes.TriggerFirstTimePairing;
		SendPacketToToy (responsePacket);
	}

	/// <summary>
	/// A one-byte command. ResetAllPairing is its public entry point.
	/// </summary>
	void UnpairAllDevices() {
		byte[] responsePacket = new byte[1];
		responsePacket [0] = (byte)AppToToyOpCodes.UnpairAllDevices;
		SendPacketToToy (responsePacket);
	}

	public void ResetAllPairing() {
		UnpairAllDevices ();
	}


	#region Slots

	// TRIGGER: MakerToySlotsManager.OnToySetupComplete
	private void HandleSlotsManagerSetup() {
		if (OnToySetupComplete != null) {
			OnToySetupComplete ();
		}
	}

	#endregion


	// PUBLIC METHODS
	public void SendPacketToToy(byte[] packet) {
		if (bleHandler == null) {
			Log (MakerLogLevel.Warning, "SendPacketToToy Failed: bleHandler is NULL");
			return;
		}
		if (currentToy == null) {
			Log (MakerLogLevel.Warning, "SendPacketToToy Failed: currentToy is NULL");
			return;
		}
		if (packet.Length > 20) {
			Log (MakerLogLevel.Warning, "SendPacketToToy Packet TOO Large: "+packet.Length);
		}

		Log (MakerLogLevel.Debug, "[Tx] SendPacketToToy: ("+packet.Length+" bytes) <color=green>"+((AppToToyOpCodes)packet[0])+"</color> ["+BitConverter.ToString (packet)+"]");
		LogSentPacket (packet);

		bleHandler.SendCharacteristicData (currentToy.id, currentServiceID, appToToyCharacteristic, packet, packet.Length);
	}

	// REQUESTS
	public void RequestInputState() {
		if (ToyIsConnectedPairedAndNotSleeping () == false) {
			Log (MakerLogLevel.Warning, "NOT doing RequestInputState because toy not paired.");
			return;
		}
		Log (MakerLogLevel.Debug, "RequestInputState");
		byte[] packet = new byte[1];
		packet [0] = (byte)AppToToyOpCodes.RequestInputSate;
		SendPacketToToy (packet);
	}

	/// <summary>
	/// This path has no pairing check, so keep-alive, sleep, EndAppMode and the missing-nonce
	/// fallback all go out before or without pairing. The packet is 2 bytes: the opcode, then the
	/// signal value.
	/// </summary>
	public void SendAppModeSignal(AppModeSignal signal) {
		Log (MakerLogLevel.Debug, "SendAppModeSignal: "+signal);
		byte[] packet = new byte[2];
		packet [0] = (byte)AppToToyOpCodes.AppModeSignal;
		packet [1] = (byte)signal;
		SendPacketToToy (packet);
	}

	/// <summary>
	/// Byte 1 is cast straight to the enum, so unknown values reach listeners as plain numbers.
	/// </summary>
	void ProcessAppModeSignal(byte[] data) {
		AppModeSignal signal = (AppModeSignal)data [1];
		Log (MakerLogLevel.Debug, "ProcessAppModeSignal: "+signal);

		if (OnAppModeSignal != null) {
			OnAppModeSignal (signal);
		}
	}

	/// <summary>
	/// Each channel is scaled to 0 to 255 with Mathf.RoundToInt, which rounds halves to even. For
	/// example, (1, 0.5, 0) becomes [SetLED, 255, 128, 0].
	/// </summary>
	public void SetLED(Color color) {
		byte[] command = new byte[4];
		command[0] = (byte)AppToToyOpCodes.SetLED;
		command[1] = (byte)Mathf.RoundToInt(color.r*255f);
		command[2] = (byte)Mathf.RoundToInt(color.g*255f);
		command[3] = (byte)Mathf.RoundToInt(color.b*255f);
		SendPacketToToy (command);
	}


	/// <summary>
	/// Routed through the sequence queue, so the fade runs in order with other queued commands
	/// rather than as an immediate packet.
	/// </summary>
	public void FadeLED(Color color, float duration) {
		ushort[] commands = MakerCodingLED.FadeToColor (color, duration);
		this.sequenceQueue.AddCommands (commands);
	}


	/// <summary>
	/// Stops any running pattern first so only one routine drives the LED. The routine reads these
	/// fields, and starting it by name is what lets StopCoroutine(string) stop it. A period of 1
	/// gives 0.5 seconds on and 0.5 seconds off.
	/// </summary>
	public void StartLEDPattern(Color color, MakerCodingLEDPattern pattern, float period = 1f) {
		StopLEDPattern ();
		currentLEDPattern = pattern;
		currentLEDPatternColor = color;
		currentLEDPatternHalfPeriod = period * 0.5f;
		StartCoroutine ("LEDPatternRoutine");
	}

	public void StopLEDPattern() {
		StopCoroutine ("LEDPatternRoutine");
	}

	Color currentLEDPatternColor;
	float currentLEDPatternHalfPeriod;
	MakerCodingLEDPattern currentLEDPattern;

	/// <summary>
	/// Connection is checked only once, at the start. Blink and Pulse then loop until
	/// StopLEDPattern is called or the component stops running coroutines.
	/// </summary>
	IEnumerator LEDPatternRoutine() {
		if (ToyIsConnectedPairedAndNotSleeping () == false) {
			yield break;
		}
		switch (currentLEDPattern) {
		case MakerCodingLEDPattern.Blink:
			while (true) {
				SetLED (currentLEDPatternColor);
				yield return new WaitForSeconds (currentLEDPatternHalfPeriod);
				SetLED (Color.black);
				yield return new WaitForSeconds (currentLEDPatternHalfPeriod);
			}
		case MakerCodingLEDPattern.Pulse:
			while (true) {
				// Each pulse cycle empties the sequence queue, so any other queued commands, such
				// as motor words, are discarded too.
				sequenceQueue.StopAndClear ();
				FadeLED (currentLEDPatternColor, currentLEDPatternHalfPeriod);
				yield return new WaitForSeconds (currentLEDPatternHalfPeriod);
				FadeLED (Color.black, currentLEDPatternHalfPeriod);
				yield return new WaitForSeconds (currentLEDPatternHalfPeriod);
			}
		case MakerCodingLEDPattern.On:
			// On and Off send one packet and the routine ends.
			SetLED (currentLEDPatternColor);
			break;
		case MakerCodingLEDPattern.Off:
		default:
			SetLED (Color.black);
			break;
		}
	}

	public void RequestBatteryLevel() {
		Log (MakerLogLevel.Debug, "RequestBatteryLevel");
		byte[] command = new byte[1];
		command[0] = (byte)AppToToyOpCodes.RequestLVDValue;
		SendPacketToToy (command);
	}

	/// <summary>
	/// Reads an unsigned 16-bit value from bytes 1 and 2 and maps it linearly: 600 becomes 0 and
	/// 830 becomes 1. For example, 715 gives 115 / 230 = 0.5. Values below 600 clamp to 0 and
	/// values above 830 clamp to 1.
	/// </summary>
	void ProcessBatteryLevel(byte[] data) {
		ushort batteryValue = BitConverter.ToUInt16 (data, 1);
		float normalizedValue = (batteryValue - 600f) / 230f;
		normalizedValue = Mathf.Clamp01 (normalizedValue);
		Log(MakerLogLevel.Debug, "ProcessBatteryLevel: "+normalizedValue);

		if (OnToyBatteryLevel != null) {
			OnToyBatteryLevel (normalizedValue);
		}
	}


	public void CheckToyVolume() {
		Log (MakerLogLevel.Debug, "CheckToyVolume");
		byte[] command = new byte[1];
		command[0] = (byte)AppToToyOpCodes.CheckToyVolume;
		SendPacketToToy (command);
	}

	/// <summary>
	/// Only byte 1 is read, so the reported volume is 0 to 255.
	/// </summary>
	void ProcessToyVolume(byte[] data) {
		ushort volume = data [1];
		Log(MakerLogLevel.Debug, "ProcessToyVolume: "+volume);
		if (OnToyVolume != null) {
			OnToyVolume (volume);
		}
	}

	/// <summary>
	/// The clamp limits the request to 0 to 5; for example, 9 sends 5 and -2 sends 0. The log shows
	/// the value before clamping.
	/// </summary>
	public void SetToyVolume(int volume) {
		Log (MakerLogLevel.Debug, "SetToyVolume: "+volume);
		volume = Mathf.Clamp (volume, 0, 5);
		byte[] command = new byte[2];
		command[0] = (byte)AppToToyOpCodes.SetToyVolume;
		command[1] = (byte)volume;
		SendPacketToToy (command);
	}

	public void RequestLanguage() {
		Log (MakerLogLevel.Debug, "RequestLanguage");
		byte[] command = new byte[1];
		command[0] = (byte)AppToToyOpCodes.RequestLanguage;
		SendPacketToToy (command);
	}

	void ProcessToyLanguage(byte[] data) {
		// Byte 1 is cast directly, so unknown codes pass through as numbers.
		MakerToyLanguage l = (MakerToyLanguage)data [1];
		Log (MakerLogLevel.Debug, "ProcessToyLanguage: "+l.ToString ());

		if (OnToyLanguage != null) {
			OnToyLanguage (l);
		}
	}

	/// <summary>
	/// Powers are clamped to -255 to 255, then the low 9 bits of the two's-complement value are
	/// OR'd into the opcode word. For example, -100 becomes 0xFF9C &amp; 0x1FF = 0x19C, 200 becomes
	/// 0xC8, and -255 becomes 0x101.
	/// </summary>
	public void SetMotorsPower(int leftMotorPower, int rightMotorPower) {
		if (leftMotorPower < -255) {
			leftMotorPower = -255;
		}
		if (rightMotorPower < -255) {
			rightMotorPower = -255;
		}
		if (leftMotorPower > 255) {
			leftMotorPower = 255;
		}
		if (rightMotorPower > 255) {
			rightMotorPower = 255;
		}

		ushort[] commands = new ushort[2];
		commands[0] = (ushort)((ushort)AppToToyExtendedOpCodes.SetLeftMotorPower | ((ushort)leftMotorPower  & 0x1FF));  // left motor command
		commands[1] = (ushort)((ushort)AppToToyExtendedOpCodes.SetRightMotorPower | ((ushort)rightMotorPower  & 0x1FF));  // right motor command
		this.sequenceQueue.AddCommands (commands);
	}

	// session level overload to accept -1..1.0
	public void SetMotorsPower(float leftMotorPower, float rightMotorPower) {
		leftMotorPower = Mathf.Clamp (leftMotorPower, -1f, 1f);
		rightMotorPower = Mathf.Clamp (rightMotorPower, -1f, 1f);
		int leftMotorValue = Mathf.RoundToInt (leftMotorPower * 255f);
		int rightMotorValue = Mathf.RoundToInt (rightMotorPower * 255f);
		SetMotorsPower (leftMotorValue, rightMotorValue);
	}

	// function to stop the toy's motors
	public void StopMotors() {
		ushort[] commands = new ushort[1];
		commands[0] = (ushort)AppToToyExtendedOpCodes.StopMotors;  // stop motors commands
		this.sequenceQueue.AddCommands (commands);
	}


	/// <summary>
	/// Plays a response bucket.
	/// NOTE: Bluetooth is a serial connection that takes a relatively long time to send messages.
	/// If there is an audio playing, that audio playback will be paused to allow the commands to
	/// complete. Toy will automatically resume playing the audio file sometime later. There's
	/// no need to wait using a Coroutine or Task to play additional buckets or Audio phrases,
	/// or to queue commands in a sequence using EnqueueSequenceCommand; they will not interrupt
	/// the audio playback (at reasonable BPM's of course)
	/// </summary>
	/// <param name="responseBucket">Response bucket.</param>
	public void PlayResponseBucket(MakerResponseBucket responseBucket) {
		// The packet is 3 bytes: the opcode, then the enum value as an unsigned 16-bit value in
		// BitConverter's host byte order. The other 3-byte commands below use the same layout.
		byte[] command = new byte[3];
		command[0] = (byte)AppToToyOpCodes.PlayResponseBucket;
		byte[] bytes = BitConverter.GetBytes((ushort)responseBucket);
		System.Array.Copy (bytes, 0, command, 1, 2);
		SendPacketToToy (command);
	}

	/// <summary>
	/// Uses the same opcode as the bucket overload, so slot values and bucket values share one
	/// 16-bit field on the wire.
	/// </summary>
	public void PlayResponseBucket(MakerCodingBucketSlot bucketSlot) {
		byte[] command = new byte[3];
		command[0] = (byte)AppToToyOpCodes.PlayResponseBucket;
		byte[] bytes = BitConverter.GetBytes((ushort)bucketSlot);
		System.Array.Copy (bytes, 0, command, 1, 2);
		SendPacketToToy (command);
	}



	/// <summary>
	/// Plays an audio sequence.
	/// NOTE: Bluetooth is a serial connection that takes a relatively long time to send messages.
	/// If there is an audio playing, that audio playback will be paused to allow the commands to
	/// complete. Toy will automatically resume playing the audio file sometime later. There's
	/// no need to wait using a Coroutine or Task to play additional buckets or Audio phrases,
	/// or to queue commands in a sequence using EnqueueSequenceCommand; they will not interrupt
	/// the audio playback (at reasonable BPM's of course)
	/// </summary>
	/// <param name="audioPhrase">Audio phrase.</param>
	public void PlayAudioSequence(MakerAudioPhrase audioPhrase) {
		byte[] command = new byte[3];
		command[0] = (byte)AppToToyOpCodes.PlayAudioSequence;
		byte[] bytes = BitConverter.GetBytes((ushort)audioPhrase);
		Array.Copy (bytes, 0, command, 1, 2);
		SendPacketToToy (command);
	}


	/// <summary>
	/// Plays an audio sequence, using the index of the MakerAudioPhrase rather than the enum
	/// which makes it easier for developers to access Audio Files beyond initial array of MakerAudioPhrase
	/// </summary>
	/// <param name="audioPhraseIndex">Audio phrase index.</param>
	public void PlayAudioSequence(ushort audioPhraseIndex) {
		// Takes a raw index, so values not named in MakerAudioPhrase can be sent.
		byte[] command = new byte[3];
		command[0] = (byte)AppToToyOpCodes.PlayAudioSequence;
		byte[] bytes = BitConverter.GetBytes(audioPhraseIndex);
		Array.Copy (bytes, 0, command, 1, 2);
		SendPacketToToy (command);
	}

	public void ProcessPlaylistEnded(byte[] data) {
		// The 16-bit value from bytes 1 and 2 is cast to the enum; values without a name still
		// reach listeners.
		MakerAudioPhrase phrase = (MakerAudioPhrase)BitConverter.ToUInt16 (data, 1);
		Log (MakerLogLevel.Debug, "ProcessPlaylistEnded: <color=orange>" + phrase.ToString () + "</color>");

		if (OnPlaylistEnded != null) {
			OnPlaylistEnded (phrase);
		}
	}

	/// <summary>
	/// Plays an LCD sprite sub animation. After playback completes the Toy will return to the last used idle animation.
	/// </summary>
	/// <param name="animation">The sprite sub animation to play.</param>
	public void PlayLCD(MakerLCDSpriteFrames animation) {
		// Uses the 3-byte layout described at PlayResponseBucket.
		byte[] command = new byte[3];
		command[0] = (byte)AppToToyOpCodes.PlayLCD;
		byte[] bytes = BitConverter.GetBytes((ushort)animation);
		Array.Copy (bytes, 0, command, 1, 2);
		SendPacketToToy (command);
	}

	/// <summary>
	/// Sets the default LCD sprite sub animation, the one that will be played whenever an LCD playback is not occuring.
	/// </summary>
	/// <param name="animation">Animation.</param>
	public void SetDefaultLCD(MakerLCDSpriteFrames animation) {
		// Uses the same 3-byte layout as PlayLCD but a different opcode.
		byte[] command = new byte[3];
		command[0] = (byte)AppToToyOpCodes.SetDefaultLCD;
		byte[] bytes = BitConverter.GetBytes((ushort)animation);
		Array.Copy (bytes, 0, command, 1, 2);
		SendPacketToToy (command);
	}

	/// <summary>
	/// Gets the current personality.
	/// </summary>
	public void GetCurrentPersonality() {
		// The reply is decoded by ProcessReportCurrentPersonality.
		byte[] command = new byte[1];
		command[0] = (byte)AppToToyOpCodes.GetCurrentPersonality;
		SendPacketToToy (command);
	}

	/// <summary>
	/// Processes the report current personality.
	/// </summary>
	/// <param name="data">Data.</param>
	public void ProcessReportCurrentPersonality(byte[] data) {
		// The reply carries the personality in the single byte 1, while SetPersonality sends it as
		// two bytes.
		MakerPersonality p = (MakerPersonality)data [1];
		Log (MakerLogLevel.Debug, "ProcessReportCurrentPersonality: <color=orange>" + p.ToString () + "</color>");

		if (OnToyPersonality != null) {
			OnToyPersonality (p);
		}
	}

	/// <summary>
	/// Sets the toy personality mode.
	/// </summary>
	public void SetPersonality(MakerPersonality personality) {
		// Uses the 3-byte layout described at PlayResponseBucket.
		byte[] command = new byte[3];
		command[0] = (byte)AppToToyOpCodes.SetPersonality;
		byte[] bytes = BitConverter.GetBytes((ushort)personality);
		Array.Copy (bytes, 0, command, 1, 2);
		SendPacketToToy (command);
	}

	/// <summary>
	/// Gets the faceplate RID and triggers "OnFacePlateRID". 
	/// </summary>
	public void GetFacePlateRID() {
		// The reply, a ReportFaceplateRID packet, is decoded by ProcessFacePlateRID.
		byte[] command = new byte[1];
		command[0] = (byte)AppToToyOpCodes.GetFacePlateRID;
		SendPacketToToy (command);
	}

	/// <summary>
	/// Processes the face plate RID.
	/// </summary>
	/// <param name="data">Data.</param>
	public void ProcessFacePlateRID(byte[] data) {
		// Byte 1 is cast directly to the enum.
		MakerFacePlateRID faceplateRID = (MakerFacePlateRID)data [1];
		Log (MakerLogLevel.Debug, "ProcessFacePlateRID: <color=orange>" + faceplateRID.ToString() + "</color>");
		if (OnFacePlateRID != null) {
			OnFacePlateRID (faceplateRID);
		}
	}



	// BluetoothHandler.bluetoothHandlerEventsDelegate
	public void onError(string error) {
		Log (MakerLogLevel.Error, "onError " + error);

		LogEvent (BLEEventType.BH_Error, "BluetoothHandler Error: "+error, BLELogLevel.High);
	}
		
	/// <summary>
	/// Only PoweredOn sets bluetoothIsReady. Every other state clears it, after which ScanForToys
	/// returns false. Neither branch touches currentToy.
	/// </summary>
	public void onAdapterUpdate(MakerAdapterEvents state) {
		Log (MakerLogLevel.Verbose, "onAdapterUpdate " + state);

		string s = "Adapter Update: "+state.ToString ();
		switch (state) {
		case MakerAdapterEvents.PoweredOn:
			// Bluetooth ready
			this.bluetoothIsReady = true;
			if (OnBluetoothReady != null) {
				OnBluetoothReady ();
			}
			break;
		case MakerAdapterEvents.PoweredOff:
		case MakerAdapterEvents.Resetting:
		case MakerAdapterEvents.Unauthorized:
		case MakerAdapterEvents.Unsupported:
		case MakerAdapterEvents.Unknown:
		default:
			this.bluetoothIsReady = false;
			if (OnBluetoothNotReady != null) {
				OnBluetoothNotReady ();
			}
			break;
		}

		LogEvent (BLEEventType.BH_AdaptorUpdate, s, BLELogLevel.Low);
	}

	public void onDiscoveredPeripherial(string peripheralID, string name) {
		Log (MakerLogLevel.Verbose, "onDiscoveredPeripherial "+peripheralID + ", " + name);
		//ios BLE doesn't support filter by service
		if (name == toyNameFilter || toyNameFilter == null || toyNameFilter.Length == 0) {

			// Deduplicates by id within the current scan's list. An id on the ignore list is
			// logged and skipped, so it can be added only if rediscovered after its countdown
			// expires.
			bool discovered = false;
			foreach (BluetoothToy toy in discoveredToys) {
				if (toy.id == peripheralID) {
					discovered = true;
					break;
				}
			}
			if (discovered == false) {
				if (ignoreToys.ContainsKey (peripheralID)) {
					LogEvent (BLEEventType.Generic, "Ignoring Discovered Toy: "+peripheralID, BLELogLevel.High);
				} else {
					BluetoothToy toy = new BluetoothToy (peripheralID, name);
					discoveredToys.Add (toy);

					LogEvent (BLEEventType.BH_DiscoveredPeripheral, "Discovered Peripheral: "+name+", "+peripheralID, BLELogLevel.Medium);

					if (OnToyDiscovered != null) {
						OnToyDiscovered (toy);
					}
				}
			}
		}
	}

	/// <summary>
	/// Only toys already in discoveredToys are updated. int.Parse throws FormatException for a
	/// non-numeric string.
	/// </summary>
	public void onRSSIUpdate(string peripheralID, string rssi) {
		Log (MakerLogLevel.Verbose, "onRSSIUpdate: " + peripheralID + " : " + rssi);
		foreach (BluetoothToy toy in discoveredToys) {
			if (toy.id == peripheralID) {
				int r = int.Parse (rssi);
				toy.SetRSSI (r);
				if (OnToyRSSIUpdate != null) {
					OnToyRSSIUpdate (toy);
				}
			}
		}
	}

	public void onConnectionEvent(MakerConnectionEvents type, string peripheralID, string name) {
		Log (MakerLogLevel.Verbose, "onConnectionEvent: " + type);

		LogEvent (BLEEventType.BH_ConnectionEvent, "Connection Event: " + type.ToString () + ", " + name + ", " + peripheralID, BLELogLevel.High);

		switch (type) {
		case MakerConnectionEvents.Connected:
			// A fresh BluetoothToy is created on each connect, so paired, nonce and password from
			// an earlier session never carry over. Event types other than these two are only
			// logged.
			currentToy = new BluetoothToy (peripheralID, name);
			break;
		case MakerConnectionEvents.Disconnected:
			ToyDisconnected (peripheralID);
			break;
		}
	}

	public void onDiscoveredCharacteristic(string peripheralId, string service, string characteristic) {
		Log (MakerLogLevel.Verbose, "onDiscoveredCharacteristic: " + peripheralId + ", " + service + ", " + characteristic);
		// Callbacks for other peripherals are ignored. Each match records the service and tries to
		// subscribe, but the subscription happens only once both characteristics have been seen.
		if (peripheralId == currentToy.id) {
			if (characteristic == appToToyCharacteristic) {
				Log (MakerLogLevel.Warning, "Discovered appToToyCharacteristic");

				LogEvent (BLEEventType.BH_DiscoveredCharacteristic, "Discovered appToToyCharacteristic", BLELogLevel.Medium);

				appToToyCharacteristicFound = true;
				currentServiceID = service;

				enableNotifications ();
			} else if (characteristic == toyToAppCharacteristic) {
				Log (MakerLogLevel.Warning, "Discovered toyToAppCharacteristic");

				LogEvent (BLEEventType.BH_DiscoveredCharacteristic, "Discovered toyToAppCharacteristic", BLELogLevel.Medium);

				toyToAppCharacteristicFound = true;
				currentServiceID = service;

				enableNotifications ();
			}
		}
	}

	void enableNotifications() {
		if (appToToyCharacteristicFound && toyToAppCharacteristicFound) {

			Log (MakerLogLevel.Warning, "enableNotifications SubscribeToCharacteristic");

			LogEvent (BLEEventType.Generic, "Characteristics discovered. Subscribing...", BLELogLevel.Medium);

			// Registers onNotifcationStateChange and onCharacteristicData as the callbacks for the
			// toy-to-app characteristic.
			bleHandler.SubscribeToCharacteristic (currentToy.id, currentServiceID, toyToAppCharacteristic, onNotifcationStateChange, onCharacteristicData);
		}
	}

	void onNotifcationStateChange(string peripheralId, string service, string characteristic) {
		Log (MakerLogLevel.Warning, "onNotifcationStateChange: " + peripheralId + ", " + service + ", " + characteristic);

		LogEvent (BLEEventType.BH_NotifcationStateChange, "Notification State Change: " + peripheralId + ", " + service + ", " + characteristic, BLELogLevel.Medium);

		// Only a change on the toy-to-app characteristic completes the connection and raises
		// OnToyConnected. Pairing must still succeed before ToyIsConnectedPairedAndNotSleeping
		// holds.
		if (characteristic == toyToAppCharacteristic) {
			connectedWithNotifications = true;
			ToyConnected ();

		}
	}

	void onCharacteristicData(string peripheralId, string service, string characteristic, byte[] data) {
		// Byte 0 is the opcode. An empty array throws here, before dispatch.
		Log (MakerLogLevel.Verbose, "[Rx]: <color=teal>"+((ToyToAppOpCodes)data[0])+"</color> ["+BitConverter.ToString (data)+"]");
		LogReceivedPacket (data);

		// Each handler receives the whole packet, opcode included, so payloads start at index 1.
		switch ((ToyToAppOpCodes)data [0]) {
		case ToyToAppOpCodes.ReportFaceplateRID:
			ProcessFacePlateRID (data);
			break;
		case ToyToAppOpCodes.PlaylistEnded:
			ProcessPlaylistEnded (data);
			break;
		case ToyToAppOpCodes.SendInputState:
			toyInput.ProcessInput (data);
			break;
		case ToyToAppOpCodes.PasswordStatus:
			ProcessPasswordStatus (data);
			break;
		case ToyToAppOpCodes.SecurityChallenge:
			ProcessSecurityChallenge (data);
			break;
		case ToyToAppOpCodes.IndicateToyPassword:
			ProcessIndicateToyPassword (data);
			break;
		case ToyToAppOpCodes.AppModeSignal:
			ProcessAppModeSignal (data);
			break;
		case ToyToAppOpCodes.FileTransferResponse:
			slotsManager.ProcessFileTransferResponse (data);
			break;
		case ToyToAppOpCodes.DebugString:
			toyLog.ProcessDebug (data);
			break;
		case ToyToAppOpCodes.LogString:
			toyLog.ProcessLog (data);
			break;
		case ToyToAppOpCodes.ErrorString:
			toyLog.ProcessError (data);
			break;
		case ToyToAppOpCodes.IndicateLVDValue:
			ProcessBatteryLevel (data);
			break;
		case ToyToAppOpCodes.IndicateToyVolume:
			ProcessToyVolume (data);
			break;
		case ToyToAppOpCodes.MicEvent:
			toyInput.ProcessMicEvent (data);
			break;
		case ToyToAppOpCodes.SequenceHasEnded:
			sequenceQueue.ProcessSequenceHasEnded (data);
			break;
		case ToyToAppOpCodes.IndicateSequenceQueueFreeSpace:
			sequenceQueue.ProcessSequenceQueueFreespace (data);
			break;
		case ToyToAppOpCodes.ReportAccelerometerValues:
			toyInput.ProcessAccelerometer (data);
			break;
		case ToyToAppOpCodes.RequestLanguageReturn:
			ProcessToyLanguage (data);
			break;
		case ToyToAppOpCodes.ReturnActiveSlotsByType:
			slotsManager.ProcessActiveSlotsByType (data);
			break;
		case ToyToAppOpCodes.ReturnSlotChecksum:
			slotsManager.ProcessSlotChecksum (data);
			break;
		case ToyToAppOpCodes.IndicateGestureState:
			toyInput.ProcessGestureState (data);
			break;
		case ToyToAppOpCodes.ReportCurrentPersonality:
			ProcessReportCurrentPersonality (data);
			break;
		default:
			Log (MakerLogLevel.Warning, "ToyToAppOpCode NOT recognized: "+data[0]);
			break;
		}

	}

	#endregion

	#region Utility

	public void Log(MakerLogLevel level, string message) {
		// The comparison uses enum ordering, so every level ordered below logLevel is discarded
		// before any formatting work.
		if (level < logLevel) {
			return;
		}

		string color = "grey";
		switch (level) {
		case MakerLogLevel.Verbose:
			color = "grey";
			break;
		case MakerLogLevel.Debug:
			color = "lightblue";
			break;
		case MakerLogLevel.Warning:
			color = "olive";
			break;
		case MakerLogLevel.Error:
			color = "brown";
			break;
		}

		// Produces text such as "(12.34) <color=grey>[MakerAPI] message</color>", with time since
		// startup to two decimals.
		string logText = "(" + Time.time.ToString ("F2") + ") <color="+color+">[MakerAPI] " + message+"</color>";
		// device consoles don't render custom colored text, so strip the markup there
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			logText = StripHTML(logText);
		}

		switch (level) {
		case MakerLogLevel.Verbose:
		case MakerLogLevel.Debug:
			Debug.Log (logText);
			break;
		case MakerLogLevel.Warning:
			Debug.LogWarning (logText);
			break;
		case MakerLogLevel.Error:
			Debug.LogError (logText);
			break;
		}
	}

	string StripHTML(string input) {
		// The non-greedy pattern removes each <...> span separately. For example,
		// "<color=green>OK</color>" becomes "OK", and literal text between a "<" and a ">" in a
		// message is removed as well.
		return Regex.Replace(input, "<.*?>", string.Empty);
	}

	#endregion

	#region BLE Log

	/// <summary>
	/// Writes to the structured MakerBLELog, independent of logLevel, so these entries are recorded
	/// even when console output is filtered.
	/// </summary>
	void LogEvent(BLEEventType eventType, string message, BLELogLevel level) {
		BLELogEntryEvent logEvent = new BLELogEntryEvent ();
		logEvent.eventType = eventType;
		logEvent.message = message;
		logEvent.level = level;
		MakerBLELog.AddEntry (logEvent);
	}

	/// <summary>
	/// Sorts outgoing packets into High, Medium and Low log levels by opcode. Unrecognized opcodes
	/// are named UNKNOWN and logged as High.
	/// </summary>
	void LogSentPacket(byte[] packet) {
		BLELogEntryPacket logEntry = new BLELogEntryPacket ();
		logEntry.transferType = BLETransferType.Tx;
		logEntry.contents = packet;
		AppToToyOpCodes op = (AppToToyOpCodes)packet [0];
		logEntry.opCodeName = op.ToString ();
		switch (op) {
		// HIGH-LEVEL OP CODES
		case AppToToyOpCodes.PlayLCD:
		case AppToToyOpCodes.SetLED:
		case AppToToyOpCodes.PlayAudioSequence:
		case AppToToyOpCodes.EnqueueSequenceCommand:
		case AppToToyOpCodes.StopSequenceQueuePlayback:
		case AppToToyOpCodes.EnableAccelerometerReporting:
		case AppToToyOpCodes.PlayResponseBucket:
		case AppToToyOpCodes.PlaySequence:
		case AppToToyOpCodes.StopSequence:
		case AppToToyOpCodes.SetPassword:
		case AppToToyOpCodes.SecurityChallengeResponse:
		case AppToToyOpCodes.TriggerFirstTimePairing:
		case AppToToyOpCodes.UnpairAllDevices:
		case AppToToyOpCodes.FileTransferRequest:
		case AppToToyOpCodes.FileTransferStatus:
		case AppToToyOpCodes.RequestActiveSlotsByType:
		case AppToToyOpCodes.RequestSlotChecksumByType:
		case AppToToyOpCodes.ResetAllSlots:
		case AppToToyOpCodes.SetPersonality:
		case AppToToyOpCodes.FileTransferData:
			logEntry.level = BLELogLevel.High;
			break;
		// MEDIUM-LEVEL OP CODES
		case AppToToyOpCodes.GetFacePlateRID:
		case AppToToyOpCodes.SetDefaultLCD:
		case AppToToyOpCodes.CheckSequenceQueueFreeSpace:
		case AppToToyOpCodes.RequestInputSate:
		case AppToToyOpCodes.SetToyVolume:
		case AppToToyOpCodes.GetCurrentPersonality:
			logEntry.level = BLELogLevel.Medium;
			break;
		// LOW-LEVEL OP CODES
		case AppToToyOpCodes.RequestLanguage:
		case AppToToyOpCodes.RequestLVDValue:
		case AppToToyOpCodes.CheckToyVolume:
		case AppToToyOpCodes.AppModeSignal:
			logEntry.level = BLELogLevel.Low;
			break;
		default:
			logEntry.opCodeName = "UNKNOWN";
			logEntry.level = BLELogLevel.High;
			break;
		}
		// special-case
		if (packet [0] == (byte)AppToToyOpCodes.FileTransferData) {
			logEntry.opCodeName = "FileTransferData";
		}

		MakerBLELog.AddEntry (logEntry);
	}

	/// <summary>
	/// Mirrors LogSentPacket for incoming packets, using the toy-to-app opcode set. Unknown opcodes
	/// again become UNKNOWN at High level.
	/// </summary>
	void LogReceivedPacket(byte[] packet) {
		BLELogEntryPacket logEntry = new BLELogEntryPacket ();
		logEntry.transferType = BLETransferType.Rx;
		logEntry.contents = packet;
		ToyToAppOpCodes op = (ToyToAppOpCodes)packet [0];
		logEntry.opCodeName = op.ToString ();
		switch (op) {
		// HIGH-LEVEL OP CODES
		case ToyToAppOpCodes.IndicateSequenceQueueFreeSpace:
		case ToyToAppOpCodes.PasswordStatus:
		case ToyToAppOpCodes.SecurityChallenge:
		case ToyToAppOpCodes.IndicateToyPassword:
		case ToyToAppOpCodes.DebugString:
		case ToyToAppOpCodes.LogString:
		case ToyToAppOpCodes.ErrorString:
		case ToyToAppOpCodes.ReturnActiveSlotsByType:
		case ToyToAppOpCodes.ReturnSlotChecksum:
		case ToyToAppOpCodes.FileTransferResponse:
			logEntry.level = BLELogLevel.High;
			break;
		// MEDIUM-LEVEL OP CODES
		case ToyToAppOpCodes.PlaylistEnded:
		case ToyToAppOpCodes.SequenceHasEnded:
		case ToyToAppOpCodes.ReportFaceplateRID:
		case ToyToAppOpCodes.RequestLanguageReturn:
		case ToyToAppOpCodes.ReportCurrentPersonality:
			logEntry.level = BLELogLevel.Medium;
			break;
		// LOW-LEVEL OP CODES
		case ToyToAppOpCodes.ReportAccelerometerValues:
		case ToyToAppOpCodes.SendInputState:
		case ToyToAppOpCodes.IndicateLVDValue:
		case ToyToAppOpCodes.IndicateToyVolume:
		case ToyToAppOpCodes.IndicateGestureState:
		case ToyToAppOpCodes.MicEvent:
		case ToyToAppOpCodes.AppModeSignal:
			logEntry.level = BLELogLevel.Low;
			break;
		default:
			logEntry.opCodeName = "UNKNOWN";
			logEntry.level = BLELogLevel.High;
			break;
		}
		MakerBLELog.AddEntry (logEntry);
	}

	/// <summary>
	/// Lets callers add a free-text note to the BLE log, always as a High-level Description entry.
	/// </summary>
	public void LogDescription(string message) {
		BLELogEntryEvent logEvent = new BLELogEntryEvent ();
		logEvent.eventType = BLEEventType.Description;
		logEvent.message = message;
		logEvent.level = BLELogLevel.High;
		MakerBLELog.AddEntry (logEvent);
	}

	#endregion
}
