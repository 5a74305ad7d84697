using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using DG.Tweening;

/*~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~*/
/*  This is the main UI for Coding   */
/*~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~*/
public class CodingTray : MonoBehaviour
{
    /*~~~~~~~~~~~~~~~~~~~~*/
    /*  Assignable Vars   */
    /*~~~~~~~~~~~~~~~~~~~~*/

    // The instance
    public static CodingTray instance;

    // The locks
    public List<BadgeLock> LockedItems;

    // Other vars
    public GameObject HexPrefab;
    public GameObject EmptyHexPrefab;
    public GameObject LightSwitchPrefab;
    public GameObject ParticlePrefab;

    // For the node grid
    public CodingNodes Nodes;

    // Other things
    public Transform CodeCanvas, Trash;
    public Transform DogTabs, CodeTabs;
    public Transform TrayButtonContainer;
    public Transform SelectorCode, SelectorDog;
    public CodingTrayAutoSize SelectorCodeExtension, SelectorDogExtension;
    public CodingTrayAutoSize NodeCodeExtension, NodeDogExtension;

    // The background
    public tk2dUIItem Background;

    // The tabs
    public tk2dUIItem[] TabsCode, TabsDog;

    // The scroller
    public tk2dUIScrollableArea TrayScroller;

    // The anchor
    public Transform Anchor;

    // The "Help" stuff
    public tk2dSlicedSprite FadeRemind;
    public Transform Remind;

    // The left and right fades
    public tk2dSlicedSprite FadeLeft, FadeRight;


	/*~~~~~~~~~~~~~~~~~~~~~~~~~~~*/
	/*  Non-editor assignments   */
	/*~~~~~~~~~~~~~~~~~~~~~~~~~~~*/

    // Selected tab stuff
    string selectedTabCode = "Tab-Motion";
    string selectedTabDog = "Tab-Default";
    string lastTabCode = "Tab-Motion";
    string lastTabDog = "Tab-Default";
    [HideInInspector]
    public float hexTrayScale = 1f;
    [HideInInspector]
    public float hexGridScale = 0.85f;

    // Help
    float remindTime = 6f;

    // Light pattern stuff
    [HideInInspector]
    public string[] lightPatterns = new string[] { "On", "Blink", "Pulse" };

    // The particles
    int currentDragParticle = 0;
    GameObject[] dragParticlePool;

    // Light pattern stuff
    int currLightPattern = 0;

    // Help
    bool hasSeenRemind = false;
    bool isRemindShowing = false;
    float remindTimer = 0f;

    // Show/Hide dog tabs
    bool dogTabShowing = false;

    // Whether trash displays
    bool isTrash = false;

    // Fades
    bool fadeLeft = true;
    bool fadeRight = true;

    // For the light switch
    GameObject lightSwitch;

    // For grabbing a tray item
    Transform grabbedItem = null;
    Vector2 startGrabPosition = Vector2.zero;
    Vector2 grabOffset = Vector2.zero;
    float grabThreshold = 20f;
    float dragSpeed = 20f;
    bool startGrab = false;

    // The empty graphic for the tray
    GameObject emptyTraySlot = null;

    // Whether or not you can preview a block
    bool canPreview = false;

    // Whether or not you hit the grid node
    Transform snapNode = null;
    CodingNode snapBetweenNode = null;
    bool isGridGrab;

    // Whether or not you've moved within a certain distance of a potential snap location
    Transform oldClosestNode = null;
    bool canDetach = false;

    // Canvas Movement
    float lastCanvasDelta = 0f;
    Vector2 startCanvasPosition = Vector2.zero;
    Vector2 startMousePosition = Vector2.zero;
    bool canvasGrab = false;

    // Boundaries
    float BoundaryLeft;
    float BoundaryRight;

    // Our newly parsed thingies
    Dictionary<string, int> AssembledNumbers = new Dictionary<string, int>();


    /*~~~~~~~~~~*/
    /*  Awake   */
    /*~~~~~~~~~~*/
    void Awake()
    {
        // The static instance is set in Awake so other components can reach the tray from their
        // own Start; the locks are refreshed here before any tab or button is shown.
        instance = this;

        UpdateLocks();
    }

    /*~~~~~~~~~~~~~~~~~~~~*/
    /*  Updating entries  */
    /*~~~~~~~~~~~~~~~~~~~~*/

    // Updating all entries
    public void UpdateLocks(string id = "") 
    {
        // Loop through our list
        foreach(BadgeLock item in LockedItems)
        {
            // Check if the item has been earned
            bool isLocked = !SaveManager.CheckBadgeEarned(item.lockCategory, item.lockID);

            // Update based on what the entry is
            if (isLocked)
            {
                // Set the sprite to full alpha
                item.lockSprite.color = CuriousUtilities.SetAlpha(item.lockSprite.color, 1f);

                // Loop through our related items, and disable the collider
                foreach (tk2dUIItem buttonItem in item.lockItems)
                {
                    buttonItem.enabled = false;
                }
            }
            else
            {
                // Also, there is additional handling for this if we unlock something, so make sure it's currently visible
                bool isVisible = true;

                // These three badge ids unlock items on the dog tabs. While those tabs are hidden,
                // the lock is cleared silently, because a fanfare there would play over tabs the
                // child cannot see.
                switch(id)
                {
                    case "coding-101":
                    case "novice-coder":
                    case "pro-coder":

                        if (!dogTabShowing)
                        {
                            isVisible = false;
                        }

                    break;
                }

                // Check if we're unlocking something
                if (!string.IsNullOrEmpty(id))
                {
                    // If this lock doesn't have it's collider enabled, and the categoryID associated with it matches our id parameter
                    if (!item.lockItems[0].enabled && item.lockID == id)
                    {
                        // Check if we're visible; as ya know, that changes a bit in the fallback
                        if(isVisible)
                        {
                            // Update the sprite
                            DOTween.ToAlpha(() => item.lockSprite.color, x => item.lockSprite.color = x, 0f, 0.5f).SetEase(Ease.OutSine);

                            // Indicate the lock is gone
                            BadgeManager.instance.PlayFanfare(item.lockFanfare.position);
                        }
                        else
                        {
                            // Set the alpha to off
                            item.lockSprite.color = CuriousUtilities.SetAlpha(item.lockSprite.color, 0f);
                        }

                        // Loop through our related items, and enable the collider
                        foreach (tk2dUIItem buttonItem in item.lockItems)
                        {
                            buttonItem.enabled = true;
                        }
                    }
                }
                else
                {
                    // Default, no fanfare, just off
                    item.lockSprite.color = CuriousUtilities.SetAlpha(item.lockSprite.color, 0f);

                    // Loop through our related items, and enable the collider
                    foreach (tk2dUIItem buttonItem in item.lockItems)
                    {
                        buttonItem.enabled = true;
                    }
                }
            }
        }
    }

    // Updates the UI, and provides a fallback if the ordering of stuff doesn't quite happen as expected
    public void UpdateLocksFallback(string id)
    {
        // Check which one it is
        switch(id)
        {
            case "expert-coder":

                // The fanfare is placed on the light tab icon, so CodeTabs must contain a
                // "Tab-Light" child with an "Icon".
                BadgeManager.instance.PlayFanfare(CodeTabs.Find("Tab-Light/Icon").position);

            break;

            case "coding-challenge-1":
            case "coding-challenge-2":
            case "coding-challenge-3":
            case "coding-challenge-4":
            case "coding-challenge-5":
            case "coding-challenge-6":
            case "coding-challenge-7":

                // Since this specific one uses a different timing schedule/parameters, fire it off manually
                if(CodingGestures.instance != null)
                {
                    BadgeManager.instance.PlayFanfare(CodingGestures.instance.transform.Find("Box/Icon").position);
                }

            break;
        }
    }

    /*~~~~~~~~~~~~*/
    /*  On Enable   */
    /*~~~~~~~~~~~~*/
    void OnEnable()
    {
        // MakerAPI.instance must already exist when the tray is enabled, since this is
        // dereferenced with no null check.
        MakerAPI.instance.toyInput.OnInputReleased += HandleInputReleased;

        Background.OnDownUIItem += HandleBackgroundDown;
        Background.OnReleaseUIItem += HandleBackgroundRelease;

        foreach(tk2dUIItem tab in TabsCode)
        {
            tab.OnClickUIItem += HandleTabCodeClick;
        }

        foreach(tk2dUIItem tab in TabsDog)
        {
            tab.OnClickUIItem += HandleTabDogClick;
        }
    }


    /*~~~~~~~~~~~~*/
    /*  On Disable   */
    /*~~~~~~~~~~~~*/
    void OnDisable()
    {
        MakerAPI.instance.toyInput.OnInputReleased -= HandleInputReleased;

        Background.OnDownUIItem -= HandleBackgroundDown;
        Background.OnReleaseUIItem -= HandleBackgroundRelease;

        foreach (tk2dUIItem tab in TabsCode)
        {
            tab.OnClickUIItem -= HandleTabCodeClick;
        }

        foreach (tk2dUIItem tab in TabsDog)
        {
            tab.OnClickUIItem -= HandleTabDogClick;
        }
    }


    /*~~~~~~~~~~~~~~~~~~~~~~~~*/
    /* Assemble parsed numbers */
    /*~~~~~~~~~~~~~~~~~~~~~~~~*/
    void AssembleParsedNumbers()
    {
        // Only these four sound folders are counted, so blocks from any other tray get 0 from
        // GetSpriteNumber and show no pips.
        string[] folders = new string[] { "Icons/Coding/Sound/Small/manifest", "Icons/Coding/Sound/Medium/manifest", "Icons/Coding/Sound/Big/manifest", "Icons/Coding/Sound/Robot/manifest" };

        foreach(string path in folders)
        {
            // Load the sucker
            TextAsset file = Resources.Load(path) as TextAsset;

            // Make sure it exists
            if (file != null)
            {
                // Grab the lines
                string[] lines = file.text.Trim().Split("\n"[0]);
                // The count starts at 1, so the first line of a run gets 1, not 0.
                int count = 1;

                // Our check
                string check = string.Empty;

                foreach(string line in lines)
                {
                    // Split at the dash
                    string[] pieces = line.Split("_"[0]);

                    // Update the count every time we change eps :: pieces[2] is the eps
                    if(pieces[2] != check)
                    {
                        check = pieces[2];
                        count = 1;
                    }

                    // Add the line, and incrememnt
                    AssembledNumbers.Add(line, count);
                    count++;
                }
            }
        }
    }

