/*
 * Runs the house scene's UI: Start loads the house sound set, shows the first tutorial with toy
 * interaction disabled, and records the visit. BackButton returns to the Hub. HelpButton opens a
 * confirm prompt, and accepting it clears the saved house section and reloads the scene.
 */
using UnityEngine;

public class HouseGameUIManager : UIManager
{

	private void ResetTutorial()
	{
		SaveManager.RemoveSectionComplete("house");
		LoaderManager.instance.LoadScene("HouseGame");
	}

	protected override void OnEnable()
	{
		// Paired with the removal in OnDisable, so an accept triggers a reset only while this
		// manager is enabled.
		ToyManager.instance.OnConfirmAccept += ResetTutorial;

		base.OnEnable();
	}
	protected override void OnDisable()
	{
		ToyManager.instance.OnConfirmAccept -= ResetTutorial;

		base.OnDisable();
	}

	protected override void Start()
	{
		CuriousSound.instance.LoadSFXSet(CuriousSoundSFX.House);

		TutorialData tutorialData = new TutorialData("tut-house-1");
		tutorialData.showBox = true;
		tutorialData.boxSize = 1000f;
		tutorialData.autoDismiss = true;
		tutorialData.useGeneralClicker = true;
		TutorialManager.instance.ShowTutorial(tutorialData);
		ToyManager.instance.DisableInteraction();

		SaveManager.AddVisitedScreen("House");

		SaveManager.AddVisitedHouse();
		// Uses >= rather than ==, so the badge is requested again on every visit after the fifth.
		if (SaveManager.CheckVisitedHouse() >= 5) BadgeManager.instance.EarnBadge(new BadgeData("games", "house-expert")); 

		tk2dUIManager.Instance.UseMultiTouch = false;

		base.Start ();
	}
	protected override void HandleUp(tk2dUIItem clickedItem)
	{
		switch (clickedItem.name)
		{
		case "BackButton":
			CuriousSound.instance.PlaySound("exit", 1f, 1f);
			LoaderManager.instance.LoadScene("Hub");
			break;
		case "HelpButton":
			CuriousSound.instance.PlaySound("positive-click", 1f, 1f);
			ToyManager.instance.OpenConfirm("Replay House Tutorial?");
			break;
		}

		base.HandleUp(clickedItem);
	}
}
