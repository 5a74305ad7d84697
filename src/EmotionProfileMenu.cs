/*
 * Drives a fold-out menu for choosing among three custom profiles. Press and release events from
 * items are hooked while the component is enabled. Releasing the item named ProfileMenu toggles
 * the menu. Releasing a profile button saves the old profile, switches ToyManager's loaded profile
 * and closes the menu. Opening fans the buttons out and fades them in, and closing stacks them
 * back with only the loaded profile's button visible.
 */
using DG.Tweening;
using UnityEngine;

public class EmotionProfileMenu : MonoBehaviour
{
	public tk2dUIItem[] items;
	public EmotionTray tray;
	
	/// <summary>
	/// isOpen makes OpenMenu and CloseMenu return early on repeat calls, so their tweens are not
	/// restarted.
	/// </summary>
	private bool isOpen;
	
	private tk2dSprite empty;
	private tk2dSprite profile1;
	private tk2dSprite profile2;
	private tk2dSprite profile3;
	
	private void OnEnable()
	{
		// Each subscription here is removed in OnDisable, so re-enabling does not add duplicate
		// handlers.
		foreach (tk2dUIItem item in items)
		{
			item.OnDownUIItem += HandleDown;
			item.OnReleaseUIItem += HandleUp;
		}
	}
	
	private void OnDisable()
	{
		foreach (tk2dUIItem item in items)
		{
			item.OnDownUIItem -= HandleDown;
			item.OnReleaseUIItem -= HandleUp;
		}
	}
	
	private void Start()
	{
		// Children must have exactly these names; Find returns null otherwise and GetComponent
		// would throw.
		empty = transform.Find("Empty").GetComponent<tk2dSprite>();
		profile1 = transform.Find("Profile1Button").GetComponent<tk2dSprite>();
		profile2 = transform.Find("Profile2Button").GetComponent<tk2dSprite>();
		profile3 = transform.Find("Profile3Button").GetComponent<tk2dSprite>();
		
		float alpha1 = 0;
		float alpha2 = 0;
		float alpha3 = 0;
		
		// Only the button for the loaded profile is opaque; with CUSTOM_2 loaded the alphas are 0,
		// 1 and 0.
		if (ToyManager.instance.LoadedProfile == MakerPersonality.CUSTOM_1.ToString()) alpha1 = 1;
		if (ToyManager.instance.LoadedProfile == MakerPersonality.CUSTOM_2.ToString()) alpha2 = 1;
		if (ToyManager.instance.LoadedProfile == MakerPersonality.CUSTOM_3.ToString()) alpha3 = 1;
		
		empty.color = empty.color.SetAlpha(0);
		profile1.color = profile1.color.SetAlpha(alpha1);
		profile2.color = profile2.color.SetAlpha(alpha2);
		profile3.color = profile3.color.SetAlpha(alpha3);
		
	}

	private void HandleDown(tk2dUIItem clickedItem)
	{
		// Stops any running scale tween so the pressed 0.9 size is not overwritten.
		clickedItem.transform.DOKill();
		clickedItem.transform.localScale = Vector3.one*0.9f;
	}
	
	private void HandleUp(tk2dUIItem clickedItem)
	{
		clickedItem.transform.DOKill();
		clickedItem.transform.DOScale(Vector3.one*1f, 0.25f).SetEase(Ease.OutBack, 5);
		
		// Dispatches by GameObject name; any other item gets only the press and release animation.
		switch(clickedItem.name)
		{
			case "ProfileMenu":
				ToggleMenu();
				break;
			case "Profile1Button":
				SelectProfile(MakerPersonality.CUSTOM_1.ToString());
				CloseMenu();
				break;
			case "Profile2Button":
				SelectProfile(MakerPersonality.CUSTOM_2.ToString());
				CloseMenu();
				break;
			case "Profile3Button":
				SelectProfile(MakerPersonality.CUSTOM_3.ToString());
				CloseMenu();
				break;
		}
	}

	private void SelectProfile(string personality)
	{
	    // Dismisses the profile tutorial step on any pick, even of the profile already loaded.
	    if (TutorialManager.instance.GetCurrentTutorial() == "tut-programmingthird-2")
	    {
	        TutorialManager.instance.HideTutorial();
	    }
        
		// Picking the loaded profile again changes nothing more.
		if (ToyManager.instance.LoadedProfile == personality) return;
		
		// The outgoing profile is saved under its own name before LoadedProfile is replaced.
		ToyManager.instance.SaveToyPersonality(ToyManager.instance.LoadedProfile, 0);
		ToyManager.instance.LoadedProfile = personality;

		tray.ChangeProfile(false);
	}

