/*
 * Drives the badge tab bar. Clicking a different tab logs an analytics event, plays sounds and
 * scrambles the heading to the tab's label. It also slides the selector under the tab, dims the
 * other icons and asks BadgeScroller to rebuild with the lowercase label. Start shows the first
 * tab without animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class BadgeTray : MonoBehaviour {
	public Text tabText;
	public Transform Selector;
	public tk2dUIItem[] Tabs;
	public BadgeTrayAutoSize[] Extensions;
	public BadgeScroller scroller;

	private string selectedTab = "Tab-Emotion";

	void OnEnable() {
		foreach(tk2dUIItem i in Tabs) {
			i.OnClickUIItem += HandleTabClick;
		}
	}

	void OnDisable() {
		foreach(tk2dUIItem i in Tabs) {
			i.OnClickUIItem -= HandleTabClick;
		}
	}

	void Start() {
		UpdateTabs();
		scroller.UpdateBadges("programming", false);
	}

	void HandleTabClick(tk2dUIItem clickedItem) {

		// Tabs are matched by GameObject name, and the lowercase labels below must match the
		// manifest's tab keys.
		if (selectedTab == clickedItem.name)
			return;

		selectedTab = clickedItem.name;

		string eventName = "Badges - Tab Clicked";
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("Tab", selectedTab);
		AnalyticsManager.TagEvent(eventName, data);
		
		CuriousSound.instance.PlaySound("tab");

		string tabString = string.Empty;
		switch (selectedTab) {
		case "Tab-Emotion":
			tabString = "Programming";
			break;
		case "Tab-Code":
			tabString = "Coding";
			break;
		case "Tab-Controller":
			tabString = "Controller";
			break;
		case "Tab-Game":
			tabString = "Games";
			break;
		}

		CuriousSound.instance.PlaySound("text-blip");
		tabText.DOText(tabString.ToUpper(), 0.5f, true, ScrambleMode.All, null)
			.SetEase(Ease.InOutCubic);
		// OnUpdate re-measures the tray extensions on every tween step while the selector moves.
		Selector.DOLocalMoveX(clickedItem.transform.localPosition.x, 0.25f)
			.SetEase(Ease.OutCubic)
			.OnUpdate(UpdateExtensions);
		UpdateTabs();

		scroller.UpdateBadges(tabString.ToLower(), true);
	}

	void UpdateTabs() {
		foreach(tk2dUIItem i in Tabs) {
			tk2dSprite icon = i.transform.Find("Icon").GetComponent<tk2dSprite>();

			if (i.name == selectedTab) {
				// Tweens carry the icon's instance id, so killing by id first stops a half-done
				// fade from fighting the new one. The selected icon goes to full alpha and the
				// others to 0.5.
				DOTween.Kill(icon.gameObject.GetInstanceID());

				DOTween.ToAlpha(() => icon.color, x => icon.color = x, 1f, 0.25f)
					.SetEase(Ease.OutCubic)
					.SetId(icon.gameObject.GetInstanceID());
			} else {
				DOTween.Kill(icon.gameObject.GetInstanceID());

				DOTween.ToAlpha(() => icon.color, x => icon.color = x, 0.5f, 0.25f)
					.SetEase(Ease.OutCubic)
					.SetId(icon.gameObject.GetInstanceID());
			}
		}
	}

	void UpdateExtensions() {
		foreach (BadgeTrayAutoSize ext in Extensions) {
			ext.UpdatePosition();
		}
	}
}
