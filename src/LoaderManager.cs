/*
 * Keeps one persistent loader object that drives scene switches. It is built before the first
 * scene loads and holds a camera with a fade sheet, a ring of pulsing dots and an input blocker.
 * LoadScene fades these in; a coroutine then passes through the "Loader" scene, unloads unused
 * assets and opens the target, and LoadSceneComplete fades the overlay out and switches it off.
 * LoadSceneInstant switches with no overlay, and both paths log the time spent on the scene being
 * left and pick a music track.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class LoaderManager : MonoBehaviour {

    /// <summary>
    /// Created on first access and marked DontDestroyOnLoad, so later scene loads keep the object
    /// and its running coroutines alive.
    /// </summary>
    private static LoaderManager _instance = null;
    public static LoaderManager instance {
        get {
            if(_instance == null) {
                GameObject go = new GameObject("Loader Manager");
                go.layer = LayerMask.NameToLayer("Loader");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<LoaderManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Runs before the first scene loads, so the object exists and Setup has finished before any
    /// scene's code calls LoadScene or LoadSceneInstant.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Load() {
        instance.Setup();
    }

    private tk2dSlicedSprite Fade;
    private tk2dSprite Loader;
    private GameObject InputBlocker;

    /// <summary>
    /// prevScene is the scene now on screen and previousTime is when it opened; SceneAnalytics
    /// reports the pair at the next switch.
    /// </summary>
    private string prevScene;
    private System.DateTime previousTime;

    public void Setup() {

        print("Loader Manager Setup!");

        CuriousSound.instance.LoadMusicSet(CuriousSoundMusic.All);

        GameObject camObject = Instantiate(Resources.Load<GameObject>("Prefabs/LoaderCamera"));
        camObject.name = "LoaderCamera";
        camObject.transform.SetParent(transform);
        camObject.transform.localPosition = Vector3.zero;

        Fade = camObject.transform.Find("Anchor (MiddleCenter)/Fade").GetComponent<tk2dSlicedSprite>();
        Fade.color = Fade.color.SetAlpha(0);
        Fade.gameObject.SetActive(false);

        Loader = camObject.transform.Find("Anchor (MiddleCenter)/Loader").GetComponent<tk2dSprite>();
        Loader.color = Loader.color.SetAlpha(0);
        Loader.gameObject.SetActive(false);
        // The Loader sprite's own renderer stays off, so only its child dots are seen. Its alpha
        // tween in LoadScene still acts as the timer that starts the load.
        Loader.GetComponent<Renderer>().enabled = false;

        // Eight dots 45 degrees apart close a full circle of radius 80. Each dot's yoyo pulse
        // starts 0.125 seconds after the previous one, so the shrink travels around the ring once
        // per second.
        float time = 0.125f;
        float angle = 45f;

        GameObject dotPrefab = Resources.Load<GameObject>("Prefabs/LoaderDotPrefab");
        for(int i = 0; i < 8; i++) {
            GameObject go = Instantiate(dotPrefab);
            go.name = "Dot";
            go.transform.SetParent(Loader.transform);
            // Dot i is turned i times 45 degrees clockwise from straight up, so dot 2 sits at (80,
            // 0) locally.
            go.transform.localPosition = Quaternion.Euler(0, 0, i * -angle) * Vector3.up * 80;
            go.GetComponent<tk2dSprite>().color = CuriousUtilities.GetRGBColor(89, 197, 198, 0);
            go.transform.DOScale(Vector3.one * 0.5f, 0.5f).SetEase(Ease.InOutSine).SetDelay(i * time).SetLoops(-1, LoopType.Yoyo);
        }

        InputBlocker = camObject.transform.Find("Anchor (MiddleCenter)/InputBlocker").gameObject;
        InputBlocker.SetActive(false);

        prevScene = Application.loadedLevelName;
        previousTime = System.DateTime.Now;
    }

    /// <summary>
    /// Measures the time since the last switch, sorts it into one of the named ranges and reports
    /// it under the scene being left. It then resets the clock for the scene being opened.
    /// </summary>
    private void SceneAnalytics(string sceneName) {
        System.TimeSpan timeSpan = System.DateTime.Now - previousTime;
        previousTime = System.DateTime.Now;

        double seconds = timeSpan.TotalSeconds;

        float[] buckets = { 10, 30, 60, 180, 600, 1800, 3600 };
        string[] bucketNames = {
            "0 to 10 seconds", "11 to 30 seconds", "31 to 60 seconds", "1 to 3 minutes", "3 to 10 minutes", "10 to 30 minutes", "30 to 60 minutes", "1 hour or more"
        };
        string bucketString = AnalyticsManager.GetBucketString((float) seconds, buckets, bucketNames);
        
        AnalyticsManager.TagScreen(sceneName);
        string eventName = "Screen Viewed";
        var tagDictionary = new System.Collections.Generic.Dictionary<string, string>{
            { "Screen", sceneName },
            { "Time", bucketString }
        };
        AnalyticsManager.TagEvent(eventName, tagDictionary);
    }

    private void SelectMusic(string sceneName) {
        // Scene names not listed, including "Title", fall through to the hub track.
        switch(sceneName) {
            case "Emotion":
            case "Coding":
            case "Controller":
            case "Badge":
            case "Video":
            case "Legal":
                CuriousSound.instance.PlayMusicCrossFade("ambient");
                break;
            case "SimonGame":
            case "FetchGame":
            case "HouseGame":
                CuriousSound.instance.PlayMusicCrossFade("game");
                break;
            default:
                CuriousSound.instance.PlayMusicCrossFade("hub");
                break;
        }
    }

    /// <summary>
    /// Does the same bookkeeping as LoadScene, but the level loads at once, with no fade, no stop
    /// in the "Loader" scene and no input blocking.
    /// </summary>
    public void LoadSceneInstant(string sceneName) {
        // prevScene still holds the scene being left at this point, so the report must come before
        // prevScene is overwritten.
        SceneAnalytics(prevScene);
        prevScene = sceneName;
        CuriousSound.instance.StopAllSoundLooping();
        MakerAPI.instance.sequenceQueue.StopAndClear();
        SelectMusic(sceneName);
        Application.LoadLevel(sceneName);
    }

    public void LoadScene(string sceneName) {
        SceneAnalytics(prevScene);
        prevScene = sceneName;
        CuriousSound.instance.StopAllSoundLooping();
        MakerAPI.instance.sequenceQueue.StopAndClear();
        SelectMusic(sceneName);

        // Each tween is tagged with its object's instance ID plus "alpha". Killing that ID first
        // drops a fade still running from an earlier call before the new one starts.
        DOTween.Kill(Fade.gameObject.GetInstanceID() + "alpha");
        DOTween.ToAlpha(() => Fade.color, x => Fade.color = x, 1, 0.25f)
        .SetEase(Ease.OutCubic)
        .SetId(Fade.gameObject.GetInstanceID() + "alpha");

        DOTween.Kill(Loader.gameObject.GetInstanceID() + "alpha");
        // Loader and the dots fade in after the 0.25-second sheet fade. Loader's completion, at
        // 0.5 seconds, starts the actual load.
        DOTween.ToAlpha(() => Loader.color, x => Loader.color = x, 1, 0.25f)
        .SetEase(Ease.OutCubic)
        .SetId(Loader.gameObject.GetInstanceID() + "alpha")
        .SetDelay(0.25f)
        .OnComplete(() => LoadSceneReady(sceneName));

        // The true flag includes inactive children, which is needed because Loader is only
        // activated further down.
        tk2dSprite[] sprites = Loader.GetComponentsInChildren<tk2dSprite>(true);
        for(int i = 0; i < sprites.Length; i++) {
            if(sprites[i] == Loader)
                continue;
            tk2dSprite sprite = sprites[i];
            DOTween.Kill(sprite.gameObject.GetInstanceID() + "alpha");
            DOTween.ToAlpha(() => sprite.color, x => sprite.color = x, 1, 0.25f)
            .SetEase(Ease.OutCubic)
            .SetId(sprite.gameObject.GetInstanceID() + "alpha")
            .SetDelay(0.25f);
        }
            
        Fade.gameObject.SetActive(true);
        Loader.gameObject.SetActive(true);

        InputBlocker.SetActive(true);
    }

    private void LoadSceneReady(string sceneName) {
        // Stops an earlier load still in progress, so only the most recently requested scene is
        // loaded.
        StopAllCoroutines();
        StartCoroutine(LoadSceneAsync(sceneName));
    }

    private IEnumerator LoadSceneAsync(string sceneName) {
        AsyncOperation asyncLoad = null;

        // Load loader scene to free up memory while loading
        asyncLoad = Application.LoadLevelAsync("Loader");
        yield return asyncLoad;

        // Manually unload unused assets
        yield return Resources.UnloadUnusedAssets();

        // Load the actual level from here
        asyncLoad = Application.LoadLevelAsync(sceneName);
        yield return asyncLoad;

        LoadSceneComplete();
    }

    private void LoadSceneComplete() {
        // The sheet fades out over 0.25 seconds while Loader and the dots vanish in half that
        // time. DisableFade runs when the sheet's fade ends and turns off the sheet, Loader and
        // the input blocker.
        DOTween.Kill(Fade.gameObject.GetInstanceID() + "alpha");
        DOTween.ToAlpha(() => Fade.color, x => Fade.color = x, 0, 0.25f)
        .SetEase(Ease.OutCubic)
        .SetId(Fade.gameObject.GetInstanceID() + "alpha")
        .OnComplete(DisableFade);

        DOTween.Kill(Loader.gameObject.GetInstanceID() + "alpha");
        DOTween.ToAlpha(() => Loader.color, x => Loader.color = x, 0, 0.125f)
        .SetEase(Ease.OutCubic)
        .SetId(Loader.gameObject.GetInstanceID() + "alpha");

        tk2dSprite[] sprites = Loader.GetComponentsInChildren<tk2dSprite>();
        for(int i = 0; i < sprites.Length; i++) {
            if(sprites[i] == Loader)
                continue;
            tk2dSprite sprite = sprites[i];
            DOTween.Kill(sprite.gameObject.GetInstanceID() + "alpha");
            DOTween.ToAlpha(() => sprite.color, x => sprite.color = x, 0, 0.125f)
            .SetEase(Ease.OutCubic)
            .SetId(sprite.gameObject.GetInstanceID() + "alpha");
        }
    }

    private void DisableFade() {
        Fade.gameObject.SetActive(false);
        Loader.gameObject.SetActive(false);
        InputBlocker.SetActive(false);
    }
}
