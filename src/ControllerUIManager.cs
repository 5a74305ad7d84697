/*
 * Drives the on-screen remote for the toy dog: two vertical sticks set motor power, a color wheel
 * with pattern arrows sets the LED, emotion buttons play response buckets, and touch gestures
 * preview coded sequences. Touch handlers only record which item is held, and Update drags those
 * items each frame, samples the wheel, and every 0.05 s turns stick heights into motor power and
 * sends LED changes. Toy input events light up parts of a dog diagram through self-repeating
 * tweens, while the accelerometer and posture events fill a text readout. Timers shared across
 * these paths grant badges and move the tutorial forward.
 */
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;

using UnityEngine.UI;

public class ControllerUIManager : UIManager
{
	/// <summary>
	/// Set in Awake to the newest instance, so it points at the last manager that woke.
	/// </summary>
	public static ControllerUIManager Instance;
	
	/// <summary>
	/// Each entry pairs a badge with the controls it locks; UpdateLocks needs lockItems to be
	/// non-empty whenever an id is passed, because it reads index 0.
	/// </summary>
	public List<BadgeLock> LockedItems;
	/// <summary>
	/// Items named "LeftStick" and "RightStick" are read by name for motor power, and every item
	/// here springs back to local (0, 0, -0.1) once released.
	/// </summary>
	public tk2dUIItem[] controlItems;

	public Transform NoDogStatus;
	public Transform DogStatus;
	public Text DogStatusText;

	public tk2dUIItem colorWheel;
	public Transform colorSelector;
	public tk2dSprite colorPicked;
	public tk2dUIItem[] colorArrows;

	public Transform Readout;

	public tk2dUIItem gestureItem;
	public Transform trailObject;
	private Transform ClickedGestureItem;
	private Transform ClickedColorItem;

	/// <summary>
	/// Seconds left before the status text returns to "WAITING"; each toy input event resets it to
	/// 1.
	/// </summary>
	private float statusTimer;
	/// <summary>
	/// Holds the sticks being touched right now; it is a list so both sticks can be held at once
	/// under multi-touch.
	/// </summary>
	private List<tk2dUIItem> ClickedControlItems = new List<tk2dUIItem>();

	private bool isGestureRecognized = false;
	private bool isPlayingGesture = false;

	private Vector2 gestureStartPos;
	private float timeSinceInputUpdate;
	/// <summary>
	/// RequestInputState runs only after more than this many seconds have built up, so about once
	/// per second.
	/// </summary>
	private float updateInputInterval = 1f;

	private bool isDriving;
	private float driveTimer;
	/// <summary>
	/// Reset to 5 on every tick that counts as driving, and counted down only while not driving.
	/// </summary>
	private float driveDelay;

	/// <summary>
	/// Set to 5 s by an emotion press; while it is still positive, driving earns the novice-driver
	/// badge.
	/// </summary>
	private float emoteDelay;
	/// <summary>
	/// Set to 3 s by a nose press; an emotion press inside that window earns expert-driver.
	/// </summary>
	private float noseDelay;

	public GestureBehaviour GestureObject;

	private float timeSinceUpdate;
	/// <summary>
	/// Motor, tutorial and LED checks run when more than 0.05 s has built up, and the built-up time
	/// is then used as the step for the delay counters.
	/// </summary>
	private float updateInterval = 0.05f;

	private float lastLeftJoy = 0f;
	private float lastRightJoy = 0f;

	private bool isTutMotor;

	private List<string> DogStatusList = new List<string>();

	/// <summary>
	/// Holds the last RGB sent with alpha forced to 1, so the alpha animation of Blink and Pulse
	/// does not send the LED again on every tick.
	/// </summary>
	private Color lastColor = Color.white;
	/// <summary>
	/// Sampled in Start from the center pixel of the wheel texture, which is the selector's rest
	/// position.
	/// </summary>
	private Color defaultColor = Color.white;

	/// <summary>
	/// Scales stick values with magnitude under 0.5. For example, 0.4 becomes 0.3, while 0.6 is
	/// sent as it is.
	/// </summary>
	private float motorSensitivity = 0.75f;

	/// <summary>
	/// Half-width of the square, in the trail's local units, where a gesture trace may stay;
	/// crossing it ends the trace in Update.
	/// </summary>
	private float gestureBounds = 265f;

	private int currLightPattern;
	/// <summary>
	/// The order is the order the arrows cycle through, and each string must match a
	/// MakerCodingLEDPattern name exactly, because UpdateDogColor parses it.
	/// </summary>
	private string[] lightPatterns = new string[]{ "On", "Blink", "Pulse" };

	#region Callbacks

	protected override void Awake() {
		Instance = this;

		// An empty id applies every lock state at once, with no fade or fanfare, which fits the
		// first setup.
		UpdateLocks(string.Empty);

		base.Awake();
	}

	/// <summary>
	/// Earned badges unlock their items. With an empty id the lock sprite is hidden at once; with
	/// an id, only the matching lock whose items are still disabled fades out over 0.5 s with a
	/// fanfare. Badges not earned keep their lock fully opaque and their items disabled.
	/// </summary>
	public void UpdateLocks(string id = "")
	{
		foreach (BadgeLock item in LockedItems)
		{
			if (!SaveManager.CheckBadgeEarned(item.lockCategory, item.lockID))
			{
				item.lockSprite.color = CuriousUtilities.SetAlpha(item.lockSprite.color, 1f);

				foreach (tk2dUIItem it in item.lockItems)
				{
					it.enabled = false;
				}
			}
			else
			{
				if (!string.IsNullOrEmpty(id))
				{
					// Checking the first item's enabled flag makes a repeated call with the same
					// id do nothing, because that lock has already been opened.
					if (!item.lockItems[0].enabled)
					{
						if (item.lockID == id)
						{
							DOTween.ToAlpha(()=> item.lockSprite.color, x => item.lockSprite.color = x, 0f, 0.5f).SetEase(Ease.OutSine);
							BadgeManager.instance.PlayFanfare(item.lockFanfare.position);

							foreach (tk2dUIItem it in item.lockItems)
							{
								it.enabled = true;
							}
						}
					}
				}
				else
				{
					item.lockSprite.color = CuriousUtilities.SetAlpha(item.lockSprite.color, 0f);

					foreach (tk2dUIItem it in item.lockItems)
					{
						it.enabled = true;
					}
				}
			}
		}
	}

