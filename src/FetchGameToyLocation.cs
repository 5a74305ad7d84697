/*
 * Drives the on-screen toy in the catch game. After the "catch" section is saved as complete, it
 * wanders left and right on a self-chaining tween and, when idle, opens a request bubble for a
 * random tray item. PlayReaction is the entry point after a throw: it closes any request, works
 * out the mood, updates the badge counters, turns the robot, shows a thought bubble and pulses the
 * top gradient. When the gradient pulse ends, ResumeMovement either hands the thrown object to
 * physics or restarts wandering. Update also keeps emitting pooled sparkle particles and expanding
 * rings around the toy.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FetchGameToyLocation : MonoBehaviour
{
    /// <summary>
    /// Seconds between rings and between sparkle particles. reactionIdleTime is the idle wait
    /// before a request bubble opens, and ResetRequestBubble sets it to a new random value of 2 to
    /// 5 seconds.
    /// </summary>
    float spawnRingTime = 0.5f;
    float spawnTime = 0.05f;
    float reactionIdleTime = 3.0f;

    public GameObject ParticlePrefab;
    public GameObject ReactionPrefab;
    public GameObject BubblePrefab;
    public GameObject ShadowPrefab;

    public Transform Anchor;
    public tk2dSlicedSprite TopGradient;
    public FetchGameTray Tray;
    public Transform Floor;

    /// <summary>
    /// Round-robin index into spawnParticlePool, wrapped to 0 at the pool length.
    /// </summary>
    int currentSpawnParticle;
    GameObject[] spawnParticlePool;

    /// <summary>
    /// Non-null while a reaction bubble is on screen; PlayReaction refuses to start another until
    /// ResumeMovement clears it.
    /// </summary>
    GameObject bubble;

    /// <summary>
    /// Kept so each tween can be killed before its replacement starts, which stops two movement or
    /// gradient tweens from running at once.
    /// </summary>
    Tween topTween;
    Tween moveTween;

    float spawnRingTimer;
    float spawnTimer;

    /// <summary>
    /// Set true by PlayReaction and cleared only by ResumeToy. While it is true, Update does not
    /// advance the idle timer for request bubbles.
    /// </summary>
    bool isReacting;

    float reactionIdleTimer;

    /// <summary>
    /// Non-empty only while a request bubble is open; OpenRequestBubble uses it to allow only one
    /// request at a time.
    /// </summary>
    string requestedItem = string.Empty;
    GameObject requestBubble;

    /// <summary>
    /// Copy of requestedItem taken by ResetRequestBubble; empty means the current reaction did not
    /// answer a request.
    /// </summary>
    string lastRequest = string.Empty;
    /// <summary>
    /// Happy reactions that answered a request, and happy reactions to unrequested throws. These
    /// drive the novice and pro badges and are never reset here.
    /// </summary>
    int requestSuccess = 0;

    int throwSuccess = 0;
    /// <summary>
    /// Distinct items that have earned a happy reaction, checked against the tray's items for the
    /// expert badge.
    /// </summary>
    List<string> thrownItems = new List<string>();

    /// <summary>
    /// While set, Update drags the tray's particles along with this object.
    /// </summary>
    GameObject returningObj;
    /// <summary>
    /// Sliding window of the last three happy items, used to spot the same item given three times
    /// in a row.
    /// </summary>
    List<string> previousReactions = new List<string>();

    void Start()
    {
        // The pool must exist before Update's first SpawnParticle call; wandering starts only once
        // the catch section is done.
        CreateSpawnParticlePool();

        if (SaveManager.CheckSectionComplete("catch"))
        {
            NewPosition();
        }
    }

    /// <summary>
    /// Picks a random x that stays 500 units inside ±Anchor.x, with a duration scaled to the
    /// distance. For example, with Anchor.x = 1000, moving from 0 to 400 gives 400 / 2000 = 0.2, so
    /// 1.6 s; a full 2000-unit crossing takes 8 s. OnComplete calls this method again, so the toy
    /// keeps moving until moveTween is killed.
    /// </summary>
    void NewPosition()
    {
        // Get random position
        float targetPosX = Random.Range(-Anchor.localPosition.x + 500, Anchor.localPosition.x - 500);

        // Adjust time based on distance from new position
        float distance = Mathf.Abs(transform.localPosition.x - targetPosX);
        float distanceMod = distance / (Anchor.localPosition.x * 2);

        moveTween.Kill();
        moveTween = transform.DOLocalMoveX(targetPosX, 8 * distanceMod).SetEase(Ease.InOutSine).OnComplete(NewPosition);
    }

    void AddReaction(string item)
    {
        // Keeps only the newest three entries by dropping the oldest once a fourth is added.
        previousReactions.Add(item);
        if (previousReactions.Count > 3)
        {
            previousReactions.RemoveAt(0);
        }
    }

    /// <summary>
    /// Returns true only when the window is full (three entries) and every pair of entries matches.
    /// For example, ball, ball, ball gives true, and ball, bone, ball gives false. The break leaves
    /// only the inner loop, but once response is false it stays false.
    /// </summary>
    bool CheckReaction(string item)
    {
        bool response = true;
        foreach (var prev in previousReactions)
        {
            foreach (var next in previousReactions)
            {
                if (prev != next)
                {
                    response = false;
                    break;
                }
            }
        }

        if(previousReactions.Count < 3)
        {
            response = false;
        }

        return response;
    }

    public void PlayReaction(string item, string type, bool isFood = false, GameObject returnObj = null)
    {
        // A reaction already in progress blocks new ones.
        if (bubble != null)
        {
            return;
        }

        isReacting = true;
        // This must run before lastRequest is read, because it copies the open request into
        // lastRequest and then closes the bubble.
        ResetRequestBubble();

        bool isRequested = false;

        // When a request was open, a happy throw of any other item is treated as grumpy.
        if (!string.IsNullOrEmpty(lastRequest))
        {
            isRequested = true;
            if (lastRequest != item)
            {
                if (type == "happy")
                {
                    type = "grumpy";
                }
            }
        }

        if (type == "happy")
        {
            AddReaction(item);

            if (!thrownItems.Contains(item))
            {
                thrownItems.Add(item);
            }
        }

        if (isRequested)
        {
            if (type == "happy")
            {
                requestSuccess++;
                if (requestSuccess >= 3)
                {
                    BadgeManager.instance.EarnBadge(new BadgeData("games", "catch-novice"));
                }
            }
        }
        else
        {
            if (type == "happy")
            {
                throwSuccess++;
                if (throwSuccess >= 5)
                {
                    BadgeManager.instance.EarnBadge(new BadgeData("games", "catch-pro"));
                }
            }
        }

        // True when every tray item appears in thrownItems, so an empty tray also counts as
        // complete.
        bool isComplete = true;

        foreach (var thrownItem in Tray.GetItems())
        {
            if (!thrownItems.Contains(thrownItem))
            {
                isComplete = false;
                break;
            }
        }

        if (isComplete)
        {
            BadgeManager.instance.EarnBadge(new BadgeData("games", "catch-expert"));
        }

        switch (type)
        {
            // User tossed toy into toy bucket, happy animation
            case "happy":

                CuriousSound.instance.PlaySound("hit", CuriousSoundSFX.Fetch);

                // Check if we just had a happy bucket response of the same item
                bool isRepeat = CheckReaction(item);
                if (isRepeat)
                {
                    MakerAPI.instance.PlayResponseBucket(MakerResponseBucket.eAnnoyed_medium);
                }
                else if (isFood)
                {
                    MakerAPI.instance.PlayResponseBucket(MakerResponseBucket.eEating_medium);
                }
                else
                {
                    MakerAPI.instance.PlayResponseBucket(MakerResponseBucket.eContent_medium);
                }

                break;

            // User tossed bad toy into bad bucket, angry animation
            case "grumpy":

                CuriousSound.instance.PlaySound("miss", CuriousSoundSFX.Fetch, 0.5f, 0.9f);
                MakerAPI.instance.PlayResponseBucket(MakerResponseBucket.eGrumpy_medium);

                break;

            // User tossed good toy but missed bucket, sad animation
            case "sad":

                CuriousSound.instance.PlaySound("miss", CuriousSoundSFX.Fetch, 0.5f, 1f);
                MakerAPI.instance.PlayResponseBucket(MakerResponseBucket.eSad_medium);

                break;
        }

        // Turns the robot 90° so it faces the screen side the toy is on; positive world x turns
        // counterclockwise.
        MakerAPI.instance.StopMotors();
        if (transform.position.x > 0)
        {
            MakerCodingMovement response = MakerCodingMovement.CounterClockwise90;
            ushort[] command = MakerCodingMotors.GetCommandsForMovement(response);
            MakerAPI.instance.sequenceQueue.AddCommands(command);
        }
        else
        {
            MakerCodingMovement response = MakerCodingMovement.Clockwise90;
            ushort[] command = MakerCodingMotors.GetCommandsForMovement(response);
            MakerAPI.instance.sequenceQueue.AddCommands(command);
        }

        // Stops wandering for the reaction. Movement restarts only through ResumeToy, which calls
        // NewPosition.
        moveTween.Kill();

        // Create bubble at toy position
        bubble = Instantiate(BubblePrefab);
        bubble.name = "Bubble";
        bubble.transform.SetParent(transform);
        bubble.transform.localPosition = new Vector3(0, 0, -2);
        // Mirrors the bubble toward the screen centre. The icon is scaled by the same x later,
        // which flips it back so it reads the right way.
        bubble.transform.localScale = new Vector3(transform.position.x > 0 ? 1 : -1, 1, 1); ;

        // Create elements
        Transform bubble1 = bubble.transform.Find("Holder1/Bubble");
        Transform bubble2 = bubble.transform.Find("Holder2/Bubble");
        Transform bubble3 = bubble.transform.Find("Holder3/Bubble");

        // Holders start at zero scale and grow in. From(true) makes each one start 100 units above
        // its place and drop into it. The delays stagger them: Holder3 at 0 s, Holder2 at 0.25 s,
        // Holder1 at 0.5 s.
        bubble1.localScale = Vector3.zero;
        bubble2.localScale = Vector3.zero;
        bubble3.localScale = Vector3.zero;

        tk2dSprite icon = bubble3.Find("Icon").GetComponent<tk2dSprite>();
        switch (type)
        {
            // Good reaction, uncomfortable when repeated
            case "happy":

                bool goodRepeat = CheckReaction(item);
                if (goodRepeat)
                {
                    icon.SetSprite("eUncomfortable");
                }
                else
                {
                    icon.SetSprite("eExcited");
                }
                break;

            // Not interested
            case "grumpy":

                icon.SetSprite("eGrumpy");
                break;

            // Eh
            case "sad":

                icon.SetSprite("eSad");
                break;
        }
        bubble3.Find("Icon").localScale = new Vector3(bubble.transform.localScale.x, 1, 1);

        float bubbleTime = 0.5f;

        // Animate them in
        bubble3.DOLocalMoveY(100, bubbleTime).From(true).SetEase(Ease.OutSine);
        bubble3.DOScale(Vector3.one, bubbleTime).SetEase(Ease.OutSine);

        bubble2.DOLocalMoveY(100, bubbleTime).From(true).SetEase(Ease.OutSine).SetDelay(bubbleTime * 0.5f);
        bubble2.DOScale(Vector3.one, bubbleTime).SetEase(Ease.OutSine).SetDelay(bubbleTime * 0.5f);

        bubble1.DOLocalMoveY(100, bubbleTime).From(true).SetEase(Ease.OutSine).SetDelay(bubbleTime * 1f);
        bubble1.DOScale(Vector3.one, bubbleTime).SetEase(Ease.OutSine).SetDelay(bubbleTime * 1f);

        // A type other than the three cases keeps white here and gets no sound or icon.
        Color endBackColor = Color.white;
        switch (type)
        {
            case "happy":
                endBackColor = CuriousUtilities.GetRGBColor(207, 155, 255);
                break;

            case "grumpy":
                endBackColor = CuriousUtilities.GetRGBColor(50, 0, 181);
                break;

            case "sad":
                endBackColor = CuriousUtilities.GetRGBColor(181, 0, 47);
                break;
        }

        // Gradient stuff
        topTween.Kill();
        // Resets to the start colour, fades to the mood colour over 1.5 s and yoyos back, so
        // ResumeMovement runs after about 3 s.
        TopGradient.color = CuriousUtilities.GetRGBColor(255, 125, 116);
        topTween = DOTween.To(() => TopGradient.color, x => TopGradient.color = x, endBackColor, 1.5f)
            .SetEase(Ease.OutCubic).SetLoops(2, LoopType.Yoyo)
            .OnComplete(() => { ResumeMovement(isFood, returnObj); });

        // Twenty reaction particles spaced 0.05 s apart, spread over 0.95 s.
        for (int i = 0; i < 20; i++)
        {
            SpawnReaction(type, (i * 0.05f));
        }

        if (isFood)
        {
            for (int i = 0; i < 20; i++)
            {
                SpawnCrumbs((i * 0.05f));
            }
        }
    }

    /// <summary>
    /// Reverses the bubble animation and unlocks PlayReaction. go holds the bubble locally so the
    /// destroy callback still has it after bubble is set to null.
    /// </summary>
    void ResumeMovement(bool isFood, GameObject returnObj)
    {
        GameObject go = bubble;

        Transform bubble1 = go.transform.Find("Holder1/Bubble");
        Transform bubble2 = go.transform.Find("Holder2/Bubble");
        Transform bubble3 = go.transform.Find("Holder3/Bubble");

        float bubbleTime = 0.25f;
        bubble3.DOLocalMove(new Vector3(0, 100, 0), bubbleTime).SetEase(Ease.InSine);
        bubble3.DOScale(Vector3.zero, bubbleTime).SetEase(Ease.InSine);

        // Shrink order runs opposite to the grow order: Holder3 first, then Holder2 after 0.0625
        // s, then Holder1 after 0.125 s.
        bubble2.DOLocalMove(new Vector3(0, 100, 0), bubbleTime).SetEase(Ease.InSine).SetDelay(bubbleTime * 0.25f);
        bubble2.DOScale(Vector3.zero, bubbleTime).SetEase(Ease.InSine).SetDelay(bubbleTime * 0.25f);

        bubble1.DOLocalMove(new Vector3(0, 100, 0), bubbleTime).SetEase(Ease.InSine).SetDelay(bubbleTime * 0.5f);
        bubble1.DOScale(Vector3.zero, bubbleTime).SetEase(Ease.InSine).OnComplete(() => { DestroyObject(go); }).SetDelay(bubbleTime * 0.5f);

        bubble = null;

        // Thrown object can continue toy logic for a moment
        if (returnObj != null)
        {
            // The thrown object becomes a small physics body with strong gravity, and the floor is
            // reset at its x. isReacting stays true here until ResumeToy runs.
            returningObj = returnObj;
            Floor.GetComponent<FetchGameMovingFloor>().Reset(returnObj.transform.position.x);

            returnObj.layer = LayerMask.NameToLayer("Physics");
            returnObj.transform.localScale = Vector3.one * 0.4f;

            CircleCollider2D collider = returnObj.AddComponent<CircleCollider2D>();
            Rigidbody2D rigid = returnObj.AddComponent<Rigidbody2D>();
            rigid.gravityScale = 300;
        }
        else
        {
            ResumeToy();
        }
    }

    // Snap new position to item X each update
    void FollowX(GameObject target, GameObject source)
    {
        CuriousUtilities.SetPosX(target.transform, source.transform.position.x);
    }

    /// <summary>
    /// Ends the reaction state so idle requests can open again, optionally destroys the returned
    /// object, restarts wandering and shows the tray.
    /// </summary>
    public void ResumeToy(GameObject obj = null)
    {
        isReacting = false;
        if (obj != null)
        {
            Destroy(obj);
        }

        NewPosition();
        Tray.ShowTray();
    }

    public void OpenRequestBubble()
    {
        // Returns early when a request bubble already exists or an item is already requested.
        if (requestBubble != null)
        {
            return;
        }

        // Only ask for one at a time
        if (!string.IsNullOrEmpty(requestedItem))
        {
            return;
        }

        // The tray item name doubles as the icon's sprite name.
        requestedItem = Tray.GetRandomItem();

        // Create bubble at toy position
        requestBubble = Instantiate(BubblePrefab);
        requestBubble.name = "Bubble";
        requestBubble.transform.SetParent(transform);
        // Sits at z -5, unlike the reaction bubble's -2.
        requestBubble.transform.localPosition = new Vector3(0, 0, -5);
        requestBubble.transform.localScale = new Vector3(transform.position.x > 0 ? 1 : -1, 1, 1); ;

        // Create elements
        Transform bubble1 = requestBubble.transform.Find("Holder1/Bubble");
        Transform bubble2 = requestBubble.transform.Find("Holder2/Bubble");
        Transform bubble3 = requestBubble.transform.Find("Holder3/Bubble");

        bubble1.localScale = Vector3.zero;
        bubble2.localScale = Vector3.zero;
        bubble3.localScale = Vector3.zero;

        tk2dSprite icon = bubble3.Find("Icon").GetComponent<tk2dSprite>();
        icon.SetSprite(requestedItem);
        // Shrunk to 0.4 and mirrored with the bubble so it reads the right way.
        bubble3.Find("Icon").localScale = new Vector3(requestBubble.transform.localScale.x * 0.4f, 0.4f, 1);

        if (requestedItem == "treat-bone" || requestedItem == "toy-tennisball")
        {
            icon.color = CuriousUtilities.GetRGBColor(225, 225, 255);
        }

        float bubbleTime = 0.5f;

        // Animate them in
        DOTween.Kill(bubble1);
        DOTween.Kill(bubble2);
        DOTween.Kill(bubble3);

        bubble3.DOLocalMoveY(100, bubbleTime).From(true).SetEase(Ease.OutSine);
        bubble3.DOScale(Vector3.one, bubbleTime).SetEase(Ease.OutSine);

        bubble2.DOLocalMoveY(100, bubbleTime).From(true).SetEase(Ease.OutSine).SetDelay(bubbleTime * 0.5f);
        bubble2.DOScale(Vector3.one, bubbleTime).SetEase(Ease.OutSine).SetDelay(bubbleTime * 0.5f);

        bubble1.DOLocalMoveY(100, bubbleTime).From(true).SetEase(Ease.OutSine).SetDelay(bubbleTime * 1f);
        bubble1.DOScale(Vector3.one, bubbleTime).SetEase(Ease.OutSine).SetDelay(bubbleTime * 1f);
    }

    /// <summary>
    /// Snapshots the open request before CloseRequestBubble clears it, restarts the idle count and
    /// picks a new idle wait.
    /// </summary>
    public void ResetRequestBubble()
    {
        lastRequest = requestedItem;

        reactionIdleTimer = 0;
        reactionIdleTime = Random.Range(2f, 5f);
        CloseRequestBubble();
    }

    /// <summary>
    /// Does nothing when no request bubble exists, so requestedItem is cleared only together with
    /// its bubble.
    /// </summary>
    void CloseRequestBubble()
    {
        if (requestBubble == null)
        {
            return;
        }

        requestedItem = string.Empty;

        GameObject go = requestBubble;

        Transform bubble1 = go.transform.Find("Holder1/Bubble");
        Transform bubble2 = go.transform.Find("Holder2/Bubble");
        Transform bubble3 = go.transform.Find("Holder3/Bubble");

        float bubbleTime = 0.25f;
        // Kills unfinished grow tweens so they do not fight the shrink.
        DOTween.Kill(bubble1);
        DOTween.Kill(bubble2);
        DOTween.Kill(bubble3);

        bubble3.DOLocalMove(new Vector3(0, 100, 0), bubbleTime).SetEase(Ease.InSine);
        bubble3.DOScale(Vector3.zero, bubbleTime).SetEase(Ease.InSine);

        bubble2.DOLocalMove(new Vector3(0, 100, 0), bubbleTime).SetEase(Ease.InSine).SetDelay(bubbleTime * 0.25f);
        bubble2.DOScale(Vector3.zero, bubbleTime).SetEase(Ease.InSine).SetDelay(bubbleTime * 0.25f);

        bubble1.DOLocalMove(new Vector3(0, 100, 0), bubbleTime).SetEase(Ease.InSine).SetDelay(bubbleTime * 0.5f);
        bubble1.DOScale(Vector3.zero, bubbleTime).SetEase(Ease.InSine).OnComplete(() => { DestroyObject(go); }).SetDelay(bubbleTime * 0.5f);


        requestBubble = null;
    }

    /// <summary>
    /// Spawns one reaction particle that grows, spins and flies off over a random 2 to 3 s
    /// lifetime, starting after delay. The fade starts a quarter of the way in and lasts another
    /// quarter. For example, a lifetime of 2 with a delay of 0.1 fades from 0.6 s to 1.1 s and is
    /// destroyed at 2.1 s.
    /// </summary>
    void SpawnReaction(string type, float delay)
    {
        GameObject reactionObj = Instantiate(ReactionPrefab);
        reactionObj.name = "Reaction";
        reactionObj.transform.SetParent(transform);
        reactionObj.transform.localPosition = new Vector3(0, 0, 1);
        reactionObj.transform.localScale = Vector3.zero;

        string thumb = string.Empty;
        // An unknown type leaves the sprite name empty.
        switch (type)
        {
            case "happy":
                thumb = "particle-heart";
                break;

            case "grumpy":
                thumb = "particle-mad";
                break;

            case "sad":
                thumb = "particle-face";
                break;
        }

        tk2dSprite sprite = reactionObj.GetComponent<tk2dSprite>();
        sprite.SetSprite(thumb);

        float lifetime = Random.Range(2f, 3f);

        DOTween.ToAlpha(() => sprite.color, x => sprite.color = x, 0, lifetime * 0.25f).SetEase(Ease.OutCubic).SetDelay(delay + lifetime * 0.25f); ;

        reactionObj.transform.DOScale(Vector3.one * Random.Range(0.5f, 1.5f), lifetime).SetEase(Ease.OutCubic).SetDelay(delay);
        reactionObj.transform.DOLocalRotate(new Vector3(0, 0, Random.Range(-360, 360)), lifetime).SetEase(Ease.OutCubic).SetDelay(delay);
        // Vector3.down rotated by an angle from -90° up to 89°, so the particle lands 500 to 1199
        // units away, always below or level with the toy.
        reactionObj.transform.DOLocalMove(Quaternion.Euler(0, 0, Random.Range(-90, 90)) * Vector3.down * Random.Range(500, 1200), lifetime).SetEase(Ease.OutCubic).OnComplete(() => { DestroyObject(reactionObj); }).SetDelay(delay);
    }

    /// <summary>
    /// Plays the toy's child "Crumbs" particle system.
    /// </summary>
    void SpawnCrumbs(float delay)
    {
        ParticleSystem partSystem = transform.Find("Crumbs").GetComponent<ParticleSystem>();
        partSystem.Play();
    }

    void Update()
    {
        if (returningObj != null)
        {
            Tray.DragParticles(returningObj.transform);
        }

        // The idle timer advances only when the section is complete, no reaction is running and
        // the tray is neither grabbing nor throwing. Otherwise it keeps its current value.
        if (SaveManager.CheckSectionComplete("catch") && !isReacting && !Tray.GetGrabbing() && !Tray.GetThrowing())
        {
            reactionIdleTimer += Time.deltaTime;
            if (reactionIdleTimer >= reactionIdleTime)
            {
                reactionIdleTimer = 0;
                OpenRequestBubble();
            }
        }

        // At most one sparkle per frame. Resetting to 0 drops the leftover time, so the real rate
        // is a little under 20 per second.
        spawnTimer += Time.deltaTime;
        if (spawnTimer > spawnTime)
        {
            spawnTimer = 0;
            SpawnParticle();
        }

        spawnRingTimer += Time.deltaTime;
        if (spawnRingTimer > spawnRingTime)
        {
            spawnRingTimer = 0;
            SpawnRing();
        }
    }

    /// <summary>
    /// Clones the child "Circle" in its current state, grows it to 1.25 over 2 s, fades it over the
    /// last second and then destroys it.
    /// </summary>
    void SpawnRing()
    {
        GameObject ring = Instantiate(transform.Find("Circle").gameObject);
        ring.name = "Circle";
        ring.transform.SetParent(transform);
        ring.transform.localPosition = Vector3.zero;

        tk2dSprite sprite = ring.GetComponent<tk2dSprite>();

        DOTween.ToAlpha(() => sprite.color, x => sprite.color = x, 0, 1f).SetEase(Ease.OutCubic).SetDelay(1); ;

        ring.transform.DOScale(Vector3.one * 1.25f, 2f).SetEase(Ease.OutCubic).OnComplete(() => { DestroyObject(ring); });
    }

    /// <summary>
    /// Wrapper for Destroy used by the tween completion callbacks.
    /// </summary>
    void DestroyObject(GameObject obj)
    {
        Destroy(obj);
    }

    /// <summary>
    /// Creates 50 inactive particles under a new root object. SpawnParticle later moves each one
    /// under this toy when it is used.
    /// </summary>
    void CreateSpawnParticlePool()
    {
        currentSpawnParticle = 0;
        GameObject holder = new GameObject("Spawn Particles");
        spawnParticlePool = new GameObject[50];
        for (int i = 0; i < spawnParticlePool.Length; i++)
        {
            GameObject particle = Instantiate(ParticlePrefab);
            particle.transform.SetParent(holder.transform);
            particle.SetActive(false);
            spawnParticlePool[i] = particle;
        }
    }

    /// <summary>
    /// Takes the next pooled particle in round-robin order, so the 51st spawn reuses the first.
    /// </summary>
    void SpawnParticle()
    {
        GameObject part = spawnParticlePool[currentSpawnParticle];
        currentSpawnParticle++;
        if (currentSpawnParticle >= spawnParticlePool.Length)
        {
            currentSpawnParticle = 0;
        }

        // The scale and move tweens target the transform, but the alpha tween targets a getter and
        // setter, so it can only be found by the instance-ID id set below. Both kinds are killed
        // so an old tween cannot overwrite the reused particle.
        DOTween.Kill(part.transform);
        DOTween.Kill(part.GetInstanceID());

        part.SetActive(true);
        part.name = "Particle";

        part.transform.SetParent(transform);
        part.transform.localPosition = new Vector3(0, 0, 1);
        part.transform.localScale = Vector3.zero;

        tk2dSprite sprite = part.GetComponent<tk2dSprite>();
        // The integer Random.Range excludes 5, so the sprite is one of particle1 to particle4.
        sprite.SetSprite("particle" + Random.Range(1, 5));
        // Restores the alpha that the previous fade left at zero.
        sprite.color = CuriousUtilities.GetRGBColor(255, 235, 125, 0.2f);

        // Fades out between 0.25 s and 0.5 s, ending together with the 0.5 s move.
        DOTween.ToAlpha(() => sprite.color, x => sprite.color = x, 0, 0.25f).SetEase(Ease.OutCubic).SetDelay(0.25f).SetId(part.GetInstanceID());

        part.transform.DOScale(Vector3.one * Random.Range(0.25f, 1f), 0.5f).SetEase(Ease.OutCubic);
        part.transform.DOLocalMove(Quaternion.Euler(0, 0, Random.Range(-90, 90)) * Vector3.down * Random.Range(250, 400), 0.5f).SetEase(Ease.OutCubic).OnComplete(() => { DisableSpawnParticle(part); });
    }

    /// <summary>
    /// Returns the particle to the pool; it stays parented under the toy while inactive.
    /// </summary>
    void DisableSpawnParticle(GameObject obj)
    {
        obj.SetActive(false);
    }
}
