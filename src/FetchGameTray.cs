/*
 * Builds a wrap-around horizontal tray of toy and treat sprites. The player drags the tray to
 * browse and flicks an item upward to throw it. Start spawns one item per entry of items under the
 * Content child. Each frame, Update eases Content toward either the pointer or a snap target,
 * shrinks and lowers items by their distance from world x 0, and moves items that pass ±2500 to
 * the opposite end. A press on the tray background starts a scroll and a press on an item starts a
 * grab; Update uses the drag angle to decide which one the gesture becomes. Releasing an item
 * after an upward drag clones it as a physics body, hides the tray, and trails pooled particles
 * behind the clone each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class FetchGameTray : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the most recently awakened tray is the one reachable here.
	/// </summary>
	public static FetchGameTray instance;
	public GameObject ParticlePrefab;
	public GameObject ItemPrefab;
	public GameObject DotPrefab;
	public FetchGameToyLocation ToyLocation;
	public FetchGameLock Lockin;
	/// <summary>
	/// The item snapped to the centre. Only a grab on this item can turn into a throw.
	/// </summary>
	[HideInInspector]
	public Transform focusedItem;

	/// <summary>
	/// Ring index into dragParticlePool. It goes back to 0 after the last slot.
	/// </summary>
	private int currentDragParticle;
	private GameObject[] dragParticlePool;
	private Transform content;
	private List<Transform> scrollItems;
	/// <summary>
	/// Set on every press and cleared as soon as the drag commits to either a throw or a scroll, so
	/// one press can become only one of them.
	/// </summary>
	private bool canThrow;
	/// <summary>
	/// Cleared while a throw grab is held, so Content stops following the pointer.
	/// </summary>
	private bool canScroll;
	private bool isScrolling;
	/// <summary>
	/// Set once horizontal travel reaches 30 units. On release this makes the tray snap to the
	/// nearest item rather than centre the tapped one.
	/// </summary>
	private bool didScroll;
	private float lastCanvasDelta;
	private bool startGrab;
	private Transform grabbedItem;
	private Transform middleItem;
	private bool willThrow;
	private float throwPower;
	private GameObject thrownItem;
	/// <summary>
	/// Five aim dots, created lazily by DrawLine and shrunk away when out of range.
	/// </summary>
	private Transform[] dots = new Transform[5];
	private Vector2 startCanvasPosition = Vector2.zero;
	private Vector2 startMousePosition = Vector2.zero;
	/// <summary>
	/// Lerp rate while dragging. The idle snap in Update uses 5 instead.
	/// </summary>
	private float dragSpeed = 20f;
	private Vector2 currPos = Vector2.zero;
	private Vector2 startGrabPosition = Vector2.zero;
	/// <summary>
	/// World-unit distance the pointer must move from startGrabPosition before Update classifies
	/// the grab.
	/// </summary>
	private float grabThreshold = 20f;
	private Vector2 throwDirection = Vector2.zero;
	/// <summary>
	/// Both the sprite names and the left-to-right starting order of the tray.
	/// </summary>
	private string[] items = new string[] { "toy-duck", "toy-football", "toy-rope", "toy-tennisball", "toy-tire", "treat-bacon", "treat-bone", "treat-cookie", "treat-dentastick", "treat-steak" };

	public FetchGameTray() {}

	public string[] GetItems()
	{
		return items;
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		CreateDragParticlePool();
		content = transform.Find("Content");
		
		// With 500 spacing and ten names, items start at Content-local x -2500, -2000 … 2000.
		float itemSpacing = 500f;
		float startX = -itemSpacing * 5f;
		int index = 0;
		scrollItems = new List<Transform>();
		foreach (string itemName in items)
		{
			GameObject item = Instantiate<GameObject>(ItemPrefab);
			item.name = "Item";
			item.transform.SetParent(content);
			item.transform.localPosition = new Vector3(startX + index * itemSpacing, 0f, -1f);
			scrollItems.Add(item.transform);
			
			tk2dSprite sprite = item.GetComponent<tk2dSprite>();
			sprite.SetSprite(itemName);
			
			tk2dUIItem uiItem = item.GetComponent<tk2dUIItem>();
			// These per-item handlers are separate from the tray's own scroll handlers added in
			// OnEnable.
			uiItem.OnDownUIItem += HandleItemDown;
			uiItem.OnReleaseUIItem += HandleItemRelease;
			index++;
		}
		
		// Chooses the item nearest world x 0 as the first focus and snap target.
		currPos = FindSnapPosition();
	}

	void OnEnable()
	{
		// Subscribed per enable and removed in OnDisable, so repeated enable cycles do not stack
		// the handlers.
		GetComponent<tk2dUIItem>().OnDownUIItem += HandleScrollDown;
		GetComponent<tk2dUIItem>().OnReleaseUIItem += HandleScrollRelease;
	}

	void OnDisable()
	{
		GetComponent<tk2dUIItem>().OnDownUIItem -= HandleScrollDown;
		GetComponent<tk2dUIItem>().OnReleaseUIItem -= HandleScrollRelease;
	}

	void Update()
	{
		// While a clone is in flight, one trail particle is spawned each frame.
		if (thrownItem != null)
		{
			DragParticles(thrownItem.transform);
		}
		
		//Items drop and shrink the further they are from the middle
		float maxDrop = -85f;
		// Example: an item 200 units from centre gets scale 0.7 + 0.3 × 0.5 = 0.85 and y = -85 ×
		// 0.5 = -42.5. Past 400 units it stays at 0.7 and -85. Distance is measured in world x,
		// but y is set locally.
		float minScale = 0.7f;
		float scaleRange = 1f - minScale;
		float falloffDistance = 400f;
		foreach (Transform item in scrollItems)
		{
			float distance = Mathf.Abs(item.position.x);
			float scale = minScale;
			float posY = maxDrop;
			if (distance <= falloffDistance)
			{
				scale = minScale + scaleRange * (1f - distance / falloffDistance);
				posY = maxDrop * (distance / falloffDistance);
			}
			CuriousUtilities.SetLocalPosY(item, posY);
			item.localScale = Vector3.one * scale;
		}
		
		// The target is the start canvas x minus the pointer's travel. For example, pressing at x
		// 100 and dragging to x -200 gives delta.x 300, so the target is 300 left of the start.
		// The y value stays unchanged.
		if (isScrolling && canScroll)
		{
			TriggerScrollSound();
			
			Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector2 delta = startMousePosition - mousePos;
			Vector2 targetPos = new Vector2(startCanvasPosition.x - delta.x, startCanvasPosition.y);
			// Unlocks only once per press, the first time the drag passes 30 units.
			if (Mathf.Abs(delta.x) >= 30f && !didScroll)
			{
				Lockin.Unlock();
				didScroll = true;
			}
			
			lastCanvasDelta = targetPos.x - content.localPosition.x;
			content.localPosition = Vector3.Lerp(content.localPosition, targetPos, Time.deltaTime * dragSpeed);
		}
		else
		{
			// When not dragging, Content eases toward currPos, the last snap or tap target.
			content.localPosition = Vector3.Lerp(content.localPosition, currPos, Time.deltaTime * 5f);
		}
		
		//Wrap items around to keep the tray endless
		foreach (Transform item in scrollItems)
		{
			// Thresholds use world x but placement uses local x. A wrapped item goes 500 beyond
			// the current end item, which keeps the 500 spacing.
			if (item.position.x > 2500f)
			{
				CuriousUtilities.SetLocalPosX(item, FindLeftItem().localPosition.x - 500f, false);
			}
			if (item.position.x < -2500f)
			{
				CuriousUtilities.SetLocalPosX(item, FindRightItem().localPosition.x + 500f, false);
			}
		}
		
		// Only a press on the centred item is examined as a possible throw.
		if (grabbedItem != null && grabbedItem == focusedItem)
		{
			Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			float distance = Vector2.Distance(mousePos, startGrabPosition);
			// Vector2.Angle is unsigned, so 0–70 accepts drags within 70° of straight up on either
			// side.
			float angle = Vector2.Angle(mousePos - startGrabPosition, Vector2.up);
			if (!startGrab)
			{
				if (distance >= grabThreshold)
				{
					// Commits to a throw. Scrolling and further classification stop, and the
					// tray's own press is released.
					if (angle >= 0f && angle <= 70f && canThrow)
					{
						startGrab = true;
						canScroll = false;
						canThrow = false;
						GetComponent<tk2dUIItem>().Release();
					}
					else
					{
						// Any other direction commits this press to scrolling, so later upward
						// movement cannot turn it into a throw.
						canThrow = false;
						canScroll = true;
					}
				}
			}
			else
			{
				DrawLine();
			}
		}
		else
		{
			// With no centred item held, scrolling is always allowed.
			canScroll = true;
		}
	}

	/// <summary>
	/// Same test Update uses: true while the centred item is held.
	/// </summary>
	public bool GetGrabbing()
	{
		return grabbedItem != null && grabbedItem == focusedItem;
	}

	void CreateDragParticlePool()
	{
		currentDragParticle = 0;
		GameObject container = new GameObject("Drag Particles");
		// Fifty particles are reused round-robin. If more than 50 are live at once, the oldest is
		// restarted.
		dragParticlePool = new GameObject[50];
		for (int i = 0; i < dragParticlePool.Length; i++)
		{
			GameObject particle = Instantiate<GameObject>(ParticlePrefab);
			particle.transform.SetParent(container.transform);
			particle.SetActive(false);
			dragParticlePool[i] = particle;
		}
	}

	public void DragParticles(Transform item)
	{
		// Takes the current slot, then advances the ring index.
		GameObject obj = dragParticlePool[currentDragParticle];
		currentDragParticle++;
		if (currentDragParticle >= dragParticlePool.Length)
		{
			currentDragParticle = 0;
		}
		
		obj.SetActive(true);
		obj.name = "Particle";
		CuriousUtilities.SetLayerRecursive(obj, item.gameObject.layer);
		
		// Kills the transform tween and the id-tagged fade, so a reused particle's old OnComplete
		// cannot deactivate it during its new fade.
		DOTween.Kill(obj.transform);
		DOTween.Kill(obj.GetInstanceID());
		
		// The int overload gives offsets from -75 to 74.
		Vector3 offset = new Vector3(Random.Range(-75, 75), Random.Range(-75, 75), 0f);
		Vector3 itemPos = item.position;
		itemPos.z += 0.1f;
		obj.transform.position = itemPos + offset;
		obj.transform.localScale = Vector3.one * Random.Range(0.3f, 1f);
		
		tk2dSprite sprite = obj.GetComponent<tk2dSprite>();
		// Range(1, 5) on ints yields 1–4.
		sprite.SetSprite("particle" + Random.Range(1, 5));
		sprite.color = CuriousUtilities.GetRGBColor(255f, 235f, 125f, 0.2f);
		
		obj.transform.DORotate(new Vector3(0f, 0f, Random.Range(-360, 360)), 1f).SetEase(Ease.OutCubic);
		// Fades alpha to 0 over one second, then deactivates. The id matches the Kill call above.
		DOTween.ToAlpha(() => sprite.color, x => sprite.color = x, 0f, 1f).SetEase(Ease.OutCubic).OnComplete(() => DisableDragParticle(obj)).SetId(obj.GetInstanceID());
	}

	void DisableDragParticle(GameObject obj)
	{
		obj.SetActive(false);
	}

	void DrawLine()
	{
		Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		float dotSpacing = 250f;
		float distance = Vector2.Distance(mousePos, startGrabPosition);
		// A throw is armed only while the pointer is above the grab start. throwPower is the raw
		// distance here and is clamped later.
		float heightDiff = mousePos.y - startGrabPosition.y;
		Vector2 direction = mousePos - startGrabPosition;
		direction.Normalize();
		
		if (heightDiff > 0f)
		{
			willThrow = true;
			throwDirection = direction;
			throwPower = distance;
		}
		else
		{
			willThrow = false;
		}
		
		for (int i = 0; i < dots.Length; i++)
		{
			// dotDistance is i × (250 − 25i), which gives 0, 225, 400, 525 and 600. Dot i appears
			// once the drag reaches that distance.
			float dotDistance = i * (dotSpacing - dotSpacing * (i * 0.1f));
			if (distance >= dotDistance && heightDiff > 0f)
			{
				if (dots[i] == null)
				{
					dots[i] = Instantiate<GameObject>(DotPrefab).transform;
					dots[i].name = "Dot";
					dots[i].SetParent(transform);
					dots[i].localScale = Vector3.zero;
					dots[i].position = (Vector2)grabbedItem.position + direction * dotDistance;
					CuriousUtilities.SetPosZ(dots[i], 5f);
					// Scales go 0.5 down to 0.1 and alphas go 0.25 down to 0.05 as i rises, so
					// farther dots look fainter.
					dots[i].DOScale(Vector3.one * (0.5f - i * 0.1f), 0.25f).SetEase(Ease.OutBack);
					
					tk2dSprite sprite = dots[i].GetComponent<tk2dSprite>();
					sprite.color = CuriousUtilities.GetRGBColor(255f, 191f, 108f, 0.25f - i * 0.05f);
				}
				else
				{
					dots[i].position = (Vector2)grabbedItem.position + direction * dotDistance;
					CuriousUtilities.SetPosZ(dots[i], 5f);
				}
			}
			else if (dots[i] != null)
			{
				GameObject obj = dots[i].gameObject;
				obj.transform.DOScale(Vector3.zero, 0.1f).SetEase(Ease.OutSine).OnComplete(() => Destroy(obj));
			}
		}
	}

	void DuplicateAndThrowItem(GameObject item)
	{
		CuriousSound.instance.PlaySound("woosh", CuriousSoundSFX.Fetch, 1f, 1f);
		
		if (TutorialManager.instance.GetCurrentTutorial() == "tut-catch-2")
		{
			TutorialManager.instance.HideTutorial();
		}
		
		// The clone loses its shadow, collider and UI item so it cannot be pressed. It gains a
		// trigger box, a gravity-free body and FetchGameThrown.
		thrownItem = Instantiate<GameObject>(item);
		thrownItem.name = "Thrown";
		thrownItem.transform.position = item.transform.position;
		Destroy(thrownItem.transform.Find("Shadow").gameObject);
		Destroy(thrownItem.GetComponent<Collider2D>());
		Destroy(thrownItem.GetComponent<tk2dUIItem>());
		
		Rigidbody2D body = thrownItem.AddComponent<Rigidbody2D>();
		BoxCollider2D boxCollider = thrownItem.AddComponent<BoxCollider2D>();
		FetchGameThrown thrown = thrownItem.AddComponent<FetchGameThrown>();
		thrown.toyLocation = ToyLocation;
		boxCollider.isTrigger = true;
		body.gravityScale = 0f;
		
		// Example: a 300-unit drag clamps to 500, giving an impulse of 1500 along throwDirection.
		throwPower = Mathf.Clamp(throwPower, 500f, 1000f);
		body.AddForce(throwDirection * throwPower * 3f, ForceMode2D.Impulse);
		
		Vector3 aimPoint = body.position + throwDirection;
		// Spins 180–359°/s. The sign is negative when the aim point is right of x 0 and positive
		// otherwise.
		body.angularVelocity = Random.Range(180, 360) * (aimPoint.x > 0f ? -1 : 1);
		
		HideTray();
		
		tk2dSprite sprite = item.GetComponent<tk2dSprite>();
		// The original is hidden with zero scale. ShowTray restores it.
		sprite.scale = Vector3.zero;
		
		string eventName = "Game - Fetch - Threw Item";
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("Item", sprite.GetCurrentSpriteDef().name);
		AnalyticsManager.TagEvent(eventName, eventParams);
	}

	public bool GetThrowing()
	{
		// Destroyed Unity objects compare equal to null, so this turns false once the clone is
		// destroyed.
		return thrownItem != null;
	}

	public string GetRandomItem()
	{
		// The int Range upper bound is exclusive, so any index 0 to Length−1 can be returned.
		return items[Random.Range(0, items.Length)];
	}

	public void ShowTray()
	{
		// Re-enables every child collider, matching HideTray.
		foreach (Collider2D childCollider in transform.GetComponentsInChildren<Collider2D>())
		{
			childCollider.enabled = true;
		}
		foreach (Transform item in scrollItems)
		{
			tk2dSprite sprite = item.GetComponent<tk2dSprite>();
			sprite.scale = Vector3.one;
		}
		
		// Killing any pending hide tween first stops two moves from fighting.
		DOTween.Kill(transform);
		transform.DOLocalMoveY(0f, 0.5f).SetEase(Ease.OutCubic);
	}

	void HideTray()
	{
		foreach (Collider2D childCollider in transform.GetComponentsInChildren<Collider2D>())
		{
			childCollider.enabled = false;
		}
		
		DOTween.Kill(transform);
		// Disables child colliders so the tray cannot be pressed while hidden, then slides it to
		// local y -750.
		transform.DOLocalMoveY(-750f, 0.5f).SetEase(Ease.OutCubic);
	}

	Transform FindLeftItem()
	{
		// Requires at least one item. Returns the smallest world x. FindRightItem mirrors it.
		Transform leftItem = scrollItems[0];
		foreach (Transform item in scrollItems)
		{
			if (item.position.x < leftItem.position.x)
			{
				leftItem = item;
			}
		}
		return leftItem;
	}

	Transform FindRightItem()
	{
		Transform rightItem = scrollItems[0];
		foreach (Transform item in scrollItems)
		{
			if (item.position.x > rightItem.position.x)
			{
				rightItem = item;
			}
		}
		return rightItem;
	}

	void TriggerScrollSound()
	{
		float closestDistance = float.PositiveInfinity;
		Transform closestItem = null;
		foreach (Transform item in scrollItems)
		{
			float distance = Mathf.Abs(item.position.x);
			if (distance < closestDistance)
			{
				closestDistance = distance;
				closestItem = item;
			}
		}
		
		// Ticks each time the item nearest the centre changes. The first call after middleItem is
		// null only records the item.
		if (middleItem != closestItem && middleItem != null)
		{
			CuriousSound.instance.PlaySound("scroll", CuriousSoundSFX.Fetch, 1f, 1f);
		}
		middleItem = closestItem;
	}

	Vector2 FindSnapPosition()
	{
		float closestDistance = float.PositiveInfinity;
		Transform closestItem = null;
		foreach (Transform item in scrollItems)
		{
			float distance = Mathf.Abs(item.position.x);
			if (distance < closestDistance)
			{
				closestDistance = distance;
				closestItem = item;
			}
		}
		
		if (focusedItem != closestItem && focusedItem != null)
		{
			CuriousSound.instance.PlaySound("lock", CuriousSoundSFX.Fetch, 1f, 1f);
		}
		focusedItem = closestItem;
		middleItem = closestItem;
		
		// Returns the Content target that brings the nearest item to centre. For example, an item
		// at x 500 in the parent's space gives target x -500. The lock sound plays when the focus
		// changes.
		Vector2 snapPos = content.parent.TransformPoint(closestItem.localPosition);
		snapPos.x = -snapPos.x;
		snapPos.y = content.localPosition.y;
		return snapPos;
	}

	Vector2 FindItemPosition(Transform item)
	{
		if (focusedItem != item && focusedItem != null)
		{
			CuriousSound.instance.PlaySound("lock", CuriousSoundSFX.Fetch, 1f, 1f);
		}
		focusedItem = item;
		middleItem = item;
		
		// Same as FindSnapPosition, but for a chosen item instead of the nearest one.
		Vector2 itemPos = content.parent.TransformPoint(item.localPosition);
		itemPos.x = -itemPos.x;
		itemPos.y = content.localPosition.y;
		return itemPos;
	}

	void HandleScrollDown(tk2dUIItem clickedItem)
	{
		startCanvasPosition = content.localPosition;
		startMousePosition = Camera.main.ScreenToWorldPoint(clickedItem.Touch.position);
		isScrolling = true;
		didScroll = false;
		// Scrolling stays off until Update classifies the drag. canThrow lets the first qualifying
		// movement become a throw.
		canScroll = false;
		canThrow = true;
	}

	void HandleScrollRelease(tk2dUIItem clickedItem)
	{
		Lockin.Lock();
		isScrolling = false;
		// A press that never passed 30 units leaves currPos unchanged.
		if (didScroll)
		{
			currPos = FindSnapPosition();
		}
	}

	void HandleItemDown(tk2dUIItem clickedItem)
	{
		grabbedItem = clickedItem.transform;
		startGrabPosition = Camera.main.ScreenToWorldPoint(clickedItem.Touch.position);
		startGrab = false;
		// Clears didScroll so a tap without scrolling centres this item on release.
		didScroll = false;
		canThrow = true;
	}

	void HandleItemRelease(tk2dUIItem clickedItem)
	{
		Lockin.Lock();
		if (willThrow)
		{
			DuplicateAndThrowItem(clickedItem.gameObject);
		}
		willThrow = false;
		
		for (int i = 0; i < dots.Length; i++)
		{
			if (dots[i] != null)
			{
				GameObject obj = dots[i].gameObject;
				obj.transform.DOScale(Vector3.zero, 0.1f).SetEase(Ease.OutSine).OnComplete(() => Destroy(obj));
			}
		}
		
		grabbedItem = null;
		// A tap or throw without scrolling centres the released item.
		if (!didScroll)
		{
			currPos = FindItemPosition(clickedItem.transform);
		}
	}
}
