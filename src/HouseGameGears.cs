/*
 * Speeds the gear animation up threefold for 1.5 s after a tap, then restores normal speed.
 */
using UnityEngine;
using DG.Tweening;

public class HouseGameGears : HouseGameInteraction
{
	FateAnimator fateAnim;
	bool isSpinning;
	float spinTimer;

	// Use this for initialization
	void Start()
	{
		fateAnim = GetComponent<FateAnimator>();
	}
	
	// Update is called once per frame
	protected override void Update()
	{
		if (isSpinning)
		{
			spinTimer -= Time.deltaTime;
			if (spinTimer <= 0)
			{
				InteractComplete();
			}
		}
		
		base.Update();
	}

	public override void Interact(Vector2 interactPos, bool isIdle = false)
	{
		// Taps during a spin do not extend it.
		if (!isSpinning)
		{
			isSpinning = true;
			spinTimer = 1.5f;
			MakerAPI.instance.PlayResponseBucket(MakerResponseBucket.eConfused_robot);
			
			fateAnim.timeScale = 3f;
			
			
			CuriousSound.instance.PlaySound("gears-loop", CuriousSoundSFX.House, 1f, 1f);
		}
		
		base.Interact(interactPos, isIdle);
	}
	
	protected override void InteractComplete()
	{
		fateAnim.timeScale = 1f;
		
		isSpinning = false;
		
		base.InteractComplete();
	}
}
