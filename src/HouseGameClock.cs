/*
 * Turns the clock hands slowly every frame. Interact speeds the hands up 300 times and the
 * animator up 3 times for two seconds, then InteractComplete restores both. Example: the minute
 * hand goes from 3°/s to 900°/s.
 */
using UnityEngine;
using DG.Tweening;

public class HouseGameClock : HouseGameInteraction
{
	FateAnimator fateAnim;
	bool isSpinning;
	float spinTimer;
	float minuteRotateSpeed = 3;
	float hourRotateSpeed = 1;
	float handTimescale = 1;

	// Use this for initialization
	void Start() {
		fateAnim = GetComponent<FateAnimator>();
	}
	
	// Update is called once per frame
	protected override void Update() {
		if(isSpinning) {
			spinTimer -= Time.deltaTime;
			if(spinTimer <= 0) {
				InteractComplete();
			}
		}
		
		// Negative z rotation turns the hands clockwise. Both hands are looked up by child name
		// every frame.
		transform.Find("MinuteHand").Rotate(0, 0, -minuteRotateSpeed * Time.deltaTime * handTimescale);
		transform.Find("HourHand").Rotate(0, 0, -hourRotateSpeed * Time.deltaTime *handTimescale);
		
		base.Update();
	}
	
	public override void Interact(Vector2 interactPos, bool isIdle=false) {
		// Repeated taps during a spin do not restart the two-second timer.
		if(!isSpinning) {
			isSpinning = true;
			spinTimer = 2f;
			MakerAPI.instance.PlayResponseBucket(MakerResponseBucket.eHyper_medium);
			
			fateAnim.timeScale = 3f;
			handTimescale = 300;
			CuriousSound.instance.PlaySound("clock-loop", CuriousSoundSFX.House, 1f, 1f);
		}
		
		base.Interact(interactPos, isIdle);
	}
	
	protected override void InteractComplete() {
		handTimescale = 1;
		fateAnim.timeScale = 1f;
		
		isSpinning = false;
		base.InteractComplete();
	}
}