	protected override void OnEnable()
	{
		ToyManager.instance.OnConfirmAccept += ResetTutorial;

		//accel
		MakerAPI.instance.toyInput.OnGestureState += HandleGestureState;
		MakerAPI.instance.toyInput.OnInputPressed += HandleInputPressed;
		MakerAPI.instance.toyInput.OnInputReleased += HandleInputReleased;

		// Replays the current press state of each input before new events arrive, so the dog
		// diagram matches the toy from the start.
		SetupInputs();
		MakerAPI.instance.toyInput.OnAccelerometerUpdate += HandleAccelerometerUpdate;
		MakerAPI.instance.toyInput.SetAccelerometerReporting(true);

		//Gestures
		GestureBehaviour.OnRecognition += HandleGestureRecognition;

		//Color
		colorWheel.OnDownUIItem += HandleColorDown;
		colorWheel.OnReleaseUIItem += HandleColorUp;

		//Gesture
		gestureItem.OnDownUIItem += HandleGestureDown;
		gestureItem.OnReleaseUIItem += HandleGestureUp;

		// Arrow release is hooked up as well, but HandleArrowUp does nothing; the pattern changes
		// on press.
		foreach (tk2dUIItem it in colorArrows)
		{
			it.OnDownUIItem += HandleArrowDown;
			it.OnReleaseUIItem += HandleArrowUp;
		}

		foreach (tk2dUIItem it in controlItems)
		{
			it.OnDownUIItem += HandleControlDown;
			it.OnReleaseUIItem += HandleControlUp;
		}

		base.OnEnable();
	}

	protected override void OnDisable()
	{
		ToyManager.instance.OnConfirmAccept -= ResetTutorial;

		//accel
		MakerAPI.instance.toyInput.OnGestureState -= HandleGestureState;
		MakerAPI.instance.toyInput.OnInputPressed -= HandleInputPressed;
		MakerAPI.instance.toyInput.OnInputReleased -= HandleInputReleased;

		// Kills the looping diagram tweens; otherwise their OnComplete callbacks would keep
		// calling CheckInputUpdate after the handlers are removed.
		ResetInputs();
		MakerAPI.instance.toyInput.OnAccelerometerUpdate -= HandleAccelerometerUpdate;
		MakerAPI.instance.toyInput.SetAccelerometerReporting(false);

		//Gestures
		GestureBehaviour.OnRecognition -= HandleGestureRecognition;

		//Color
		colorWheel.OnDownUIItem -= HandleColorDown;
		colorWheel.OnReleaseUIItem -= HandleColorUp;

		//Gesture
		gestureItem.OnDownUIItem -= HandleGestureDown;
		gestureItem.OnReleaseUIItem -= HandleGestureUp;

		foreach (tk2dUIItem it in colorArrows)
		{
			it.OnDownUIItem -= HandleArrowDown;
			it.OnReleaseUIItem -= HandleArrowUp;
		}

		foreach (tk2dUIItem it in controlItems)
		{
			it.OnDownUIItem -= HandleControlDown;
			it.OnReleaseUIItem -= HandleControlUp;
		}
		
		// Stops the queue and motors and turns the LED black, so the toy is not left moving or lit
		// once the screen goes away.
		ResetToy();

		base.OnDisable();
	}

	/// <summary>
	/// Runs when the help confirm dialog is accepted. It clears both tutorial sections and reloads
	/// the scene, so Start picks the first tutorial again.
	/// </summary>
	private void ResetTutorial()
	{
		SaveManager.RemoveSectionComplete("controller");
		SaveManager.RemoveSectionComplete("controllergesture");

		LoaderManager.instance.LoadScene("Controller");
	}

	protected override void Start() {

		//wiggle the dog
		MakerAPI.instance.PlayAudioSequence(MakerAudioPhrase.eP2_154_ExcitedHappy_Medium5);

		//check section complete
		if (ToyManager.instance.dogStatus == ToyManager.DogStatus.Connected)
		{
			// A connected dog with the controller section done gets the gesture tutorial only if
			// gesture-v is coded and codingthird is complete. Without the controller section it
			// gets tut-controller-1, and a dog that is not connected gets tut-controller-4.
			if (SaveManager.CheckSectionComplete("controller"))
			{
				if (CodeManager.HasCode("gesture-v") && SaveManager.CheckSectionComplete("codingthird"))
				{
					GameObject gests = GameObject.Find("Gestures");

					TutorialData data = new TutorialData("tut-controllergesture-1");
					data.showBox = false;
					data.showTargets = new GameObject[1]{gests};
					data.clickTarget = new tk2dUIItem[1]{gests.GetComponent<tk2dUIItem>()};
					data.showHand = true;
					data.handPattern = true;
					// The three waypoints trace a V over the Gestures pad: up-left, down, then
					// up-right.
					data.handPatternWaypoints = new Vector2[3]{gests.transform.position + new Vector3(-200f, 150f), gests.transform.position + new Vector3(0f, -250f), gests.transform.position + new Vector3(200f, 150f)};
					TutorialManager.instance.ShowTutorial(data);
				}
			}
			else
			{
				TutorialData data = new TutorialData("tut-controller-1");
				data.boxSize = 1500f;
				data.useGeneralClicker = true;
				TutorialManager.instance.ShowTutorial(data);
			}
		}
		else
		{
			TutorialData data = new TutorialData("tut-controller-4");
			data.boxSize = 1500f;
			data.useGeneralClicker = true;
			TutorialManager.instance.ShowTutorial(data);
		}

		
		//disable interaction
		ToyManager.instance.DisableInteraction();

		//magic fix for getting the real pixel color
		Texture2D wheelTexture = colorWheel.GetComponent<tk2dSpriteFromTexture>().texture as Texture2D;
		// 312 is the center of the wheel texture, the same spot DragItems samples when the
		// selector sits at local (0, 0).
		defaultColor = wheelTexture.GetPixel(312, 312);

		// Multi-touch lets both sticks, or a stick and the wheel, be dragged together.
		tk2dUIManager.Instance.UseMultiTouch = true;

		base.Start();
	}

