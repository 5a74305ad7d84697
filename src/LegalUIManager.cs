/*
 * Drives the legal screen: three tabs swap which content the shared ScrollRect shows, a selector
 * slides and resizes under the chosen tab, and top and bottom fade masks appear whenever the list
 * is scrolled away from that edge. The trash tab holds a slider button that must be dragged to its
 * right end and released to ask for confirmation. An accepted confirmation resets the app. Pointer
 * down records the drag start, Update moves the button and updates the icon each frame, and
 * release either opens the confirmation or just slides the button back.
 */
using UnityEngine;

using DG.Tweening;

public class LegalUIManager : UIManager 
{
	public tk2dUIItem[] Tabs;
	public Transform Selector;
	public RectTransform AgreementContent;
	public RectTransform PrivacyContent;
	public RectTransform TrashContent;
	public tk2dUIItem TrashButton;
	public tk2dSlicedSprite TopMask;
	public tk2dSlicedSprite BottomMask;
	public UnityEngine.UI.ScrollRect Scroller;

	public tk2dSprite[] arrows;

	// Trash Variables
	private bool isTrash = false;
	/// <summary>
	/// Set by HandleTrashDown and cleared by HandleTrashUp; while true, Update moves grabObject
	/// from grabStartX by the pointer's x movement since mouseStart.
	/// </summary>
	private bool isGrabbed = false;
	private Transform grabObject;
	private float grabStartX;
	private Vector3 mouseStart = Vector3.zero;

	/// <summary>
	/// Starts as the agreement tab, so clicking that tab first is ignored as a repeat.
	/// </summary>
	private string currTab = "Tab-Agreement";
	private Tween selectTween;

	private Tween maskTween;
	/// <summary>
	/// These flags record the edge fades' target visibility, so Update starts a fade only when the
	/// state flips rather than every frame. The initial values match a list shown at its top.
	/// </summary>
	private bool topMask = false;
	private bool bottomMask = true;

	#region Unity Methods
	protected override void Start ()
	{		
		ToyManager.instance.EnableInteraction();

		StartArrows();

		// Prevent multiple simultaneous taps
		tk2dUIManager.Instance.UseMultiTouch = false;

		base.Start();
	}

	protected override void OnEnable() {
		// ResetApp runs on any confirmation accepted while this screen is enabled, not only the
		// trash one opened here.
		ToyManager.instance.OnConfirmAccept += ResetApp;
		TrashButton.OnDownUIItem += HandleTrashDown;
		TrashButton.OnReleaseUIItem += HandleTrashUp;

		foreach(tk2dUIItem tab in Tabs){
			tab.OnClickUIItem += HandleTabClick;
		}

		base.OnEnable();
	}

	protected override void OnDisable() {
		ToyManager.instance.OnConfirmAccept -= ResetApp;
		TrashButton.OnDownUIItem -= HandleTrashDown;
		TrashButton.OnReleaseUIItem -= HandleTrashUp;

		foreach(tk2dUIItem tab in Tabs){
			tab.OnClickUIItem -= HandleTabClick;
		}

		base.OnDisable();
	}
	#endregion
	#region Specific methods

	private void StartArrows()
	{
		int i = 0;
		float startX = -225;
		float offsetX = 115;
		float time = 0.5f;
		// Each arrow loops a 0.5 s yoyo fade from 1 to 0, delayed by its index times 0.5 divided
		// by the arrow count. With four arrows the delays are 0, 0.125, 0.25 and 0.375 s and the x
		// positions are -225, -110, 5 and 120, giving a wave along the row.
		float delayOffset = time/arrows.Length;
		foreach(tk2dSprite sprite in arrows)
		{
			sprite.color = CuriousUtilities.SetAlpha(sprite.color, 1);
			DOTween.ToAlpha(()=> sprite.color,x=> sprite.color = x, 0,time).SetEase(Ease.InOutSine).SetDelay(i * delayOffset).SetLoops(-1, LoopType.Yoyo);
			CuriousUtilities.SetLocalPosX(sprite.transform,startX + (i * offsetX));
			++i;
		}
	}

