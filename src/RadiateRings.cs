/*
 * Emits expanding, fading rings from this object's position while active. StartRings fades in the
 * Circle child and enables spawning, Update spawns a ring every 0.05 s, and StopRings fades the
 * circle out and stops spawning.
 */
using DG.Tweening;
using UnityEngine;

public class RadiateRings : MonoBehaviour {

	public GameObject RingPrefab;

	private bool isRing;

	private float ringTimer;

	private float ringTime = 0.05f;

	public void StartRings () {

		tk2dSprite circleSprite = transform.Find("Circle").GetComponent<tk2dSprite>();
		DOTween.ToAlpha(() => circleSprite.color, x => circleSprite.color = x, 1, 0.5f).SetEase(Ease.OutCubic);

		ringTimer = 0;
		isRing = true;

	}

	void CreateRing () {

		GameObject ring = (GameObject)Instantiate(RingPrefab);
		ring.name = "Ring";
		// Parented to this object's parent, so later movement or scaling of this object does not
		// carry existing rings with it.
		ring.transform.SetParent(transform.parent);
		ring.transform.position = transform.position;
		ring.transform.localScale = Vector3.zero;
		CuriousUtilities.SetLayerRecursive(ring, transform.parent.gameObject.layer);

		tk2dSprite sprite = ring.GetComponent<tk2dSprite>();
		DOTween.ToAlpha(() => sprite.color, x => sprite.color = x, 0, 0.5f).SetEase(Ease.OutCubic);
		// Each ring grows to 1.5 scale and fades out over 0.5 s, then destroys itself, so about
		// ten rings exist at once while emitting.
		ring.transform.DOScale(Vector3.one * 1.5f, 0.5f).SetEase(Ease.OutCubic).OnComplete(() => DestroyRing(ring));

	}

	public void StopRings () {

		tk2dSprite circleSprite = transform.Find("Circle").GetComponent<tk2dSprite>();
		DOTween.ToAlpha(() => circleSprite.color, x => circleSprite.color = x, 0, 0.5f).SetEase(Ease.OutCubic);

		isRing = false;

	}

	void Update () {

		if (!isRing) { return; }

		ringTimer += Time.deltaTime;

		if (ringTimer >= ringTime) {

			CreateRing();

			// Resets to zero rather than subtracting ringTime, so at most one ring spawns per
			// frame.
			ringTimer = 0;

		}

	}

	void DestroyRing (GameObject obj) {

		Destroy(obj);

	}

}
