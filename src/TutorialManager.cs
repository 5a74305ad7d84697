/*
 * Drives the game's step-by-step tutorial overlay: a persistent singleton built before the first
 * scene loads reads tutorial entries (section, text, vo, next) from a JSON resource and shows one
 * tutorial at a time on its own camera layer. ShowTutorial records the current id, disables every
 * other tk2dUIItem, moves chosen targets onto the Tutorial layer above a fade, then builds either
 * a ring or an animated text box with optional arrow, close button, voice-over chain and pointing
 * hand. HideTutorial undoes all of that in reverse, marks sections complete and awards badges for
 * closing ids, then calls CheckNext, which may chain straight into a follow-up tutorial. Update
 * keeps an arrow-anchored box following its target and runs the auto-dismiss timer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MonoBehaviour singleton; all state lives in instance fields and describes at most one visible
/// tutorial, identified by currID and currTutorial.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Backing field for the lazily created singleton; stays null until the instance getter first
    /// runs.
    /// </summary>
    private static TutorialManager _instance = null;

    /// <summary>
    /// Creates the holder object on first access, puts it on the Tutorial layer and keeps it across
    /// scene loads, so every later access returns the same component.
    /// </summary>
    public static TutorialManager instance
    {
        get
        {
            if (_instance == null)
            {
                var container = new GameObject("Tutorial Manager");
                container.layer = LayerMask.NameToLayer("Tutorial");
                DontDestroyOnLoad(container);
                _instance = container.AddComponent<TutorialManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Runs before the first scene loads, so the manager, its camera and its parsed JSON exist
    /// before any scene script calls ShowTutorial. The getter only adds the component; Setup is
    /// called here and nowhere else.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Load()
    {
        instance.Setup();
    }

    private GameObject TutorialPrefab;
    private GameObject HandPrefab;

    /// <summary>
    /// Root of the visible tutorial (ring or box container); null means nothing is shown, and
    /// HideTutorial uses that as its early-exit test.
    /// </summary>
    private GameObject currTutorial;

    private tk2dSlicedSprite fade;
    private tk2dUIItem clicker;
    /// <summary>
    /// Kept so each show or hide can kill the running fade tween before starting a new one,
    /// stopping two alpha tweens from fighting over the fade colour.
    /// </summary>
    private Tween fadeTween;

    /// <summary>
    /// Each show target with the layer it had before ShowTutorial moved it to the Tutorial layer;
    /// HideTutorial uses it to put the layers back.
    /// </summary>
    private List<TutorialShowData> savedTargets;

    /// <summary>
    /// Parsed tutorials JSON keyed by tutorial id; entries are read for "section", "text", "vo" and
    /// "next".
    /// </summary>
    private JSONNode json;

    /// <summary>
    /// Enabled flag of every tk2dUIItem that ShowTutorial switched off, so HideTutorial can restore
    /// each item to exactly its prior state.
    /// </summary>
    private List<TutorialStateData> stateData;

    /// <summary>
    /// Set only when the box is anchored to an arrow target; Update moves the box with this
    /// transform every frame until HideTutorial clears it.
    /// </summary>
    private Transform savedArrowTarget;

    /// <summary>
    /// Offset from the box origin to the arrow tip, subtracted from the target position so the tip
    /// stays on the target.
    /// </summary>
    private Vector2 savedArrowOffset;

    /// <summary>
    /// Id of the tutorial on screen, or empty after a hide; compared in ShowTutorial to ignore
    /// repeats and read in HideTutorial to pick completion actions.
    /// </summary>
    private string currID;

    /// <summary>
    /// Items still clickable while the tutorial is up; HandleGeneralClick compares the clicked item
    /// against them.
    /// </summary>
    private tk2dUIItem[] savedClickTarget;
    private List<TutorialHand> savedHands;
    private List<GameObject> savedHelpers;

    /// <summary>
    /// Auto-dismiss state: dismissTimer counts up in Update toward dismissTime, which ShowTutorial
    /// sets to the data's dismissTime plus the voice-over length.
    /// </summary>
    private bool autoDismiss;
    private float dismissTimer;
    private float dismissTime;

    /// <summary>
    /// Raised on release of the close button. ShowTutorial clears all subscribers each time it
    /// builds a box, so callers must subscribe after calling ShowTutorial.
    /// </summary>
    public event System.Action OnCloseButton;

    /// <summary>
    /// Press feedback for the close button: kills any scale tween on it and snaps it to 90% size.
    /// </summary>
    private void HandleDown(tk2dUIItem clickedItem)
    {
        DOTween.Kill(clickedItem.transform);
        clickedItem.transform.localScale = Vector3.one * 0.9f;
    }

    /// <summary>
    /// Release feedback: springs the button back to full size over 0.25 s with an overshoot, then
    /// notifies OnCloseButton listeners. Hiding the tutorial is left to those listeners.
    /// </summary>
    private void HandleUp(tk2dUIItem clickedItem)
    {
        DOTween.Kill(clickedItem.transform);
        clickedItem.transform.DOScale(Vector3.one * 1f, 0.25f).SetEase(Ease.OutBack, 5);

        if (OnCloseButton != null)
        {
            OnCloseButton();
        }
    }

    private void Update()
    {
        // Re-anchors the box every frame because the target can move; z is forced to -100 so the
        // box stays in front of the fade and behind the hand at -150.
        if (currTutorial != null && savedArrowTarget != null)
        {
            currTutorial.transform.position = savedArrowTarget.position - (Vector3)savedArrowOffset;
            currTutorial.transform.SetLocalPosZ(-100);
        }

        // The timer only advances while no toy merge is in progress, so merging pauses the
        // countdown. Example: a 3 s voice-over chain, data delay 1 and dismissTime 2 give
        // dismissTime 6, reached after six non-merging seconds.
        if (!ToyManager.instance.GetIsMerging() && autoDismiss)
        {
            dismissTimer += Time.deltaTime;
            if (dismissTimer >= dismissTime)
            {
                // Cleared before HideTutorial so the dismiss fires once even if HideTutorial
                // chains into another tutorial that sets it again.
                autoDismiss = false;
                HideTutorial();
            }
        }
    }

    public void Setup()
    {
        print("Tutorial Manager Setup!");

        // Loads the tutorial voice-over set up front so later PlayVOChain calls with
        // CuriousSoundVO.Tutorials have it ready.
        CuriousSound.instance.LoadVOSet(CuriousSoundVO.Tutorials);

        // The tutorial camera is a child of the persistent manager, so it and its fade and clicker
        // survive scene changes along with it.
        var cameraPrefab = Instantiate(Resources.Load<GameObject>("Prefabs/TutorialCamera"));
        cameraPrefab.name = "TutorialCamera";
        cameraPrefab.transform.SetParent(this.transform);
        cameraPrefab.transform.localPosition = Vector3.zero;

        this.TutorialPrefab = Resources.Load<GameObject>("Prefabs/TutorialPrefab");
        this.HandPrefab = Resources.Load<GameObject>("Prefabs/TutorialHandPrefab");

        // Fade starts transparent and inactive; ShowTutorial activates it and tweens alpha to 0.8,
        // and ResetFade turns it off again after the fade-out.
        this.fade = cameraPrefab.transform.Find("Anchor (MiddleCenter)/Fade").GetComponent<tk2dSlicedSprite>();
        this.fade.color = this.fade.color.SetAlpha(0);
        this.fade.gameObject.SetActive(false);

        // Full-screen clicker used by general-clicker tutorials: ShowTutorial activates it and
        // makes it the only click target, and a click on it hides the tutorial.
        this.clicker = cameraPrefab.transform.Find("Anchor (MiddleCenter)/Clicker").GetComponent<tk2dUIItem>();
        this.clicker.OnClickUIItem += this.HandleGeneralClick;
        this.clicker.gameObject.SetActive(false);

        var file = Resources.Load<TextAsset>("Tutorials/tutorials");
        this.json = SimpleJSON.JSON.Parse(file.text);
    }

    /// <summary>
    /// Hides only when the clicked item equals every entry in savedClickTarget; it returns at the
    /// first entry that differs. With a general-clicker tutorial the array holds just the clicker,
    /// so any click on the clicker dismisses it.
    /// </summary>
    private void HandleGeneralClick(tk2dUIItem clickedItem)
    {
        foreach (var item in this.savedClickTarget)
        {
            if (item != clickedItem) { return; }
        }

        HideTutorial();
    }

    /// <summary>
    /// Empty string when nothing is shown; HideTutorial resets currID before chaining.
    /// </summary>
    public string GetCurrentTutorial()
    {
        return this.currID;
    }

    /// <summary>
    /// Called by HideTutorial after a tutorial closes, with the id that just closed. It reads that
    /// entry's "next" id and, for the ids handled below, finds scene objects by name or tag and
    /// builds the follow-up TutorialData; any other next id shows nothing. It runs after
    /// currTutorial is nulled, so the HideTutorial(false) inside ShowTutorial returns at once.
    /// </summary>
    private void CheckNext(string id)
    {
        if (this.json[id]["next"] == null)
        {
            return;
        }

        GameObject target = null;
        string nextID = this.json[id]["next"].Value;
        var tutData = new TutorialData(string.Empty);
        switch (nextID)
        {
            // Hub steps 2 to 4 each highlight one button without a box; autoDismiss suppresses the
            // hand and the general clicker lets a tap anywhere close them early.
            case "tut-hub-2":
                target = GameObject.Find("EmotionButton");
                tutData = new TutorialData(nextID);
                tutData.autoDismiss = true;
                tutData.showTargets = new GameObject[] { target };
                tutData.useGeneralClicker = true;
                tutData.showBox = false;
                this.ShowTutorial(tutData);
                break;

            case "tut-hub-3":
                target = GameObject.Find("CodingButton");
                tutData = new TutorialData(nextID);
                tutData.autoDismiss = true;
                tutData.showTargets = new GameObject[] { target };
                tutData.useGeneralClicker = true;
                tutData.showBox = false;
                this.ShowTutorial(tutData);
                break;

            case "tut-hub-4":
                target = GameObject.Find("ControllerButton");
                tutData = new TutorialData(nextID);
                tutData.autoDismiss = true;
                tutData.showTargets = new GameObject[] { target };
                tutData.useGeneralClicker = true;
                tutData.showBox = false;
                this.ShowTutorial(tutData);
                break;

            // Final hub step lights all three buttons at once; closing it is what HideTutorial
            // treats as finishing the "hub" section.
            case "tut-hub-5":
                var emoBtn = GameObject.Find("EmotionButton");
                var codeBtn = GameObject.Find("CodingButton");
                var contBtn = GameObject.Find("ControllerButton");

                tutData = new TutorialData(nextID);
                tutData.autoDismiss = true;
                tutData.showTargets = new GameObject[] { emoBtn, codeBtn, contBtn };
                tutData.useGeneralClicker = true;
                tutData.showBox = false;
                this.ShowTutorial(tutData);
                break;

            // Hand points at the game button, and only that button stays clickable because it is
            // the sole click target.
            case "tut-hubsecond-2":
                target = GameObject.Find("GameButton");
                tutData = new TutorialData(nextID);
                tutData.clickTarget = new tk2dUIItem[] { target.GetComponent<tk2dUIItem>() };
                tutData.showTargets = new GameObject[] { target };
                tutData.showHand = true;
                tutData.handStart = target.transform;
                tutData.showBox = false;
                this.ShowTutorial(tutData);
                break;

            // Finds the tray button whose HexInfo is Motion/ForwardHalf and shows a hand dragging
            // from it to the wand icon.
            case "tut-coding-2":
                var codeTabs = GameObject.Find("Tabs-Code");
                var dogTabs = GameObject.Find("Tabs-Dog");
                var tray = GameObject.Find("Tray");
                var trayButtons = GameObject.Find("TrayButtons");
                var nodes = GameObject.Find("Nodes");
                var wand = GameObject.FindGameObjectWithTag("wandicon");

                Transform forward = null;
                foreach (var item in trayButtons.GetComponentsInChildren<HexInfo>())
                {
                    if (item.CodeType == "Motion" && item.NodeType == "ForwardHalf")
                    {
                        forward = item.transform;
                        break;
                    }
                }

                // The hand starts from a helper copy of the button's pose, not the button itself;
                // the helper is unparented, so the start point stays put even if the button moves,
                // and HideTutorial destroys it.
                var helper = this.CreateHelper(forward);

                tutData = new TutorialData(nextID);
                tutData.showBox = false;
                tutData.showTargets = new GameObject[] { codeTabs, dogTabs, tray, trayButtons, nodes };
                tutData.clickTarget = new tk2dUIItem[] { forward.GetComponent<tk2dUIItem>() };
                tutData.showHand = true;
                tutData.handStart = helper.transform;
                tutData.handEnd = wand.transform;
                tutData.handDrag = true;
                tutData.helpers = new GameObject[] { helper };
                this.ShowTutorial(tutData);
                break;

            // Both stick groups (two levels above each stick) are lit and both sticks stay
            // clickable. The hand moves from the left stick to 250 units above it; ShowHand adds a
            // second hand for the right stick for this id only.
            case "tut-controller-2":
                var left = GameObject.Find("LeftStick");
                var right = GameObject.Find("RightStick");

                tutData = new TutorialData(nextID);
                tutData.showBox = false;
                tutData.showTargets = new GameObject[] { left.transform.parent.parent.gameObject, right.transform.parent.parent.gameObject };
                tutData.clickTarget = new tk2dUIItem[] { left.GetComponent<tk2dUIItem>(), right.GetComponent<tk2dUIItem>() };
                tutData.showHand = true;
                tutData.handPattern = true;
                tutData.handPatternWaypoints = new Vector2[] { left.transform.position, left.transform.position + Vector3.up * 250 };
                this.ShowTutorial(tutData);
                break;

            // Targets whatever item FetchGameTray is focused on, with no fade or box, and a hand
            // pattern from the item to 500 units above it.
            case "tut-catch-2":
                var catchItem = FetchGameTray.instance.focusedItem.gameObject;

                tutData = new TutorialData(nextID);
                tutData.showBox = false;
                tutData.showFade = false;
                tutData.clickTarget = new tk2dUIItem[] { catchItem.GetComponent<tk2dUIItem>() };
                tutData.showHand = true;
                tutData.handPatternWaypoints = new Vector2[] { catchItem.transform.position, catchItem.transform.position + Vector3.up * 500 };
                tutData.handPattern = true;
                this.ShowTutorial(tutData);
                break;

            // Finds the tray sprite named paint-green and shows a hand dragging from a helper copy
            // of it onto the wall, without fade or box.
            case "tut-house-2":
                var houseTray = GameObject.Find("Tray");
                var houseTrayBtns = GameObject.Find("TrayButtons");
                var wall = GameObject.Find("Wall");

                Transform center = null;
                foreach (var item in houseTrayBtns.GetComponentsInChildren<tk2dSprite>())
                {
                    if (item.GetCurrentSpriteDef().name == "paint-green")
                    {
                        center = item.transform;
                        break;
                    }
                }

                var houseHelper = this.CreateHelper(center);

                tutData = new TutorialData(nextID);
                tutData.showBox = false;
                tutData.showFade = false;
                tutData.showTargets = new GameObject[] { houseTray, houseTrayBtns, wall };
                tutData.clickTarget = new tk2dUIItem[] { center.GetComponent<tk2dUIItem>() };
                tutData.showHand = true;
                tutData.handStart = houseHelper.transform;
                tutData.handEnd = wall.transform;
                tutData.handDrag = true;
                tutData.helpers = new GameObject[] { houseHelper };
                this.ShowTutorial(tutData);
                break;

            // Points the hand at the Over/Middle child of the first badge in the scroller, which
            // is the only clickable item.
            case "tut-badge-2":
                target = GameObject.Find("BadgeScroller")
                    .transform.Find("Content").GetChild(0).gameObject;

                tutData = new TutorialData(nextID);
                tutData.showBox = false;
                tutData.showTargets = new GameObject[] { target };
                tutData.clickTarget = new tk2dUIItem[] { target.GetComponent<tk2dUIItem>() };
                tutData.showHand = true;
                tutData.handStart = target.transform.Find("Over/Middle");
                this.ShowTutorial(tutData);
                break;
        }
    }

    /// <summary>
    /// Turns a JSON array of voice-over clip names into playable names by substituting the two toy
    /// names in lower case. Possessive forms are replaced first because "/toyleft" is a prefix of
    /// "/toyleft's". Example: "/toyleft's-hi" with dogName[0] "Rex" gives "rex_s-hi"; any remaining
    /// apostrophes are removed. dogName needs at least two entries.
    /// </summary>
    private string[] AssembleVO(JSONArray array, string[] dogName)
    {
        var output = new List<string>();

        foreach (JSONNode item in array)
        {
            string vo = item.Value;

            vo = vo.Replace("/toyleft's", dogName[0].ToLower() + "_s");
            vo = vo.Replace("/toyleft", dogName[0].ToLower());

            vo = vo.Replace("/toyright's", dogName[1].ToLower() + "_s");
            vo = vo.Replace("/toyright", dogName[1].ToLower());

            vo = vo.Replace("'", string.Empty);

            output.Add(vo);
        }

        return output.ToArray();
    }

    /// <summary>
    /// Shows one tutorial described by tutData. Order matters: the previous tutorial is hidden
    /// first, then input is locked, targets are lifted onto the Tutorial layer, the fade comes in,
    /// and finally either the ring or the box is built and timed after tutData.delay.
    /// </summary>
    public void ShowTutorial(TutorialData tutData)
    {
        // Tutorials in a section already saved as complete are never shown again, and nothing else
        // in this method runs for them.
        if (SaveManager.CheckSectionComplete(this.json[tutData.id]["section"].Value)) { return; }
        // Re-showing the current id is ignored; otherwise HideTutorial below would mark the
        // section complete.
        if (tutData.id == this.currID) { return; }

        // Hiding the previous tutorial first restores its disabled items and layers; it does not
        // run its CheckNext, so the tutorial shown here replaces it and no chained one is left
        // open underneath.
        this.HideTutorial(false);

        this.currID = tutData.id;

        var evt = "Tutorial - Viewed";
        var attr = new Dictionary<string, string>();
        attr.Add("ID", tutData.id);
        attr.Add("Section", this.json[tutData.id]["section"].Value);
        AnalyticsManager.TagEvent(evt, attr);

        // A fresh list per show; it stays empty when disableItems is false, so HideTutorial then
        // has nothing to restore.
        this.stateData = new List<TutorialStateData>();

        if (tutData.disableItems)
        {
            // A general-clicker tutorial replaces any given click targets with the clicker alone.
            // This and the saving of click targets happen only inside the disableItems branch.
            if (tutData.useGeneralClicker)
            {
                tutData.clickTarget = new tk2dUIItem[] { this.clicker };
                this.clicker.gameObject.SetActive(true);
            }

            this.savedClickTarget = tutData.clickTarget;

            // Every active tk2dUIItem except the click targets is switched off, and its previous
            // enabled flag is recorded so a disabled item is not wrongly enabled on restore.
            var items = UnityEngine.Object.FindObjectsOfType<tk2dUIItem>();
            foreach (var item in items)
            {
                if (tutData.clickTarget != null && tutData.clickTarget.Contains(item)) { continue; }

                var state = new TutorialStateData();
                state.state = item.GetComponent<tk2dUIItem>().enabled;
                state.item = item.GetComponent<tk2dUIItem>();
                this.stateData.Add(state);
                item.GetComponent<tk2dUIItem>().enabled = false;
            }
        }

        // Original layers are all recorded before any are changed; HideTutorial reapplies each
        // saved layer recursively to that target's whole subtree.
        this.savedTargets = new List<TutorialShowData>();
        if (tutData.showTargets != null)
        {
            foreach (var item in tutData.showTargets)
            {
                var showData = new TutorialShowData();
                showData.target = item;
                showData.layer = item.layer;
                this.savedTargets.Add(showData);
            }

            foreach (var item in tutData.showTargets)
            {
                item.SetLayerRecursive(LayerMask.NameToLayer("Tutorial"));
            }
        }

        // Killing the running tween also drops a pending ResetFade from the last hide, so the fade
        // object stays active for a tutorial shown straight after another.
        if (tutData.showFade)
        {
            this.fadeTween.Kill();
            this.fadeTween = DOTween.ToAlpha(() => this.fade.color, x => this.fade.color = x, 0.8f, 0.25f)
                .SetEase(Ease.OutCubic);
            this.fade.gameObject.SetActive(true);
        }

        var delay = 0f;
        // toyName holds the two toy names used to fill the /toyleft and /toyright placeholders in
        // text and voice-over.
        var toyName = ToyManager.instance.FindToyName(ToyManager.instance.LoadedToyID, true);

        // These ids use the ring prefab instead of a text box: no text, arrow, close button, hand
        // or helpers are built, and the method returns after starting the voice-over and
        // auto-dismiss timer.
        if (tutData.id == "tut-connection-4" || tutData.id == "tut-programming-3"
            || tutData.id == "tut-programming-3.1" || tutData.id == "tut-programmingsecond-4" || tutData.id == "tut-programmingsecond-4.1")
        {
            this.currTutorial = Instantiate(Resources.Load<GameObject>("Prefabs/TutorialRingPrefab"));
            this.currTutorial.transform.SetParent(this.transform.Find("TutorialCamera/Anchor (MiddleCenter)"));
            this.currTutorial.transform.localPosition = new Vector3(0, 0, -100);
            this.currTutorial.transform.localScale = Vector3.zero;
            this.currTutorial.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack).SetDelay(tutData.delay);

            if (this.json[tutData.id]["vo"] != null)
            {
                var vo = this.AssembleVO(this.json[tutData.id]["vo"].AsArray, toyName);
                // delay stays 0 when the entry has no "vo", so dismissTime then ignores
                // tutData.delay.
                delay = CuriousSound.instance.GetVOChainTime(vo, CuriousSoundVO.Tutorials) + tutData.delay;
                CuriousSound.instance.PlayVOChain(vo, CuriousSoundVO.Tutorials, 1f, tutData.delay);
            }

            this.dismissTimer = 0;
            this.dismissTime = tutData.dismissTime + delay;
            this.autoDismiss = tutData.autoDismiss;
            return;
        }

        // The container starts at zero scale and is activated only when showBox is set;
        // highlight-only tutorials still build the box but keep it inactive.
        this.currTutorial = new GameObject("Tutorial-Container");
        this.currTutorial.transform.SetParent(this.transform.Find("TutorialCamera/Anchor (MiddleCenter)"));
        this.currTutorial.transform.localScale = Vector3.zero;
        this.currTutorial.SetActive(tutData.showBox);

        var tutorialPrefab = Instantiate(this.TutorialPrefab);
        tutorialPrefab.name = "Tutorial";
        tutorialPrefab.transform.SetParent(this.currTutorial.transform);
        tutorialPrefab.transform.localPosition = new Vector3(0, 0, 0);

        var sprite = tutorialPrefab.GetComponent<tk2dSlicedSprite>();
        // The box starts as a 385 x 386 square showing only the icon and widens to boxSize later
        // in the timeline.
        sprite.dimensions = new Vector2(385, 386);

        var icon = tutorialPrefab.transform.Find("Icon").GetComponent<tk2dSprite>();
        icon.color = icon.color.SetAlpha(1);

        var arrow = tutorialPrefab.transform.Find("Arrow").GetComponent<tk2dSprite>();
        // A non-positive arrowPos.y flips the arrow vertically, so an arrow below the box points
        // down.
        arrow.scale = new Vector3(1, tutData.arrowPos.y > 0 ? 1 : -1, 1);
        arrow.transform.localScale = Vector3.zero;

        var txt = tutorialPrefab.transform.Find("Text").GetComponent<Text>();
        var left = 0f;
        if (tutData.useGeneralClicker)
        {
            left = 50f;
            txt.transform.SetLocalPosX(-50f);
        }
        // Text width is boxSize minus 300, minus 50 more when the skip control is shown. Example:
        // boxSize 1000 with the general clicker gives 650 wide, shifted 50 left.
        txt.rectTransform.sizeDelta = new Vector2(tutData.boxSize - 300 - left, 250);
        txt.color = txt.color.SetAlpha(0);

        var tutText = json[tutData.id]["text"].Value;
        // Display text keeps the toy names' original case, unlike the voice-over names.
        tutText = tutText.Replace("/toyleft", toyName[0]);
        tutText = tutText.Replace("/toyright", toyName[1]);
        txt.text = tutText;

        if (this.json[tutData.id]["vo"] != null)
        {
            var vo = this.AssembleVO(this.json[tutData.id]["vo"].AsArray, toyName);
            delay = CuriousSound.instance.GetVOChainTime(vo, CuriousSoundVO.Tutorials) + tutData.delay;
            CuriousSound.instance.PlayVOChain(vo, CuriousSoundVO.Tutorials, 1f, tutData.delay);
        }

        arrow.gameObject.SetActive(false);
        // With an arrow target, the box position comes from the target; tutData.pos then only
        // shifts the anchor. The arrow is shown only when showArrow is set, but the anchoring
        // happens either way.
        if (tutData.arrowTarget != null)
        {
            arrow.gameObject.SetActive(tutData.showArrow);
            arrow.transform.localPosition = new Vector3(tutData.arrowPos.x, tutData.arrowPos.y, arrow.transform.localPosition.z);
            arrow.transform.localRotation = Quaternion.Euler(0, 0, tutData.arrowRot);

            // Offset from the box origin to the arrow tip: the arrow's local position plus 75
            // units along its up direction (negated when flipped), minus tutData.pos. Example:
            // arrowPos (0,-200), no rotation, flipped, pos zero gives (0,-275), so the box sits
            // 275 above the target.
            Vector2 arrowTipOffset = (Vector2)arrow.transform.localPosition + (Vector2)arrow.transform.up * 75f * arrow.scale.y - tutData.pos;
            this.currTutorial.transform.position = tutData.arrowTarget.position - (Vector3)arrowTipOffset;

            this.savedArrowTarget = tutData.arrowTarget;
            this.savedArrowOffset = arrowTipOffset;
        }
        else
        {
            this.currTutorial.transform.position = new Vector3(tutData.pos.x, tutData.pos.y, 0);
        }

        this.currTutorial.transform.SetLocalPosZ(-100);

        // Skip and close parts start invisible and fade in later; each is active only when its
        // flag is set.
        var skip = tutorialPrefab.transform.Find("Skip").GetComponent<tk2dSprite>();
        var arrow1 = tutorialPrefab.transform.Find("Skip/Arrow1").GetComponent<tk2dSprite>();
        var arrow2 = tutorialPrefab.transform.Find("Skip/Arrow2").GetComponent<tk2dSprite>();

        skip.color = skip.color.SetAlpha(0);
        arrow1.color = arrow1.color.SetAlpha(0);
        arrow2.color = arrow2.color.SetAlpha(0);
        skip.gameObject.SetActive(tutData.useGeneralClicker);

        var close = tutorialPrefab.transform.Find("Close").GetComponent<tk2dSprite>();
        var button = tutorialPrefab.transform.Find("Close/Button").GetComponent<tk2dSprite>();

        close.color = close.color.SetAlpha(0);
        button.color = button.color.SetAlpha(0);
        close.gameObject.SetActive(tutData.useCloseButton);

        // Clears handlers left from the previous tutorial; the close button is a new instance per
        // box, so its down/up handlers are added fresh.
        OnCloseButton = null;
        if (tutData.useCloseButton)
        {
            var btn = tutorialPrefab.transform.Find("Close/Button").GetComponent<tk2dUIItem>();
            btn.OnDownUIItem += this.HandleDown;
            btn.OnReleaseUIItem += this.HandleUp;
        }

        // Timeline from showDelay: the box scales in over 0.25 s; then skip, close and arrows fade
        // in and slide out, the box widens and the icon fades; after a further 0.25 s the text and
        // arrow appear. Ids set to instance ids let HideTutorial kill these tweens.
        var showDelay = tutData.delay;
        var appearTime = 0.25f;
        this.currTutorial.transform.DOScale(Vector3.one, appearTime).SetEase(Ease.OutBack)
            .SetDelay(showDelay);
        DOTween.ToAlpha(() => skip.color, x => skip.color = x, 1f, appearTime).SetEase(Ease.OutCubic)
            .SetDelay(showDelay + appearTime).SetId(skip.gameObject.GetInstanceID());
        DOTween.ToAlpha(() => arrow1.color, x => arrow1.color = x, 1f, appearTime).SetEase(Ease.OutCubic)
            .SetDelay(showDelay + appearTime).SetId(arrow1.gameObject.GetInstanceID());
        DOTween.ToAlpha(() => arrow2.color, x => arrow2.color = x, 1f, appearTime).SetEase(Ease.OutCubic)
            .SetDelay(showDelay + appearTime).SetId(arrow2.gameObject.GetInstanceID());
        DOTween.ToAlpha(() => close.color, x => close.color = x, 1f, appearTime).SetEase(Ease.OutCubic)
            .SetDelay(showDelay + appearTime).SetId(close.gameObject.GetInstanceID());
        DOTween.ToAlpha(() => button.color, x => button.color = x, 1f, appearTime).SetEase(Ease.OutCubic)
            .SetDelay(showDelay + appearTime).SetId(button.gameObject.GetInstanceID());

        // Skip slides to boxSize/2 - 100 and close 42 further; with boxSize 1000 that is x 400 and
        // 442.
        skip.transform.DOLocalMoveX(tutData.boxSize * 0.5f - 100f, appearTime, false).SetEase(Ease.OutCubic)
            .SetDelay(showDelay + appearTime);
        close.transform.DOLocalMoveX(tutData.boxSize * 0.5f - 100f + 42f, appearTime, false).SetEase(Ease.OutCubic)
            .SetDelay(showDelay + appearTime);

        DOTween.To(() => sprite.dimensions, x => sprite.dimensions = x, new Vector2(tutData.boxSize, 386), appearTime)
            .SetEase(Ease.OutCubic).SetDelay(showDelay + appearTime).SetId(sprite.gameObject.GetInstanceID());

        DOTween.ToAlpha(() => icon.color, x => icon.color = x, 0f, appearTime).SetEase(Ease.OutCubic)
            .SetDelay(showDelay + appearTime).SetId(icon.gameObject.GetInstanceID());
        DOTween.ToAlpha(() => txt.color, x => txt.color = x, 1f, appearTime).SetEase(Ease.OutCubic)
            .SetDelay(showDelay + appearTime + appearTime).SetId(txt.gameObject.GetInstanceID());

        arrow.transform.DOScale(Vector3.one, appearTime).SetEase(Ease.OutCubic).SetDelay(showDelay + appearTime + appearTime);

        // The two skip arrows bob 10 units back and forth without end; arrow1 starts a quarter
        // second later so they move out of step.
        arrow2.transform.DOLocalMoveX(10, appearTime * 2, false).SetEase(Ease.InOutSine).SetDelay(showDelay + appearTime + appearTime)
            .SetLoops(-1, LoopType.Yoyo).SetRelative(true);
        arrow1.transform.DOLocalMoveX(10, appearTime * 2, false).SetEase(Ease.InOutSine).SetDelay(showDelay + appearTime + appearTime + appearTime * 0.5f)
            .SetLoops(-1, LoopType.Yoyo).SetRelative(true);

        this.savedHands = new List<TutorialHand>();
        // Auto-dismissing tutorials never get a hand. A general-clicker tutorial always gets one,
        // starting at the box's ClickerHandPosition (half the box width to the side given by
        // handOffsetFlip) after an extra 5 s.
        if (!tutData.autoDismiss)
        {
            if (tutData.showHand || tutData.useGeneralClicker)
            {
                var handExtraTime = 0f;
                if (tutData.useGeneralClicker)
                {
                    handExtraTime = 5f;
                    tutData.handStart = tutorialPrefab.transform.Find("ClickerHandPosition");
                    tutorialPrefab.transform.Find("ClickerHandPosition").localPosition = new Vector2(tutData.boxSize * 0.5f * tutData.handOffsetFlip, 0)
                        + tutData.handOffsetGeneralClicker;
                }
                // The hand waits for the box to finish appearing: tutData.delay + 0.5 s, plus 5 s
                // for the general clicker.
                StartCoroutine(ShowHand(
                    tutData.id,
                    tutData.handOffsetFlip,
                    tutData.handStart,
                    tutData.handEnd,
                    tutData.handPatternWaypoints,
                    tutData.handDrag,
                    tutData.handPattern,
                    tutData.delay + appearTime + appearTime + handExtraTime));
            }
        }

        // Reset to an empty list for every show so DestroyHelpers only removes helpers belonging
        // to this tutorial.
        this.savedHelpers = new List<GameObject>();
        if (tutData.helpers != null)
        {
            this.savedHelpers = tutData.helpers.ToList();
        }

        this.dismissTimer = 0;
        this.dismissTime = tutData.dismissTime + delay;
        this.autoDismiss = tutData.autoDismiss;
    }

    /// <summary>
    /// Closes the current tutorial. It stops hands and voice-over, restores items and layers,
    /// records completion for the closing id, animates the box or ring out and destroys it, and
    /// with showNext true chains to the next tutorial. Does nothing when no tutorial is shown.
    /// </summary>
    public void HideTutorial(bool showNext = true)
    {
        if (this.currTutorial == null) { return; }

        // HideHands also stops a ShowHand coroutine still waiting on its delay, so no hand appears
        // after the tutorial has gone.
        this.HideHands();
        this.DestroyHelpers();

        // The closing id is captured before currID is cleared; the completion switch and CheckNext
        // both need it.
        var prevID = this.currID;
        this.currID = string.Empty;

        this.autoDismiss = false;

        CuriousSound.instance.StopVO();

        this.clicker.gameObject.SetActive(false);
        this.savedClickTarget = null;

        // Items destroyed while the tutorial was up are skipped; the rest get back the enabled
        // flag they had before ShowTutorial.
        if (this.stateData != null)
        {
            foreach (var item in this.stateData)
            {
                if (item.item != null)
                {
                    item.item.GetComponent<tk2dUIItem>().enabled = item.state;
                }
            }
        }

        // Only these closing ids mark a section complete, so ShowTutorial refuses later tutorials
        // of that section; some also award a badge, and the ditto step starts the game's first
        // round.
        switch (prevID)
        {
            case "tut-hub-5":
                SaveManager.AddSectionComplete("hub");
                break;
            case "tut-hubsecond-2":
                SaveManager.AddSectionComplete("hubsecond");
                break;
            case "tut-programming-3":
            case "tut-programming-3.1":
                SaveManager.AddSectionComplete("programming");
                BadgeManager.instance.EarnBadge(new BadgeData("programming", "programming-101"));
                break;
            case "tut-programmingsecond-4":
            case "tut-programmingsecond-4.1":
                SaveManager.AddSectionComplete("programmingsecond");
                break;
            case "tut-programmingthird-2":
                SaveManager.AddSectionComplete("programmingthird");
                break;
            case "tut-coding-7":
                SaveManager.AddSectionComplete("coding");
                BadgeManager.instance.EarnBadge(new BadgeData("coding", "coding-101"));
                break;
            case "tut-codingsecond-3":
                SaveManager.AddSectionComplete("codingsecond");
                break;
            case "tut-codingthird-1":
                SaveManager.AddSectionComplete("codingthird");
                break;
            case "tut-controller-3":
                SaveManager.AddSectionComplete("controller");
                BadgeManager.instance.EarnBadge(new BadgeData("controller", "controller-101"));
                break;
            case "tut-controllergesture-1":
                SaveManager.AddSectionComplete("controllergesture");
                break;
            case "tut-catch-2":
                SaveManager.AddSectionComplete("catch");
                break;
            case "tut-house-5":
                SaveManager.AddSectionComplete("house");
                break;
            case "tut-ditto-2":
                SaveManager.AddSectionComplete("ditto");
                GameObject.Find("TrayContainer").GetComponent<SimonGameTray>().StartRound();
                break;
            case "tut-badge-2":
                SaveManager.AddSectionComplete("badge");
                break;
        }

        this.savedArrowTarget = null;

        this.savedHands = null;
        this.savedHelpers = null;

        if (this.savedTargets != null)
        {
            foreach (var item in this.savedTargets)
            {
                item.target.SetLayerRecursive(item.layer);
            }
        }

        // The closing box drops to z -90, behind a box that may be shown straight after at -100.
        this.currTutorial.transform.SetLocalPosZ(-90);

        this.fadeTween.Kill();
        // Fade-out deactivates the fade through ResetFade only if the tween completes; a following
        // ShowTutorial that kills it keeps the fade active.
        this.fadeTween = DOTween.ToAlpha(() => this.fade.color, x => this.fade.color = x, 0f, 0.25f)
            .SetEase(Ease.OutCubic)
            .OnComplete(() => this.ResetFade());

        if (prevID == "tut-connection-4" || prevID == "tut-programming-3" || prevID == "tut-programming-3.1" || prevID == "tut-programmingsecond-4"
            || prevID == "tut-programmingsecond-4.1")
        {
            var shrinkTime = 0.2f;
            // The ring is captured in a local because currTutorial is cleared before the shrink
            // finishes; it is destroyed when the shrink completes.
            var ring = this.currTutorial;
            ring.transform.DOScale(Vector3.zero, shrinkTime).SetEase(Ease.InBack)
                .OnComplete(() => this.DestroyObject(ring)).SetDelay(shrinkTime * 0.25f);
        }
        else
        {
            var sprite = this.currTutorial.transform.Find("Tutorial").GetComponent<tk2dSlicedSprite>();
            var icon = this.currTutorial.transform.Find("Tutorial/Icon").GetComponent<tk2dSprite>();
            var txt = this.currTutorial.transform.Find("Tutorial/Text").GetComponent<Text>();
            var arrow = this.currTutorial.transform.Find("Tutorial/Arrow").GetComponent<tk2dSprite>();

            var skip = this.currTutorial.transform.Find("Tutorial/Skip").GetComponent<tk2dSprite>();
            var skipup = this.currTutorial.transform.Find("Tutorial/Skip/Arrow1").GetComponent<tk2dSprite>();
            var skipdown = this.currTutorial.transform.Find("Tutorial/Skip/Arrow2").GetComponent<tk2dSprite>();

            var close = this.currTutorial.transform.Find("Tutorial/Close").GetComponent<tk2dSprite>();
            var button = this.currTutorial.transform.Find("Tutorial/Close/Button").GetComponent<tk2dSprite>();

            var shrinkTime = 0.2f;
            var tutContainer = this.currTutorial;

            // Every show tween on the box is killed, by transform or by the instance id set in
            // ShowTutorial, so none overrides the closing animation.
            DOTween.Kill(arrow.transform);
            DOTween.Kill(tutContainer.transform);
            DOTween.Kill(txt.gameObject.GetInstanceID());
            DOTween.Kill(icon.gameObject.GetInstanceID());
            DOTween.Kill(sprite.gameObject.GetInstanceID());

            DOTween.Kill(skip.gameObject.GetInstanceID());
            DOTween.Kill(skipup.gameObject.GetInstanceID());
            DOTween.Kill(skipdown.gameObject.GetInstanceID());

            DOTween.Kill(close.gameObject.GetInstanceID());
            DOTween.Kill(button.gameObject.GetInstanceID());

            DOTween.Kill(skip.transform);
            DOTween.Kill(close.transform);

            // Reverse timeline: arrow and text vanish in 0.05 s, then over 0.2 s the icon returns,
            // the box narrows to 385, skip and close fade and slide back, and the container
            // shrinks and is destroyed.
            arrow.transform.DOScale(Vector3.zero, shrinkTime * 0.25f)
                .SetEase(Ease.OutCubic);

            DOTween.ToAlpha(() => txt.color, x => txt.color = x, 0f, shrinkTime * 0.25f)
                .SetEase(Ease.OutCubic);

            DOTween.ToAlpha(() => icon.color, x => icon.color = x, 1f, shrinkTime).SetEase(Ease.OutCubic)
                .SetDelay(shrinkTime * 0.25f);

            DOTween.To(() => sprite.dimensions, x => sprite.dimensions = x, new Vector2(385, 386), shrinkTime).SetEase(Ease.OutCubic)
                .SetDelay(shrinkTime * 0.25f);

            DOTween.ToAlpha(() => skip.color, x => skip.color = x, 0f, shrinkTime).SetEase(Ease.OutCubic)
                .SetDelay(shrinkTime * 0.25f);
            DOTween.ToAlpha(() => skipup.color, x => skipup.color = x, 0f, shrinkTime).SetEase(Ease.OutCubic)
                .SetDelay(shrinkTime * 0.25f);
            DOTween.ToAlpha(() => skipdown.color, x => skipdown.color = x, 0f, shrinkTime).SetEase(Ease.OutCubic)
                .SetDelay(shrinkTime * 0.25f);

            DOTween.ToAlpha(() => close.color, x => close.color = x, 0f, shrinkTime).SetEase(Ease.OutCubic)
                .SetDelay(shrinkTime * 0.25f);
            DOTween.ToAlpha(() => button.color, x => button.color = x, 0f, shrinkTime).SetEase(Ease.OutCubic)
                .SetDelay(shrinkTime * 0.25f);

            skip.transform.DOLocalMoveX(92.5f, shrinkTime, false)
                .SetEase(Ease.OutCubic).SetDelay(shrinkTime * 0.25f);
            close.transform.DOLocalMoveX(92.5f + 42f, shrinkTime, false)
                .SetEase(Ease.OutCubic).SetDelay(shrinkTime * 0.25f);

            tutContainer.transform.DOScale(Vector3.zero, shrinkTime).SetEase(Ease.InBack)
                .OnComplete(() => this.DestroyObject(tutContainer)).SetDelay(shrinkTime * 0.25f);
        }

        // Cleared before chaining so the HideTutorial(false) call inside the next ShowTutorial
        // finds nothing to hide.
        this.currTutorial = null;
        if (showNext) { this.CheckNext(prevID); }
    }

    /// <summary>
    /// Coroutine that waits delay seconds, then creates the pointing hand under the tutorial camera
    /// and hands its route to TutorialHand.Setup. The hand starts at start, or at the first
    /// waypoint when start is null. flip 1 picks the right-hand sprite; any other value the left
    /// one.
    /// </summary>
    IEnumerator ShowHand(string id, float flip, Transform start, Transform end, Vector2[] patternWaypoints, bool drag, bool pattern,
        float delay)
    {
        yield return new WaitForSeconds(delay);

        var hand = Instantiate(this.HandPrefab);
        hand.name = "Hand";
        hand.transform.SetParent(this.transform.Find("TutorialCamera/Anchor (MiddleCenter)"));
        if (start != null)
        {
            hand.transform.position = start.position;
        }
        else
        {
            hand.transform.position = new Vector3(patternWaypoints[0].x, patternWaypoints[0].y, 0);
        }
        // z -150 puts the hand in front of the box at -100.
        hand.transform.SetLocalPosZ(-150);
        hand.transform.localScale = Vector3.zero;
        var handSpr = hand.transform.Find("Hand").GetComponent<tk2dSprite>();
        handSpr.SetSprite(flip == 1 ? "tutorial-hand-right" : "tutorial-hand-left");

        var tutHand = hand.GetComponent<TutorialHand>();
        tutHand.Setup(start, end, patternWaypoints, drag, pattern);
        // savedHands is created in ShowTutorial before this coroutine starts, so HideHands can
        // reach every hand made here.
        this.savedHands.Add(tutHand);

        // The controller tutorial gets a second hand on the right stick, with its own 250-unit
        // upward pattern and no drag.
        if (id == "tut-controller-2")
        {
            var right = GameObject.Find("RightStick");
            patternWaypoints = new Vector2[] { right.transform.position, right.transform.position + Vector3.up * 250 };

            var hand2 = Instantiate(this.HandPrefab);
            hand2.name = "HandB";
            hand2.transform.SetParent(this.transform.Find("TutorialCamera/Anchor (MiddleCenter)"));
            hand2.transform.position = new Vector3(patternWaypoints[0].x, patternWaypoints[0].y, 0);
            hand2.transform.SetLocalPosZ(-150);
            hand2.transform.localScale = Vector3.zero;
            handSpr = hand2.transform.Find("Hand").GetComponent<tk2dSprite>();
            handSpr.SetSprite("tutorial-hand-left");

            var tutHand2 = hand2.GetComponent<TutorialHand>();
            tutHand2.Setup(null, null, patternWaypoints, false, true);
            this.savedHands.Add(tutHand2);
        }
    }

    /// <summary>
    /// Stops every coroutine on this component, which here are the pending ShowHand calls, then
    /// hides each hand already created.
    /// </summary>
    void HideHands()
    {
        StopAllCoroutines();

        if (this.savedHands != null)
        {
            foreach (var item in this.savedHands)
            {
                item.Hide();
            }
        }
    }

    /// <summary>
    /// Creates a root object holding a copy of the given transform's world position and rotation
    /// and its local scale. It is not parented, so it does not follow the original afterwards.
    /// </summary>
    public GameObject CreateHelper(Transform helperParent)
    {
        var helper = new GameObject("Tutorial-Helper");
        helper.transform.position = helperParent.position;
        helper.transform.rotation = helperParent.rotation;
        helper.transform.localScale = helperParent.localScale;
        return helper;
    }

    /// <summary>
    /// Destroys the helpers registered by the current tutorial; called from HideTutorial before
    /// savedHelpers is cleared.
    /// </summary>
    void DestroyHelpers()
    {
        if (this.savedHelpers != null)
        {
            foreach (var item in this.savedHelpers)
            {
                Destroy(item);
            }
        }
    }

    /// <summary>
    /// OnComplete target of the fade-out; switches the fade off once it is fully transparent.
    /// </summary>
    void ResetFade()
    {
        this.fade.gameObject.SetActive(false);
    }

    /// <summary>
    /// Wrapper used by the hide tweens' OnComplete callbacks to destroy the captured ring or
    /// container.
    /// </summary>
    void DestroyObject(GameObject obj)
    {
        Destroy(obj);
    }
}
