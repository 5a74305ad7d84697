/*
 * Drives an on-screen toy whose ear, tail, head, back, nose and treat parts can be dragged, tapped
 * or animated, and reports each action to Tray as a step name. Awake records each part's rest and
 * extended positions, refreshes hardware readiness, then slides the toy in, and that slide's
 * completion calls Tray.StartRound. While isWaiting is set by SetPlayerTurn, taps, pointer drags
 * and ToyManager events all end in CheckInteraction, which calls Tray.CheckCurrentStep. DemoStep
 * plays one step with a hand sprite, calling Tray.SetDemoStep part way and, unless losing,
 * Tray.DemoComplete at the end. earOn and tailOn are shared by player drags, the Trigger methods
 * and demos, so each choice of direction follows the last toggle from any of them.
 */
using UnityEngine;
using DG.Tweening;

public class SimonGameToy : MonoBehaviour
{
	/// <summary>
	/// Receives every detected step and the end-of-animation callbacks: StartRound, ShowConfirm,
	/// NextRound, SetDemoStep and DemoComplete.
	/// </summary>
	public SimonGameTray Tray;
	/// <summary>
	/// Instantiated once per demo step and destroyed by DemoComplete. It must carry a tk2dSprite,
	/// whose sprite and scale are set here.
	/// </summary>
	public GameObject HandPrefab;
	/// <summary>
	/// Twenty copies are spawned for each PlayReaction call. Each must have a tk2dSprite and is
	/// destroyed when its rise tween ends.
	/// </summary>
	public GameObject ReactionPrefab;

	/// <summary>
	/// Recomputed by CheckInputs in Awake and on every ToyManager interaction, including ones that
	/// arrive outside the player's turn.
	/// </summary>
	public bool isToyReady = true;

	/// <summary>
	/// Each demo kills the previous sequence before building its own, so a new demo stops the old
	/// one's remaining steps and callbacks.
	/// </summary>
	private Sequence demoSeq;

	/// <summary>
	/// Holds the hand from the most recent demo; DemoComplete destroys whatever this refers to when
	/// a sequence finishes.
	/// </summary>
	private GameObject currHand;

	private Transform ear;
	/// <summary>
	/// In and out positions are local positions. The out position adds an offset along the part's
	/// up axis: 75 units for ear and tail, 300 for head and back.
	/// </summary>
	private Vector3 earInPos;
	private Vector3 earOutPos;
	/// <summary>
	/// True means the ear sits at earInPos. Dragging or demoing the ear picks its direction from
	/// this flag, and each toggle flips it.
	/// </summary>
	private bool earOn = true;
	private Transform tail;
	private Vector3 tailInPos;
	private Vector3 tailOutPos;
	private bool tailOn = true;
	private Transform head;
	private Vector3 headInPos;
	private Vector3 headOutPos;
	private Transform back;
	private Vector3 backInPos;
	private Vector3 backOutPos;
	private Transform nose;
	private Vector3 nosePos;
	public Transform treat;
	private Vector3 treatPos;
	public ParticleSystem crumbs;

	/// <summary>
	/// Gates all player input: taps, drags, releases, Update and toy events are ignored while
	/// false.
	/// </summary>
	private bool isWaiting;
	private bool isGrabbed;
	private Transform grabbedItem;
	/// <summary>
	/// grabStart and grabEnd are the world-space segment the pointer is projected onto.
	/// grabStartItem and grabEndItem are the local positions the grabbed part moves between.
	/// </summary>
	private Vector2 grabStart = Vector2.zero;
	private Vector2 grabEnd = Vector2.zero;
	private Vector3 grabStartItem = Vector3.zero;
	private Vector3 grabEndItem = Vector3.zero;

	/// <summary>
	/// Needs children named Ear, Tail, Head, Back and Nose and an assigned treat. Rest positions
	/// are captured here before any tween can move the parts.
	/// </summary>
	private void Awake()
	{
		ear = transform.Find("Ear");
		earInPos = ear.localPosition;
		earOutPos = ear.localPosition + (ear.up * 75f);
		tail = transform.Find("Tail");
		tailInPos = tail.localPosition;
		tailOutPos = tail.localPosition + (tail.up * 75f);
		head = transform.Find("Head");
		headInPos = head.localPosition;
		headOutPos = head.localPosition + (head.up * 300f);
		back = transform.Find("Back");
		backInPos = back.localPosition;
		backOutPos = back.localPosition + (back.up * 300f);
		nose = transform.Find("Nose");
		nosePos = nose.localPosition;
		treatPos = treat.localPosition;

		// Readiness is read before the entry slide, and that slide ends by starting the first
		// round.
		CheckInputs();
		AnimateIn();
	}

