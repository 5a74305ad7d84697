/*
 * Runs a room-decorating mini game. A scrollable tray of item buttons is rebuilt for each tab, and
 * buttons are dragged either into fixed floor and wall slots or onto the wall to change paint and
 * wallpaper. The pointer-down handlers record the shared grab state (grabbedItem, startGrab,
 * canPreview, isPopupGrab). Update turns a press into a drag, moves the item and picks a snap
 * slot, and the release handlers then commit the drop: they mark slot occupancy, reparent the
 * item, refill the tray and save the room. Once the house section is complete, a per-frame timer
 * opens random request and emotion bubbles over the room. Start must build the particle pool and
 * load the room before the first tray rebuild.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Every item is identified by its tk2d sprite name, such as "floor-bed", and the code branches on
/// substrings of that name ("floor", "wall", "paint", "wp"), so a new item's sprite name must
/// follow the same prefixes to get slot, collider and save handling.
/// </summary>
public class HouseGameTray : MonoBehaviour
{
	public GameObject TrayButtonPrefab, EmptyTraySlotPrefab, ParticlePrefab, BackgroundPrefab, BubblePrefab;
	/// <summary>
	/// Prefabs that AddSpecialItem instantiates as an "Interact" child of a button, one per
	/// specific item type; the other prefabs on these lines are used for the same purpose.
	/// </summary>
	public GameObject FateBugPrefab, FateClockPrefab, FateLavaLampPrefab, FateGearsPrefab, FateDogFoodPrefab;
	public GameObject AnimWindowPrefab, AnimLaptopPrefab, AnimStereoPrefab, AnimLightPrefab;
	
	public Transform RequestBubbleContainer;
	public Transform Slots, BackgroundContainer, Trash, TrayButtonContainer, Selector;
	
	/// <summary>
	/// Each tab's object name must be "Tab-" followed by Paint, Floor or Wall, because
	/// UpdateButtons splits the name on '-' to choose which data array fills the tray.
	/// </summary>
	public tk2dUIItem[] Tabs;

	public tk2dUIScrollableArea TrayScroller;

	public Transform Anchor;
	/// <summary>
	/// Edge fades whose alpha Update tweens according to how far the tray is scrolled.
	/// </summary>
	public tk2dSlicedSprite FadeLeft, FadeRight;
	
	/// <summary>
	/// Slot order matters: an item of size 2 occupies its slot and the next index, and saves store
	/// item names by slot index.
	/// </summary>
	public HouseGameSlot[] FloorSlots, WallSlots;
	
	/// <summary>
	/// Ring-buffer cursor into dragParticlePool; it wraps to 0 after the last of the 50 pooled
	/// particles.
	/// </summary>
	int currentDragParticle;
	GameObject[] dragParticlePool;
	
	GameObject currentBackground;
	/// <summary>
	/// Both start true, so the first Update with the scroller at 0 fades the left edge out and
	/// keeps the right one visible.
	/// </summary>
	bool fadeLeft = true, fadeRight = true;

	bool isTrash;

	/// <summary>
	/// Set on pointer down and cleared on release; Update only moves an item while this is
	/// non-null.
	/// </summary>
	Transform grabbedItem;
	/// <summary>
	/// grabOffset is the distance from the item's position to the touch point, so the item keeps
	/// the same spot under the finger instead of jumping its pivot to the finger.
	/// </summary>
	Vector2 startGrabPosition = Vector2.zero, grabOffset = Vector2.zero;
	/// <summary>
	/// Becomes true only once the press has moved grabThreshold units (and, from the tray, in an
	/// upward direction); until then the press can still be a tap.
	/// </summary>
	bool startGrab;
	
	/// <summary>
	/// Faint placeholder left in the tray where a dragged tray button came from; at most one
	/// exists, and its position is where a returned or replacement button goes.
	/// </summary>
	GameObject emptyTraySlot;
	
	/// <summary>
	/// True from pointer down until the press moves past the threshold; a release while it is still
	/// true is treated as a tap and triggers the item's interaction.
	/// </summary>
	bool canPreview;
	
	/// <summary>
	/// Slot the dragged item will be placed in if released now; Update recomputes it every frame
	/// and clears it when no free slot is close.
	/// </summary>
	Transform snapSlot, oldSnapSlot;
	
	/// <summary>
	/// True when the grabbed item is one already placed in the room, false when it comes from the
	/// tray; it selects different drag rules and lets the trash appear.
	/// </summary>
	bool isPopupGrab;
	
	/// <summary>
	/// Distance in world units the pointer must travel from the press point before the press counts
	/// as a drag.
	/// </summary>
	float grabThreshold = 20f;
	
	/// <summary>
	/// Must equal the name of one of the Tabs; HandleTabClick compares against it to skip
	/// re-clicks.
	/// </summary>
	string selectedTab = "Tab-Paint";

	/// <summary>
	/// While true, the timer opens no new bubble; it is cleared when a bubble is dismissed, closed
	/// or trashed with its item.
	/// </summary>
	bool isBubble;
	GameObject requestBubble;
	/// <summary>
	/// An empty string means no request is open; OpenRequestBubble refuses to start a new one
	/// otherwise.
	/// </summary>
	string requestedItem = string.Empty;
	
	/// <summary>
	/// The first bubble waits 6 s; after that each wait is re-rolled between 4 and 8 s.
	/// </summary>
	float requestTimer, requestTime = 6f;
	
	tk2dSprite grumpyIcon;
	/// <summary>
	/// An "eUncomfortable" icon left showing for 7.5 s is swapped to a grumpy one.
	/// </summary>
	float grumpyTimer, grumpyTime = 7.5f;
	
	/// <summary>
	/// Lerp factor per second: at 60 frames per second the item covers about 20 × 0.0167 ≈ 33% of
	/// the remaining distance each frame, giving an eased follow.
	/// </summary>
	float dragSpeed = 20f;

	/// <summary>
	/// These defaults also drive badge and intro-text logic: the novice badge needs both changed,
	/// and CreateBackground keeps the intro texts only while both are unchanged and nothing is
	/// placed; "paint-white" is not in the Paint table, so it cannot be dragged back from the tray.
	/// </summary>
	string currentPaint = "paint-white", currentWP = "wp-nodes";

	#region Data

	/// <summary>
	/// The Paint tab lists both paint colours and wallpapers; these have no slot, so their offsets
	/// are zero.
	/// </summary>
	HouseGameData[] Paint = new HouseGameData[] 
	{
		new HouseGameData("paint-yellow", Vector3.zero),
		new HouseGameData("paint-green", Vector3.zero),
		new HouseGameData("paint-blue", Vector3.zero),
		new HouseGameData("paint-purple", Vector3.zero),
		new HouseGameData("paint-pink", Vector3.zero),
		new HouseGameData("wp-nodes", Vector3.zero),
		new HouseGameData("wp-hexes", Vector3.zero),
		new HouseGameData("wp-stripes", Vector3.zero),
		new HouseGameData("wp-triangles", Vector3.zero),
		new HouseGameData("wp-waves", Vector3.zero)
	};

	/// <summary>
	/// Offsets are subtracted from the slot position when placing; entries with a third argument
	/// pass a size of 2. Example: floor-bed gets local position (163, 115, -0.1) under its slot and
	/// takes two adjacent floor slots.
	/// </summary>
	HouseGameData[] Floor = new HouseGameData[]
	{
		new HouseGameData("floor-beanbag", new Vector3(-163f, -224f, 0f), 2),
		new HouseGameData("floor-bed", new Vector3(-163f, -115f, 0f), 2),
		new HouseGameData("floor-chair", new Vector3(-163f, -212f, 0f), 2),
		new HouseGameData("floor-food", new Vector3(0, -200, 0)),
		new HouseGameData("floor-hydrant", new Vector3(0, -195, 0)),
		new HouseGameData("floor-laptop", new Vector3(0, -100, 0)),
		new HouseGameData("floor-lava", new Vector3(0, -200, 0)),
		new HouseGameData("floor-plant", new Vector3(0, -125, 0)),
		new HouseGameData("floor-stereo", new Vector3(0, -196, 0)),
		new HouseGameData("floor-table", new Vector3(0, -140, 0)),
		new HouseGameData("floor-toolbox", new Vector3(0, -105, 0))
	};

	/// <summary>
	/// Wall items use the same offset and size rules as floor items; only the robot and window take
	/// two wall slots.
	/// </summary>
	HouseGameData[] Wall = new HouseGameData[] 
	{
		new HouseGameData("wall-bone", Vector3.zero),
		new HouseGameData("wall-bug", Vector3.zero),
		new HouseGameData("wall-car", Vector3.zero),
		new HouseGameData("wall-clock", Vector3.zero),
		new HouseGameData("wall-gears", Vector3.zero),
		new HouseGameData("wall-lights", Vector3.zero),
		new HouseGameData("wall-paws", Vector3.zero),
		new HouseGameData("wall-robot", new Vector3(-163f, 0f, 0f), 2),
		new HouseGameData("wall-window", new Vector3(-163f, 0f, 0f), 2),
		new HouseGameData("wall-wrench", Vector3.zero)
	};

	/// <summary>
	/// All of these must have been tapped at least once, in any session, for the house-pro badge;
	/// the window and lava lamp also get Interact children but do not count here.
	/// </summary>
	string[] InteractiveItems = new string[] { "floor-food", "floor-laptop", "floor-stereo", "wall-bug", "wall-clock", "wall-gears", "wall-lights" };

	#endregion


	#region Private

	/// <summary>
	/// Editor-only view of each slot's position, drawn as a 163-unit sphere for floor and wall
	/// slots alike.
	/// </summary>
	void OnDrawGizmos()
	{
		foreach (HouseGameSlot slot in FloorSlots) {
			Gizmos.color = Color.blue;
			Gizmos.DrawWireSphere(slot.transform.position, 163f);
		}
		
		foreach (HouseGameSlot slot in WallSlots) {
			Gizmos.color = Color.blue;
			Gizmos.DrawWireSphere(slot.transform.position, 163f);
		}
	}


	/// <summary>
	/// Paired with OnDisable so that re-enabling the object does not subscribe HandleTabClick
	/// twice.
	/// </summary>
	void OnEnable()
	{
		foreach (tk2dUIItem item in Tabs)
		{
			item.OnClickUIItem += HandleTabClick;
		}
	}
	
	void OnDisable()
	{
		foreach (tk2dUIItem item in Tabs)
		{
			item.OnClickUIItem -= HandleTabClick;
		}
	}


	/// <summary>
	/// The particle pool must exist before any drag, and HideSlots(0) makes every slot highlight
	/// transparent at once so none shows on the first frame.
	/// </summary>
	void Start()
	{
		CreateDragParticlePool();
		HideSlots(0f);

		// Until the house section is complete, the saved room is wiped before loading, so the
		// tutorial always starts from an empty room.
		if (SaveManager.CheckSectionComplete("house"))
		{
			LoadRoom();
		} else {
			ResetRoom();
			LoadRoom();
		}

		UpdateTabs();
		
		// The coroutine is started by name so that the name-based StopCoroutine here and in
		// HandleTabClick can cancel a tray rebuild that is still running.
		StopCoroutine("UpdateButtons");
		StartCoroutine("UpdateButtons");
	}

	/// <summary>
	/// Records the tapped item, then scans the whole InteractiveItems list; once all are recorded,
	/// EarnBadge is called again on every later tap.
	/// </summary>
	void CheckInteractBadge(string item)
	{
		SaveManager.AddInteractedHouseItem(item);

		bool everything = true;
		foreach (string itm in InteractiveItems)
		{
			if (!SaveManager.CheckInteractedHouseItem(itm))
			{
				everything = false;
				break;
			}
		}

		if (everything)
		{
			BadgeManager.instance.EarnBadge(new BadgeData("games", "house-pro"));
		}
	}

	/// <summary>
	/// Stores the sprite name of each slot's first child, with an empty string for empty slots, so
	/// saved indices line up with slot indices; a two-slot item is stored only at its first slot,
	/// and AddItem marks the second one again on load.
	/// </summary>
	void SaveRoom()
	{
		bool floorFilled = false;
		string[] floor = new string[FloorSlots.Length];
		for (int i = 0; i < FloorSlots.Length; i++)
		{
			if (FloorSlots[i].transform.childCount > 0)
			{
				floorFilled = true;
				floor[i] = FloorSlots[i].transform.GetChild(0).GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;
			} else {
				floor[i] = string.Empty;
			}
		}

		bool wallFilled = false;
		string[] wall = new string[WallSlots.Length];
		for (int i = 0; i < WallSlots.Length; i++)
		{
			if (WallSlots[i].transform.childCount > 0)
			{
				wallFilled = true;
				wall[i] = WallSlots[i].transform.GetChild(0).GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;
			} else {
				wall[i] = string.Empty;
			}
		}

		// The novice badge needs paint and wallpaper both changed from the defaults and at least
		// one floor item and one wall item placed.
		if (currentPaint != "paint-white" && currentWP != "wp-nodes" && floorFilled && wallFilled)
		{
			BadgeManager.instance.EarnBadge(new BadgeData("games", "house-novice"));
		}

		// Called after every drag release, including drops that send the item back to the tray.
		SaveManager.SaveHouseGame(currentPaint, currentWP, floor, wall);
	}

	void ResetRoom()
	{
		SaveManager.ResetHouseGame();
	}

	/// <summary>
	/// Rebuilds placed items from the save and then the background; with no save data, only a
	/// default background is built.
	/// </summary>
	void LoadRoom()
	{
		var node = SaveManager.LoadHouseGame();
		if (node == null)
		{
			CreateBackground(currentPaint.Split('-')[1], currentWP);
			return;
		}

		for (int i = 0; i < FloorSlots.Length; i++)
		{
			// Assumes the saved floor and wall arrays have at least as many entries as there are
			// slots, since they are indexed by slot number.
			if (!string.IsNullOrEmpty(node["floor"][i].Value))
				AddItem(node["floor"][i].Value, FloorSlots[i].transform);
		}

		for (int i = 0; i < WallSlots.Length; i++)
		{
			if (!string.IsNullOrEmpty(node["wall"][i].Value))
				AddItem(node["wall"][i].Value, WallSlots[i].transform);
		}

		currentPaint = node["paint"].Value;
		currentWP = node["wallpaper"].Value;
		// Built after the items are placed so CreateBackground's "placed" check sees them and
		// removes the intro texts. The paint name is split on '-', so "paint-blue" passes "blue".
		CreateBackground(currentPaint.Split('-')[1], currentWP);
	}

	/// <summary>
	/// Builds a placed item directly in a slot (used on load), bypassing the tray: it shifts the
	/// item by the negated offset, sits it at z -0.1 in front of the slot, and wires the popup
	/// handlers so it can be dragged again or trashed.
	/// </summary>
	void AddItem(string type, Transform slot)
	{
		var offset = FindOffset(type);

		var item = Instantiate(TrayButtonPrefab) as GameObject;
		item.name = "TrayButton";
		item.transform.SetParent(slot);
		item.transform.localPosition = new Vector3(-offset.x, -offset.y, -0.1f);
		
		var spriteItem = item.GetComponent<tk2dSprite>();
		spriteItem.SetSprite(type);

		var item2D = item.AddComponent<BoxCollider2D>();
		// Wall items get solid colliders and all others trigger colliders; DuplicateItem repeats
		// the same rule for items placed by dragging.
		if (type.Contains("wall"))
		{
			item2D.isTrigger = false;
		} else {
			item2D.isTrigger = true;
		}

		var itemUI = item.AddComponent<tk2dUIItem>();
		itemUI.OnDownUIItem += HandlePopupButtonDown;
		itemUI.OnReleaseUIItem += HandlePopupButtonUp;

		// Marks the slot and, for size-2 items, the following one as occupied so IsFilled rejects
		// overlapping drops.
		if (type.Contains("floor"))
			AddSlot(FloorSlots, FindSlot(FloorSlots, slot), FindSize(type));

		if (type.Contains("wall"))
			AddSlot(WallSlots, FindSlot(WallSlots, slot), FindSize(type));
		

		// Passing true shows the animated Interact child and hides the static sprite.
		AddSpecialItem(item, type, true);
	}

	/// <summary>
	/// Attaches the interactive or animated prefab for the types listed in the switch; other types
	/// get nothing. With enabled false (tray buttons) the static sprite stays visible and the child
	/// is hidden, and with true (placed items) the reverse.
	/// </summary>
	void AddSpecialItem(GameObject parentObj, string type, bool enabled)
	{
		GameObject specialItem = null;

		switch (type)
		{
		case "floor-food":
			specialItem = Instantiate(FateDogFoodPrefab) as GameObject;
			break;
		case "floor-lava":
			specialItem = Instantiate(FateLavaLampPrefab) as GameObject;
			break;

		case "floor-laptop":
			specialItem = Instantiate(AnimLaptopPrefab) as GameObject;
			break;
		case "floor-stereo":
			specialItem = Instantiate(AnimStereoPrefab) as GameObject;
			break;

		case "wall-bug":
			specialItem = Instantiate(FateBugPrefab) as GameObject;
			break;
		case "wall-clock":
			specialItem = Instantiate(FateClockPrefab) as GameObject;
			break;
		case "wall-gears":
			specialItem = Instantiate(FateGearsPrefab) as GameObject;
			break;
		case "wall-lights":
			specialItem = Instantiate(AnimLightPrefab) as GameObject;
			break;

		case "wall-window":
			specialItem = Instantiate(AnimWindowPrefab) as GameObject;
			break;
		}

		if (specialItem != null)
		{
			specialItem.name = "Interact";
			specialItem.transform.SetParent(parentObj.transform);
			specialItem.transform.localPosition = new Vector3(0f, 0f, 0f);
			specialItem.transform.localScale = Vector3.one;

			// The child sits at the button's origin with unit scale, so it covers the same spot as
			// the sprite it replaces.
			parentObj.GetComponent<Renderer>().enabled = !enabled;
			specialItem.SetActive(enabled);
		}


	}

	/// <summary>
	/// Builds the initial background without any transition; color is the suffix of a paint name
	/// (such as "blue"), while wallpaper is a full sprite name (such as "wp-nodes").
	/// </summary>
	void CreateBackground(string color, string wallpaper)
	{
		currentBackground = Instantiate(BackgroundPrefab) as GameObject;
		currentBackground.name = "Background";
		currentBackground.transform.SetParent(BackgroundContainer);
		currentBackground.transform.localPosition = Vector3.zero;

		var bgRect = currentBackground.GetComponent<RectTransform>();
		// Sized to the full 7000 × 7000 immediately, matching the size PaintTransition grows new
		// backgrounds to.
		bgRect.sizeDelta = new Vector2(7000f, 7000f);
		currentBackground.transform.Find("Wall").localPosition = Vector3.zero;
		
		//Find if there are any items placed
		bool placed = false;
		for (int i = 0; i < FloorSlots.Length; i++)
		{
			if (FloorSlots[i].transform.childCount > 0)
			{
				placed = true;
				break;
			}
		}
		for (int i = 0; i < WallSlots.Length; i++)
		{
			if (WallSlots[i].transform.childCount > 0)
			{
				placed = true;
				break;
			}
		}
		
		// The intro texts stay only for a fresh room: white paint, the default wallpaper and no
		// placed items.
		if (color != "white" || wallpaper != "wp-nodes" || placed)
		{
			Destroy(currentBackground.transform.Find("Wall/Text1").gameObject);
			Destroy(currentBackground.transform.Find("Wall/Text2").gameObject);
		}

		var wallpaperObj = currentBackground.transform.Find("Wall/Wallpaper").GetComponent<Image>();
		wallpaperObj.overrideSprite = Resources.Load<Sprite>("Games/Wallpaper/" + wallpaper);
		// Wallpaper over white paint is dimmed to 70% grey; over any colour it is drawn at full
		// brightness.
		if (color == "white")
		{
			wallpaperObj.color = new Color(0.7f, 0.7f, 0.7f, 1f);
		} else {
			wallpaperObj.color = new Color(1f, 1f, 1f, 1f);
		}

		// The material is copied before it is coloured, so setting the two colours does not change
		// the material other images share.
		var mat = Instantiate(currentBackground.transform.Find("Wall").GetComponent<Image>().material) as Material;
		var colors = GetColors(color);
		mat.SetColor("_Color", colors[0]);
		mat.SetColor("_SecondColor", colors[1]);

		TransitionWallpaperIcons(color);
		
		currentBackground.transform.Find("Wall").GetComponent<Image>().material = mat;
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Returns the index of slot in the array, or 0 when it is not found, so an unknown parent is
	/// treated as slot 0.
	/// </summary>
	int FindSlot(HouseGameSlot[] array, Transform slot)
	{
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].transform == slot)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Searches Paint, Floor and Wall in that order and returns the first match's size; unknown
	/// types count as one slot.
	/// </summary>
	int FindSize(string type)
	{
		foreach (var data in Paint)
		{
			if (data.type == type)
			{
				return data.size;
			}
		}
		foreach (var data in Floor)
		{
			if (data.type == type)
			{
				return data.size;
			}
		}
		foreach (var data in Wall)
		{
			if (data.type == type)
			{
				return data.size;
			}
		}

		return 1;
	}
	
	/// <summary>
	/// Same lookup order as FindSize; unknown types get no offset, so they sit at the slot's
	/// origin.
	/// </summary>
	Vector3 FindOffset(string type)
	{
		foreach (var data in Paint)
		{
			if (data.type == type)
			{
				return data.offset;
			}
		}
		foreach (var data in Floor)
		{
			if (data.type == type)
			{
				return data.offset;
			}
		}
		foreach (var data in Wall)
		{
			if (data.type == type)
			{
				return data.offset;
			}
		}

		return Vector3.zero;
	}

	/// <summary>
	/// A span counts as filled if any slot in it is occupied or if it runs past the array end.
	/// Example: with 5 slots, a size-2 item at index 4 checks 4 + 1 = 5 ≥ 5, so a two-slot item can
	/// never start on the last slot.
	/// </summary>
	bool IsFilled(HouseGameSlot[] array, int slot, int size)
	{
		bool filled = false;
		for (int i = 0; i < size; i++)
		{
			if (slot + i >= array.Length)
			{
				filled = true;
				break;
			}
			if (array[slot + i].isFilled)
			{
				filled = true;
				break;
			}
		}

		return filled;
	}

	/// <summary>
	/// Indices past the end are skipped, so marking a span near the end only touches the slots that
	/// exist.
	/// </summary>
	void AddSlot(HouseGameSlot[] array, int slot, int size)
	{
		for (int i = 0; i < size; i++)
		{
			if (slot + i >= array.Length)
				continue;
			array[slot + i].isFilled = true;
		}
	}
	
	/// <summary>
	/// Mirror of AddSlot; it must be called with the same slot and size that were used to occupy
	/// the span.
	/// </summary>
	void RemoveSlot(HouseGameSlot[] array, int slot, int size)
	{
		for (int i = 0; i < size; i++)
		{
			if (slot + i >= array.Length)
				continue;
			array[slot + i].isFilled = false;
		}
	}

	/// <summary>
	/// Each frame it runs the bubble timers, updates the tray edge fades, then moves the grabbed
	/// item and works out its snap slot.
	/// </summary>
	void Update()
	{
		Timers();

		// The fades key off the scroller's value near 0 and 1; the fadeLeft and fadeRight flags
		// let a tween start only when the state flips, not every frame.
		if (TrayScroller.Value > 0.01f)
		{
			if (!fadeLeft)
			{
				fadeLeft = true;
				// Killing by id stops a half-finished opposite fade, so two alpha tweens never
				// fight over the same sprite.
				DOTween.Kill(FadeLeft.gameObject.GetInstanceID(), false);
				DOTween.ToAlpha(() => FadeLeft.color, x => FadeLeft.color = x, 1f, 0.25f)
					.SetEase(Ease.OutCubic).SetId(FadeLeft.gameObject.GetInstanceID());
			}
		} else {
			if (fadeLeft)
			{
				fadeLeft = false;
				DOTween.Kill(FadeLeft.gameObject.GetInstanceID(), false);
				DOTween.ToAlpha(() => FadeLeft.color, x => FadeLeft.color = x, 0f, 0.25f)
					.SetEase(Ease.OutCubic).SetId(FadeLeft.gameObject.GetInstanceID());
			}
		}
		
		if (TrayScroller.Value < 0.99f)
		{
			if (!fadeRight)
			{
				fadeRight = true;
				DOTween.Kill(FadeRight.gameObject.GetInstanceID(), false);
				DOTween.ToAlpha(() => FadeRight.color, x => FadeRight.color = x, 1f, 0.25f)
					.SetEase(Ease.OutCubic).SetId(FadeRight.gameObject.GetInstanceID());
			}
		} else {
			if (fadeRight)
			{
				fadeRight = false;
				DOTween.Kill(FadeRight.gameObject.GetInstanceID(), false);
				DOTween.ToAlpha(() => FadeRight.color, x => FadeRight.color = x, 0f, 0.25f)
					.SetEase(Ease.OutCubic).SetId(FadeRight.gameObject.GetInstanceID());
			}
		}


		if (grabbedItem != null)
		{
			// The pointer is converted to world space every frame; all the distances below
			// (threshold, slot box, line above the tray) are in world units.
			var point = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
			var distance = Vector2.Distance(point, startGrabPosition);
			// Angle between the drag direction and straight up: 0° is straight up and 90° is
			// sideways.
			var angle = Vector2.Angle(point - startGrabPosition, Vector2.up);

			if (!startGrab)
			{
				if (isPopupGrab)
				{
					// A placed item starts dragging in any direction; its slots are freed at once
					// so it can be dropped back into the same place.
					if (distance >= grabThreshold)
					{
						CuriousSound.instance.PlaySound("grab");

						startGrab = true;
						canPreview = false;
						
						string type = grabbedItem.GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;
						if (type.Contains("floor"))
							RemoveSlot(FloorSlots, FindSlot(FloorSlots, grabbedItem.transform.parent), FindSize(type));
						if (type.Contains("wall"))
							RemoveSlot(WallSlots, FindSlot(WallSlots, grabbedItem.transform.parent), FindSize(type));

						// A stereo is turned off when it is lifted from its slot.
						if (grabbedItem.transform.Find("Interact") && grabbedItem.transform.Find("Interact").GetComponent<HouseGameStereo>())
						{
							grabbedItem.transform.Find("Interact").GetComponent<HouseGameStereo>().TurnOff();
						}

						ScaleGrabUp();
						ShowSlots(type);
					}
				} else {
					if (distance >= grabThreshold)
					{
						// From the tray, only a mostly upward drag (within 70° of up) lifts the
						// button; a sideways drag clears canPreview, leaves the button alone and
						// lets the tray scroll.
						if (angle >= 0f && angle <= 70f && canPreview)
						{
							CuriousSound.instance.PlaySound("grab");

							startGrab = true;
							canPreview = false;

							// The placeholder keeps the button's tray position; releasing the
							// scroller's background item stops the same press from also scrolling
							// the tray.
							CreateEmptyTraySlot(grabbedItem);
							TrayScroller.backgroundUIItem.Release();
							ScaleGrabUp();

							string type = grabbedItem.GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;
							ShowSlots(type);
						} else {
							canPreview = false;
						}
					}
				}
			}
			
			if (startGrab)
			{
				// By default the item follows the finger; z -20 keeps it in front of the room
				// while dragged.
				Vector3 pos = point - grabOffset;
				pos.z = -20f;
				
				var itemSprite = grabbedItem.GetComponent<tk2dSprite>();
				// Paint and wallpaper have no slots, so they only follow the finger, with no
				// particles or snapping.
				if (!itemSprite.GetCurrentSpriteDef().name.Contains("paint") && !itemSprite.GetCurrentSpriteDef().name.Contains("wp"))
				{
					DragParticles(grabbedItem);
					
					snapSlot = null;
					if (itemSprite.GetCurrentSpriteDef().name.Contains("floor"))
					{
						// Highlights are reset and then reapplied every frame, which also clears
						// any red-zone shading from the previous frame.
						HideSlots(0.25f);
						ShowSlots("floor");

						for (int i = 0; i < FloorSlots.Length; i++)
						{
							float x = Mathf.Abs(FloorSlots[i].transform.position.x - point.x);
							float y = Mathf.Abs(FloorSlots[i].transform.position.y - point.y);

							// A slot is a candidate when the pointer is within 200 units
							// horizontally and 300 vertically of it; the loop breaks at the first
							// candidate, so lower-index slots win where boxes overlap.
							if (x <= 200f && y <= 300f)
							{
								// Snapping only happens once the pointer is more than 350 units
								// above this object, which keeps items over the tray from snapping
								// into the room.
								if (point.y > (transform.position.y + 350f))
								{
									// The preview goes to the slot position minus the item offset,
									// the same place the item settles in on release; an occupied
									// span is shaded instead and snapSlot stays null.
									if (!IsFilled(FloorSlots, i, FindSize(itemSprite.GetCurrentSpriteDef().name)))
									{
										snapSlot = FloorSlots[i].transform;
										pos = FloorSlots[i].transform.position;
										pos -= FindOffset(itemSprite.GetCurrentSpriteDef().name);
										pos.z = -20f;
									} else {
										ErrorSlots(FloorSlots, i, FindSize(itemSprite.GetCurrentSpriteDef().name));
									}
									// Breaking here stops the search even when the nearest slot
									// was occupied, so a free slot further along is not tried.
									break;
								}
							}
						}
					}
					
					if (itemSprite.GetCurrentSpriteDef().name.Contains("wall"))
					{
						HideSlots(0.25f);
						ShowSlots("wall");
						
						for (int i = 0; i < WallSlots.Length; i++)
						{
							float x = Mathf.Abs(WallSlots[i].transform.position.x - point.x);
							float y = Mathf.Abs(WallSlots[i].transform.position.y - point.y);
							
							if (x <= 200f && y <= 300f)
							{
								if (point.y > (transform.position.y + 350f))
								{
									if (!IsFilled(WallSlots, i, FindSize(itemSprite.GetCurrentSpriteDef().name)))
									{
										snapSlot = WallSlots[i].transform;
										pos = WallSlots[i].transform.position;
										pos -= FindOffset(itemSprite.GetCurrentSpriteDef().name);
										pos.z = -20f;
									} else {
										ErrorSlots(WallSlots, i, FindSize(itemSprite.GetCurrentSpriteDef().name));
									}
									break;
								}
							}
						}
					}
					
					// For placed items the trash slides in whenever no free slot is targeted,
					// because releasing there deletes the item.
					if (snapSlot != null)
					{
						if (isPopupGrab)
							HideTrash();
					} else {
						if (isPopupGrab)
							ShowTrash();
					}
				}
				
				// Eases the item toward its target each frame at dragSpeed.
				grabbedItem.position = Vector3.Lerp(grabbedItem.position, pos, Time.deltaTime * dragSpeed);
			}
		}
	}

	/// <summary>
	/// Preallocates 50 inactive particles under a new root object named "Drag Particles" so
	/// dragging does not create objects every frame.
	/// </summary>
	void CreateDragParticlePool()
	{
		currentDragParticle = 0;
		var container = new GameObject("Drag Particles");
		dragParticlePool = new GameObject[50];
		for (int i = 0; i < dragParticlePool.Length; i++)
		{
			var obj = Instantiate(ParticlePrefab) as GameObject;
			obj.transform.SetParent(container.transform);
			obj.SetActive(false);
			
			dragParticlePool[i] = obj;
		}
	}
	
	/// <summary>
	/// Emits one particle per dragged frame, reusing the oldest pooled one.
	/// </summary>
	void DragParticles(Transform item)
	{
		// When the cursor wraps, the oldest particle is reused even if its fade has not finished.
		GameObject particle = dragParticlePool[currentDragParticle];
		currentDragParticle++;
		if (currentDragParticle >= dragParticlePool.Length)
			currentDragParticle = 0;

		
		particle.SetActive(true);
		particle.name = "Particle";
		particle.SetLayerRecursive(item.gameObject.layer);
		
		// Tweens left from the particle's previous use are killed, so their OnComplete cannot
		// deactivate it while it is being reused.
		DOTween.Kill(particle.transform, false);
		DOTween.Kill(particle.GetInstanceID(), false);
		
		// The integer Random.Range excludes its upper bound: the offset is -75 to 74 on each axis,
		// and the sprite below is "particle1" to "particle4".
		var pos = new Vector3(Random.Range(-75, 75), Random.Range(-75, 75), 0f);
		var itemPos = item.position;
		itemPos.z += 0.1f;
		particle.transform.position = itemPos + pos;
		particle.transform.localScale = Vector3.one * Random.Range(0.3f, 1f);
		
		var sprite = particle.GetComponent<tk2dSprite>();
		sprite.SetSprite("particle" + Random.Range(1, 5));
		sprite.color = new Color(1f, 1f, 1f, 0.5f);
		
		particle.transform.DORotate(new Vector3(0f, 0f, (float)Random.Range(-360, 360)), 1f).SetEase(Ease.OutCubic);
		DOTween.ToAlpha(() => sprite.color, x => sprite.color = x, 0f, 1f)
			.SetEase(Ease.OutCubic).SetId(particle.GetInstanceID()).OnComplete(() => DisableDragParticle(particle));
	}
	
	void DisableDragParticle(GameObject obj)
	{
		obj.SetActive(false);
	}

	void HandleTabClick(tk2dUIItem clickedItem)
	{
		// Clicking the current tab does nothing, so the tray is not rebuilt needlessly.
		if (selectedTab == clickedItem.name)
			return;

		selectedTab = clickedItem.name;
		CuriousSound.instance.PlaySound("tab");

		Selector.DOLocalMoveX(clickedItem.transform.localPosition.x, 0.25f, false)
			.SetEase(Ease.OutCubic);

		UpdateTabs();
		StopCoroutine("UpdateButtons");
		StartCoroutine("UpdateButtons");

		// Picking the Floor tab moves on to the floor-placement tutorial step.
		if (selectedTab == "Tab-Floor")
			StartCoroutine(NextTut());
	}


	/// <summary>
	/// Shows the tutorial step that drags the bed onto the first floor slot, unless the house
	/// section is already complete.
	/// </summary>
	IEnumerator NextTut()
	{
		if (SaveManager.CheckSectionComplete("house"))
		{
			yield break;
		}

		// UpdateButtons adds one button per frame, so the "floor-bed" button must exist before
		// this delay ends for the search below to find it.
		yield return new WaitForSeconds(0.5f);

		var objHouseTray = GameObject.Find("Tray");
		var objHouseTrayBtns = GameObject.Find("TrayButtons");
		var objHouseWall = GameObject.Find("Wall");
		var objFloorSlot = GameObject.Find("FloorSlots").transform.Find("Slot1");

		Transform selectedObj = null;
		// Looks up the tray button by sprite name, and the room parts by scene object names such
		// as "Tray" and "FloorSlots/Slot1".
		foreach (tk2dSprite obj in objHouseTrayBtns.GetComponentsInChildren<tk2dSprite>())
		{
			if (obj.GetCurrentSpriteDef().name == "floor-bed")
			{
				selectedObj = obj.transform;
				break;
			}
		}

		var objHelper = TutorialManager.instance.CreateHelper(selectedObj);

		var tutData = new TutorialData("tut-house-4");
		tutData.showBox = false;
		tutData.showFade = false;
		tutData.showTargets = new [] { objHouseTray, objHouseTrayBtns, objHouseWall };
		tutData.clickTarget = new [] { selectedObj.GetComponent<tk2dUIItem>() };
		
		tutData.showHand = true;
		tutData.handStart = objHelper.transform;
		tutData.handEnd = objFloorSlot;
		tutData.handDrag = true;
		tutData.helpers = new [] { objHelper };
		
		TutorialManager.instance.ShowTutorial(tutData);
	}

	/// <summary>
	/// Fully shows the selected tab's icon and fades the rest to half alpha.
	/// </summary>
	void UpdateTabs()
	{
		foreach (var tab in Tabs)
		{
			var icon = tab.transform.Find("Icon").GetComponent<tk2dSprite>();
			if (tab.name == selectedTab)
			{
				DOTween.Kill(icon.gameObject.GetInstanceID(), false);
				DOTween.ToAlpha(() => icon.color, x => icon.color = x, 1f, 0.25f)
					.SetEase(Ease.OutCubic).SetId(icon.gameObject.GetInstanceID());
			} else {
				DOTween.Kill(icon.gameObject.GetInstanceID(), false);
				DOTween.ToAlpha(() => icon.color, x => icon.color = x, 0.5f, 0.25f)
					.SetEase(Ease.OutCubic).SetId(icon.gameObject.GetInstanceID());
			}
		}
	}

	/// <summary>
	/// Rebuilds the tray for the selected tab one button per frame, then sets the scroll length.
	/// Example: with half-widths 60 and 80, the first button goes at 60 + 100 = 160 and the second
	/// at 160 + 60 + 125 + 80 = 425, and two buttons give a content length of 160 + 470 = 630.
	/// </summary>
	IEnumerator UpdateButtons()
	{
		// Unloads assets once before and once after the rebuild, so sprites that only the old
		// buttons used can be released.
		Resources.UnloadUnusedAssets();

		CleanOldButtons();

		float baseMargin = 100f, elementMargin = 125f, yPos = 120f;

		int index = 0;
		// "Tab-Floor" becomes "Floor"; a name outside the three cases leaves array null.
		var which = selectedTab.Split('-')[1];

		HouseGameData[] array = null;
		switch (which)
		{
		case "Paint":
			array = Paint;
			break;
		case "Floor":
			array = Floor;
			break;
		case "Wall":
			array = Wall;
			break;
		}

		// Each rebuild starts scrolled to the left edge.
		TrayScroller.Value = 0f;

		float xMargin = 0f, xMargin2 = 0f;
		foreach (var data in array)
		{
			var item = Instantiate(TrayButtonPrefab) as GameObject;
			item.name = "TrayButton";
			item.transform.SetParent(TrayButtonContainer);

			var spriteItem = item.GetComponent<tk2dSprite>();
			spriteItem.SetSprite(data.type);
			// Wallpaper buttons get a "Color" overlay tinted with the current paint, just behind
			// the wallpaper sprite at z 0.1; TransitionWallpaperIcons replaces it on later
			// repaints.
			if (data.type.Contains("wp"))
			{
				var colorObj = Instantiate(TrayButtonPrefab) as GameObject;
				colorObj.name = "Color";
				colorObj.transform.SetParent(item.transform);
				colorObj.transform.localPosition = new Vector3(0f, 0f, 0.1f);

				var itemSprite = colorObj.GetComponent<tk2dSprite>();
				itemSprite.SetSprite("wp-color-" + currentPaint.Split('-')[1]);
				itemSprite.color = itemSprite.color.SetAlpha(1f);
			}
			// Tray buttons keep their static sprite and get a hidden Interact child.
			AddSpecialItem(item, data.type, false);

			// Each button is scaled so it is 150 units tall, whatever the sprite's own height;
			// ScaleGrabDown uses the same height when a button goes back to the tray.
			var spriteScale = 150f / spriteItem.GetBounds().size.y;
			spriteItem.scale = Vector3.one * spriteScale;

			var item2D = item.AddComponent<BoxCollider2D>();
			item2D.isTrigger = true;
			
			// A zero xMargin marks the first button: it gets the base margin plus its own
			// half-width, and later buttons advance by half-widths plus elementMargin.
			if (xMargin == 0f)
			{
				xMargin = spriteItem.GetBounds().extents.x + baseMargin;
			} else {
				xMargin2 += spriteItem.GetBounds().extents.x;
			}

			item.transform.localPosition = new Vector3(xMargin + xMargin2, yPos, -0.1f);
			item.transform.localScale = Vector3.zero;
			item.SetLayerRecursive(TrayButtonContainer.gameObject.layer);
			// The button pops in and slides in from 200 units to its right (From with relative
			// movement), both after a 0.25 s delay; HandleTrayButtonDown ignores it until these
			// tweens end.
			item.transform.DOScale(Vector3.one, 0.25f).SetDelay(0.25f).SetEase(Ease.OutBack);
			item.transform.DOLocalMoveX(200f, 0.25f).SetDelay(0.25f).From(true).SetEase(Ease.OutCubic);

			var itemUI = item.AddComponent<tk2dUIItem>();
			itemUI.OnDownUIItem += HandleTrayButtonDown;
			itemUI.OnReleaseUIItem += HandleTrayButtonUp;
			// Links the button to the scroller's background UI item in tk2d's item hierarchy;
			// DuplicateItem repeats this for refilled buttons, and placed items are unlinked with
			// null.
			itemUI.ManuallySetParent(TrayScroller.backgroundUIItem);

			xMargin2 += spriteItem.GetBounds().extents.x;
			xMargin2 += elementMargin;

			index++;
			yield return null;
		}

		// Content length is the right end of the last gap; the visible length is twice the
		// anchor's x offset.
		TrayScroller.ContentLength = xMargin + xMargin2;
		TrayScroller.VisibleAreaLength = Anchor.localPosition.x * 2f;
		CuriousSound.instance.PlaySound("populate", 1f, 1f);
		
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Shrinks and destroys every button in the tray, inactive ones included, after removing its
	/// handlers so it cannot be grabbed while it shrinks.
	/// </summary>
	void CleanOldButtons()
	{
		var buttons = TrayButtonContainer.GetComponentsInChildren<tk2dUIItem>(true);
		foreach (tk2dUIItem item in buttons)
		{
			item.OnDownUIItem -= HandleTrayButtonDown;
			item.OnReleaseUIItem -= HandleTrayButtonUp;

			var obj = item.gameObject;
			// Moving the buttons out of the container at once keeps the new layout and
			// TransitionWallpaperIcons from seeing them while they shrink away.
			obj.transform.SetParent(TrayScroller.transform);
			item.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCubic).OnComplete(() => DestroyObject(obj));
		}
	}

	/// <summary>
	/// Also used as the OnComplete of many tweens; each destroy triggers an unused-asset unload.
	/// </summary>
	void DestroyObject(GameObject obj)
	{
		Destroy(obj);
		
		Resources.UnloadUnusedAssets();
	}

	void DestroyEffect(GameObject obj)
	{
		Destroy(obj);
	}

	void HandleTrayButtonDown(tk2dUIItem clickedItem)
	{
		// Presses on a button that is still popping in, sliding or returning are ignored.
		if (DOTween.IsTweening(clickedItem.transform))
			return;
		
		grabbedItem = clickedItem.transform;
		startGrabPosition = (Vector2)Camera.main.ScreenToWorldPoint(clickedItem.Touch.position);
		// grabOffset is taken here in world space, from the touch position and not the mouse;
		// Update applies it relative to the pointer.
		grabOffset = startGrabPosition - (Vector2)grabbedItem.position;
		startGrab = false;
		canPreview = true;

		isPopupGrab = false;

		if (clickedItem.transform.Find("Interact") && clickedItem.transform.Find("Interact").GetComponent<HouseGameInteraction>())
		{
			clickedItem.transform.Find("Interact").GetComponent<HouseGameInteraction>().isGrabbed = true;
		}
	}
	
	/// <summary>
	/// On release a tray button ends one of four ways: a tap runs its interaction, paint or
	/// wallpaper is applied or sent back, furniture is placed in its snap slot, or anything else
	/// returns to the tray.
	/// </summary>
	void HandleTrayButtonUp(tk2dUIItem clickedItem)
	{
		if (DOTween.IsTweening(clickedItem.transform))
			return;

		if (clickedItem.transform.Find("Interact") && clickedItem.transform.Find("Interact").GetComponent<HouseGameInteraction>())
		{
			clickedItem.transform.Find("Interact").GetComponent<HouseGameInteraction>().isGrabbed = false;
		}

		if (canPreview)
		{
			// The Interact child must be active; tray buttons keep it hidden, so a tap in the tray
			// interacts with nothing.
			if (clickedItem.transform.Find("Interact") && clickedItem.transform.Find("Interact").gameObject.activeSelf && clickedItem.transform.Find("Interact").GetComponent<HouseGameInteraction>())
			{
				clickedItem.transform.Find("Interact").GetComponent<HouseGameInteraction>().Interact(clickedItem.Touch.position);

				var type = clickedItem.GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;
				CheckInteractBadge(type);
			}
		}
		else if (startGrab && grabbedItem != null)
		{
			var itemSprite = grabbedItem.GetComponent<tk2dSprite>();
			if (itemSprite.GetCurrentSpriteDef().name.Contains("paint") || itemSprite.GetCurrentSpriteDef().name.Contains("wp"))
			{
				var type = itemSprite.GetCurrentSpriteDef().name;

				// Paint and wallpaper apply only when dropped above the tray line and when they
				// differ from what is already applied; otherwise the button goes back to its
				// placeholder.
				if ((grabbedItem.position.y > transform.position.y + 350f) && currentPaint != type && currentWP != type)
				{
					if (type.Contains("paint"))
					{
						PaintTransition(type.Split('-')[1], grabbedItem.position);
						currentPaint = type;
					}

					if (type.Contains("wp"))
					{
						WallpaperTransition(type);
						currentWP = type;
					}

					CloseRequestBubble(grabbedItem, type);
					// destroy true: the dragged button is destroyed because paint is not placed in
					// the room, and a fresh copy takes its place in the tray.
					DuplicateItem(grabbedItem, emptyTraySlot.transform, true);

					if (emptyTraySlot != null)
					{
						GameObject btn = emptyTraySlot;
						emptyTraySlot.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCubic)
							.OnComplete(() => DestroyObject(btn));
						emptyTraySlot = null;
					}

					HideText();

				} else {
					// The button slides back to the placeholder's position, the placeholder is
					// destroyed when the slide ends, and the button shrinks back to tray size.
					if (emptyTraySlot != null)
					{
						GameObject btn = emptyTraySlot;
						grabbedItem.transform.DOLocalMove(emptyTraySlot.transform.localPosition, 0.25f).SetEase(Ease.OutCubic)
							.OnComplete(() => DestroyObject(btn));
						ScaleGrabDown();
						emptyTraySlot = null;
					}
				}

				// In the paint tutorial step, any drop above the tray line moves on to the next
				// step, even when that paint was already applied.
				if ((grabbedItem.position.y > transform.position.y + 350f) && TutorialManager.instance.GetCurrentTutorial() == "tut-house-2")
				{
					var objHouseTray = GameObject.Find("Tray");
					var objHouseTrayBtns = GameObject.Find("TrayButtons");
					var objHouseTabFloor = GameObject.Find("Tab-Floor");

					var tutData = new TutorialData("tut-house-3");
					tutData.showBox = false;
					tutData.showFade = false;
					tutData.showTargets = new [] { objHouseTray, objHouseTrayBtns };
					tutData.clickTarget = new [] { objHouseTabFloor.GetComponent<tk2dUIItem>() };

					tutData.showHand = true;
					tutData.handStart = objHouseTabFloor.transform.Find("Icon");

					TutorialManager.instance.ShowTutorial(tutData);
				}

			} else if (snapSlot != null)
			{
				CuriousSound.instance.PlaySound("slot-click");

				var type = grabbedItem.GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;
				if (type.Contains("floor"))
					AddSlot(FloorSlots, FindSlot(FloorSlots, snapSlot), FindSize(type));
				if (type.Contains("wall"))
					AddSlot(WallSlots, FindSlot(WallSlots, snapSlot), FindSize(type));
				
				Vector3 offset = FindOffset(type);
				// Unlinked from the scroller and moved onto the slot's layer, so the room and not
				// the tray owns it from now on.
				grabbedItem.GetComponent<tk2dUIItem>().ManuallySetParent(null);
				grabbedItem.SetParent(snapSlot);
				grabbedItem.SetLayerRecursive(snapSlot.gameObject.layer);
				grabbedItem.transform.SetLocalPosZ(-0.1f);
				grabbedItem.DOLocalMove(new Vector3(-offset.x, -offset.y, -0.1f), 0.25f).SetEase(Ease.OutCubic);

				CloseRequestBubble(grabbedItem, type);
				// destroy false: the placed item stays, switches to the popup handlers, and a
				// fresh copy refills the tray at the placeholder.
				DuplicateItem(grabbedItem, emptyTraySlot.transform, false);

				// A placed item shows its animated Interact child in place of its static sprite.
				if (grabbedItem.Find("Interact"))
				{
					grabbedItem.GetComponent<Renderer>().enabled = false;
					grabbedItem.Find("Interact").gameObject.SetActive(true);

				}

				if (emptyTraySlot != null)
				{
					GameObject btn = emptyTraySlot;
					emptyTraySlot.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCubic)
						.OnComplete(() => DestroyObject(btn));
					emptyTraySlot = null;
				}

				HideText();

				if (TutorialManager.instance.GetCurrentTutorial() == "tut-house-4")
				{
					var tutData = new TutorialData("tut-house-5");
					tutData.showBox = true;
					tutData.boxSize = 1250f;
					tutData.autoDismiss = true;
					tutData.useGeneralClicker = true;
					
					TutorialManager.instance.ShowTutorial(tutData);
				}

			} else {
				// Furniture dropped with no free slot returns to the tray the same way as rejected
				// paint.
				if (emptyTraySlot != null)
				{
					GameObject btn = emptyTraySlot;
					grabbedItem.transform.DOLocalMove(emptyTraySlot.transform.localPosition, 0.25f).SetEase(Ease.OutCubic)
						.OnComplete(() => DestroyObject(btn));
					ScaleGrabDown();
					emptyTraySlot = null;
				}
			}

			// The room is saved after every drag, even when nothing changed.
			SaveRoom();
		}
		
		// Cleared after every release, taps included, so the next Update moves nothing.
		snapSlot = null;
		grabbedItem = null;
		HideSlots(0.25f);
	}

	/// <summary>
	/// Fades out the intro texts if this background still has them.
	/// </summary>
	void HideText()
	{
		if (currentBackground.transform.Find("Wall/Text1"))
		{
			var txt1 = currentBackground.transform.Find("Wall/Text1").GetComponent<Text>();
			DOTween.ToAlpha(() => txt1.color, x => txt1.color = x, 0f, 0.25f).SetEase(Ease.OutCubic);
		}
		if (currentBackground.transform.Find("Wall/Text2"))
		{
			var txt2 = currentBackground.transform.Find("Wall/Text2").GetComponent<Text>();
			DOTween.ToAlpha(() => txt2.color, x => txt2.color = x, 0f, 0.25f).SetEase(Ease.OutCubic);
		}
	}

	/// <summary>
	/// Replaces the background with a new one that grows from the drop point over 1 s and covers
	/// the old one, which is destroyed when the growth ends.
	/// </summary>
	void PaintTransition(string color, Vector3 pos)
	{
		var oldBg = currentBackground;
		currentBackground = null;

		currentBackground = Instantiate(BackgroundPrefab) as GameObject;
		currentBackground.name = "Background";
		currentBackground.transform.SetParent(BackgroundContainer);
		currentBackground.transform.localPosition = new Vector3(pos.x, pos.y, 0f);

		// The new background never shows intro texts, since the room is no longer in its default
		// state.
		Destroy(currentBackground.transform.Find("Wall/Text1").gameObject);
		Destroy(currentBackground.transform.Find("Wall/Text2").gameObject);

		var bgRect = currentBackground.GetComponent<RectTransform>();
		bgRect.sizeDelta = new Vector2(0f, 0f);

		DOTween.To(() => bgRect.sizeDelta, x => bgRect.sizeDelta = x, 
			new Vector2(7000f, 7000f), 1f).SetEase(Ease.InOutSine).OnComplete(() => DestroyObject(oldBg));
		// The Wall child is offset by the negative drop position, so it stays where it was while
		// its parent grows from the drop point.
		currentBackground.transform.Find("Wall").localPosition = new Vector3(-pos.x, -pos.y, 0f);

		var wallpaper = currentBackground.transform.Find("Wall/Wallpaper").GetComponent<Image>();
		wallpaper.overrideSprite = Resources.Load<Sprite>("Games/Wallpaper/" + currentWP);
		// Uses the same wallpaper tint and material-copy steps as CreateBackground, with the
		// wallpaper kept as it is.
		if (color == "white")
		{
			wallpaper.color = new Color(0.7f, 0.7f, 0.7f, 1f);
		} else {
			wallpaper.color = new Color(1f, 1f, 1f, 1f);
		}

		var mat = Instantiate(currentBackground.transform.Find("Wall").GetComponent<Image>().material) as Material;
		var colors = GetColors(color);
		mat.SetColor("_Color", colors[0]);
		mat.SetColor("_SecondColor", colors[1]);

		TransitionWallpaperIcons(color);

		currentBackground.transform.Find("Wall").GetComponent<Image>().material = mat;
		Resources.UnloadUnusedAssets();
	}

	void WallpaperTransition(string wallpaper)
	{
		var wp = currentBackground.transform.Find("Wall/Wallpaper").GetComponent<Image>();

		// Both fades are killed first, so a second swap started within 0.5 s does not leave an old
		// fade-in running alongside the new one.
		DOTween.Kill(wp.gameObject.GetInstanceID() + "out", false);
		DOTween.Kill(wp.gameObject.GetInstanceID() + "in", false);

		// Fades out for 0.25 s, swaps the sprite when hidden, then fades back in after a 0.25 s
		// delay.
		DOTween.ToAlpha(() => wp.color, x => wp.color = x, 0f, 0.25f)
			.SetEase(Ease.OutCubic).SetId(wp.gameObject.GetInstanceID() + "out")
			.OnComplete(() => SwapWallpaper(wp, wallpaper));
		DOTween.ToAlpha(() => wp.color, x => wp.color = x, 1f, 0.25f)
			.SetEase(Ease.OutCubic).SetDelay(0.25f).SetId(wp.gameObject.GetInstanceID() + "in");
	}

	void SwapWallpaper(Image img, string wallpaper)
	{
		// The Image may have been destroyed before the fade ended, for example when a repaint
		// replaced the background; Unity objects compare equal to null once destroyed.
		if (img == null)
			return;

		img.overrideSprite = Resources.Load<Sprite>("Games/Wallpaper/" + wallpaper);
	}

	/// <summary>
	/// Cross-fades the colour overlay on every wallpaper button in the tray to match the new paint.
	/// </summary>
	void TransitionWallpaperIcons(string color)
	{
		var btns = TrayButtonContainer.GetComponentsInChildren<tk2dUIItem>(true);

		foreach (var btn in btns)
		{
			if (btn.transform.Find("Color"))
			{
				GameObject colorObj = btn.transform.Find("Color").gameObject;
				// Renaming the old overlay means later Find("Color") calls only ever see the new
				// one; z 0.2 puts it behind the new overlay at 0.1.
				colorObj.name = "OldColor";
				colorObj.transform.SetLocalPosZ(0.2f);

				var colorSprite = colorObj.GetComponent<tk2dSprite>();
				DOTween.ToAlpha(() => colorSprite.color, x => colorSprite.color = x, 0f, 0.25f)
					.SetEase(Ease.OutCubic).OnComplete(() => DestroyObject(colorObj));


				GameObject newColor = Instantiate(TrayButtonPrefab) as GameObject;
				newColor.name = "Color";
				newColor.transform.SetParent(btn.transform);
				newColor.transform.localPosition = new Vector3(0f, 0f, 0.1f);

				var wpSprite = newColor.GetComponent<tk2dSprite>();
				wpSprite.SetSprite("wp-color-" + color);
				wpSprite.color = wpSprite.color.SetAlpha(0f);
				DOTween.ToAlpha(() => wpSprite.color, x => wpSprite.color = x, 1f, 0.25f)
						.SetEase(Ease.OutCubic);
			}
		}
	}

	/// <summary>
	/// Returns the two colours set on the wall material (_Color and _SecondColor); white, or any
	/// name not listed, gives two whites.
	/// </summary>
	Color[] GetColors(string color)
	{
		Color c1 = Color.white, c2 = Color.white;

		switch (color)
		{
		case "white":
			c1 = Color.white;
			c2 = Color.white;
			break;
		case "blue":
			c1 = CuriousUtilities.GetRGBColor(140f, 230f, 223f, 1f);
			c2 = CuriousUtilities.GetRGBColor(127f, 198f, 224f, 1f);
			break;
		case "yellow":
			c1 = CuriousUtilities.GetRGBColor(255f, 250f, 161f, 1f);
			c2 = CuriousUtilities.GetRGBColor(255f, 223f, 124f, 1f);
			break;
		case "green":
			c1 = CuriousUtilities.GetRGBColor(228f, 242f, 163f, 1f);
			c2 = CuriousUtilities.GetRGBColor(154f, 217f, 145f, 1f);
			break;
		case "purple":
			c1 = CuriousUtilities.GetRGBColor(180f, 214f, 253f, 1f);
			c2 = CuriousUtilities.GetRGBColor(215f, 157f, 255f, 1f);
			break;
		case "pink":
			c1 = CuriousUtilities.GetRGBColor(253f, 171f, 157f, 1f);
			c2 = CuriousUtilities.GetRGBColor(215f, 136f, 203f, 1f);
			break;
		}

		return new Color[] { c1, c2 };
	}

	/// <summary>
	/// Shrinks the grabbed sprite back to the tray's 150-unit height, matching UpdateButtons.
	/// </summary>
	void ScaleGrabDown()
	{
		var btn = grabbedItem.GetComponent<tk2dSprite>();
		var desiredHeight = 150f;
		var scale = desiredHeight / btn.GetBounds().size.y;

		DOTween.Kill(btn.GetInstanceID() + "scale", false);
		DOTween.To(() => btn.scale, x => btn.scale = x, Vector3.one * scale, 0.25f)
			.SetEase(Ease.InOutQuint).SetId(btn.GetInstanceID() + "scale");
	}

	/// <summary>
	/// Grows the grabbed sprite to its native scale while dragged; both scale tweens share one id
	/// so each cancels the other.
	/// </summary>
	void ScaleGrabUp()
	{
		var btn = grabbedItem.GetComponent<tk2dSprite>();
		
		DOTween.Kill(btn.GetInstanceID() + "scale", false);
		DOTween.To(() => btn.scale, x => btn.scale = x, Vector3.one, 0.25f)
			.SetEase(Ease.OutQuint).SetId(btn.GetInstanceID() + "scale");
	}

	/// <summary>
	/// Same setup as HandleTrayButtonDown but for items placed in the room, with isPopupGrab set so
	/// Update frees their slots and may show the trash.
	/// </summary>
	void HandlePopupButtonDown(tk2dUIItem clickedItem)
	{
		if (DOTween.IsTweening(clickedItem.transform))
			return;

		grabbedItem = clickedItem.transform;
		startGrabPosition = (Vector2)Camera.main.ScreenToWorldPoint(clickedItem.Touch.position);
		grabOffset = startGrabPosition - (Vector2)grabbedItem.position;
		startGrab = false;
		canPreview = true;
		
		isPopupGrab = true;

		if (clickedItem.transform.Find("Interact") && clickedItem.transform.Find("Interact").GetComponent<HouseGameInteraction>())
		{
			clickedItem.transform.Find("Interact").GetComponent<HouseGameInteraction>().isGrabbed = true;
		}
	}
	
	/// <summary>
	/// On release a placed item is tapped, put back into a free slot, or thrown into the trash; the
	/// room is saved after every drag.
	/// </summary>
	void HandlePopupButtonUp(tk2dUIItem clickedItem)
	{
		if (DOTween.IsTweening(clickedItem.transform))
			return;

		if (clickedItem.transform.Find("Interact") && clickedItem.transform.Find("Interact").GetComponent<HouseGameInteraction>())
		{
			clickedItem.transform.Find("Interact").GetComponent<HouseGameInteraction>().isGrabbed = false;
		}

		if (canPreview)
		{
			// Unlike the tray handler, this does not check that the Interact child is active,
			// since placed items show it.
			if (clickedItem.transform.Find("Interact") && clickedItem.transform.Find("Interact").GetComponent<HouseGameInteraction>())
			{
				clickedItem.transform.Find("Interact").GetComponent<HouseGameInteraction>().Interact(clickedItem.Touch.position);

				var type = clickedItem.GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;
				CheckInteractBadge(type);
			}
		}
		else if (grabbedItem != null)
		{
			// Update already freed the old slots when the drag began, so this marks the new span
			// as occupied.
			if (snapSlot != null)
			{
				CuriousSound.instance.PlaySound("slot-click");

				var type = grabbedItem.GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;
				if (type.Contains("floor"))
					AddSlot(FloorSlots, FindSlot(FloorSlots, snapSlot), FindSize(type));
				if (type.Contains("wall"))
					AddSlot(WallSlots, FindSlot(WallSlots, snapSlot), FindSize(type));
				
				Vector3 offset = FindOffset(type);
				grabbedItem.GetComponent<tk2dUIItem>().ManuallySetParent(null);
				grabbedItem.SetParent(snapSlot);
				grabbedItem.transform.SetLocalPosZ(-0.1f);
				grabbedItem.DOLocalMove(new Vector3(-offset.x, -offset.y, -0.1f), 0.25f).SetEase(Ease.OutCubic);
			} else {
				// Anywhere that is not a free slot counts as the trash: the item flies to 200
				// units right of the trash while shrinking to a quarter, then is destroyed.
				CuriousSound.instance.PlaySound("whoosh-1");

				// A non-absolute emotion bubble is a child of the item and is destroyed with it,
				// so the flag has to be cleared here for the timer to open new bubbles.
				CheckBubbleTrashed(grabbedItem);
				var item = grabbedItem.gameObject;
				grabbedItem.SetParent(Trash);
				grabbedItem.DOMove(Trash.position + (Vector3.right * 200f), 0.25f).SetEase(Ease.OutCubic).OnComplete(() => DestroyObject(item));
				grabbedItem.DOScale(Vector3.one * 0.25f, 0.25f).SetEase(Ease.OutCubic);
			}

			SaveRoom();
		}

		snapSlot = null;
		grabbedItem = null;
		HideSlots(0.25f);
		HideTrash();
	}

	/// <summary>
	/// Turns the dragged tray button into a room item and puts a fresh copy of it into the tray at
	/// the placeholder's position.
	/// </summary>
	void DuplicateItem(Transform item, Transform slot, bool destroy = false)
	{
		var oldBtn = item.GetComponent<tk2dUIItem>();
		// The old button's handlers switch from the tray pair to the popup pair, so later presses
		// treat it as a placed item.
		oldBtn.OnDownUIItem -= HandleTrayButtonDown;
		oldBtn.OnReleaseUIItem -= HandleTrayButtonUp;
		oldBtn.OnDownUIItem += HandlePopupButtonDown;
		oldBtn.OnReleaseUIItem += HandlePopupButtonUp;

		var newItem = Instantiate(item.gameObject) as GameObject;
		newItem.name = item.name;
		newItem.transform.SetParent(TrayButtonContainer);
		// The copy is made from the item as it is now, which may already be on its slot's layer.
		newItem.SetLayerRecursive(TrayButtonContainer.gameObject.layer);
		// The copy goes where the placeholder is, pops in from zero scale, and is sized to 150
		// units tall like the other tray buttons.
		newItem.transform.localPosition = slot.localPosition;
		newItem.transform.localScale = Vector3.zero;
		var newSprite = newItem.GetComponent<tk2dSprite>();
		var spriteScale = 150f / newSprite.GetBounds().size.y;
		newSprite.scale = Vector3.one * spriteScale;

		newItem.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack);
		
		var newBtn = newItem.GetComponent<tk2dUIItem>();
		newBtn.OnDownUIItem += HandleTrayButtonDown;
		newBtn.OnReleaseUIItem += HandleTrayButtonUp;
		newBtn.ManuallySetParent(TrayScroller.backgroundUIItem);

		// The old button's collider is replaced, with wall items again getting solid colliders and
		// all others trigger colliders.
		Destroy(oldBtn.GetComponent<BoxCollider2D>());
		var item2D = oldBtn.gameObject.AddComponent<BoxCollider2D>();
		if (oldBtn.GetComponent<tk2dSprite>().GetCurrentSpriteDef().name.Contains("wall"))
		{
			item2D.isTrigger = false;
		} else {
			item2D.isTrigger = true;
		}

		// Used for paint and wallpaper, where only the tray copy should remain.
		if (destroy)
			Destroy(item.gameObject);
	}

	void CreateEmptyTraySlot(Transform item)
	{
		// Only one placeholder exists at a time; a second call while one exists does nothing.
		if (emptyTraySlot != null)
			return;

		var itemSprite = item.GetComponent<tk2dSprite>();

		emptyTraySlot = Instantiate(EmptyTraySlotPrefab) as GameObject;
		emptyTraySlot.name = "EmptySlot";
		emptyTraySlot.transform.SetParent(TrayButtonContainer);
		emptyTraySlot.transform.localPosition = item.localPosition;
		emptyTraySlot.SetLayerRecursive(TrayButtonContainer.gameObject.layer);

		var slotSprite = emptyTraySlot.GetComponent<tk2dSprite>();
		slotSprite.SetSprite(itemSprite.GetCurrentSpriteDef().name);
		// The placeholder copies the button's sprite and scale, tinted black at 5% alpha so only a
		// faint outline shows.
		slotSprite.color = new Color(0f, 0f, 0f, 0.05f);
		slotSprite.scale = itemSprite.scale;
	}

	void ShowTrash()
	{
		// Update calls this every frame during a drag, so the flag keeps the slide from restarting
		// each time.
		if (isTrash)
			return;

		isTrash = true;
		
		DOTween.Kill(Trash, false);
		// Slides the trash in to x 0 and lifts its lid to 50; HideTrash reverses this to 200 and
		// 36.
		Trash.DOLocalMoveX(0f, 0.5f, false).SetEase(Ease.OutCubic);

		var Top = Trash.Find("Icon/Top");
		DOTween.Kill(Top, false);
		Top.DOLocalMoveY(50f, 0.5f, false).SetEase(Ease.OutCubic);
	}

	void HideTrash()
	{
		if (!isTrash)
			return;
		
		isTrash = false;
		
		DOTween.Kill(Trash, false);
		Trash.DOLocalMoveX(200f, 0.5f, false).SetEase(Ease.OutCubic);
		
		var Top = Trash.Find("Icon/Top");
		DOTween.Kill(Top, false);
		Top.DOLocalMoveY(36f, 0.5f, false).SetEase(Ease.OutCubic);
	}


	void Timers()
	{
		// No bubbles appear during the tutorial, only once the house section is complete.
		if (!SaveManager.CheckSectionComplete("house"))
			return;

		//Grumpy Timer
		if (grumpyIcon != null)
		{
			// After grumpyTime the icon shrinks, swaps its sprite at zero scale, then grows back.
			grumpyTimer += Time.deltaTime;
			if (grumpyTimer >= grumpyTime)
			{
				tk2dSprite sprite = grumpyIcon;
				grumpyIcon.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCubic)
					.OnComplete(() => ChangeGrumpyIcon(sprite));
				grumpyIcon.transform.DOScale(Vector3.one, 0.25f).SetDelay(0.25f).SetEase(Ease.OutCubic);
				// Clearing the reference makes the swap happen only once per icon.
				grumpyIcon = null;
			}
		}

		//Bubble Timer
		if (!isBubble && grabbedItem == null)
		{
			// The request timer only runs while no bubble is open and nothing is being dragged.
			requestTimer += Time.deltaTime;
			if (requestTimer >= requestTime)
			{
				requestTimer = 0f;
				requestTime = UnityEngine.Random.Range(4f, 8f);

				// About half the time it asks for a new item; otherwise an existing item reacts.
				if (Random.value > 0.5f)
				{
					OpenRequestBubble();
				} else {
					OpenRemoveBubble();
				}
			}
		}
	}

	/// <summary>
	/// The sprite can be destroyed before the tween ends, for example when its item is trashed.
	/// </summary>
	void ChangeGrumpyIcon(tk2dSprite sprite)
	{
		if (sprite == null)
			return;

		MakerAPI.instance.PlayResponseBucket(MakerResponseBucket.eGrumpy_medium);
		sprite.SetSprite("eGrumpy");
	}

	/// <summary>
	/// Picks a placed item to react: each filled floor slot is tried in order with a 50% chance,
	/// then the wall slots; if none is picked, no bubble opens and the timer starts again.
	/// </summary>
	void OpenRemoveBubble()
	{
		Transform item = null;

		if (item == null)
		{
			foreach (HouseGameSlot slot in FloorSlots)
			{
				// A two-slot item has its child only in its first slot, so only that slot can pick
				// it.
				if (Random.value > 0.5f && slot.transform.childCount > 0)
				{
					item = slot.transform.GetChild(0);
					break;
				}
			}
		}


		if (item == null)
		{
			foreach (HouseGameSlot slot in WallSlots)
			{
				if (Random.value > 0.5f && slot.transform.childCount > 0)
				{
					item = slot.transform.GetChild(0);
					break;
				}
			}
		}

		if (item != null)
		{
			// About 30% of picks show discomfort for 15 s (and later turn grumpy); the rest show
			// excitement for 3 s.
			if (Random.value <= 0.3f)
			{
				OpenBubble(item, "eUncomfortable", true, false, 15f);
			} else {
				OpenBubble(item, "eExcited", true, false, 3f);
			}
		}
	}

	/// <summary>
	/// Shows an emotion bubble next to an item and plays the matching response; absolute places it
	/// at the item's world position instead of parenting it to the item.
	/// </summary>
	void OpenBubble(Transform item, string emotion, bool autoDismiss = false, bool absolute = false, float dismissTime = 3f)
	{
		switch (emotion)
		{
		case "eExcited":
			MakerAPI.instance.PlayResponseBucket(MakerResponseBucket.eExcited_medium);
			break;
		case "eSad":
			MakerAPI.instance.PlayResponseBucket(MakerResponseBucket.eSad_medium);
			break;
		case "eUncomfortable":
			MakerAPI.instance.PlayResponseBucket(MakerResponseBucket.eAnnoyed_medium);
			break;
		}

		isBubble = true;

		var itemSprite = item.GetComponent<tk2dSprite>();
		// The offset is half the sprite's half-size, a quarter of its width and height, toward the
		// room's centre.
		Vector3 pos = new Vector3(-itemSprite.GetBounds().extents.x * 0.5f, itemSprite.GetBounds().extents.y * 0.5f, 0f);
		Vector3 scale = new Vector3(1f, -1f, 1f);

		// Items left of x 0 get the bubble mirrored to their right, and items above y 0 get it
		// flipped below. Example: an item at (-300, 200) gets pos (+e.x/2, -e.y/2) and scale (-1,
		// 1).
		if (item.position.x < 0f)
		{
			pos.x = itemSprite.GetBounds().extents.x * 0.5f;
			scale.x = -1f;
		}
		if (item.position.y > 0f)
		{
			pos.y = -itemSprite.GetBounds().extents.y * 0.5f;
			scale.y = 1f;
		}

		GameObject Bubble = Instantiate(BubblePrefab) as GameObject;
		Bubble.name = "Bubble";
		if (absolute)
		{
			// Absolute bubbles are used for paint and wallpaper, whose dragged button is destroyed
			// right after (see CloseRequestBubble).
			Bubble.transform.position = item.position;
			Bubble.transform.SetPosZ(-25f);
		} else {
			Bubble.transform.SetParent(item);
			Bubble.transform.localPosition = pos;
			Bubble.transform.SetPosZ(-25f);
		}
		Bubble.transform.localScale = scale;

		var holder1 = Bubble.transform.Find("Holder1/Bubble");
		var holder2 = Bubble.transform.Find("Holder2/Bubble");
		var holder3 = Bubble.transform.Find("Holder3/Bubble");

		holder1.localScale = Vector3.zero;
		holder2.localScale = Vector3.zero;
		holder3.localScale = Vector3.zero;

		var icon = holder3.Find("Icon").GetComponent<tk2dSprite>();
		icon.SetSprite(emotion);
		// Giving the icon the bubble's own scale cancels the mirroring, since -1 × -1 = 1, so the
		// emotion is never drawn mirrored.
		icon.scale = scale;

		// Only the discomfort icon is tracked, to start the grumpy timer.
		if (emotion == "eUncomfortable")
		{
			grumpyIcon = icon;
			grumpyTimer = 0f;
		}

		var bt = 0.5f; //bubble timer

		DOTween.Kill(holder1, false);
		DOTween.Kill(holder2, false);
		DOTween.Kill(holder3, false);
		// The three parts pop in 0.25 s apart, the one holding the icon first, each rising 100
		// units as it grows.
		holder3.DOLocalMoveY(100f, bt, false).SetEase(Ease.OutSine).From(true);
		holder3.DOScale(Vector3.one, bt).SetEase(Ease.OutSine);
		holder2.DOLocalMoveY(100f, bt, false).SetEase(Ease.OutSine).From(true).SetDelay(bt * 0.5f);
		holder2.DOScale(Vector3.one, bt).SetEase(Ease.OutSine).SetDelay(bt * 0.5f);
		holder1.DOLocalMoveY(100f, bt, false).SetEase(Ease.OutSine).From(true).SetDelay(bt * 1f);
		holder1.DOScale(Vector3.one, bt).SetEase(Ease.OutSine).SetDelay(bt * 1f);

		if (autoDismiss)
		{
			float dt = dismissTime;
			// After dismissTime they shrink away; holder1 ends last, and its completion clears
			// isBubble.
			holder3.DOLocalMove(Vector3.up * 100f, bt, false).SetEase(Ease.InSine).SetDelay(dt + (bt * 0.25f));
			holder3.DOScale(Vector3.zero, bt).SetEase(Ease.InSine).SetDelay(dt + (bt * 0.25f));

			holder2.DOLocalMove(Vector3.up * 100f, bt, false).SetEase(Ease.InSine).SetDelay(dt + (bt * 0.25f));
			holder2.DOScale(Vector3.zero, bt).SetEase(Ease.InSine).SetDelay(dt + (bt * 0.25f));

			holder1.DOLocalMove(Vector3.up * 100f, bt, false).SetEase(Ease.InSine).SetDelay(dt + (bt * 0.5f));
			holder1.DOScale(Vector3.zero, bt).SetEase(Ease.InSine).SetDelay(dt + (bt * 0.5f))
				.OnComplete(() => DestroyBubble(Bubble));
		}
	}

	void CheckBubbleTrashed(Transform item)
	{
		// Only a bubble parented to the item, named "Bubble", counts; absolute ones are not found
		// here.
		if (item.transform.Find("Bubble"))
			isBubble = false;
	}

	void DestroyBubble(GameObject obj)
	{
		isBubble = false;
		Destroy(obj);
	}

	/// <summary>
	/// Picks a requestable item from every type, minus the applied paint and wallpaper and the
	/// types already placed. The list starts with 31 entries (10 + 11 + 10).
	/// </summary>
	string GetRandomItem()
	{
		List<string> list = new List<string>();
		foreach (var p in Paint)
		{
			list.Add(p.type);
		}
		foreach (var p in Floor)
		{
			list.Add(p.type);
		}
		foreach (var p in Wall)
		{
			list.Add(p.type);
		}

		if (list.Contains(currentPaint))
			list.Remove(currentPaint);
		if (list.Contains(currentWP))
			list.Remove(currentWP);

		// Each placed slot removes its type once; a type placed twice is removed on the first
		// match and the second Remove finds nothing.
		foreach (var slot in FloorSlots)
		{
			if (slot.transform.childCount > 0)
			{
				string type = slot.transform.GetChild(0).GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;
				if (list.Contains(type))
					list.Remove(type);
			}
		}
		foreach (var slot in WallSlots)
		{
			if (slot.transform.childCount > 0)
			{
				string type = slot.transform.GetChild(0).GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;
				if (list.Contains(type))
					list.Remove(type);
			}
		}

		// The integer Random.Range excludes its upper bound, so any index from 0 to Count - 1 can
		// be picked.
		return list[Random.Range(0, list.Count)];
	}
	/// <summary>
	/// Shows a request bubble for a random item; it stays open until CloseRequestBubble handles the
	/// next placement.
	/// </summary>
	public void OpenRequestBubble()
	{
		if (requestBubble != null)
			return;

		// Both guards together let only one request be open at a time.
		if (!string.IsNullOrEmpty(requestedItem))
			return;

		requestedItem = GetRandomItem();
		isBubble = true;

		requestBubble = Instantiate(BubblePrefab) as GameObject;
		requestBubble.name = "Bubble";
		requestBubble.transform.SetParent(RequestBubbleContainer);
		requestBubble.transform.localPosition = new Vector3(0f, 0f, -25f);
		// The bubble mirrors according to which side of x 0 this object is on.
		requestBubble.transform.localScale = new Vector3((transform.position.x > 0f) ? 1f : -1f, 1f, 1f);

		var holder1 = requestBubble.transform.Find("Holder1/Bubble");
		var holder2 = requestBubble.transform.Find("Holder2/Bubble");
		var holder3 = requestBubble.transform.Find("Holder3/Bubble");
		
		holder1.localScale = Vector3.zero;
		holder2.localScale = Vector3.zero;
		holder3.localScale = Vector3.zero;
		
		var icon = holder3.Find("Icon").GetComponent<tk2dSprite>();
		icon.SetSprite(requestedItem);
		// The icon is fitted into a 175-unit box while keeping its aspect ratio. Example: a 350 ×
		// 200 icon gives 0.5 and 0.875, and the smaller, 0.5, is used.
		var scaleX = (175f / icon.GetBounds().size.x);
		var scaleY = (175f / icon.GetBounds().size.y);
		var iconScale = (scaleX < scaleY) ? scaleX : scaleY;
		holder3.Find("Icon").localScale = new Vector3(requestBubble.transform.localScale.x * iconScale, iconScale, 1f);

		// Requested wallpaper shows the current paint colour behind it, like the tray buttons.
		if (requestedItem.Contains("wp"))
		{
			GameObject colorObj = Instantiate(TrayButtonPrefab) as GameObject;
			colorObj.name = "Color";
			colorObj.transform.SetParent(holder3.Find("Icon"));
			colorObj.transform.localPosition = new Vector3(0f, 0f, 0.1f);
			
			var sprite = colorObj.GetComponent<tk2dSprite>();
			sprite.SetSprite("wp-color-" + currentPaint.Split('-')[1]);
			sprite.color = sprite.color.SetAlpha(1f);
		}
		
		var bt = 0.5f; //bubble timer

		DOTween.Kill(holder1, false);
		DOTween.Kill(holder2, false);
		DOTween.Kill(holder3, false);
		holder3.DOLocalMoveY(100f, bt, false).SetEase(Ease.OutSine).From(true);
		holder3.DOScale(Vector3.one, bt).SetEase(Ease.OutSine);
		holder2.DOLocalMoveY(100f, bt, false).SetEase(Ease.OutSine).From(true).SetDelay(bt * 0.5f);
		holder2.DOScale(Vector3.one, bt).SetEase(Ease.OutSine).SetDelay(bt * 0.5f);
		holder1.DOLocalMoveY(100f, bt, false).SetEase(Ease.OutSine).From(true).SetDelay(bt * 1f);
		holder1.DOScale(Vector3.one, bt).SetEase(Ease.OutSine).SetDelay(bt * 1f);
	}

	/// <summary>
	/// Called on every committed placement or applied paint; if a request is open, the item reacts
	/// and the request bubble closes.
	/// </summary>
	void CloseRequestBubble(Transform item, string type)
	{
		if (requestBubble == null)
			return;

		// Cleared before OpenBubble, which sets it again for the reaction bubble.
		isBubble = false;

		if (type == requestedItem)
		{
			// A match gets excitement; a wrong paint gets sadness, and wrong furniture gets 15 s
			// of discomfort that turns grumpy. Paint reactions are absolute because that button is
			// destroyed right after.
			if (type.Contains("paint") || type.Contains("wp"))
			{
				OpenBubble(item, "eExcited", true, true, 3f);
			} else {
				OpenBubble(item, "eExcited", true, false, 3f);
			}
		} else {
			if (type.Contains("paint") || type.Contains("wp"))
			{
				OpenBubble(item, "eSad", true, true, 3f);
			} else {
				OpenBubble(item, "eUncomfortable", true, false, 15f);
			}
		}
		requestedItem = string.Empty;

		GameObject bubble = requestBubble;

		var holder1 = bubble.transform.Find("Holder1/Bubble");
		var holder2 = bubble.transform.Find("Holder2/Bubble");
		var holder3 = bubble.transform.Find("Holder3/Bubble");

		var bt = 0.25f; //bubble timer

		DOTween.Kill(holder1, false);
		DOTween.Kill(holder2, false);
		DOTween.Kill(holder3, false);
		holder3.DOLocalMove(Vector3.up * 100f, bt, false).SetEase(Ease.InSine);
		holder3.DOScale(Vector3.zero, bt).SetEase(Ease.InSine);
		holder2.DOLocalMove(Vector3.up * 100f, bt, false).SetEase(Ease.InSine).SetDelay(bt * 0.25f);
		holder2.DOScale(Vector3.zero, bt).SetEase(Ease.InSine).SetDelay(bt * 0.25f);
		holder1.DOLocalMove(Vector3.up * 100f, bt, false).SetEase(Ease.InSine).SetDelay(bt * 0.5f);
		// Closes in 0.25 s with the three parts staggered, then the bubble is destroyed.
		holder1.DOScale(Vector3.zero, bt).SetEase(Ease.InSine).SetDelay(bt * 0.5f).OnComplete(() => DestroyObject(bubble));

		// Cleared right away, so a new request can open as soon as the timer fires again.
		requestBubble = null;
	}

	/// <summary>
	/// Shades every empty slot of the given kind at 10% black; filled slots keep whatever shade
	/// they already have.
	/// </summary>
	void ShowSlots(string type)
	{
		if (type.Contains("floor"))
		{
			foreach (var slot in FloorSlots)
			{
				// Each slot tween is keyed by the slot object's id, so ShowSlots, HideSlots and
				// ErrorSlots always cancel each other.
				if (!slot.isFilled)
				{
					var sprite = slot.GetComponent<tk2dSprite>();
					DOTween.Kill(sprite.gameObject.GetInstanceID(), false);
					DOTween.To(() => sprite.color, x => sprite.color = x, new Color(0f, 0f, 0f, 0.1f), 0.25f)
						.SetEase(Ease.OutCubic).SetId(sprite.gameObject.GetInstanceID());
				}
			}
		}
		
		if (type.Contains("wall"))
		{
			foreach (var slot in WallSlots)
			{
				if (!slot.isFilled)
				{
					var sprite = slot.GetComponent<tk2dSprite>();
					DOTween.Kill(sprite.gameObject.GetInstanceID(), false);
					DOTween.To(() => sprite.color, x => sprite.color = x, new Color(0f, 0f, 0f, 0.1f), 0.25f)
						.SetEase(Ease.OutCubic).SetId(sprite.gameObject.GetInstanceID());
				}
			}
		}
	}

	/// <summary>
	/// Makes every floor and wall slot transparent; a time of 0 applies it at once.
	/// </summary>
	void HideSlots(float animTime = 0.25f)
	{
		foreach (var slot in FloorSlots)
		{
			var sprite = slot.GetComponent<tk2dSprite>();
			DOTween.Kill(sprite.gameObject.GetInstanceID(), false);
			DOTween.To(() => sprite.color, x => sprite.color = x, new Color(0f, 0f, 0f, 0f), animTime)
				.SetEase(Ease.OutCubic).SetId(sprite.gameObject.GetInstanceID());
		}
		
		foreach (var slot in WallSlots)
		{
			var sprite = slot.GetComponent<tk2dSprite>();
			DOTween.Kill(sprite.gameObject.GetInstanceID(), false);
			DOTween.To(() => sprite.color, x => sprite.color = x, new Color(0f, 0f, 0f, 0f), animTime)
				.SetEase(Ease.OutCubic).SetId(sprite.gameObject.GetInstanceID());
		}
	}

	/// <summary>
	/// Shades the slots of a rejected span at 20% black, skipping indices past the end of the
	/// array.
	/// </summary>
	void ErrorSlots(HouseGameSlot[] array, int slot, int size)
	{
		for (int i = 0; i < size; i++)
		{
			if (slot + i < array.Length)
			{
				var sprite = array[slot + i].GetComponent<tk2dSprite>();
				DOTween.Kill(sprite.gameObject.GetInstanceID(), false);
				DOTween.To(() => sprite.color, x => sprite.color = x, new Color(0f, 0f, 0f, 0.2f), 0.25f)
					.SetEase(Ease.OutCubic).SetId(sprite.gameObject.GetInstanceID());
			}
		}
	}

	#endregion
}
