/*
 * Handles an object thrown toward the toy: it shrinks as it rises, and on reaching ToyLocation or
 * leaving PhysicsBoundary it asks FetchGameToyLocation to play a happy or sad reaction, then
 * destroys itself. Non-treat objects leave behind a static, unrotated clone named Return, placed
 * 200 units above the anchor, which is passed to the reaction; treats pass null.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Fetch GameThrown.
/// </summary>
public class FetchGameThrown : MonoBehaviour
{
    public FetchGameToyLocation toyLocation;

    private float startY;

    // Use this for initialization
    void Start()
    {
        startY = transform.position.y;
    }

    // Update is called once per frame
    void Update()
    {
        // Scale drops linearly with height above the start: 768 units up gives 0.5, 1536 gives 0,
        // and positions below the start give more than 1.
        float scale = 1f - (transform.position.y - startY) / 1536f;
        transform.localScale = Vector3.one * scale;
    }

    void OnTriggerEnter2D(Collider2D col2d)
	{
        if (col2d.name == "ToyLocation")
		{
            // Check sprite name for reaction...
            string spriteName = GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;
            // Treats are detected only by "treat" appearing in the current sprite definition name.
            bool isTreat = spriteName.Contains("treat");
            GameObject objReturn = null;

            if (!isTreat)
			{
                objReturn = Instantiate(gameObject);
                objReturn.name = "Return";
                objReturn.transform.position = new Vector3(transform.position.x, toyLocation.Anchor.position.y + 200f, transform.position.z);
                objReturn.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                objReturn.transform.localScale = transform.localScale;

                // Stripping this script, the collider and the rigidbody keeps the clone from
                // rescaling, falling or raising these triggers again.
                Destroy(objReturn.GetComponent<FetchGameThrown>());
                Destroy(objReturn.GetComponent<Collider2D>());
                Destroy(objReturn.GetComponent<Rigidbody2D>());
            }

            toyLocation.GetComponent<FetchGameToyLocation>().PlayReaction(spriteName, "happy", isTreat, objReturn);

            Destroy(gameObject);
        }
	}

    void OnTriggerExit2D(Collider2D col2d)
	{
        if (col2d.name == "PhysicsBoundary")
		{
            // Check sprite name for reaction...
            string spriteName = GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;
            bool isTreat = spriteName.Contains("treat");
            GameObject objReturn = null;

            // Set up a returning object for the toy to chase, that is a clone...
            if (!isTreat)
            {
                objReturn = Instantiate(gameObject);
                objReturn.name = "Return";
                objReturn.transform.position = new Vector3(transform.position.x, toyLocation.Anchor.position.y + 200f, transform.position.z);
                objReturn.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                objReturn.transform.localScale = transform.localScale;

                Destroy(objReturn.GetComponent<FetchGameThrown>());
                Destroy(objReturn.GetComponent<Collider2D>());
                Destroy(objReturn.GetComponent<Rigidbody2D>());
            }

            // Leaving the boundary reports a sad reaction and passes false for the treat flag
            // whatever isTreat holds. A treat still gets no clone, so objReturn stays null.
            toyLocation.GetComponent<FetchGameToyLocation>().PlayReaction(spriteName, "sad", false, objReturn);

            Destroy(gameObject);
        }
	}
}
