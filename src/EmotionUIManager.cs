/*
 * Drives the emotion programming screen: on start it picks which of three tutorials to show from
 * saved section, badge and code progress, then enables toy interaction. Toy interactions reported
 * by ToyManager are forwarded to the emotion tray and can close certain tutorial steps. The help
 * button's confirmation clears the saved tutorial progress and reloads the scene. Handlers are
 * hooked to ToyManager events in OnEnable and unhooked in OnDisable, so they fire only while this
 * component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

/// <summary>
/// Emotion programming UI manager.
/// </summary>
public class EmotionUIManager : UIManager
{
    /// <summary>
    /// Receives each toy interaction location, which it uses to raise a signal and open the
    /// matching popup.
    /// </summary>
    public EmotionTray emotionTray;

	protected override void OnEnable()
	{
        // These subscriptions are paired with the removals in OnDisable, so a disabled manager
        // stops receiving ToyManager events.
        ToyManager.instance.OnToyInteraction += HandleToyInteraction;
        ToyManager.instance.OnConfirmAccept += ResetTutorial;

        base.OnEnable();
    }

    protected override void OnDisable()
	{
        ToyManager.instance.OnToyInteraction -= HandleToyInteraction;
        ToyManager.instance.OnConfirmAccept -= ResetTutorial;

        base.OnDisable();
    }

    /// <summary>
    /// Runs when the confirmation opened by HelpButton raises OnConfirmAccept. Clearing all three
    /// section flags before reloading means the next Start finds "programming" incomplete and shows
    /// the first tutorial.
    /// </summary>
    void ResetTutorial()
	{
        SaveManager.RemoveSectionComplete("programming");
        SaveManager.RemoveSectionComplete("programmingsecond");
        SaveManager.RemoveSectionComplete("programmingthird");

        LoaderManager.instance.LoadScene("Emotion");
    }

    protected override void Start()
	{
        MakerAPI.instance.PlayAudioSequence(MakerAudioPhrase.eP2_152_ExcitedHappy_Medium3);

        // Check if the programming section is complete.
        if (SaveManager.CheckSectionComplete("programming"))
		{
            // Also the second done?
            if (SaveManager.CheckSectionComplete("programmingsecond"))
			{
                // Is code badge earned already? Thus section complete
                if (SaveManager.CheckBadgeEarned("programming", "programming-challenge-3") || SaveManager.CheckBadgeEarned("programming", "programming-challenge-4"))
				{
                    // Third tutorial: shown only when both earlier sections are complete and
                    // either challenge badge is earned, otherwise this branch shows nothing. It
                    // needs an object named ProfileMenu with a tk2dUIItem, which is both the
                    // highlighted target and the only clickable one.
                    GameObject objProfile = GameObject.Find("ProfileMenu");

                    TutorialData tutData = new TutorialData("tut-programmingthird-1");
                    tutData.showBox = false;
                    tutData.showTargets = new GameObject[] { objProfile };
                    tutData.clickTarget = new tk2dUIItem[] { objProfile.GetComponent<tk2dUIItem>() };
                    tutData.showHand = true;
                    tutData.handStart = objProfile.transform;
                    TutorialManager.instance.ShowTutorial(tutData);
                }
            }
            // Okay, play second tutorial?
            else
			{
                // Requirements for second tutorial
                if (CodeManager.HasCode("gesture-v") && SaveManager.CheckSectionComplete("coding") && SaveManager.CheckSectionComplete("codingsecond"))
				{
                    // The second tutorial starts from a coroutine so input can be held off briefly
                    // first. Without the gesture code and both coding sections, no tutorial is
                    // shown.
                    StartCoroutine(NextTut());
                }
            }
        }
        // Play first tutorial
        else
		{
            // First tutorial: it needs a scene object named Nose with a tk2dUIItem, which the hand
            // points at and which is the only click target.
            GameObject objNose = GameObject.Find("Nose");

            TutorialData tutData = new TutorialData("tut-programming-1");
            tutData.showBox = false;
            tutData.showTargets = new GameObject[] { objNose };
            tutData.clickTarget = new tk2dUIItem[] { objNose.GetComponent<tk2dUIItem>() };
            tutData.showHand = true;
            tutData.handStart = objNose.transform;
            TutorialManager.instance.ShowTutorial(tutData);
        }

        // Enable interaction with toy
        ToyManager.instance.EnableInteraction();

        tk2dUIManager.Instance.UseMultiTouch = false;

        base.Start();
    }

    protected override void HandleUp(tk2dUIItem clickedItem)
    {
        // Dispatches on the GameObject name; any other name reaches only the base handler.
        switch (clickedItem.name)
        {
            case "BackButton":
                CuriousSound.instance.PlaySound("exit");
                // Saves the loaded profile's personality before leaving for the Hub scene.
                ToyManager.instance.SaveToyPersonality(ToyManager.instance.LoadedProfile, 0f);
                LoaderManager.instance.LoadScene("Hub");
                break;
            case "HelpButton":
                CuriousSound.instance.PlaySound("positive-click");
                // This only opens the prompt; the reset itself happens in ResetTutorial if the
                // confirmation raises OnConfirmAccept.
                ToyManager.instance.OpenConfirm("Replay Programming Tutorial?");
                break;
        }

        // Runs for every clicked item, after the cases above.
        base.HandleUp(clickedItem);
    }

    /// <summary>
    /// Blocks UI input for half a second, then shows the second tutorial. It highlights the tray
    /// and its buttons, makes the Gestures tab the only click target, and starts the hand at that
    /// tab's Icon child.
    /// </summary>
    IEnumerator NextTut()
	{
        // Disable input...
        tk2dUIManager.Instance.InputEnabled = false;

        // Delay...
        yield return new WaitForSeconds(0.5f);

        // Enable input...
        tk2dUIManager.Instance.InputEnabled = true;
        
        GameObject objTray = GameObject.Find("Tray");
        GameObject objTrayButtons = GameObject.Find("TrayButtons");
        GameObject objGestures = GameObject.Find("Tab-Gestures");

        TutorialData tutData = new TutorialData("tut-programmingsecond-1");
        tutData.showBox = false;
        tutData.showTargets = new GameObject[] { objTray, objTrayButtons };
        tutData.clickTarget = new tk2dUIItem[] { objGestures.GetComponent<tk2dUIItem>() };
        tutData.showHand = true;
        tutData.handStart = objGestures.transform.Find("Icon");
        TutorialManager.instance.ShowTutorial(tutData);
    }

    void HandleToyInteraction(string location, string type)
	{
        // Tapping the nose closes the tutorial only at one of these two steps. The interaction is
        // still forwarded to the tray below in every case.
        if (location == "Nose" && type == "Tap 1-4")
		{
            if (TutorialManager.instance.GetCurrentTutorial() == "tut-programming-3" || TutorialManager.instance.GetCurrentTutorial() == "tut-programmingsecond-4")
			{
                TutorialManager.instance.HideTutorial();
			}
		}

        emotionTray.TriggerInteractionSignal(location);
        emotionTray.OpenPopupInteraction(location);
	}
}
