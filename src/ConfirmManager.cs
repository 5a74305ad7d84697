/*
 * Gives each button in items a press-and-release scale effect and, on release, sends the "Cancel"
 * and "Accept" buttons to ToyManager.CloseConfirm, each with its own sound. The handlers are
 * attached in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using DG.Tweening;

public class ConfirmManager : MonoBehaviour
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

    /// <summary>
    /// Killing tweens first stops a running release bounce from overwriting the instant 0.9 press
    /// scale.
    /// </summary>
    private void HandleDown(tk2dUIItem clickedItem) {
		clickedItem.transform.DOKill();
		clickedItem.transform.localScale = Vector3.one * 0.9f;
	}

	private void HandleUp(tk2dUIItem clickedItem) {
		clickedItem.transform.DOKill();
		clickedItem.transform.DOScale(Vector3.one * 1f, 0.25f).SetEase(Ease.OutBack, 5f);
		// Both close the dialog; only Accept passes true, which raises OnConfirmAccept.
		switch(clickedItem.name) {
			case "Cancel":
				CuriousSound.instance.PlaySound("descend", 1, 1);
				ToyManager.instance.CloseConfirm();
				break;
			case "Accept":
				CuriousSound.instance.PlaySound("ui-click-1", 1, 1);
				ToyManager.instance.CloseConfirm(true);
				break;
		}
	}
}
