/*
 * Confirm dialog for clearing the coding nodes. Open scales it in over a 0.8 alpha fade, and
 * buttons shrink on press and bounce back on release. Accept records a cleared code, resets the
 * nodes and closes. Cancel only closes.
 */
using UnityEngine;
using DG.Tweening;

public class CodingConfirm : MonoBehaviour {
	public CodingNodes Nodes;
	public tk2dSlicedSprite Fade;
	public tk2dUIItem[] Buttons;

	private float animTime = 0.25f;

	void OnEnable() {
		foreach (tk2dUIItem i in Buttons) {
			i.OnDownUIItem += HandleDown;
			i.OnReleaseUIItem += HandleUp;
		}
	}

	void OnDisable() {
		foreach (tk2dUIItem i in Buttons) {
			i.OnDownUIItem -= HandleDown;
			i.OnReleaseUIItem -= HandleUp;
		}
	}

	void HandleDown(tk2dUIItem clickedItem) {

		clickedItem.transform.DOKill();
		clickedItem.transform.localScale = Vector3.one * 0.9f;
	}

	void HandleUp(tk2dUIItem clickedItem) {

		clickedItem.transform.DOKill();
		clickedItem.transform.DOScale(Vector3.one * 1f, 0.25f)
			.SetEase(Ease.OutBack, 5f);

		switch (clickedItem.name) {
		case "Accept":
			CuriousSound.instance.PlaySound("positive-click");
			SaveManager.AddClearedCode();

			// The badge is requested on every accept once five or more codes have been cleared.
			if (SaveManager.CheckClearedCode() >= 5)
				BadgeManager.instance.EarnBadge(new BadgeData("coding", "coding-challenge-5"));
			AnalyticsManager.TagEvent("Coding - Cleared Nodes");
			Nodes.ResetCode();
			Close();
			break;
		case "Cancel":
			CuriousSound.instance.PlaySound("descend");
			Close();
			break;
		}

	}

	public void Open() {
		CuriousSound.instance.PlaySound("ascend");
		
		transform.DOKill();
		transform.DOScale(Vector3.one, animTime)
			.SetEase(Ease.OutCubic);

		// Killing the fade by id also cancels a pending close, so its DisableConfirm callback
		// cannot hide a dialog that was just reopened.
		DOTween.Kill(Fade.gameObject.GetInstanceID());
		Fade.transform.SetLocalPosZ(-19f);
		DOTween.ToAlpha(() => Fade.color, x => Fade.color = x, 0.8f, animTime)
			.SetEase(Ease.OutCubic)
			.SetId(Fade.gameObject.GetInstanceID());
		Fade.gameObject.SetActive(true);
	}

	void Close() {
		transform.DOKill();
		transform.DOScale(Vector3.zero, animTime)
			.SetEase(Ease.OutCubic);

		DOTween.Kill(Fade.gameObject.GetInstanceID());
		// The dialog and fade are deactivated only after the fade reaches zero.
		DOTween.ToAlpha(() => Fade.color, x => Fade.color = x, 0f, animTime)
			.SetEase(Ease.OutCubic)
			.SetId(Fade.gameObject.GetInstanceID())
			.OnComplete(DisableConfirm);
	}

	void DisableConfirm() {
		gameObject.SetActive(false);
		Fade.gameObject.SetActive(false);
	}
}
