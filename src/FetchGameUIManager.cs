/*
 * Sets up the fetch scene. It loads the Fetch sound set, shows the first scroll tutorial, disables
 * ToyManager interaction, records the visit and turns off multi-touch. Help asks for confirmation.
 * Accepting clears the "catch" completion and reloads the scene so the tutorial replays, and Back
 * loads Hub.
 */
using UnityEngine;

public class FetchGameUIManager : UIManager
{
	public FetchGameUIManager() {}

	/// <summary>
	/// Clearing the section before reloading lets Start's tutorial run again.
	/// </summary>
	void ResetTutorial() {
		SaveManager.RemoveSectionComplete("catch");
		LoaderManager.instance.LoadScene("FetchGame");
	}
	
	protected override void OnEnable() {
		// Bound only while enabled, so a confirmation accepted elsewhere does not reset this
		// scene.
		ToyManager.instance.OnConfirmAccept += ResetTutorial;
		
		base.OnEnable();
	}
	
	protected override void OnDisable() {
		ToyManager.instance.OnConfirmAccept -= ResetTutorial;
		
		base.OnDisable();
	}

	protected override void Start()
	{
		CuriousSound.instance.LoadSFXSet(CuriousSoundSFX.Fetch);
		
		//Tutorial - Scrolling
		//This is the scroll wheel at the top. Scroll through the items until you see something you like
		TutorialData tutorialData = new TutorialData("tut-catch-1");
		tutorialData.showBox = true;
		tutorialData.boxSize = 1000f;
		tutorialData.autoDismiss = true;
		tutorialData.useGeneralClicker = true;
		TutorialManager.instance.ShowTutorial(tutorialData);
		
		ToyManager.instance.DisableInteraction();
		
		SaveManager.AddVisitedScreen("Fetch");

		tk2dUIManager.Instance.UseMultiTouch = false;

		base.Start();
	}
	
	protected override void HandleUp(tk2dUIItem clickedItem)
	{
		// Matched on object name. Unmatched names still reach the base handler.
		switch (clickedItem.name)
		{
		case "BackButton":
			CuriousSound.instance.PlaySound("exit", 1f, 1f);
			
			LoaderManager.instance.LoadScene("Hub");
			break;
		case "HelpButton":
			CuriousSound.instance.PlaySound("positive-click", 1f, 1f);
			
			ToyManager.instance.OpenConfirm("Replay Catch Tutorial?");
			break;
		}
		
		base.HandleUp(clickedItem);		
	}
}
