/*
 * Stretches a sliced sprite to the horizontal world distance to EndPoint, rounded up, keeping its
 * height.
 */
using UnityEngine;

public class BadgeTrayAutoSize : MonoBehaviour {
	public Transform EndPoint;

	private tk2dSlicedSprite slicedSprite;

	void Start() {
		slicedSprite = GetComponent<tk2dSlicedSprite>();
	}

	public void UpdatePosition() {
		float width = Mathf.Abs(transform.position.x - EndPoint.position.x);
		
		slicedSprite.dimensions = new Vector2(Mathf.Ceil(width), slicedSprite.dimensions.y);
	}
}
