/*
 * Stretches this object's tk2dSprite so its bounds match a target width and height, once at Start
 * when ScaleOnStart is set.
 */
using UnityEngine;

public class AutoScaleTexture : MonoBehaviour
{
    public float originalWidth;
    public float originalHeight;
    public bool ScaleOnStart = true;

	// Use this for initialization
	void Start ()
    {
        if (ScaleOnStart)
        {
            ScaleTexture(originalWidth, originalHeight);
        }

    }

    public void ScaleTexture(float oW, float oH)
    {

        tk2dSprite bg = gameObject.GetComponent<tk2dSprite>();
        // Scale is reset to one first so the measured bounds are unscaled; e.g. bounds 200 wide
        // with oW 400 give scale 2.
        bg.scale = new Vector3(1.0f, 1.0f, 1.0f);

        float newScaleX = oW / bg.GetBounds().size.x;
        float newScaleY = oH / bg.GetBounds().size.y;

        bg.scale = new Vector3(newScaleX, newScaleY, 1.0f);
    }

    public void RevertTexture()
    {
        tk2dSprite bg = gameObject.GetComponent<tk2dSprite>();
        bg.scale = new Vector3(1.0f, 1.0f, 1.0f);
    }
}
