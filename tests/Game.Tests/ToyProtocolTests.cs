// Jobs 4 (pairing), 5, 6 and 7: MakerAPI and its parts talking to the simulated toy through the BLE stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using valvorio.ble;
using Xunit;

/// <summary>
/// Each test drives MakerAPI against the shared simulated toy and checks two things: the packets
/// the toy received, whose byte 0 is the op code, and the API events, recorded in the order they
/// were raised.
/// </summary>
public class ToyProtocolTests : Sim
{
	/// <summary>
	/// The toy is one static instance for the whole run. It is safe to share only because Sim turns
	/// off parallel tests and this class's constructor resets it.
	/// </summary>
	static SimulatedToy Toy => SimulatedToy.Instance;
	readonly List<string> events = new List<string>();
	/// <summary>
	/// This stays -1 until OnToySetupComplete fires. It then holds how many bucket slots the toy
	/// held at that moment, not at the end of the test.
	/// </summary>
	int bucketsAtSetupComplete = -1;

	public ToyProtocolTests()
	{
		// This runs after Sim's constructor has reset the engine. It leaves the toy's slots,
		// Received and the BLE log holding only this test's traffic.
		SimulatedToy.Reset();
		MakerBLELog.Clear();
	}

	// The app starts (MakerAPI's BeforeSceneLoad initializer), scans, connects and pairs.
	MakerAPI Start(bool firstTime)
	{
		// Calls MakerAPI's non-public static Load by reflection, as the start-up initializer
		// would. MakerAPI.instance must exist before the handlers below can subscribe.
		typeof(MakerAPI).GetMethod("Load", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
		var api = MakerAPI.instance;
		api.logLevel = MakerLogLevel.Error;
		api.OnToyPaired += () => events.Add("paired");
		api.OnToyPairFailed += () => events.Add("pairFailed");
		// Counting the toy's buckets inside the handler proves that all of them were written
		// before setup reported completion.
		api.OnToySetupComplete += () => { events.Add("setup"); bucketsAtSetupComplete = Toy.Slots.Keys.Count(k => k.type == MakerSlotType.BKT); };
		// One frame before scanning and four after ConnectToToy let the API process each step.
		// Assert.Single fails unless exactly one toy was discovered.
		Frames(1);
		Assert.True(api.ScanForToys(5f));
		Frames(1);
		Assert.Equal(SimulatedToy.Id, Assert.Single(api.discoveredToys).id);
		api.ConnectToToy(SimulatedToy.Id);
		Frames(4);
		Assert.True(api.currentToy.connected);
		// Without first-time pairing, the API has to pair with the password stored under the toy
		// id plus "_password".
		if (firstTime) api.TriggerFirstTimePairing();
		Advance(3f);
		return api;
	}

	static List<byte[]> Sent(AppToToyOpCodes op) => Toy.Received.Where(p => p[0] == (byte)op).ToList();

	[Fact]
	public void PairingFirstTimeThenReconnect()
	{
		var api = Start(firstTime: true);
		Assert.Equal(new[] { "paired", "setup" }, events);
		// Ten buckets were on the toy when setup finished. Bucket 0 holds the bytes checked two
		// lines below.
		Assert.Equal(10, bucketsAtSetupComplete);
		Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString(SimulatedToy.Id + "_password", null)));
		Assert.Equal(new byte[] { 0xBF, 0x03, 0xFF, 0xFF }, Toy.Slots[(MakerSlotType.BKT, 0)]);
		Assert.True(api.ToyIsConnectedPairedAndNotSleeping());

