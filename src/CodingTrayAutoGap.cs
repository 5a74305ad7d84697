/*
 * Each frame, in the editor too, resizes the listed sliced sprites to span the anchor's horizontal
 * gap from the screen centre.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CodingTrayAutoGap : MonoBehaviour
{
    public Transform Anchor;
    public tk2dSlicedSprite[] scaleItems;
    public float NativeScreenSize = 2048;
    void Update () 
    {
        // Example: an anchor x of 900 gives |900 - 1024| * 2 = 248, ceiled, plus one, for a width
        // of 249.
        float newX = Mathf.Ceil(Mathf.Abs(Anchor.localPosition.x - NativeScreenSize * 0.5f) * 2) + 1;
        foreach(tk2dSlicedSprite item in scaleItems)
        {
            item.dimensions = new Vector2(newX, item.dimensions.y);
        }
    }
}