	private void ToggleMenu()
	{
		if (!isOpen)
		{
			OpenMenu();
		}
		else
		{
			CloseMenu();
		}
	}
	
	private void OpenMenu()
	{
		if (isOpen) return;
		
		isOpen = true;
		DOTween.ToAlpha(() => empty.color, x => empty.color = x, 1, 0.5f).SetEase(Ease.OutCubic);
		
		// Buttons fan out to local x -200, -400 and -600 at 200-unit spacing.
		profile1.transform.DOLocalMoveX(-200, 0.5f).SetEase(Ease.OutCubic);
		DOTween.ToAlpha(() => profile1.color, x => profile1.color = x, 1, 0.5f).SetEase(Ease.OutCubic);

		profile2.transform.DOLocalMoveX(-400, 0.5f).SetEase(Ease.OutCubic);
		DOTween.ToAlpha(() => profile2.color, x => profile2.color = x, 1, 0.5f).SetEase(Ease.OutCubic);

		profile3.transform.DOLocalMoveX(-600, 0.5f).SetEase(Ease.OutCubic);
		DOTween.ToAlpha(() => profile3.color, x => profile3.color = x, 1, 0.5f).SetEase(Ease.OutCubic);
		
		// Colliders are enabled only while the menu is open.
		profile1.GetComponent<Collider2D>().enabled = true;
		profile2.GetComponent<Collider2D>().enabled = true;
		profile3.GetComponent<Collider2D>().enabled = true;

	    // The hand points at Profile2Button if the challenge-3 badge is earned, else at
	    // Profile3Button if the challenge-4 badge is. Both use the tutorial id that SelectProfile
	    // dismisses.
	    if (SaveManager.CheckBadgeEarned("programming", "programming-challenge-3"))
	    {
            GameObject targetButton = GameObject.Find("Profile2Button");

            TutorialData td = new TutorialData("tut-programmingthird-2");
            td.showBox = false;
            td.showTargets = new[] { targetButton };
            td.clickTarget = new[] { targetButton.GetComponent<tk2dUIItem>() };
            td.showHand = true;
            td.handStart = targetButton.transform;


            TutorialManager.instance.ShowTutorial(td);
        }
        else if (SaveManager.CheckBadgeEarned("programming", "programming-challenge-4"))
	    {
            GameObject targetButton = GameObject.Find("Profile3Button");

            TutorialData td = new TutorialData("tut-programmingthird-2");
            td.showBox = false;
            td.showTargets = new[] { targetButton };
            td.clickTarget = new[] { targetButton.GetComponent<tk2dUIItem>() };
            td.showHand = true;
            td.handStart = targetButton.transform;


            TutorialManager.instance.ShowTutorial(td);
        }
    }
	
	private void CloseMenu()
	{
		if (!isOpen) return;
		
		isOpen = false;
		
		// Alphas are recomputed here because SelectProfile may have just changed LoadedProfile.
		float alpha1 = 0;
		float alpha2 = 0;
		float alpha3 = 0;
		
		if (ToyManager.instance.LoadedProfile == MakerPersonality.CUSTOM_1.ToString()) alpha1 = 1;
		if (ToyManager.instance.LoadedProfile == MakerPersonality.CUSTOM_2.ToString()) alpha2 = 1;
		if (ToyManager.instance.LoadedProfile == MakerPersonality.CUSTOM_3.ToString()) alpha3 = 1;
		
		DOTween.ToAlpha(() => empty.color, x => empty.color = x, 0, 0.5f).SetEase(Ease.OutCubic);
		
		// Every button slides back to x 0, stacking at the menu origin.
		profile1.transform.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutCubic);
		DOTween.ToAlpha(() => profile1.color, x => profile1.color = x, alpha1, 0.5f).SetEase(Ease.OutCubic);

		profile2.transform.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutCubic);
		DOTween.ToAlpha(() => profile2.color, x => profile2.color = x, alpha2, 0.5f).SetEase(Ease.OutCubic);

		profile3.transform.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutCubic);
		DOTween.ToAlpha(() => profile3.color, x => profile3.color = x, alpha3, 0.5f).SetEase(Ease.OutCubic);
		
		// The stacked buttons stop receiving clicks until the menu is opened again.
		profile1.GetComponent<Collider2D>().enabled = false;
		profile2.GetComponent<Collider2D>().enabled = false;
		profile3.GetComponent<Collider2D>().enabled = false;
	}
}