	private void Update()
	{
		//input update
		if (timeSinceInputUpdate > updateInputInterval)
		{
			MakerAPI.instance.RequestInputState();
			timeSinceInputUpdate = 0f;
		}
		else
		{
			timeSinceInputUpdate += Time.deltaTime;
		}

		//update
		if (timeSinceUpdate > updateInterval)
		{
			//get motor values
			float leftF = 0f;
			float rightF = 0f;

			foreach (tk2dUIItem it in controlItems)
			{
				if (it.name == "LeftStick")
				{
					// DragItems keeps each stick within 175 units of its parent, so this ratio
					// runs from about -1 to 1. For example, a stick at y 87.5 gives 0.5.
					leftF = it.transform.localPosition.y / 175f;
				}

				if (it.name == "RightStick")
				{
					rightF = it.transform.localPosition.y / 175f;
				}

			}

			// Motor commands are sent only when a stick value changed since the last tick, not
			// every 0.05 s.
			if (lastLeftJoy != leftF || lastRightJoy != rightF)
			{
				float finalLeft = leftF;
				float finalRight = rightF;

				//slow 
				if (leftF < 0.5f && leftF > -0.5f)
				{
					finalLeft *= motorSensitivity;
				}

				if (rightF < 0.5f && rightF > -0.5f)
				{
					finalRight *= motorSensitivity;
				}

				MakerAPI.instance.SetMotorsPower(finalLeft, finalRight);
			}

			lastLeftJoy = leftF;
			lastRightJoy = rightF;

			// Driving means either stick is at half power or more, measured before sensitivity
			// scaling.
			if (Mathf.Abs(leftF) >= 0.5f || Mathf.Abs(rightF) >= 0.5f)
			{
				isDriving = true;
				driveDelay = 5f;
			}
			else
			{
				isDriving = false;
			}

			emoteDelay -= timeSinceUpdate;
			noseDelay -= timeSinceUpdate;

			//driving check
			if (isDriving)
			{
				driveTimer += timeSinceUpdate;
				// driveTimer counts only unbroken driving and resets to 0 on any tick below half
				// power, so this badge needs 10 s of steady driving.
				if (driveTimer >= 10)
				{
					BadgeManager.instance.EarnBadge(new BadgeData("controller", "controller-challenge-1"));
				}
				// driveDelay was just set to 5 above, so in practice this only checks whether an
				// emotion was played within the last 5 s.
				if (driveDelay > 0f && emoteDelay > 0f)
				{
					BadgeManager.instance.EarnBadge(new BadgeData("controller", "novice-driver"));
				}
			}
			else
			{
				driveTimer = 0f;
				driveDelay -= timeSinceUpdate;
			}

			//next tut
			if (TutorialManager.instance.GetCurrentTutorial() == "tut-controller-2")
			{
				// isTutMotor is set only here, so the move to tut-controller-3 is scheduled once
				// per scene load; the true argument makes the 2 s delay ignore the time scale.
				if (isDriving && !isTutMotor)
				{
					isTutMotor = true;

					DOVirtual.DelayedCall(2f, delegate {
						NextTut();
					}, true);
				}
			}

			//light
			Color rgb = new Color(colorPicked.color.r, colorPicked.color.g, colorPicked.color.b, 1f);

			if (lastColor != rgb)
			{
				UpdateDogColor();
			}

			lastColor = rgb;

			timeSinceUpdate = 0f;
		}
		else
		{
			timeSinceUpdate += Time.deltaTime;
		}

		if (ToyManager.instance.dogStatus == ToyManager.DogStatus.Connected)
		{
			NoDogStatus.gameObject.SetActive(false);
			DogStatus.gameObject.SetActive(true);

			// Any toy input event sets the timer back to 1, so "WAITING" shows one second after
			// the last event.
			statusTimer -= Time.deltaTime;
			if (statusTimer <= 0f)
			{
				DogStatusText.text = "WAITING";
				DogStatusText.color = CuriousUtilities.GetRGBColor(97f, 116f, 117f, 1f);
			}
		}
		else
		{
			NoDogStatus.gameObject.SetActive(true);
			DogStatus.gameObject.SetActive(false);
			DogStatusText.text = "NO PUP CONNECTED";
			DogStatusText.color = CuriousUtilities.GetRGBColor(153f, 224f, 81f, 1f);

			//update readout
			Text readoutX = Readout.Find("x").GetComponent<Text>();
			Text readoutY = Readout.Find("y").GetComponent<Text>();
			Text readoutZ = Readout.Find("z").GetComponent<Text>();
			Text readoutPosition = Readout.Find("position").GetComponent<Text>();

			readoutX.text = "x: -";
			readoutY.text = "y: -";
			readoutZ.text = "z: -";
			readoutPosition.text = "No Pup Connected";
		}

		//update light
		switch (lightPatterns[currLightPattern])
		{
			case "On":
				colorPicked.color = CuriousUtilities.SetAlpha(colorPicked.color, 1f);
				break;
			case "Blink":
				// Time.time * 10 gives a blink period of about 0.63 s, with the preview shown
				// while the sine is positive.
				float sin = Mathf.Sin(Time.time * 10f);

				if (sin > 0f)
				{
					colorPicked.color = CuriousUtilities.SetAlpha(colorPicked.color, 1f);
				}
				else
				{
					colorPicked.color = CuriousUtilities.SetAlpha(colorPicked.color, 0f);
				}
				break;
			case "Pulse":
				// Maps the sine from -1..1 to alpha 0..1 with a period of about 1.26 s. For
				// example, a sine of 0 gives alpha 0.5.
				float pulse = (Mathf.Sin(Time.time * 5f) + 1f) * 0.5f;
				colorPicked.color = CuriousUtilities.SetAlpha(colorPicked.color, pulse);
				break;
		}

		// Compares the picked colour without the alpha that the Blink preview animates.
		if (lightPatterns[currLightPattern] == "Blink" && CuriousUtilities.SetAlpha(colorPicked.color, defaultColor.a) != defaultColor && CuriousUtilities.SetAlpha(colorPicked.color, 1f) != Color.white)
		{
			BadgeManager.instance.EarnBadge(new BadgeData("controller", "pro-driver"));
		}

		DragItems();

		if (GestureObject.isEnabled)
		{
			// The trail follows the finger in DragItems, and leaving the ±265 square ends the
			// trace as a release would, but no fallback swipe is played.
			if (Mathf.Abs(trailObject.transform.localPosition.x) >= gestureBounds || Mathf.Abs(trailObject.transform.localPosition.y) >= gestureBounds)
			{
				GestureObject.isEnabled = false;
				GestureObject.ClearGesture();
				trailObject.GetComponent<TrailRenderer>().time = 0f;
				trailObject.GetComponent<RadiateRings>().StopRings();

				ClickedGestureItem = null;
			}
		}
	}
	#endregion

