// Stand-in for the toy itself (the device at the other end of the BLE link): it answers the app's
// packets as the app's Process* methods read them, and keeps its password and stored files.
using System;
using System.Collections.Generic;
using System.Text;

namespace valvorio.ble
{
    public class SimulatedToy
    {
        public const string Id = "5A17-0001";
        public const string Name = "Makers";
        public const int Rssi = -48;
        public const int SequenceQueueSize = 64;

        // The toy of this process; its files survive Engine.Reset. Reset gives a factory-new toy.
        public static SimulatedToy Instance { get; private set; } = new SimulatedToy();
        public static void Reset() { Instance = new SimulatedToy(); }

        public readonly List<byte[]> Received = new List<byte[]>();
        public readonly Dictionary<(MakerSlotType type, int index), byte[]> Slots = new Dictionary<(MakerSlotType, int), byte[]>();
        public bool DropNextAcknowledgement; // host switch: the next data block is stored but not acknowledged
        public bool Asleep { get; private set; }

        public byte Volume = 3;
        public MakerToyLanguage Language = MakerToyLanguage.USA;
        public MakerPersonality Personality = MakerPersonality.DOG_MEDIUM;
        public MakerFacePlateRID FacePlate = MakerFacePlateRID.DOG;
        public ushort BatteryRaw = 780;

        internal Action<byte[]> send; // set by BluetoothHandler while the app is connected
        readonly byte[] password = new byte[16];
        readonly byte[] nonce = new byte[16];
        readonly Random random = new Random();
        int inputBits, gestureBits;
        sbyte[] accelerometer = new sbyte[3];
        bool reportAccelerometer;
        readonly List<ushort> sequence = new List<ushort>();
        float sequenceWait;
        (MakerSlotType type, int index) fileSlot;
        byte[] fileData;
        uint fileChecksum;
        float audioLeft = -1f;
        ushort audioPhrase;

        SimulatedToy()
        {
            for (int i = 0; i < 16; i++) password[i] = (byte)(Id[i % Id.Length] * 31 + i * 17);
        }

        // The app subscribed to notifications: a toy starts with a security challenge.
        internal void Connected(Action<byte[]> sendToApp)
        {
            send = sendToApp;
            Asleep = false;
            SendChallenge();
        }

        internal void Disconnected()
        {
            send = null;
            reportAccelerometer = false;
            sequence.Clear();
        }

        public void Press(MakerToyInputCode code) { SetInput(code, true); }
        public void Release(MakerToyInputCode code) { SetInput(code, false); }

        void SetInput(MakerToyInputCode code, bool pressed)
        {
            inputBits = pressed ? inputBits | 1 << (int)code : inputBits & ~(1 << (int)code);
            SendBits(ToyToAppOpCodes.SendInputState, inputBits);
        }

        public void SetGesture(MakerToyGestureState gesture, bool on)
        {
            gestureBits = on ? gestureBits | 1 << (int)gesture : gestureBits & ~(1 << (int)gesture);
            SendBits(ToyToAppOpCodes.IndicateGestureState, gestureBits);
        }

        public void SetAccelerometer(sbyte x, sbyte y, sbyte z)
        {
            accelerometer = new[] { x, y, z };
            if (reportAccelerometer) SendAccelerometer();
        }

        void SendBits(ToyToAppOpCodes op, int bits) { Send(op, (byte)bits, (byte)(bits >> 8)); }
        void SendAccelerometer() { Send(ToyToAppOpCodes.ReportAccelerometerValues, 0, 0, 0, (byte)accelerometer[0], (byte)accelerometer[1], (byte)accelerometer[2]); }
        void SendU16(ToyToAppOpCodes op, ushort value) { Send(op, (byte)value, (byte)(value >> 8)); }

        void Send(ToyToAppOpCodes op, params byte[] payload)
        {
            byte[] packet = new byte[payload.Length + 1];
            packet[0] = (byte)op;
            payload.CopyTo(packet, 1);
            send?.Invoke(packet);
        }

        void SendChallenge()
        {
            random.NextBytes(nonce);
            Send(ToyToAppOpCodes.SecurityChallenge, nonce);
        }