	private void HandleTrashDown(tk2dUIItem clickedItem)
	{
		// Stops the return slide from a previous release, so the drag starts from where the button
		// actually is. The 0.95 scale is the pressed look, undone on release.
		DOTween.Kill(clickedItem.transform);
		clickedItem.transform.localScale = Vector3.one * 0.95f;
		isGrabbed = true;
		grabObject = clickedItem.transform;
		// The start pointer position is in world space, while grabStartX is the local x; Update
		// adds the world-space difference to the local start.
		mouseStart = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		grabStartX = grabObject.localPosition.x;
	}

	private void HandleTrashUp(tk2dUIItem clickedItem)
	{
		clickedItem.transform.localScale = Vector3.one;
		isGrabbed = false;
		grabObject = null;

		// The confirmation opens only if the drag ended at the right clamp. Either way, the flag
		// and icon are reset and the button slides back to -200.
		if (isTrash == true) {
			CuriousSound.instance.PlaySound ("whoosh-1");
			ToyManager.instance.OpenConfirm("Are you sure you want to delete all save data?");
		}
		isTrash = false;
		UpdateTrashIcon ();

		DOTween.Kill (clickedItem.transform);
		clickedItem.transform.DOLocalMoveX (-200, 0.5f).SetEase (Ease.OutCubic);
	}

	private void ResetApp()
	{
		ToyManager.instance.ResetApp();
	}

	private void UpdateTrashIcon()
	{
		// Looks up the child named Icon on each call, and Update calls this on every frame of a
		// drag.
		tk2dSprite trashIcon = TrashButton.transform.Find("Icon").GetComponent<tk2dSprite>();
		if(isTrash == true){
			trashIcon.SetSprite("icon-check");
		}else{
			trashIcon.SetSprite("icon-trash-big");
		}
	}

	#endregion
	#region UIManager Methods
	protected override void HandleUp(tk2dUIItem clickedItem)
	{
		// The exit sound plays for every released item, including ones that match no case.
		CuriousSound.instance.PlaySound("exit");

		switch(clickedItem.name)
		{
		case "BackButton":
			LoaderManager.instance.LoadScene("Hub");
			break;
		}

		base.HandleUp(clickedItem);
	}
	#endregion

	#region Tab Click

	private void HandleTabClick(tk2dUIItem clickedItem)
	{
		// Don't repeat myself
		if(currTab == clickedItem.name){
			return;
		}

		currTab = clickedItem.name;
		CuriousSound.instance.PlaySound("tab");

		// All contents and both masks are reset first, so only the matching case below decides
		// what is shown.
		AgreementContent.gameObject.SetActive(false);
		PrivacyContent.gameObject.SetActive(false);
		TrashContent.gameObject.SetActive(false);
		TopMask.gameObject.SetActive(true);
		BottomMask.gameObject.SetActive(true);


		// These are the defaults for the two text tabs. The trash tab narrows the selector to 240
		// and its mask to 100, and turns off vertical scrolling and the edge masks.
		float setWidth = 730;
		float setMask = 550f;
		switch(clickedItem.name)
		{
		case "Tab-Agreement":
			Scroller.vertical = true;
			Scroller.content = AgreementContent;
			AgreementContent.gameObject.SetActive(true);
			break;
		case "Tab-Privacy":
			Scroller.vertical = true;
			Scroller.content = PrivacyContent;
			PrivacyContent.gameObject.SetActive(true);
			break;
		case "Tab-Trash":
			Scroller.vertical = false;
			TopMask.gameObject.SetActive(false);
			BottomMask.gameObject.SetActive(false);
			setWidth = 240;
			setMask = 100f;
			Scroller.content = TrashContent;
			TrashContent.gameObject.SetActive(true);
			break;
		}

		// Jumps to the top and stops any fling, so the new content starts at its beginning; this
		// matches the mask flags set below.
		Scroller.verticalNormalizedPosition = 1;
		Scroller.velocity = Vector2.zero;

		tk2dSlicedSprite sprite = Selector.GetComponent<tk2dSlicedSprite>();
		tk2dUIMask mask = Selector.Find("Mask").GetComponent<tk2dUIMask>();

		// Running selector tweens are killed first, so rapid tab switches don't fight over
		// dimensions and mask size.
		selectTween.Kill();
		maskTween.Kill();

		selectTween = DOTween.To(()=> sprite.dimensions, x=> sprite.dimensions = x, new Vector2(setWidth,sprite.dimensions.y), 0.25f).SetEase(Ease.OutCubic);
		// UpdateMask rebuilds the mask on every tween step, so its geometry follows the tweened
		// size.
		maskTween = DOTween.To(()=> mask.size, x=> mask.size = x, new Vector2(setMask,mask.size.y), 0.25f).SetEase(Ease.OutCubic).OnUpdate(UpdateMask);

		DOTween.Kill(TopMask.gameObject.GetInstanceID());
		DOTween.Kill(BottomMask.gameObject.GetInstanceID());

		// Top fade hidden and bottom fade shown matches the reset scroll position, so Update
		// starts a fade only once the user scrolls.
		topMask = false;
		bottomMask = true;
		TopMask.color = CuriousUtilities.SetAlpha(TopMask.color, 0);
		BottomMask.color = CuriousUtilities.SetAlpha(BottomMask.color, 1);

		DOTween.Kill(Selector);
		Selector.DOMoveX(clickedItem.transform.position.x, 0.25f).SetEase(Ease.OutCubic);
	}

