/*
 * Spawns six signal sprites at this object's origin and sends them outward in mirrored pairs. Each
 * sprite grows and fades out while sliding 100 units left or right, and is destroyed when its move
 * ends.
 */
using DG.Tweening;
using UnityEngine;

public class EmotionLocationSignal : MonoBehaviour {
    public GameObject SignalPrefab;

    public void Signal()
    {
        int count = 0;

        for (int i = 1; i <= 6; i++)
        {
            GameObject signal = Instantiate(SignalPrefab);
            signal.name = "Signal";
            signal.transform.SetParent(this.transform);
            signal.transform.localPosition = new Vector3(0, 0, 0);
            signal.transform.localScale = Vector3.zero;
            tk2dSprite s = signal.GetComponent<tk2dSprite>();
            // Even i faces right (x scale 1) and odd i faces left (-1), so each pair goes both
            // ways.
            s.scale = new Vector3(i % 2 == 0 ? 1 : -1, 1, 1);
            s.color = s.color.SetAlpha(1);

            DOTween.ToAlpha(() => s.color, x => s.color = x, 0, 0.2f).SetEase(Ease.OutCubic).SetDelay(count*0.1f);
            signal.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutCubic).SetDelay(count * 0.1f);
            signal.transform.DOLocalMoveX(100 * s.scale.x, 0.2f).SetEase(Ease.OutCubic).OnComplete(() => { DestroyObject(signal); }).SetDelay(count*0.1f).SetRelative();

            // count rises only after each even i, so pairs (1,2), (3,4) and (5,6) start after 0,
            // 0.1 and 0.2 s.
            if (i % 2 == 0) count++;
        }
    }

    private void DestroyObject(GameObject obj)
    {
        Destroy(obj);
    }
}
