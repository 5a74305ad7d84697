/*
 * Loops a reminder forever. After 0.5 s the Face slides 75 units right from x 300, fades out,
 * pauses 0.75 s and then restarts.
 */
using UnityEngine;
using DG.Tweening;

public class CodingFaceplateRemind : MonoBehaviour {
	private Sequence seq;

	void OnEnable() {
		// Stops the previous loop so re-enabling never stacks two.
		seq.Kill();
		tk2dSprite face = transform.Find("Face").GetComponent<tk2dSprite>();
		face.color = face.color.SetAlpha(1f);
		face.transform.SetLocalPosX(300f, false);
		
		seq = DOTween.Sequence();
		seq.SetLoops(-1, LoopType.Restart);
		seq.AppendInterval(0.5f);
		seq.Append(face.transform.DOLocalMoveX(75f, 0.5f)
			.SetRelative(true)
			.SetEase(Ease.OutSine)
		);
		seq.Append(DOTween.ToAlpha(() => face.color, x => face.color = x, 0f, 0.25f)
			.SetEase(Ease.OutSine)
		);
		seq.AppendInterval(0.75f);
		
		seq.Play();
	}
}