    /*~~~~~~~~~~*/
    /*  Start   */
    /*~~~~~~~~~~*/
    void Start()
    {
        // Create our pools
        CreateDragParticlePool();

        // Build our tray
        AssembleParsedNumbers();

        // Hide the dog tab to start
        HideDogTab();

        // Move the selectors
        MoveSelectors();

        // Update our boundaries for the canvas
        UpdateBoundaries();

        // Update the colors of the tabs
        UpdateTabs();

        // Update the scroll view
        StopCoroutine("UpdateButtons");
        StartCoroutine("UpdateButtons");
    }

    
    /*~~~~~~~~~~*/
    /*  Update  */
    /*~~~~~~~~~~*/
    void Update()
    {
        // The help bubble closes itself after remindTime seconds (6 by default), even if the
        // faceplate release never arrives.
        if(isRemindShowing)
        {
            remindTimer += Time.deltaTime;

            if(remindTimer >= remindTime)
            {
                HideRemind();
            }
        }

        // Left/Right Fades
        if(TrayScroller.Value > 0.01f)
        {
            if(!fadeLeft)
            {
                fadeLeft = true;

                // The tween id is the fade object's instance id, so this Kill stops only the
                // earlier fade on this sprite.
                DOTween.Kill(FadeLeft.gameObject.GetInstanceID(), false);
                DOTween.ToAlpha(() => FadeLeft.color, x => FadeLeft.color = x, 1f, 0.25f).SetEase(Ease.OutCubic).SetId(FadeLeft.gameObject.GetInstanceID());
            }
        }
        else
        {
            if (fadeLeft)
            {
                fadeLeft = false;

                DOTween.Kill(FadeLeft.gameObject.GetInstanceID(), false);
                DOTween.ToAlpha(() => FadeLeft.color, x => FadeLeft.color = x, 0f, 0.25f).SetEase(Ease.OutCubic).SetId(FadeLeft.gameObject.GetInstanceID());
            }
        }

        if(TrayScroller.Value < 0.99f)
        {
            if(!fadeRight)
            {
                fadeRight = true;

                DOTween.Kill(FadeRight.gameObject.GetInstanceID(), false);
                DOTween.ToAlpha(() => FadeRight.color, x => FadeRight.color = x, 1f, 0.25f).SetEase(Ease.OutCubic).SetId(FadeRight.gameObject.GetInstanceID());
            }
        }
        else
        {
            if (fadeRight)
            {
                fadeRight = false;

                DOTween.Kill(FadeRight.gameObject.GetInstanceID(), false);
                DOTween.ToAlpha(() => FadeRight.color, x => FadeRight.color = x, 0f, 0.25f).SetEase(Ease.OutCubic).SetId(FadeRight.gameObject.GetInstanceID());
            }
        }

        // Drag Node
        if (grabbedItem != null)
        {
            // Get the mouse position, and the distance/angle
            Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            float dist = Vector2.Distance(mousePos, startGrabPosition);
            // Vector2.Angle returns 0 to 180 degrees from straight up, so 0 to 70 below means an
            // upward drag, leaning at most 70 degrees to either side.
            float ang = Vector2.Angle(mousePos - startGrabPosition, Vector2.up);

            // Check if we've passed the threshold yet
            if (!startGrab)
            {
                // A grid grab detaches on distance alone. A tray grab also needs the upward angle,
                // so a sideways swipe is left to scroll the tray.
                if(isGridGrab)
                {
                    // Check the distance for grid grab
                    if (dist >= grabThreshold)
                    {
                        // Reset this
                        oldClosestNode = null;

                        // Detatch at the root
                        grabbedItem = Nodes.RemoveNode(grabbedItem);

                        // Also, kill the connection lines
                        Nodes.DestroyConnections();

                        // Start to grab
                        CuriousSound.instance.PlaySound("grab-2", 1f, 1f);
                        startGrab = true;
                        canPreview = false;

                        // Determine the button up
                        if(grabbedItem.GetComponent<CodingNode>())
                        {
                            ButtonUp(grabbedItem.transform.Find("Hex").gameObject);
                        }
                        else
                        {
                            ButtonUp(grabbedItem.gameObject);
                            ScaleGrabUp();
                        }
                    }
                }
                else
                {
                    // Check the distance for tray grab
                    if(dist >= grabThreshold)
                    {
                        // Check 2 - The angle is applicable the Go Forward Tap (0 - 70), check to make sure we CAN preview it though w/ a boolean
                        if(ang >= 0 && ang <= 70 && canPreview)
                        {
                            // Fire off the analytics
                            HexInfo hex = grabbedItem.GetComponent<HexInfo>();
                            AnalyticsManager.TagEvent
                            (
                                "Coding - Item Grabbed",

                                new Dictionary<string, string>()
                                {
                                    { "Type", hex.CodeType },
                                    { "Category", hex.DogType },
                                    { "Node", hex.NodeType },
                                }
                            );

                            // Kill all lines
                            Nodes.DestroyConnections();

                            // Show all available nodes
                            HexInfo hexInfo = grabbedItem.GetComponent<HexInfo>();
                            Nodes.UpdateAvailableNodes(hexInfo);

                            // Start to grab
                            CuriousSound.instance.PlaySound("grab", 1f, 1f);
                            startGrab = true;
                            canPreview = false;

                            // Fire off the release
                            ButtonUp(grabbedItem.gameObject);

                            // Create a graphic in the original location
                            CreateEmptyTraySlot(grabbedItem);

                            // Lock the scroller
                            TrayScroller.backgroundUIItem.Release();

                            // Runt he animation
                            ScaleGrabUp();
                        }
                        else
                        {
                            // Disable the preview on subsequent grabs
                            canPreview = false;

                            // Fire off the release
                            ButtonUp(grabbedItem.gameObject);
                        }
                    }
                }
            }

            // This runs on every frame of the drag. Each frame takes the next particle from the
            // pool and re-targets the block.
            if (startGrab)
            {
                // Handle particles
                DragParticles(grabbedItem);

                // The original target position
                Vector3 targetPosition = mousePos - grabOffset;
                // A z of -20 keeps the dragged block in front of the grid and tray.
                targetPosition.z = -20f;

                // Check grab types
                if (grabbedItem.GetComponent<CodingNode>())
                {
                    // Our snapping distance
                    int potential = -1;
                    float minDistance = Mathf.Infinity;

                    // Go through each of the blocks available columns
                    for (int x = 0; x <= CodeManager.maxColumns; x++)
                    {
                        // Where is the next column located?
                        Vector2 nextPos = new Vector2(Nodes.startNode.transform.position.x + (x + 1) * Nodes.tileWidth, Nodes.startNode.transform.position.y + 0 * Nodes.tileHeight);

                        // See how far away we are
                        float distToSnap = Vector2.Distance(nextPos, mousePos);

                        // This node is snap-able
                        if (distToSnap <= Nodes.tileWidth * 0.5f && distToSnap <= minDistance)
                        {
                            // See if we're closer than before
                            minDistance = distToSnap;

                            // This will be the closest node
                            CodingNode closestNode = Nodes.FindNode(x, 0);
                            if (closestNode != null && !(closestNode.transform.Find("Icon")))
                            {
                                // Cache it
                                potential = x;
                            }                            
                        }
                    }

                    // Play a sound
                    if(potential != -1 && grabbedItem.GetComponent<CodingNode>().x != potential)
                    {
                        CuriousSound.instance.PlaySound("pop", 1f, 1f);
                    }

                    // If we found one
                    if (potential != -1)
                    {
                        // Target that potential!
                        Nodes.AttachColumn(grabbedItem.GetComponent<CodingNode>(), potential);

                        if(isGridGrab)
                        {
                            HideTrash();
                        }
                    }
                    else
                    {
                        // Detach this column
                        Nodes.DetachColumn(grabbedItem.GetComponent<CodingNode>());

                        // Move it back to the mouse position if we're dropping for good
                        grabbedItem.position = Vector3.Lerp(grabbedItem.position, targetPosition, Time.deltaTime * dragSpeed);

                        if (isGridGrab)
                        {
                            ShowTrash();
                        }
                    }
                }
                else
                {
                    // Our checking positions
                    Vector2 closestNodePos = Vector2.zero;
                    CodingNode betweenNode = null;
                    float distanceUp = Mathf.Infinity;

                    // Go through each of our available nodes
                    foreach (CodingNode node in Nodes.GetComponentsInChildren<CodingNode>())
                    {
                        // Check if the node is open
                        if (node.filled)
                        {
                            // Check the position and distance of this node relative to where we're dragging
                            Vector2 distToSnapUp = new Vector2(Nodes.startNode.transform.position.x + (node.x + 1) * Nodes.tileWidth, Nodes.startNode.transform.position.y + node.y * Nodes.tileHeight);
                            float distToSnap = Vector2.Distance(distToSnapUp, mousePos);

                            // This node is closer, yay!  Check to make sure that this node isn't directly below an opening
                            if (distToSnap <= Nodes.tileWidth * 0.5f && distToSnap <= distanceUp)
                            {
                                // Get the hex
                                HexInfo grabHex = grabbedItem.GetComponent<HexInfo>();

                                // Check if we're maxed on columns
                                if (node.y == 0 && Nodes.GetTotalHexColumns() >= CodeManager.maxColumns)
                                {
                                    // Do nothing
                                    continue;
                                }

                                // Check if this column is maxed out - In this case, its the max divided by two
                                if (node.y != 0 && Nodes.GetTotalHexInColumn(node.x) >= CodeManager.maxPerColumn)
                                {
                                    // Do nothing
                                    continue;
                                }

                                // Check if the type of hex is already available - If it's the start node, don't need to worry about it
                                if (node.y != 0 && !Nodes.GetAvailableCodeTypesInColumn(node.x).Contains(grabHex.CodeType))
                                {
                                    // Do nothing
                                    continue;
                                }

                                // Make sure this can fit in the espectd distance - Add a little extra, in case the spawn for something that hasn't attached yet
                                if (node.y > 0 && Nodes.GetTotalHexAbove(node.x) >= CodeManager.maxPerColumn * 0.5f)
                                {
                                    // Do nothing
                                    continue;
                                }

                                if (node.y < 0 && Nodes.GetTotalHexBelow(node.x) >= CodeManager.maxPerColumn * 0.5f)
                                {
                                    // Do nothing
                                    continue;
                                }

                                // Update this node to attatch
                                closestNodePos = distToSnapUp;
                                distanceUp = distToSnap;
                                betweenNode = node;
                            }
                        }
                    }

                    // For the initial tutorial - Don't allow any snapping to happen, excepting to the startNode.
                    if(!SaveManager.CheckSectionComplete("coding"))
                    {
                        // If it is not the intial start node, nullify this!
                        betweenNode = null;
                    }

                    // Play a sound
                    if(betweenNode != null && snapBetweenNode != betweenNode)
                    {
                        CuriousSound.instance.PlaySound("pop", 1f, 1f);
                    }

                    // Check to see if we've snapped to any nodes
                    Transform closestNode = null;
                    float closestDist = Mathf.Infinity;
                    foreach (Transform node in Nodes.AvailableNodes)
                    {
                        // Get the distance
                        float nodeDist = Vector2.Distance(node.position, mousePos);

                        // Update the closest node
                        if (nodeDist <= Nodes.tileWidth * 0.5f && nodeDist <= closestDist)
                        {
                            closestDist = nodeDist;
                            closestNode = node;
                        }
                    }

                    // Play a sound
                    if(closestNode != null && snapNode != closestNode)
                    {
                        CuriousSound.instance.PlaySound("pop", 1f, 1f);
                    }

                    // Move them all back to their original positions
                    Nodes.MoveNodes(null);

                    // Update the positions
                    if (closestNode != null)
                    {
                        // Move us to the closest node
                        targetPosition = closestNode.position;
                        targetPosition.z = -20f;

                        // Hide trash
                        if (isGridGrab)
                        {
                            HideTrash();
                        }
                    }
                    else if(betweenNode != null)
                    {
                        // Move all the nodes up or down
                        Nodes.MoveNodes(betweenNode);

                        targetPosition = closestNodePos;
                        targetPosition.z = -20f;

                        // Hide trash
                        if (isGridGrab)
                        {
                            HideTrash();
                        }
                    }
                    else
                    {
                        // Show trash
                        if (isGridGrab)
                        {
                            ShowTrash();
                        }
                    }

                    // Update what we've snapped
                    snapNode = closestNode;
                    snapBetweenNode = betweenNode;

                    // Update the visuals
                    if (snapBetweenNode != null)
                    {
                        // While an insertion point is chosen, the open-slot markers are hidden.
                        // Otherwise they are redrawn for this block's type.
                        Nodes.HideAvailableNodes();
                    }
                    else
                    {
                        HexInfo grabHex = grabbedItem.GetComponent<HexInfo>();
                        Nodes.UpdateAvailableNodes(grabHex);
                    }

                    // Move the item to the target position
                    grabbedItem.position = Vector3.Lerp(grabbedItem.position, targetPosition, Time.deltaTime * dragSpeed);
                }
            }
        }

        // Move Canvas
        if (canvasGrab)
        {
            // Get the mouse position
            Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            // Subtract the starting mouse pos
            Vector2 distance = startMousePosition - mousePos;

            // Make sure we don't exceed boundaries
            Vector2 finalPos = new Vector2(startCanvasPosition.x - distance.x, startCanvasPosition.y);

            // Match it to a boundary if applicable
            if (finalPos.x >= BoundaryLeft)
            {
                finalPos.x = BoundaryLeft;
            }
            // The right boundary check runs last, so if BoundaryRight ended up greater than
            // BoundaryLeft, BoundaryRight would win.
            if (finalPos.x <= BoundaryRight)
            {
                finalPos.x = BoundaryRight;
            }

            // Get the distance movement per change
            lastCanvasDelta = finalPos.x - CodeCanvas.position.x;

            // Lerp towards it
            CodeCanvas.position = Vector3.Lerp(CodeCanvas.position, finalPos, Time.deltaTime * dragSpeed);
        }
        else
        {
            // Slide to a stop
            Vector2 targetPos = CodeCanvas.position + (Vector3.right * lastCanvasDelta * Time.deltaTime * 5f);

            if (targetPos.x >= BoundaryLeft)
            {
                targetPos.x = BoundaryLeft;
            }
            if (targetPos.x <= BoundaryRight)
            {
                targetPos.x = BoundaryRight;
            }

            // Update it
            CodeCanvas.position = targetPos;

            // Lerp towards zero
            lastCanvasDelta = Mathf.Lerp(lastCanvasDelta, 0f, Time.deltaTime * 3f);

            // Check for 0 - Sometimes it bounces between the two when its this small
            if (Mathf.Approximately(lastCanvasDelta, 0f))
            {
                lastCanvasDelta = 0f;
            }
        }
    }


