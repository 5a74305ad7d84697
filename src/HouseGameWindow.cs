/*
 * Sets two child clouds swaying endlessly along local x. Each moves a random 25 to 49 units in a
 * random direction over 3 to 4 seconds, eased and yoyoed.
 */
using UnityEngine;
using DG.Tweening;

public class HouseGameWindow : HouseGameInteraction
{
	private Transform cloud1;
	private Transform cloud2;

	private void Start()
	{
		this.isIdle = false;

		cloud1 = transform.Find("Cloud1");
		cloud2 = transform.Find("Cloud2");

		cloud1.DOLocalMoveX(Random.Range(25, 50) * (Random.value > 0.5f ? 1 : -1), Random.Range(3f, 4f)).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetRelative();
		cloud2.DOLocalMoveX(Random.Range(25, 50) * (Random.value > 0.5f ? 1 : -1), Random.Range(3f, 4f)).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetRelative();
	}
}
