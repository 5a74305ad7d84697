/*
 * Builds and runs the horizontal strip of badge cards for one tab. UpdateBadges restarts the
 * UpdateButtons coroutine. That coroutine sends the old cards away, reads the tab's entries from a
 * JSON manifest in Resources and creates one card per entry, one per frame. Each card is styled by
 * tab and shows its locked or earned state. If the entry has unlock text, clicking the card
 * toggles it open. The isAnimating flag is raised while cards build or slide, and Update uses it
 * to fade a shadow. didScroll drops clicks that end a drag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SimpleJSON;
using System.Linq;

public class BadgeScroller : MonoBehaviour {
	public GameObject BadgePrefab;
	public tk2dUIScrollableArea scrollArea;
	public Transform Anchor;
	public tk2dSprite Shadow;
	private float currShadowAlpha;
	private bool isAnimating;
	private string selectedTab;
	private bool animateIn;

	void OnEnable() {
		scrollArea.backgroundUIItem.OnDownUIItem += HandleScrollDown;
		scrollArea.OnScroll += HandleScroll;
	}

	void OnDisable() {
		scrollArea.backgroundUIItem.OnDownUIItem -= HandleScrollDown;
		scrollArea.OnScroll -= HandleScroll;
	}

	/// <summary>
	/// Cleared when the scroll background is pressed and set by any scroll, so HandleBadgeClick can
	/// ignore a release that ended a drag.
	/// </summary>
	private bool didScroll;
	void HandleScrollDown(tk2dUIItem item) {
		didScroll = false;
	}

	void HandleScroll(tk2dUIScrollableArea scroll) {
		didScroll = true;
	}

	void Update() {
		float targetShadowAlpha = 0f;

		if (isAnimating)
			targetShadowAlpha = 1f;


		// The shadow rises with lerp rate 10 and falls with rate 5. At 60 fps each frame closes
		// about 0.17 or 0.08 of the remaining gap.
		if (targetShadowAlpha >= currShadowAlpha) {
			currShadowAlpha = Mathf.Lerp(currShadowAlpha, targetShadowAlpha, Time.deltaTime * 10f);
		} else {
			currShadowAlpha = Mathf.Lerp(currShadowAlpha, targetShadowAlpha, Time.deltaTime * 5f);
		}

		Shadow.color = CuriousUtilities.SetAlpha(Shadow.color, currShadowAlpha);
	}

	public void UpdateBadges(string tab, bool animate = true) {
		selectedTab = tab;
		animateIn = animate;

		// Stopping by name first means a quick second tab click cancels a build in progress rather
		// than running two builds that both add cards.
		StopCoroutine("UpdateButtons");
		StartCoroutine("UpdateButtons");
	}

	IEnumerator UpdateButtons() {
		// clean some stuff up, just in case
		Resources.UnloadUnusedAssets();

		CloseBadges();
		CleanOldButtons();

		// create new buttons
		float spacing = 700f;
		int i = 0;
		// The visible width is twice the anchor's x offset, less 125. Content length is 700 per
		// entry, so a tab with 6 badges scrolls over 4200 units.
		float trayVisibleArea = Anchor.localPosition.x * 2f;

		TextAsset manifestAsset = (TextAsset)Resources.Load("Icons/Badges/manifest");
		JSONNode manifestJson = JSON.Parse(manifestAsset.text);

		scrollArea.Value = 0f;
		scrollArea.ContentLength = spacing * manifestJson[selectedTab].Childs.Count();
		scrollArea.VisibleAreaLength = trayVisibleArea - 125f;

		isAnimating = true;

		var tab = manifestJson[selectedTab] as JSONClass;
		// Each entry's key is both the badge id checked in SaveManager and the sprite name shown
		// once earned. Yielding after each card spreads creation over frames.
		foreach (KeyValuePair<string, JSONNode> entry in tab.GetChilds()) 
		{
			CreateBadge(new Vector3(spacing * i, 0f, -0.1f), entry.Key, entry.Value);
			i++;
			yield return null;
		}

		// clean up any loaded textures
		Resources.UnloadUnusedAssets();
		// Keeps isAnimating raised for 0.25 s after the last card is created, then shows the badge
		// tutorial over the scroll area.
		yield return new WaitForSeconds(0.25f);

		isAnimating = false;

		TutorialData tut = new TutorialData("tut-badge-1");
		tut.showBox = false;
		tut.showTargets = new GameObject[] { scrollArea.gameObject };
		tut.autoDismiss = true;
		tut.useGeneralClicker = true;
		TutorialManager.instance.ShowTutorial(tut);
	}

	void CreateBadge(Vector3 pos, string key, JSONNode node) {
		GameObject obj = (GameObject)Instantiate(BadgePrefab);
		obj.name = "Badge";
		obj.transform.SetParent(scrollArea.contentContainer.transform);
		obj.transform.localPosition = pos;

		GameObject over = obj.transform.Find("Over/Overlay").gameObject;
		tk2dSprite icon = obj.transform.Find("Over/BadgeIcon/Icon").GetComponent<tk2dSprite>();
		tk2dSprite bgIcon = obj.transform.Find("Over/BadgeIcon").GetComponent<tk2dSprite>();
		tk2dSprite topMidBG = obj.transform.Find("Over/Top").GetComponent<tk2dSprite>();
		tk2dSprite topMid = obj.transform.Find("Over/Middle").GetComponent<tk2dSprite>();
		tk2dSprite arrow = obj.transform.Find("Over/Arrow").GetComponent<tk2dSprite>();
		tk2dSprite lockSprite = obj.transform.Find("Over/Lock").GetComponent<tk2dSprite>();
		tk2dSprite toyIcon = obj.transform.Find("Under/Unlock/Icon").GetComponent<tk2dSprite>();

		Color ourColor = Color.white;
		// These tab names match the lowercase labels BadgeTray sends. Any other tab keeps white
		// and the prefab's own sprites.
		switch (selectedTab) {
		case "programming":
			topMidBG.SetSprite("badge-top-emotion");
			arrow.SetSprite("arrow-emotion");
			bgIcon.SetSprite("badge-emotion");
			toyIcon.SetSprite("program-icon");
			ourColor = CuriousUtilities.GetRGBColor(121, 96, 164, 1);
			break;
		case "coding":
			topMidBG.SetSprite("badge-top-code");
			arrow.SetSprite("arrow-code");
			bgIcon.SetSprite("badge-code");
			toyIcon.SetSprite("code-icon");
			ourColor = CuriousUtilities.GetRGBColor(91, 197, 146, 1);
			break;
		case "controller":
			topMidBG.SetSprite("badge-top-controller");
			arrow.SetSprite("arrow-controller");
			bgIcon.SetSprite("badge-controller");
			toyIcon.SetSprite("controller-icon");
			ourColor = CuriousUtilities.GetRGBColor(46, 161, 205, 1);
			break;
		case "games":
			topMidBG.SetSprite("badge-top-game");
			arrow.SetSprite("arrow-game");
			bgIcon.SetSprite("badge-game");
			toyIcon.SetSprite("game-icon");
			ourColor = CuriousUtilities.GetRGBColor(244, 91, 80, 1);
			break;
		}

		topMid.color = ourColor;
		lockSprite.color = ourColor;

		bool locked = !SaveManager.CheckBadgeEarned(selectedTab, key);

		if (locked) {
			over.SetActive(true);
			icon.SetSprite("icon-lock");
			lockSprite.SetSprite("small-lock");
			lockSprite.GetComponent<Renderer>().enabled = true;
		} else {
			over.SetActive(false);
			icon.SetSprite(key);
			lockSprite.SetSprite("small-unlock");
			lockSprite.GetComponent<Renderer>().enabled = false;
		}

		// Only entries with unlock text get a click handler, a lock badge and an arrow. Other
		// cards cannot be opened.
		if (!string.IsNullOrEmpty(node["unlock"].Value)) {
			tk2dUIItem uiItem = obj.GetComponent<tk2dUIItem>();
			uiItem.OnClickUIItem += HandleBadgeClick;

			lockSprite.gameObject.SetActive(true);
			arrow.gameObject.SetActive(true);
		} else {
			lockSprite.gameObject.SetActive(false);
			arrow.gameObject.SetActive(false);
		}

		string body = node["body"].Value;
		// Every /toyname in the body is replaced by the first two entries of the returned name,
		// joined by a space.
		string[] toyName = ToyManager.instance.FindToyName(ToyManager.instance.LoadedToyID, true);

		body = body.Replace("/toyname", toyName[0] + " " + toyName[1]);

		Text title = obj.transform.Find("Over/Middle/Title").GetComponent<Text>();
		Text text = obj.transform.Find("Over/Text").GetComponent<Text>();
		title.text = node["title"].Value.ToUpper();
		text.text = body;
		text.color = ourColor;

		Text unlockText = obj.transform.Find("Under/Text").GetComponent<Text>();
		// The Under layer is revealed when the card opens. It shows the unlock hint while the
		// badge is locked and the unlocked text once it is earned.
		if (locked) {
			unlockText.text = node["unlock"].Value.ToUpper();
		} else {
			unlockText.text = node["unlocked"].Value.ToUpper();
		}

		// Animated cards rise from 1250 units below their slot. Otherwise they pop in from zero
		// scale with an overshoot. This branch also clears isAnimating, so the shadow starts
		// fading while cards are still being built.
		if (animateIn) {
			obj.transform.DOKill();
			obj.transform.DOLocalMoveY(-1250f, 0.5f)
				.From(true)
				.SetEase(Ease.InOutSine);
		} else {
			isAnimating = false;
			obj.transform.DOKill();
			obj.transform.localScale = Vector3.zero;
			obj.transform.DOScale(Vector3.one, 0.5f)
				.SetEase(Ease.OutBack, 0.5f);
		}
	}

	/// <summary>
	/// Old cards are first unhooked from clicks and reparented to the scroll area, so later
	/// searches of the content container miss them. They then fly up 1250 units and are destroyed
	/// when that tween completes.
	/// </summary>
	void CleanOldButtons() {
		tk2dUIItem[] items = scrollArea.contentContainer.GetComponentsInChildren<tk2dUIItem>(true);
		foreach (tk2dUIItem i in items) {
			i.OnClickUIItem -= HandleBadgeClick;

			GameObject g = i.gameObject;
			g.transform.SetParent(scrollArea.transform);
			g.transform.DOKill();
			g.transform.DOLocalMoveY(1250f, 0.5f)
				.OnComplete(()=> {
					DestroyObject(g);
				})
				.SetEase(Ease.InOutSine);
		}
	}

	void DestroyObject(GameObject obj) {
		Destroy(obj);
	}

	/// <summary>
	/// Slides every card's Over layer back to rest except ignoreItem, playing the woosh only for
	/// cards that were open. Every item found must carry a BadgeInfo.
	/// </summary>
	void CloseBadges(tk2dUIItem ignoreItem = null) {
		tk2dUIItem[] items = scrollArea.contentContainer.GetComponentsInChildren<tk2dUIItem>(true);
		foreach (tk2dUIItem i in items) {
			if (i == ignoreItem)
				continue;
			BadgeInfo bi = i.GetComponent<BadgeInfo>();
			if (bi.isOpen) {
				CuriousSound.instance.PlaySound("unlock-woosh");
			}
			bi.isOpen = false;
			Transform inner = i.transform.Find("Over");
			inner.DOKill();
			inner
				.DOLocalMoveY(0f, 0.25f)
				.SetEase(Ease.InOutSine);
		}
	}

	/// <summary>
	/// After a scroll the click is ignored. Otherwise all other cards close and this one toggles,
	/// sliding Over up 1250 units to reveal Under or back to 0. CompleteAnimate then lowers the
	/// shadow.
	/// </summary>
	void HandleBadgeClick(tk2dUIItem clickedItem) {
		if (didScroll)
			return;

		if (TutorialManager.instance.GetCurrentTutorial() == "tut-badge-2")
			TutorialManager.instance.HideTutorial();

		CloseBadges(clickedItem);

		isAnimating = true;
		Transform t = clickedItem.transform.Find("Over");
		BadgeInfo bi = clickedItem.GetComponent<BadgeInfo>();

		if (!bi.isOpen) {
			CuriousSound.instance.PlaySound("unlock-woosh");
			bi.isOpen = true;
			t.DOKill();
			t
				.DOLocalMoveY(1250f, 0.25f)
				.OnComplete(CompleteAnimate)
				.SetEase(Ease.InOutSine);
		} else {
			CuriousSound.instance.PlaySound("unlock-woosh");
			bi.isOpen = false;
			t.DOKill();
			t
				.DOLocalMoveY(0f, 0.25f)
				.OnComplete(CompleteAnimate)
				.SetEase(Ease.InOutSine);
		}
	}

	void CompleteAnimate() {
		isAnimating = false;
	}
}
