/*
 * Runs a Simon-style memory round around a toy. StartRound appends one random body part to the
 * sequence and waits for the toy to be ready. ShowDemo then plays the sequence one step at a time,
 * while SetDemoStep and DemoComplete add hexes and advance the step. StartPlayer hands control to
 * the player, whose presses arrive in CheckCurrentStep. currStep is shared by the demo and player
 * phases and indexes both steps and hexes, so it is reset to 0 between them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;

public class SimonGameTray : MonoBehaviour
{
	public SimonGameToy Toy;

	public GameObject HexPrefab;

	public Text InfoText, RoundText;

	public Transform Confirm;

	public tk2dUIItem[] items;

	public Transform NodeLeft, NodeRight;

	public tk2dSlicedSprite Fade;

	public Transform Ready;

	public tk2dSprite TurnGlow;

	// Used to animate the turn glow
	private Tween glowTween, glowPulseTween;

	/// <summary>
	/// currStep indexes both steps and hexes; currRound is the level shown to the player.
	/// </summary>
	private int currStep, currRound = 1;

	private List<GameObject> hexes = new List<GameObject>();

	/// <summary>
	/// The sequence grows by one entry per StartRound and is cleared only by ResetRounds.
	/// </summary>
	private List<string> steps = new List<string>();

	private string[] randomSteps = new string[] { "Ear", "Tail", "Back", "Nose", "Treat" };

	// When ready is showing, play voice over after delay
	private bool isReadyShowing;

	/// <summary>
	/// While Ready is visible, the voice over repeats every readyVOTime seconds, counted by
	/// readyVOTimer.
	/// </summary>
	private float readyVOTime = 8f, readyVOTimer;

	void OnEnable()
	{
		// Subscriptions are paired with OnDisable so handlers are not added twice when the
		// component is re-enabled.
		foreach (tk2dUIItem item in items)
		{
			item.OnDownUIItem += HandleDown;
			item.OnReleaseUIItem += HandleUp;
		}
	}

	void OnDisable()
	{
		foreach (tk2dUIItem item in items)
		{
			item.OnDownUIItem -= HandleDown;
			item.OnReleaseUIItem -= HandleUp;
		}
	}

	void Start()
	{
		GlowPuppyTurn();
		// A zero duration places the nodes below view at once on the first frame.
		HideNodes(0f);
	}

	void Update()
	{
		if(isReadyShowing)
		{
			readyVOTimer += Time.deltaTime;
			if(readyVOTimer >= readyVOTime)
			{
				readyVOTimer = 0f;
				PlayReadyVO();
			}
		}
	}

	private void HandleDown(tk2dUIItem clickedItem)
	{
		// Kills the running bounce-back so the squash to 0.9 is not overwritten.
		DOTween.Kill(clickedItem.transform);
		clickedItem.transform.localScale = Vector3.one * 0.9f;
	}

	private void HandleUp(tk2dUIItem clickedItem)
	{
		DOTween.Kill(clickedItem.transform);
		clickedItem.transform.DOScale(Vector3.one * 1f, 0.25f).SetEase(Ease.OutBack, 5f);

		switch (clickedItem.name)
		{
			case "Accept":
				CuriousSound.instance.PlaySound("positive-click");
				HideConfirm();
				ResetRounds();
				Toy.AnimateIn();
				break;

			case "Cancel":
				CuriousSound.instance.PlaySound("exit");
				LoaderManager.instance.LoadScene("Hub");
				break;
		}
	}

	public void NextRound()
	{
		GlowPuppyTurn();

		// Badges use the round just finished, checked before the increment; for example, finishing
		// round 5 earns ditto-pro, then round 6 starts.
		if(currRound == 3)
			BadgeManager.instance.EarnBadge(new BadgeData("games", "ditto-novice"));

		if(currRound == 5)
			BadgeManager.instance.EarnBadge(new BadgeData("games", "ditto-pro"));
		
		if(currRound == 10)
			BadgeManager.instance.EarnBadge(new BadgeData("games", "ditto-expert"));

		currRound++;

		StartRound();
	}

	private void ResetRounds()
	{
		// Undoes the failed state that CheckCurrentStep sets on a wrong press.
		RoundText.transform.Find("Failed").gameObject.SetActive(false);
		RoundText.enabled = true;

		currStep = 0;
		currRound = 1;
		UpdateRoundText();

		steps = new List<string>();
	}

	public void StartRound()
	{
		// first time, start tutorial!
		if(!SaveManager.CheckSectionComplete("ditto"))
		{
			if(TutorialManager.instance.GetCurrentTutorial() == "tut-ditto-1")
			{
				TutorialData d = new TutorialData("tut-ditto-2");
				d.showBox = false;
				d.boxSize = 1500;
				d.autoDismiss = true;
				d.useGeneralClicker = true;
				d.showTargets = new GameObject[] {Toy.gameObject};
				TutorialManager.instance.ShowTutorial(d);
				return;
			}
		}

		ShowNodes();

		currStep = 0;
		hexes = new List<GameObject>();

		// Randomize steps
		steps.Add(randomSteps[Random.Range(0,randomSteps.Length)]);

		UpdateText("level " + currRound);

		UpdateRoundText();

		// Only the first demo step waits on the ready screen; NextDemo passes false for the rest.
		StartCoroutine(ShowDemo(true, 1f));
	}

	private void NextDemo()
	{
		currStep++;

		UpdateRoundText();

		// When the demo has passed the last step, play moves to the player.
		if(currStep < steps.Count)
			StartCoroutine(ShowDemo(false, 0f));
		else
			StartPlayer();
	}

	private void CreateNewHex()
	{
		// Horizontal spacing between hexes in tray-local units.
		float step = 175;

		GameObject hex = Instantiate(HexPrefab) as GameObject;
		hex.name = "Hex";
		hex.transform.SetParent(this.transform);
		// Hexes are laid out by step; step 2 sits at x = 350.
		hex.transform.localPosition = new Vector3(currStep * step, 0f, 0);
		hex.transform.localScale = Vector3.zero;
		hex.transform.Find("Fill").localScale = Vector3.zero;

		hexes.Add(hex);

		// Move tray
		this.transform.DOLocalMoveX(-hex.transform.localPosition.x, 0.5f).SetEase(Ease.OutCubic);

		// Show hex
		hex.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
	}

	private IEnumerator CheckToyReady()
	{
		ShowReady();

		while(!Toy.isToyReady)
		{
			yield return null;
		}

		HideReady();
	}

	private IEnumerator ShowDemo(bool checkReady, float delay = 0f)
	{
		// Check for any items unlocked
		while(BadgeManager.instance.GetIsEarning() || ToyManager.instance.GetIsMerging())
		{
			yield return null;
		}
		
		// Show ready screen, click to continue to animation
		if(checkReady)
			yield return StartCoroutine(CheckToyReady());

		yield return new WaitForSeconds(delay);

		// Play animation
		Toy.DemoStep(steps[currStep], false);
	}

	public void SetDemoStep(bool lose)
	{
		// Fail
		if(lose)
			return;

		CreateNewHex();

		// Shows the step being demonstrated as 1-based; the first step of round 3 reads "1/3".
		UpdateRoundText(1);
	}

	public void UpdateText(string value)
	{
		// Wraps the text in angle brackets, but an empty value clears the text instead.
		string text = "< " + value.ToUpper() + " >";

		if(string.IsNullOrEmpty(value))
			text = string.Empty;

		// Skipping an unchanged text avoids replaying the blip and scramble.
		if(InfoText.text != text)
		{
			CuriousSound.instance.PlaySound("text-blip");
			InfoText.DOText(text, 0.5f, false, ScrambleMode.All).SetEase(Ease.OutCubic);
		}
	}

	private void UpdateRoundText(int addStep = 0)
	{
		// Shows progress as step/round, for example "2/4".
		RoundText.text = (currStep + addStep) + "/" + currRound;
	}

	public void DemoComplete()
	{
		NextDemo();
	}

	private void StartPlayer()
	{
		// OnStart resets the toy and the step counter as the tray starts sliding back to x = 0.
		// OnComplete starts the player's turn once the tray arrives.
		this.transform.DOLocalMoveX(0f, 0.5f).SetDelay(0.5f).SetEase(Ease.OutCubic).OnComplete(StartPlayerRound).OnStart(StartPlayerText);
	}

	private void StartPlayerText()
	{
		Toy.ResetToy();
		currStep = 0;
		UpdateRoundText();
	}

	private void StartPlayerRound()
	{
		GlowPlayerTurn();
		
		Toy.SetPlayerTurn();

		UpdateText("YOUR TURN!");
	}

	// Glow

	private void GlowPlayerTurn()
	{
		glowTween.Kill();
		glowPulseTween.Kill();

		// Fades the glow to RGB 255,158,64 over 0.5s. The pulse below then starts after the same
		// 0.5s, swinging alpha toward 0.75 and back without end.
		glowTween = DOTween.To(() => TurnGlow.color, x => TurnGlow.color = x, CuriousUtilities.GetRGBColor(255, 158, 64), 0.5f).SetEase(Ease.OutSine);
		
		glowPulseTween = DOTween.ToAlpha(() => TurnGlow.color, x => TurnGlow.color = x, 0.75f, 1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetDelay(0.5f);
	}

	private void GlowPuppyTurn()
	{
		glowTween.Kill();
		glowPulseTween.Kill();

		glowTween = DOTween.ToAlpha(() => TurnGlow.color, x => TurnGlow.color = x, 0f, 0.5f).SetEase(Ease.OutSine);
	}

	private void GlowLose()
	{
		glowTween.Kill();
		glowPulseTween.Kill();

		glowTween = DOTween.To(() => TurnGlow.color, x => TurnGlow.color = x, CuriousUtilities.GetRGBColor(244, 41, 78), 0.5f).SetEase(Ease.OutSine);
	}

	// Player

	// Check if this was the right location
	public void CheckCurrentStep(string location)
	{
		// Control returns to the toy side while the result plays out; StartPlayerRound gives it
		// back for the next press.
		Toy.SetPuppyTurn();

		// player's turn
		if(steps[currStep] == location)
		{
			tk2dSprite hex = hexes[currStep].transform.Find("Fill").GetComponent<tk2dSprite>();
			hex.SetSprite("hex-fill");
			hex.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);

			// Pitch rises 0.05 per step and is capped at 1.5; step 4 gives 1.2, and step 10 or
			// later gives 1.5.
			float pitch = Mathf.Clamp(1 + (currStep * 0.05f), 1f, 1.5f);
			CuriousSound.instance.PlaySound("hex-fill", CuriousSoundSFX.Simon, 0.6f, pitch);

			MakerAPI.instance.PlayResponseBucket(MakerResponseBucket.eHappy_medium);

			TriggerStep(location);

			// NextStep advances currStep, so TriggerStep above still sees this press's step.
			StartCoroutine(NextStep());
		}
		else
		{
			tk2dSprite hex = hexes[currStep].transform.Find("Fill").GetComponent<tk2dSprite>();
			hex.SetSprite("failed-small");
			hex.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);

			CuriousSound.instance.PlaySound("fail", CuriousSoundSFX.Simon);

			MakerAPI.instance.PlayResponseBucket(MakerResponseBucket.eGrumpy_medium);

			Toy.PlayReaction("sad");

			UpdateText("failed!");

			GlowLose();

			TriggerStep(location);

			// Failed!
			RoundText.transform.Find("Failed").gameObject.SetActive(true);
			RoundText.enabled = false;
			RoundText.text = string.Empty;

			StartCoroutine(FailedStep());
		}
	}

	private void TriggerStep(string location)
	{
		switch(location)
		{
			case "Ear":
				Toy.TriggerEar();
				break;
			
			case "Tail":
				Toy.TriggerTail();
				break;
			
			case "Back":
				// A press on the back triggers both the head and the back.
				Toy.TriggerHead();
				Toy.TriggerBack();
				break;

			case "Nose":
				Toy.TriggerNose();
				break;

			case "Treat":
				Toy.TriggerTreat();
				break;
		}
	}

	private IEnumerator FailedStep()
	{
		yield return new WaitForSeconds(1f);

		// Show correct presses
		Toy.DemoStep(steps[currStep], true);

		yield return new WaitForSeconds(2.5f);

		// Remove hexs
		ClearHexes();

		// Remove pup and ditto
		Toy.ResetToy();
		Toy.AnimateOut();
	}

	// Show the next step or finish round
	private IEnumerator NextStep()
	{
		currStep++;

		UpdateRoundText();

		// Keep going
		if(currStep < steps.Count)
		{
			// Slides the tray so the next hex sits at the origin, then reopens input.
			this.transform.DOLocalMoveX(-hexes[currStep].transform.localPosition.x, 0.5f).SetEase(Ease.OutCubic).OnComplete(StartPlayerRound);
		}
		// Done, start next round
		else
		{
			yield return new WaitForSeconds(1f);

			// Do dance
			CuriousSound.instance.PlaySound("round-win", CuriousSoundSFX.Simon);
			MakerAPI.instance.PlayResponseBucket(MakerResponseBucket.eExcited_medium);
			Toy.PlayReaction("happy");

			UpdateText("you won!");

			ClearHexes();

			// Remove pup and ditto
			Toy.ResetToy();
			Toy.AnimateWin();
		}
	}

	private void ClearHexes()
	{
		// A zero-length move with a 0.5s delay snaps the tray back to x = 0 once the hexes have
		// mostly shrunk.
		this.transform.DOLocalMoveX(0, 0f).SetEase(Ease.OutCubic).SetDelay(0.5f);

		foreach(GameObject hex in hexes)
		{
			// Each iteration captures its own object for the completion callback.
			GameObject obj = hex;
			hex.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(delegate { DestroyObject(obj); });
		}

		// The list is replaced rather than cleared, so hexes that are still shrinking are not
		// mixed with new ones.
		hexes = new List<GameObject>();
	}

	private void DestroyObject(GameObject obj)
	{
		Destroy(obj);
	}

	// Confirm

	private void ShowNodes()
	{
		NodeLeft.DOKill();
		NodeRight.DOKill();

		NodeLeft.DOLocalMoveY(0f, 0.25f).SetEase(Ease.OutCubic);
		NodeRight.DOLocalMoveY(0f, 0.25f).SetEase(Ease.OutCubic);
	}

	private void HideNodes(float animTime = 0.5f)
	{
		NodeLeft.DOKill();
		NodeRight.DOKill();

		// -450 is the offscreen local y; ShowNodes returns them to 0.
		NodeLeft.DOLocalMoveY(-450f, animTime).SetEase(Ease.OutCubic);
		NodeRight.DOLocalMoveY(-450f, animTime).SetEase(Ease.OutCubic);
	}

	public void ShowConfirm()
	{
		GlowPuppyTurn();

		UpdateText(string.Empty);

		HideNodes();

		// Set display text
		Text text = Confirm.transform.Find("Level/Text").GetComponent<Text>();
		// Shows the level the player reached, since currRound is not reset until Accept.
		text.text = "LEVEL " + currRound;

		// show
		Confirm.DOKill();
		Confirm.localScale = Vector3.zero;
		Confirm.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic);

		// The fade tween id is shared with the ready screen, so starting either overlay kills the
		// other's fade.
		DOTween.Kill(Fade.gameObject.GetInstanceID() + "alpha");
		Fade.color = CuriousUtilities.SetAlpha(Fade.color, 0f);
		DOTween.ToAlpha(() => Fade.color, x => Fade.color = x, 0.8f, 0.25f).SetEase(Ease.OutCubic).SetId(Fade.gameObject.GetInstanceID() + "alpha");

		// Enable
		Confirm.gameObject.SetActive(true);
		Fade.gameObject.SetActive(true);
	}

	private void HideConfirm()
	{
		ShowNodes();

		Confirm.DOKill();
		Confirm.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCubic);

		// Hide
		DOTween.Kill(Fade.gameObject.GetInstanceID() + "alpha");
		// Objects are deactivated only after the fade finishes, so the fade-out stays visible.
		DOTween.ToAlpha(() => Fade.color, x => Fade.color = x, 0f, 0.5f).SetEase(Ease.OutCubic).SetId(Fade.gameObject.GetInstanceID() + "alpha").OnComplete(DisableConfirm);
	}

	private void DisableConfirm()
	{
		// Disable
		Confirm.gameObject.SetActive(false);
		Fade.gameObject.SetActive(false);
	}

	private void ShowReady()
	{
		isReadyShowing = true;
		readyVOTimer = 0f;

		Ready.DOKill();
		Ready.localScale = Vector3.zero;
		// The first voice over plays when the scale-in completes; Update repeats it every
		// readyVOTime seconds after that.
		Ready.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic).OnComplete(PlayReadyVO);

		DOTween.Kill(Fade.gameObject.GetInstanceID() + "alpha");
		Fade.color = CuriousUtilities.SetAlpha(Fade.color, 0f);
		DOTween.ToAlpha(() => Fade.color, x => Fade.color = x, 0.8f, 0.25f).SetEase(Ease.OutCubic).SetId(Fade.gameObject.GetInstanceID() + "alpha");

		// Enable
		Ready.gameObject.SetActive(true);
		Fade.gameObject.SetActive(true);
	}

	private void PlayReadyVO()
	{
		CuriousSound.instance.PlayVO("0.3", CuriousSoundVO.Tutorials);
	}

	private void HideReady()
	{
		// Stops the repeating voice-over timer in Update.
		isReadyShowing = false;

		Ready.DOKill();
		Ready.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCubic);

		// Hide
		DOTween.Kill(Fade.gameObject.GetInstanceID() + "alpha");
		DOTween.ToAlpha(() => Fade.color, x => Fade.color = x, 0f, 0.5f).SetEase(Ease.OutCubic).SetId(Fade.gameObject.GetInstanceID() + "alpha").OnComplete(DisableReady);
	}

	private void DisableReady()
	{
		// Disable
		Ready.gameObject.SetActive(false);
		Fade.gameObject.SetActive(false);
	}
}