	/// <summary>
	/// Runs after Awake, so the part references used here are already set. Ear, tail, head and back
	/// get down and release handlers for dragging, while nose and treat only get a down handler for
	/// tapping.
	/// </summary>
	private void OnEnable()
	{
		ToyManager.instance.OnToyInteraction += HandleToyInteraction;
		ear.GetComponent<tk2dUIItem>().OnDownUIItem += DragItem;
		ear.GetComponent<tk2dUIItem>().OnReleaseUIItem += ReleaseItem;
		tail.GetComponent<tk2dUIItem>().OnDownUIItem += DragItem;
		tail.GetComponent<tk2dUIItem>().OnReleaseUIItem += ReleaseItem;
		head.GetComponent<tk2dUIItem>().OnDownUIItem += DragItem;
		head.GetComponent<tk2dUIItem>().OnReleaseUIItem += ReleaseItem;
		back.GetComponent<tk2dUIItem>().OnDownUIItem += DragItem;
		back.GetComponent<tk2dUIItem>().OnReleaseUIItem += ReleaseItem;
		nose.GetComponent<tk2dUIItem>().OnDownUIItem += TapItem;
		treat.GetComponent<tk2dUIItem>().OnDownUIItem += TapItem;
	}

	/// <summary>
	/// Removes exactly the handlers added in OnEnable, so disabling and re-enabling does not attach
	/// duplicates.
	/// </summary>
	private void OnDisable()
	{
		ToyManager.instance.OnToyInteraction -= HandleToyInteraction;
		ear.GetComponent<tk2dUIItem>().OnDownUIItem -= DragItem;
		ear.GetComponent<tk2dUIItem>().OnReleaseUIItem -= ReleaseItem;
		tail.GetComponent<tk2dUIItem>().OnDownUIItem -= DragItem;
		tail.GetComponent<tk2dUIItem>().OnReleaseUIItem -= ReleaseItem;
		head.GetComponent<tk2dUIItem>().OnDownUIItem -= DragItem;
		head.GetComponent<tk2dUIItem>().OnReleaseUIItem -= ReleaseItem;
		back.GetComponent<tk2dUIItem>().OnDownUIItem -= DragItem;
		back.GetComponent<tk2dUIItem>().OnReleaseUIItem -= ReleaseItem;
		nose.GetComponent<tk2dUIItem>().OnDownUIItem -= TapItem;
		treat.GetComponent<tk2dUIItem>().OnDownUIItem -= TapItem;
	}

	/// <summary>
	/// The name of the tapped object selects the action. Its animation plays first and is then
	/// reported; other names do nothing.
	/// </summary>
	private void TapItem(tk2dUIItem item)
	{
		if(!isWaiting)
		{
			return;
		}

		switch(item.name)
		{
			case "Nose":
			NoseTap();
			CheckInteraction("Nose");
			break;

			case "Treat":
			TreatTap();
			CheckInteraction("Treat");
			break;
		}
	}

	/// <summary>
	/// Ear and tail drag toward the opposite of their current state, while head and back always
	/// drag from rest to extended. grabEnd copies the part's 2D travel onto the touch point: with
	/// earInPos (0,0), earOutPos (0,75) and a touch at world (100,200), the segment runs from
	/// (100,200) to (100,275).
	/// </summary>
	private void DragItem(tk2dUIItem item)
	{
		if(!isWaiting)
		{
			return;
		}

		switch(item.name)
		{
			case "Ear":
			if(earOn)
			{
				grabStartItem = earInPos;
				grabEndItem = earOutPos;
			}
			else
			{
				grabStartItem = earOutPos;
				grabEndItem = earInPos;
			}
			break;

			case "Tail":
			if(tailOn)
			{
				grabStartItem = tailInPos;
				grabEndItem = tailOutPos;
			}
			else
			{
				grabStartItem = tailOutPos;
				grabEndItem = tailInPos;
			}
			break;

			case "Head":
			grabStartItem = headInPos;
			grabEndItem = headOutPos;
			break;

			case "Back":
			grabStartItem = backInPos;
			grabEndItem = backOutPos;
			break;
		}
		grabStart = Camera.main.ScreenToWorldPoint(item.Touch.position);
		grabEnd = grabStart + ((Vector2)grabEndItem - (Vector2)grabStartItem);
		
		grabbedItem = item.transform;
		isGrabbed = true;
	}

	/// <summary>
	/// Only a drag that stopped short of the threshold still has grabbedItem set. That part eases
	/// back to its start in 0.25s, while a completed drag leaves its part where Update last placed
	/// it.
	/// </summary>
	private void ReleaseItem(tk2dUIItem item)
	{
		if(!isWaiting)
		{
			return;
		}

		if(grabbedItem != null)
		{
			grabbedItem.DOLocalMove(grabStartItem, 0.25f).SetEase(Ease.OutCubic);
			grabbedItem = null;
			isGrabbed = false;
		}
	}

