/*
 * Sets up the Simon scene: loads its sounds, starts the first tutorial, disables multitouch, and
 * routes back and help buttons.
 */
using UnityEngine;

public class SimonUIManager : UIManager
{
	// MONOBEHAVIOUR -------------------------------------------------------

	private void ResetTutorial()
	{
		// Clearing the completion flag and reloading makes StartRound's first-play tutorial branch
		// run again.
		SaveManager.RemoveSectionComplete("ditto");
		LoaderManager.instance.LoadScene("SimonGame");
	}

	protected override void OnEnable()
	{
		// Accepting the confirmation opened by HelpButton leads to ResetTutorial.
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
		CuriousSound.instance.LoadSFXSet(CuriousSoundSFX.Simon);

		// Start tutorial
		TutorialData d = new TutorialData("tut-ditto-1");
		d.showBox = true;
		d.boxSize = 1000;
		d.useGeneralClicker = false;
		TutorialManager.instance.ShowTutorial(d);
		ToyManager.instance.DisableInteraction();

		SaveManager.AddVisitedScreen("Simon");

		// Disable multitouch so user doesn't break simon
		tk2dUIManager.Instance.UseMultiTouch = false;
		
		base.Start();
	}

	protected override void HandleUp(tk2dUIItem clickedItem)
	{
		switch(clickedItem.name)
		{
			case "BackButton":
				CuriousSound.instance.PlaySound("exit");
				LoaderManager.instance.LoadScene("Hub");
				break;

			case "HelpButton":
				CuriousSound.instance.PlaySound("positive-click");
				// The answer arrives through OnConfirmAccept, subscribed in OnEnable.
				ToyManager.instance.OpenConfirm("Replay Ditto Tutorial?");
				break;
		}

		base.HandleUp(clickedItem);
	}
}
