/*
 * Keeps two tk2d buttons disabled behind an opaque lock sprite until the coding expert-coder badge
 * is saved, then hides the lock and enables them.
 */
using UnityEngine;
using DG.Tweening;

public class CodingLightSwitch : MonoBehaviour {
	public static CodingLightSwitch instance;
	
	
	void Awake() {
		// Each Awake overwrites the static reference, so only the last switch to wake is reachable
		// through it.
		instance = this;

		UpdateLocks();
	}

	//unlock the buttons if the expert coder badge is earned
	public void UpdateLocks(bool fanfare=false) {
		tk2dUIItem left = transform.Find("LeftButton").GetComponent<tk2dUIItem>();
		tk2dUIItem right = transform.Find("RightButton").GetComponent<tk2dUIItem>();
		tk2dSprite lockSprite = transform.Find("Lock").GetComponent<tk2dSprite>();
		Transform fanfareTrans = lockSprite.transform.Find("Fanfare");

		bool locked = !SaveManager.CheckBadgeEarned("coding", "expert-coder");

		if (locked) {
			lockSprite.color = lockSprite.color.SetAlpha(1f);
			left.enabled = false;
			right.enabled = false;
		}
		else if (fanfare) {
			// Only fades the lock and plays the fanfare while both buttons are still disabled, so
			// later calls after unlocking do nothing.
			if (!left.enabled && !right.enabled) {
				DOTween.ToAlpha(()=>lockSprite.color, x=>lockSprite.color=x, 0, 0.5f).SetEase(Ease.OutSine);
				BadgeManager.instance.PlayFanfare(fanfareTrans.position);

				left.enabled = true;
				right.enabled = true;
			}
		}
		else {
			lockSprite.color = lockSprite.color.SetAlpha(0);
			left.enabled = true;
			right.enabled = true;
		}
	}
}
