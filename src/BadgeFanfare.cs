/*
 * Spawns bursts of sprite particles as children of this object. StartFanfare runs a coroutine that
 * fires three bursts a quarter second apart. Each burst creates 20 particles that fly outward,
 * grow, spin and fade, then destroy themselves when the fade ends. ParticlePrefab must be assigned
 * and must carry a tk2dSprite.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class BadgeFanfare : MonoBehaviour
{
    public GameObject ParticlePrefab;

    public void StartFanfare()
    {
        StartCoroutine(StartAnimate());
    }

    IEnumerator StartAnimate()
    {
        Animate();
        yield return new WaitForSeconds(0.25f);
        Animate();
        yield return new WaitForSeconds(0.25f);
        Animate();
        yield return new WaitForSeconds(0.25f);
    }

    void Animate()
    {
        for (int i = 0; i < 20; i++)
        {
            GameObject particle = Instantiate(ParticlePrefab);

            // Set position
            particle.name = "Particle";
            particle.transform.SetParent(transform);
            particle.SetLayerRecursive(transform.gameObject.layer);
            particle.transform.localScale = Vector3.one * Random.Range(0.25f, 0.5f);
            // The start point lies in a square around the parent's origin. The integer
            // Random.Range excludes its max, so each coordinate runs from -75 to 74.
            Vector3 attractor = new Vector3(Random.Range(-75, 75), Random.Range(-75, 75), 0);
            particle.transform.localPosition = attractor;

            // Normalize vector
            Vector3 vector = attractor - Vector3.zero;
            // This is the unit direction from the origin through the start point. If both
            // coordinates come out 0, Unity leaves the vector at zero and that particle tweens to
            // the origin.
            vector.Normalize();
            tk2dSprite sprite = particle.GetComponent<tk2dSprite>();
            // The integer Random.Range excludes 5, so the sprite is one of particle1 to particle4.
            sprite.SetSprite("particle" + Random.Range(1, 5));
            sprite.color = new Color(1f, 1f, 1f, 1f);

            // Tweens
            particle.transform.DOLocalMove(vector * Random.Range(150, 300), 1.0f).SetEase(Ease.OutCubic);
            particle.transform.DOScale(Vector3.one * Random.Range(0.75f, 1.25f), 1.0f).SetEase(Ease.OutCubic);
            particle.transform.DORotate(new Vector3(0f, 0f, Random.Range(-360, 360)), 1.0f, RotateMode.Fast).SetEase(Ease.OutCubic);
            // The fade waits 0.5 s and then runs 0.5 s, so it ends together with the 1 s move,
            // scale and rotate tweens. Its completion destroys the particle.
            DOTween.ToAlpha(() => sprite.color, x => sprite.color = x, 0f, 0.5f).SetDelay(0.5f).SetEase(Ease.OutCubic).OnComplete(() => { DestroyObject(particle); });
        }
    }

    void DestroyObject(GameObject obj)
    {
        Destroy(obj);
    }
}