	#region Handling
	/// <summary>
	/// Only the named buttons get extra handling here; every item, named or not, is then passed to
	/// the base handler.
	/// </summary>
	protected override void HandleUp(tk2dUIItem clickedItem)
	{
		switch (clickedItem.name)
		{
			case "BackButton":
				CuriousSound.instance.PlaySound("exit");
				LoaderManager.instance.LoadScene("Hub");
				break;
			//setting
			case "HelpButton":
				CuriousSound.instance.PlaySound("positive-click");
				ToyManager.instance.OpenConfirm("Replay Controller Tutorial?");
				break;
			// Pressed within 3 s of the nose, it earns expert-driver. It also starts the 5 s emote
			// window that novice-driver checks while driving.
			case "EmotionButton":
				if (noseDelay > 0f)
				{
					BadgeManager.instance.EarnBadge(new BadgeData("controller", "expert-driver"));
				}
				emoteDelay = 5f;

				CuriousSound.instance.PlaySound("grab");
				PlayEffect(clickedItem.GetComponent<tk2dSprite>());
				ResetPlayingGesture();
				// ResetControls also sets the light pattern back to "On" and re-centers the
				// selector, so an emotion clears the user's color choice.
				ResetControls();

				//current string
				string name = clickedItem.transform.Find("Icon").GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;

				// The icon's sprite name plus "_medium" must name a MakerResponseBucket member, or
				// Enum.Parse throws.
				MakerResponseBucket bucket = (MakerResponseBucket)System.Enum.Parse(typeof(MakerResponseBucket), name + "_medium");
				MakerAPI.instance.PlayResponseBucket(bucket);

				AnalyticsManager.TagEvent("Controller - Emotion Input", new Dictionary<string, string> { { "Type", name } });

				// This check uses codingsecond, while Start checks codingthird before offering the
				// same gesture tutorial.
				if (TutorialManager.instance.GetCurrentTutorial() == "tut-controller-3")
				{
					if (CodeManager.HasCode("gesture-v") && SaveManager.CheckSectionComplete("codingsecond"))
					{
						GameObject gests = GameObject.Find("Gestures");

						TutorialData data = new TutorialData("tut-controllergesture-1");
						data.delay = 2f;
						data.showBox = false;
						data.showTargets = new GameObject[1]{gests};
						data.clickTarget = new tk2dUIItem[1]{gests.GetComponent<tk2dUIItem>()};
						data.showHand = true;
						data.handPattern = true;
						data.handPatternWaypoints = new Vector2[3]{gests.transform.position + new Vector3(-200f, 150f), gests.transform.position + new Vector3(0f, -250f), gests.transform.position + new Vector3(200f, 150f)};
						TutorialManager.instance.ShowTutorial(data);
					}
					else
					{
						TutorialManager.instance.HideTutorial();
					}
				}
				break;
		}

		base.HandleUp(clickedItem);
	}

	private void ResetToy()
	{
		MakerAPI.instance.sequenceQueue.StopAndClear();
		MakerAPI.instance.StopMotors();
		MakerAPI.instance.StopLEDPattern();
		MakerAPI.instance.SetLED(Color.black);
	}

