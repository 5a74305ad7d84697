/*
 * Animates a lock between two looks. Lock, after a 0.25 s delay, grows it to scale 1 and fades
 * outer sprites to half alpha and inner sprites to quarter alpha. Unlock swells it to 1.5 and
 * fades every sprite out. Each call first kills the running scale and fade tweens, so switching
 * mid-animation starts from the current values instead of competing with them.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Fetch Lock.
/// </summary>
public class FetchGameLock : MonoBehaviour
{
    public tk2dSprite[] outer;
    public tk2dSprite[] inner;

    public void Lock()
    {
        // Kills tweens targeting this transform, such as an unfinished Unlock scale.
        DOTween.Kill(transform);

        transform.DOScale(Vector3.one * 1f, 0.5f).SetEase(Ease.OutCubic).SetDelay(0.25f);

        foreach (tk2dSprite _sprite in outer)
        {
            // The fade lambdas capture this copy. The tween is tagged with the sprite's instance
            // ID so the Kill above can stop it on the next Lock or Unlock.
            tk2dSprite sprite = _sprite;
            DOTween.Kill(sprite.gameObject.GetInstanceID());

            DOTween.ToAlpha(() => sprite.color, x => sprite.color = x, 0.5f, 0.5f).SetDelay(0.25f).SetEase(Ease.OutCubic).SetId(sprite.gameObject.GetInstanceID());
        }

        foreach (tk2dSprite _sprite in inner)
        {
            tk2dSprite sprite = _sprite;
            DOTween.Kill(sprite.gameObject.GetInstanceID());

            DOTween.ToAlpha(() => sprite.color, x => sprite.color = x, 0.25f, 0.5f).SetDelay(0.25f).SetEase(Ease.OutCubic).SetId(sprite.gameObject.GetInstanceID());
        }
    }

    public void Unlock()
	{
        DOTween.Kill(transform);

        transform.DOScale(Vector3.one * 1.5f, 0.25f).SetEase(Ease.OutCubic);

        foreach (tk2dSprite _sprite in outer)
        {
            tk2dSprite sprite = _sprite;
            DOTween.Kill(sprite.gameObject.GetInstanceID());

            DOTween.ToAlpha(() => sprite.color, x => sprite.color = x, 0f, 0.25f).SetEase(Ease.OutCubic).SetId(sprite.gameObject.GetInstanceID());
        }

        foreach (tk2dSprite _sprite in inner)
        {
            tk2dSprite sprite = _sprite;
            DOTween.Kill(sprite.gameObject.GetInstanceID());

            DOTween.ToAlpha(() => sprite.color, x => sprite.color = x, 0f, 0.25f).SetEase(Ease.OutCubic).SetId(sprite.gameObject.GetInstanceID());
        }
    }
}
