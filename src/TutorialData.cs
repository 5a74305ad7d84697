using UnityEngine;
using DG.Tweening;

/// <summary>This is a struct that's created and passed into TutorialScreen after being created in the ToyManager.</summary>
public struct TutorialData
{
    /// <summary>String ID. Used to auto-check boxes that are created by TutorialResponder components.</summary>
    public string id;

    /// <summary>Whether or not to show the dialog box.</summary>
    public bool showBox;

    /// <summary>Whether or not to show the fade overlay.</summary>
    public bool showFade;

    /// <summary>Size of the dialog box.</summary>
    public float boxSize;

    /// <summary>Position of the dialog box. Default is automatically calculated based on which way the player is facing.</summary>
    public Vector2 pos;

    /// <summary>Whether or not to show the arrow object.</summary>
    public bool showArrow;

    /// <summary>Position of the arrow after it's set to face the player (random left or right default).</summary>
    public Vector2 arrowPos;

    /// <summary>Arrow rotation. Auto calculated depending on facing direction, but can be overridden.</summary>
    public float arrowRot;

    /// <summary>Transform reference to follow the arrow to.</summary>
    public Transform arrowTarget;

    /// <summary>Array to show. Disables all others when this happens.</summary>
    public GameObject[] showTargets;

    /// <summary>Array of tk2dUIItem to click to dismiss the box.</summary>
    public tk2dUIItem[] clickTarget;

    /// <summary>Choose whether or not to put on a fullscreen clicker component that dismisses tutorial and clears all popups.</summary>
    public bool useGeneralClicker;

    /// <summary>Choose whether or not to look for a CloseButton object and have it be active when the tutorial is available as an exit button.</summary>
    public bool useCloseButton;

    /// <summary>How far to offset the hand attached to the general clicker. Useful sometimes.</summary>
    public Vector2 handOffsetGeneralClicker;

    /// <summary>Auto-set the above variable during setup depending on which was the player is facing, or can be manually overriden by this int.</summary>
    public float handOffsetFlip;

    /// <summary>Whether or not to disable all other UI items.</summary>
    public bool disableItems;

    /// <summary>Time to wait before animating in the response.</summary>
    public float delay;

    /// <summary>If true, the response will auto-dismiss.</summary>
    public bool autoDismiss;

    /// <summary>If autodismiss is on, this is the time to wait before doing it.</summary>
    public float dismissTime;

    /// <summary>Array of objects to enable. They should automatically check to see if they're supposed to be enabled when they're enabled.</summary>
    public GameObject[] helpers;

    /// <summary>Whether or not to show a hand, which needs its settings down.</summary>
    public bool showHand;

    /// <summary>Transform that the hand should appear at.</summary>
    public Transform handStart;

    /// <summary>Transform for the hand to drag towards.</summary>
    public Transform handEnd;

    /// <summary>Array of points for the hand to follow like a figure-8 pattern.</summary>
    public Vector2[] handPatternWaypoints;

    /// <summary>Makes the hand continous drag instead of repeated stationary moves.</summary>
    public bool handDrag;

    /// <summary>Makes the hand move in a constant pattern as defined by handPatternWaypoints.</summary>
    public bool handPattern;

    /// <summary>
    /// Struct fields cannot have initializers, so this constructor is the only place defaults are
    /// set; a default(TutorialData) leaves every bool false, every array null and boxSize, delay
    /// and dismissTime at zero.
    /// </summary>
    public TutorialData(string _id)
    {
        id = _id;
        showBox = true;
        showFade = true;
        boxSize = 1000;
        pos = new Vector2(0, 0);

        // The arrow is on by default with a fixed offset above the box; callers that point
        // elsewhere must override arrowPos or arrowRot.
        showArrow = true;
        arrowPos = new Vector2(0, 175);
        arrowRot = 0;
        arrowTarget = null;

        showTargets = null;
        clickTarget = null;
        useGeneralClicker = false;
        useCloseButton = false;
        // Negative x puts the general clicker's hand to the left; handOffsetFlip of 1 keeps that
        // side, and a value of -1 would mirror it.
        handOffsetGeneralClicker = new Vector2(-75, 0);
        handOffsetFlip = 1;
        disableItems = true;

        // Short delay so the box animates in after the frame that triggered it rather than on the
        // same one.
        delay = 0.25f;

        autoDismiss = false;
        dismissTime = 1f;

        helpers = null;

        // The hand is off by default, so handStart, handEnd and the waypoints stay null unless a
        // caller turns showHand on and supplies them.
        showHand = false;
        handStart = null;
        handEnd = null;
        handPatternWaypoints = null;
        handDrag = false;
        handPattern = false;
    }
}
