/*
 * Runs the title screen: it blocks toy interaction, starts endless DOTween loops for the
 * background and waves, slides the dogs in, and on a released PlayButton loads the Hub scene.
 */
using UnityEngine;
using DG.Tweening;

public class TitleUIManager : UIManager 
{
    //Serialized
    public Renderer BGRenderer;
    public Transform WaveLeftOuter;
    public Transform WaveLeftInner;
    public Transform WaveRightOuter;
    public Transform WaveRightInner;
    public Transform DogLeft;
    public Transform DogRight;

    protected override void Start()
    {
        ToyManager.instance.DisableInteraction();
        ToyManager.instance.HideManager();

        //BG rotation
        BGRenderer.material.SetFloat("_Rotation", 360);
        // Tweening _Rotation from 360 to 0 over 6 seconds, looped endlessly, turns the background
        // one full circle every 6 seconds.
        BGRenderer.material.DOFloat(0, "_Rotation", 6).SetEase(Ease.Linear).SetLoops(-1);

        //Waves
        float waveTime = 1;
        WaveLeftOuter.DOMoveX(-40, waveTime).SetRelative().SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        // Inner waves start 0.15 s later so each pair sways out of step.
        WaveLeftInner.DOMoveX(-40, waveTime).SetRelative().SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetDelay(waveTime * 0.15f);

        WaveRightOuter.DOMoveX(40, waveTime).SetRelative().SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        WaveRightInner.DOMoveX(40, waveTime).SetRelative().SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetDelay(waveTime * 0.15f);


        //Dogs
        DogLeft.DOMoveX(-2500, 1).From().SetEase(Ease.OutCirc);
        // Both dogs use From(), so they start 2500 units out and ease back to their placed
        // positions.
        DogRight.DOMoveX(2500, 1).From().SetEase(Ease.OutCirc);

        tk2dUIManager.Instance.UseMultiTouch = false;
        base.Start();
    }

    protected override void HandleUp(tk2dUIItem clickedItem)
    {
        CuriousSound.instance.PlaySound("ui-click-1");
        switch (clickedItem.name)
        {
            case "PlayButton":
                LoaderManager.instance.LoadScene("Hub");
                break;
        }
        // The base call runs for every item, springing it back from the pressed scale.
        base.HandleUp(clickedItem);
    }
}
