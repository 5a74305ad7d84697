/*
 * Makes the object circle endlessly around its initial local position by looping a closed
 * Catmull-Rom path through eight points on a circle of radius 5, one lap every two seconds. The
 * object named Holder2 goes round the opposite way.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Fetch BubbleShake.
/// </summary>
public class FetchGameBubbleShake : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        float mod = 1f;
        if (name == "Holder2") mod = -1;

        Vector3[] startPos = new Vector3[9];

        // There are nine slots but eight distinct points, so the points are 360 / 8 = 45 degrees
        // apart. For index 2, 90 degrees turns up into a (-5, 0) offset, or (5, 0) for Holder2,
        // where mod is -1.
        float angle = 360f / (startPos.Length - 1);
        
        startPos[0] = transform.localPosition + Quaternion.Euler(0, 0, angle * 0 * mod) * Vector3.up * 5;
        startPos[1] = transform.localPosition + Quaternion.Euler(0, 0, angle * 1 * mod) * Vector3.up * 5;
        startPos[2] = transform.localPosition + Quaternion.Euler(0, 0, angle * 2 * mod) * Vector3.up * 5;
        startPos[3] = transform.localPosition + Quaternion.Euler(0, 0, angle * 3 * mod) * Vector3.up * 5;
        startPos[4] = transform.localPosition + Quaternion.Euler(0, 0, angle * 4 * mod) * Vector3.up * 5;
        startPos[5] = transform.localPosition + Quaternion.Euler(0, 0, angle * 5 * mod) * Vector3.up * 5;
        startPos[6] = transform.localPosition + Quaternion.Euler(0, 0, angle * 6 * mod) * Vector3.up * 5;
        startPos[7] = transform.localPosition + Quaternion.Euler(0, 0, angle * 7 * mod) * Vector3.up * 5;

        // Repeating the first point closes the loop, so each lap ends where the next one starts.
        startPos[startPos.Length - 1] = startPos[0];

        // Starting at the first point avoids a jump when the path begins.
        transform.localPosition = startPos[0];

        transform.DOLocalPath(startPos, 2f, PathType.CatmullRom)
            .SetEase(Ease.Linear)
            .SetLoops(-1);
    }
}