	/// <summary>
	/// Runs 2 s after driving starts in tut-controller-2; it re-centers the sticks, then points the
	/// hand at the first button under Bottom/Buttons.
	/// </summary>
	private void NextTut()
	{
		ResetControls();

		GameObject bottom = GameObject.Find("Bottom");
		GameObject label = bottom.transform.Find("Buttons").GetChild(0).gameObject;

		TutorialData data = new TutorialData("tut-controller-3");
		data.delay = 2f;
		data.showBox = false;
		data.showTargets = new GameObject[1]{bottom};
		data.clickTarget = new tk2dUIItem[1]{label.GetComponent<tk2dUIItem>()};
		data.showHand = true;
		data.handStart = label.transform;
		TutorialManager.instance.ShowTutorial(data);
	}

	/// <summary>
	/// Spawns a copy of the sprite 2 units lower on z that grows to a fixed scale of 1.5 and fades
	/// out over animTime. Its scale OnComplete destroys it, so a second tween on the same object
	/// stops.
	/// </summary>
	private void PlayEffect(tk2dSprite mimic, float animTime = 0.25f)
	{
		GameObject eff = new GameObject("Effect");
		eff.transform.position = new Vector3(mimic.transform.position.x, mimic.transform.position.y, mimic.transform.position.z-2f);
		eff.transform.localScale = mimic.transform.localScale;

		eff.transform.DOScale(Vector3.one * 1.5f, animTime).SetEase(Ease.OutCubic).OnComplete(delegate{
			DestroyEffect(eff);
		});

		tk2dSprite sprite = eff.AddComponent<tk2dSprite>();
		sprite.SetSprite(mimic.Collection, mimic.spriteId);
		sprite.color = mimic.color;

		DOTween.ToAlpha(()=> sprite.color, x => sprite.color = x, 0f, animTime).SetEase(Ease.OutCubic);
	}

	private void DestroyEffect(GameObject obj)
	{
		Object.Destroy(obj);
	}

	private void UpdateDogColor()
	{
		// Throws if the current pattern name has no matching enum member; the full picked color,
		// with the preview's current alpha, is sent.
		MakerCodingLEDPattern pattern = (MakerCodingLEDPattern)System.Enum.Parse(typeof(MakerCodingLEDPattern), lightPatterns[currLightPattern]);
		MakerAPI.instance.StartLEDPattern(colorPicked.color, pattern, 1f);
	}
	#endregion

	#region Accelerometer
	/// <summary>
	/// Looks up the three labels on each update and writes the raw axis values with default float
	/// formatting.
	/// </summary>
	private void HandleAccelerometerUpdate(Vector3 accel)
	{
		//read out
		Text readoutX = Readout.Find("x").GetComponent<Text>();
		Text readoutY = Readout.Find("y").GetComponent<Text>();
		Text readoutZ = Readout.Find("z").GetComponent<Text>();

		readoutX.text = "x: " + accel.x.ToString();
		readoutY.text = "y: " + accel.y.ToString();
		readoutZ.text = "z: " + accel.z.ToString();
	}

	/// <summary>
	/// Posture states not listed below keep "upright", the initial value.
	/// </summary>
	private void HandleGestureState(MakerToyGestureState state)
	{
		//ui test
		Text readoutPosition = Readout.Find("position").GetComponent<Text>();

		string value = "upright";

		switch (state)
		{
			case MakerToyGestureState.FACE_UP:
				value = "sitting";
				break;
			case MakerToyGestureState.JOLTED:
				value = "jolted";
				break;
			case MakerToyGestureState.LAID_ON_LEFT_SIDE:
			case MakerToyGestureState.LAID_ON_RIGHT_SIDE:
				value = "laying";
				break;
			case MakerToyGestureState.ON_GROUND:
				value = "upright";
				break;
			case MakerToyGestureState.SHAKEN:
				value = "shaken";
				break;
		}

		readoutPosition.text = "<" + value.ToLower() + ">";
	}

	private void SetupInputs()
	{
		// Treats input codes as the integers 0 to count-1, which only matches the enum if its
		// values are contiguous from 0.
		int inputCount = System.Enum.GetValues(typeof(MakerToyInputCode)).Length;
		for (int curr = 0; curr < inputCount; curr++)
		{
			MakerToyInputCode code = (MakerToyInputCode)curr;
			if (MakerAPI.instance.toyInput.InputIsPressed(code))
			{
				HandleInputPressed(code);
			}
			else
			{
				HandleInputReleased(code);
			}
		}
	}

	/// <summary>
	/// Kills both the move tween and the color tween by id, which breaks the OnComplete loop
	/// CheckInputUpdate starts.
	/// </summary>
	private void ResetInputs()
	{
		foreach (Transform child in DogStatus.transform)
		{
			tk2dSprite child_sprite = child.GetComponent<tk2dSprite>();

			DOTween.Kill(child_sprite.transform, false);
			DOTween.Kill(child_sprite.gameObject.GetInstanceID()+"color", false);
		}
	}

	/// <summary>
	/// Nose, Back and Head light up on press, while ears, tail and faceplate light up on release;
	/// HandleInputReleased mirrors this mapping.
	/// </summary>
	private void HandleInputPressed(MakerToyInputCode inputCode)
	{
		switch (inputCode)
		{
			case MakerToyInputCode.Nose:
				StartInputUpdate("Nose");
				noseDelay = 3f;
				break;
			case MakerToyInputCode.LeftEar:
				StopInputUpdate("Left Ear");
				break;
			case MakerToyInputCode.RightEar:
				StopInputUpdate("Right Ear");
				break;
			case MakerToyInputCode.Tail:
				StopInputUpdate("Tail");
				break;
			case MakerToyInputCode.Faceplate:
				StopInputUpdate("Face");
				break;
			case MakerToyInputCode.Back:
				StartInputUpdate("Back");
				break;
			case MakerToyInputCode.Head:
				StartInputUpdate("Head");
				break;
		}
	}

