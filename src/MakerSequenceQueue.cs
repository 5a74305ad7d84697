using System;
using System.Collections.Generic;
using UnityEngine;

// Queues sequence command words for the toy and sends them in EnqueueSequenceCommand packets.
// The toy answers each packet and each CheckSequenceQueueFreeSpace with its free space in words;
// one request is out at a time, so a packet never holds more words than the toy last reported free.
public class MakerSequenceQueue {
	public static List<string> debugCommandList = new List<string> ();

	const int maxWordsPerPacket = 9; // op code + 9 words = 19 bytes, under the 20-byte packet limit
	const float freespacePollInterval = 0.25f;

	MakerAPI api;
	List<ushort> commands = new List<ushort> ();
	int toyFreespace = 0;
	bool awaitingFreespace = false;
	float timeSinceRequest = 0f;

	public MakerSequenceQueue (MakerAPI apiInstance) {
		api = apiInstance;
	}

	// Same encoding as MakerCodingMotors.DelayMotors; a negative time is no delay.
	public static ushort HighLevelDelay (float seconds) {
		return MakerCodingMotors.DelayMotors (Mathf.Clamp (seconds, 0f, 400f));
	}

	// Words for no toy are dropped, so that they do not play when a toy connects later.
	public void AddCommands (ushort[] newCommands) {
		if (api.ToyIsConnectedPairedAndNotSleeping () == false) {
			api.Log (MakerLogLevel.Verbose, "AddCommands: no toy, " + newCommands.Length + " words dropped.");
			return;
		}
		commands.AddRange (newCommands);
		SendQueuedCommands ();
	}

	public void StopAndClear () {
		commands.Clear ();
		if (api.ToyIsConnectedPairedAndNotSleeping () == false) {
			return;
		}
		api.SendPacketToToy (new byte[] { (byte)AppToToyOpCodes.StopSequenceQueuePlayback });
		if (awaitingFreespace == false) {
			CheckSequenceQueueFreespace ();
		}
	}

	public void PlayHLSequence (MakerHLSequence sequence) {
		byte[] packet = new byte[3];
		packet[0] = (byte)AppToToyOpCodes.PlaySequence;
		Array.Copy (BitConverter.GetBytes ((ushort)sequence), 0, packet, 1, 2);
		api.SendPacketToToy (packet);
	}

	public void CheckSequenceQueueFreespace () {
		awaitingFreespace = true;
		timeSinceRequest = 0f;
		api.SendPacketToToy (new byte[] { (byte)AppToToyOpCodes.CheckSequenceQueueFreeSpace });
	}

	// [op, free words u16]
	public void ProcessSequenceQueueFreespace (byte[] data) {
		toyFreespace = BitConverter.ToUInt16 (data, 1);
		awaitingFreespace = false;
		api.Log (MakerLogLevel.Debug, "ProcessSequenceQueueFreespace: " + toyFreespace + ", queued: " + commands.Count);
		SendQueuedCommands ();
	}

	public void ProcessSequenceHasEnded (byte[] data) {
		api.Log (MakerLogLevel.Debug, "ProcessSequenceHasEnded, queued: " + commands.Count);
	}

	// A lost answer or a full toy queue is asked about again.
	public void UpdateWithDeltaTime (float deltaTime) {
		timeSinceRequest += deltaTime;
		SendQueuedCommands ();
		if (commands.Count > 0 && timeSinceRequest >= freespacePollInterval) {
			CheckSequenceQueueFreespace ();
		}
	}

	void SendQueuedCommands () {
		if (awaitingFreespace || commands.Count == 0 || toyFreespace <= 0) {
			return;
		}
		int count = Math.Min (maxWordsPerPacket, Math.Min (commands.Count, toyFreespace));
		byte[] packet = new byte[1 + count * 2];
		packet[0] = (byte)AppToToyOpCodes.EnqueueSequenceCommand;
		for (int i = 0; i < count; i++) {
			packet[1 + i * 2] = (byte)(commands[i] & 0xFF);
			packet[2 + i * 2] = (byte)(commands[i] >> 8);
		}
		commands.RemoveRange (0, count);
		toyFreespace -= count;
		awaitingFreespace = true;
		timeSinceRequest = 0f;
		api.SendPacketToToy (packet);
	}
}
