/*
 * Keeps a toy's storage slots in step with the app: it asks the toy which slots are filled, reads
 * slot checksums, and uploads audio, PIM, sequence, bucket and app-data files to chosen slots.
 * Each upload is cut into 18-byte blocks with a two-byte header. A request carrying the file size
 * and a Fletcher checksum announces the upload, and the blocks stream once the toy reports it is
 * ready. A bounded number of blocks may await acknowledgement, and per-block timeouts requeue
 * blocks for resending. UpdateWithDeltaTime has to be called every frame, since it drives the
 * timeouts, the paced sending and the setup watchdog. Replies from the toy are handed to the
 * Process methods, which raise events that the ten-bucket gesture setup chain also subscribes to
 * while it checks or uploads one bucket at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Holds one transfer at a time: starting a new one cancels any pending one.
/// </summary>
public class MakerToySlotsManager
{
  /// <summary>
  /// Written after the last sequence number in a bucket payload to mark its end.
  /// </summary>
  public const ushort BUCKET_TERMINATOR = 0xFFFF;
         
  /// <summary>
  /// Slot counts per slot type; only the PIM and APP counts are read here, to size the active-slot
  /// result, while other types use 64 directly.
  /// </summary>
  public const ushort FT_NUM_PIM_SLOTS = 3;
  public const ushort FT_NUM_BKT_SLOTS = 64;
  public const ushort FT_NUM_HLS_SLOTS = 64;
  public const ushort FT_NUM_LCS_SLOTS = 64;
  public const ushort FT_NUM_SPR_SLOTS = 64;
  public const ushort FT_NUM_A18_SLOTS = 64;
  public const ushort FT_NUM_APP_SLOTS = 1;

  public const uint BYTES_PER_FLASH_SECTOR = 4096;
  public const uint FT_BYTESIZE_PIM_SLOTS = 4096;
  public const uint FT_BYTESIZE_BKT_SLOTS = 4096;
  public const uint FT_BYTESIZE_HLS_SLOTS = 4096;
  public const uint FT_BYTESIZE_LCS_SLOTS = 4096;
  public const uint FT_BYTESIZE_SPR_SLOTS = 16384;
  public const uint FT_BYTESIZE_A18_SLOTS = 16384;
  public const uint FT_BYTESIZE_APP_SLOTS = 4096;
  
  // Reserved slot ranges:
  public const ushort eNUM_BKT_DLC_SLOTS_RANGE = 959;
  public const ushort eNUM_MAX_BKT_SEQUENCES = 1023;
  public const ushort eNUM_HLS_DLC_SLOTS_RANGE = 959;
  public const ushort eNUM_MAX_HLS_SEQUENCES = 1023;
  public const ushort eNUM_LCS_DLC_SLOTS_RANGE = 959;
  public const ushort eNUM_MAX_LCS_SEQUENCES = 1023;
  public const ushort eNUM_SPR_DLC_SLOTS_RANGE = 959;
  public const ushort eNUM_MAX_SPR_SEQUENCES = 1023;
  public const ushort eNUM_A18_DLC_SLOTS_RANGE = 959;
  public const ushort eNUM_MAX_A18_SEQUENCES = 1023;
  
  // Callback events:
  public event Action OnToySetupComplete;
  /// <summary>
  /// Raised with the slot type and one flag per slot, true where the toy's bitmap marks the slot as
  /// filled.
  /// </summary>
  public event Action<MakerSlotType, bool[]> OnActiveSlotsByType;
  public event Action<MakerSlotType, uint, uint> OnSlotChecksum; // slotType, slotIndex, checksum;
  
  // File Transfer Callbacks:
  public event Action<MakerSlotType> OnFileTransferStart;
  /// <summary>
  /// Progress is the fraction of blocks acknowledged, from 0 to 1.
  /// </summary>
  public event Action<MakerSlotType, float> OnFileTransferProgress;
  public event Action<MakerSlotType> OnFileTransferError;
  public event Action<MakerSlotType> OnFileTransferComplete;
  public event Action<MakerSlotType> OnFileTransferCancelled;

  private MakerAPI api;

  /// <summary>
  /// Time accumulated toward the next send tick; reset each time connectionInterval is reached.
  /// </summary>
  private float timeSinceDataSent = 0f;
  
  /// <summary>
  /// Pacing: at most packetsPerInterval blocks go out per connectionInterval seconds, no more than
  /// maxOutstandingPackets may await acknowledgement, and a block unacknowledged for packetTimeout
  /// seconds is requeued.
  /// </summary>
  private int packetsPerInterval = 5;
  private int maxOutstandingPackets = 40;
  private float connectionInterval = 0.03f;
  private float packetTimeout = 0.3F;
  /// <summary>
  /// Seconds a setup step may wait for a reply before it is retried.
  /// </summary>
  private float setupStepTimeout = 0.5f;
  
  /// <summary>
  /// setupComplete makes later SetupToy calls return at once; watchForSetupTimeout arms the
  /// watchdog in UpdateWithDeltaTime.
  /// </summary>
  private bool setupComplete = false;
  private bool watchForSetupTimeout = false;
  private float timeSinceSetupStep = 0f;
  
  private MakerSlotType transferSlotType = MakerSlotType.HLS;
  private uint transferSlotIndex = 0;

  /// <summary>
  /// Per-transfer state, created in StartFileTransfer and nulled by StopFileTransfer: packets are
  /// indexed by block number, and each block moves between remaining, attempted (with seconds since
  /// sent) and completed.
  /// </summary>
  private byte[] transferFileData = null;
  private List<byte[]> transferPackets = null;
  private List<UInt16> transferRemainingBlocks = null;
  private Dictionary<UInt16, float> transferAttemptedBlocks = null;
  private List<UInt16> transferCompletedBlocks = null;

  /// <summary>
  /// Pending lasts from the request until the toy reports the file received or failed, or the
  /// transfer is stopped; sending also waits for the ready flag, set when the toy replies
  /// ReadyToReceiveData.
  /// </summary>
  private bool transferIsPending = false;
  private bool transferIsReadyToRecieve = false;

  /// <summary>
  /// Gesture buckets still to set up, processed from the head; setupBKTSlot is the one in progress.
  /// </summary>
  private List<MakerCodingBucketSlot> setupBKTSlots = null;
  private MakerCodingBucketSlot setupBKTSlot;
  /// <summary>
  /// Filled-slot flags for BKT captured when setup starts, so each bucket is judged against the
  /// state before setup began.
  /// </summary>
  private bool[] activeBKTSlotsAtStart = new bool[0];

  public MakerToySlotsManager(MakerAPI apiInstance)
  {
    api = apiInstance;
    ResetState();
  }
  
  /// <summary>
  /// Clears setup and transfer state without sending anything to the toy, unlike StopFileTransfer,
  /// which cancels a pending transfer.
  /// </summary>
  public void ResetState()
  {
    setupComplete = false;
    watchForSetupTimeout = false;
    timeSinceSetupStep = 0f;
    
    transferSlotType = MakerSlotType.HLS;
    transferSlotIndex = 0;
    
    transferFileData = null;
    transferPackets = null;
    transferRemainingBlocks = null;
    transferAttemptedBlocks = null;
    transferCompletedBlocks = null;
    
    transferIsPending = false;
    transferIsReadyToRecieve = false;
    
    // Slow down the transfer rate when running in the editor.
    if (Application.platform == RuntimePlatform.OSXEditor)
    {
      // Editor values: one block per quarter second, five in flight, and long timeouts.
      connectionInterval = 0.25f;
      packetTimeout = 12.5F;
      packetsPerInterval = 1;
      maxOutstandingPackets = 5;
      setupStepTimeout = 10.5f;
    }
  }

  public void UpdateWithDeltaTime(float deltaTime)
  {
    // Ageing in-flight blocks first lets blocks requeued this frame go out in the same send tick.
    CheckForPacketTimeout(deltaTime);
    
    timeSinceDataSent = timeSinceDataSent + deltaTime;
    // With the default 0.03 s interval and 0.016 s frames, a send tick happens every second frame
    // (0.016, then 0.032).
    if (timeSinceDataSent >= connectionInterval)
    {
      timeSinceDataSent = 0f;
      AttemptToSendData();
    }
    
    // The watchdog restarts the current bucket step: SetupNextBKTSlot resends the checksum request
    // or restarts the upload, and removes each handler before adding it so handlers are not
    // doubled.
    if (watchForSetupTimeout && (!setupComplete))
    {
      timeSinceSetupStep = timeSinceSetupStep + deltaTime;
      if (timeSinceSetupStep >= setupStepTimeout)
      {
        api.Log(MakerLogLevel.Warning, "Setup Step Timed Out. Restarting Step.");
        timeSinceSetupStep = 0f;
        SetupNextBKTSlot();
      }
    }
  }
  
  public void SetupToy()
  {
    // A repeat call still raises OnToySetupComplete so a caller waiting on the event gets it.
    if (setupComplete)
    {
      api.Log(MakerLogLevel.Warning, "Setup already complete. NOT running SetupToy.");
      if (OnToySetupComplete != null)
        OnToySetupComplete();
      return;
    }
    
    api.Log(MakerLogLevel.Warning, "SetupToy");
    // The ten gesture buckets are handled in this order, one at a time.
    setupBKTSlots = new List<MakerCodingBucketSlot>();
    setupBKTSlots.Add(MakerCodingBucketSlot.GestureV);
    setupBKTSlots.Add(MakerCodingBucketSlot.GestureSwipeRight);
    setupBKTSlots.Add(MakerCodingBucketSlot.GestureSwipeUp);
    setupBKTSlots.Add(MakerCodingBucketSlot.GestureZ);
    setupBKTSlots.Add(MakerCodingBucketSlot.GestureTriangle);
    setupBKTSlots.Add(MakerCodingBucketSlot.GestureSquare);
    setupBKTSlots.Add(MakerCodingBucketSlot.GestureCircle);
    setupBKTSlots.Add(MakerCodingBucketSlot.GestureLoop);
    setupBKTSlots.Add(MakerCodingBucketSlot.GestureS);
    setupBKTSlots.Add(MakerCodingBucketSlot.GestureW);

    // Removing before adding keeps a single subscription if SetupToy runs again before the reply
    // arrives.
    OnActiveSlotsByType -= HandleActiveBKTSlots;
    OnActiveSlotsByType += HandleActiveBKTSlots;
    // The reply reaches HandleActiveBKTSlots through ProcessActiveSlotsByType.
    RequestActiveSlotsByType(MakerSlotType.BKT);
  }
  
  private void HandleActiveBKTSlots(MakerSlotType slotType, bool[] slots)
  {
    api.Log(MakerLogLevel.Warning, "HandleActiveBKTSlots: " + slotType);
    // Replies for other slot types are ignored and the handler stays subscribed.
    if (slotType == MakerSlotType.BKT)
    {
      OnActiveSlotsByType -= HandleActiveBKTSlots;
     
      // Copy to cache
      activeBKTSlotsAtStart = new bool[slots.Length];
      // Copying into a new array keeps the cache independent of the array handed to every
      // subscriber.
      Array.Copy(slots, activeBKTSlotsAtStart, slots.Length);
    
      SetupNextBKTSlot();
    }
  }

  private void SetupNextBKTSlot()
  {
    // Each step removes the head only after it is verified or uploaded, so the list drains to
    // empty once all ten are done.
    if (setupBKTSlots.Count == 0)
    {
      api.Log(MakerLogLevel.Warning, "SetupNextBKTSlot: DONE!");
      setupComplete = true;
      watchForSetupTimeout = false;
      if (OnToySetupComplete != null)
        OnToySetupComplete();
      return;
    }
    api.Log(MakerLogLevel.Warning, "SetupNextBKTSlot, " + setupBKTSlots.Count + " Remaining.");
    setupBKTSlot = setupBKTSlots[0];
    
    // Arming the watchdog here means a step that gets no reply within setupStepTimeout is retried.
    watchForSetupTimeout = true;
    timeSinceSetupStep = 0f;
    
    // Subtracting 959 turns the bucket enum value into a zero-based slot index, e.g. a value of
    // 965 gives index 6; the result indexes the cached flags directly.
    uint bucketSlotIndex = (uint)setupBKTSlot - eNUM_BKT_DLC_SLOTS_RANGE;
    if (activeBKTSlotsAtStart[bucketSlotIndex])
    {
      // In the editor a filled slot is skipped without checksum verification, recursing straight
      // to the next bucket.
      if (Application.platform == RuntimePlatform.OSXEditor)
      {
        api.Log(MakerLogLevel.Warning, "Slot was active at start. Skipping verification in editor.");
        setupBKTSlots.RemoveAt(0);
        SetupNextBKTSlot();
        return;
      }

      api.Log(MakerLogLevel.Warning, "Slot was active at start. Verify contents.");

      OnSlotChecksum -= HandleBKTChecksum;
      OnSlotChecksum += HandleBKTChecksum;
      // The toy's checksum reply arrives in HandleBKTChecksum.
      RequestSlotChecksumByType(MakerSlotType.BKT, bucketSlotIndex);
    }
    else
    {
      api.Log(MakerLogLevel.Warning, "Slot was not active at start. Upload.");
      // An empty slot gets the one-sequence bucket; HandleSetupBucketTransferComplete advances
      // setup when the upload finishes.
      ushort[] bucketSeqences = BucketSequencesForSlot(setupBKTSlot);

      OnFileTransferComplete -= HandleSetupBucketTransferComplete;
      OnFileTransferComplete += HandleSetupBucketTransferComplete;
      SaveBucketToToy(bucketSeqences, (ushort)bucketSlotIndex);
    }
  }
  
  private void HandleBKTChecksum(MakerSlotType slotType, uint slotIndex, uint checksum)
  {
    // The reply is not checked against slot type or index; it is taken as the answer for
    // setupBKTSlot, and unsubscribing first makes later replies do nothing.
    OnSlotChecksum -= HandleBKTChecksum;
    api.Log(MakerLogLevel.Warning, "HandleBKTChecksum: " + slotType + ", " + slotIndex + ", " + checksum);
    
    ushort[] bucketSeqences = BucketSequencesForSlot(setupBKTSlot);
    byte[] bucketBytes = CreateBucketBytes(bucketSeqences);
    // The expected checksum is computed over the same bytes an upload would send, so equal values
    // let the step skip the upload.
    uint bucketChecksum = FletcherChecksum.ChecksumFromData(bucketBytes);
    api.Log(MakerLogLevel.Warning, "bucketChecksum: " + bucketChecksum);
    
    if (bucketChecksum != checksum)
    {
      api.Log(MakerLogLevel.Warning, "Checksum does not match. Upload correct bucket.");
      OnFileTransferComplete -= HandleSetupBucketTransferComplete;
      OnFileTransferComplete += HandleSetupBucketTransferComplete;
      // The upload goes to the index the toy reported.
      SaveBucketToToy(bucketSeqences, (ushort)slotIndex);
    }
    else
    {
      api.Log(MakerLogLevel.Warning, "Checksum matches! Move on to next bucket.");
      setupBKTSlots.RemoveAt(0);
      SetupNextBKTSlot();     
    }
  }
  
  private void HandleSetupBucketTransferComplete(MakerSlotType transferSlotType)
  {
    // Runs for any completed transfer while subscribed; it unsubscribes first so the next bucket's
    // upload registers it afresh.
    OnFileTransferComplete -= HandleSetupBucketTransferComplete;
    // Remove current bucket slot from list, and setup next.
    setupBKTSlots.RemoveAt(0);
    SetupNextBKTSlot();
  }
  
  /// <summary>
  /// Each gesture bucket holds a single sequence, the sequence slot with the same gesture; the
  /// switch reads the setupBKTSlot field, which both callers pass as slot, and unmatched values
  /// fall back to GestureV.
  /// </summary>
  private ushort[] BucketSequencesForSlot(MakerCodingBucketSlot slot)
  {
    // Build a MakerCodingBucket for the new gesture slot, and pass it to the toy:
    MakerCodingSequenceSlot sequenceSlot = MakerCodingSequenceSlot.GestureV;
    switch (setupBKTSlot)
    {
      case MakerCodingBucketSlot.GestureV:          sequenceSlot = MakerCodingSequenceSlot.GestureV; break;
      case MakerCodingBucketSlot.GestureSwipeRight: sequenceSlot = MakerCodingSequenceSlot.GestureSwipeRight; break;
      case MakerCodingBucketSlot.GestureSwipeUp:    sequenceSlot = MakerCodingSequenceSlot.GestureSwipeUp; break;
      case MakerCodingBucketSlot.GestureZ:          sequenceSlot = MakerCodingSequenceSlot.GestureZ; break;
      case MakerCodingBucketSlot.GestureTriangle:   sequenceSlot = MakerCodingSequenceSlot.GestureTriangle; break;
      case MakerCodingBucketSlot.GestureSquare:     sequenceSlot = MakerCodingSequenceSlot.GestureSquare; break;
      case MakerCodingBucketSlot.GestureCircle:     sequenceSlot = MakerCodingSequenceSlot.GestureCircle; break;
      case MakerCodingBucketSlot.GestureLoop:       sequenceSlot = MakerCodingSequenceSlot.GestureLoop; break;
      case MakerCodingBucketSlot.GestureS:          sequenceSlot = MakerCodingSequenceSlot.GestureS; break;
      case MakerCodingBucketSlot.GestureW:          sequenceSlot = MakerCodingSequenceSlot.GestureW; break;
      default: break;
    }
    // The sequence enum value itself, not its zero-based index, is stored in the bucket.
    return new ushort[] { (ushort)sequenceSlot };
  }

  public void ResetAllSlots()
  {
    // A one-byte packet holding only the opcode.
    byte[] requestPacket = new byte[1];
    requestPacket[0] = (byte)AppToToyOpCodes.ResetAllSlots;
    
    api.SendPacketToToy(requestPacket);
  }
  
  public void RequestActiveSlotsByType(MakerSlotType slotType)
  {
    // Packet layout: packet type, then slot type.
    byte[] requestPacket = new byte[2];
    requestPacket[0] = (byte)MakerPacketType.GetActiveSlotsByType;
    requestPacket[1] = (byte)slotType;
    
    api.SendPacketToToy(requestPacket);
  }
  
  public void ProcessActiveSlotsByType(byte[] data)
  {
    // Reply layout: byte 1 slot type, bytes 2 to 9 a 64-bit bitmap, so data has to hold at least
    // ten bytes.
    MakerSlotType returnedSlotType = (MakerSlotType)data[1];
    api.Log(MakerLogLevel.Debug, "ProcessActiveSlotsByType: <color=orange>" + returnedSlotType + "</color>");
    
    // Every type but PIM and APP reports 64 slots.
    int indexedRangeCount = 64;
    if (returnedSlotType == MakerSlotType.PIM)
      indexedRangeCount = FT_NUM_PIM_SLOTS;
    if (returnedSlotType == MakerSlotType.APP)
      indexedRangeCount = FT_NUM_APP_SLOTS;
    
    bool[] resultingSlots = new bool[indexedRangeCount];
    
    byte[] bmapBytes = new byte[8];
    Array.Copy(data, 2, bmapBytes, 0, 8);
    // Reversing puts the last bitmap byte first, and BitArray numbers bits from the least
    // significant bit of its first byte, so slot n is bit n of a big-endian 64-bit value; e.g.
    // data[9] = 0x05 marks slots 0 and 2.
    Array.Reverse(bmapBytes);
    BitArray bmapBits = new BitArray(bmapBytes);
    
    // The BitArray always has 64 bits here, so the clamp trims PIM to 3 and APP to 1.
    int availableSlots = bmapBits.Length;
    if (availableSlots > indexedRangeCount)
      availableSlots = indexedRangeCount;
    
    for (int slotIndex = 0; slotIndex < availableSlots; slotIndex++)
    {
      resultingSlots[slotIndex] = bmapBits[slotIndex];
    }
    
    if (OnActiveSlotsByType != null)
      OnActiveSlotsByType(returnedSlotType, resultingSlots);
  }
  
  public void RequestSlotChecksumByType(MakerSlotType slotType, uint slotIndex)
  {
    // Packet layout: packet type, slot type, slot index truncated to one byte.
    byte[] requestPacket = new byte[3];
    requestPacket[0] = (byte)MakerPacketType.GetSlotChecksumByType;
    requestPacket[1] = (byte)slotType;
    requestPacket[2] = (byte)slotIndex;
    
    api.SendPacketToToy(requestPacket);
  }

  public void ProcessSlotChecksum(byte[] data)
  {
    MakerSlotType returnedSlotType = (MakerSlotType)data[1];
    // Reply layout: byte 1 slot type, byte 2 slot index, bytes 3 to 6 the checksum, most
    // significant byte first.
    uint returnedSlotIndex = data[2];
    byte[] checksumBytes = new byte[4];
    Array.Copy(data, 3, checksumBytes, 0, 4);
    // On a little-endian host, reversing makes BitConverter read the big-endian value; e.g. 12 34
    // 56 78 gives 0x12345678.
    Array.Reverse(checksumBytes);
    uint returnedSlotChecksum = BitConverter.ToUInt32(checksumBytes, 0);
    
    api.Log(MakerLogLevel.Debug, "ProcessSlotChecksum: <color=orange>" + returnedSlotType + ", " + returnedSlotIndex + ", " + returnedSlotChecksum + "</color>");
    
    if (OnSlotChecksum != null)
      OnSlotChecksum(returnedSlotType, returnedSlotIndex, returnedSlotChecksum);
  }

  public void SaveAudioToToy(byte[] bytes, uint slotIndex)
  {
    // Accepts slot indices 0 through 63; larger ones are logged and dropped.
    if (slotIndex < 0 || slotIndex > 63)
    {
      api.Log(MakerLogLevel.Warning, "NOT SAVING! Invalid A18 index.");
      return;
    }

    StartFileTransfer(MakerSlotType.A18, slotIndex, bytes);
  }

  public void SavePIMToToy(MakerToyPIM pim, uint index)
  {
    // Accepts PIM indices 0 through 2, matching FT_NUM_PIM_SLOTS.
    if (index < 0 || index > 2)
    {
      api.Log(MakerLogLevel.Warning, "NOT SAVING! Invalid PIM index.");
      return;
    }

    byte[] pimBytes = pim.GetByteArray();
    StartFileTransfer(MakerSlotType.PIM, index, pimBytes);
  }
  
  public void SaveSequenceToToy(MakerCodingSequence sequence, MakerCodingSequenceSlot sequenceSlot)
  {
    ushort sequenceIndex = SequenceSlotToSlotIndex(sequenceSlot);
    // The conversion wraps enum values below 959 to large ushorts, so this bound rejects them as
    // well as values above 1022.
    if (sequenceIndex < 0 || sequenceIndex > 63)
    {
      api.Log(MakerLogLevel.Warning, "NOT SAVING! Invalid HLS index.");
      return;
    }
    
    byte[] sequenceBytes = sequence.GetByteArray();
    StartFileTransfer(MakerSlotType.HLS, sequenceIndex, sequenceBytes);
  }

  public ushort SequenceSlotToSlotIndex(MakerCodingSequenceSlot sequenceSlot)
  {
    // Subtracting the DLC range offset maps an enum value of 959 to slot 0 and 1022 to slot 63.
    return (ushort)(sequenceSlot - eNUM_HLS_DLC_SLOTS_RANGE);
  }
  
  public bool SaveAppDataToToy(string appDataString)
  {
    byte[] stringBytes = System.Text.Encoding.UTF8.GetBytes(appDataString);
    api.Log(MakerLogLevel.Debug, "Attempt SaveAppDataToToy: " + stringBytes.Length + " bytes.");
    api.Log(MakerLogLevel.Verbose, "SaveAppDataToToy: " + appDataString);
    
    // The limit counts UTF-8 bytes, not characters; e.g. 2000 three-byte characters make 6000
    // bytes and are refused.
    if (stringBytes.Length > 4000)
    {
      api.Log(MakerLogLevel.Error, "The App Data you are trying to save is too large!");
      return false;
    }

    // App data always goes to the single APP slot, index 0.
    ushort appDataIndex = 0;
    StartFileTransfer(MakerSlotType.APP, appDataIndex, stringBytes);
    return true;
  }

  public void SaveBucketToToy(ushort[] sequences, ushort slotIndex)
  {
    // Accepts bucket indices 0 through 63.
    if (slotIndex < 0 || slotIndex > 63)
    {
      api.Log(MakerLogLevel.Warning, "NOT SAVING! Invalid BKT index.");
      return;
    }

    byte[] bucketBytes = CreateBucketBytes(sequences);
    StartFileTransfer(MakerSlotType.BKT, slotIndex, bucketBytes);
  }

  private byte[] CreateBucketBytes(ushort[] sequences)
  {
    // Allocate a byte array with the size of the list, + 2
      int sequenceCount = sequences.Length;
      // Layout: each sequence number in BitConverter byte order, then the 0xFFFF terminator; e.g.
      // one sequence 0x0102 gives 02 01 FF FF on a little-endian host, and an empty array gives
      // only FF FF.
      int assetDataLength = (sequenceCount*2)+2;
      byte[] assetData = new byte[assetDataLength];

      for (int iSequence = 0; iSequence < sequenceCount; iSequence++)
      {
        int arrayIndex = iSequence*2;
        byte[] sequenceBytes = BitConverter.GetBytes(sequences[iSequence]);

        Array.Copy(sequenceBytes, 0, assetData, arrayIndex, 2);
      }
       
      // Tack on our terminator
      byte[] terminatorBytes = BitConverter.GetBytes(BUCKET_TERMINATOR);
      Array.Copy(terminatorBytes, 0, assetData, assetDataLength-2, 2);

      return assetData;
  }

  private void StartFileTransfer(MakerSlotType slotType, uint slotIndex, byte[] fileData)
  {
  	Debug.Log("StartFileTransfer - File Data: ");
  	Debug.Log(BitConverter.ToString(fileData));
  	
    // Stopping first cancels any pending transfer, raising OnFileTransferCancelled and telling the
    // toy; it has to come before the fields below are set because it clears them.
    StopFileTransfer();

    transferSlotType = slotType;
    transferSlotIndex = slotIndex;
    transferFileData = fileData;

    uint fileSize = (uint)fileData.Length;
    // The toy receives this checksum of the whole file in the request, alongside the size.
    uint checksumValue = FletcherChecksum.ChecksumFromData(fileData);
    
    transferPackets = new List<byte[]>();
    transferRemainingBlocks = new List<ushort>();
    transferAttemptedBlocks = new Dictionary<UInt16, float>();
    transferCompletedBlocks = new List<UInt16>();
    
    int transferPayloadSize = 18;
    // Example: a 40-byte file gives ceil(40/18) = 3 blocks carrying 18, 18 and 4 bytes; an empty
    // file gives no blocks.
    int numberOfBlocks = Mathf.CeilToInt((float)fileSize / (float)transferPayloadSize);
    
    for (UInt16 blockNumber = 0; blockNumber < numberOfBlocks; blockNumber++)
    {
      transferRemainingBlocks.Add(blockNumber);
      
      // How many bytes do we copy to this packet?
      int bytesThisPacket = transferPayloadSize;
      // Only the last block can be short; it carries what the earlier full blocks leave, 40 - 2*18
      // = 4 in the example.
      if (blockNumber == (numberOfBlocks -1))
      {
        // The last block:
        if (fileSize < transferPayloadSize)
        {
          // The last block is also the first block. Copy amount is file size:
          bytesThisPacket = (int)fileSize;
        }
        else
        {
          // There's more than one block, so the last block holds whatever
          // remains after the preceding full blocks:
          bytesThisPacket = (int)fileSize - (blockNumber * transferPayloadSize);
        }
      }
      
      // The packet length will always be 2 bytes for the block number, plus the payload portion:
      int thisPacketLength = 2 + bytesThisPacket;
      byte[] thisPacket = new byte[thisPacketLength];
      
      // The first 2 bytes in the packet are the block number (flagged with 0xC0, for encoding
      // through the toy):
      UInt16 blockRequestOrder = (UInt16)(0xC000 | blockNumber); // Flag it as a file transfer payload request.
      byte[] blockRequestOrderBytes = BitConverter.GetBytes(blockRequestOrder);
      // Reversing on a little-endian host sends the header most significant byte first, C0 03.
      Array.Reverse(blockRequestOrderBytes);
      Array.Copy(blockRequestOrderBytes, 0, thisPacket, 0, 2);
      
      // Copy the payload from our total block to the packet:
      int packetPayloadSourceIndex = blockNumber * transferPayloadSize;
      Array.Copy(transferFileData, packetPayloadSourceIndex, thisPacket, 2, bytesThisPacket);
      
      // Build this packet and add to the list:
      transferPackets.Add(thisPacket);
    }
    
    // Blocks wait until the toy answers ReadyToReceiveData; until then AttemptToSendData sends
    // nothing.
    transferIsPending = true;
    FileTransferRequest(transferSlotType, transferSlotIndex, fileSize, checksumValue);
  }
  
  public void StopFileTransfer()
  {
    // Only a pending transfer is cancelled with the toy; after FileReceivedOK or FileReceivedError
    // the flag is already clear, so no cancel goes out.
    if (transferIsPending)
    {
      FileTransferStatus(1); // Cancel transfer
    }

    transferSlotType = MakerSlotType.PIM;
    transferSlotIndex = 0;
    
    transferFileData = null;
    transferPackets = null;
    transferRemainingBlocks = null;
    transferAttemptedBlocks = null;
    transferCompletedBlocks = null;
    
    transferIsPending = false;
    transferIsReadyToRecieve = false;
  }
  
  private void FileTransferRequest(MakerSlotType slotType, uint slotIndex, uint fileSize, uint checksum)
  {
    api.Log(MakerLogLevel.Debug, "FileTransferRequest: " + slotType + ", " + slotIndex + ", " + fileSize + ", " + checksum);
    // Layout: packet type, file subtype, slot type, slot index byte, then file size and checksum
    // as four bytes each in BitConverter order, little-endian on a little-endian host, unlike the
    // big-endian checksum the toy returns.
    byte[] requestPacket = new byte[12];
    
    requestPacket[0] = (byte)MakerPacketType.File;
    requestPacket[1] = (byte)MakerFilePacketType.Request;
    requestPacket[2] = (byte)slotType;
    requestPacket[3] = (byte)slotIndex;
    
    byte[] fileSizeBytes = BitConverter.GetBytes(fileSize);
    Array.Copy(fileSizeBytes, 0, requestPacket, 4, fileSizeBytes.Length);

    byte[] checksumBytes = BitConverter.GetBytes(checksum);
    Array.Copy(checksumBytes, 0, requestPacket, 8, checksumBytes.Length);
    
    api.SendPacketToToy(requestPacket);
  }
  
  private void FileTransferStatus(int statusCode)
  {
    // Status 1 (cancel) raises OnFileTransferCancelled before the packet is sent; status 0 marks
    // completion and raises nothing here.
    if (statusCode == 1)
    {
      if (OnFileTransferCancelled != null)
        OnFileTransferCancelled(transferSlotType);
    }

    byte[] requestPacket = new byte[2];
    requestPacket[0] = (byte)AppToToyOpCodes.FileTransferStatus;
    requestPacket[1] = (byte)statusCode;
    api.SendPacketToToy(requestPacket);
  }
  
  public void ProcessFileTransferResponse(byte[] data)
  {
    // Only ReadyToReceiveData, DataBlockReceivedOK, FileReceivedOK and FileReceivedError change
    // state, each only while a transfer is pending; the other statuses are logged and ignored.
    MakerFileTransferResponseStatus responseStatus = (MakerFileTransferResponseStatus)data[1];
    api.Log(MakerLogLevel.Debug, "ProcessFileTransferResponse: <color=orange>" + responseStatus + "</color>");
    api.LogDescription("ProcessFileTransferResponse: " + responseStatus);
    
    int loopMax = 0;
    int loopIndex = 0;
    
    switch(responseStatus)
    {
      case MakerFileTransferResponseStatus.FileDoesNotExist:
        break;
        
      case MakerFileTransferResponseStatus.FileAlreadyexists:
        break;

      case MakerFileTransferResponseStatus.ReadyToReceiveData:
        if (transferIsPending)
        {
          transferIsReadyToRecieve = true;
          if (OnFileTransferStart != null)
            OnFileTransferStart(transferSlotType);
        }
        break;
        
      case MakerFileTransferResponseStatus.DataBlockReceivedOK:
        if (transferIsPending)
        {
          // Every byte after the status acknowledges blocks by the low byte of their number, so
          // one reply can confirm several blocks.
          loopMax = data.Length;
          loopIndex = 2;
          
          for (; loopIndex < loopMax; loopIndex++)
          {
            byte blockNumberByte = data[loopIndex];
            DataBlockReceived(blockNumberByte);
          }
          
          CheckProgress();
        }
        break;
        
      case MakerFileTransferResponseStatus.DataBlockReceivedError:
        break;
        
      case MakerFileTransferResponseStatus.FileReceivedOK:
        if (transferIsPending)
        {
          // Clearing pending before raising the event lets a handler start the next upload without
          // StopFileTransfer sending a cancel for this finished one.
          transferIsPending = false;
          if (OnFileTransferComplete != null)
            OnFileTransferComplete(transferSlotType);
        }
        break;
        
      case MakerFileTransferResponseStatus.FileReceivedError:
        if (transferIsPending)
        {
          // No blocks are resent after a file error; sending stops because pending is clear.
          transferIsPending = false;
          if (OnFileTransferError != null)
            OnFileTransferError(transferSlotType);
        }
        break;
    }
  }
  
  private void CheckProgress()
  {
    float progress = 0f;
    // Fraction of blocks acknowledged, e.g. 3 of 12 gives 0.25.
    progress = (float)transferCompletedBlocks.Count / (float)transferPackets.Count;

    if (OnFileTransferProgress != null)
      OnFileTransferProgress(transferSlotType, progress);
      
    // Finished only when nothing is queued or in flight and every block is acknowledged; status 0
    // then tells the toy, and the transfer stays pending until FileReceivedOK or FileReceivedError
    // arrives.
    if (transferRemainingBlocks.Count == 0 && transferAttemptedBlocks.Count == 0 && transferCompletedBlocks.Count == transferPackets.Count)
    {
      FileTransferStatus(0); // Transfer complete
    }
  }
  
  private void AttemptToSendData()
  {
    if (!transferIsPending) { return; }
    if (!transferIsReadyToRecieve) { return; }
    // Nothing is sent while the in-flight window is full.
    if (transferAttemptedBlocks.Count >= maxOutstandingPackets) { return; }
    
    // Sends the smallest of blocks remaining, packetsPerInterval and free window space; e.g. with
    // defaults, 38 in flight and 10 queued, 2 go out.
    int numberToSendThisTime = transferRemainingBlocks.Count;
    if (numberToSendThisTime > packetsPerInterval)
      numberToSendThisTime = packetsPerInterval;
    if (numberToSendThisTime > transferRemainingBlocks.Count)
      numberToSendThisTime = transferRemainingBlocks.Count;
    if (numberToSendThisTime > (maxOutstandingPackets - transferAttemptedBlocks.Count))
      numberToSendThisTime = (maxOutstandingPackets - transferAttemptedBlocks.Count);
      
    for (int transferCounter = 0; transferCounter < numberToSendThisTime; transferCounter++)
    {
      // Blocks are taken from the front, where timed-out blocks are reinserted, so resends go
      // ahead of fresh blocks.
      UInt16 blockNumber = transferRemainingBlocks[0];
      transferRemainingBlocks.RemoveAt(0);
      
      // Block n sits at index n of transferPackets because packets were built in block order.
      byte[] thisPacket = transferPackets[blockNumber];
      // A block's in-flight time starts at zero and is advanced by CheckForPacketTimeout.
      transferAttemptedBlocks.Add(blockNumber, 0f);
      api.Log(MakerLogLevel.Debug, "File Transfer Sending Block: " + blockNumber);
      api.SendPacketToToy(thisPacket);
    }
  }
  
  private void DataBlockReceived(byte receivedBlockNumberByte)
  {
    // Bunch of packet timeout defensive-coding, catching nulls...
    if (transferAttemptedBlocks == null) { return; }
    
    List<UInt16> confirmedBlocks = new List<UInt16>();
    
    // Matching uses the first byte of BitConverter's encoding, the low byte on a little-endian
    // host, so block 259 (0x0103) matches acknowledgement byte 0x03, and every in-flight block
    // with that low byte is confirmed.
    List<UInt16> keylist = new List<UInt16>(transferAttemptedBlocks.Keys);
    foreach (UInt16 blockNumberKey in keylist)
    {
      byte[] blockNumberBytes = BitConverter.GetBytes(blockNumberKey);
      if (blockNumberBytes[0] == receivedBlockNumberByte)
      {
        api.Log(MakerLogLevel.Debug, "File Transfer Block Received: " + blockNumberKey);
        api.LogDescription("File Transfer Block Received: " + blockNumberKey);
        confirmedBlocks.Add(blockNumberKey);
        transferCompletedBlocks.Add(blockNumberKey);
      }
    }
    
    // A block that timed out before its acknowledgement is no longer in flight, so a late
    // acknowledgement does not confirm it and it is sent again.
    foreach(UInt16 confirmedBlock in confirmedBlocks)
    {
      transferAttemptedBlocks.Remove(confirmedBlock);
      
      if (transferRemainingBlocks.Contains(confirmedBlock))
      {
        transferRemainingBlocks.Remove(confirmedBlock);
      }
    }
  }
  
  private void CheckForPacketTimeout(float deltaTime)
  {
    // Check for blocks that need re-queued. Bunch of packet timeout defensive-coding, catching nulls...
    if (transferAttemptedBlocks == null) { return; }
    
    // Each call adds deltaTime to every in-flight block; with the 0.3 s default and 0.1 s frames,
    // a block times out on its third update.
    List<UInt16> timedoutBlocks = new List<UInt16>();
    // The keys are copied because the loop writes updated times back into the dictionary, which
    // would invalidate an enumerator over it.
    List<UInt16> keylist = new List<UInt16>(transferAttemptedBlocks.Keys);
    foreach (UInt16 blockNumberKey in keylist)
    {
      float packetTime = transferAttemptedBlocks[blockNumberKey];
      packetTime = packetTime + deltaTime;
      transferAttemptedBlocks[blockNumberKey] = packetTime;

      if (packetTime >= packetTimeout)
      {
        timedoutBlocks.Add(blockNumberKey);
      }
    }
    
    // Each timed-out block goes to the front of the queue; inserting one by one leaves them in
    // reverse of the key order.
    foreach (UInt16 timedoutBlockNumber in timedoutBlocks)
    {
      transferAttemptedBlocks.Remove(timedoutBlockNumber);
      transferRemainingBlocks.Insert(0, timedoutBlockNumber);
      
      api.Log(MakerLogLevel.Warning, "File Transfer Block Timeout: " + timedoutBlockNumber);
    }
  }
}

/// <summary>
/// Fletcher-style 32-bit checksum over 16-bit words, used for upload requests and for comparing
/// against checksums the toy reports.
/// </summary>
public class FletcherChecksum
{
  public static uint ChecksumFromData( byte[] bytes )
  {
    // Odd lengths round up: a 3-byte input gives 2 words, the last padded with a zero high byte.
    uint wordCount = ((uint)bytes.Length + 1) / 2;
    
    // Both sums start at 0xffff, so an empty input skips the loop and returns 0xFFFFFFFF.
    uint sum1 = 0xffff, sum2 = 0xffff;
    uint tlen;
    uint i = 0;

    while(wordCount != 0)
    {
      // At most 359 words are added between folds, keeping both 32-bit accumulators from
      // overflowing.
      tlen = wordCount > 359 ? 359 : wordCount;
      wordCount -= tlen;
      do
      {
        byte[] wordBytes = new byte[2];
        // Math.Min copies one byte for a trailing odd byte; the word is read in BitConverter
        // order, little-endian on a little-endian host.
        Array.Copy(bytes, i, wordBytes, 0, Math.Min(2, bytes.Length - i));
        ushort thisWord = BitConverter.ToUInt16(wordBytes, 0);
        i = i + 2;
        // sum1 gets the word, then sum2 gets the new sum1, so earlier words count more often in
        // sum2.
        sum2 += sum1 += thisWord;
      }
      while (--tlen != 0);

      // Folding adds the carry above bit 16 back into the low 16 bits.
      sum1 = (sum1 & 0xffff) + (sum1 >> 16);
      sum2 = (sum2 & 0xffff) + (sum2 >> 16);
    }
    
    sum1 = (sum1 & 0xffff) + (sum1 >> 16);
    sum2 = (sum2 & 0xffff) + (sum2 >> 16);
    
    // sum2 forms the high half and sum1 the low half.
    return sum2 << 16 | sum1;
  }
}
