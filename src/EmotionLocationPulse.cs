/*
 * Uses DOTween to scale its transform: it grows to full size, pulses between full and
 * three-quarter size without end, or shrinks to zero.
 */
using DG.Tweening;
using UnityEngine;

public class EmotionLocationPulse : MonoBehaviour
{
	void Start()
	{
		PulseOn();

	}

	public void PulseOn()
	{
		transform.DOKill();
		transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic);
		// The 0.5 s delay lets the first scale-up finish before the endless yoyo loop takes over.
		transform.DOScale(Vector3.one*0.75f, 0.5f).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Yoyo).SetDelay(0.5f);
	}

	public void PulseOff()
	{
		transform.DOKill();
		transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutCubic);
	}
}
