/*
 * On enable, compares the toy's copies of the three custom personality files and every gesture
 * code file against checksums built locally. It asks for one slot at a time and waits up to a
 * second for each reply, flagging any file whose reply is missing or differs. If nothing is
 * flagged, the merge closes. Otherwise the panel and an animated arrow are shown and each flagged
 * file is sent in turn, with transfer events updating the progress text. The checksum fields tell
 * HandleChecksum which slot and value are awaited, and isSending holds StartMerge until each
 * transfer ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using System;
using UnityEngine.UI;

public class MergeManager : MonoBehaviour {

	/// <summary>
	/// Seconds to wait for each slot's checksum reply before the file is flagged.
	/// </summary>
	private float checksumTime = 1f;
	private bool isChecksum;
	private bool isChecksumSuccess;
	private float checksumTimer;
	private uint checksumSaved;
	private ushort checksumIndex;
	private List<string> flaggedEmotionFiles;
	private List<string> flaggedCodeFiles;

	private bool isSending;
	/// <summary>
	/// Holds the last percent shown, which is the starting point of the next animated count, so
	/// each count continues from the displayed value.
	/// </summary>
	private float fileProgress;
	private Tween fileTween;
	private int totalFiles;
	private int currFile;

	private Tween arrowFadeTween;
	private Tween arrowMoveTween;

	private void Awake() {
	}

	private void OnEnable() {
		MakerAPI.instance.slotsManager.OnFileTransferStart += HandleFileTransferStart;
		MakerAPI.instance.slotsManager.OnFileTransferProgress += HandleFileTransferProgress;
		MakerAPI.instance.slotsManager.OnFileTransferError += HandleFileTransferError;
		MakerAPI.instance.slotsManager.OnFileTransferComplete += HandleFileTransferComplete;
		MakerAPI.instance.slotsManager.OnSlotChecksum += HandleChecksum;

		// Restarting here means each enable runs a fresh check from the first file.
		StopAllCoroutines();
		StartCoroutine(BeginChecksum());
	}

	private void OnDisable() {
		MakerAPI.instance.slotsManager.OnFileTransferStart -= HandleFileTransferStart;
		MakerAPI.instance.slotsManager.OnFileTransferProgress -= HandleFileTransferProgress;
		MakerAPI.instance.slotsManager.OnFileTransferError -= HandleFileTransferError;
		MakerAPI.instance.slotsManager.OnFileTransferComplete -= HandleFileTransferComplete;
		MakerAPI.instance.slotsManager.OnSlotChecksum -= HandleChecksum;

		// This also ends any wait loop, since its events are no longer delivered.
		StopAllCoroutines();
	}

	private IEnumerator BeginChecksum() {
		UpdateText("Checking Progress...");

		AnalyticsManager.TagEvent("Merge - Checksum Files");

		flaggedEmotionFiles = new List<string>();
		flaggedCodeFiles = new List<string>();

		string[] emotionFiles = { MakerPersonality.CUSTOM_1.ToString(), MakerPersonality.CUSTOM_2.ToString(), MakerPersonality.CUSTOM_3.ToString() };
		string[] codeFiles = ToyManager.instance.gestures;

		for(int i = 0; i < emotionFiles.Length; i++) {
			string file = emotionFiles[i];

			// These are set before the request, so a reply for this slot can end the wait.
			// checksumSaved and checksumIndex are the values HandleChecksum compares against.
			isChecksum = true;
			isChecksumSuccess = false;
			checksumTimer = 0;

			MakerToyPIM pim = CodeManager.BuildPersonality(file);
			byte[] bytes = pim.GetByteArray();

			Debug.LogError("Sending Checksum Bytes: " + bytes.Length);

			ushort slotIndex = CodeManager.GetPIMSlotIndex(file);
			checksumSaved = FletcherChecksum.ChecksumFromData(bytes);
			checksumIndex = slotIndex;
			MakerAPI.instance.slotsManager.RequestSlotChecksumByType(MakerSlotType.PIM, slotIndex);

			// Ends on this slot's reply or on timeout; a reply that does not match leaves
			// isChecksumSuccess false, so the file is flagged.
			while(isChecksum && !isChecksumSuccess) {
				checksumTimer += Time.deltaTime;
				// With checksumTime at 1, about sixty frames at 60 fps pass before the wait gives
				// up.
				if(checksumTimer >= checksumTime) {
					isChecksum = false;
				}
				yield return null;
			}

			if(!isChecksumSuccess) {
				flaggedEmotionFiles.Add(file);
			}
		}

		for(int i = 0; i < codeFiles.Length; i++) {
			string file = codeFiles[i];

			isChecksum = true;
			isChecksumSuccess = false;
			checksumTimer = 0;

			MakerCodingSequence codeSeq = CodeManager.BuildCode(file);
			byte[] bytes = codeSeq.GetByteArray();

			Debug.LogError("Sending Checksum Bytes: " + bytes.Length);

			// Get slotIndex
			MakerCodingSequenceSlot sequenceSlot = CodeManager.ParseCodingSequenceSlot(file);
			// Code files name a coding sequence slot, which slotsManager turns into the slot index
			// used for both the request and the reply match.
			ushort slotIndex = MakerAPI.instance.slotsManager.SequenceSlotToSlotIndex(sequenceSlot);

			checksumSaved = FletcherChecksum.ChecksumFromData(bytes);
			checksumIndex = slotIndex;
			MakerAPI.instance.slotsManager.RequestSlotChecksumByType(MakerSlotType.HLS, slotIndex);

			while(isChecksum && !isChecksumSuccess) {
				checksumTimer += Time.deltaTime;
				if(checksumTimer >= checksumTime) {
					isChecksum = false;
				}
				yield return null;
			}

			if(!isChecksumSuccess) {
				flaggedCodeFiles.Add(file);
			}
		}

		MergeProfile();
	}

	/// <summary>
	/// A reply for the awaited slot always ends the wait. It counts as success only when its
	/// checksum also equals the locally computed one.
	/// </summary>
	private void HandleChecksum(MakerSlotType slotType, uint slotIndex, uint checksum) {
		Debug.LogError("Received Checksum: " + slotIndex);
		if(slotIndex == checksumIndex && checksum == checksumSaved) {
			isChecksumSuccess = true;
		}

		// A late reply for an earlier slot leaves the current wait running.
		if(slotIndex == checksumIndex) {
			isChecksum = false;
		}
	}

	private void MergeProfile() {
		if(flaggedEmotionFiles.Count == 0 && flaggedCodeFiles.Count == 0) {
			ToyManager.instance.CloseMerge();
			return;
		}

		ToyManager.instance.ShowMerge();
		UpdateText("Checking Progress...");

		AnalyticsManager.TagEvent("Merge - Send Files");

		// Killing the old loops first keeps repeated merges from stacking arrow tweens on the
		// icon.
		arrowMoveTween.Kill(false);
		arrowFadeTween.Kill(false);

		tk2dSprite icon = transform.Find("Icon").GetComponent<tk2dSprite>();
		icon.color = icon.color.SetAlpha(0f);
		icon.SetSprite("merge-arrow");
		// The arrow starts at x 200 and slides to -75 over each second, jumping back to 200 on
		// every loop, while its alpha pulses between 0 and 1 every half second.
		icon.transform.SetLocalPosX(200);
		arrowMoveTween = icon.transform.DOLocalMoveX(-75, 1f).SetEase(Ease.OutSine).SetLoops(-1, LoopType.Restart);
		arrowFadeTween = DOTween.ToAlpha(() => icon.color, x => icon.color = x, 1, 0.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);

		// This runs as the last step of BeginChecksum, so StopAllCoroutines leaves StartMerge as
		// the only coroutine running.
		StopAllCoroutines();
		StartCoroutine(StartMerge());
	}

	private IEnumerator StartMerge() {
		// currFile is raised before each send, so the first file reads as 1/total. totalFiles
		// counts both flagged lists.
		currFile = 0;
		totalFiles = (flaggedEmotionFiles.Count + flaggedCodeFiles.Count);

		for(int i = 0; i < flaggedEmotionFiles.Count; i++) {
			currFile += 1;
			string file = flaggedEmotionFiles[i];
			isSending = true;
			UpdateTextProgress(0);
			ToyManager.instance.SaveToyPersonality(file, 0f);

			// isSending is cleared by either the complete or the error handler, so a failed file
			// still moves the loop on to the next one.
			while(isSending) {
				yield return null;
			}
		}

		for(int i = 0; i < flaggedCodeFiles.Count; i++) {
			currFile += 1;
			string file = flaggedCodeFiles[i];
			isSending = true;
			UpdateTextProgress(0);
			ToyManager.instance.SaveToyCodeSequence(file, 0f);

			while(isSending) {
				yield return null;
			}
		}

		yield return new WaitForSeconds(0.5f);
		UpdateText("Transfer Complete!");
		yield return new WaitForSeconds(1f);
		ToyManager.instance.CloseMerge();
	}

	/// <summary>
	/// Non-animated updates kill fileTween, so a count still running cannot overwrite their text.
	/// The animated path passes false because it is fileTween's own callback.
	/// </summary>
	private void UpdateText(string value, bool killTween = true) {
		if(killTween) {
			fileTween.Kill(false);
		}

		Text text = transform.Find("Text").GetComponent<Text>();
		text.text = value;
	}

	private void UpdateTextProgress(float percent) {
		fileProgress = percent;
		// "N0" shows no decimals, so 39.6 is shown as "40%".
		UpdateText("Sending File " + currFile + "/" + totalFiles + "... " + percent.ToString("N0") + "%");
	}

	private void UpdateTextProgressAnimated(float percent) {
		fileProgress = percent;
		UpdateText("Sending File " + currFile + "/" + totalFiles + "... " + percent.ToString("N0") + "%", false);
	}

	private void HandleFileTransferStart(MakerSlotType transferSlotType) {
		UpdateTextProgress(0f);
	}

	private void HandleFileTransferProgress(MakerSlotType transferSlotType, float percent) {
		// The reported value is multiplied by 100, so 0.4 becomes 40 and the text counts up from
		// fileProgress to 40 over half a second.
		float percentValue = percent * 100f;
		fileTween.Kill(false);
		fileTween = DOVirtual.Float(fileProgress, percentValue, 0.5f, UpdateTextProgressAnimated).SetEase(Ease.Linear);
	}

	private void HandleFileTransferError(MakerSlotType transferSlotType) {
		isSending = false;
		UpdateText("Error Sending File " + currFile + "/" + totalFiles);
	}

	private void HandleFileTransferComplete(MakerSlotType transferSlotType) {
		isSending = false;
		UpdateText("Sent File " + currFile + "/" + totalFiles);
	}
}
