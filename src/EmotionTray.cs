/*
 * Runs the screen where the player programs a toy's responses by dragging emotion buttons from a
 * scrollable tray onto input slots in a popup opened beside a body location. A press on a tray or
 * popup button stores the grab state, Update turns a long enough drag into a grab and tracks the
 * nearest location and slot, and the release handler either commits, returns or trashes the item.
 * Each commit writes "dog" and "emotion" into EmotionProfileJSON, which UpdateProfile saves to
 * disk and sends to the toy before checking badges and tutorial steps. The grab fields, snapSlot,
 * currentLocation, currentPopup and emptyTraySlot are shared by Update and the handlers, so a grab
 * must begin in a down handler and end in the matching release handler.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SimpleJSON;
using DG.Tweening;

public class EmotionTray : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake so other components can reach the tray without a reference.
	/// </summary>
	public static EmotionTray instance;


	/// <summary>
	/// Each entry pairs a lock sprite and a set of buttons with a badge; UpdateLocks keeps the
	/// buttons disabled until that badge is earned.
	/// </summary>
	public List<BadgeLock> LockedItems;

	public GameObject PopupPrefab;
	public GameObject PopupSlotPrefab;
	public GameObject TrayButtonPrefab;
	public GameObject EmptyTraySlotPrefab;
	public GameObject ParticlePrefab;
	public Transform Trash;

	public Transform TrayButtonContainer;

	public Transform Selector;
	public tk2dUIItem[] Tabs;

	public tk2dUIItem[] Locations;
	public tk2dUIItem Background;

	public tk2dUIScrollableArea TrayScroller;
	public Transform Anchor;

	public tk2dSlicedSprite FadeLeft;
	public tk2dSlicedSprite FadeRight;

	public Transform Shimmer;

	/// <summary>
	/// Index of the next particle to reuse from the 50-entry pool; it wraps back to 0 after 49.
	/// </summary>
	private int currentDragParticle;
	private GameObject[] dragParticlePool;

	/// <summary>
	/// currentPopup is the open popup, or null. currentLocation is the name of the location it
	/// belongs to, or empty when none is open. isTrash records whether the trash is shown, so
	/// ShowTrash and HideTrash tween only on a change.
	/// </summary>
	private GameObject currentPopup;
	private string currentLocation;
	private bool isTrash;

	/// <summary>
	/// Both start true, so on the first frame with the scroller at 0 the left fade is tweened out
	/// and the right one is left visible.
	/// </summary>
	private bool fadeLeft = true;
	private bool fadeRight = true;

    /// <summary>
    /// Set by the down handlers and cleared by the release handlers. grabOffset keeps the item from
    /// jumping to centre on the pointer. grabThreshold is the world distance the pointer must
    /// travel before a press becomes a drag.
    /// </summary>
    private Transform grabbedItem;
	private Vector2 startGrabPosition = Vector2.zero;
	private Vector2 grabOffset = Vector2.zero;
	private float grabThreshold = 20;
	private bool startGrab;

	/// <summary>
	/// emptyTraySlot is the placeholder left in the tray during a tray drag. canPreview stays true
	/// from press until a drag starts or is refused, and a release while it is still true plays a
	/// preview.
	/// </summary>
	private GameObject emptyTraySlot;
	private bool canPreview = false;

	/// <summary>
	/// snapSlot is the popup slot under the pointer this frame. oldSnapSlot is the previous frame's
	/// slot, so the occupant is raised or lowered only when the target changes.
	/// </summary>
	private Transform snapSlot;
	private Transform oldSnapSlot;

	/// <summary>
	/// True when the grab began on a button already sitting in a popup slot; such an item is
	/// trashed if it is released away from every slot.
	/// </summary>
	private bool isPopupGrab;

	/// <summary>
	/// Lerp factor per second. At 60 fps, deltaTime * 20 is about 0.33, so the item covers a third
	/// of the remaining gap each frame.
	/// </summary>
	private float dragSpeed = 20f;

	/// <summary>
	/// Seconds the drag must hover near a location before its popup opens; reset to 0.5 whenever
	/// the nearest location changes.
	/// </summary>
	private float openTimer = 0.5f;
	private tk2dUIItem nearLocation;
	private tk2dUIItem oldNearLocation;

	/// <summary>
	/// The part after the first '-' picks the manifest folder, so "Tab-Small" loads
	/// "Icons/Emotions/Small/manifest".
	/// </summary>
	private string selectedTab = "Tab-Small";

	[HideInInspector]
	public JSONNode EmotionProfileJSON;

	void Awake() {
		instance = this;

		// Runs before Start, so locked buttons are disabled before the tray is populated.
		UpdateLocks();
	}

	/// <summary>
	/// With an empty id, every lock snaps to its final state. With an id, only an earned lock whose
	/// id matches and whose first button is still disabled fades open and plays the fanfare. Locks
	/// that are not yet earned are always set to full alpha with their buttons disabled. Reads
	/// lockItems[0], so each lock needs at least one button.
	/// </summary>
	public void UpdateLocks(string id = "") {
		foreach (BadgeLock lo in LockedItems) {
			bool locked = !SaveManager.CheckBadgeEarned(lo.lockCategory, lo.lockID);

			if (locked) {
				lo.lockSprite.color = lo.lockSprite.color.SetAlpha(1f);

				foreach (tk2dUIItem btn in lo.lockItems) {
					btn.enabled = false;
				}
			} else {
				if (!string.IsNullOrEmpty(id)) {
					// The disabled first button marks a lock that has not yet opened, so repeating
					// the call with the same id does not replay the fanfare.
					if (!lo.lockItems[0].enabled && lo.lockID == id) {
						BadgeLock unlocked = lo;
						DOTween.ToAlpha(() => unlocked.lockSprite.color, x => unlocked.lockSprite.color = x, 0f, 0.5f).SetEase(Ease.OutSine);
						BadgeManager.instance.PlayFanfare(lo.lockFanfare.position);

						foreach (tk2dUIItem btn in lo.lockItems) {
							btn.enabled = true;
						}
					}
				} else {
					lo.lockSprite.color = lo.lockSprite.color.SetAlpha(0f);

					foreach (tk2dUIItem btn in lo.lockItems) {
						btn.enabled = true;
					}
				}
			}
		}
	}

	void OnEnable() {
		// Paired with OnDisable so handlers are not added twice when the tray is re-enabled and a
		// disabled tray ignores clicks.
		Background.OnClickUIItem += HandleBackgroundClick;

		foreach (tk2dUIItem tab in Tabs) {
			tab.OnClickUIItem += HandleTabClick;
		}

		foreach (tk2dUIItem location in Locations) {
			location.OnClickUIItem += HandleLocationClick;
		}
	}

	void OnDisable() {
		Background.OnClickUIItem -= HandleBackgroundClick;

		foreach (tk2dUIItem tab in Tabs) {
			tab.OnClickUIItem -= HandleTabClick;
		}

		foreach (tk2dUIItem location in Locations) {
			location.OnClickUIItem -= HandleLocationClick;
		}
	}

	// Use this for initialization
	void Start() {
		// The pool must exist before Update can spawn drag particles. ChangeProfile(true) sets the
		// location dots without the staggered animation.
		CreateDragParticlePool();

		ChangeProfile(true);

		UpdateTabs();

		// Stops a population pass that is still running so two passes never interleave buttons;
		// the string form matches the string-started coroutine.
		StopCoroutine("UpdateButtons");
		StartCoroutine("UpdateButtons");
	}

	// Update is called once per frame
	void Update() {
		// Value runs from 0 to 1. The left fade shows once the tray is scrolled past 1%, and the
		// right fade hides within the last 1%. The flags make each fade tween only when a
		// threshold is crossed.
		if (TrayScroller.Value > 0.01f) {
			if (!fadeLeft) {
				fadeLeft = true;
				// Kills any running fade on the same sprite by its id, so reversing direction
				// mid-tween does not fight the old tween.
				DOTween.Kill(FadeLeft.gameObject.GetInstanceID());
				DOTween.ToAlpha(() => FadeLeft.color, x => FadeLeft.color = x, 1f, 0.25f).SetEase(Ease.OutCubic).SetId(FadeLeft.gameObject.GetInstanceID());
			}
		} else {
			if (fadeLeft) {
				fadeLeft = false;
				DOTween.Kill(FadeLeft.gameObject.GetInstanceID());
				DOTween.ToAlpha(() => FadeLeft.color, x => FadeLeft.color = x, 0f, 0.25f).SetEase(Ease.OutCubic).SetId(FadeLeft.gameObject.GetInstanceID());
			}
		}

		if (TrayScroller.Value < 0.99f) {
			if (!fadeRight) {
				fadeRight = true;
				DOTween.Kill(FadeRight.gameObject.GetInstanceID());
				DOTween.ToAlpha(() => FadeRight.color, x => FadeRight.color = x, 1f, 0.25f).SetEase(Ease.OutCubic).SetId(FadeRight.gameObject.GetInstanceID());
			}
		} else {
			if (fadeRight) {
				fadeRight = false;
				DOTween.Kill(FadeRight.gameObject.GetInstanceID());
				DOTween.ToAlpha(() => FadeRight.color, x => FadeRight.color = x, 0f, 0.25f).SetEase(Ease.OutCubic).SetId(FadeRight.gameObject.GetInstanceID());
			}
		}

		if (grabbedItem != null) {
			Vector2 touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			float grabDistance = Vector2.Distance(touchPoint, startGrabPosition);

			// Angle from straight up, from 0 to 180. A tray drag starts only between 0 and 70
			// degrees; for example, a drag straight to the right gives 90, which cancels the
			// preview and leaves the gesture to the scroller.
			float grabAngle = Vector2.Angle(touchPoint - startGrabPosition, Vector2.up);

			// Check distance for start grab
			if (!startGrab) {
				// A popup item can be pulled out in any direction. RemoveFromSlot clears its JSON
				// entry at once, so dropping it off every slot leaves the input empty.
				if (isPopupGrab) {
					if (grabDistance >= grabThreshold) {
						CuriousSound.instance.PlaySound("grab");

						startGrab = true;
						canPreview = false;

						RemoveFromSlot();

						ButtonUp(grabbedItem.gameObject);

						ScaleGrabUp();
					}
				} else {
					if (grabDistance >= grabThreshold) {
						if (grabAngle >= 0f && grabAngle <= 70f && canPreview) {
							EmotionInfo info = grabbedItem.GetComponent<EmotionInfo>();

							AnalyticsManager.TagEvent("Programming - Item Grabbed", new Dictionary<string, string>{
								{"Category", info.DogType},
								{"Node", info.EmotionType},
							});

							CuriousSound.instance.PlaySound("grab");

							startGrab = true;
							canPreview = false;

							ButtonUp(grabbedItem.gameObject);

							// The placeholder holds the gap in the tray. Releasing the scroll
							// background stops the tray from scrolling along with the drag.
							CreateEmptyTraySlot(grabbedItem);

							TrayScroller.backgroundUIItem.Release();

							ScaleGrabUp();
						} else {
							canPreview = false;
							ButtonUp(grabbedItem.gameObject);
						}
					}
				}
			}

			if (startGrab) {
				DragParticles(grabbedItem);

				// The pointer minus the grab offset, pushed to z -20 so the dragged item draws
				// over the popup.
				Vector3 pos = touchPoint - grabOffset;
				pos.z = -20;

				// The location hover test is skipped while the previous frame found a slot, so
				// hovering a slot never opens another popup.
				if (snapSlot == null) {
					nearLocation = null;

					// Check locations
					foreach (tk2dUIItem loc in Locations) {
						if (!loc.gameObject.activeSelf) {
							continue;
						}

						if (!loc.enabled) {
							continue;
						}

						float grabPointDistance = Vector2.Distance(loc.transform.position, touchPoint);

						// The first enabled, active location within 150 units wins, in Locations
						// order; locked locations are skipped.
						if (grabPointDistance <= 150) {
							nearLocation = loc;
							break;
						}
					}

					if (nearLocation != oldNearLocation) {
						oldNearLocation = nearLocation;
						openTimer = 0.5f;
					}

					if (nearLocation != null) {
						// The timer counts down only for a location whose popup is not already
						// open. Once it opens, currentLocation matches and the countdown stops.
						if (nearLocation.name != currentLocation) {
							openTimer -= Time.deltaTime;

							if (openTimer <= 0f) {
								OpenPopup(nearLocation.transform);
							}
						}
					}
				}

				// Recomputed every frame. Slots are ignored while the popup is still scaling in or
				// out.
				snapSlot = null;

				// Check popup
				if (currentPopup != null && !DOTween.IsTweening(currentPopup.transform)) {
					EmotionDropZone[] slots = currentPopup.GetComponentsInChildren<EmotionDropZone>();

					foreach (EmotionDropZone slot in slots) {
						float grabPointDistance = Vector2.Distance(slot.transform.position, touchPoint);

						// Every slot is tested and the last one in range wins; the target position
						// snaps to that slot.
						if (grabPointDistance <= 150) {
							snapSlot = slot.transform;
							pos = slot.transform.position;
							pos.z = -20;
						}
					}
				}

				if (snapSlot != null) {
					// Trashing
					if (isPopupGrab) {
						HideTrash();
					}
				} else {
					if (isPopupGrab) {
						ShowTrash();
					}
				}

				// When the target slot changes, the old slot's occupant drops back to y 0 and
				// hides its trash overlay. The new occupant rises to y 275 and shows its overlay
				// to signal that it will be replaced. Occupants are expected to have a "Trash"
				// child.
				if (oldSnapSlot != snapSlot) {
					if (oldSnapSlot != null && oldSnapSlot.childCount > 0) {
						DOTween.Kill(oldSnapSlot.GetChild(0));
						oldSnapSlot.GetChild(0).DOLocalMoveY(0f, 0.25f).SetEase(Ease.OutCubic);

						tk2dSprite trashOverlay = oldSnapSlot.GetChild(0).Find("Trash").GetComponent<tk2dSprite>();
						DOTween.Kill(trashOverlay.gameObject.GetInstanceID());
						DOTween.ToAlpha(() => trashOverlay.color, x => trashOverlay.color = x, 0f, 0.25f).SetEase(Ease.OutCubic).SetId(trashOverlay.gameObject.GetInstanceID());
					}

					oldSnapSlot = snapSlot;

					if (snapSlot != null && snapSlot.childCount > 0) {
						DOTween.Kill(snapSlot.GetChild(0));
						snapSlot.GetChild(0).DOLocalMoveY(275f, 0.25f).SetEase(Ease.OutCubic);

						// oldSnapSlot was just set to snapSlot, so this is the new slot's
						// occupant.
						tk2dSprite trashOverlay = oldSnapSlot.GetChild(0).Find("Trash").GetComponent<tk2dSprite>();
						DOTween.Kill(trashOverlay.gameObject.GetInstanceID());
						DOTween.ToAlpha(() => trashOverlay.color, x => trashOverlay.color = x, 1f, 0.25f).SetEase(Ease.OutCubic).SetId(trashOverlay.gameObject.GetInstanceID());
					}
				}

				grabbedItem.position = Vector3.Lerp(grabbedItem.position, pos, Time.deltaTime * dragSpeed);
			}
		}
	}

	/// <summary>
	/// Builds the pool once, under a new "Drag Particles" object, with every particle inactive
	/// until DragParticles uses it.
	/// </summary>
	private void CreateDragParticlePool() {
		currentDragParticle = 0;

		GameObject containerObj = new GameObject("Drag Particles");
		dragParticlePool = new GameObject[50];

		for (int i = 0; i < dragParticlePool.Length; i++) {
			GameObject obj = Instantiate(ParticlePrefab) as GameObject;
			obj.transform.SetParent(containerObj.transform);

			obj.SetActive(false);
			dragParticlePool[i] = obj;
		}
	}

	/// <summary>
	/// Spawns one particle per frame during a drag, reusing the pool round-robin. Each fade lasts 1
	/// second, so at 60 fps the oldest particles are taken back before they finish; both of their
	/// tweens are killed first.
	/// </summary>
	private void DragParticles(Transform item) {
		GameObject obj = dragParticlePool[currentDragParticle];
		currentDragParticle++;
		if (currentDragParticle >= dragParticlePool.Length) {
			currentDragParticle = 0;
		}

		obj.SetActive(true);
		obj.name = "Particle";
		obj.SetLayerRecursive(item.gameObject.layer);

		DOTween.Kill(obj.transform);
		DOTween.Kill(obj.GetInstanceID());

		// Integer Range excludes the upper bound: offsets run from -75 to 74 and sprite names from
		// "particle1" to "particle4".
		Vector3 offset = new Vector3(UnityEngine.Random.Range(-75, 75), UnityEngine.Random.Range(-75, 75), 0);

		Vector3 pos = item.position;
		pos.z += 0.1f;
		obj.transform.position = pos + offset;
		obj.transform.localScale = Vector3.one * UnityEngine.Random.Range(0.3f, 1f);

		tk2dSprite sprite = obj.GetComponent<tk2dSprite>();
		sprite.SetSprite("particle" + UnityEngine.Random.Range(1, 5));
		sprite.color = new Color(1, 1, 1, 0.5f);

		obj.transform.DORotate(new Vector3(0f, 0f, (float)UnityEngine.Random.Range(-360, 360)), 1f).SetEase(Ease.OutCubic);
		// The fade is tagged with the object's id so the Kill above can stop it on reuse; when it
		// completes, the particle goes back to inactive.
		DOTween.ToAlpha(() => sprite.color, x => sprite.color = x, 0f, 1f).SetEase(Ease.OutCubic).OnComplete(() => { DisableDragParticle(obj); }).SetId(obj.GetInstanceID());
	}

	private void DisableDragParticle(GameObject obj) {
		obj.SetActive(false);
	}

	/// <summary>
	/// Resets the toy's interactions, drops any open popup, reloads the JSON for the current save
	/// and profile, and refreshes the dots without saving.
	/// </summary>
	public void ChangeProfile(bool firstLoad = false) {
		MakerAPI.instance.toyInput.ResetInteractions();

		ClosePopup();

		LoadProfile();

		UpdateProfile(false, firstLoad);
	}

	/// <summary>
	/// Reads persistentDataPath/localuser/&lt;save id&gt;/emotion/&lt;profile&gt;.json and creates
	/// the folder if it is missing. If the file does not exist, the template from Resources is
	/// used; it is first written to disk on the next edit.
	/// </summary>
	private void LoadProfile() {
		string loadedSaveID = ToyManager.instance.LoadedSaveID;

		string profileDir = Application.persistentDataPath + "/localuser/" + loadedSaveID + "/emotion";
		if (!System.IO.Directory.Exists(profileDir)) {
			System.IO.Directory.CreateDirectory(profileDir);
		}

		string loadedProfile = ToyManager.instance.LoadedProfile;
		if (System.IO.File.Exists(profileDir + "/" + loadedProfile + ".json")) {
			EmotionProfileJSON = JSONNode.LoadFromFile(profileDir + "/" + loadedProfile + ".json");
		} else {
			TextAsset master = Resources.Load<TextAsset>("Templates/Emotion/emotion-profile");
			EmotionProfileJSON = JSON.Parse(master.text);
		}
	}

	/// <summary>
	/// Writes to the same path LoadProfile reads and sends the profile to the toy through
	/// ToyManager.
	/// </summary>
	private void SaveProfile() {
		string loadedSaveID = ToyManager.instance.LoadedSaveID;

		string profileDir = Application.persistentDataPath + "/localuser/" + loadedSaveID + "/emotion";
		if (!System.IO.Directory.Exists(profileDir)) {
			System.IO.Directory.CreateDirectory(profileDir);
		}

		string loadedProfile = ToyManager.instance.LoadedProfile;
		EmotionProfileJSON.SaveToFile(profileDir + "/" + loadedProfile + ".json");
		ToyManager.instance.SaveToyPersonality(EmotionProfileJSON, loadedProfile, 5f);
	}

	private void ChangeSprite(tk2dSprite sprite, string value) {
		sprite.SetSprite(value);
	}

	/// <summary>
	/// Counts the programmed locations, sets each location's dot, then awards badges and applies
	/// the personality. After an edit (save) or on first load, sprites change at once. On a profile
	/// change, locations shrink and regrow in a stagger with a shimmer sweep.
	/// </summary>
	private void UpdateProfile(bool save = true, bool firstLoad = false) {
		if (save) {
			SaveProfile();
		}

		int count = 0;
		bool allAdvanced = true;

		bool animate = false;
		int locationOffset = 0;

		foreach (tk2dUIItem loc in Locations) {
			if (!loc.gameObject.activeSelf) {
				continue;
			}

			tk2dSprite sprite = loc.GetComponent<tk2dSprite>();
			tk2dSprite circle = loc.transform.Find("Circle").GetComponent<tk2dSprite>();

			bool emotion = false;
			bool advanced = false;

			// The !emotion guard counts a location at most once; a location with two filled inputs
			// adds 1 to count.
			foreach (JSONNode key in EmotionProfileJSON[loc.name].Childs) {
				if (!string.IsNullOrEmpty(key["emotion"].Value) && !emotion) {
					emotion = true;
					count++;
				}

				if (key["dog"].Value.Contains("Gestures") || key["emotion"].Value.Contains("gesture")) {
					advanced = true;

					// Awarded on any gesture input, and called again for each one found.
					BadgeManager.instance.EarnBadge(new BadgeData("programming", "pro-programmer"));
				}
			}

			// allAdvanced ends true only if every active location has at least one gesture input, which
			// earns expert-programmer. An empty Locations list would also leave it true.
			if (!advanced) {
				allAdvanced = false;
			}

			if (save || firstLoad) {
				if (emotion) {
					// Only a location that is still "dot" gets filled. Its circle starts at alpha
					// 0 and scale 2, then fades in while shrinking to 0 over 0.75 s. Locations
					// that are already filled are left alone.
					if (sprite.GetCurrentSpriteDef().name == "dot") {
						sprite.SetSprite("dot-fill");

						DOTween.Kill(circle.gameObject.GetInstanceID());
						circle.color = new Color(1, 1, 1, 0);
						DOTween.ToAlpha(() => circle.color, x => circle.color = x, 1f, 0.25f).SetEase(Ease.OutCubic).SetId(circle.gameObject.GetInstanceID());

						DOTween.Kill(circle.transform);
						circle.transform.localScale = Vector3.one * 2f;
						circle.transform.DOScale(Vector3.zero, 0.75f).SetEase(Ease.OutCubic);
					}
				} else {
					sprite.SetSprite("dot");

					DOTween.Kill(circle.gameObject.GetInstanceID());
					circle.color = new Color(1, 1, 1, 0);

					DOTween.Kill(circle.transform);
					circle.transform.localScale = Vector3.zero;
				}
			} else {
				// Each location shrinks after offset * 0.05 s, swaps its sprite when the shrink
				// completes, and regrows after baseDelay + offset * 0.05 s. With 5 locations
				// baseDelay is 0.25, so the third one (offset 2) shrinks from 0.1 s to 0.35 s and
				// regrows from 0.35 s.
				animate = true;

				float baseDelay = Locations.Length * 0.05f;

				// Defaults to the current sprite, so a location that is already filled keeps
				// "dot-fill".
				string spriteName = sprite.GetCurrentSpriteDef().name;
				if (emotion) {
					if (sprite.GetCurrentSpriteDef().name == "dot") {
						spriteName = "dot-fill";

						DOTween.Kill(circle.gameObject.GetInstanceID());
						circle.color = new Color(1, 1, 1, 0);
						DOTween.ToAlpha(() => circle.color, x => circle.color = x, 1f, 0.25f).SetEase(Ease.OutCubic).SetId(circle.gameObject.GetInstanceID()).SetDelay(baseDelay + locationOffset * 0.05f);

						DOTween.Kill(circle.transform);
						circle.transform.localScale = Vector3.one * 2f;
						circle.transform.DOScale(Vector3.zero, 0.75f).SetEase(Ease.OutCubic).SetDelay(baseDelay + locationOffset * 0.05f);
					}
				} else {
					spriteName = "dot";

					DOTween.Kill(circle.gameObject.GetInstanceID());
					circle.color = new Color(1, 1, 1, 0);

					DOTween.Kill(circle.transform);
					circle.transform.localScale = Vector3.zero;
				}

				DOTween.Kill(loc.transform);
				loc.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack).SetDelay(locationOffset * 0.05f).OnComplete(() => { ChangeSprite(sprite, spriteName); });
				loc.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(baseDelay + locationOffset * 0.05f);
			}

			// Counts only active locations, so hidden ones leave no gap in the stagger; baseDelay
			// is still based on the full array length.
			locationOffset++;
		}

		if (animate) {
			DOTween.Kill(Shimmer);
			Shimmer.SetPosX(-1500);
			Shimmer.DOMoveX(1500f, 1f).SetEase(Ease.OutSine);
		}

		// Fixed challenge checks against specific location and input keys, compared
		// case-insensitively.
		if (EmotionProfileJSON["Motion"]["Lifted"]["emotion"].Value.ToLower().Contains("excited")) {
			BadgeManager.instance.EarnBadge(new BadgeData("programming", "programming-challenge-1"));
		}

		if (EmotionProfileJSON["Head"]["Pet"]["emotion"].Value.ToLower().Contains("gesture") && EmotionProfileJSON["Back"]["Pet"]["emotion"].Value.ToLower().Contains("gesture")) {
			JSONNode headCode = CodeManager.GetCode(EmotionProfileJSON["Head"]["Pet"]["emotion"].Value);
			JSONNode backCode = CodeManager.GetCode(EmotionProfileJSON["Back"]["Pet"]["emotion"].Value);

			bool oppositeSpins = false;

			// Either order of the two 360 rotations counts; the quotes keep "Clockwise360" from
			// matching inside "CounterClockwise360".
			if (headCode.ToString().Contains("CounterClockwise360") && backCode.ToString().Contains("\"Clockwise360\"")) {
				oppositeSpins = true;
			}

			if (headCode.ToString().Contains("\"Clockwise360\"") && backCode.ToString().Contains("CounterClockwise360")) {
				oppositeSpins = true;
			}

			if (oppositeSpins) {
				BadgeManager.instance.EarnBadge(new BadgeData("programming", "programming-challenge-2"));
			}
		}

		if (EmotionProfileJSON["Motion"]["On Side"]["emotion"].Value.ToLower().Contains("sleepy")) {
			BadgeManager.instance.EarnBadge(new BadgeData("programming", "programming-challenge-3"));
		}

		if (EmotionProfileJSON["Sound"]["Sound"]["dog"].Value.ToLower().Contains("big")) {
			BadgeManager.instance.EarnBadge(new BadgeData("programming", "programming-challenge-4"));
		}

		// Needs at least three locations with an emotion set.
		if (count >= 3) {
			BadgeManager.instance.EarnBadge(new BadgeData("programming", "novice-programmer"));
		}

		if (allAdvanced) {
			BadgeManager.instance.EarnBadge(new BadgeData("programming", "expert-programmer"));
		}

		// The personality is pushed only when something is programmed. LoadedProfile must name a
		// MakerPersonality member, or Enum.Parse throws.
		if (count > 0) {
			Debug.Log("Dog Personality Changed: " + ToyManager.instance.LoadedProfile);

			MakerPersonality type = (MakerPersonality)Enum.Parse(typeof(MakerPersonality), ToyManager.instance.LoadedProfile);
			MakerAPI.instance.SetPersonality(type);
		}
	}

	private void HandleLocationClick(tk2dUIItem clickedItem) {
		// Clicking the open location closes its popup; clicking any other location switches to
		// that one.
		if (currentLocation == clickedItem.name) {
			ClosePopup();
		} else {
			OpenPopup(clickedItem.transform);
		}
	}

	private void HandleBackgroundClick(tk2dUIItem clickedItem) {
		ClosePopup();
	}

	/// <summary>
	/// Plays the Signal effect on the first location with that name.
	/// </summary>
	public void TriggerInteractionSignal(string location) {
		foreach (tk2dUIItem loc in Locations) {
			if (loc.name == location) {
				EmotionLocationSignal p = loc.transform.Find("Signal").GetComponent<EmotionLocationSignal>();
				p.Signal();

				break;
			}
		}
	}

	/// <summary>
	/// Opens a location's popup from an interaction, but never for Sound, never over an open popup,
	/// and never for a disabled (locked) location.
	/// </summary>
	public void OpenPopupInteraction(string location) {
		if (location.Contains("Sound")) {
			return;
		}

		if (!string.IsNullOrEmpty(currentLocation)) {
			return;
		}

		foreach (tk2dUIItem loc in Locations) {
			if (loc.name == location && loc.enabled) {
				OpenPopup(loc.transform);

				break;
			}
		}
	}

	/// <summary>
	/// With an empty name every location pulses; otherwise only the named one does.
	/// </summary>
	private void SetPulses(string location) {
		foreach (tk2dUIItem loc in Locations) {
			EmotionLocationPulse p = loc.transform.Find("Pulse").GetComponent<EmotionLocationPulse>();
			if (string.IsNullOrEmpty(location)) {
				p.PulseOn();
			} else {
				if (loc.name == location) {
					p.PulseOn();

					continue;
				}

				p.PulseOff();
			}
		}
	}

	/// <summary>
	/// Replaces any open popup with one for this location. Positions the bubble and its pointer
	/// (Flipper) with per-location offsets; locations not named in the switch use the defaults.
	/// Adds one row per input, and a button for each filled input.
	/// </summary>
	private void OpenPopup(Transform location) {
		ClosePopup();

		currentLocation = location.name;
		SetPulses(currentLocation);

		CuriousSound.instance.PlaySound("open", 1f, 1f);

		float offsetX = 25f;
		float offsetY = 0f;
		float popupX = 15f;
		float popupY = -155f;
		float flipScale = 1f;
		float flipAngle = 0f;
		Color flipColor = Color.white;

		switch (currentLocation) {
		case "Motion":
			offsetX = 0f;
			offsetY = -25f;
			popupX = -900f;
			popupY = -232f;
			flipScale = 1f;
			flipAngle = -90f;
			break;
		case "Head":
			offsetX = 0f;
			offsetY = -25f;
			popupX = -300f;
			popupY = -232f;
			flipScale = -1f;
			flipAngle = 90f;
			break;
		case "Back":
			offsetX = 0f;
			offsetY = -25f;
			popupX = -200f;
			popupY = -232f;
			flipScale = -1f;
			flipAngle = 90f;
			break;
		case "Tail":
			offsetX = -25f;
			offsetY = 0f;
			popupX = -600f;
			flipScale = -1f;
			break;
		case "Sound":
			offsetX = -25f;
			offsetY = 0f;
			popupX = -375f;
			flipScale = -1f;
			break;
		}

		currentPopup = Instantiate(PopupPrefab) as GameObject;
		currentPopup.name = "Popup";
		currentPopup.transform.SetParent(transform);
		currentPopup.transform.position = new Vector3(location.position.x + offsetX, location.position.y + offsetY, -1f);
		currentPopup.transform.localScale = Vector3.zero;

		DOTween.Kill(currentPopup.transform);
		currentPopup.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);

		Transform bubble = currentPopup.transform.Find("Bubble");
		Transform flipper = currentPopup.transform.Find("Flipper");
		tk2dSprite flipperSprite = flipper.GetComponent<tk2dSprite>();

		bubble.localPosition = new Vector3(popupX, popupY, 0);
		flipper.localRotation = Quaternion.Euler(0f, 0f, flipAngle);
		flipper.localScale = new Vector3(flipScale, 1f, 1f);
		flipperSprite.color = flipColor;

		// A location with no inputs gets an empty bubble and no tutorial.
		int count = EmotionProfileJSON[currentLocation].Count;
		if (count <= 0) {
			return;
		}

		float slotOffsetX = 225;

		tk2dSlicedSprite popupBody = currentPopup.transform.Find("Bubble").GetComponent<tk2dSlicedSprite>();
		tk2dSlicedSprite popupBodyShadow = currentPopup.transform.Find("Bubble/Shadow").GetComponent<tk2dSlicedSprite>();

		// Width grows by 225 per extra input; for example, 4 inputs give 360 + 675 = 1035.
		popupBody.dimensions = new Vector2(360 + (slotOffsetX * (count - 1)), 432);
		popupBodyShadow.dimensions = popupBody.dimensions;

		int rowID = 0;

		// Each row is named after the input's "text", which must also be its key under the
		// location. The release handlers read the slot's parent name to find which entry to write.
		List<JSONNode> rows = new List<JSONNode>(EmotionProfileJSON[currentLocation].Childs);

		foreach (JSONNode row in rows) {
			GameObject newSlotRow = Instantiate(PopupSlotPrefab) as GameObject;
			newSlotRow.name = row["text"].Value;
			newSlotRow.transform.SetParent(currentPopup.transform.Find("Bubble/Slots"));
			newSlotRow.transform.localPosition = new Vector3(slotOffsetX * rowID, 0f, 0);
			newSlotRow.transform.localScale = Vector3.one;

			Text inputText = newSlotRow.transform.Find("Text").GetComponent<Text>();
			inputText.text = row["text"].Value;

			// Filled inputs get a button wired to the popup handlers, so dragging it out moves or
			// trashes the value instead of copying it.
			if (!string.IsNullOrEmpty(EmotionProfileJSON[currentLocation][row["text"].Value]["emotion"].Value)) {
				GameObject newObj = Instantiate(TrayButtonPrefab) as GameObject;
				newObj.name = "TrayButton";
				newObj.transform.SetParent(newSlotRow.transform.Find("Slot"));
				newObj.transform.localPosition = new Vector3(0f, 0f, -0.1f);
				newObj.transform.localScale = Vector3.one;

				EmotionInfo info = newObj.GetComponent<EmotionInfo>();
				info.DogType = EmotionProfileJSON[currentLocation][row["text"].Value]["dog"].Value;
				info.EmotionType = EmotionProfileJSON[currentLocation][row["text"].Value]["emotion"].Value;

				bool gesture = info.EmotionType.Contains("gesture");

				tk2dSprite btn = newObj.GetComponent<tk2dSprite>();
				if (gesture) {
					btn.SetSprite("emotion-gestures");
				} else {
					btn.SetSprite("emotion");
				}

				tk2dSprite btnTrash = newObj.transform.Find("Trash").GetComponent<tk2dSprite>();
				if (gesture) {
					btnTrash.SetSprite("emotion-trash-gestures");
				} else {
					btnTrash.SetSprite("emotion-trash");
				}

				tk2dSprite border = newObj.transform.Find("Border").GetComponent<tk2dSprite>();
				if (gesture) {
					border.GetComponent<Renderer>().enabled = false;
				} else {
					border.SetSprite("border-" + info.DogType.ToLower());
				}

				tk2dSprite icon = newObj.transform.Find("Icon").GetComponent<tk2dSprite>();
				icon.SetSprite(info.EmotionType);

				// A gesture with no stored code shows its icon as faint black at alpha 0.2.
				if (gesture) {
					if (CodeManager.HasCode(info.EmotionType)) {
						icon.color = new Color(1, 1, 1, 1);
					} else {
						icon.color = new Color(0, 0, 0, 0.2f);
					}
				}

				tk2dUIItem btnItem = newObj.GetComponent<tk2dUIItem>();
				btnItem.OnDownUIItem += HandlePopupButtonDown;
				btnItem.OnReleaseUIItem += HandlePopupButtonUp;
			}

			rowID++;
		}

		// Once the section is complete, the hand appears only at step "tut-programmingsecond-2".
		// Before that, every popup that opens shows "tut-programming-2", with the hand dragging
		// from the first tray button to the popup's slot.
		if (SaveManager.CheckSectionComplete("programming")) {
			if (TutorialManager.instance.GetCurrentTutorial() == "tut-programmingsecond-2") {
				// The popup is the one made above, not one still closing; the hand target assumes an input
				// named "Tap 1-4".
				GameObject popupObj = currentPopup;
				GameObject handObj = GameObject.Find("Nose");
				GameObject helperObj = TutorialManager.instance.CreateHelper(TrayButtonContainer.GetChild(0));

				TutorialData data = new TutorialData("tut-programmingsecond-3");
				data.showBox = false;
				data.showTargets = new GameObject[] {
					gameObject,
					TrayScroller.gameObject,
					handObj
				};

				data.clickTarget = new tk2dUIItem[] {
					TrayButtonContainer.GetChild(0).GetComponent<tk2dUIItem>()
				};

				data.showHand = true;
				data.handStart = helperObj.transform;
				data.handEnd = popupObj.transform.Find("Bubble/Slots/Tap 1-4/Slot");
				data.handDrag = true;

				data.helpers = new GameObject[] {
					helperObj
				};

				TutorialManager.instance.ShowTutorial(data);
			}
		} else {
			GameObject popupObj = currentPopup;
			GameObject handObj = GameObject.Find("Nose");
			GameObject helperObj = TutorialManager.instance.CreateHelper(TrayButtonContainer.GetChild(0));

			TutorialData data = new TutorialData("tut-programming-2");
			data.showBox = false;
			data.showTargets = new GameObject[] {
				gameObject,
				TrayScroller.gameObject,
				handObj
			};

			data.clickTarget = new tk2dUIItem[] {
				TrayButtonContainer.GetChild(0).GetComponent<tk2dUIItem>()
			};

			data.showHand = true;
			data.handStart = helperObj.transform;
			data.handEnd = popupObj.transform.Find("Bubble/Slots/Tap 1-4/Slot");
			data.handDrag = true;

			data.helpers = new GameObject[] {
				helperObj
			};

			TutorialManager.instance.ShowTutorial(data);
		}
	}

	/// <summary>
	/// Clears currentLocation first, so every location pulses again. The old popup moves back to z
	/// 3, shrinks and is destroyed. currentPopup is nulled at once, so Update stops snapping to it
	/// while it shrinks.
	/// </summary>
	private void ClosePopup() {
		currentLocation = string.Empty;
		SetPulses(currentLocation);

		if (currentPopup != null) {
			GameObject obj = currentPopup;

			DOTween.Kill(currentPopup.transform);
			currentPopup.transform.SetPosZ(3);
			currentPopup.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCubic).OnComplete(() => { DestroyObject(obj); });
		}

		currentPopup = null;
	}

	/// <summary>
	/// Ignores the tab that is already selected; otherwise slides the selector, dims the other tabs
	/// and repopulates the tray. Also advances the tutorial from step 1 to step 2.
	/// </summary>
	private void HandleTabClick(tk2dUIItem clickedItem) {
		if (selectedTab == clickedItem.name) {
			return;
		}

		selectedTab = clickedItem.name;

		AnalyticsManager.TagEvent("Programming - Tab Clicked", new Dictionary<string, string>{
			{"Tab", selectedTab}
		});

		CuriousSound.instance.PlaySound("tab");

		Selector.DOLocalMoveX(clickedItem.transform.localPosition.x, 0.25f).SetEase(Ease.OutCubic);
		UpdateTabs();

		StopCoroutine("UpdateButtons");
		StartCoroutine("UpdateButtons");

		if (TutorialManager.instance.GetCurrentTutorial() == "tut-programmingsecond-1") {
			GameObject handObj = GameObject.Find("Nose");

			TutorialData data = new TutorialData("tut-programmingsecond-2");
			data.showBox = false;

			data.showTargets = new GameObject[] {
				handObj
			};

			data.clickTarget = new tk2dUIItem[] {
				handObj.GetComponent<tk2dUIItem>()
			};

			data.showHand = true;
			data.handStart = handObj.transform;

			TutorialManager.instance.ShowTutorial(data);
		}
	}

	/// <summary>
	/// The selected tab's icon fades to full alpha and the others to half.
	/// </summary>
	private void UpdateTabs() {
		foreach (tk2dUIItem tab in Tabs) {
			tk2dSprite icon = tab.transform.Find("Icon").GetComponent<tk2dSprite>();

			if (tab.name == selectedTab) {
				DOTween.Kill(icon.gameObject.GetInstanceID());
				DOTween.ToAlpha(() => icon.color, x => icon.color = x, 1f, 0.25f).SetEase(Ease.OutCubic).SetId(icon.gameObject.GetInstanceID());
			} else {
				DOTween.Kill(icon.gameObject.GetInstanceID());
				DOTween.ToAlpha(() => icon.color, x => icon.color = x, 0.5f, 0.25f).SetEase(Ease.OutCubic).SetId(icon.gameObject.GetInstanceID());
			}
		}
	}

	/// <summary>
	/// Places one button per frame at x 150 + 225 * i, y 120, each scaling in while sliding from
	/// 200 units to the right. Content length is 75 + 225 * n; for example, 10 lines give 2325. If
	/// the manifest is missing, the old buttons are still cleared but no new ones are added.
	/// </summary>
	IEnumerator UpdateButtons() {
		Resources.UnloadUnusedAssets();

		CleanOldButtons();

		// Row 1
		float posX = 150;
		float posY = 120;

		// Row 2 and Beyond
		float offsetX = 225;

		int rowID = 0;

		// selectedTab must contain '-'; otherwise index 1 is out of range.
		string dogType = selectedTab.Split('-')[1];

		TextAsset manifest = Resources.Load<TextAsset>("Icons/Emotions/" + dogType + "/manifest");
		if (manifest != null) {
			// Each line is an emotion name, which is also used as its icon sprite name.
			string[] lines = manifest.text.Trim().Split('\n');

			TrayScroller.Value = 0f;
			TrayScroller.ContentLength = posX / 2 + (offsetX * lines.Length);
			TrayScroller.VisibleAreaLength = Anchor.localPosition.x * 2;

			foreach (string line in lines) {
				GameObject newObj = Instantiate(TrayButtonPrefab) as GameObject;
				newObj.name = "TrayButton";
				newObj.transform.SetParent(TrayButtonContainer);
				newObj.transform.localPosition = new Vector3(posX + (offsetX * rowID), posY, -0.1f);
				newObj.transform.localScale = Vector3.zero;

				newObj.SetLayerRecursive(TrayButtonContainer.gameObject.layer);

				newObj.transform.DOScale(Vector3.one, 0.25f).SetDelay(0.25f).SetEase(Ease.OutBack);
				// From(true) makes the move relative, so each button starts 200 units to the right
				// of its slot.
				newObj.transform.DOLocalMoveX(200, 0.25f).From(true).SetDelay(0.25f).SetEase(Ease.OutCubic);

				EmotionInfo info = newObj.GetComponent<EmotionInfo>();
				info.DogType = dogType;
				info.EmotionType = line;

				bool gesture = info.EmotionType.Contains("gesture");

				tk2dSprite btn = newObj.GetComponent<tk2dSprite>();

				if (gesture) {
					btn.SetSprite("emotion-gestures");
				} else {
					btn.SetSprite("emotion");
				}

				tk2dSprite btnTrash = newObj.transform.Find("Trash").GetComponent<tk2dSprite>();

				if (gesture) {
					btnTrash.SetSprite("emotion-trash-gestures");
				} else {
					btnTrash.SetSprite("emotion-trash");
				}

				tk2dSprite border = newObj.transform.Find("Border").GetComponent<tk2dSprite>();

				if (gesture) {
					border.GetComponent<Renderer>().enabled = false;
				} else {
					border.SetSprite("border-" + info.DogType.ToLower());
				}

				tk2dSprite icon = newObj.transform.Find("Icon").GetComponent<tk2dSprite>();
				icon.SetSprite(info.EmotionType);

				if (gesture) {
					if (CodeManager.HasCode(info.EmotionType)) {
						icon.color = new Color(1, 1, 1, 1);
					} else {
						icon.color = new Color(0, 0, 0, 0.2f);
					}
				}

				tk2dUIItem btnItem = newObj.GetComponent<tk2dUIItem>();
				btnItem.OnDownUIItem += HandleTrayButtonDown;
				btnItem.OnReleaseUIItem += HandleTrayButtonUp;

				// Routes the button's touches to the scroll area's background item, so a
				// horizontal drag on a button still scrolls the tray.
				btnItem.ManuallySetParent(TrayScroller.backgroundUIItem);

				rowID++;

				yield return null;
			}

			CuriousSound.instance.PlaySound("populate");

			Resources.UnloadUnusedAssets();
		}
	}

	/// <summary>
	/// Includes inactive buttons. Each one is unhooked and moved out of the container, so the new
	/// pass never finds it, then shrinks and is destroyed.
	/// </summary>
	private void CleanOldButtons() {
		tk2dUIItem[] kids = TrayButtonContainer.GetComponentsInChildren<tk2dUIItem>(true);

		foreach (tk2dUIItem kid in kids) {
			kid.OnDownUIItem -= HandleTrayButtonDown;
			kid.OnReleaseUIItem -= HandleTrayButtonUp;

			GameObject obj = kid.gameObject;
			obj.transform.SetParent(TrayScroller.transform);

			kid.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCubic).OnComplete(() => { DestroyObject(obj); });
		}
	}

	/// <summary>
	/// Unloads assets after each destroy, so sprites of removed buttons can be freed.
	/// </summary>
	private void DestroyObject(GameObject obj) {
		Destroy(obj);
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Spawns a copy of the sprite tinted pink, 2 units lower in z than the original, which grows
	/// to 1.5 and fades out over animTime before destroying itself.
	/// </summary>
	private void PlayEffect(tk2dSprite mimic, float animTime = 0.25f) {
		GameObject effect = new GameObject("Effect");

		effect.transform.position = new Vector3(mimic.transform.position.x, mimic.transform.position.y, mimic.transform.position.z - 2);
		effect.transform.localScale = mimic.transform.localScale;

		effect.transform.DOScale(Vector3.one * 1.5f, animTime).SetEase(Ease.OutCubic).OnComplete(() => { DestroyEffect(effect); });

		tk2dSprite effectSpr = effect.AddComponent<tk2dSprite>();
		effectSpr.SetSprite(mimic.Collection, mimic.spriteId);
		effectSpr.color = CuriousUtilities.GetRGBColor(241, 109, 150);

		DOTween.ToAlpha(() => effectSpr.color, x => effectSpr.color = x, 0f, animTime).SetEase(Ease.OutCubic);
	}

	private void DestroyEffect(GameObject obj) {
		Destroy(obj);
	}

	/// <summary>
	/// Gestures are previewed through CodeManager. Other items become an enum name
	/// "&lt;emotion&gt;_&lt;dog lowercased&gt;"; for example, "happy" with "Small" gives
	/// "happy_small". Enum.Parse throws if no such member exists.
	/// </summary>
	private void TapPreview(Transform clickedItem) {
		EmotionInfo info = clickedItem.GetComponent<EmotionInfo>();

		AnalyticsManager.TagEvent("Programming - Item Previewed", new Dictionary<string, string>{
			{"Category", info.DogType},
			{"Node", info.EmotionType}
		});

		CuriousSound.instance.PlaySound("grab", 1f, 1f);
		PlayEffect(clickedItem.GetComponent<tk2dSprite>(), 0.25f);

		print("Tap Preview...");

		if (info.DogType.Contains("Gestures") || info.EmotionType.Contains("gesture")) {
			CodeManager.PreviewCode(info.EmotionType);
		} else {
			MakerResponseBucket bucket = (MakerResponseBucket)Enum.Parse(typeof(MakerResponseBucket), info.EmotionType + "_" + info.DogType.ToLower());
			MakerAPI.instance.PlayResponseBucket(bucket);
		}
	}

	private void HandleTrayButtonDown(tk2dUIItem clickedItem) {
		// Presses on a button that is still tweening (spawning or sliding back) are ignored, so a
		// half-placed button cannot be grabbed.
		if (DOTween.IsTweening(clickedItem.transform)) {
			return;
		}

		ButtonDown(clickedItem.gameObject);

		grabbedItem = clickedItem.transform;
		startGrabPosition = Camera.main.ScreenToWorldPoint(clickedItem.Touch.position);
		grabOffset = startGrabPosition - ((Vector2)grabbedItem.position);

		startGrab = false;
		canPreview = true;

		isPopupGrab = false;
	}

	/// <summary>
	/// On a tap, plays the preview. On a drop over a slot, replaces the occupant, writes and saves
	/// the entry, and moves the button into the slot; a fresh copy takes its place in the tray. On
	/// a drop elsewhere, the button slides back to its placeholder.
	/// </summary>
	private void HandleTrayButtonUp(tk2dUIItem clickedItem) {
		if (DOTween.IsTweening(clickedItem.transform)) {
			return;
		}

		ButtonUp(clickedItem.gameObject);

		if (canPreview) {
			TapPreview(clickedItem.transform);
		}

		if (grabbedItem != null) {
			if (snapSlot != null) {
				PlayEffect(clickedItem.GetComponent<tk2dSprite>(), 0.5f);

				if (snapSlot.childCount > 0) {
					GameObject _obj = snapSlot.GetChild(0).gameObject;
					snapSlot.GetChild(0).DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCubic).OnComplete(() => { DestroyObject(_obj); });
				}

				CuriousSound.instance.PlaySound("slot-click", 1f, 1f);

				string slotName = snapSlot.parent.name;

				EmotionInfo info = grabbedItem.GetComponent<EmotionInfo>();

				// Writes under the location of the popup that is open when the button is released.
				EmotionProfileJSON[currentLocation][slotName]["dog"] = info.DogType;
				EmotionProfileJSON[currentLocation][slotName]["emotion"] = info.EmotionType;

				UpdateProfile();

				AnalyticsManager.TagEvent("Programming - Input Changed", new Dictionary<string, string>{
					{"Location", currentLocation},
					{"Input", slotName}
				});

				// Detaches the button from the scroll area's input before it moves into the popup.
				grabbedItem.GetComponent<tk2dUIItem>().ManuallySetParent(null);
				grabbedItem.SetParent(snapSlot);
				grabbedItem.DOLocalMove(new Vector3(0f, 0f, -0.1f), 0.25f).SetEase(Ease.OutCubic);
				ScaleGrabDown();

				// Rewires the dropped button to the popup handlers and places a new tray copy
				// where the placeholder stood.
				DuplicateItem(grabbedItem, emptyTraySlot.transform);

				if (emptyTraySlot != null) {
					GameObject obj = emptyTraySlot;

					emptyTraySlot.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCubic).OnComplete(() => { DestroyObject(obj); });
					emptyTraySlot = null;
				}

				if (slotName == "Tap 1-4") {
					NextTutSlot();
				}
			} else {
				if (emptyTraySlot != null) {
					GameObject obj = emptyTraySlot;

					// The button returns to the placeholder's position and the placeholder is
					// destroyed when the move finishes.
					grabbedItem.DOLocalMove(emptyTraySlot.transform.localPosition, 0.25f).SetEase(Ease.OutCubic).OnComplete(() => { DestroyObject(obj); });

					ScaleGrabDown();

					emptyTraySlot = null;
				}
			}
		}

		// Ends the grab in every case; startGrab and canPreview are reset by the next down
		// handler.
		snapSlot = null;
		grabbedItem = null;
	}

	/// <summary>
	/// Advances the tutorial only from its expected step. When the toy is not connected, the ".1"
	/// steps auto-dismiss on any click instead of waiting for the toy.
	/// </summary>
	private void NextTutSlot() {
		if (ToyManager.instance.dogStatus == ToyManager.DogStatus.Connected) {
			if (SaveManager.CheckSectionComplete("programming")) {
				if (TutorialManager.instance.GetCurrentTutorial() == "tut-programmingsecond-3") {
					TutorialData data = new TutorialData("tut-programmingsecond-4");
					data.boxSize = 1500f;

					TutorialManager.instance.ShowTutorial(data);
				}
			} else {
				if (TutorialManager.instance.GetCurrentTutorial() == "tut-programming-2") {
					TutorialData data = new TutorialData("tut-programming-3");
					data.boxSize = 1500f;

					TutorialManager.instance.ShowTutorial(data);
				}
			}
		} else {
			if (SaveManager.CheckSectionComplete("programming")) {
				if (TutorialManager.instance.GetCurrentTutorial() == "tut-programmingsecond-3") {
					TutorialData data = new TutorialData("tut-programmingsecond-4.1");
					data.boxSize = 1500f;
					data.autoDismiss = true;
					data.useGeneralClicker = true;

					TutorialManager.instance.ShowTutorial(data);
				}
			} else {
				if (TutorialManager.instance.GetCurrentTutorial() == "tut-programming-2") {
					TutorialData data = new TutorialData("tut-programming-3.1");
					data.boxSize = 1500f;
					data.autoDismiss = true;
					data.useGeneralClicker = true;

					TutorialManager.instance.ShowTutorial(data);
				}
			}
		}
	}

	/// <summary>
	/// Tweens tk2dSprite.scale, not transform scale, of the button, border and icon back to 1. The
	/// ids use the component ids, so ButtonDown and ButtonUp, which key on GameObject ids, do not
	/// kill these tweens.
	/// </summary>
	private void ScaleGrabDown() {
		tk2dSprite border = grabbedItem.Find("Border").GetComponent<tk2dSprite>();
		tk2dSprite icon = grabbedItem.Find("Icon").GetComponent<tk2dSprite>();
		tk2dSprite btn = grabbedItem.GetComponent<tk2dSprite>();

		DOTween.Kill(border.GetInstanceID() + "scale");
		DOTween.To(() => border.scale, x => border.scale = x, Vector3.one, 0.25f).SetEase(Ease.InOutQuint).SetId(border.GetInstanceID() + "scale");

		DOTween.Kill(btn.GetInstanceID() + "scale");
		DOTween.To(() => btn.scale, x => btn.scale = x, Vector3.one, 0.25f).SetEase(Ease.InOutQuint).SetId(btn.GetInstanceID() + "scale");

		DOTween.Kill(icon.GetInstanceID() + "scale");
		DOTween.To(() => icon.scale, x => icon.scale = x, Vector3.one, 0.25f).SetEase(Ease.InOutQuint).SetId(icon.GetInstanceID() + "scale");
	}

	/// <summary>
	/// Enlarges the same three sprites to 1.1 while an item is being dragged.
	/// </summary>
	private void ScaleGrabUp() {
		tk2dSprite border = grabbedItem.Find("Border").GetComponent<tk2dSprite>();
		tk2dSprite icon = grabbedItem.Find("Icon").GetComponent<tk2dSprite>();
		tk2dSprite btn = grabbedItem.GetComponent<tk2dSprite>();

		DOTween.Kill(border.GetInstanceID() + "scale");
		DOTween.To(() => border.scale, x => border.scale = x, Vector3.one * 1.1f, 0.25f).SetEase(Ease.OutQuint).SetId(border.GetInstanceID() + "scale");

		DOTween.Kill(btn.GetInstanceID() + "scale");
		DOTween.To(() => btn.scale, x => btn.scale = x, Vector3.one * 1.1f, 0.25f).SetEase(Ease.OutQuint).SetId(btn.GetInstanceID() + "scale");

		DOTween.Kill(icon.GetInstanceID() + "scale");
		DOTween.To(() => icon.scale, x => icon.scale = x, Vector3.one * 1.1f, 0.25f).SetEase(Ease.OutQuint).SetId(icon.GetInstanceID() + "scale");
	}

	/// <summary>
	/// Same as HandleTrayButtonDown, except that it marks the grab as starting in a popup slot.
	/// </summary>
	private void HandlePopupButtonDown(tk2dUIItem clickedItem) {
		if (DOTween.IsTweening(clickedItem.transform)) {
			return;
		}

		ButtonDown(clickedItem.gameObject);

		grabbedItem = clickedItem.transform;
		startGrabPosition = Camera.main.ScreenToWorldPoint(clickedItem.Touch.position);
		grabOffset = startGrabPosition - ((Vector2)grabbedItem.position);

		startGrab = false;
		canPreview = true;

		isPopupGrab = true;
	}

	/// <summary>
	/// On a tap, plays the preview. On a drop over a slot, takes that slot and writes the entry. On
	/// a drop elsewhere, the button flies 200 units right of the trash, shrinks and is destroyed;
	/// its entry was already cleared when the drag began. The trash is hidden in every case.
	/// </summary>
	private void HandlePopupButtonUp(tk2dUIItem clickedItem) {
		if (DOTween.IsTweening(clickedItem.transform)) {
			return;
		}

		ButtonUp(clickedItem.gameObject);

		if (canPreview) {
			TapPreview(clickedItem.transform);
		} else {
			if (grabbedItem != null) {
				if (snapSlot != null) {
					PlayEffect(clickedItem.GetComponent<tk2dSprite>(), 0.5f);

					// The dragged item was detached from its old slot when the drag began, so any
					// child found here is a different button being replaced.
					if (snapSlot.childCount > 0) {
						GameObject _obj = snapSlot.GetChild(0).gameObject;
						snapSlot.GetChild(0).DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCubic).OnComplete(() => { DestroyObject(_obj); });
					}

					CuriousSound.instance.PlaySound("slot-click", 1f, 1f);

					string slotName = snapSlot.parent.name;

					EmotionInfo info = grabbedItem.GetComponent<EmotionInfo>();

					EmotionProfileJSON[currentLocation][slotName]["dog"] = info.DogType;
					EmotionProfileJSON[currentLocation][slotName]["emotion"] = info.EmotionType;

					UpdateProfile();

					AnalyticsManager.TagEvent("Programming - Input Changed", new Dictionary<string, string>{
						{"Location", currentLocation},
						{"Input", slotName}
					});

					grabbedItem.SetParent(snapSlot);
					grabbedItem.DOLocalMove(new Vector3(0f, 0f, -0.1f), 0.25f).SetEase(Ease.OutCubic);
					ScaleGrabDown();

					if (slotName == "Tap 1-4") {
						NextTutSlot();
					}
				} else {
					CuriousSound.instance.PlaySound("whoosh-1");
					AnalyticsManager.TagEvent("Programming - Item Trashed");

					GameObject obj = grabbedItem.gameObject;
					grabbedItem.DOMove(Trash.position + Vector3.right * 200f, 0.25f).SetEase(Ease.OutCubic).OnComplete(() => { DestroyObject(obj); });
					grabbedItem.DOScale(Vector3.one * 0.25f, 0.25f).SetEase(Ease.OutCubic);
				}
			}
		}

		snapSlot = null;
		grabbedItem = null;

		HideTrash();
	}

	/// <summary>
	/// The input name comes from the grandparent: the button sits under "Slot", inside a row named
	/// after the input. Clears and saves that entry, then detaches the button from the popup.
	/// </summary>
	private void RemoveFromSlot() {
		string slotName = grabbedItem.parent.parent.name;

		EmotionProfileJSON[currentLocation][slotName]["dog"] = string.Empty;
		EmotionProfileJSON[currentLocation][slotName]["emotion"] = string.Empty;

		UpdateProfile();

		grabbedItem.SetParent(null);
	}

	/// <summary>
	/// The original button now belongs to the popup. The copy, added to the tray at the
	/// placeholder's position, gets the tray handlers and scroll-area parenting.
	/// </summary>
	private void DuplicateItem(Transform item, Transform slot) {
		tk2dUIItem itemBtn = item.GetComponent<tk2dUIItem>();
		itemBtn.OnDownUIItem -= HandleTrayButtonDown;
		itemBtn.OnReleaseUIItem -= HandleTrayButtonUp;

		itemBtn.OnDownUIItem += HandlePopupButtonDown;
		itemBtn.OnReleaseUIItem += HandlePopupButtonUp;

		GameObject newItem = Instantiate(item.gameObject) as GameObject;
		newItem.name = item.name;
		newItem.transform.SetParent(TrayButtonContainer);
		newItem.transform.localPosition = slot.localPosition;
		newItem.transform.localScale = Vector3.zero;

		tk2dSprite border = newItem.transform.Find("Border").GetComponent<tk2dSprite>();
		tk2dSprite icon = newItem.transform.Find("Icon").GetComponent<tk2dSprite>();
		tk2dSprite rect = newItem.GetComponent<tk2dSprite>();

		// The original is still at 1.1 from ScaleGrabUp, so the copy's sprite scales are reset to
		// 1.
		border.scale = Vector3.one;
		icon.scale = Vector3.one;
		rect.scale = Vector3.one;

		newItem.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack);

		tk2dUIItem newItemBtn = newItem.GetComponent<tk2dUIItem>();
		newItemBtn.OnDownUIItem += HandleTrayButtonDown;
		newItemBtn.OnReleaseUIItem += HandleTrayButtonUp;

		newItemBtn.ManuallySetParent(TrayScroller.backgroundUIItem);
	}

	/// <summary>
	/// Squashes the icon and border to 0.94 on press and kills any spring-back tween first.
	/// </summary>
	private void ButtonDown(GameObject obj) {
		Transform icon = obj.transform.Find("Icon");
		Transform border = obj.transform.Find("Border");

		DOTween.Kill(icon.gameObject.GetInstanceID() + "scale");
		icon.localScale = Vector3.one * 0.94f;

		DOTween.Kill(border.gameObject.GetInstanceID() + "scale");
		border.localScale = Vector3.one * 0.94f;
	}

	/// <summary>
	/// Springs the icon and border back to 1 with an OutBack overshoot of 5.
	/// </summary>
	private void ButtonUp(GameObject obj) {
		Transform icon = obj.transform.Find("Icon");
		Transform border = obj.transform.Find("Border");

		DOTween.Kill(icon.gameObject.GetInstanceID() + "scale");
		icon.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack, 5).SetId(icon.gameObject.GetInstanceID() + "scale");

		DOTween.Kill(border.gameObject.GetInstanceID() + "scale");
		border.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack, 5).SetId(border.gameObject.GetInstanceID() + "scale");
	}

	/// <summary>
	/// Keeps at most one placeholder. It sits at the item's tray position, shows the item's icon as
	/// black at alpha 0.05, and hides its own background renderer.
	/// </summary>
	private void CreateEmptyTraySlot(Transform item) {
		if (emptyTraySlot != null) {
			return;
		}

		tk2dSprite border = item.Find("Border").GetComponent<tk2dSprite>();
		tk2dSprite icon = item.Find("Icon").GetComponent<tk2dSprite>();

		emptyTraySlot = Instantiate(EmptyTraySlotPrefab) as GameObject;
		emptyTraySlot.name = "EmptySlot";
		emptyTraySlot.transform.SetParent(TrayButtonContainer);
		emptyTraySlot.transform.localPosition = item.localPosition;
		emptyTraySlot.SetLayerRecursive(TrayButtonContainer.gameObject.layer);

		tk2dSprite outIcon = emptyTraySlot.transform.Find("Icon").GetComponent<tk2dSprite>();
		outIcon.SetSprite(icon.GetCurrentSpriteDef().name);
		outIcon.color = new Color(0, 0, 0, 0.05f);

		emptyTraySlot.GetComponent<Renderer>().enabled = false;
	}

	/// <summary>
	/// Slides the trash to local x 0 and raises its lid to y 50.
	/// </summary>
	private void ShowTrash() {
		if (isTrash) {
			return;
		}

		isTrash = true;

		DOTween.Kill(Trash);
		Trash.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutCubic);

		Transform top = Trash.Find("Icon/Top");
		DOTween.Kill(top);
		top.DOLocalMoveY(50, 0.5f).SetEase(Ease.OutCubic);
	}

	/// <summary>
	/// Slides the trash back to local x 200 and lowers its lid to y 36.
	/// </summary>
	private void HideTrash() {
		if (!isTrash) {
			return;
		}

		isTrash = false;

		DOTween.Kill(Trash);
		Trash.DOLocalMoveX(200, 0.5f).SetEase(Ease.OutCubic);

		Transform top = Trash.Find("Icon/Top");
		DOTween.Kill(top);
		top.DOLocalMoveY(36, 0.5f).SetEase(Ease.OutCubic);
	}
}
