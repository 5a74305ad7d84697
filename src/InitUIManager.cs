/*
 * At startup, blocks toy interaction and hides the manager, plays the splash movie, then switches
 * to "Title" with LoadSceneInstant, which skips the fade overlay.
 */
using UnityEngine;
using DG.Tweening;

// Initial bootup of the app - play the logo movie
public class InitUIManager : UIManager {

    protected override void Start() {
        ToyManager.instance.DisableInteraction();
        ToyManager.instance.HideManager();
        Handheld.PlayFullScreenMovie("Videos/RalreliaSplash.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);
        LoaderManager.instance.LoadSceneInstant("Title");
        base.Start();
    }
}
