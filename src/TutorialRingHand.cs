/*
 * Swings the child named Hand 150 right and 50 up and back, forever.
 */
using UnityEngine;
using DG.Tweening;

public class TutorialRingHand : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        Transform ringHand = transform.Find("Hand");
        ringHand.DOLocalMove(new Vector3(150, 50, 0), 1).SetRelative().SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }
}
