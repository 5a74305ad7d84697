/*
 * Tints the sprite from color1 to color2 by world x between startPos and endPos, clamped outside
 * that span.
 */
using UnityEngine;

public class SimonGameMaskColorLerp : MonoBehaviour
{

	public Color color1;
	public Color color2;
	public float startPos;
	public float endPos;

	void Update()
	{
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		float progress = (transform.position.x - startPos) / (endPos - startPos);

		sprite.color = Color.Lerp(color1, color2,  progress);
	}

}
