/*
 * On start, enables toy interaction and turns off multi-touch. Every release plays the exit sound,
 * and BackButton loads the Hub scene.
 */
using UnityEngine;

public class BadgeUIManager : UIManager 
{
	protected override void  Start ()
	{
		ToyManager.instance.EnableInteraction();
		tk2dUIManager.Instance.UseMultiTouch = false;
		base.Start ();
	}

	protected override void HandleUp (tk2dUIItem clickedItem)
	{
		CuriousSound.instance.PlaySound("exit");

		switch (clickedItem.name) {
		case "BackButton":
			LoaderManager.instance.LoadScene("Hub");
			break;
		}

		base.HandleUp (clickedItem);
	}
}