	/// <summary>
	/// Projects pnt onto the segment and clamps it to the ends. With start (0,0), end (0,75) and
	/// pnt (30,50), d is 50 and the result is (0,50); a pnt of (0,-20) clamps to start. When start
	/// equals end the direction normalises to zero and the result is start.
	/// </summary>
	private Vector3 NearestPointOnFiniteLine(Vector3 start, Vector3 end, Vector3 pnt)
	{
		var line = (end - start);
		var len = line.magnitude;
		line.Normalize();

		var v = pnt - start;
		var d = Vector3.Dot(v, line);
		d = Mathf.Clamp(d, 0f, len);
		return start + line * d;
	}

	/// <summary>
	/// The grabbed part follows the mouse position projected onto the grab segment, not the tk2d
	/// touch.
	/// </summary>
	private void Update()
	{
		if (!isWaiting)
		{
			return;
		}

		if (isGrabbed)
		{
			Vector2 thisMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector3 nearestPoint = NearestPointOnFiniteLine(grabStart, grabEnd, thisMousePos);

			float totalDistance = Vector2.Distance(grabStartItem, grabEndItem);
			// The projected point lies on a segment as long as the part's travel, so progress
			// stays between 0 and 1. If the travel is 75 and the point is 60 from grabStart,
			// progress is 0.8 and the part sits 80% of the way along.
			float dragProgress = Vector2.Distance(nearestPoint, grabStart) / totalDistance;

			grabbedItem.localPosition = Vector3.Lerp(grabStartItem, grabEndItem, dragProgress);

			// Reaching 75% counts as the gesture. Clearing the grab here stops the part following
			// the pointer and keeps ReleaseItem from snapping it back.
			if (dragProgress >= 0.75f)
			{
				CheckInteraction(grabbedItem.name);
				grabbedItem = null;
				isGrabbed = false;
			}
		}
	}

	/// <summary>
	/// "happy" and "sad" choose the glow colour. Any other type keeps white and makes SpawnReaction
	/// set an empty sprite id.
	/// </summary>
	public void PlayReaction(string type)
	{
		Color glowColor = Color.white;
		switch(type)
		{
			case "happy":
			glowColor = CuriousUtilities.GetRGBColor(207f, 155f, 255f, 1f);
			break;
			
			case "sad":
			glowColor = CuriousUtilities.GetRGBColor(181f, 0f, 47f, 1f);
			break;

		}

		tk2dSprite glow = transform.Find("Body/Glow-Back").GetComponent<tk2dSprite>();
		// Two yoyo loops of 1s fade the glow to the colour and back, 2s in all.
		DOTween.To(() => glow.color, x => glow.color = x, glowColor, 1f).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo);

