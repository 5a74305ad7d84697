/*
 * Handles the first-connection choice. Every release of a button in items bounces it back to full
 * size and plays a click. The "OnlineButton" or "OfflineButton" name sets the analytics Mode tag
 * and whether ToyManager.CloseConnect gets true or false.
 */
using UnityEngine;
using DG.Tweening;

public class ConnectManager : MonoBehaviour
{
	public tk2dUIItem[] items;

	private void OnEnable() {
		for(int i = 0; i < items.Length; i++) {
			items[i].OnDownUIItem += HandleDown;
			items[i].OnReleaseUIItem += HandleUp;
		}
	}

	private void OnDisable() {
		for(int i = 0; i < items.Length; i++) {
			items[i].OnDownUIItem -= HandleDown;
			items[i].OnReleaseUIItem -= HandleUp;
		}
	}

	private void HandleDown(tk2dUIItem clickedItem) {
		clickedItem.transform.DOKill();
		clickedItem.transform.localScale = Vector3.one * 0.9f;
	}

	private void HandleUp(tk2dUIItem clickedItem) {
		clickedItem.transform.DOKill();
		// Scale returns from the 0.9 press size to 1 over 0.25 seconds, and OutBack with overshoot
		// 5 carries it past 1 before it settles.
		clickedItem.transform.DOScale(Vector3.one * 1f, 0.25f).SetEase(Ease.OutBack, 5f);
		// The click plays before the switch, so released items matching neither name still get the
		// sound.
		CuriousSound.instance.PlaySound("ui-click-1", 1, 1);
		switch(clickedItem.name) {
			case "OnlineButton":
				string eventNameOnline = "First Connection - Selected";
				var tagDictionaryOnline = new System.Collections.Generic.Dictionary<string, string>{
					{ "Mode", "Online" }
				};
				AnalyticsManager.TagEvent(eventNameOnline, tagDictionaryOnline);
				ToyManager.instance.CloseConnect(true);
				break;
			case "OfflineButton":
				string eventNameLater = "First Connection - Selected";
				var tagDictionaryLater = new System.Collections.Generic.Dictionary<string, string>{
					{ "Mode", "Offline" }
				};
				AnalyticsManager.TagEvent(eventNameLater, tagDictionaryLater);
				ToyManager.instance.CloseConnect(false);
				break;
		}
	}
}
