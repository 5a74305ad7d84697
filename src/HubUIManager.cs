/*
 * Runs the main hub screen: each released button is routed by its name to a scene load, while the
 * game button instead pops open an in-screen game panel that the close button shrinks away. On
 * start it prepares the toy connection, awards a badge once all three mini-game screens have been
 * visited, and turns off multi-touch. The close handler is attached only while the component is
 * enabled. The panel's open and close tweens share targets and ids, so starting either one cancels
 * the other.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class HubUIManager : UIManager 
{
	public tk2dSlicedSprite GameHub;
	public tk2dUIItem CloseHubButton;
	public GameObject DebugButton;


	#region Unity Methods
	protected override void Start ()
	{	
		DebugButton.SetActive(false);

		ToyManager.instance.EnableInteraction();
		ToyManager.instance.ShowManager();
		ToyManager.instance.OpenConnect();

		// All three visit flags must be set, and once they are, EarnBadge is called again on every
		// later hub start.
		if(SaveManager.CheckVisitedScreen("Fetch") && SaveManager.CheckVisitedScreen("House") && SaveManager.CheckVisitedScreen("Simon")){
			BadgeManager.instance.EarnBadge(new BadgeData("games", "playtime-101"));
		}
		
		// Prevent multiple simultaneous taps
		tk2dUIManager.Instance.UseMultiTouch = false;

		base.Start();
	}

	protected override void OnEnable() {
		CloseHubButton.OnClickUIItem += HandleCloseHubButton;

		base.OnEnable();
	}

	protected override void OnDisable() {
		CloseHubButton.OnClickUIItem -= HandleCloseHubButton;

		base.OnDisable();
	}
	#endregion

	#region UIManager Methods
	protected override void HandleUp(tk2dUIItem clickedItem)
	{
		CuriousSound.instance.PlaySound("ui-click-1");

		// Routing is by GameObject name, so renaming a button in the scene silently stops its case
		// from matching.
		switch(clickedItem.name)
		{
		case "EmotionButton":
			LoaderManager.instance.LoadScene("Emotion");
			break;
		case "CodingButton":
			LoaderManager.instance.LoadScene("Coding");
			break;
		case "ControllerButton":
			LoaderManager.instance.LoadScene("Controller");
			break;
		case "BadgeButton":
			LoaderManager.instance.LoadScene("Badge");
			break;
		case "VideoButton":
			LoaderManager.instance.LoadScene("Video");
			break;
		case "GameButton":
			// Dismisses the tutorial only when the current step is the one pointing at this
			// button; other tutorial steps stay up.
			if(TutorialManager.instance.GetCurrentTutorial() == "tut-hubsecond-2"){
				TutorialManager.instance.HideTutorial();
			}
			OpenGameHub();
			break;
		case "InformationButton":
			LoaderManager.instance.LoadScene("Legal");
			break;

		case "HouseGameButton":
			LoaderManager.instance.LoadScene("HouseGame");
			break;
		case "FetchGameButton":
			LoaderManager.instance.LoadScene("FetchGame");
			break;
		case "SimonGameButton":
			LoaderManager.instance.LoadScene("SimonGame");
			break;

		case "DebugButton":
			ToyManager.instance.DebugApp();
			break;
		}

		// Runs after the switch, so the base handling still happens even when a scene load has
		// been requested.
		base.HandleUp(clickedItem);
	}
	#endregion

	private void HandleCloseHubButton(tk2dUIItem item)
	{
		CuriousSound.instance.PlaySound("exit");
		CloseGameHub();
	}

	private void OpenGameHub()
	{
		// With dur 0.2, the panel scales from 0 to 1 over 0–0.2 s, widens from 715 to 1900 over
		// 0.1–0.3 s, and its children fade in over 0.2–0.4 s, so the panel grows before its
		// contents appear.
		float dur = 0.2f;

		// Killing the transform tweens also drops a pending close scale tween without running its
		// OnComplete, so reopening quickly is not undone by DeactivateGameHub.
		DOTween.Kill(GameHub.transform);
		GameHub.transform.localScale = Vector3.zero;
		GameHub.transform.DOScale(Vector3.one,dur).SetEase(Ease.OutBack);

		DOTween.Kill(GameHub.gameObject.GetInstanceID());
		GameHub.dimensions = new Vector2(715,715);
		DOTween.To(()=> GameHub.dimensions, x=> GameHub.dimensions = x, new Vector2(1900,715), dur).SetEase(Ease.OutCubic).SetId(GameHub.gameObject.GetInstanceID()).SetDelay(dur * 0.5f);

		// Passing true includes inactive children, so every sprite and text starts transparent
		// even if it is enabled later.
		foreach(tk2dSprite sprite in GameHub.GetComponentsInChildren<tk2dSprite>(true))
		{
			DOTween.Kill(sprite.gameObject.GetInstanceID());
			sprite.color = CuriousUtilities.SetAlpha(sprite.color, 0);
			DOTween.ToAlpha(()=> sprite.color, x=> sprite.color = x, 1, dur).SetEase(Ease.OutCubic).SetId(sprite.gameObject.GetInstanceID()).SetDelay(dur);
		}

		foreach(Text txt in GameHub.GetComponentsInChildren<Text>(true))
		{
			DOTween.Kill(txt.gameObject.GetInstanceID());
			txt.color = CuriousUtilities.SetAlpha(txt.color, 0);
			DOTween.ToAlpha(()=> txt.color, x=> txt.color = x, 1, dur).SetEase(Ease.OutCubic).SetId(txt.gameObject.GetInstanceID()).SetDelay(dur);
		}

		// Activated last, after all start values are set.
		GameHub.gameObject.SetActive(true);
	}

	private void CloseGameHub()
	{
		// Close runs in reverse with dur 0.1: children fade out over 0–0.1 s, width shrinks back
		// to 715 over 0.1–0.2 s, and scale reaches zero over 0.15–0.25 s, when DeactivateGameHub
		// hides the panel.
		float dur = 0.1f;

		DOTween.Kill(GameHub.transform);
		GameHub.transform.DOScale(Vector3.zero,dur).SetEase(Ease.OutCubic).SetDelay(dur * 1.5f).OnComplete(DeactivateGameHub);

		DOTween.Kill(GameHub.gameObject.GetInstanceID());
		DOTween.To(()=> GameHub.dimensions, x=> GameHub.dimensions = x, new Vector2(715,715), dur).SetEase(Ease.OutCubic).SetId(GameHub.gameObject.GetInstanceID()).SetDelay(dur);

		// Without includeInactive only active children fade here; inactive ones keep their alpha
		// until the next open resets it to zero.
		foreach(tk2dSprite sprite in GameHub.GetComponentsInChildren<tk2dSprite>())
		{
			DOTween.Kill(sprite.gameObject.GetInstanceID());
			DOTween.ToAlpha(()=> sprite.color, x=> sprite.color = x, 0, dur).SetEase(Ease.OutCubic).SetId(sprite.gameObject.GetInstanceID());
		}

		foreach(Text txt in GameHub.GetComponentsInChildren<Text>())
		{
			DOTween.Kill(txt.gameObject.GetInstanceID());
			DOTween.ToAlpha(()=> txt.color, x=> txt.color = x, 0, dur).SetEase(Ease.OutCubic).SetId(txt.gameObject.GetInstanceID());
		}
	}

	private void DeactivateGameHub()
	{
		GameHub.gameObject.SetActive(false);
	}
}
