/*
 * Sets the sliced sprite's width to the horizontal distance to EndPoint when UpdatePosition is
 * called, which needs Start to have cached the sprite first.
 */
using UnityEngine;

public class CodingTrayAutoSize : MonoBehaviour 
{
    public Transform EndPoint;
    private tk2dSlicedSprite slicedSprite;

    void Start () 
    {
        slicedSprite = GetComponent<tk2dSlicedSprite>();
    }

    public void UpdatePosition () 
    {
        float newX = Mathf.Abs(transform.position.x - EndPoint.position.x);
        slicedSprite.dimensions = new Vector2(newX, slicedSprite.dimensions.y);
    }
}