		// A later start of the app: the stored password pairs, and the matching buckets are not sent again.
		Engine.Reset();
		Engine.PersistentDataPath = DataPath;
		Toy.Received.Clear();
		events.Clear();
		api = Start(firstTime: false);
		Assert.Equal(new[] { "paired", "setup" }, events);
		// On reconnect there is no pairing request and one checksum request per bucket (ten in
		// all). No file transfer happens, because every checksum matched.
		Assert.Empty(Sent(AppToToyOpCodes.TriggerFirstTimePairing));
		Assert.Equal(10, Sent(AppToToyOpCodes.RequestSlotChecksumByType).Count);
		Assert.Empty(Sent(AppToToyOpCodes.FileTransferRequest));
	}

	// The slots panel asks for the PIM slots as the toy pairs again: that reply comes first, and setup waits for the
	// buckets' reply to verify the buckets stored at the first connection.
	[Fact]
	public void ReconnectSetupWaitsForTheBucketSlotsReply()
	{
		var api = Start(firstTime: true);
		// Subscribed only after the first start, this handler fires on the reconnect alone. Its
		// PIM request reaches the toy before setup's bucket request.
		api.OnToyPaired += () => api.slotsManager.RequestActiveSlotsByType(MakerSlotType.PIM);
		Toy.Received.Clear();
		events.Clear();
		api.ConnectToToy(SimulatedToy.Id);
		Advance(3f);
		Assert.Equal(new[] { "paired", "setup" }, events);
		Assert.Equal(10, Sent(AppToToyOpCodes.RequestSlotChecksumByType).Count);
		Assert.Empty(Sent(AppToToyOpCodes.FileTransferRequest));
	}

	// A bucket that differs on the toy is uploaded again; two lost acknowledgements make the upload outlast the setup
	// step, whose retry finds the bucket still differing and uploads it once more.
	[Fact]
	public void ReconnectSetupReplacesADifferingBucketOnce()
	{
		var api = Start(firstTime: true);
		var buckets = Enumerable.Range(0, 10).Select(i => Toy.Slots[(MakerSlotType.BKT, i)]).ToList();
		// Overwriting bucket 0 on the toy makes its checksum differ, so setup has to upload it
		// again.
		Toy.Slots[(MakerSlotType.BKT, 0)] = new byte[] { 1, 2, 3, 4 };
		events.Clear();
		Toy.DropNextAcknowledgement = true;
		api.ConnectToToy(SimulatedToy.Id);
		// The toy clears DropNextAcknowledgement when it drops an ack. The loop waits up to 60
		// frames for that, then arms a second drop so the upload outlasts the setup step.
		for (int i = 0; i < 60 && Toy.DropNextAcknowledgement; i++) Frames(1);
		Toy.DropNextAcknowledgement = true;
		Advance(3f);
		Assert.Equal(new[] { "paired", "setup" }, events);
		// After the retry, all ten buckets match the ones written at the first connection.
		Assert.Equal(buckets, Enumerable.Range(0, 10).Select(i => Toy.Slots[(MakerSlotType.BKT, i)]));
	}

	// The link drops as the toy pairs, before setup's request reaches it; on the next connection setup runs once.
	[Fact]
	public void SetupRunsOnceAfterTheLinkDropsAsTheToyPairs()
	{
		var api = Start(firstTime: true);
		var buckets = Enumerable.Range(0, 10).Select(i => Toy.Slots[(MakerSlotType.BKT, i)]).ToList();
		// Disconnecting inside OnToyPaired cuts the link before setup's request is sent. The
		// handler is removed after one second so the next connection stays up.
		Action drop = () => api.DisconnectFromCurrentToy();
		api.OnToyPaired += drop;
		api.ConnectToToy(SimulatedToy.Id);
		Advance(1f);
		api.OnToyPaired -= drop;
		events.Clear();
		api.ConnectToToy(SimulatedToy.Id);
		Advance(3f);
		Assert.Equal(new[] { "paired", "setup" }, events);
		Assert.Equal(buckets, Enumerable.Range(0, 10).Select(i => Toy.Slots[(MakerSlotType.BKT, i)]));
	}

	[Fact]
	public void WrongPasswordFailsAndIsForgotten()
	{
		// Stores a password the toy does not accept before the app starts.
		PlayerPrefs.SetString(SimulatedToy.Id + "_password", Convert.ToBase64String(new byte[16]));
		var api = Start(firstTime: false);
		Assert.Equal(new[] { "pairFailed" }, events);
		// After the failure the stored password is removed, so GetString returns the null default.
		Assert.Null(PlayerPrefs.GetString(SimulatedToy.Id + "_password", null));
		Assert.False(api.currentToy.paired);
	}

	[Fact]
	public void CommandsReachTheToyAndAnswersRaiseEvents()
	{
		var api = Start(firstTime: true);
		Toy.Received.Clear();
		var answers = new List<object>();
		api.OnToyBatteryLevel += v => answers.Add(v);
		api.OnToyVolume += v => answers.Add(v);
		api.OnToyLanguage += v => answers.Add(v);
		api.OnToyPersonality += v => answers.Add(v);
		api.OnFacePlateRID += v => answers.Add(v);
		api.OnAppModeSignal += v => answers.Add(v);
		api.OnPlaylistEnded += v => answers.Add(v);

		api.SetLED(Color.red);
		api.SetToyVolume(5);
		api.SetPersonality(MakerPersonality.ROBOT);
		api.PlayLCD(MakerLCDSpriteFrames.eLCD_Stars);
		api.PlayResponseBucket(MakerCodingBucketSlot.GestureV);
		api.RequestBatteryLevel();
		api.CheckToyVolume();
		api.RequestLanguage();
		api.GetCurrentPersonality();
		api.GetFacePlateRID();
		api.SendAppModeSignal(AppModeSignal.EndAppMode);
		api.PlayAudioSequence(MakerAudioPhrase.eP0_002_MenuButton);
		api.SetMotorsPower(1f, -1f);
		// This waits for the phrase's own duration plus 0.1 s, so the playlist-ended answer has
		// arrived before the checks.
		Advance(MakerCodingAudio.DurationForAudioPhrase(MakerAudioPhrase.eP0_002_MenuButton) + 0.1f);

		Assert.Equal(new byte[] { 0x01, 255, 0, 0 }, Sent(AppToToyOpCodes.SetLED)[0]);
		Assert.Equal(new byte[] { 0x05, 0xBF, 0x03 }, Sent(AppToToyOpCodes.PlayResponseBucket)[0]);
		// Reads the two bytes after the op code with BitConverter and compares them with the
		// sprite frame's value.
		Assert.Equal((ushort)MakerLCDSpriteFrames.eLCD_Stars, BitConverter.ToUInt16(Sent(AppToToyOpCodes.PlayLCD)[0], 1));
		Assert.Equal(new byte[] { 0x11, 0xFF, 0x74, 0x01, 0x79 }, Sent(AppToToyOpCodes.EnqueueSequenceCommand)[0]);
		// Answers arrive in the order the requests were sent. The battery answer is expected as
		// (780 - 600) / 230, about 0.78.
		Assert.Equal(new object[] { (780 - 600) / 230f, 5, MakerToyLanguage.USA, MakerPersonality.ROBOT, MakerFacePlateRID.DOG,
			AppModeSignal.EndAppMode, MakerAudioPhrase.eP0_002_MenuButton }, answers);
	}

	[Fact]
	public void PressesBecomeInteractions()
	{
		var api = Start(firstTime: true);
		var interactions = new List<MakerToyInteraction>();
		api.toyInput.OnInteraction += interactions.Add;
		// Five short nose presses, each held for two frames. The expected list shows the first
		// four as NOSE_PRESS_1_4 and the fifth as NOSE_PRESS_5_7.
		for (int i = 0; i < 5; i++)
		{
			Toy.Press(MakerToyInputCode.Nose);
			Frames(2);
			Toy.Release(MakerToyInputCode.Nose);
			Frames(2);
		}
		Toy.Press(MakerToyInputCode.Head);
		Advance(2.2f);
		Toy.Release(MakerToyInputCode.Head);
		Toy.SetGesture(MakerToyGestureState.PICKED_UP_FROM_UPRIGHT, true);
		// Accelerometer values reach toyInput.accelerometer only once reporting is switched on, so
		// this comes before SetAccelerometer.
		api.toyInput.SetAccelerometerReporting(true);
		Toy.SetAccelerometer(10, -20, 64);
		Frames(3);
		Assert.Equal(new Vector3(10, -20, 64), api.toyInput.accelerometer);
		Assert.Equal(new[] { MakerToyInteraction.NOSE_PRESS_1_4, MakerToyInteraction.NOSE_PRESS_1_4, MakerToyInteraction.NOSE_PRESS_1_4,
			MakerToyInteraction.NOSE_PRESS_1_4, MakerToyInteraction.NOSE_PRESS_5_7, MakerToyInteraction.HEAD_HELD, MakerToyInteraction.PICKED_UP }, interactions);

		// Menu held for more than 3 s puts the toy to sleep, which drops the link.
		string disconnected = null;
		api.OnToyDisconnected += (id, forced) => disconnected = id;
		Toy.Press(MakerToyInputCode.Menu);
		Advance(3.5f);
		// Byte 1 of the last AppModeSignal packet carries the signal.
		Assert.Equal((byte)AppModeSignal.EnterLowPowerSleepMode, Sent(AppToToyOpCodes.AppModeSignal).Last()[1]);
		Assert.True(Toy.Asleep);
		Assert.Equal(SimulatedToy.Id, disconnected);
		Assert.Null(api.currentToy);
	}

	[Fact]
	public void UnacknowledgedBlockIsResentAndTransferCompletes()
	{
		var api = Start(firstTime: true);
		Toy.Received.Clear();
		var transfer = new List<string>();
		api.slotsManager.OnFileTransferStart += t => transfer.Add("start " + t);
		api.slotsManager.OnFileTransferComplete += t => transfer.Add("complete " + t);
		uint checksum = 0;
		api.slotsManager.OnSlotChecksum += (t, i, c) => checksum = c;
		byte[] data = System.Text.Encoding.UTF8.GetBytes("forty bytes of app data for the toy!....");

		Toy.DropNextAcknowledgement = true;
		Assert.True(api.slotsManager.SaveAppDataToToy("forty bytes of app data for the toy!...."));
		Advance(1.5f);
		api.slotsManager.RequestSlotChecksumByType(MakerSlotType.APP, 0);
		Frames(2);

		Assert.Equal(new[] { "start APP", "complete APP" }, transfer);
		// Block packets have op codes of 0xC0 and up, with byte 1 the block index. The 40 bytes go
		// out as blocks 0, 1 and 2, and block 0 is sent again because its ack was dropped.
		var blocks = Toy.Received.Where(p => p[0] >= 0xC0).Select(p => p[1]).ToList();
		Assert.Equal(new byte[] { 0, 1, 2, 0 }, blocks);
		Assert.Equal(data, Toy.Slots[(MakerSlotType.APP, 0)]);
		// The checksum is requested only after the transfer and must equal the Fletcher checksum
		// of the sent bytes.
		Assert.Equal(FletcherChecksum.ChecksumFromData(data), checksum);
	}

	[Fact]
	public void SequenceQueueKeepsToFreeSpaceAndStopAndClearEmptiesIt()
	{
		var api = Start(firstTime: true);
		Toy.Received.Clear();
		api.sequenceQueue.AddCommands(Enumerable.Repeat((ushort)0x13E8, 100).ToArray()); // 100 delays of 1 s
		Advance(0.5f);
		var packets = Sent(AppToToyOpCodes.EnqueueSequenceCommand);
		Assert.All(packets, p => Assert.InRange(p.Length, 3, 20));
		// Each packet is one op-code byte followed by 2-byte commands, so it carries (Length - 1)
		// / 2 of them, one to nine within 3 to 20 bytes.
		Assert.Equal(SimulatedToy.SequenceQueueSize + 1, packets.Sum(p => (p.Length - 1) / 2)); // the toy plays one meanwhile

		// stopAt marks where traffic after StopAndClear begins. For two seconds after that, none
		// of the 100 queued commands may be enqueued.
		int stopAt = Toy.Received.Count;
		api.sequenceQueue.StopAndClear();
		Assert.Contains(Toy.Received.Skip(stopAt), p => p[0] == (byte)AppToToyOpCodes.StopSequenceQueuePlayback);
		Advance(2f);
		Assert.DoesNotContain(Toy.Received.Skip(stopAt), p => p[0] == (byte)AppToToyOpCodes.EnqueueSequenceCommand);

		api.sequenceQueue.AddCommands(new ushort[] { 0x1064 }); // 100 ms, then the toy reports the end
		Advance(0.5f);
		// The toy's SequenceHasEnded reply is seen only through the BLE log's packet entries.
		Assert.Contains(MakerBLELog.GetEntries().OfType<BLELogEntryPacket>(), e => e.opCodeName == "SequenceHasEnded");
	}
}