	private void StartInputUpdate(string type)
	{
		// Guards against duplicates so a repeated event does not start a second tween loop for the
		// same part.
		if (DogStatusList.Contains(type))
		{
			return;
		}

		DogStatusList.Add(type);
		UpdateDogStatusText(type, true);

		CheckInputUpdate(type);
	}

	/// <summary>
	/// While the part is in DogStatusList, it shifts its sprite and tweens it green for 0.25 s,
	/// then calls itself from OnComplete to check again. After StopInputUpdate removes the part,
	/// the next completion takes the else branch, so the part returns to rest and grey up to 0.25 s
	/// later. The Face part also shifts the Nose sprite by the same amount.
	/// </summary>
	private void CheckInputUpdate(string type)
	{
		tk2dSprite child_sprite = DogStatus.Find(type).GetComponent<tk2dSprite>();

		if (DogStatusList.Contains(type))
		{
			if (type.Contains("Left Ear"))
			{
				DOTween.Kill(child_sprite.transform, false);
				child_sprite.transform.DOLocalMoveX(-25f, 0.25f).SetEase(Ease.OutCubic);
			}
			else if (type.Contains("Right Ear"))
			{
				DOTween.Kill(child_sprite.transform, false);
				child_sprite.transform.DOLocalMoveX(25f, 0.25f).SetEase(Ease.OutCubic);
			}
			else if (type.Contains("Tail"))
			{
				DOTween.Kill(child_sprite.transform, false);
				child_sprite.transform.DOLocalMoveY(-25f, 0.25f).SetEase(Ease.OutCubic);
			}
			else if (type.Contains("Face"))
			{
				DOTween.Kill(child_sprite.transform, false);
				child_sprite.transform.DOLocalMoveY(10f, 0.25f).SetEase(Ease.OutCubic);

				tk2dSprite child_sprite_head = DogStatus.Find("Nose").GetComponent<tk2dSprite>();

				DOTween.Kill(child_sprite_head.transform, false);
				child_sprite_head.transform.DOLocalMoveY(10f, 0.25f).SetEase(Ease.OutCubic);
			}

			// The color tween is tagged with the instance id so each loop pass, and ResetInputs,
			// can kill the earlier one.
			DOTween.Kill(child_sprite.gameObject.GetInstanceID()+"color", false);
			DOTween.To(()=> child_sprite.color, x => child_sprite.color = x, CuriousUtilities.GetRGBColor(153f, 224f, 81f, 1f), 0.25f).SetEase(Ease.OutCubic).SetId(child_sprite.gameObject.GetInstanceID()+"color").OnComplete(delegate
			{
				CheckInputUpdate(type);
			});
		}
		else
		{
			if (type.Contains("Left Ear") || type.Contains("Right Ear") || type.Contains("Tail") || type.Contains("Face"))
			{
				DOTween.Kill(child_sprite.transform, false);
				child_sprite.transform.DOLocalMove(Vector3.zero, 0.25f).SetEase(Ease.OutCubic);

				if (type.Contains("Face"))
				{
					tk2dSprite child_sprite_head = DogStatus.Find("Nose").GetComponent<tk2dSprite>();

					DOTween.Kill(child_sprite_head.transform, false);
					child_sprite_head.transform.DOLocalMove(Vector3.zero, 0.25f).SetEase(Ease.OutCubic);
				}
			}


			DOTween.Kill(child_sprite.gameObject.GetInstanceID()+"color", false);
			DOTween.To(()=> child_sprite.color, x => child_sprite.color = x, CuriousUtilities.GetRGBColor(97f, 116f, 117f, 1f), 0.25f).SetEase(Ease.OutCubic).SetId(child_sprite.gameObject.GetInstanceID()+"color");
		}
	}

	/// <summary>
	/// Only updates the text and removes the entry; the visual reset waits for the running tween
	/// loop to notice.
	/// </summary>
	private void StopInputUpdate(string type)
	{
		UpdateDogStatusText(type, false);
		DogStatusList.Remove(type);
	}

	private void HandleInputReleased(MakerToyInputCode inputCode)
	{
		switch (inputCode)
		{
			case MakerToyInputCode.Nose:
				StopInputUpdate("Nose");
				break;
			case MakerToyInputCode.LeftEar:
				StartInputUpdate("Left Ear");
				break;
			case MakerToyInputCode.RightEar:
				StartInputUpdate("Right Ear");
				break;
			case MakerToyInputCode.Tail:
				StartInputUpdate("Tail");
				break;
			case MakerToyInputCode.Faceplate:
				StartInputUpdate("Face");
				break;
			case MakerToyInputCode.Back:
				StopInputUpdate("Back");
				break;
			case MakerToyInputCode.Head:
				StopInputUpdate("Head");
				break;
		}
	}

	private void UpdateDogStatusText(string type, bool isPressed)
	{
		// Ears, tail and face show ON or OFF, while every other part shows "ACTIVATED" whether
		// pressed or not. The text is always green, and Update greys it again after 1 s.
		string text = type + "\nACTIVATED";
		Color color = CuriousUtilities.GetRGBColor(153f, 224f, 81f, 1f);
		switch (type)
		{
			case "Left Ear":
				text = type + (isPressed ? "\nON" : "\nOFF");
				break;
			case "Right Ear":
				text = type + (isPressed ? "\nON" : "\nOFF");
				break;
			case "Tail":
				text = type + (isPressed ? "\nON" : "\nOFF");
				break;
			case "Face":
				text = type + (isPressed ? "\nON" : "\nOFF");
				break;
		}

		DogStatusText.text = text;
		DogStatusText.color = color;

		statusTimer = 1f;
	}
	#endregion

