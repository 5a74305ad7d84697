/*
 * Bounces thrown objects off a floor that drops further on each hit. Reset places the floor at Y
 * 500, and every collision moves it down by 500, then 650, then 800 and so on. Each hit also grows
 * the object's scale by 0.15 and kicks it sideways in proportion to xPos.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Fetch MovingFloor.
/// </summary>
public class FetchGameMovingFloor : MonoBehaviour
{
    public FetchGameToyLocation toyLocation;

    private float moveAmount;
    private float xPos;

    // Use this for initialization
    void Start()
    {
        Reset();
    }

    public void Reset(float _xPos = 0)
	{
        xPos = _xPos;
        moveAmount = -500f;
        CuriousUtilities.SetPosY(transform, 500f);
    }

	private void OnCollisionEnter2D(Collision2D collision)
	{
        CuriousSound.instance.PlaySound("bounce", CuriousSoundSFX.Fetch);

        // Resumes the toy for a hitting object that no camera sees. The collider needs a Renderer
        // and a Rigidbody2D.
        if (!collision.collider.GetComponent<Renderer>().isVisible)
            toyLocation.ResumeToy(collision.collider.gameObject);

        transform.DOMoveY(moveAmount, 0.25f).SetRelative(true).SetEase(Ease.Linear);
        moveAmount -= 150f;

        collision.collider.transform.DOScale(Vector3.one * 0.15f, 0.25f).SetRelative(true).SetEase(Ease.Linear);

        // Example: xPos 200 gives an impulse of -50 on x and an angular velocity of 50.
        float xAmount = xPos * 0.25f;

        collision.collider.GetComponent<Rigidbody2D>().AddForce(Vector2.right * -xAmount, ForceMode2D.Impulse);
        collision.collider.GetComponent<Rigidbody2D>().angularVelocity = xAmount;
    }
}
