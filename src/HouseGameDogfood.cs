using UnityEngine;
using DG.Tweening;

public class HouseGameDogfood : HouseGameInteraction
{
	FateAnimator fateAnim;
	/// <summary>
	/// While isFood is true, further taps are ignored until InteractComplete clears it.
	/// </summary>
	bool isFood; //if food has not been popped out of the can yet
	bool isFoodOut; //if food is out, we need a timer to put it back
	float foodTimer;
	float foodDelay;

	// Use this for initialization
	void Start()
	{
		fateAnim = GetComponent<FateAnimator>();
		fateAnim.AnimationCompleted += AnimComplete;
	}
	
	private void AnimComplete(FateAnimator anim, FateSequenceData data)
	{
		switch (data.name)
		{
		// The food counts as out only once the run animation finishes. Then the random 2–5 s delay
		// starts.
		case "run":
			MakerAPI.instance.PlayResponseBucket(MakerResponseBucket.eEating_medium);
			isFoodOut = true;
			break;
		}
	}
	
	// Update is called once per frame
	protected override void Update()
	{
		if (isFoodOut)
		{
			foodDelay -= Time.deltaTime;
			if (foodDelay <= 0)
			{
				foodTimer -= Time.deltaTime;
				
				// Over 3 s the percent goes from 0 to 1, for example 0.5 after 1.5 s. It can pass
				// 1 on the last frame.
				float perc = 1f - (foodTimer / 3f);
				fateAnim.SetSequencePercent("out", perc);
				
				if (foodTimer <= 0)
				{
					InteractComplete();
				}
			}
		}
		
		base.Update();
	}

	public override void Interact(Vector2 interactPos, bool isIdle = false)
	{
		if (!isFood)
		{
			foodDelay = Random.Range(2f, 5f);
			foodTimer = 3f;
			
			isFood = true;
			fateAnim.Play("run");
			CuriousSound.instance.PlaySound("food-drop", CuriousSoundSFX.House, 1f, 1f);
		}
		
		base.Interact(interactPos, isIdle);
	}
	
	protected override void InteractComplete()
	{
		isFood = false;
		isFoodOut = false;
		
		base.InteractComplete();
	}
}
