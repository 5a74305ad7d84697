/*
 * Shows earned badges one at a time in a banner that slides down from the top of the screen. A
 * lazily created singleton that persists across scenes builds its UI from the BadgeCamera prefab
 * before the first scene loads. EarnBadge skips badges the save already holds, then records, logs
 * and queues new ones. ShowNextBadge takes the queue head, fills its title, body and icon from a
 * JSON manifest, and plays a DOTween sequence whose completion calls ShowNextBadge again, so the
 * queue drains until it is empty and isEarning clears. Midway through each banner, Unlock tells
 * the matching tray or UI to refresh its locks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using SimpleJSON;

public class BadgeManager : MonoBehaviour
{
    // instance
    private static BadgeManager _instance = null;
    /// <summary>
    /// The first access creates a GameObject on the Badge layer, keeps it across scene loads and
    /// adds this component. Later calls return that same instance.
    /// </summary>
    public static BadgeManager instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject controller = new GameObject("Badge Manager");
                controller.layer = LayerMask.NameToLayer("Badge");
                DontDestroyOnLoad(controller);
                _instance = controller.AddComponent<BadgeManager>();
            }

            return _instance;
        }
    }

    // private vars
    private Transform BadgeBox;                             // badge box
    private tk2dSlicedSprite Gradient;                      // gradient
    private BadgeFanfare Fanfare;                           // badge fanfare
    /// <summary>
    /// Badges that are saved but not yet shown, in order. EarnBadge appends and ShowNextBadge
    /// removes from the front.
    /// </summary>
    private List<BadgeData> BadgeQueue = new List<BadgeData>();
    /// <summary>
    /// True from the first queued badge until the queue has drained and the last banner has slid
    /// away.
    /// </summary>
    private bool isEarning = false;                         // is earning badge

    /// <summary>
    /// Runs before the first scene loads. Touching instance creates the manager, and Setup builds
    /// its UI before any scene code can call EarnBadge.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Load()
    {
        instance.Setup();
    }

    #region NATIVE

    // Setup badge box
    public void Setup()
    {
        print("Badge Manager Setup!");

        // The prefab is parented under the persistent manager object, so it survives scene changes
        // with it. The Find paths below depend on this prefab's hierarchy.
        GameObject sceneController = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/BadgeCamera"));
        sceneController.name = "BadgeCamera";
        sceneController.transform.SetParent(this.transform);
        sceneController.transform.localPosition = Vector3.zero;

        // Grab controls
        BadgeBox = sceneController.transform.Find("Anchor (UpperCenter)/BadgeBox");
        BadgeBox.gameObject.SetActive(false);
        Gradient = sceneController.transform.Find("Anchor (UpperCenter)/Gradient").GetComponent<tk2dSlicedSprite>();
        // The gradient starts hidden and fully transparent; each banner fades it in from alpha 0.
        Gradient.color = Gradient.color.SetAlpha(0.0f);
        Gradient.gameObject.SetActive(false);
        Fanfare = sceneController.transform.Find("BadgeFanfare").GetComponent<BadgeFanfare>();
    }

    // Get is earning 
    public bool GetIsEarning()
    {
        return isEarning;
    }

    #endregion

    #region BADGE

    /// <summary>
    /// A badge already in the save returns early, so it is neither logged nor queued twice. Each
    /// new badge is saved before it is shown. Only a badge arriving while the manager is idle
    /// starts ShowNextBadge; later ones wait until the running sequence's completion callback
    /// reaches them.
    /// </summary>
    public void EarnBadge(BadgeData data)
    {
        // Check badge has already been earned
        if (SaveManager.CheckBadgeEarned(data.category, data.id))
            return;

        // Tag analytics event
        AnalyticsManager.TagEvent("Badge Earned", new Dictionary<string, string>{
        {"Category", data.category },
        {"ID", data.id }});

        // Save badge
        SaveManager.AddBadgeEarned(data.category, data.id);

        // Add to badge queue
        BadgeQueue.Add(data);

        // Start earning
        if (isEarning == false)
        {
            isEarning = true;
            ShowNextBadge();
        }
    }

    /// <summary>
    /// Runs from the animation sequence after the unlock text has appeared. Ids not listed do
    /// nothing. Each case checks its target singleton for null, so if that UI is absent the refresh
    /// is skipped silently.
    /// </summary>
    void Unlock(BadgeData data)
    {
        // Special Badges
        // *These badges have special UI touches to show the player an unlock
        switch (data.id)
        {
            // Programming
            case "programming-101":
            case "novice-programmer":
            case "pro-programmer":
            case "expert-programmer":
            case "programming-challenge-1":
            case "programming-challenge-2":
            case "programming-challenge-3":
            case "programming-challenge-4":
                {
                    if (EmotionTray.instance != null)
                        EmotionTray.instance.UpdateLocks(data.id);
                    break;
                }

            // Coding
            case "coding-101":
            case "novice-coder":
            case "pro-coder":
                {
                    if (CodingTray.instance != null)
                        CodingTray.instance.UpdateLocks(data.id);
                    break;
                }
            // The light-switch UI is preferred when it exists and is active. Otherwise the coding
            // tray's fallback update takes the id.
            case "expert-coder":
                {
                    if (CodingLightSwitch.instance != null && CodingLightSwitch.instance.gameObject.activeSelf)
                        CodingLightSwitch.instance.UpdateLocks(true);
                    else if (CodingTray.instance != null)
                        CodingTray.instance.UpdateLocksFallback(data.id);
                    break;
                }
            case "coding-challenge-1":
            case "coding-challenge-2":
            case "coding-challenge-3":
            case "coding-challenge-4":
            case "coding-challenge-5":
            case "coding-challenge-6":
            case "coding-challenge-7":
                {
                    // The gesture UI is updated only when it exists, is active and reports IsOpen.
                    // Otherwise the coding tray's fallback path handles the id.
                    if (CodingGestures.instance != null && CodingGestures.instance.gameObject.activeSelf && CodingGestures.instance.IsOpen())
                        CodingGestures.instance.UpdateLocks(data.id);
                    else if (CodingTray.instance != null)
                        CodingTray.instance.UpdateLocksFallback(data.id);
                    break;
                }

            // Controller
            case "controller-101":
            case "novice-driver":
            case "pro-driver":
            case "expert-driver":
            case "controller-challenge-1":
                {
                    if (ControllerUIManager.Instance != null)
                        ControllerUIManager.Instance.UpdateLocks(data.id);
                    break;
                }
        }

        return;
    }

    #endregion

    #region BADGE ANIMATION

    // Play fanfare
    public void PlayFanfare(Vector2 pos)
    {
        // Play sound
        CuriousSound.instance.PlaySound("unlock-fanfare", 1f, 1f);

        // Reposition and start animation
        Fanfare.transform.position = new Vector3(pos.x, pos.y, Fanfare.transform.position.z);
        // Only x and y come from pos; the fanfare keeps its current z. StartFanfare then plays
        // three particle bursts at that spot.
        Fanfare.StartFanfare();
    }

    void PlayBadgeWoosh()
    {
        // Play sound    
        CuriousSound.instance.PlaySound("unlock-woosh", 1f, 1f);
    }

    void PlayBadgeSFX()
    {
        // Play sound    
        CuriousSound.instance.PlaySound("unlock-badge", 1f, 1f);
    }

    void PlayTextSFX()
    {
        // Play sound    
        CuriousSound.instance.PlaySound("text-blip", 1f, 1f);
    }

    /// <summary>
    /// Shows one badge and chains itself: the sequence's OnComplete calls back here, so each call
    /// uses up one queue entry until the queue is empty.
    /// </summary>
    void ShowNextBadge()
    {
        // Check if earn list is depleted
        if (BadgeQueue.Count <= 0)
        {
            // An empty queue ends the chain. Both UI pieces are hidden and isEarning is cleared,
            // so the next EarnBadge restarts the chain.
            BadgeBox.gameObject.SetActive(false);
            Gradient.gameObject.SetActive(false);
            isEarning = false;
            return;
        }

        // Get next badge in queue
        BadgeData data = BadgeQueue[0];
        // The head is removed before animating, so a badge queued during this animation lands
        // behind it and is shown by the next call.
        BadgeQueue.RemoveAt(0);

        // Get badge data
        TextAsset json = Resources.Load<TextAsset>("Icons/Badges/manifest");
        // The manifest is loaded and parsed for every badge shown. It is read by category, then
        // id, with title, body and unlock strings.
        JSONNode manifest = JSON.Parse(json.text);

        // Get Color based on category
        Color color = Color.white;
        // A category outside the four cases keeps white text and an empty sprite name, which is
        // then passed to SetSprite.
        string category = string.Empty;
        switch (data.category)
        {
            case "programming":
                category = "badge-emotion";
                color = CuriousUtilities.GetRGBColor(121, 96, 164, 1);
                break;
            case "coding":
                category = "badge-code";
                color = CuriousUtilities.GetRGBColor(91, 197, 146, 1);
                break;
            case "controller":
                category = "badge-controller";
                color = CuriousUtilities.GetRGBColor(46, 161, 205, 1);
                break;
            case "games":
                category = "badge-game";
                color = CuriousUtilities.GetRGBColor(244, 91, 80, 1);
                break;
        }

        // Get badge values
        string body = manifest[data.category][data.id]["body"].Value;
        string plus = manifest[data.category][data.id]["unlock"].Value;
        // With no unlock text in the manifest, the body is rewritten to this generic phrase
        // instead.
        if (string.IsNullOrEmpty(plus))
            plus = "Badge Earned.";
        string[] name = ToyManager.instance.FindToyName(ToyManager.instance.LoadedToyID, true);
        // The first two parts of the toy name are joined with a space. For example, parts First
        // and Second turn /toyname in the body into "First Second".
        body = body.Replace("/toyname", string.Format("{0} {1}", name[0], name[1]));

        // Set UI references
        Text title = BadgeBox.Find("Layout/Title").GetComponent<Text>();
        Text badgeBody = BadgeBox.Find("Layout/Body").GetComponent<Text>();

        // Set UI
        title.text = manifest[data.category][data.id]["title"].Value.ToUpper();
        badgeBody.text = body;
        title.color = color;
        badgeBody.color = color;

        // Load badge icon
        tk2dSprite badge = BadgeBox.Find("Badge").GetComponent<tk2dSprite>();
        badge.SetSprite(category);
        tk2dSprite icon = BadgeBox.Find("Badge/Icon").GetComponent<tk2dSprite>();
        icon.SetSprite(data.id);

        // Position box offscreen
        BadgeBox.SetLocalPosY(200.0f);
        // The box starts at local y 200 and later slides to -200. The gradient is reset to
        // transparent so the fade-in starts from zero.
        BadgeBox.gameObject.SetActive(true);
        Gradient.color = Gradient.color.SetAlpha(0.0f);
        Gradient.gameObject.SetActive(true);

        // Create and run animation
        Sequence sequence = DOTween.Sequence();
        // Completion drives the queue, so any badge added while this sequence plays is shown next.
        sequence.OnComplete(() => { ShowNextBadge(); });
        // Timeline: a 0.5 s slide-in with the gradient fading in, a 2 s hold, a 1 s scrambled
        // rewrite of the body to the unlock text, the Unlock callback, another 2 s hold, then a
        // 0.5 s slide-out with the gradient fading out. That is about 6 s per badge.
        sequence.AppendCallback(() => { PlayBadgeWoosh(); });
        sequence.Append(BadgeBox.DOLocalMoveY(-200f, 0.5f).SetEase(Ease.OutCubic));
        sequence.Join(DOTween.ToAlpha(() => Gradient.color, x => Gradient.color = x, 1.0f, 0.5f).SetEase(Ease.OutCubic));
        sequence.AppendCallback(() => { PlayBadgeSFX(); });
        sequence.AppendInterval(2.0f);
        sequence.AppendCallback(() => { PlayTextSFX(); });
        // Replaces the body text with plus over 1 s, with rich text enabled, scrambling through
        // random characters as it types.
        sequence.Append(badgeBody.DOText(plus, 1.0f, true, ScrambleMode.All).SetEase(Ease.OutCubic));
        sequence.AppendCallback(() => { Unlock(data); });
        sequence.AppendInterval(2.0f);
        sequence.AppendCallback(() => { PlayBadgeWoosh(); });
        sequence.Append(BadgeBox.DOLocalMoveY(200f, 0.5f).SetEase(Ease.InCubic));
        sequence.Join(DOTween.ToAlpha(() => Gradient.color, x => Gradient.color = x, 0.0f, 0.5f).SetEase(Ease.InCubic));
        sequence.Play();

        // Call next badge
        //*Callback on sequence handles this now
    }

    #endregion
}

/// <summary>
/// Category and id key both the save record and the manifest lookup. The category also picks the
/// frame sprite and text colour, while the id picks the icon sprite and the Unlock behaviour.
/// </summary>
public struct BadgeData
{
    public string category;
    public string id;

    public BadgeData(string _category, string _id)
    {
        category = _category;
        id = _id;
    }
}