	/*~~~~~~~~~~~~~~~~~~~*/
	/*  Checking bounds  */
	/*~~~~~~~~~~~~~~~~~~~*/
    public void CheckCanvasScroll(Vector3 pos)
    {
        // Check if we're exceeding bounds
        if (pos.x > Anchor.position.x - Nodes.tileWidth)
        {
            // Get the distance
            float dist = Anchor.position.x - pos.x - Nodes.tileWidth;

            // Kill tweens
            DOTween.Kill(CodeCanvas, false);
            CodeCanvas.DOMoveX(dist, 0.5f, false).SetEase(Ease.OutSine).SetRelative();
        }
    }


    /*~~~~~~~~~~~~~~~~~~~~~~*/
    /*  Create a pool for   */
    /*  the drag particles  */
    /*~~~~~~~~~~~~~~~~~~~~~~*/
    void CreateDragParticlePool()
    {
        // Reset the index
        currentDragParticle = 0;

        // Create the pool
        GameObject poolContainer = new GameObject("Drag Particles");
        dragParticlePool = new GameObject[50];

        // Go through it
        for (int i = 0; i < dragParticlePool.Length; i++)
        {
            // Instantiate
            GameObject particle = Instantiate(ParticlePrefab) as GameObject;

            // Set the parent, and set off
            particle.transform.SetParent(poolContainer.transform);
            particle.SetActive(false);

            // Cache it
            dragParticlePool[i] = particle;
        }
    }

    // Handle Drag Particles
    void DragParticles(Transform item)
    {
        // Cache and iterate the index
        GameObject particle = dragParticlePool[currentDragParticle];
        currentDragParticle++;

        // If the index hits the max, loop it around
        if (currentDragParticle >= dragParticlePool.Length)
        {
            currentDragParticle = 0;
        }

        // Update it
        particle.SetActive(true);
        particle.name = "Particle";

        // Make sure it's the correct layer
        CuriousUtilities.SetLayerRecursive(particle, item.gameObject.layer);

        // Kill tweens
        DOTween.Kill(particle.transform, false);
        DOTween.Kill(particle.GetInstanceID(), false);

        // Update the position
        Vector3 offset = new Vector3(Random.Range(-75, 75), Random.Range(-75, 75), 0);

        // Adjust the position
        Vector3 particlePos = item.position;
        // Moving the particle 0.1 back in z puts it just behind the dragged block.
        particlePos.z += 0.1f;

        particle.transform.position = particlePos + offset;

        // Set the scale to be random
        particle.transform.localScale = Vector3.one * Random.Range(0.3f, 1f);

        // Get the sprite, and update it to be random
        tk2dSprite sprite = particle.GetComponent<tk2dSprite>();
        sprite.SetSprite("particle" + Random.Range(1, 5));
        sprite.color = new Color(1f, 1f, 1f, 0.5f);

        // Animate it, and disable the particle once its faded
        particle.transform.DORotate(new Vector3(0f, 0f, Random.Range(-360, 360)), 1f).SetEase(Ease.OutCubic);
        DOTween.ToAlpha(() => sprite.color, x => sprite.color = x, 0f, 1f).SetEase(Ease.OutCubic).OnComplete(delegate()
        {
            // Disable the particle
            DisableDragParticle(particle);
        }).SetId(particle.GetInstanceID());
    }

    // Function in a custom delegate
    void DisableDragParticle(GameObject obj)
    {
        obj.SetActive(false);
    }


	/*~~~~~~~~~~~~~~~~~~~~~~~~~~~*/
	/*  Show/Hide Dog Tab Group  */
	/*~~~~~~~~~~~~~~~~~~~~~~~~~~~*/
    void ShowDogTab()
    {
        dogTabShowing = true;

        // Move the tabs back up
        foreach (tk2dUIItem tab in TabsDog)
        {
            // Kill tweens on it
            DOTween.Kill(tab.transform, false);

            // Adjust the Y axis
            tab.transform.DOLocalMoveY(0, 0.25f).SetEase(Ease.OutCubic);

            // Adjust it's ablity to be clicked
            tab.GetComponent<Collider2D>().enabled = true;        
        }
    }

    void HideDogTab()
    {
        dogTabShowing = false;

        // Move the tabs down
        foreach (tk2dUIItem tab in TabsDog)
        {
            // Kill tweens on it
            DOTween.Kill(tab.transform, false);

            // Adjust the Y axis
            tab.transform.DOLocalMoveY(-200, 0.5f).SetEase(Ease.OutCubic);

            // Adjust it's ablity to be clicked
            tab.GetComponent<Collider2D>().enabled = false;   
        }
    }


	/*~~~~~~~~~~~~~~~~~~~*/
	/*  Move Selectors   */
	/*~~~~~~~~~~~~~~~~~~~*/
    void MoveSelectors()
    {
        // Vars to set
        float selectorCodePos = -800f;
        float selectorDogPos = 800f;

		// Figure out the position of our selectors
        if (CodeTabs.Find(selectedTabCode))
		{
            selectorCodePos = CodeTabs.Find(selectedTabCode).localPosition.x;
		}
        if (DogTabs.Find(selectedTabDog))
		{
            selectorDogPos = DogTabs.Find(selectedTabDog).localPosition.x;
		}

        // Animate to the new position
        SelectorCode.DOLocalMoveX(selectorCodePos, 0.25f).SetEase(Ease.OutCubic).OnUpdate(UpdateCodeExtensions);
        SelectorDog.DOLocalMoveX(selectorDogPos, 0.25f).SetEase(Ease.OutCubic).OnUpdate(UpdateDogExtensions);
    }