        public void Receive(byte[] packet)
        {
            Received.Add(packet);
            if (packet[0] >= (byte)AppToToyOpCodes.FileTransferData) { ReceiveBlock(packet); return; }
            switch ((AppToToyOpCodes)packet[0])
            {
                case AppToToyOpCodes.TriggerFirstTimePairing:
                    SendChallenge();
                    Send(ToyToAppOpCodes.IndicateToyPassword, password);
                    break;
                case AppToToyOpCodes.SecurityChallengeResponse:
                    byte[] both = new byte[32];
                    password.CopyTo(both, 0);
                    nonce.CopyTo(both, 16);
                    bool match = BitConverter.ToUInt32(packet, 1) == FletcherChecksum.ChecksumFromData(both);
                    Send(ToyToAppOpCodes.PasswordStatus, (byte)(match ? PasswordStatusCode.PasswordAssignedOrMatched : PasswordStatusCode.PasswordMismatch));
                    break;
                case AppToToyOpCodes.AppModeSignal:
                    Send(ToyToAppOpCodes.AppModeSignal, packet[1]);
                    if ((AppModeSignal)packet[1] == AppModeSignal.EnterLowPowerSleepMode) Asleep = true;
                    break;
                case AppToToyOpCodes.RequestInputSate: SendBits(ToyToAppOpCodes.SendInputState, inputBits); break;
                case AppToToyOpCodes.RequestLVDValue: SendU16(ToyToAppOpCodes.IndicateLVDValue, BatteryRaw); break;
                case AppToToyOpCodes.CheckToyVolume: Send(ToyToAppOpCodes.IndicateToyVolume, Volume); break;
                case AppToToyOpCodes.SetToyVolume: Volume = packet[1]; break;
                case AppToToyOpCodes.RequestLanguage: Send(ToyToAppOpCodes.RequestLanguageReturn, (byte)Language); break;
                case AppToToyOpCodes.GetCurrentPersonality: Send(ToyToAppOpCodes.ReportCurrentPersonality, (byte)Personality); break;
                case AppToToyOpCodes.SetPersonality: Personality = (MakerPersonality)BitConverter.ToUInt16(packet, 1); break;
                case AppToToyOpCodes.GetFacePlateRID: Send(ToyToAppOpCodes.ReportFaceplateRID, (byte)FacePlate); break;
                case AppToToyOpCodes.EnableAccelerometerReporting:
                    reportAccelerometer = packet[1] != 0;
                    if (reportAccelerometer) SendAccelerometer();
                    break;
                case AppToToyOpCodes.PlayAudioSequence:
                    audioPhrase = BitConverter.ToUInt16(packet, 1);
                    audioLeft = MakerCodingAudio.DurationForAudioPhrase((MakerAudioPhrase)audioPhrase);
                    break;
                case AppToToyOpCodes.PlayResponseBucket: PlayBucket(BitConverter.ToUInt16(packet, 1)); break;
                case AppToToyOpCodes.PlaySequence: PlayStoredSequence(BitConverter.ToUInt16(packet, 1)); break;
                case AppToToyOpCodes.CheckSequenceQueueFreeSpace: SendU16(ToyToAppOpCodes.IndicateSequenceQueueFreeSpace, (ushort)(SequenceQueueSize - sequence.Count)); break;
                case AppToToyOpCodes.EnqueueSequenceCommand:
                    for (int i = 1; i + 1 < packet.Length && sequence.Count < SequenceQueueSize; i += 2) sequence.Add(BitConverter.ToUInt16(packet, i));
                    SendU16(ToyToAppOpCodes.IndicateSequenceQueueFreeSpace, (ushort)(SequenceQueueSize - sequence.Count));
                    break;
                case AppToToyOpCodes.StopSequenceQueuePlayback:
                case AppToToyOpCodes.StopSequence:
                    sequence.Clear();
                    sequenceWait = 0f;
                    break;
                case AppToToyOpCodes.RequestActiveSlotsByType:
                    ulong bits = 0;
                    foreach (var slot in Slots.Keys) if (slot.type == (MakerSlotType)packet[1]) bits |= 1UL << slot.index;
                    byte[] map = new byte[9]; // the slot type, then the bitmap high byte first
                    map[0] = packet[1];
                    for (int i = 0; i < 8; i++) map[1 + i] = (byte)(bits >> (8 * (7 - i)));
                    Send(ToyToAppOpCodes.ReturnActiveSlotsByType, map);
                    break;
                case AppToToyOpCodes.RequestSlotChecksumByType:
                    uint sum = Slots.TryGetValue(((MakerSlotType)packet[1], packet[2]), out byte[] stored) ? FletcherChecksum.ChecksumFromData(stored) : 0;
                    Send(ToyToAppOpCodes.ReturnSlotChecksum, packet[1], packet[2], (byte)(sum >> 24), (byte)(sum >> 16), (byte)(sum >> 8), (byte)sum);
                    break;
                case AppToToyOpCodes.ResetAllSlots: Slots.Clear(); break;
                case AppToToyOpCodes.FileTransferRequest:
                    fileSlot = ((MakerSlotType)packet[2], packet[3]);
                    fileData = new byte[BitConverter.ToUInt32(packet, 4)];
                    fileChecksum = BitConverter.ToUInt32(packet, 8);
                    SendFileStatus(MakerFileTransferResponseStatus.ReadyToReceiveData);
                    if (fileData.Length == 0) FinishFile();
                    break;
                case AppToToyOpCodes.FileTransferStatus:
                    if (fileData != null && packet[1] == 0) FinishFile();
                    fileData = null;
                    break;
                case AppToToyOpCodes.SetLED:
                case AppToToyOpCodes.PlayLCD:
                case AppToToyOpCodes.SetDefaultLCD:
                case AppToToyOpCodes.UnpairAllDevices:
                case AppToToyOpCodes.SetPassword:
                    break;
                default:
                    Send(ToyToAppOpCodes.ErrorString, Encoding.ASCII.GetBytes("unknown op 0x" + packet[0].ToString("X2")));
                    break;
            }
        }

