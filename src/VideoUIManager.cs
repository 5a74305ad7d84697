/*
 * Video screen UI: enables toy interaction on start; any released item plays the exit sound, and
 * BackButton also returns to Hub.
 */
using UnityEngine;
using DG.Tweening;

public class VideoUIManager : UIManager
{
    protected override void Start()
    {
        ToyManager.instance.EnableInteraction();

        tk2dUIManager.Instance.UseMultiTouch = false;
        base.Start();
    }

    protected override void HandleUp(tk2dUIItem clickedItem)
    {
        CuriousSound.instance.PlaySound("exit");
        switch (clickedItem.name)
        {
            case "BackButton":
                LoaderManager.instance.LoadScene("Hub");
                break;
        }
        base.HandleUp(clickedItem);
    }
}