    /*~~~~~~~~~~~~~~~~~~~~*/
    /*  Tab Code Clicked  */
    /*~~~~~~~~~~~~~~~~~~~~*/
    void HandleTabCodeClick(tk2dUIItem clickedItem)
    {
        // Check if it's already selected
        if (selectedTabCode == clickedItem.name)
        {
            return;
        }

        // Update the selected one
        selectedTabCode = clickedItem.name;

        // Handle Tutorials
        if(selectedTabCode == "Tab-Sound")
        {
            StartCoroutine(NextTut3());
        }

        // Fire off the analytics
        AnalyticsManager.TagEvent
        (
            "Coding - Tab Clicked",

            new Dictionary<string, string>()
            {
                { "Tab", selectedTabCode },
            }
        );

        // Manage audio
        CuriousSound.instance.PlaySound("tab-2", 1f, 1f);

        
        // Motion and light have no dog size, so the dog tab is forced to "Tab-Default". The size
        // last chosen is kept in lastTabDog so it can be restored.
        if (selectedTabCode == "Tab-Motion" || selectedTabCode == "Tab-Light")
        {
            // Hide dog tab
            HideDogTab();

            // Always switch back to default
            selectedTabDog = "Tab-Default";
        }
        else
        {
            // Show dog tab
            ShowDogTab();

            // Update the last dog and code
            lastTabCode = selectedTabCode;

            // Make sure we're targeting the right one
            if (selectedTabDog == "Tab-Default")
            {
                // Check if our dog tab needs to be updated
                if (lastTabDog != "Tab-Default")
                {
                    selectedTabDog = lastTabDog;
                }
                else
                {
                    selectedTabDog = "Tab-Small";
                }
            }
        }

        // Move the selectors accordingly
        MoveSelectors();

        // Update the icon colors
        UpdateTabs();

        // Update the reminder
        CheckTabReminders();

        // Update the buttons
        StopCoroutine("UpdateButtons");
        StartCoroutine("UpdateButtons");
    }


    void CheckTabReminders()
    {
        // The help bubble shows only for the robot LCD tray, when a toy is connected and its
        // faceplate is held down.
        if (selectedTabDog == "Tab-Robot" && selectedTabCode == "Tab-LCD" && ToyManager.instance.dogStatus == ToyManager.DogStatus.Connected && MakerAPI.instance.toyInput.InputIsPressed(MakerToyInputCode.Faceplate))
        {
            ShowRemind();
        }
    }

    /*~~~~~~~~~~~~*/
    /*  On Input  */
    /*~~~~~~~~~~~~*/
    void HandleInputReleased(MakerToyInputCode inputCode)
    {
        if (inputCode == MakerToyInputCode.Faceplate)
        {
            HideRemind();
        }
    }


    // Show/Hide the Help Icon
    void ShowRemind()
    {
        // It shows at most once per tray lifetime, because hasSeenRemind is never cleared.
        if (hasSeenRemind)
        {
            return;
        }

        if (isRemindShowing)
        {
            return;
        }

        // Update status
        hasSeenRemind = true;
        isRemindShowing = true;
        remindTimer = 0f;

        // Animate bubble
        DOTween.Kill(Remind, false);
        Remind.localScale = Vector3.zero;
        Remind.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic);

        // Animate fade
        string ind = FadeRemind.gameObject.GetInstanceID() + "alpha";
        DOTween.Kill(ind, false);
        FadeRemind.color = CuriousUtilities.SetAlpha(FadeRemind.color, 0f);
        DOTween.ToAlpha(() => FadeRemind.color, x => FadeRemind.color = x, 0.8f, 0.25f).SetEase(Ease.OutCubic).SetId(ind);