        void SendFileStatus(MakerFileTransferResponseStatus status, params byte[] blocks)
        {
            byte[] payload = new byte[blocks.Length + 1];
            payload[0] = (byte)status;
            blocks.CopyTo(payload, 1);
            Send(ToyToAppOpCodes.FileTransferResponse, payload);
        }

        // [0xC0 | block high, block low, up to 18 bytes]
        void ReceiveBlock(byte[] packet)
        {
            int offset = ((packet[0] & 0x3F) << 8 | packet[1]) * 18;
            if (fileData == null || offset >= fileData.Length) return;
            Array.Copy(packet, 2, fileData, offset, Math.Min(packet.Length - 2, fileData.Length - offset));
            if (DropNextAcknowledgement) DropNextAcknowledgement = false;
            else SendFileStatus(MakerFileTransferResponseStatus.DataBlockReceivedOK, packet[1]);
        }

        void FinishFile()
        {
            bool ok = FletcherChecksum.ChecksumFromData(fileData) == fileChecksum;
            if (ok)
            {
                Slots[fileSlot] = fileData;
                Send(ToyToAppOpCodes.LogString, Encoding.ASCII.GetBytes("stored " + fileSlot.type + " " + fileSlot.index));
            }
            SendFileStatus(ok ? MakerFileTransferResponseStatus.FileReceivedOK : MakerFileTransferResponseStatus.FileReceivedError);
        }

        // Buckets and sequences from 959 up are the stored BKT and HLS slots; the firmware's own have no words here.
        void PlayBucket(ushort bucket)
        {
            if (bucket < 959 || !Slots.TryGetValue((MakerSlotType.BKT, bucket - 959), out byte[] file)) { PlayStoredSequence(0); return; }
            for (int i = 0; i + 1 < file.Length && BitConverter.ToUInt16(file, i) != 0xFFFF; i += 2) PlayStoredSequence(BitConverter.ToUInt16(file, i));
        }

        void PlayStoredSequence(ushort id)
        {
            if (id >= 959 && Slots.TryGetValue((MakerSlotType.HLS, id - 959), out byte[] file))
                for (int i = 0; i + 1 < file.Length; i += 2) sequence.Add(BitConverter.ToUInt16(file, i));
            if (sequence.Count == 0) Send(ToyToAppOpCodes.SequenceHasEnded);
        }

        // Plays the sequence words: delays (0x1000 ms, 0x2000 tenths) take time, an LED fade (0x4000) has two data words.
        public void Update(float deltaTime)
        {
            if (audioLeft >= 0f && (audioLeft -= deltaTime) < 0f) SendU16(ToyToAppOpCodes.PlaylistEnded, audioPhrase);
            if (sequence.Count == 0) return;
            sequenceWait -= deltaTime;
            while (sequenceWait <= 0f && sequence.Count > 0)
            {
                ushort word = sequence[0];
                sequence.RemoveRange(0, Math.Min(sequence.Count, (word & 0xF000) == 0x4000 ? 3 : 1));
                if ((word & 0xF000) == 0x1000) sequenceWait += (word & 0xFFF) / 1000f;
                if ((word & 0xF000) == 0x2000) sequenceWait += (word & 0xFFF) / 10f;
                if (sequence.Count == 0) Send(ToyToAppOpCodes.SequenceHasEnded);
            }
        }
    }
}