	private void UpdateMask()
	{
		tk2dUIMask mask = Selector.Find("Mask").GetComponent<tk2dUIMask>();
		mask.Build ();
	}
	#endregion

	void Update()
	{
		// For example, grabStartX -200 and a 250 pointer move give 50; a 450 move gives 250, which
		// is clamped to 200 and sets isTrash.
		if(isGrabbed && grabObject != null){
			Vector3 currMoveTo = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			float diff = currMoveTo.x - mouseStart.x;
			float setX = Mathf.Clamp(grabStartX + diff, -200, 200);
			CuriousUtilities.SetLocalPosX (grabObject, setX);

			// Check if it's been dragged far enough
			if (setX >= 200) {
				isTrash = true;
			} else {
				isTrash = false;
			}
			UpdateTrashIcon ();
		}

		// If it's not at the top edge
		if(Scroller.verticalNormalizedPosition < 0.99f){
			if(topMask == false){
				topMask = true;
				// Fade ids are the mask objects' instance ids, so HandleTabClick can kill these
				// fades before snapping the alphas.
				DOTween.Kill(TopMask.gameObject.GetInstanceID());
				DOTween.ToAlpha(()=> TopMask.color, x=> TopMask.color = x, 1, 0.1f).SetEase(Ease.OutCubic).SetId(TopMask.gameObject.GetInstanceID());
			}
		}else{
			if(topMask == true){
				topMask = false;
				DOTween.Kill(TopMask.gameObject.GetInstanceID());
				DOTween.ToAlpha(()=> TopMask.color, x=> TopMask.color = x, 0, 0.1f).SetEase(Ease.OutCubic).SetId(TopMask.gameObject.GetInstanceID());
			
			}
		}

		// If it's not at the bottom edge
		if(Scroller.verticalNormalizedPosition > 0.01f){
			if(bottomMask == false){
				bottomMask = true;
				DOTween.Kill(BottomMask.gameObject.GetInstanceID());
				DOTween.ToAlpha(()=> BottomMask.color, x=> BottomMask.color = x, 1, 0.1f).SetEase(Ease.OutCubic).SetId(BottomMask.gameObject.GetInstanceID());
			}
		}else{
			if(bottomMask == true){
				bottomMask = false;
				DOTween.Kill(BottomMask.gameObject.GetInstanceID());
				DOTween.ToAlpha(()=> BottomMask.color, x=> BottomMask.color = x, 0, 0.1f).SetEase(Ease.OutCubic).SetId(BottomMask.gameObject.GetInstanceID());

			}
		}
	}
}