	#region Gestures
	private void HandleGestureDown(tk2dUIItem clickedItem)
	{
		GestureObject.isEnabled = true;

		// A trail time of 0.75 s makes the trace visible; setting it to 0 on release removes the
		// trail.
		trailObject.GetComponent<TrailRenderer>().time = 0.75f;
		trailObject.GetComponent<RadiateRings>().StartRings();

		// Saves the start point in world space, which HandleGestureUp uses as the fallback when
		// the shape is not recognized.
		gestureStartPos = Camera.main.ScreenToWorldPoint(gestureItem.Touch.position);

		// Pointing ClickedGestureItem at the trail makes DragItems move the trail to the touch
		// each frame.
		ClickedGestureItem = trailObject;
		// Cleared here so that only a recognition during this touch skips the fallback swipe on
		// release.
		isGestureRecognized = false;
	}

	private void HandleGestureUp(tk2dUIItem clickedItem)
	{
		GestureObject.isEnabled = false;
		GestureObject.ClearGesture();
		trailObject.GetComponent<TrailRenderer>().time = 0f;
		trailObject.GetComponent<RadiateRings>().StopRings();

		if (!isGestureRecognized)
		{
			//calculate swipe direction
			Vector2 clickPos = Camera.main.ScreenToWorldPoint(gestureItem.Touch.position);
			// Uses the absolute vertical distance, so a downward swipe over 100 world units also
			// plays swipe-up; anything shorter, including a sideways drag, plays swipe-right.
			float swipeY = Mathf.Abs(clickPos.y - gestureStartPos.y);

			if (swipeY > 100f)
			{
				PlayGesture("gesture-swipe-up");
			}
			else
			{
				PlayGesture("gesture-swipe-right");
			}

		}

		//clear
		ClickedGestureItem = null;
	}

	private void HandleGestureRecognition(GestureRecognizer.Result result)
	{
		// Only matches scoring 0.85 or more count; lower scores fall through to the swipe fallback
		// on release.
		if (result.Score >= 0.85f)
		{
			isGestureRecognized = true;
			PlayGesture(result.Name);
		}
	}

	/// <summary>
	/// Swaps the gesture sprite, then pops it from scale 0 to 3 over 0.5 s while it fades out in
	/// the second half. Earlier tweens are killed first, so a fast repeat starts over.
	/// </summary>
	private void GestureIconAnimation(string type)
	{
		tk2dSprite graphic = gestureItem.transform.Find("Gesture").GetComponent<tk2dSprite>();
		graphic.SetSprite(type);

		float animTime = 0.5f;

		DOTween.Kill(graphic.gameObject.GetInstanceID()+"alpha", false);
		DOTween.Kill(graphic.transform, false);

		graphic.color = new Color(1f, 1f, 1f, 1f);
		graphic.transform.localScale = Vector3.zero;

		DOTween.ToAlpha(()=> graphic.color, x => graphic.color = x, 0f, animTime*0.5f).SetDelay(animTime*0.5f).SetEase(Ease.OutCubic).SetId(graphic.gameObject.GetInstanceID()+"alpha");
		graphic.transform.DOScale(Vector3.one * 3f, animTime).SetEase(Ease.InOutCubic);
	}

	private void PlayGesture(string type)
	{
		// Gestures the user has not coded are ignored, and none of the state below changes.
		if (!CodeManager.HasCode(type))
		{
			return;
		}

		AnalyticsManager.TagEvent("Controller - Gesture Input", new Dictionary<string, string> { { "Type", type } });

		CuriousSound.instance.PlaySound("ui-click-2", 1f, 1f);

		// Marks the preview as running so the next stick, wheel or emotion touch stops the
		// sequence queue through ResetPlayingGesture.
		isPlayingGesture = true;
		ResetControls();

		//play icon animation
		GestureIconAnimation(type);

		//preview the views
		CodeManager.PreviewCode(type);

		//check tutorial
		if (TutorialManager.instance.GetCurrentTutorial() == "tut-controllergesture-1")
		{
			if (type == "gesture-v")
			{
				TutorialManager.instance.HideTutorial();
			}
		}
	}
	#endregion

	#region Color
	private void HandleColorDown(tk2dUIItem clickedItem)
	{
		ResetPlayingGesture();
		// Only flags the selector for dragging; DragItems moves and clamps it on the following
		// frames.
		ClickedColorItem = colorSelector;
	}

	private void HandleColorUp(tk2dUIItem clickedItem)
	{
		ClickedColorItem = null;
	}
	#endregion

	private void HandleArrowDown(tk2dUIItem clickedItem)
	{
		CuriousSound.instance.PlaySound("color", 1f, 1f);

		switch (clickedItem.name)
		{
			case "Arrow-Up":
				// Up steps back through lightPatterns and wraps from "On" to "Pulse"; Down steps
				// forward and wraps from "Pulse" back to "On".
				currLightPattern--;
				if (currLightPattern < 0)
				{
					currLightPattern = lightPatterns.Length - 1;
				}
				break;
			case "Arrow-Down":
				currLightPattern++;
				if (currLightPattern >= lightPatterns.Length)
				{
					currLightPattern = 0;
				}
				break;
		}

		AnalyticsManager.TagEvent("Controller - Light Input", new Dictionary<string, string> { { "Type", lightPatterns[currLightPattern] } });

		UpdateDogColor();
	}

	private void HandleArrowUp(tk2dUIItem clickedItem)
	{

	}

	private void HandleControlDown(tk2dUIItem clickedItem)
	{
		if (clickedItem.name == "LeftStick")
		{
			CuriousSound.instance.PlaySoundLooping("accel-left", 1f, 0f, 1f);
		}

		if (clickedItem.name == "RightStick")
		{
			CuriousSound.instance.PlaySoundLooping("accel-right", 1f, 0f, 1f);
		}

		AnalyticsManager.TagEvent("Controller - Joystick Input", new Dictionary<string, string> { { "Type", clickedItem.name } });

		ResetPlayingGesture();
		// Stores the touch offset on the ControlItem; DragItems places the stick at the raw touch
		// point on y.
		clickedItem.GetComponent<ControlItem>().dragOffset = Camera.main.ScreenToWorldPoint(clickedItem.Touch.position) - clickedItem.transform.position;
		ClickedControlItems.Add(clickedItem);
	}