		// Twenty reactions start 0.05s apart, so the last begins at 0.95s.
		for (int x = 0; x < 20; x++)
		{
			SpawnReaction(type, x * 0.05f);
		}
	}

	private void SpawnReaction(string type, float delay)
	{
		GameObject thisReaction = Instantiate(ReactionPrefab);
		thisReaction.name = "Reaction";
		thisReaction.transform.SetParent(null);
		// The reaction is unparented and placed at a random whole-degree angle from 0 to 359 and a
		// radius from 100 to 299 around ReactionPoint. The integer Random.Range overload excludes
		// its maximum.
		thisReaction.transform.position = transform.Find("ReactionPoint").position + (Quaternion.Euler(0f, 0f, Random.Range(0, 360)) * Vector3.up * Random.Range(100, 300));
		thisReaction.transform.localScale = Vector3.zero;

		string id = string.Empty;
		switch (type)
		{
			case "happy":
			id = "particle-heart";
			break;

			case "sad":
			id = "particle-face";
			break;

		}

		tk2dSprite sprite = thisReaction.GetComponent<tk2dSprite>();
		sprite.SetSprite(id);

		// Each reaction grows and rises over 2–3s, and its fade starts 0.5s before the end. With
		// delay 0.1 and time 2.4, it grows and rises from 0.1s to 2.5s, fades from 2.0s and is
		// destroyed at 2.5s.
		float time = Random.Range(2f, 3f);
		DOTween.ToAlpha(() => sprite.color, x => sprite.color = x, 0f, 0.5f).SetEase(Ease.OutCubic).SetDelay(delay + time - 0.5f);
		thisReaction.transform.DOScale(Vector3.one * Random.Range(0.5f, 1.25f), time).SetEase(Ease.OutCubic).SetDelay(delay);
		thisReaction.transform.DOMoveY(Random.Range(300, 500), time).SetRelative(true).SetEase(Ease.OutCubic).OnComplete(() => DestroyObject(thisReaction)).SetDelay(delay);
	}

	/// <summary>
	/// Wraps Destroy so it can be passed as a tween completion callback.
	/// </summary>
	private void DestroyObject(GameObject obj)
	{
		Destroy(obj);
	}

	/// <summary>
	/// Turns a location name into a Tray step. Head and Back both report "Back", and unknown names
	/// are ignored.
	/// </summary>
	private void CheckInteraction(string location)
	{
		switch(location)
		{
			case "Ear":
			Tray.CheckCurrentStep("Ear");
			break;

			case "Nose":
			Tray.CheckCurrentStep("Nose");
			break;

			case "Tail":
			Tray.CheckCurrentStep("Tail");
			break;

			case "Head":
			case "Back":
			Tray.CheckCurrentStep("Back");
			break;

			case "Treat":
			Tray.CheckCurrentStep("Treat");
			break;
		}
	}

	private void CheckInputs()
	{
		// Readiness only requires both ears and the tail to be pressed while a toy
		// is connected. With no toy connected the toy is treated as ready.
		if(ToyManager.instance.dogStatus == ToyManager.DogStatus.Connected)
		{
			if(MakerAPI.instance.toyInput.InputIsPressed(MakerToyInputCode.LeftEar)
			&& MakerAPI.instance.toyInput.InputIsPressed(MakerToyInputCode.RightEar)
			&& MakerAPI.instance.toyInput.InputIsPressed(MakerToyInputCode.Tail))
			{
				isToyReady = true;
			}
			else
			{
				isToyReady = false;
			}
		}
		else
		{
			isToyReady = true;
		}
	}

	/// <summary>
	/// Readiness is refreshed on every event, even when the event is then ignored because it is not
	/// the player's turn.
	/// </summary>
	private void HandleToyInteraction(string location, string type)
	{
		CheckInputs();

		if(!isWaiting)
		{
			return;
		}

		CheckInteraction(location);
	}

	/// <summary>
	/// The toy starts 2852 units to the right and slides to 0 in 2s. The wheels rotate relatively
	/// from current plus 1440 and 720 degrees back to their current angle, which is four and two
	/// full turns.
	/// </summary>
	public void AnimateIn()
	{
		CuriousUtilities.SetLocalPosX(transform, 2852f, false);
		transform.DOLocalMoveX(0f, 2f).SetEase(Ease.Linear).OnComplete(Tray.StartRound);
		transform.Find("Wheel-Front").DOLocalRotate(new Vector3(0f, 0f, 1440f), 2f, RotateMode.FastBeyond360).SetEase(Ease.Linear).From(true);
		transform.Find("Wheel-Back").DOLocalRotate(new Vector3(0f, 0f, 720f), 2f, RotateMode.FastBeyond360).SetEase(Ease.Linear).From(true);
	}

	/// <summary>
	/// After a 1s pause the toy drives 2852 units to the left, and the move's completion calls
	/// Tray.ShowConfirm.
	/// </summary>
	public void AnimateOut()
	{
		transform.DOLocalMoveX(-2852f, 2f).SetEase(Ease.Linear).SetDelay(1f).OnComplete(Tray.ShowConfirm);
		transform.Find("Wheel-Front").DOLocalRotate(new Vector3(0f, 0f, 1440f), 2f, RotateMode.FastBeyond360).SetEase(Ease.Linear).From(true).SetDelay(1f);
		transform.Find("Wheel-Back").DOLocalRotate(new Vector3(0f, 0f, 720f), 2f, RotateMode.FastBeyond360).SetEase(Ease.Linear).From(true).SetDelay(1f);
	}

	/// <summary>
	/// After 1s the toy rolls forward 100, back to -200, then returns to 0 over 2s, and the
	/// sequence's completion calls Tray.NextRound. In each relative step the front wheel turns
	/// twice the back wheel's angle, and the last step sets both wheels to 0.
	/// </summary>
	public void AnimateWin()
	{
		Sequence sequence = DOTween.Sequence();
		sequence.SetDelay(1f);
		sequence.OnComplete(Tray.NextRound);
		sequence.Append(transform.DOLocalMoveX(100f, 0.5f).SetEase(Ease.Linear));
		sequence.Join(transform.Find("Wheel-Front").DOLocalRotate(new Vector3(0f, 0f, -180f), 0.5f, RotateMode.FastBeyond360).SetRelative(true).SetEase(Ease.Linear));
		sequence.Join(transform.Find("Wheel-Back").DOLocalRotate(new Vector3(0f, 0f, -90f), 0.5f, RotateMode.FastBeyond360).SetRelative(true).SetEase(Ease.Linear));
		sequence.Append(transform.DOLocalMoveX(-200f, 1f).SetEase(Ease.Linear));
		sequence.Join(transform.Find("Wheel-Front").DOLocalRotate(new Vector3(0f, 0f, 360f), 1f, RotateMode.FastBeyond360).SetRelative(true).SetEase(Ease.Linear));
		sequence.Join(transform.Find("Wheel-Back").DOLocalRotate(new Vector3(0f, 0f, 180f), 1f, RotateMode.FastBeyond360).SetRelative(true).SetEase(Ease.Linear));
		sequence.Append(transform.DOLocalMoveX(0f, 0.5f).SetEase(Ease.Linear));
		sequence.Join(transform.Find("Wheel-Front").DOLocalRotate(new Vector3(0f, 0f, 0f), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.Linear));
		sequence.Join(transform.Find("Wheel-Back").DOLocalRotate(new Vector3(0f, 0f, 0f), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.Linear));
		sequence.Play();
	}

	public void SetPlayerTurn()
	{
		isWaiting = true;
	}

	public void SetPuppyTurn()
	{
		isWaiting = false;
	}

	/// <summary>
	/// Returns ear and tail to rest without the pop sound and marks both as on.
	/// </summary>
	public void ResetToy()
	{
		EarOn(false);
		TailOn(false);
	}

	/// <summary>
	/// Ear and tail demos toggle from their current state, and Head and Back share HeadDemo. A
	/// losing demo shows the "-lose" hand and skips Tray.DemoComplete. An unknown step starts no
	/// sequence, so no completion follows.
	/// </summary>
	public void DemoStep(string step, bool lose)
	{
		switch(step)
		{
			case "Ear":
			if(earOn)
			{
				EarDemoOff(lose);
			}
			else
			{
				EarDemoOn(lose);
			}
			break;

			case "Tail":
			if(tailOn)
			{
				TailDemoOff(lose);
			}
			else
			{
				TailDemoOn(lose);
			}
			break;

			case "Head":
			case "Back":
			HeadDemo(lose);
			break;

			case "Nose":
			NoseDemo(lose);
			break;

			case "Treat":
			TreatDemo(lose);
			break;
		}
	}

	public void TriggerEar()
	{
		if(earOn)
		{
			EarOff();
		}
		else
		{
			EarOn();
		}
	}

	/// <summary>
	/// Killing tweens on the ear first stops a running snap-back or earlier move from fighting this
	/// one.
	/// </summary>
	private void EarOff()
	{
		PlayOutSFX();

		earOn = false;

		DOTween.Kill(ear);
		ear.DOLocalMove(earOutPos, 0.5f).SetEase(Ease.OutCubic);
	}

	/// <summary>
	/// ResetToy passes false to move the ear back in silently.
	/// </summary>
	private void EarOn(bool playSFX = true)
	{
		if(playSFX)
		{
			PlayInSFX();
		}

		earOn = true;

		DOTween.Kill(ear);
		ear.DOLocalMove(earInPos, 0.5f).SetEase(Ease.OutCubic);
	}

	/// <summary>
	/// earOn flips at the start, so a following ear step picks the other direction even before the
	/// motion ends. The hand is parented to the ear so it rides along. Timeline: 0.5s delay, grow
	/// to 1.0s, move to 2.0s, SetDemoStep, shrink to 2.5s, then DemoComplete.
	/// </summary>
	private void EarDemoOff(bool lose)
	{
		earOn = false;

		currHand = Instantiate(HandPrefab) as GameObject;
		currHand.name = "Hand";
		currHand.transform.SetParent(ear);
		currHand.transform.localPosition = new Vector3(-60f, 0f, -0.1f);
		currHand.transform.localScale = Vector3.zero;
		if (lose)
		{
			currHand.GetComponent<tk2dSprite>().SetSprite("hand-point-lose");
		}
		else
		{
			currHand.GetComponent<tk2dSprite>().SetSprite("hand-point");
		}

		demoSeq.Kill();
		demoSeq = DOTween.Sequence();
		demoSeq.SetDelay(0.5f);
		demoSeq.OnComplete(() => DemoComplete(lose));
		demoSeq.Append(currHand.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic));
		demoSeq.AppendCallback(PlayOutSFX);
		demoSeq.Append(ear.DOLocalMove(earOutPos, 1f).SetEase(Ease.InOutSine));
		demoSeq.AppendCallback(() => Tray.SetDemoStep(lose));
		demoSeq.Append(currHand.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InCubic));
		demoSeq.Play();
	}

	/// <summary>
	/// Same timeline as EarDemoOff, but moves the ear back to rest with the pop-in sound.
	/// </summary>
	private void EarDemoOn(bool lose)
	{
		earOn = true;

		currHand = Instantiate(HandPrefab) as GameObject;
		currHand.name = "Hand";
		currHand.transform.SetParent(ear);
		currHand.transform.localPosition = new Vector3(-60f, 0f, -0.1f);
		currHand.transform.localScale = Vector3.zero;
		if (lose)
		{
			currHand.GetComponent<tk2dSprite>().SetSprite("hand-point-lose");
		}
		else
		{
			currHand.GetComponent<tk2dSprite>().SetSprite("hand-point");
		}

		demoSeq.Kill();
		demoSeq = DOTween.Sequence();
		demoSeq.SetDelay(0.5f);
		demoSeq.OnComplete(() => DemoComplete(lose));
		demoSeq.Append(currHand.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic));
		demoSeq.AppendCallback(PlayInSFX);
		demoSeq.Append(ear.DOLocalMove(earInPos, 1f).SetEase(Ease.InOutSine));
		demoSeq.AppendCallback(() => Tray.SetDemoStep(lose));
		demoSeq.Append(currHand.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InCubic));
		demoSeq.Play();
	}

	public void TriggerTail()
	{
		if(tailOn)
		{
			TailOff();
		}
		else
		{
			TailOn();
		}
	}

	private void TailOff()
	{
		PlayOutSFX();

		tailOn = false;

		DOTween.Kill(tail);
		tail.DOLocalMove(tailOutPos, 0.5f).SetEase(Ease.OutCubic);
	}

	private void TailOn(bool playSFX = true)
	{
		if(playSFX)
		{
			PlayInSFX();
		}

		tailOn = true;

		DOTween.Kill(tail);
		tail.DOLocalMove(tailInPos, 0.5f).SetEase(Ease.OutCubic);
	}

	private void PlayInSFX()
	{
		CuriousSound.instance.PlaySound("pop-in", CuriousSoundSFX.Simon, 1f, 1f);
	}

	private void PlayOutSFX()
	{
		CuriousSound.instance.PlaySound("pop-out", CuriousSoundSFX.Simon, 1f, 1f);
	}

	/// <summary>
	/// As the ear demo, but the hand is offset for the tail and mirrored by a sprite x scale of -1.
	/// </summary>
	private void TailDemoOff(bool lose)
	{
		tailOn = false;

		currHand = Instantiate(HandPrefab) as GameObject;
		currHand.name = "Hand";
		currHand.transform.SetParent(tail);
		currHand.transform.localPosition = new Vector3(-19f, -113f, -0.1f);
		currHand.transform.localScale = Vector3.zero;
		currHand.GetComponent<tk2dSprite>().scale = new Vector3(-1f, 1f, 1f);
		if (lose)
		{
			currHand.GetComponent<tk2dSprite>().SetSprite("hand-point-lose");
		}
		else
		{
			currHand.GetComponent<tk2dSprite>().SetSprite("hand-point");
		}

		demoSeq.Kill();
		demoSeq = DOTween.Sequence();
		demoSeq.SetDelay(0.5f);
		demoSeq.OnComplete(() => DemoComplete(lose));
		demoSeq.Append(currHand.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic));
		demoSeq.AppendCallback(PlayOutSFX);
		demoSeq.Append(tail.DOLocalMove(tailOutPos, 1f).SetEase(Ease.InOutSine));
		demoSeq.AppendCallback(() => Tray.SetDemoStep(lose));
		demoSeq.Append(currHand.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InCubic));
		demoSeq.Play();
	}

	private void TailDemoOn(bool lose)
	{
		tailOn = true;

		currHand = Instantiate(HandPrefab) as GameObject;
		currHand.name = "Hand";
		currHand.transform.SetParent(tail);
		currHand.transform.localPosition = new Vector3(-19f, -113f, -0.1f);
		currHand.transform.localScale = Vector3.zero;
		currHand.GetComponent<tk2dSprite>().scale = new Vector3(-1f, 1f, 1f);
		if (lose)
		{
			currHand.GetComponent<tk2dSprite>().SetSprite("hand-point-lose");
		}
		else
		{
			currHand.GetComponent<tk2dSprite>().SetSprite("hand-point");
		}

		demoSeq.Kill();
		demoSeq = DOTween.Sequence();
		demoSeq.SetDelay(0.5f);
		demoSeq.OnComplete(() => DemoComplete(lose));
		demoSeq.Append(currHand.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic));
		demoSeq.AppendCallback(PlayInSFX);
		demoSeq.Append(tail.DOLocalMove(tailInPos, 1f).SetEase(Ease.InOutSine));
		demoSeq.AppendCallback(() => Tray.SetDemoStep(lose));
		demoSeq.Append(currHand.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InCubic));
		demoSeq.Play();
	}

	public void TriggerHead()
	{
		HeadOn();
	}

	/// <summary>
	/// The head never toggles: this only returns it to rest, for example after a drag left it
	/// extended.
	/// </summary>
	private void HeadOn()
	{
		PlayRubSFX();

		DOTween.Kill(head);
		head.DOLocalMove(headInPos, 0.5f).SetEase(Ease.OutCubic);
	}

	public void TriggerBack()
	{
		BackOn();
	}

	private void BackOn()
	{
		PlayRubSFX();

		DOTween.Kill(back);
		back.DOLocalMove(backInPos, 0.5f).SetEase(Ease.OutCubic);
	}

	private void PlayRubSFX()
	{
		CuriousSound.instance.PlaySound("back-rub", CuriousSoundSFX.Simon, 1f, 1f);
	}

	/// <summary>
	/// The hand starts at Waypoint1 on the toy root and follows a Catmull-Rom path through
	/// Waypoint2 and Waypoint3. The head itself is not moved.
	/// </summary>
	private void HeadDemo(bool lose)
	{
		currHand = Instantiate(HandPrefab) as GameObject;
		currHand.name = "Hand";
		currHand.transform.SetParent(transform);
		currHand.transform.localPosition = transform.Find("Waypoint1").localPosition;
		currHand.transform.localScale = Vector3.zero;
		if(lose)
		{
			currHand.GetComponent<tk2dSprite>().SetSprite("hand-open-lose");
		}
		else
		{
			currHand.GetComponent<tk2dSprite>().SetSprite("hand-open");
		}

		Vector3[] path = {
		transform.Find("Waypoint2").localPosition,
		transform.Find("Waypoint3").localPosition
		};

		demoSeq.Kill();
		demoSeq = DOTween.Sequence();
		demoSeq.SetDelay(0.5f);
		demoSeq.OnComplete(() => DemoComplete(lose));
		demoSeq.Append(currHand.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic));
		demoSeq.AppendCallback(PlayRubSFX);
		demoSeq.Append(currHand.transform.DOLocalPath(path, 1f, PathType.CatmullRom, PathMode.TopDown2D, 10).SetEase(Ease.InOutSine));
		demoSeq.AppendCallback(() => Tray.SetDemoStep(lose));
		demoSeq.Append(currHand.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InCubic));
		demoSeq.Play();
	}

	public void TriggerNose()
	{
		NoseTap();
	}

	/// <summary>
	/// The nose is reset to its rest position first so overlapping taps do not drift. It then dips
	/// 10 units against its up axis and yoyos back, taking 0.5s in all.
	/// </summary>
	private void NoseTap()
	{
		PlayNoseSFX();

		DOTween.Kill(nose);
		nose.localPosition = nosePos;
		nose.DOLocalMove(nosePos + (nose.up * -10f), 0.25f).SetEase(Ease.OutCubic).SetLoops(2, LoopType.Yoyo);
	}

	private void PlayNoseSFX()
	{
		CuriousSound.instance.PlaySound("nose-press", CuriousSoundSFX.Simon, 1f, 1f);
	}

	/// <summary>
	/// Unlike the other demos, SetDemoStep is called before the nose press plays rather than after
	/// the motion.
	/// </summary>
	private void NoseDemo(bool lose)
	{
		currHand = Instantiate(HandPrefab) as GameObject;
		currHand.name = "Hand";
		currHand.transform.SetParent(nose);
		currHand.transform.localPosition = new Vector3(0f, 50f, -0.1f);
		currHand.transform.localScale = Vector3.zero;
		if (lose)
		{
			currHand.GetComponent<tk2dSprite>().SetSprite("hand-point-lose");
		}
		else
		{
			currHand.GetComponent<tk2dSprite>().SetSprite("hand-point");
		}

		demoSeq.Kill();
		demoSeq = DOTween.Sequence();
		demoSeq.SetDelay(0.5f);
		demoSeq.OnComplete(() => DemoComplete(lose));
		demoSeq.Append(currHand.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic));
		demoSeq.AppendCallback(PlayNoseSFX);
		demoSeq.AppendCallback(() => Tray.SetDemoStep(lose));
		demoSeq.Append(nose.DOLocalMove(nosePos + (nose.up * -10f), 0.25f).SetEase(Ease.OutCubic).SetLoops(2, LoopType.Yoyo));
		demoSeq.Append(currHand.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InCubic));
		demoSeq.Play();
	}

	public void TriggerTreat()
	{
		TreatTap();
	}

	/// <summary>
	/// The treat flies to the crumbs' x and y, keeping its own z, spins 180 degrees and shrinks
	/// during the second half. Crumbs then play, and zero-duration tweens snap it back to treatPos
	/// and zero rotation before it regrows over 0.25s.
	/// </summary>
	private void TreatTap()
	{
		Sequence sequence = DOTween.Sequence();
		sequence.AppendCallback(PlayTossSFX);
		sequence.Append(treat.DOMove(new Vector3(crumbs.transform.position.x, crumbs.transform.position.y, treat.position.z),0.5f).SetEase(Ease.OutCubic));
		sequence.Join(treat.DOLocalRotate(new Vector3(0f,0f,180f), 0.5f, RotateMode.Fast).SetEase(Ease.OutCubic));
		sequence.Join(treat.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCubic).SetDelay(0.25f));
		
		sequence.AppendCallback(() => PlayCrumbs(true));
		
		sequence.Append(treat.DOLocalMove(treatPos, 0f).SetEase(Ease.OutCubic));
		sequence.Join(treat.DOLocalRotate(new Vector3(0f, 0f, 0f), 0f, RotateMode.Fast).SetEase(Ease.OutCubic));
		sequence.Join(treat.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutCubic));
		sequence.Play();
	}

	private void PlayTossSFX()
	{
		CuriousSound.instance.PlaySound("food-toss", CuriousSoundSFX.Simon, 1f, 1f);
	}

	/// <summary>
	/// When toyReaction is true the connected toy also plays an eating response. The demo passes
	/// false, so only the on-screen effect runs.
	/// </summary>
	private void PlayCrumbs(bool toyReaction)
	{
		if(toyReaction)
		{
			MakerAPI.instance.PlayResponseBucket(MakerResponseBucket.eEating_medium);
		}

		CuriousSound.instance.PlaySound("crunch", CuriousSoundSFX.Simon, 1f, 1f);
		crumbs.Play();
	}

	/// <summary>
	/// The hand is unparented at the treat's x and y with z -10, so it does not shrink or move with
	/// the treat. It grows by 1.0s, presses to 0.8 by 1.25s, then regrows while the treat is thrown
	/// until 1.75s. It shrinks by 2.25s and the treat is back at 2.5s.
	/// </summary>
	private void TreatDemo(bool lose)
	{
		currHand = Instantiate(HandPrefab) as GameObject;
		currHand.name = "Hand";
		currHand.transform.SetParent(null);
		currHand.transform.position = new Vector3(treat.position.x, treat.position.y, -10f);
		currHand.transform.localScale = Vector3.zero;
		currHand.GetComponent<tk2dSprite>().scale = new Vector3(-1f, 1f, 1f);
		if (lose)
		{
			currHand.GetComponent<tk2dSprite>().SetSprite("hand-point-lose");
		}
		else
		{
			currHand.GetComponent<tk2dSprite>().SetSprite("hand-point");
		}

		demoSeq.Kill();
		demoSeq = DOTween.Sequence();
		demoSeq.SetDelay(0.5f);
		demoSeq.OnComplete(() => DemoComplete(lose));
		demoSeq.Append(currHand.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic));
		demoSeq.Append(currHand.transform.DOScale(Vector3.one * 0.8f, 0.25f).SetEase(Ease.OutCubic));
		demoSeq.AppendCallback(PlayTossSFX);
		demoSeq.AppendCallback(() => Tray.SetDemoStep(lose));

		demoSeq.Append(treat.DOMove(new Vector3(crumbs.transform.position.x, crumbs.transform.position.y, treat.position.z), 0.5f).SetEase(Ease.OutCubic));
		demoSeq.Join(treat.DOLocalRotate(new Vector3(0f, 0f, 180f), 0.5f, RotateMode.Fast).SetEase(Ease.OutCubic));
		demoSeq.Join(treat.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCubic).SetDelay(0.25f));
		demoSeq.Join(currHand.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutCubic));

		demoSeq.AppendCallback(() => PlayCrumbs(false));

		demoSeq.Append(currHand.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InCubic));
		demoSeq.Append(treat.DOLocalMove(treatPos, 0f).SetEase(Ease.OutCubic));
		demoSeq.Join(treat.DOLocalRotate(new Vector3(0f, 0f, 0f), 0f, RotateMode.Fast).SetEase(Ease.OutCubic));
		demoSeq.Join(treat.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutCubic));
		demoSeq.Play();
	}

	/// <summary>
	/// Destroys the hand from the most recent demo. Only a non-losing demo tells Tray the demo
	/// finished.
	/// </summary>
	private void DemoComplete(bool lose)
	{
		Destroy(currHand);
		if(!lose)
		{
			Tray.DemoComplete();
		}
	}
}
