/*
 * Drives the coding scene's UI. On start it plays a voice line, shows one of two tutorials
 * depending on whether the "coding" section is saved as complete, and turns off toy interaction
 * and multi-touch. The back button saves the loaded gesture's code sequence and returns to the
 * hub. The help button opens a confirm dialog, and accepting it clears the three coding tutorial
 * sections and reloads the scene.
 */
using UnityEngine;

public class CodingUIManager : UIManager 
{
    /// <summary>
    /// Clearing all three section flags makes the reloaded Coding scene take the first-time
    /// tutorial branch in Start.
    /// </summary>
    private void ResetTutorial()
    {
        SaveManager.RemoveSectionComplete("coding");
        SaveManager.RemoveSectionComplete("codingsecond");
        SaveManager.RemoveSectionComplete("codingthird");
        LoaderManager.instance.LoadScene("Coding");
    }
    
    protected override void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so accepting a confirm resets the tutorial
        // only while this manager is enabled.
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
        MakerAPI.instance.PlayAudioSequence(MakerAudioPhrase.eP2_153_ExcitedHappy_Medium4);
        if (SaveManager.CheckSectionComplete("coding") == true)
        {
            // Second-visit branch: the hand starts at the Gestures box icon, and tapping that box
            // is the expected click.
            var gestures = GameObject.Find("Gestures");
            TutorialData tutorialData = new TutorialData("tut-codingsecond-1");
            tutorialData.showBox = false;
            tutorialData.showTargets = new GameObject[]{gestures};
            tutorialData.clickTarget = new tk2dUIItem[]{gestures.transform.Find("Box").GetComponent<tk2dUIItem>()};
            tutorialData.showHand = true;
            tutorialData.handStart = gestures.transform.Find("Box/Icon");
            TutorialManager.instance.ShowTutorial(tutorialData);
        }
        else
        {
            var code = GameObject.Find("Tabs-Code");
            var dog = GameObject.Find("Tabs-Dog");
            var tray = GameObject.Find("Tray");
            var trayButtons = GameObject.Find("TrayButtons");
            TutorialData tutorialData = new TutorialData("tut-coding-1");
            tutorialData.autoDismiss = true;
            tutorialData.boxSize = 1500;
            tutorialData.pos = new Vector2(275, 250);
            tutorialData.arrowPos = new Vector2(-500, -165);
            tutorialData.arrowTarget = code.transform;
            tutorialData.showTargets = new GameObject[]{code, dog, tray, trayButtons};
            tutorialData.useGeneralClicker = true;
            TutorialManager.instance.ShowTutorial(tutorialData);
        }
        
        ToyManager.instance.DisableInteraction();
        tk2dUIManager.Instance.UseMultiTouch = false;
        base.Start();    
    }

    protected override void HandleUp(tk2dUIItem clickedItem)
    {
        switch(clickedItem.name)
        {
            case "BackButton":
                CuriousSound.instance.PlaySound("exit");
                // Saving before the scene load keeps the current gesture's sequence when leaving
                // for the hub.
                ToyManager.instance.SaveToyCodeSequence(ToyManager.instance.LoadedGesture);
                LoaderManager.instance.LoadScene("Hub");
                break;
            case "HelpButton":
                CuriousSound.instance.PlaySound("positive-click");
                ToyManager.instance.OpenConfirm("Replay Coding Tutorial?");
                break;
        }

        base.HandleUp(clickedItem);    
    }
}
