/*
 * Builds a ring of dots around this object in Awake. AnimateDots pulses each dot between full and
 * zero size with staggered delays, and StaticDots eases all of them back to full size.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class RadialLoader : MonoBehaviour {

	public GameObject DotPrefab;

	public int Dots = 8;

	public float AnimSpeed = 0.75f;

	public float Spacing = 40;

	private List<Transform> DotList = new List<Transform>();

	// Use this for initialization
	void Awake () {

		// Even spacing: with 8 dots, each dot is 45 degrees from the next.
		float angle = 360f / Dots;

		for (int i = 0; i < Dots; i++) { CreateDot(i, angle); }

	}

	void CreateDot (int num, float angle) {

		GameObject dot = (GameObject)Instantiate(DotPrefab);
		dot.name = "Dot";
		dot.transform.SetParent(transform);
		// Rotates an up vector of length Spacing clockwise, so dot 0 sits at the top and dot 2 of
		// 8 sits at the right.
		dot.transform.localPosition = Quaternion.Euler(0, 0, -angle * num) * (Vector3.up * Spacing);
		dot.transform.localScale = Vector3.one;

		DotList.Add(dot.transform);

	}

	public void AnimateDots () {

		int count = 0;

		foreach (Transform transform in DotList) {

			// Stagger step: with AnimSpeed 0.75 and 8 dots, each dot starts 0.1875 s after the
			// previous one.
			float offset = (AnimSpeed * 2) / Dots;

			DOTween.Kill(transform);
			transform.localScale = Vector3.one;
			transform.DOScale(Vector3.zero, AnimSpeed).SetDelay(offset * count).SetEase(Ease.InCubic).SetLoops(-1, LoopType.Yoyo);


			count++;

		}

	}

	public void StaticDots () {

		foreach (Transform transform in DotList) {

			DOTween.Kill(transform);
			transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutCubic);


		}

	}

	void OnDrawGizmos() {

		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere(transform.position, Spacing);

	}
}
