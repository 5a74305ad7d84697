/*
 * Makes a bug crawl under physics for up to ten seconds when tapped, then return to its local
 * origin. Interact moves collision from the parent's collider to the bug's own and makes the body
 * dynamic. Update pushes the bug along its local -x axis, and collisions turn it 135° with a 0.25
 * s cooldown. ReturnHome makes the body kinematic and tweens it home, and InteractComplete swaps
 * the colliders back.
 */
using UnityEngine;
using DG.Tweening;

public class HouseGameBug : HouseGameInteraction
{
	private Rigidbody2D body;
	private FateAnimator fateAnim;
	private bool isCrawling;
	private float crawlTimer;
	private float reboundDelay;

	// Use this for initialization
	void Start()
	{
		CuriousUtilities.SetLocalPosZ(transform, 0.1f);
		
		//Revert the parent collider
		transform.parent.GetComponent<Collider2D>().isTrigger = true;
		
		//Turn off the bug's collider
		transform.GetComponent<Collider2D>().enabled = false;
		
		body = GetComponent<Rigidbody2D>();
		fateAnim = GetComponent<FateAnimator>();
		fateAnim.Play("default");
	}	
	
	protected override void Update()
	{
		if (isCrawling)
		{
			// Angular velocity is zeroed each frame so that only the collision handler's
			// MoveRotation turns the bug.
			body.AddForce(transform.right * -10, ForceMode2D.Impulse);
			body.angularVelocity = 0;
			
			// Counts down only while crawling, which limits rebounds to one per 0.25 s.
			reboundDelay -= Time.deltaTime;
			
			crawlTimer -= Time.deltaTime;
			if (crawlTimer <= 0)
			{
				ReturnHome();
			}
		}
		
		base.Update();
	}
	
	void ReturnHome()
	{
		body.velocity = Vector2.zero;
		body.angularVelocity = 0;
		body.isKinematic = true;
		
		isCrawling = false;
		
		Vector3 diff = transform.localPosition - new Vector3(0, 0, 0);
		// Points local +x away from the origin, so the crawl axis -x faces home when the parent is
		// unrotated.
		float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
		transform.rotation = Quaternion.Euler(0f, 0f, rot_z);
		
		transform.DOLocalMove(new Vector3(0, 0, 0.1f), 1).SetEase(Ease.Linear);
		// The rotation reset waits for the one-second move to finish, and then completion runs.
		transform.DOLocalRotate(Vector3.zero, 0.5f).SetEase(Ease.Linear).SetDelay(1).OnComplete(InteractComplete);
	}
	
	private void OnCollisionEnter2D(Collision2D collision)
	{
		// Skipped while kinematic, so the bug does not rebound during its return trip.
		if (!body.isKinematic && reboundDelay <= 0)
		{
			CuriousSound.instance.PlaySound("silly-hit", CuriousSoundSFX.House, 0.65f, 1f);
			reboundDelay = 0.25f;
			
			body.velocity = Vector2.zero;
			body.angularVelocity = 0;
			body.MoveRotation(body.rotation + (135 * (Random.value > 0.5f ? 1 : -1)));
		}
	}

	public override void Interact(Vector2 interactPos, bool isIdle=false)
	{
		if (!isCrawling && !isInteracting)
		{
			// Stops any playing scurry before starting it again.
			CuriousSound.instance.StopSoundLooping("scurry", CuriousSoundSFX.House);
			CuriousSound.instance.PlaySound("scurry", CuriousSoundSFX.House, 0.25f, 1f);
			
			//Turn on our bug collider
			transform.parent.GetComponent<Collider2D>().enabled = false;
			transform.GetComponent<Collider2D>().enabled = true;
			
			isCrawling = true;
			crawlTimer = 10f;
			MakerAPI.instance.PlayResponseBucket(MakerResponseBucket.eUncomfortable_medium);
			fateAnim.Play("run", FateLoopType.Loop);
			body.isKinematic = false;
		}
		
		base.Interact(interactPos, isIdle);
	}
	
	protected override void InteractComplete()
	{
		CuriousSound.instance.StopSoundLooping("scurry", CuriousSoundSFX.House);
		
		//Turn off our bug collider
		transform.parent.GetComponent<Collider2D>().enabled = true;
		transform.GetComponent<Collider2D>().enabled = false;
		
		fateAnim.Play("default");
		base.InteractComplete();
	}
}