	private void HandleControlUp(tk2dUIItem clickedItem)
	{
		if (clickedItem.name == "LeftStick")
		{
			CuriousSound.instance.StopSoundLooping("accel-left");
		}

		if (clickedItem.name == "RightStick")
		{
			CuriousSound.instance.StopSoundLooping("accel-right");
		}

		ClickedControlItems.Remove(clickedItem);
	}

	/// <summary>
	/// Does nothing unless a gesture started the queue, so plain control touches do not clear
	/// sequences they did not start.
	/// </summary>
	private void ResetPlayingGesture()
	{
		if (!isPlayingGesture)
		{
			return;
		}

		isPlayingGesture = false;

		Debug.Log("Reset Gesture");
		MakerAPI.instance.sequenceQueue.StopAndClear();
	}
	
	private void ResetControls()
	{
		Debug.Log("Reset Controls");

		CuriousSound.instance.StopSoundLooping("accel-left");
		CuriousSound.instance.StopSoundLooping("accel-right");

		//reset controls
		ClickedColorItem = null;
		colorSelector.transform.localPosition = new Vector3(0f, 0f, colorSelector.transform.localPosition.z);

		currLightPattern = 0;

		//reset control items
		ClickedControlItems = new List<tk2dUIItem>();
		foreach (tk2dUIItem it in controlItems)
		{
			it.transform.localPosition = new Vector3(0f, 0f, -0.1f);
		}
	}
	#region Dragging

	private void DragItems()
	{
		//gesture
		if (ClickedGestureItem != null)
		{
			Vector3 pos = Camera.main.ScreenToWorldPoint(gestureItem.Touch.position);
			pos.z = ClickedGestureItem.transform.position.z;
			ClickedGestureItem.transform.position = pos;
		}

		//color
		if (ClickedColorItem != null)
		{
			Vector3 pos = Camera.main.ScreenToWorldPoint(colorWheel.Touch.position);
			pos.z = ClickedColorItem.transform.position.z;
			ClickedColorItem.transform.position = pos;

			Vector3 coloritem_local = ClickedColorItem.transform.localPosition;

			// Keeps the selector inside a 240-unit circle around the wheel center. For example,
			// local (300, 0) is pulled back to (240, 0).
			float magnitude = Vector2.Distance(coloritem_local, Vector2.zero);
			if (magnitude > 240f)
			{
				Vector2 limit = (Vector2)coloritem_local - Vector2.zero;
				limit.Normalize();
				limit *= 240f;

				coloritem_local.x = limit.x;
				coloritem_local.y = limit.y;
			}

			ClickedColorItem.transform.localPosition = coloritem_local;
		}

		// The wheel is sampled every frame, whether or not it is being dragged. The offset of
		// 312.5 maps local position to pixel, so a selector at local (100, -50) reads pixel (412,
		// 262).
		Texture2D texture = colorWheel.GetComponent<tk2dSpriteFromTexture>().texture as Texture2D;
		Color pixel = texture.GetPixel(
			(int)(colorSelector.transform.localPosition.x + 312.5f), 
			(int)(colorSelector.transform.localPosition.y + 312.5f)
			);
		
		// Keeps the current alpha so the pattern preview in Update is not overwritten.
		colorPicked.color = new Color(pixel.r, pixel.g, pixel.b, colorPicked.color.a) * 1f;

		foreach (tk2dUIItem it in ClickedControlItems)
		{
			// Removing from the list during foreach is only allowed because break exits before the
			// next step, which would throw; one null is dropped per frame.
			if (it == null)
			{
				ClickedControlItems.Remove(it);
				break;
			}

			ControlItem ci = it.GetComponent<ControlItem>();
			Vector3 pos = Camera.main.ScreenToWorldPoint(it.Touch.position);

			// Sticks move only on y, limited to 175 world units above or below their parent.
			pos.x = it.transform.position.x;
			if (pos.y > it.transform.parent.position.y + 175f)
			{
				pos.y = it.transform.parent.position.y + 175f;
			}

			if (pos.y < it.transform.parent.position.y - 175f)
			{
				pos.y = it.transform.parent.position.y - 175f;
			}

			pos.z = it.transform.position.z;
			it.transform.position = pos;

			float joyVal = it.transform.localPosition.y / 175f;

			if (it.name == "LeftStick")
			{
				// Loop pitch follows how far the stick is pushed, from 0 at center to 1 at either
				// end.
				CuriousSound.instance.SetSoundLoopingPitch("accel-left", Mathf.Abs(joyVal));
			}

			if (it.name == "RightStick")
			{
				CuriousSound.instance.SetSoundLoopingPitch("accel-right", Mathf.Abs(joyVal));
			}
		}

		foreach (tk2dUIItem it in controlItems)
		{
			if (ClickedControlItems.Contains(it))
			{
				continue;
			}

			// Released sticks ease toward center by dt*10 of the remaining distance each frame,
			// about a sixth at 60 fps, and snap to center once within 1 unit.
			it.transform.localPosition = Vector3.Lerp(it.transform.localPosition, new Vector3(0f, 0f, -0.1f), Time.deltaTime*10f);
			if (Mathf.Abs(it.transform.localPosition.y) < 1f)
			{
				it.transform.localPosition = new Vector3(0f, 0f, -0.1f);
			}
		}
	}
	#endregion
}
