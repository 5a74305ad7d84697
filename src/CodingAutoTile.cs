/*
 * Sizes a tiled sprite to tileX by tileY tiles of tileWidth by tileHeight.
 */
using UnityEngine;

public class CodingAutoTile : MonoBehaviour {
	public float tileWidth;
	public float tileHeight;

	public int tileX = 1;
	public int tileY = 1;
	
	public void ScaleTile() {
		GetComponent<tk2dTiledSprite>().dimensions = new Vector2(tileX * tileWidth, tileY * tileHeight);
	}
}
