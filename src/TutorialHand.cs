/*
 * Animates a tutorial pointer hand in one of three modes picked in Setup: a path through
 * waypoints, a drag from a start point to an end point, or a stationary pulse that follows a start
 * transform. The path and drag modes are coroutines that restart themselves after each cycle,
 * while Update eases the stationary hand toward its target. Hide stops all of it, shrinks the hand
 * and destroys the object; OnDestroy kills remaining tweens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TutorialHand : MonoBehaviour
{
    public Transform savedHandStart;
    public Transform savedHandEnd;
    public Vector2[] savedHandPatternWaypoints;
    public Vector3 startHandPos;
    public Vector3 endHandPos;
    Tween moveHand;
    Tween scaleUpHand;
    Tween scaleDownHand;

	// Update is called once per frame
	void Update ()
    {
        // True in stationary mode, and in drag mode when no end was given.
        if(savedHandStart != null && savedHandEnd == null)
        {
            // Lerping by deltaTime times 10 closes about a sixth of the gap per frame at 60 fps,
            // so the hand trails a moving target smoothly.
            transform.position = Vector3.Lerp(transform.position,new Vector3(savedHandStart.position.x, savedHandStart.position.y, transform.position.z),Time.deltaTime * 10);
        }
	}

    public void Setup(Transform start, Transform end, Vector2[] patternWaypoints, bool drag, bool pattern)
    {
        if(start != null)
        {
            // Positions keep the hand's own z; only x and y come from the targets.
            startHandPos = new Vector3(start.position.x, start.position.y, transform.position.z);
        }

        if (end != null)
        {
            endHandPos = new Vector3(end.position.x, end.position.y, transform.position.z);
        }

        // Pattern wins when both pattern and drag are set.
        if (pattern)
        {
            savedHandPatternWaypoints = patternWaypoints;
            StartCoroutine(AnimateHandPattern());
        }
        else if (drag)
        {
            savedHandStart = start;
            savedHandEnd = end;
            StartCoroutine(AnimateHandDrag());
        }
        else
        {
            savedHandStart = start;
            transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutCubic);
            // Delayed by the 0.25 s scale-in, the pulse then shrinks to 0.8 and back forever.
            transform.DOScale(Vector3.one * 0.8f, 0.5f).SetEase(Ease.InCubic).SetLoops(-1, LoopType.Yoyo).SetDelay(0.25f);
        }
    }

    public void Hide()
    {
        StopAllCoroutines();
        // Killing the transform's tweens first keeps the pulse or path from fighting the shrink
        // below.
        DG.Tweening.DOTween.Kill(transform);

        transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCubic).OnComplete(DestroyObject);
    }

    IEnumerator AnimateHandPattern()
    {
        // Needs at least one waypoint; the hand jumps to the first before scaling in.
        transform.position = new Vector3(savedHandPatternWaypoints[0].x, savedHandPatternWaypoints[0].y, transform.position.z);
        scaleUpHand = transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutCubic);
        yield return scaleUpHand.WaitForCompletion();

        Vector3[] assembledWaypoints = new Vector3[savedHandPatternWaypoints.Length];

        for (int i = 0; i < assembledWaypoints.Length; i++)
        {
            assembledWaypoints[i] = new Vector3(savedHandPatternWaypoints[i].x, savedHandPatternWaypoints[i].y, transform.position.z);
        }

        // TopDown2D keeps the path in the x-y plane; the whole path takes 1 second whatever its
        // length.
        moveHand = transform.DOPath(assembledWaypoints, 1, PathType.Linear, PathMode.TopDown2D).SetEase(Ease.InOutSine);
        yield return moveHand.WaitForCompletion();

        scaleDownHand = transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InCubic);
        yield return scaleDownHand.WaitForCompletion();

        yield return new WaitForSeconds(0.25f);
        // A fresh coroutine repeats the cycle: scale in, move, scale out, 0.25 s pause.
        StartCoroutine(AnimateHandPattern());            
        
    }

    IEnumerator AnimateHandDrag()
    {
        transform.position = startHandPos;
        scaleUpHand = transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutCubic);
        yield return scaleUpHand.WaitForCompletion();

        // Tweening a 0 to 1 value instead of the position lets UpdateHandPos re-read the end
        // transform each step, so a moving target is followed.
        moveHand = DOVirtual.Float(0, 1, 1, UpdateHandPos).SetEase(Ease.InOutSine);
        yield return moveHand.WaitForCompletion();

        scaleDownHand = transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InCubic);
        yield return scaleDownHand.WaitForCompletion();

        yield return new WaitForSeconds(0.25f);
        StartCoroutine(AnimateHandDrag());
    }

    void UpdateHandPos(float value)
    {
        if(savedHandEnd != null)
        {
            // Without an end transform, endHandPos keeps whatever Setup left, zero if never set.
            endHandPos = new Vector3(savedHandEnd.position.x, savedHandEnd.position.y, transform.position.z);
        }

        transform.position = Vector3.Lerp(startHandPos, endHandPos, value);
    }

    void DestroyObject()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        StopAllCoroutines();
        // Tweens may still be running when the object is destroyed outside Hide; killing them
        // keeps callbacks off a destroyed transform. The stationary scale-in and endless pulse are
        // not kept in fields, so the transform's tweens are killed as well.
        DG.Tweening.DOTween.Kill(transform);
        scaleUpHand.Kill();
        moveHand.Kill();
        scaleDownHand.Kill();
    }
}
