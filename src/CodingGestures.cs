/*
 * Runs a gesture picker panel: the player chooses a gesture either by drawing on a grid or by
 * tapping a button in a scrolling row, and the choice is handed to Nodes. Releasing GestureItem
 * toggles the panel. Open widens the box and fades in the grid and close button, and only when the
 * box tween completes does ShowScroller start UpdateButtons, which builds one button per entry in
 * ToyManager.instance.gestures. Strokes on the grid go to GestureObject, and a recognition scoring
 * 0.85 or more, or a long unrecognized stroke treated as a swipe, ends in ChangeGesture.
 * ChangeGesture checks UnlockTable against earned badges before updating the icon, the button
 * highlight and the selection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CodingGestures : MonoBehaviour {

  #region Variables
  /// <summary>
  /// Assigned in Awake so other scripts can reach the panel; if several exist, the last one to wake
  /// is the one stored.
  /// </summary>
  public static CodingGestures instance;

  public CodingNodes Nodes;
  public Transform trailObject;
  public GestureBehaviour GestureObject;

  public tk2dUIItem GridItem;

  public GameObject GestureButtonPrefab;
  public tk2dSlicedSprite Fade;
  public tk2dSprite Grid;

  public tk2dUIItem GestureItem;
  public tk2dSlicedSprite GestureBox;
  public tk2dSprite GestureIcon;
  public tk2dSlicedSprite GestureGradientSmall;
  public tk2dSlicedSprite GestureGradientBig;

  public tk2dUIScrollableArea GestureScroller;
  public tk2dSprite GestureMaskLeft;
  public tk2dSprite GestureMaskRight;

  public tk2dUIItem CloseButton;

  private bool isOpen;
  /// <summary>
  /// Seconds for the open and close tweens; the fades in Open and Close use halves and quarters of
  /// this value.
  /// </summary>
  private float animTime = 0.25f;

  /// <summary>
  /// Remember which way each mask was last sent, so Update can call Show/Hide every frame but a
  /// tween starts only when the direction changes.
  /// </summary>
  private bool isLeftMask;
  private bool isRightMask;

  /// <summary>
  /// Reset on grid press and set by a high-scoring recognition; HandleGridUp reads it to skip the
  /// swipe fallback when a shape already matched.
  /// </summary>
  private bool isGestureRecognized;
  private Vector2 gestureStartPos = Vector2.zero;
  /// <summary>
  /// True only between grid press and release; MoveTrail follows the touch just during that span.
  /// </summary>
  private bool isGestureDown;

  /// <summary>
  /// Maps a gesture sprite name to the "coding" badge that unlocks it. Gestures not listed here are
  /// never locked. Keys are compared with the icon sprite names read back from the buttons.
  /// </summary>
  private Dictionary<string, string> UnlockTable = new Dictionary<string, string>() {
    {"gesture-z", "coding-challenge-1"},
    {"gesture-triangle", "coding-challenge-2"},
    {"gesture-square", "coding-challenge-3"},
    {"gesture-circle", "coding-challenge-4"},
    {"gesture-loop", "coding-challenge-5"},
    {"gesture-s", "coding-challenge-6"},
    {"gesture-w", "coding-challenge-7"},
  };
  #endregion

  void Awake() {
    instance = this;
  }

  // check whether any new badges unlock things and update accordingly
  public void UpdateLocks(string id) {
    foreach (tk2dUIItem item in GestureScroller.contentContainer.GetComponentsInChildren<tk2dUIItem>()) {
      if (item.name != "GestureButton") continue;
      string gesture = item.transform.Find("Icon").GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;
      if (UnlockTable.ContainsKey(gesture)) {
        if (UnlockTable[gesture] == id) {
          tk2dSprite lockSprite = item.transform.Find("Lock").GetComponent<tk2dSprite>();
          Transform fanfare = lockSprite.transform.Find("Fanfare");
          DOTween.ToAlpha(()=>lockSprite.color,x=>lockSprite.color=x,0f,0.5f).SetEase(Ease.OutSine);
          BadgeManager.instance.PlayFanfare(fanfare.position);
          item.enabled = true;
          item.GetComponent<Collider2D>().enabled = true;
          break;
        }
      }
    }
  }
  public bool IsOpen() {
    return isOpen;
  }

  /// <summary>
  /// OnRecognition is a static event, so subscribing here and removing in OnDisable keeps a
  /// disabled or destroyed panel from still receiving recognitions.
  /// </summary>
  void OnEnable() {
    GestureBehaviour.OnRecognition += HandleGestureRecognition;
    GestureItem.OnDownUIItem += HandleDown;
    GestureItem.OnReleaseUIItem += HandleUp;
    CloseButton.OnDownUIItem += HandleCloseDown;
    CloseButton.OnReleaseUIItem += HandleCloseUp;
    GridItem.OnDownUIItem += HandleGridDown;
    GridItem.OnReleaseUIItem += HandleGridUp;
  }

  void OnDisable() {
    GestureBehaviour.OnRecognition -= HandleGestureRecognition;
    GestureItem.OnDownUIItem -= HandleDown;
    GestureItem.OnReleaseUIItem -= HandleUp;
    CloseButton.OnDownUIItem -= HandleCloseDown;
    CloseButton.OnReleaseUIItem -= HandleCloseUp;
    GridItem.OnDownUIItem -= HandleGridDown;
    GridItem.OnReleaseUIItem -= HandleGridUp;
  }

  /// <summary>
  /// Shows the current selection on the collapsed icon and clears the row so the panel starts with
  /// no buttons and an inactive scroller collider.
  /// </summary>
  void Start () {
    UpdateIcon(Nodes.GetSelectedGesture());
    HideScroller();
  }

  /// <summary>
  /// Value is the scroll position from 0 to 1. The left mask shows once scrolled past 0.01 and the
  /// right one until 0.99, so at 0.5 both show. Both hide whenever the panel is closed.
  /// </summary>
  void Update () {
    if (GestureScroller.Value > 0.01f && isOpen) {
      ShowLeftMask();
    } else {
      HideLeftMask();
    }

    if (GestureScroller.Value < 0.99f && isOpen) {
      ShowRightMask();
    } else {
      HideRightMask();
    }
    MoveTrail();
  }

  /// <summary>
  /// Killing by the same id before the new tween stops a quick show/hide flip from leaving two
  /// tweens fighting over the alpha.
  /// </summary>
  void ShowLeftMask() {
    if (isLeftMask) return;
    isLeftMask = true;
    DOTween.Kill(GestureMaskLeft.GetInstanceID(), false);
    DOTween.ToAlpha(()=>GestureMaskLeft.color,x=>GestureMaskLeft.color=x,1f,0.25f).SetEase(Ease.OutCubic).SetId(GestureMaskLeft.GetInstanceID());
  }
  void HideLeftMask() {
    if (!isLeftMask) return;
    isLeftMask = false;
    DOTween.Kill(GestureMaskLeft.GetInstanceID(), false);
    DOTween.ToAlpha(()=>GestureMaskLeft.color,x=>GestureMaskLeft.color=x,0f,0.25f).SetEase(Ease.OutCubic).SetId(GestureMaskLeft.GetInstanceID());
  }

  void ShowRightMask() {
    if (isRightMask) return;
    isRightMask = true;
    DOTween.Kill(GestureMaskRight.GetInstanceID(), false);
    DOTween.ToAlpha(()=>GestureMaskRight.color,x=>GestureMaskRight.color=x,1f,0.25f).SetEase(Ease.OutCubic).SetId(GestureMaskRight.GetInstanceID());
  }
  void HideRightMask() {
    if (!isRightMask) return;
    isRightMask = false;
    DOTween.Kill(GestureMaskRight.GetInstanceID(), false);
    DOTween.ToAlpha(()=>GestureMaskRight.color,x=>GestureMaskRight.color=x,0f,0.25f).SetEase(Ease.OutCubic).SetId(GestureMaskRight.GetInstanceID());
  }

  void UpdateIcon(string type) {
    GestureIcon.SetSprite(type);
  }

  /// <summary>
  /// Press feedback for row buttons: shrink to 0.9 at once, then spring back on release with a
  /// strong OutBack overshoot.
  /// </summary>
  void HandleGestureDown(tk2dUIItem clickedItem) {
    DOTween.Kill(clickedItem.transform, false);
    clickedItem.transform.localScale = Vector3.one * 0.9f;
  }
  void HandleGestureUp(tk2dUIItem clickedItem) {
    DOTween.Kill(clickedItem.transform, false);
    clickedItem.transform.DOScale(Vector3.one * 1f, 0.25f).SetEase(Ease.OutBack,5f);
  }
  /// <summary>
  /// Ends any stroke in progress before switching. The gesture comes from the icon sprite name, and
  /// preview is false so picking from the list does not preview code.
  /// </summary>
  void HandleGestureClick(tk2dUIItem clickedItem) {
    GestureObject.isEnabled = false;
    GestureObject.ClearGesture();
    string type = clickedItem.transform.Find("Icon").GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;
    ChangeGesture(type, false);
  }

  /// <summary>
  /// Replays the selection effect on the grid: reset to opaque and zero scale, then grow to 3x over
  /// 0.5 s while alpha fades to 0 over the second half (0.25 s delay, 0.25 s fade). The alpha tween
  /// gets a string id so it can be killed apart from the scale tween, which is keyed on the
  /// transform.
  /// </summary>
  void GestureIconAnimation(string type) {
    tk2dSprite sprite = Grid.transform.Find("Gesture").GetComponent<tk2dSprite>();
    sprite.SetSprite(type);
    float time = 0.5f;

    DOTween.Kill(sprite.gameObject.GetInstanceID() + "alpha", false);
    DOTween.Kill(sprite.transform, false);
    sprite.color = new Color(1f,1f,1f,1f);
    sprite.transform.localScale = Vector3.zero;

    DOTween.ToAlpha(()=>sprite.color,x=>sprite.color=x,0f,time*0.5f).SetDelay(time*0.5f).SetEase(Ease.OutCubic).SetId(sprite.gameObject.GetInstanceID() + "alpha");
    sprite.transform.DOScale(Vector3.one * 3f, time).SetEase(Ease.InOutCubic);
  }

  /// <summary>
  /// Order matters: a locked gesture returns silently before anything happens. Preview, sound, grid
  /// animation and the tutorial check run even when re-choosing the current gesture, and only past
  /// the equality check do the icon, highlight and Nodes selection change.
  /// </summary>
  void ChangeGesture(string gestureName, bool preview=true) {
    if (UnlockTable.ContainsKey(gestureName)) {
      bool isLocked = !SaveManager.CheckBadgeEarned("coding", UnlockTable[gestureName]);
      if (isLocked) return;
    }

    if (preview)
      CodeManager.PreviewCode(gestureName);

    CuriousSound.instance.PlaySound("ui-click-2");
    GestureIconAnimation(gestureName);

    if (gestureName == "gesture-v" && TutorialManager.instance.GetCurrentTutorial() == "tut-codingthird-1")
      TutorialManager.instance.HideTutorial();

    if (gestureName == Nodes.GetSelectedGesture()) {
      return;
    }
    UpdateIcon(gestureName);
    SelectButton(gestureName);
    Nodes.SelectGesture(gestureName);

    // Selecting swipe-up advances the tutorial to point the hand at the close button.
    if (gestureName == "gesture-swipe-up") {
      TutorialData data = new TutorialData("tut-codingsecond-3");
      data.showBox = false;
      data.showTargets = new GameObject[]{CloseButton.gameObject};
      data.clickTarget = new tk2dUIItem[]{CloseButton};
      data.showHand = true;
      data.handStart = CloseButton.transform;
      data.handOffsetFlip = -1f;
      TutorialManager.instance.ShowTutorial(data);
    }
  }

  #region Close/Open + Gesture Recognition
  void HandleDown(tk2dUIItem clickedItem) {
    DOTween.Kill(clickedItem.transform, false);
    clickedItem.transform.localScale = Vector3.one * 0.9f;
  }

  /// <summary>
  /// Release on the collapsed gesture box both springs it back and opens or closes the panel.
  /// </summary>
  void HandleUp(tk2dUIItem clickedItem) {
    DOTween.Kill(clickedItem.transform, false);
    clickedItem.transform.DOScale(Vector3.one * 1f, 0.25f).SetEase(Ease.OutBack,5f);
    ToggleOpen();
  }

  void HandleCloseDown(tk2dUIItem clickedItem) {
    DOTween.Kill(clickedItem.transform, false);
    clickedItem.transform.localScale = Vector3.one * 0.9f;
  }

  void HandleCloseUp(tk2dUIItem clickedItem) {
    DOTween.Kill(clickedItem.transform, false);
    clickedItem.transform.DOScale(Vector3.one * 1f, 0.25f).SetEase(Ease.OutBack,5f);
    Close();
  }

  /// <summary>
  /// Moves the trail to the touch in world space but keeps the trail's own z so it stays at its
  /// depth.
  /// </summary>
  void MoveTrail() {
    if (isGestureDown) {
      Vector3 pos = Camera.main.ScreenToWorldPoint(GridItem.Touch.position);
      pos.z = trailObject.transform.position.z;
      trailObject.transform.position = pos;
    }
  }

  /// <summary>
  /// Starts a stroke: enables recognition, gives the trail a 0.75 s lifetime so it draws, and
  /// records the start point for the swipe check on release.
  /// </summary>
  void HandleGridDown(tk2dUIItem clickedItem) {
    GestureObject.isEnabled = true;
    trailObject.GetComponent<TrailRenderer>().time = 0.75f;
    trailObject.GetComponent<RadiateRings>().StartRings();
    gestureStartPos = Camera.main.ScreenToWorldPoint(GridItem.Touch.position);
    isGestureDown = true;
    isGestureRecognized = false;
  }

  // touchup from grid
  void HandleGridUp(tk2dUIItem clickedItem) {
    GestureObject.isEnabled = false;
    GestureObject.ClearGesture();
    // A zero trail time makes the drawn trail disappear.
    trailObject.GetComponent<TrailRenderer>().time = 0f;
    trailObject.GetComponent<RadiateRings>().StopRings();
    // Only runs when no shape scored high enough during the stroke.
    if (!isGestureRecognized) {
      Vector2 pos = Camera.main.ScreenToWorldPoint(GridItem.Touch.position);
      float distance = Vector2.Distance(pos, gestureStartPos);
      float diffY = Mathf.Abs(pos.y - gestureStartPos.y);
      
      // swipe offmap doesn't match anything
      if (distance >= 30f) {
        if (diffY > 100f)
          ChangeGesture("gesture-swipe-up");
        else
          ChangeGesture("gesture-swipe-right");
      } else if (SaveManager.CheckSectionComplete("codingsecond")) {
        Close();
      }
    }
    isGestureDown = false;
  }

  /// <summary>
  /// Lower scores are ignored, leaving the stroke to the swipe fallback in HandleGridUp.
  /// </summary>
  void HandleGestureRecognition(GestureRecognizer.Result result) {
    if (result.Score >= 0.85f) {
      isGestureRecognized = true;
      ChangeGesture(result.Name);
    }
  }
  #endregion

  #region Showing/Hiding
  void ToggleOpen() {
    if (!isOpen) Open();
    else Close();
  }
  
  /// <summary>
  /// Swaps colliders so the box stops taking taps while the grid and close button start. The box
  /// widens to 1847 and ShowScroller is its OnComplete, so buttons appear only after widening; a
  /// Close before then kills that tween uncompleted, and ShowScroller never runs.
  /// </summary>
  void Open() {
    Nodes.StopAllColumns();
    CuriousSound.instance.PlaySound("tab-2");
    isOpen = true;
    GestureBox.GetComponent<Collider2D>().enabled = false;
    CloseButton.GetComponent<Collider2D>().enabled = true;
    GridItem.GetComponent<Collider2D>().enabled = true;

    DOTween.Kill(GestureBox.GetInstanceID(), false);
    DOTween.To(()=>GestureBox.dimensions,x=>GestureBox.dimensions=x,new Vector2(1847f,GestureBox.dimensions.y),animTime).SetEase(Ease.OutCubic).SetId(GestureBox.GetInstanceID()).OnComplete(ShowScroller);

    DOTween.Kill(GestureGradientSmall.GetInstanceID(), false);
    DOTween.ToAlpha(()=>GestureGradientSmall.color,x=>GestureGradientSmall.color=x,0f,animTime*0.5f).SetEase(Ease.OutCubic).SetId(GestureGradientSmall.GetInstanceID());
    DOTween.To(()=>GestureGradientSmall.dimensions,x=>GestureGradientSmall.dimensions=x,new Vector2(1837f,GestureGradientSmall.dimensions.y),animTime).SetEase(Ease.OutCubic).SetId(GestureGradientSmall.GetInstanceID());

    DOTween.Kill(GestureGradientBig.GetInstanceID(), false);
    DOTween.ToAlpha(()=>GestureGradientBig.color,x=>GestureGradientBig.color=x,1f,animTime*0.75f).SetDelay(animTime*0.25f).SetEase(Ease.OutCubic).SetId(GestureGradientBig.GetInstanceID());
    DOTween.To(()=>GestureGradientBig.dimensions,x=>GestureGradientBig.dimensions=x,new Vector2(1837f,GestureGradientBig.dimensions.y),animTime).SetEase(Ease.OutCubic).SetId(GestureGradientBig.GetInstanceID());

    DOTween.Kill(GestureIcon.GetInstanceID(), false);
    DOTween.ToAlpha(()=>GestureIcon.color,x=>GestureIcon.color=x,0f,animTime*0.5f).SetEase(Ease.OutCubic).SetId(GestureIcon.GetInstanceID());

    // The fade is pushed to z 1 and activated for its fade-in; Close deactivates it only after its
    // fade-out finishes.
    DOTween.Kill(Fade.gameObject.GetInstanceID(), false);
    Fade.transform.SetLocalPosZ(1f);
    DOTween.ToAlpha(()=>Fade.color,x=>Fade.color=x,0.8f,animTime).SetEase(Ease.OutCubic).SetId(Fade.gameObject.GetInstanceID());
    Fade.gameObject.SetActive(true);

    DOTween.Kill(Grid.gameObject.GetInstanceID(), false);
    DOTween.ToAlpha(()=>Grid.color,x=>Grid.color=x,1f,animTime).SetEase(Ease.OutCubic).SetId(Grid.gameObject.GetInstanceID());

    tk2dSprite closeSprite = CloseButton.GetComponent<tk2dSprite>();
    DOTween.Kill(closeSprite.gameObject.GetInstanceID(), false);
    DOTween.ToAlpha(()=>closeSprite.color,x=>closeSprite.color=x,1f,animTime).SetEase(Ease.OutCubic).SetId(closeSprite.gameObject.GetInstanceID());
    DOTween.Kill(closeSprite.transform, false);
    closeSprite.transform.DOScale(Vector3.one, animTime).SetEase(Ease.OutBack);

    // Once both sections are done and gesture-v has code, a tutorial hand traces a V through the
    // three waypoints on the grid.
    if (SaveManager.CheckSectionComplete("coding") && SaveManager.CheckSectionComplete("codingsecond") && CodeManager.HasCode("gesture-v")) {
      TutorialData data = new TutorialData("tut-codingthird-1");
      data.showBox = false;
      data.showTargets = new GameObject[]{this.gameObject, GridItem.gameObject};
      data.clickTarget = new tk2dUIItem[]{GridItem};
      data.showHand = true;
      data.handPattern = true;
      data.handPatternWaypoints = new Vector2[]{new Vector2(-300f,300f), new Vector2(0f,-300f), new Vector2(300f,300f)};
      TutorialManager.instance.ShowTutorial(data);
    }
  }

  /// <summary>
  /// Reverses Open: stops queued sequences, ends any stroke, destroys the buttons at once, restores
  /// colliders and shrinks the box to 245 and the gradients to 238.
  /// </summary>
  void Close() {
    MakerAPI.instance.sequenceQueue.StopAndClear();
    CuriousSound.instance.PlaySound("tab-4");
    isOpen = false;
    GestureObject.isEnabled = false;
    GestureObject.ClearGesture();

    HideScroller();

    GestureBox.GetComponent<Collider2D>().enabled = true;
    CloseButton.GetComponent<Collider2D>().enabled = false;
    GridItem.GetComponent<Collider2D>().enabled = false;

    DOTween.Kill(GestureBox.GetInstanceID(), false);
    DOTween.To(()=>GestureBox.dimensions,x=>GestureBox.dimensions=x,new Vector2(245f,GestureBox.dimensions.y),animTime).SetEase(Ease.OutCubic).SetId(GestureBox.GetInstanceID());

    DOTween.Kill(GestureGradientSmall.GetInstanceID(), false);
    DOTween.ToAlpha(()=>GestureGradientSmall.color,x=>GestureGradientSmall.color=x,1f,animTime*0.75f).SetDelay(animTime*0.25f).SetEase(Ease.OutCubic).SetId(GestureGradientSmall.GetInstanceID());
    DOTween.To(()=>GestureGradientSmall.dimensions,x=>GestureGradientSmall.dimensions=x,new Vector2(238f,GestureGradientSmall.dimensions.y),animTime).SetEase(Ease.OutCubic).SetId(GestureGradientSmall.GetInstanceID());

    DOTween.Kill(GestureGradientBig.GetInstanceID(), false);
    DOTween.ToAlpha(()=>GestureGradientBig.color,x=>GestureGradientBig.color=x,0f,animTime*0.5f).SetEase(Ease.OutCubic).SetId(GestureGradientBig.GetInstanceID());
    DOTween.To(()=>GestureGradientBig.dimensions,x=>GestureGradientBig.dimensions=x,new Vector2(238f,GestureGradientBig.dimensions.y),animTime).SetEase(Ease.OutCubic).SetId(GestureGradientBig.GetInstanceID());

    DOTween.Kill(GestureIcon.GetInstanceID(), false);
    DOTween.ToAlpha(()=>GestureIcon.color,x=>GestureIcon.color=x,1f,animTime).SetEase(Ease.OutCubic).SetId(GestureIcon.GetInstanceID());

    DOTween.Kill(Fade.gameObject.GetInstanceID(), false);
    // DisableFade is the OnComplete here; if Open runs first it kills this tween uncompleted, so
    // the fade is not switched off mid-open.
    DOTween.ToAlpha(()=>Fade.color,x=>Fade.color=x,0f,animTime).SetEase(Ease.OutCubic).OnComplete(DisableFade).SetId(Fade.gameObject.GetInstanceID());

    DOTween.Kill(Grid.gameObject.GetInstanceID(), false);
    DOTween.ToAlpha(()=>Grid.color,x=>Grid.color=x,0f,animTime*0.5f).SetEase(Ease.OutCubic).SetId(Grid.gameObject.GetInstanceID());

    tk2dSprite closeSprite = CloseButton.GetComponent<tk2dSprite>();
    DOTween.Kill(closeSprite.gameObject.GetInstanceID(), false);
    DOTween.ToAlpha(()=>closeSprite.color,x=>closeSprite.color=x,0f,animTime*0.5f).SetEase(Ease.OutCubic).SetId(closeSprite.gameObject.GetInstanceID());
    DOTween.Kill(closeSprite.transform, false);
    closeSprite.transform.DOScale(Vector3.zero, animTime).SetEase(Ease.InBack);

    if (TutorialManager.instance.GetCurrentTutorial() == "tut-codingsecond-3")
      TutorialManager.instance.HideTutorial();
  }

  void DisableFade() {
    Fade.gameObject.SetActive(false);
  }
  #endregion

  #region Scroller
  /// <summary>
  /// Uses the string form so the coroutine can be stopped by name; stopping first keeps a single
  /// build running.
  /// </summary>
  void ShowScroller() {
    GestureScroller.GetComponent<Collider2D>().enabled = true;
    StopCoroutine("UpdateButtons");
    StartCoroutine("UpdateButtons");
  }

  void HideScroller() {
    GestureScroller.GetComponent<Collider2D>().enabled = false;
    StopCoroutine("UpdateButtons");
    CleanOldButtons();
  }

  /// <summary>
  /// Builds one button per frame. Button i sits at 165 + 230*i, so i = 2 is at 625. ContentLength
  /// is 82.5 + 230*n; with 7 gestures that is 1692.5, inside the 1840 visible width.
  /// </summary>
  IEnumerator UpdateButtons() {
    CleanOldButtons();
    float startX = 165f;
    float spacingX = 230f;
    int i = 0;
    GestureScroller.Value = 0f;
    GestureScroller.ContentLength = startX * 0.5f + spacingX*ToyManager.instance.gestures.Length;
    GestureScroller.VisibleAreaLength = 1840f;
    foreach (string gesture in ToyManager.instance.gestures) {
      GameObject obj = Instantiate(GestureButtonPrefab) as GameObject;
      obj.name = "GestureButton";
      obj.transform.SetParent(GestureScroller.contentContainer.transform);
      obj.transform.localPosition = new Vector3(startX + spacingX*i, 0f, -0.1f);
      obj.transform.localScale = Vector3.zero;
      obj.SetLayerRecursive(GestureScroller.contentContainer.layer);
      obj.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutCubic);

      tk2dSprite iconSprite = obj.transform.Find("Icon").GetComponent<tk2dSprite>();
      iconSprite.SetSprite(gesture);

      tk2dUIItem item = obj.GetComponent<tk2dUIItem>();
      item.OnDownUIItem += HandleGestureDown;
      item.OnUpUIItem += HandleGestureUp;
      item.OnClickUIItem += HandleGestureClick;
      item.ManuallySetParent(GestureScroller.backgroundUIItem);

      // A locked button shows an opaque lock and has its item and collider off; UpdateLocks undoes
      // this when the badge arrives.
      bool isLocked = false;
      tk2dSprite lockSprite = obj.transform.Find("Lock").GetComponent<tk2dSprite>();
      if (UnlockTable.ContainsKey(gesture)) {
        isLocked = !SaveManager.CheckBadgeEarned("coding", UnlockTable[gesture]);
      }
      if (isLocked) {
        lockSprite.color = lockSprite.color.SetAlpha(1f);
        item.enabled = false;
        item.GetComponent<Collider2D>().enabled = false;
      } else {
        lockSprite.color = lockSprite.color.SetAlpha(0f);
        item.enabled = true;
        item.GetComponent<Collider2D>().enabled = true;
      }

      // Reaching the swipe-up button points the tutorial hand at it.
      if (gesture == "gesture-swipe-up") {
        TutorialData data = new TutorialData("tut-codingsecond-2");
        data.showBox = false;
        data.showTargets = new GameObject[]{this.gameObject};
        data.clickTarget = new tk2dUIItem[]{item};
        data.showHand = true;
        data.handStart = obj.transform;
        TutorialManager.instance.ShowTutorial(data);
      }
      i += 1;
      // One button per frame makes them pop in one after another.
      yield return null;
    }
    CuriousSound.instance.PlaySound("populate");
    // Highlights the current gesture only after every button exists.
    SelectButton(Nodes.GetSelectedGesture());
  }

  /// <summary>
  /// Includes inactive children; handlers are removed before each button is destroyed.
  /// </summary>
  void CleanOldButtons() {
    foreach (tk2dUIItem oldItem in GestureScroller.contentContainer.transform.GetComponentsInChildren<tk2dUIItem>(true)) {
      oldItem.OnDownUIItem -= HandleGestureDown;
      oldItem.OnUpUIItem -= HandleGestureUp;
      oldItem.OnClickUIItem -= HandleGestureClick;
      Destroy(oldItem.gameObject);
    }
  }

  /// <summary>
  /// Sets the selected sprite on the matching button and plain sprites on the rest, then scrolls to
  /// (x + 150) / ContentLength; e.g. x 625 gives 775 / 1692.5 ≈ 0.46. The first button scrolls to
  /// 0. The shared id makes a newer scroll replace a pending one. With the panel closed there are
  /// no buttons and nothing happens.
  /// </summary>
  void SelectButton(string type) {
    int i = 0;
    foreach (tk2dUIItem item in GestureScroller.contentContainer.transform.GetComponentsInChildren<tk2dUIItem>(true)) {
      tk2dSprite icon = item.transform.Find("Icon").GetComponent<tk2dSprite>();
      tk2dSprite sprite = item.GetComponent<tk2dSprite>();
      if (icon.GetCurrentSpriteDef().name == type) {
        sprite.SetSprite("gesture-button-selected");
        float tempValue = (item.transform.localPosition.x+150f)/GestureScroller.ContentLength;
        if (i == 0) tempValue = 0f;

        DOTween.Kill("GestureScrollToButton", false);
        DOTween.To(()=>GestureScroller.Value,x=>GestureScroller.Value=x,tempValue,0.25f).SetEase(Ease.OutCubic).SetId("GestureScrollToButton");
      } else {
        sprite.SetSprite("gesture-button");
      }
      i += 1;
    }
  }
  #endregion

  /// <summary>
  /// Thin wrapper that destroys the given object.
  /// </summary>
  void DestroyObject(GameObject obj) {
    Destroy(obj);
  }
}