        // Set the objs active
        Remind.gameObject.SetActive(true);
        FadeRemind.gameObject.SetActive(true);
    }

    void HideRemind()
    {
        if (!isRemindShowing)
        {
            return;
        }

        isRemindShowing = false;

        // Animate bubble
        DOTween.Kill(Remind.transform, false);
        Remind.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCubic);

        // Animate fade
        string ind = FadeRemind.gameObject.GetInstanceID() + "alpha";
        DOTween.Kill(ind, false);
        // The objects are turned off only after the fade ends. Turning them off here would cut the
        // animation short.
        DOTween.ToAlpha(() => FadeRemind.color, x => FadeRemind.color = x, 0f, 0.5f).SetEase(Ease.OutCubic).SetId(ind).OnComplete(DisableRemind);
    }

    // Disable after animation
    void DisableRemind()
    {
        // Set the objs active
        Remind.gameObject.SetActive(false);
        FadeRemind.gameObject.SetActive(false);
    }


	/*~~~~~~~~~~~~~~~~~~*/
	/*  Tab Dog Clicked   */
	/*~~~~~~~~~~~~~~~~~~*/
    void HandleTabDogClick(tk2dUIItem clickedItem)
    {
        // Check if it's already selected
        if (selectedTabDog == clickedItem.name)
        {
            return;
        }

        // Update the selected one
        selectedTabDog = clickedItem.name;

        // Update the last dog and code
        lastTabDog = selectedTabDog;

        // Fire off the analytics
        AnalyticsManager.TagEvent
        (
            "Coding - Tab Clicked",

            new Dictionary<string, string>()
            {
                { "Tab", selectedTabDog },
            }
        );

        // Manage audio
        CuriousSound.instance.PlaySound("tab", 1f, 1f);

        // Move the selectors accordingly
        if (selectedTabCode == "Tab-Motion" || selectedTabCode == "Tab-Light")
        {
            // Hide dog tab
            if(lastTabCode == "Tab-Sound" || lastTabCode == "Tab-LCD")
            {
                selectedTabCode = lastTabCode;
            }
            else
            {
                selectedTabCode = "Tab-Sound";
            }
        }

        // Animate positions
        MoveSelectors();

        // Update the icon colors
        UpdateTabs();

        // Update the reminder
        CheckTabReminders();

        // Update the buttons
        StopCoroutine("UpdateButtons");
        StartCoroutine("UpdateButtons");
    }


	/*~~~~~~~~~~~~~~~~~~~~~~~~*/
	/*  Update Code Extensions */
	/*~~~~~~~~~~~~~~~~~~~~~~~~*/
    void UpdateCodeExtensions()
    {
        SelectorCodeExtension.UpdatePosition();
        NodeCodeExtension.UpdatePosition();
    }

    void UpdateDogExtensions()
    {
        SelectorDogExtension.UpdatePosition();
        NodeDogExtension.UpdatePosition();
    }


	/*~~~~~~~~~~~~~~~*/
	/*  Update Tabs  */
	/*~~~~~~~~~~~~~~~*/
    void UpdateTabs()
    {
        // Update icon colors
        foreach (tk2dUIItem tab in TabsCode)
        {
            // Cache the sprite
            tk2dSprite icon = tab.transform.Find("Icon").GetComponent<tk2dSprite>();

            if (tab.name == selectedTabCode)
            {
                DOTween.Kill(icon.gameObject.GetInstanceID(), false);
                DOTween.ToAlpha(() => icon.color, x => icon.color = x, 1f, 0.25f).SetEase(Ease.OutCubic).SetId(icon.gameObject.GetInstanceID());
            }
            else
            {
                DOTween.Kill(icon.gameObject.GetInstanceID(), false);
                DOTween.ToAlpha(() => icon.color, x => icon.color = x, 0.5f, 0.25f).SetEase(Ease.OutCubic).SetId(icon.gameObject.GetInstanceID());
            }
        }

        // Update icon colors
        foreach (tk2dUIItem tab in TabsDog)
        {
            // Cache the sprite
            tk2dSprite icon = tab.transform.Find("Icon").GetComponent<tk2dSprite>();

            if (tab.name == selectedTabDog)
            {
                DOTween.Kill(icon.gameObject.GetInstanceID(), false);
                DOTween.ToAlpha(() => icon.color, x => icon.color = x, 1f, 0.25f).SetEase(Ease.OutCubic).SetId(icon.gameObject.GetInstanceID());
            }
            else
            {
                DOTween.Kill(icon.gameObject.GetInstanceID(), false);
                DOTween.ToAlpha(() => icon.color, x => icon.color = x, 0.5f, 0.25f).SetEase(Ease.OutCubic).SetId(icon.gameObject.GetInstanceID());
            }
        }
    }


	/*~~~~~~~~~~~~~~~~~~~~~~*/
	/*  Clean Old Buttons   */
	/*~~~~~~~~~~~~~~~~~~~~~~*/
    void CleanOldButtons()
    {
        // If the light switch exists, nuke it
        if (lightSwitch != null)
        {
            GameObject removeObj = lightSwitch.gameObject;
            removeObj.transform.DOLocalMoveX(-500, 0.25f, false).SetEase(Ease.OutCubic).OnComplete(delegate()
            {
                DestroyObject(removeObj);

            }).SetRelative();

            lightSwitch = null;
        }

        // Remove all items
        foreach (tk2dUIItem trayItem in TrayButtonContainer.GetComponentsInChildren<tk2dUIItem>(true))
        {
            // Disable input
            trayItem.OnDownUIItem -= HandleTrayButtonDown;
            trayItem.OnReleaseUIItem -= HandleTrayButtonUp;

            // Destroy
            GameObject removeObj = trayItem.gameObject;
            // Moving each old hex under the scroller before it shrinks takes it out of
            // TrayButtonContainer. That way UpdateLightPatterns and later cleanups no longer see
            // it.
            removeObj.transform.SetParent(TrayScroller.transform);
            removeObj.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCubic).OnComplete(delegate()
            {
                DestroyObject(removeObj);
            });
        }
    }


    /*~~~~~~~~~~~~~~~~*/
    /*  Coroutine :   */
    /*  Update        */
    /*  Buttons       */
    /*~~~~~~~~~~~~~~~~*/
    // Get the next coroutine going!
    IEnumerator UpdateButtons()
    {
        // Clean up the old graphics
        Resources.UnloadUnusedAssets();

        // Delete the old buttons
        CleanOldButtons();

        // What our starting positions/offsets should be
        float startX = 150f;
        float heightY = 120f;
        float distanceX = 250f;

        int count = 0;

        // Move the light switch if needed
        float lightSwitchX = 0f;
        // The visible width is twice the anchor's local x. The light tray gives the first 460 of
        // that width to the pattern switch and shifts the scroller right by the same amount.
        float scrollWidth = Anchor.localPosition.x * 2f;
        if (selectedTabCode == "Tab-Light")
        {
            // Vars
            lightSwitchX = 460f;
            scrollWidth -= lightSwitchX;

            // Create our switch
            lightSwitch = Instantiate(LightSwitchPrefab) as GameObject;
            lightSwitch.name = "LightSwitch";
            lightSwitch.transform.SetParent(TrayScroller.transform.parent);
            lightSwitch.transform.localPosition = new Vector3(225f, heightY, TrayScroller.transform.localPosition.z - 2f);
            lightSwitch.transform.localScale = Vector3.zero;
            CuriousUtilities.SetLayerRecursive(lightSwitch, TrayScroller.transform.parent.gameObject.layer);

            // Grab the buttons
            tk2dUIItem leftButton = lightSwitch.transform.Find("LeftButton").GetComponent<tk2dUIItem>();
            tk2dUIItem rightButton = lightSwitch.transform.Find("RightButton").GetComponent<tk2dUIItem>();

            // Add our things
            leftButton.OnDownUIItem += HandleLightSwitchDown;
            leftButton.OnReleaseUIItem += HandleLightSwitchRelease;
            rightButton.OnDownUIItem += HandleLightSwitchDown;
            rightButton.OnReleaseUIItem += HandleLightSwitchRelease;

            // Animate it in
            lightSwitch.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack).SetDelay(0.25f);
        }

        // Generate a new level
        string codeType = selectedTabCode.Split("-"[0])[1];
        string dogType = selectedTabDog.Split("-"[0])[1];

        // Load our manifest file
        TextAsset textFile = Resources.Load("Icons/Coding/" + codeType + "/" + dogType + "/manifest") as TextAsset;

        // Check if the text file exists
        if (textFile != null)
        {
            // Grab the lines
            string[] lines = textFile.text.Trim().Split("\n"[0]);

            // Reset the scroller
            TrayScroller.Value = 0f;

            // Scroller
            CuriousUtilities.SetLocalPosX(TrayScroller.transform, lightSwitchX);
            // Content length is 75 plus 250 per block. For example, 4 blocks give 1075, and hexes
            // sit at x 150, 400, 650, 900.
            TrayScroller.ContentLength = (startX * 0.5f) + (distanceX * lines.Length);
            TrayScroller.VisibleAreaLength = scrollWidth;

            // Play a sound
            CuriousSound.instance.PlaySoundOverride("populate", 1f, 0.25f, 1f);

            // Go through them all
            foreach (string line in lines)
            {
                // Spawn
                CreateTrayHex(new Vector3(startX + (distanceX * count), heightY, -0.1f), codeType, dogType, line);
                count++;
                // One hex is made per frame, so the tray fills in order. A new tab click stops
                // this and starts over.
                yield return null;
            }

            // Clean up the old graphics
            Resources.UnloadUnusedAssets();
        }
    }

    // For naming specific buttons
    string GetSpriteName(string codeType, string spriteType)
    {
        // Adjust the name accordingly
        if (codeType == "Sound")
        {
            if(spriteType.Contains("Affection"))
            {
                spriteType = "Affection";
            }
            if(spriteType.Contains("Grumpy"))
            {
                spriteType = "Grumpy";
            }
            if(spriteType.Contains("Happy"))
            {
                spriteType = "Happy";
            }
            if(spriteType.Contains("Hungry"))
            {
                spriteType = "Hungry";
            }
            if(spriteType.Contains("Licking"))
            {
                spriteType = "Licking";
            }
            if(spriteType.Contains("Panting"))
            {
                spriteType = "Panting";
            }
            if(spriteType.Contains("Sneeze"))
            {
                spriteType = "Sneeze";
            }
            if(spriteType.Contains("Surprised"))
            {
                spriteType = "Surprised";
            }
            if(spriteType.Contains("Whine"))
            {
                spriteType = "Whine";
            }
        }

        return spriteType;
    }

    /// <summary>
    /// Unknown names return 0, which turns off all four pips.
    /// </summary>
    int GetSpriteNumber(string spriteType)
    {
        int num = 0;

        if(AssembledNumbers.ContainsKey(spriteType))
        {
            num = AssembledNumbers[spriteType];
        }

        return num;
    }

	/*~~~~~~~~~~~~~~~*/
	/*  Create Item   */
	/*~~~~~~~~~~~~~~~*/
    void CreateTrayHex(Vector3 pos, string codeType, string dogType, string spriteName)
    {
        // Create the hex
        GameObject item = Instantiate(HexPrefab) as GameObject;
        item.name = "Hex";
        item.transform.SetParent(TrayButtonContainer);
        item.transform.localPosition = pos;
        item.transform.localScale = Vector3.zero;

        // Make sure the layers are consistent
        CuriousUtilities.SetLayerRecursive(item, TrayButtonContainer.gameObject.layer);

        // Animate in
        item.transform.DOScale(Vector3.one * hexTrayScale, 0.25f).SetEase(Ease.OutBack).SetDelay(0.25f);
        // From(true) makes each hex slide in from 200 units to the right of its slot.
        item.transform.DOLocalMoveX(200f, 0.25f, false).SetEase(Ease.OutCubic).SetDelay(0.25f).From(true);

        // Adjust the border color
        tk2dSprite border = item.transform.Find("Border").GetComponent<tk2dSprite>();
        // LCD and sound borders also depend on dog size, for example "border-sound-small". Every
        // other type uses one border per code type.
        if (codeType == "LCD" || codeType == "Sound")
        {
            // Update based on size
            border.SetSprite("border-" + codeType.ToLower() + "-" + dogType.ToLower());
        }
        else
        {
            // Default
            border.SetSprite("border-" + codeType.ToLower());
        }

        // Choose a sprite
        string spriteType = GetSpriteName(codeType, spriteName);
        int numType = GetSpriteNumber(spriteName);

        // Update the sprite
        tk2dSprite sprite = item.transform.Find("Icon").GetComponent<tk2dSprite>();
        sprite.SetSprite(spriteType);

        // Update number
        for (int i = 1; i <= 4; i++)
        {
            if (numType >= i)
            {
                item.transform.Find("Border/Pip" + i).gameObject.SetActive(true);
            }
            else
            {
                item.transform.Find("Border/Pip" + i).gameObject.SetActive(false);
            }
        }

        // Update the hex's properties
        HexInfo hex = item.GetComponent<HexInfo>();
        hex.CodeType = codeType;
        hex.DogType = dogType;
        hex.NodeType = spriteName;
        // New tray hexes take the light pattern that is currently selected. Hexes already in the
        // tray are updated by UpdateLightPatterns.
        hex.PatternType = lightPatterns[currLightPattern];

        // Update input
        tk2dUIItem ui = item.GetComponent<tk2dUIItem>();
        ui.OnDownUIItem += HandleTrayButtonDown;
        ui.OnReleaseUIItem += HandleTrayButtonUp;

        // Attatch to the cannister
        ui.ManuallySetParent(TrayScroller.backgroundUIItem);
    }


	/*~~~~~~~~~~~~~~~*/
	/*  Create Grid   */
	/*~~~~~~~~~~~~~~~*/
    public void CreateGridHex(CodingNode node, string codeType, string dogType, string nodeType, string patternType)
    {
        // Create the hex
        GameObject item = Instantiate(HexPrefab) as GameObject;
        item.name = "Hex";
        item.transform.SetParent(node.transform);
        item.transform.localPosition = new Vector3(0f, 0f, -0.1f);
        item.transform.localScale = Vector3.zero;

        // Animate it popping in
        if (node.y == 0)
        {
            item.transform.DOScale(Vector3.one * 1f, 0.25f).SetEase(Ease.OutBack);
        }
        else
        {
            item.transform.DOScale(Vector3.one * hexGridScale, 0.25f).SetEase(Ease.OutBack);
        }

        // Adjust the border color
        tk2dSprite border = item.transform.Find("Border").GetComponent<tk2dSprite>();
        if (codeType == "LCD" || codeType == "Sound")
        {
            // Update based on size
            border.SetSprite("border-" + codeType.ToLower() + "-" + dogType.ToLower());
        }
        else
        {
            // Default
            border.SetSprite("border-" + codeType.ToLower());
        }

        // Choose a sprite
        string spriteType = GetSpriteName(codeType, nodeType);
        int numType = GetSpriteNumber(nodeType);

        // Update the sprite
        tk2dSprite sprite = item.transform.Find("Icon").GetComponent<tk2dSprite>();
        sprite.SetSprite(spriteType);

        // Update number
        for (int i = 1; i <= 4; i++)
        {
            if (numType >= i)
            {
                item.transform.Find("Border/Pip" + i).gameObject.SetActive(true);
            }
            else
            {
                item.transform.Find("Border/Pip" + i).gameObject.SetActive(false);
            }
        }
        
        // Update the hex's properties
        HexInfo hex = item.GetComponent<HexInfo>();
        hex.CodeType = codeType;
        hex.DogType = dogType;
        hex.NodeType = nodeType;
        hex.PatternType = patternType;

        // Update input
        tk2dUIItem ui = item.GetComponent<tk2dUIItem>();
        ui.OnDownUIItem += HandleGridButtonDown;
        ui.OnReleaseUIItem += HandleGridButtonUp;

        // Grids have no parent, just detach it
        ui.InternalSetIsChildOfAnotherUIItem(false);
        ui.ManuallySetParent(null);
    }


	/*~~~~~~~~~~~~~~~~~~*/
	/*  Destroy Object   */
	/*~~~~~~~~~~~~~~~~~~*/
    void DestroyObject(GameObject obj)
    {
        // Destroy the object
        Destroy(obj);

        // Clean up the resources
        Resources.UnloadUnusedAssets();
    }


	/*~~~~~~~~~~~~~~*/
	/*  Play Effect   */
	/*  Functions     */
	/*~~~~~~~~~~~~~~*/
    void PlayEffect(tk2dSprite mimic, float animTime = 0.25f)
    {
        // Create our object
        GameObject obj = new GameObject("Effect");
        obj.transform.position = new Vector3(mimic.transform.position.x, mimic.transform.position.y, mimic.transform.position.z - 2.0f);
        obj.transform.localScale = mimic.transform.localScale;

        // Animate the bloom up and down
        obj.transform.DOScale(Vector3.one * 1.5f, animTime).SetEase(Ease.OutCubic).OnComplete(delegate()
        {
            // Destroy it
            DestroyEffect(obj);
        });

        // Create the sprite
        tk2dSprite sprite = obj.AddComponent<tk2dSprite>();
        sprite.SetSprite(mimic.Collection, mimic.spriteId);
        sprite.color = mimic.color;

        // Do alpha change
        DOTween.ToAlpha(() => sprite.color, x => sprite.color = x, 0f, animTime).SetEase(Ease.OutCubic);
    }

    // Functions for each effect...fairly basic
    void DestroyEffect(GameObject obj)
    {
        Destroy(obj);
    }


	/*~~~~~~~~~~~~*/
	/*  Preview   */
	/*~~~~~~~~~~~~*/
    void TapPreview(HexInfo hex)
    {
        // Fire off the analytics
        AnalyticsManager.TagEvent
        (
            "Coding - Item Previewed",

            new Dictionary<string, string>()
            {
                { "Type", hex.CodeType },
                { "Category", hex.DogType },
                { "Node", hex.NodeType },
            }
        );

        // Do the audio asset
        CuriousSound.instance.PlaySound("grab", 1f, 1f);

        // Play the animation
        PlayEffect(hex.GetComponent<tk2dSprite>(), 0.25f);

        // Comment for debugging!
        Debug.Log("Tap Preview...");
        Debug.Log(hex.NodeType + " - " + hex.PatternType + " - " + hex.CodeType + " - " + hex.DogType);

        // Fire off the actual command
        MakerAPI.instance.sequenceQueue.StopAndClear();

        // A "Default" dog type, which motion and light use, maps to Small. Any other value must
        // exactly match a MakerCodingDogType name, or Enum.Parse throws.
        MakerCodingDogType dogType = MakerCodingDogType.Small;
        if (hex.DogType != "Default")
        {
            dogType = (MakerCodingDogType)System.Enum.Parse(typeof(MakerCodingDogType), hex.DogType);
        }

        switch (hex.CodeType)
        {
            case "LCD":

                // Annoying edge case
                string dog = hex.DogType;
                // The LCD frame name adds "Dog" to each size except Robot, for example
                // eLCD_SmallDog_<node>. A node name with no matching frame makes Enum.Parse throw.
                if (!dog.Contains("Robot"))
                {
                    dog = hex.DogType + "Dog";
                }

                MakerLCDSpriteFrames lcdFrame = (MakerLCDSpriteFrames)System.Enum.Parse(typeof(MakerLCDSpriteFrames), "eLCD_" + dog + "_" + hex.NodeType);
                MakerAPI.instance.PlayLCD(lcdFrame);

            break;

            case "Motion":

                MakerCodingMovement movement = (MakerCodingMovement)System.Enum.Parse(typeof(MakerCodingMovement), hex.NodeType);
                ushort[] motionCommands = MakerCodingMotors.GetCommandsForMovement(movement);
                MakerAPI.instance.sequenceQueue.AddCommands(motionCommands);

            break;

            case "Sound":

                MakerAudioPhrase audioPhrase = (MakerAudioPhrase)System.Enum.Parse(typeof(MakerAudioPhrase), hex.NodeType);
                MakerCodingAudio audio = new MakerCodingAudio(audioPhrase);
                ushort[] audioCommands = audio.GetCommands();
                MakerAPI.instance.sequenceQueue.AddCommands(audioCommands);

                break;

            case "Light":

                // Set the defaults
                MakerCodingLEDPattern lightPattern = MakerCodingLEDPattern.Off;
                Color lightColor = Color.black;

                // Get the light pattern
                if (hex.PatternType != null && !string.IsNullOrEmpty(hex.PatternType))
                {
                    lightPattern = (MakerCodingLEDPattern)System.Enum.Parse(typeof(MakerCodingLEDPattern), hex.PatternType);
                }

                // Color precache
                switch (hex.NodeType)
                {
                    case "Blue":    lightColor = CuriousUtilities.GetRGBColor(88f, 195f, 198f, 1f);     break;
                    case "Green":   lightColor = CuriousUtilities.GetRGBColor(156f, 206f, 048f, 1f);    break;
                    case "Orange":  lightColor = CuriousUtilities.GetRGBColor(245f, 141f, 035f, 1f);    break;
                    case "Pink":    lightColor = CuriousUtilities.GetRGBColor(228f, 114f, 120f, 1f);    break;
                    case "Purple":  lightColor = CuriousUtilities.GetRGBColor(109f, 101f, 177f, 1f);    break;
                    case "Red":     lightColor = CuriousUtilities.GetRGBColor(242f, 094f, 044f, 1f);    break;
                    case "White":   lightColor = CuriousUtilities.GetRGBColor(255f, 255f, 255f, 1f);    break;
                    case "Yellow":  lightColor = CuriousUtilities.GetRGBColor(255f, 217f, 026f, 1f);    break;
                }

                MakerCodingStep step = new MakerCodingStep();
                step.led = new MakerCodingLED(lightPattern, lightColor, 0.5f, 3);

                MakerCodingSequence sequence = new MakerCodingSequence();
                sequence.AddStep(step);

                // Fire it off
                MakerAPI.instance.sequenceQueue.AddCommands(sequence.GetCommands());

            break;
        }
    }


	/*~~~~~~~~~~~~~~~~~~~~*/
	/*  Handle light      */
    /*  switch            */
	/*~~~~~~~~~~~~~~~~~~~~*/
    void HandleLightSwitchDown(tk2dUIItem clickedItem)
    {
        // Match it up!
        DOTween.Kill(clickedItem.transform, false);
        clickedItem.transform.localScale = Vector3.one * 0.9f;
    }
    void HandleLightSwitchRelease(tk2dUIItem clickedItem)
    {
        // Kill it
        DOTween.Kill(clickedItem.transform, false);

        // Punch back large
        clickedItem.transform.DOScale(Vector3.one * 1f, 0.25f).SetEase(Ease.OutBack, 5f);

        switch (clickedItem.name)
        {
            case "LeftButton":

                // Both buttons step through lightPatterns and wrap around at each end. For
                // example, Left from "On" goes to "Pulse".
                currLightPattern--;

                if (currLightPattern < 0)
                {
                    currLightPattern = lightPatterns.Length - 1;
                }

            break;

            case "RightButton":

                currLightPattern++;

                if (currLightPattern >= lightPatterns.Length)
                {
                    currLightPattern = 0;
                }

            break;
        }

        // Update the visuals
        UpdateLightPatterns();
    }

    /*~~~~~~~~~~~~~~~~~~~~*/
	/*  Update Patterns   */
    /*  Across Hexagons   */
    /*~~~~~~~~~~~~~~~~~~~~*/
    void UpdateLightPatterns()
    {
        // Go through all hexes
        foreach (HexInfo hex in TrayButtonContainer.GetComponentsInChildren<HexInfo>(true))
        {
            hex.PatternType = lightPatterns[currLightPattern];
        }
    }


	/*~~~~~~~~~~~~~~~~~~~*/
	/*  Handle Input      */
    /*  Tray              */
	/*~~~~~~~~~~~~~~~~~~~*/
    void HandleTrayButtonDown(tk2dUIItem clickedItem)
    {
        // Do nothing while it's tweening
        if(DOTween.IsTweening(clickedItem.transform))
        {
            return;
        }

        ButtonDown(clickedItem.gameObject);

        // Stop drops on underlying nodes
        Nodes.StopAllColumns();

        // Grab the new item
        grabbedItem = clickedItem.transform;
        // The grab offset keeps the spot under the finger fixed on the block, so the block does
        // not jump to center on the pointer.
        startGrabPosition = Camera.main.ScreenToWorldPoint(clickedItem.Touch.position);
        grabOffset = startGrabPosition - (Vector2)grabbedItem.position;

        // Reset this
        startGrab = false;
        canPreview = true;
        isGridGrab = false;
    }

    void HandleTrayButtonUp(tk2dUIItem clickedItem)
    {
        ButtonUp(clickedItem.gameObject);

        // Hide the nodes
        Nodes.ResetAvailableNodes();

        // Preview it
        if (canPreview)
        {
            TapPreview(clickedItem.GetComponent<HexInfo>());
        }

        // Check if we dropped
        if (grabbedItem != null)
        {
            // Deterine what to do with it
            if (snapBetweenNode != null)
            {
                // Give a little particle effect
                PlayEffect(clickedItem.GetComponent<tk2dSprite>(), 0.5f);

                // Do the audio asset
                CuriousSound.instance.PlaySound("slot-click", 1f, 1f);

                // Attach it to the grid node...stop the item from getting confused about attachments
                Nodes.InsertAndShiftNodes(grabbedItem, snapBetweenNode);
                grabbedItem.GetComponent<tk2dUIItem>().InternalSetIsChildOfAnotherUIItem(false);
                grabbedItem.GetComponent<tk2dUIItem>().ManuallySetParent(null);
                grabbedItem.DOLocalMove(new Vector3(0f, 0f, 0f), 0.25f).SetEase(Ease.OutCubic);

                // Scale back to normal - Based on which column it's in
                if (snapBetweenNode.y == 0)
                {
                    ScaleGrabDown(1f);
                }
                else
                {
                    ScaleGrabDown(hexGridScale);
                }

                // Make a duplicate for the tray
                DuplicateItem(grabbedItem, emptyTraySlot.transform);

                // Kill the empty slot
                if (emptyTraySlot != null)
                {
                    // Nuke the slot
                    GameObject removeObj = emptyTraySlot;
                    emptyTraySlot.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCubic).OnComplete(delegate()
                    {
                        DestroyObject(removeObj);
                    });

                    // Clear out the var
                    emptyTraySlot = null;
                }

                // Save the code
                Nodes.SaveCode();
            }
            else if (snapNode != null)
            {
                // Give a little particle effect
                PlayEffect(clickedItem.GetComponent<tk2dSprite>(), 0.5f);

                // Do the audio asset
                CuriousSound.instance.PlaySound("slot-click", 1f, 1f);

                // Attach it to the grid node...stop the item from getting confused about attachments
                grabbedItem.GetComponent<tk2dUIItem>().InternalSetIsChildOfAnotherUIItem(false);
                grabbedItem.GetComponent<tk2dUIItem>().ManuallySetParent(null);
                grabbedItem.SetParent(snapNode);
                grabbedItem.DOLocalMove(new Vector3(0f, 0f, 0f), 0.25f).SetEase(Ease.OutCubic);

                // Scale back to normal - Based on which column it's in
                if (snapNode.GetComponent<CodingNode>().y == 0)
                {
                    ScaleGrabDown(1f);
                }
                else
                {
                    ScaleGrabDown(hexGridScale);
                }

                // Make the grid item
                Nodes.FillNode(snapNode);

                // Add "lines" in-between
                Nodes.UpdateConnections(false);

                // Make a duplicate for the tray
                DuplicateItem(grabbedItem, emptyTraySlot.transform);

                // Kill the empty slot
                if (emptyTraySlot != null)
                {
                    // Nuke the slot
                    GameObject removeObj = emptyTraySlot;
                    emptyTraySlot.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCubic).OnComplete(delegate()
                    {
                        DestroyObject(removeObj);
                    });

                    // Clear out the var
                    emptyTraySlot = null;
                }

                // Save the code
                Nodes.SaveCode();

                // Do the tutorials
                if(snapNode.GetComponent<CodingNode>().x == 0 && snapNode.GetComponent<CodingNode>().y == 0)
                {
                    StartCoroutine(NextTut1());
                }
                if(snapNode.GetComponent<CodingNode>().x == 1 && snapNode.GetComponent<CodingNode>().y == 0)
                {
                    NextTut2();
                }
                if (snapNode.GetComponent<CodingNode>().x == 2 && snapNode.GetComponent<CodingNode>().y == 0)
                {
                    NextTut4();
                }
            }
            else
            {
                // Nuke the node line now
                Nodes.UpdateConnections(false);

                // Kill the empty slot
                if (emptyTraySlot != null)
                {
                    // Nuke the slot
                    GameObject removeObj = emptyTraySlot;
                    // If the drop misses, the block goes back to its slot, and the slot
                    // placeholder is destroyed when the block arrives.
                    grabbedItem.DOLocalMove(emptyTraySlot.transform.localPosition, 0.25f).SetEase(Ease.OutCubic).OnComplete(delegate()
                    {
                        DestroyObject(removeObj);
                    });

                    // Snap back to size
                    ScaleGrabDown(hexTrayScale);

                    // Clear it out
                    emptyTraySlot = null;
                }
            }
        }

        // Clear out the pointers
        snapNode = null;
        snapBetweenNode = null;
        grabbedItem = null;
    }

    IEnumerator NextTut1()
    {
        if(SaveManager.CheckSectionComplete("coding"))
        {
            yield break;
        }

        // Wait for lines to draw
        yield return new WaitForEndOfFrame();

        GameObject objCode = GameObject.Find("Tabs-Code");
        GameObject objDog = GameObject.Find("Tabs-Dog");
        GameObject objTray = GameObject.Find("Tray");
        GameObject objTrayBtns = GameObject.Find("TrayButtons");
        GameObject objNodes = GameObject.Find("Nodes");
        GameObject objWand = GameObject.FindGameObjectWithTag("wandicon");

        // Find the specific go forward button
        Transform selectedHex = null;

        foreach (HexInfo hex in objTrayBtns.GetComponentsInChildren<HexInfo>())
        {
            // This expects a "CounterClockwise360" motion hex in the current tray. Without it
            // selectedHex stays null and GetComponent below throws.
            if (hex.CodeType == "Motion" && hex.NodeType == "CounterClockwise360")
            {
                selectedHex = hex.transform;
                break;
            }
        }

        // Start a circle helper
        GameObject helper1 = TutorialManager.instance.CreateHelper(selectedHex);

        // Allow for movement, but nothing else
        TutorialData tutData = new TutorialData("tut-coding-3");
        tutData.showBox = false;
        tutData.showTargets = new GameObject[] { objCode, objDog, objTray, objTrayBtns, objNodes };
        tutData.clickTarget = new tk2dUIItem[] { selectedHex.GetComponent<tk2dUIItem>() };
        tutData.showHand = true;
        tutData.handStart = helper1.transform;
        tutData.handEnd = objWand.transform;
        tutData.handDrag = true;
        tutData.helpers = new GameObject[] { helper1 };
        TutorialManager.instance.ShowTutorial(tutData);
    }

    void NextTut2()
    {
        if (SaveManager.CheckSectionComplete("coding"))
        {
            return;
        }

        GameObject objCode = GameObject.Find("Tabs-Code");
        GameObject objDog = GameObject.Find("Tabs-Dog");
        GameObject objTray = GameObject.Find("Tray");
        GameObject objTrayBtns = GameObject.Find("TrayButtons");
        GameObject objSound = GameObject.Find("Tab-Sound");

        // Allow for movement, but nothing else
        TutorialData tutData = new TutorialData("tut-coding-4");
        tutData.showBox = false;
        tutData.showTargets = new GameObject[] { objCode, objDog, objTray, objTrayBtns };
        tutData.clickTarget = new tk2dUIItem[] { objSound.GetComponent<tk2dUIItem>() };
        tutData.showHand = true;
        tutData.handStart = objSound.transform.Find("Icon");
        TutorialManager.instance.ShowTutorial(tutData);
    }

    IEnumerator NextTut3()
    {
        if (SaveManager.CheckSectionComplete("coding"))
        {
            yield break;
        }

        // Wait for lines to draw
        yield return new WaitForSeconds(0.5f);

        GameObject objCode = GameObject.Find("Tabs-Code");
        GameObject objDog = GameObject.Find("Tabs-Dog");
        GameObject objTray = GameObject.Find("Tray");
        GameObject objTrayBtns = GameObject.Find("TrayButtons");
        GameObject objNodes = GameObject.Find("Nodes");
        GameObject objWand = GameObject.FindGameObjectWithTag("wandicon");

        // Find the specific play audio button
        Transform selectedHex = null;

        foreach (HexInfo hex in objTrayBtns.GetComponentsInChildren<HexInfo>())
        {
            if (hex.CodeType == "Sound" &&  hex.NodeType == "eP1_119_Happy_Small2")
            {
                selectedHex = hex.transform;
                break;
            }
        }

        // Start a circle helper
        GameObject helper1 = TutorialManager.instance.CreateHelper(selectedHex);

        // Allow for movement, but nothing else
        TutorialData tutData = new TutorialData("tut-coding-5");
        tutData.showBox = false;
        tutData.showTargets = new GameObject[] { objCode, objDog, objTray, objTrayBtns, objNodes };
        tutData.clickTarget = new tk2dUIItem[] { selectedHex.GetComponent<tk2dUIItem>() };
        tutData.showHand = true;
        tutData.handStart = helper1.transform;
        tutData.handEnd = objWand.transform;
        tutData.handDrag = true;
        tutData.helpers = new GameObject[] { helper1 };
        TutorialManager.instance.ShowTutorial(tutData);
    }

    void NextTut4()
    {
        if (SaveManager.CheckSectionComplete("coding"))
        {
            return;
        }

        GameObject objCode = GameObject.Find("Tabs-Code");
        GameObject objDog = GameObject.Find("Tabs-Dog");
        GameObject objTray = GameObject.Find("Tray");
        GameObject objTrayBtns = GameObject.Find("TrayButtons");
        GameObject objNodes = GameObject.Find("Nodes");
        GameObject objStartNode = GameObject.Find("StartNode");

        // Allow for dragging to a completion spot
        TutorialData tutData = new TutorialData("tut-coding-6");
        tutData.showBox = false;
        tutData.showTargets = new GameObject[] { objCode, objDog, objTray, objTrayBtns, objNodes};
        tutData.clickTarget = new tk2dUIItem[] { objStartNode.GetComponent<tk2dUIItem>() };
        tutData.showHand = true;
        tutData.handStart = objStartNode.transform;
        TutorialManager.instance.ShowTutorial(tutData);
    }

    // Duplicate the item in the tray
    void DuplicateItem(Transform item, Transform slot)
    {
        // First, disable input for the item being moved
        tk2dUIItem removeMe = item.GetComponent<tk2dUIItem>();

        // Swap the tray input for grid input
        removeMe.OnDownUIItem -= HandleTrayButtonDown;
        removeMe.OnReleaseUIItem -= HandleTrayButtonUp;
        removeMe.OnDownUIItem += HandleGridButtonDown;
        removeMe.OnReleaseUIItem += HandleGridButtonUp;

        // Create the hex
        GameObject obj = Instantiate(item.gameObject) as GameObject;
        obj.name = item.name;
        obj.transform.SetParent(TrayButtonContainer);
        obj.transform.localPosition = slot.localPosition;
        obj.transform.localScale = Vector3.zero;

        // Animate in
        obj.transform.DOScale(Vector3.one * hexTrayScale, 0.25f).SetEase(Ease.OutBack);

        // Update it's input
        tk2dUIItem newUI = obj.GetComponent<tk2dUIItem>();
        newUI.OnDownUIItem += HandleTrayButtonDown;
        newUI.OnReleaseUIItem += HandleTrayButtonUp;

        // Attatch to the cannister
        newUI.InternalSetIsChildOfAnotherUIItem(true);
        newUI.ManuallySetParent(TrayScroller.backgroundUIItem);
    }


	/*~~~~~~~~~~~~~~~~~~~~~*/
	/*  Handle Input       */
    /*  Grid                */
	/*~~~~~~~~~~~~~~~~~~~~~*/
    void HandleGridButtonDown(tk2dUIItem clickedItem)
    {
        // Do nothing while it's tweening
        if(DOTween.IsTweening(clickedItem.transform))
        {
            return;
        }

        ButtonDown(clickedItem.gameObject);

        // Stop drops on elements
        Nodes.StopAllColumns();

        // Grab the new item
        grabbedItem = clickedItem.transform;
        startGrabPosition = Camera.main.ScreenToWorldPoint(clickedItem.Touch.position);
        grabOffset = startGrabPosition - (Vector2)grabbedItem.position;

        // Reset this
        startGrab = false;
        canPreview = true;
        isGridGrab = true;
    }

    void HandleGridButtonUp(tk2dUIItem clickedItem)
    {
        ButtonUp(clickedItem.gameObject);

        // Hide the nodes
        Nodes.ResetAvailableNodes();

        // On the grid, a tap only previews. Only a real drag reaches the drop handling.
        if (canPreview)
        {
            TapPreview(clickedItem.GetComponent<HexInfo>());
        }
        else
        {
            // Check if we dropped
            if (grabbedItem != null)
            {
                // Check if it's a tray thing, or a grid thing
                if (grabbedItem.GetComponent<CodingNode>())
                {
                    // See if we have a parent - Trashem
                    if (grabbedItem.parent == null)
                    {
                        // Do the audio asset
                        CuriousSound.instance.PlaySound("whoosh-1", 1f, 1f);

                        // Fire off the analytics
                        AnalyticsManager.TagEvent("Coding - Item Trashed");

                        // Kill the attachment, and animate it out
                        GameObject obj = grabbedItem.gameObject;

                        // Animate off-screen
                        grabbedItem.DOMove(Trash.position + Vector3.right * 200f, 0.25f).SetEase(Ease.OutCubic).OnComplete(delegate()
                        {
                            // Destroy the attachment
                            DestroyObject(obj);
                        });

                        // Animate it scaling down
                        grabbedItem.DOScale(Vector3.one * 0.25f, 0.25f).SetEase(Ease.OutCubic);
                    }
                    else
                    {
                        // Do the audio asset
                        CuriousSound.instance.PlaySound("slot-click", 1f, 1f);
                    }

                    Nodes.UpdateConnections(false);
                }
                else
                {
                    // Deterine what to do with it
                    if (snapBetweenNode != null)
                    {
                        // Give a little particle effect
                        PlayEffect(clickedItem.GetComponent<tk2dSprite>(), 0.5f);

                        // Do the audio asset
                        CuriousSound.instance.PlaySound("slot-click", 1f, 1f);

                        // Attach it to the grid node
                        Nodes.InsertAndShiftNodes(grabbedItem, snapBetweenNode);

                        // Grid drops use z -0.1, which matches CreateGridHex, so hexes sit just in
                        // front of their node.
                        grabbedItem.DOLocalMove(new Vector3(0f, 0f, -0.1f), 0.25f).SetEase(Ease.OutCubic);

                        // Scale back to normal - Based on which column it's in
                        if (snapBetweenNode.y == 0)
                        {
                            ScaleGrabDown(1f);
                        }
                        else
                        {
                            ScaleGrabDown(hexGridScale);
                        }
                    }
                    else if (snapNode != null)
                    {
                        // Give a little particle effect
                        PlayEffect(clickedItem.GetComponent<tk2dSprite>(), 0.5f);

                        // Do the audio asset
                        CuriousSound.instance.PlaySound("slot-click", 1f, 1f);

                        // Attach it to the grid node...stop the item from getting confused about attachments
                        grabbedItem.SetParent(snapNode);
                        grabbedItem.DOLocalMove(new Vector3(0f, 0f, -0.1f), 0.25f).SetEase(Ease.OutCubic);

                        // Scale back to normal - Based on which column it's in
                        if (snapNode.GetComponent<CodingNode>().y == 0)
                        {
                            ScaleGrabDown(1f);
                        }
                        else
                        {
                            ScaleGrabDown(hexGridScale);
                        }

                        // Make the grid item
                        Nodes.FillNode(snapNode);

                        // Add "lines" in-between
                        Nodes.UpdateConnections(false);
                    }
                    else
                    {
                        // Nuke the line
                        Nodes.UpdateConnections(false);

                        // Do the audio asset
                        CuriousSound.instance.PlaySound("whoosh-1", 1f, 1f);

                        // Fire off the analytics
                        AnalyticsManager.TagEvent("Coding - Item Trashed");

                        // Kill the attachment, and animate it out
                        GameObject obj = grabbedItem.gameObject;

                        // Animate off-screen
                        grabbedItem.DOMove(Trash.position + Vector3.right * 200f, 0.25f).SetEase(Ease.OutCubic).OnComplete(delegate()
                        {
                            // Destroy the attachment
                            DestroyObject(obj);
                        });

                        // Animate it scaling down
                        grabbedItem.DOScale(Vector3.one * 0.25f, 0.25f).SetEase(Ease.OutCubic);
                    }
                }

                // Save the code
                Nodes.SaveCode();
            }
        }

        // Clear out the pointers
        snapNode = null;
        snapBetweenNode = null;
        grabbedItem = null;

        // Hide the trash
        HideTrash();
    }

    // Change User Scale
    void ScaleGrabDown(float scale)
    {
        // The scale tween id is the grabbed transform's instance id, so only its own earlier scale
        // tween is stopped. grabbedItem must not be null when these are called.
        DOTween.Kill(grabbedItem.GetInstanceID(), false);
        grabbedItem.DOScale(Vector3.one * scale, 0.25f).SetEase(Ease.InOutQuint).SetId(grabbedItem.GetInstanceID());
    }

    void ScaleGrabUp()
    {
        DOTween.Kill(grabbedItem.GetInstanceID(), false);
        grabbedItem.DOScale(Vector3.one * 1.2f, 0.25f).SetEase(Ease.OutQuint).SetId(grabbedItem.GetInstanceID());
    }

    // Button Scale Up
    void ButtonDown(GameObject obj)
    {
        Transform icon = obj.transform.Find("Icon");
        Transform border = obj.transform.Find("Border");

        // The "scale" suffix separates press-scale tweens from fade tweens, which use the plain
        // instance id.
        DOTween.Kill(icon.gameObject.GetInstanceID() + "scale", false);
        icon.localScale = Vector3.one * 0.94f;

        DOTween.Kill(border.gameObject.GetInstanceID() + "scale", false);
        border.localScale = Vector3.one * 0.94f;
    }

    // Button Scale Down
    void ButtonUp(GameObject obj)
    {
        Transform icon = obj.transform.Find("Icon");
        Transform border = obj.transform.Find("Border");

        DOTween.Kill(icon.gameObject.GetInstanceID() + "scale", false);
        icon.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack, 5f).SetId(icon.gameObject.GetInstanceID() + "scale");

        DOTween.Kill(border.gameObject.GetInstanceID() + "scale", false);
        border.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack, 5f).SetId(border.gameObject.GetInstanceID() + "scale");
    }

    // Create an empty slot
    void CreateEmptyTraySlot(Transform item)
    {
        // Don't create if we already have one
        if (emptyTraySlot != null)
        {
            return;
        }

        // Get our sprites
        tk2dSprite borderSprite = item.Find("Border").GetComponent<tk2dSprite>();
        tk2dSprite iconSprite = item.Find("Icon").GetComponent<tk2dSprite>();

        // Create the empty slot
        emptyTraySlot = Instantiate(EmptyHexPrefab) as GameObject;
        emptyTraySlot.name = "EmptySlot";
        emptyTraySlot.transform.SetParent(TrayButtonContainer);
        emptyTraySlot.transform.localPosition = item.localPosition;
        emptyTraySlot.transform.localScale = Vector3.one * hexTrayScale;

        // Make sure the layers are consistent
        CuriousUtilities.SetLayerRecursive(emptyTraySlot, TrayButtonContainer.gameObject.layer);

        // Replicate our dash
        tk2dSprite emptyIcon = emptyTraySlot.transform.Find("Icon").GetComponent<tk2dSprite>();
        emptyIcon.SetSprite(iconSprite.GetCurrentSpriteDef().name);
        // The placeholder shows the block's icon and border as 5% black ghosts.
        emptyIcon.color = new Color(0, 0, 0, 0.05f);

        // Replicate our border
        tk2dSprite emptyBorder = emptyTraySlot.GetComponent<tk2dSprite>();
        emptyBorder.SetSprite(borderSprite.GetCurrentSpriteDef().name);
        emptyBorder.color = new Color(0, 0, 0, 0.05f);
    }

    // Slides the canvas back to its left boundary
    public void ResetCanvas()
    {
        CodeCanvas.DOLocalMoveX(BoundaryLeft, 0.5f, false).SetEase(Ease.OutCubic);
    }

    // Updates the boundaries
    void UpdateBoundaries()
    {
        // Left is always static
        BoundaryLeft = CodeCanvas.position.x;
        // The canvas can scroll left by maxColumns minus 5 tile widths. For example, 10 columns at
        // 100 give BoundaryRight = left − 500. With fewer than 5 columns the right bound lies past
        // the left one.
        BoundaryRight = CodeCanvas.position.x - (CodeManager.maxColumns * Nodes.tileWidth) + 5f * Nodes.tileWidth;
    }

    void HandleBackgroundDown(tk2dUIItem clickedItem)
    {
        // Cache things for grabbing
        startCanvasPosition = (Vector2)CodeCanvas.position;
        startMousePosition = Camera.main.ScreenToWorldPoint(clickedItem.Touch.position);

        // Kill tweens
        DOTween.Kill(CodeCanvas, false);

        // Start the grab
        canvasGrab = true;
    }

    void HandleBackgroundRelease(tk2dUIItem clickedItem)
    {
        canvasGrab = false;
    }

    // Unlike the other things here, a bit easier to code because no duplicates exist, item is always set, and the trash is always hidden to feature :P
    void ShowTrash()
    {
        // Guard flags keep repeated show or hide calls from every drag frame from restarting the
        // slide tweens.
        if (isTrash)
        {
            return;
        }

        isTrash = true;

        // Animate in the trash
        DOTween.Kill(Trash, false);
        Trash.DOLocalMoveX(0f, 0.5f, false).SetEase(Ease.OutCubic);

        // Animate the top
        Transform top = Trash.Find("Icon/Top");
        DOTween.Kill(top, false);
        top.DOLocalMoveY(50f, 0.5f, false).SetEase(Ease.OutCubic);
    }

    void HideTrash()
    {
        if (!isTrash)
        {
            return;
        }

        isTrash = false;

        // Animate out the trash
        DOTween.Kill(Trash, false);
        Trash.DOLocalMoveX(200f, 0.5f, false).SetEase(Ease.OutCubic);

        // Animate the top
        Transform top = Trash.Find("Icon/Top");
        DOTween.Kill(top, false);
        top.DOLocalMoveY(36f, 0.5f, false).SetEase(Ease.OutCubic);
    }
}
