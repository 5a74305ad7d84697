/*
 * Cycles the Graphic child's texture through images, showing each for half a second and holding
 * the last for two seconds before restarting.
 */
using UnityEngine;

public class SimonGameReady : MonoBehaviour
{
	public Texture2D[] images;
	private int imageCount = 0;

	private tk2dSpriteFromTexture tex;

	/// <summary>
	/// The first image appears only after this initial half second.
	/// </summary>
	float changeTimer = 0.5f;

	// Use this for initialization
	void Start ()
	{
		tex = transform.Find("Graphic").GetComponent<tk2dSpriteFromTexture>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		changeTimer -= Time.deltaTime;
		if (changeTimer <= 0)
		{
			tex.texture = images[imageCount];
			tex.ForceBuild();

			imageCount ++;
			if (imageCount >= images.Length)
			{
				changeTimer = 2f;
				imageCount = 0;
			}
			else changeTimer = 0.5f;
		}
	}
}
