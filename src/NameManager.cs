/*
 * Drives a two-column name picker: each column is a vertical wheel of labels built from a fixed
 * word list, and the chosen left and right words combine into the displayed name. On enable, both
 * columns are rebuilt and touch handlers are attached. Each frame, a grabbed column follows the
 * finger and takes the label nearest the Selection marker, while a released column eases until its
 * selected label sits at the content's starting height. Labels are moved from one end of a column
 * to the other as the selection moves, so each list wraps around. Accept records an analytics
 * event, saves the two words for toyId and closes; Cancel only closes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class NameManager : MonoBehaviour {

	/// <summary>
	/// Instantiated once per word; it must carry both a Text and a tk2dUIItem, because population
	/// reads both.
	/// </summary>
	public GameObject NamePrefab;

	/// <summary>
	/// Buttons that scale down while pressed; the ones whose GameObject is named Accept or Cancel
	/// also trigger the actions in HandleUp.
	/// </summary>
	public tk2dUIItem[] items;
	/// <summary>
	/// Drag surface for the left column; its Touch position drives the scroll while it is grabbed.
	/// </summary>
	public tk2dUIItem LeftScroller;
	public tk2dUIItem RightScroller;

	public Transform LeftContent;
	public Transform RightContent;

	public Text FinalName;

	/// <summary>
	/// Key passed to ToyManager when the chosen name is saved.
	/// </summary>
	public string toyId;

	/// <summary>
	/// Chooses the title text and is passed on when the picker closes.
	/// </summary>
	public bool isNewDog = false;

	/// <summary>
	/// True between a press and a release on LeftScroller; Update uses it to choose between
	/// following the finger and snapping.
	/// </summary>
	private bool leftGrab;
	/// <summary>
	/// Set once a drag moves at least 30 world units vertically, so the label tap that ends the
	/// gesture is ignored.
	/// </summary>
	private bool leftScrolled;
	/// <summary>
	/// Content Y captured in Awake. A label is centred when the content sits at this value minus
	/// the label's local Y.
	/// </summary>
	private float leftContentStart;
	/// <summary>
	/// Lerp rate while dragging; the snap after release uses a slower fixed rate of 5.
	/// </summary>
	private float dragSpeed = 20;

	private Vector3 startLeftPosition = Vector3.zero;
	private Vector2 startLeftMousePosition = Vector2.zero;

	private List<Transform> leftObjects;
	/// <summary>
	/// Local Y of the label last treated as selected. The gap to a new selection, counted in
	/// 125-unit rows, is how many labels get recycled.
	/// </summary>
	private float prevSelectedLeft;

	private bool rightGrab;
	private bool rightScrolled;
	private float rightContentStart;

	private Vector3 startRightPosition = Vector3.zero;
	private Vector2 startRightMousePosition = Vector2.zero;

	private List<Transform> rightObjects;
	private float prevSelectedRight;

	/// <summary>
	/// Always compared with labels in upper case, so both the mixed-case default and a word taken
	/// from a label (already upper case) match.
	/// </summary>
	public string selectedLeftName = "Proto";
	/// <summary>
	/// Only used to set the starting prevSelectedLeft in PopulateLeft; if it matches no entry,
	/// prevSelectedLeft keeps its previous value.
	/// </summary>
	private string defaultLeftName = "Proto";
	private string[] LeftNames = {

		"Snuggly",
		"Jokester",

		"Crusin'",

		"Cuddly",

		"Brainy",

		"Proto",

		"Sweetie",

		"Sneaky",

		"Prankster",

		"Lovable"

	};

	/// <summary>
	/// Right-column counterparts of the left fields above.
	/// </summary>
	public string selectedRightName = "Max";
	private string defaultRightName = "Max";
	private string[] RightNames = {

		"Baxter",
		"Bella",

		"Jack",

		"Emma",

		"Cody",
		"Penny",

		"Cooper",
		"Madison",

		"Max",

		"Bailey",

		"Sadie",
		"Scottie",

		"Pete",

		"Lola"

	};

	void Awake () {

		// Read before any population, so these are the layout's own heights; PopulateLeft,
		// PopulateRight, FindLeft and FindRight all measure from them.
		leftContentStart = LeftContent.localPosition.y;
		rightContentStart = RightContent.localPosition.y;

	}

	/// <summary>
	/// Requires a child named Title with a Text, and reads isNewDog at call time, so set that
	/// first.
	/// </summary>
	public void UpdateTitle () {

		Text title = transform.Find("Title").GetComponent<Text>();

		if (isNewDog) {

			title.text = "NAME YOUR PUP!";

		} else {

			title.text = "RENAME YOUR PUP!";

		}

	}

	void OnEnable () {

		// Silences the searching loop while the picker is open; OnDisable restores it to volume 1.
		CuriousSound.instance.SetSoundLoopingVolume("searching-loop", 0);

		// Rebuilds both columns before the final name is shown, so labels exist and the content is
		// positioned before any input arrives.
		PopulateLeft();
		PopulateRight();
		UpdateFinalName();

		// Every subscription here is undone in OnDisable, so enabling the picker repeatedly does
		// not stack handlers.
		LeftScroller.OnDownUIItem += HandleLeftDown;
		LeftScroller.OnReleaseUIItem += HandleLeftUp;

		RightScroller.OnDownUIItem += HandleRightDown;
		RightScroller.OnReleaseUIItem += HandleRightUp;

		foreach (var item in items) {

			item.OnDownUIItem += HandleDown;
			item.OnReleaseUIItem += HandleUp;

		}

	}

	void OnDisable () {

		CuriousSound.instance.SetSoundLoopingVolume("searching-loop", 1);

		LeftScroller.OnDownUIItem -= HandleLeftDown;
		LeftScroller.OnReleaseUIItem -= HandleLeftUp;

		RightScroller.OnDownUIItem -= HandleRightDown;
		RightScroller.OnReleaseUIItem -= HandleRightUp;

		foreach (var item in items) {

			item.OnDownUIItem -= HandleDown;
			item.OnReleaseUIItem -= HandleUp;

		}


	}

	void Update () {

		// Runs before the scroll logic, so the colours reflect the selection as it stood at the
		// start of the frame.
		Colorize();

		if (leftGrab) {

			// Picks the label nearest the marker and recycles labels before the content moves this
			// frame.
			SelectLeftName();

			Vector2 clickPoint = (Vector2)Camera.main.ScreenToWorldPoint(LeftScroller.Touch.position);

			// Vertical change since the press. For example, a touch 40 units above its start gives
			// offset.y = -40 and so newPos.y = start.y + 40; the content follows the finger.
			Vector2 offset = startLeftMousePosition - clickPoint;

			Vector3 newPos = new Vector3(startLeftPosition.x, startLeftPosition.y - offset.y, startLeftPosition.z);

			// Beyond 30 units the gesture counts as a scroll, and HandleLeftClick ignores the tap
			// it ends with.
			if (Mathf.Abs(offset.y) >= 30) {

				leftScrolled = true;

			}

			LeftContent.localPosition = Vector3.Lerp(LeftContent.localPosition, newPos, Time.deltaTime * dragSpeed);

		} else {

			Vector3 newPos = LeftContent.localPosition;
			// FindLeft gives the content Y that brings the selected label to the start height; the
			// rate of 5 makes the column settle gently after release.
			newPos.y = FindLeft();

			LeftContent.localPosition = Vector3.Lerp(LeftContent.localPosition, newPos, Time.deltaTime * 5);

		}

		// Same grab and snap handling for the right column.
		if (rightGrab) {

			SelectRightName();

			Vector2 clickPoint = (Vector2)Camera.main.ScreenToWorldPoint(RightScroller.Touch.position);

			Vector2 offset = startRightMousePosition - clickPoint;

			Vector3 newPos = new Vector3(startRightPosition.x, startRightPosition.y - offset.y, startRightPosition.z);

			if (Mathf.Abs(offset.y) >= 30) {

				rightScrolled = true;

			}

			RightContent.localPosition = Vector3.Lerp(RightContent.localPosition, newPos, Time.deltaTime * dragSpeed);

		} else {

			Vector3 newPos = RightContent.localPosition;
			newPos.y = FindRight();

			RightContent.localPosition = Vector3.Lerp(RightContent.localPosition, newPos, Time.deltaTime * 5);

		}

	}

	/// <summary>
	/// Finds the label whose text equals the selected word, recycles labels if that label has
	/// changed rows, and returns leftContentStart minus its local Y. For example, a label at -625
	/// with a start of 0 gives 625, which lifts the label to the start height. With no match, it
	/// returns the start height.
	/// </summary>
	float FindLeft () {

		Text[] childTexts = LeftContent.GetComponentsInChildren<Text>();

		foreach (Text text in childTexts) {

			if (text.text == selectedLeftName.ToUpper()) {

				if (prevSelectedLeft != text.transform.localPosition.y) {

					// Rows moved. For example, going from -625 to -875 gives 250 / 125 = 2 labels
					// to recycle.
					int count = Mathf.RoundToInt(Mathf.Abs(prevSelectedLeft - text.transform.localPosition.y) / 125);

					// A higher label means the selection moved up the list, so labels come from
					// the bottom to the top; otherwise they go from the top to the bottom.
					if (text.transform.localPosition.y > prevSelectedLeft) {

						ShiftLeftUp(count);

					} else {

						ShiftLeftDown(count);

					}

					prevSelectedLeft = text.transform.localPosition.y;

				}

				return leftContentStart - text.transform.localPosition.y;

			}

		}

		return leftContentStart;

	}

	float FindRight () {

		Text[] childTexts = RightContent.GetComponentsInChildren<Text>();

		foreach (Text text in childTexts) {

			if (text.text == selectedRightName.ToUpper()) {

				if (prevSelectedRight != text.transform.localPosition.y) {

					int count = Mathf.RoundToInt(Mathf.Abs(prevSelectedRight - text.transform.localPosition.y) / 125);

					if (text.transform.localPosition.y > prevSelectedRight) {

						ShiftRightUp(count);

					} else {

						ShiftRightDown(count);

					}

					prevSelectedRight = text.transform.localPosition.y;

				}

				return rightContentStart - text.transform.localPosition.y;

			}

		}

		return rightContentStart;

	}

	/// <summary>
	/// Kills any running scale tween first, so it cannot overwrite the 0.9 press scale.
	/// </summary>
	void HandleDown (tk2dUIItem clickedItem) {

		DOTween.Kill(clickedItem.transform);
		clickedItem.transform.localScale = Vector3.one * 0.9f;

	}

	void HandleUp (tk2dUIItem clickedItem) {

		DOTween.Kill(clickedItem.transform);
		// Springs back to full size with overshoot. The switch below then acts on the button's
		// GameObject name.
		clickedItem.transform.DOScale((Vector3.one * 1f), 0.25f).SetEase(Ease.OutBack, 5);

		switch(clickedItem.name) {

			case "Accept":

				string eventName = "Connection - Toy Named";

				Dictionary<string, string> eventParameters = new Dictionary<string, string>();
				// Words are sent in upper case, matching the displayed final name.
				eventParameters.Add ("Left", selectedLeftName.ToUpper());
				eventParameters.Add ("Right", selectedRightName.ToUpper());
				eventParameters.Add ("Combined", selectedLeftName.ToUpper() + " " + selectedRightName.ToUpper());


				AnalyticsManager.TagEvent (eventName, eventParameters);

				CuriousSound.instance.PlaySound("positive-click", 1, 1);

				// Words are passed as stored: the defaults are mixed case, while words picked from
				// labels are upper case.
				ToyManager.instance.UpdateSavedToyName(toyId, selectedLeftName, selectedRightName);

				ToyManager.instance.CloseName(isNewDog);

				break;

			case "Cancel":

				// Closes without saving.
				CuriousSound.instance.PlaySound("descend", 1, 1);

				ToyManager.instance.CloseName(isNewDog);

				break;

		}

	}

	/// <summary>
	/// Clears pairing, disconnects and removes this toy, restores ToyManager's loaded fields to
	/// defaults, deletes all PlayerPrefs, runs CheckAutoOffline and then loads the Hub scene, in
	/// that order.
	/// </summary>
	void ResetToy () {

		print("Reset Toy!");

		MakerAPI.instance.ResetAllPairing();

		ToyManager.instance.ForceDisconnectCurrentToy();
		ToyManager.instance.RemoveToy(toyId);

		ToyManager.instance.didOpenConnect = false;

		ToyManager.instance.LoadedSaveID = "DefaultID";
		ToyManager.instance.LoadedToyID = "DefaultID";
		ToyManager.instance.LoadedProfile = ToyManager.DefaultProfile;
		ToyManager.instance.LoadedGesture = "gesture-v";

		PlayerPrefs.DeleteAll();

		ToyManager.instance.CheckAutoOffline();

		LoaderManager.instance.LoadSceneInstant("Hub");

	}

	/// <summary>
	/// Rebuilds the left column. It resets the content to its start height, destroys the existing
	/// labels, creates one label per word at 125-unit steps downward from 0, then raises the
	/// content so the selected word sits at the start height. For example, Proto, the sixth word,
	/// lands at -625, so the content goes to start + 625.
	/// </summary>
	void PopulateLeft () {

		float startPos = 0;
		float offset = -125;

		CuriousUtilities.SetLocalPosY(LeftContent, leftContentStart);

		Text[] childTexts = LeftContent.GetComponentsInChildren<Text>();

		foreach (Text text in childTexts) { Destroy(text.gameObject); }

		leftObjects = new List<Transform>();

		int count = 0;

		float selectedPosition = 0;

		foreach (string name in LeftNames) {

			GameObject obj = (GameObject)Instantiate(NamePrefab);
			obj.name = "Name";
			obj.transform.SetParent(LeftContent);
			CuriousUtilities.SetLayerRecursive(obj, LeftContent.gameObject.layer);

			obj.transform.localPosition = new Vector3(0, startPos + (offset * count), 0);

			leftObjects.Add(obj.transform);

			tk2dUIItem item = obj.GetComponent<tk2dUIItem>();

			// Each label is newly created, so its tap handler is attached exactly once.
			item.OnClickUIItem += HandleLeftClick;

			Text text = obj.GetComponent<Text>();
			text.text = name.ToUpper();

			// prevSelectedLeft starts at the default word's row, not the selected word's, so if
			// the two differ the first FindLeft or SelectLeftName call recycles labels.
			if (name.ToUpper() == defaultLeftName.ToUpper()) { prevSelectedLeft = obj.transform.localPosition.y; }

			if (name.ToUpper() == selectedLeftName.ToUpper()) { selectedPosition = obj.transform.localPosition.y; }

			count++;

		}

		Vector3 contentPos = LeftContent.localPosition;
		contentPos.y = leftContentStart - selectedPosition;

		LeftContent.localPosition = contentPos;

	}

	/// <summary>
	/// Mirror of PopulateLeft, built from RightNames into RightContent.
	/// </summary>
	void PopulateRight () {

		float startPos = 0;
		float offset = -125;

		CuriousUtilities.SetLocalPosY(RightContent, rightContentStart);

		Text[] childTexts = RightContent.GetComponentsInChildren<Text>();

		foreach (Text text in childTexts) { Destroy(text.gameObject); }

		rightObjects = new List<Transform>();

		int count = 0;

		float selectedPosition = 0;

		foreach (string name in RightNames) {

			GameObject obj = (GameObject)Instantiate(NamePrefab);
			obj.name = "Name";

			obj.transform.SetParent(RightContent);
			CuriousUtilities.SetLayerRecursive(obj, RightContent.gameObject.layer);


			obj.transform.localPosition = new Vector3(0, startPos + (offset * count), 0);

			rightObjects.Add(obj.transform);

			tk2dUIItem item = obj.GetComponent<tk2dUIItem>();

			item.OnClickUIItem += HandleRightClick;

			Text text = obj.GetComponent<Text>();
			text.text = name.ToUpper();

			if (name.ToUpper() == defaultRightName.ToUpper()) { prevSelectedRight = obj.transform.localPosition.y; }

			if (name.ToUpper() == selectedRightName.ToUpper()) { selectedPosition = obj.transform.localPosition.y; }

			count++;

		}

		Vector3 contentPos = RightContent.localPosition;
		contentPos.y = rightContentStart - selectedPosition;

		RightContent.localPosition = contentPos;

	}







	#region LEFT



	/// <summary>
	/// Records the content position and touch point that the drag is measured from, and clears
	/// leftScrolled so each new press starts as a possible tap.
	/// </summary>
	void HandleLeftDown (tk2dUIItem clickedItem) {

		startLeftPosition = LeftContent.localPosition;
		startLeftMousePosition = (Vector2)Camera.main.ScreenToWorldPoint(clickedItem.Touch.position);

		leftGrab = true;
		leftScrolled = false;

	}

	void HandleLeftUp (tk2dUIItem clickedItem) {

		// Hands the column to the snapping branch of Update.
		leftGrab = false;

	}

	void HandleRightDown (tk2dUIItem clickedItem) {

		startRightPosition = RightContent.localPosition;
		startRightMousePosition = (Vector2)Camera.main.ScreenToWorldPoint(clickedItem.Touch.position);

		rightGrab = true;
		rightScrolled = false;

	}

	void HandleRightUp (tk2dUIItem clickedItem) {

		rightGrab = false;

	}

	/// <summary>
	/// Takes the tapped label's text as the selection unless the press became a scroll; the snap in
	/// Update then centres that label.
	/// </summary>
	void HandleLeftClick (tk2dUIItem clickedItem) {

		if (leftScrolled) { return; }

		Text text = clickedItem.GetComponent<Text>();

		selectedLeftName = text.text;

		UpdateFinalName();

	}

	void HandleRightClick (tk2dUIItem clickedItem) {

		if (rightScrolled) { return; }

		Text text = clickedItem.GetComponent<Text>();

		selectedRightName = text.text;

		UpdateFinalName();

	}

	/// <summary>
	/// Moves the bottom label to one row above the top, count times, keeping leftObjects ordered
	/// top to bottom. For example, with the top label at 0, the last label goes to 125 and becomes
	/// index 0.
	/// </summary>
	void ShiftLeftUp (int count) {

		for (int i = count; i > 0; i--) {

			float Y = leftObjects[0].localPosition.y + 125;

			Transform transform = leftObjects[leftObjects.Count - 1];

			leftObjects.Remove(transform);
			leftObjects.Insert(0, transform);

			CuriousUtilities.SetLocalPosY(transform, Y);

		}

	}

	/// <summary>
	/// Reverse of ShiftLeftUp: the top label goes one row below the bottom label and moves to the
	/// end of the list.
	/// </summary>
	void ShiftLeftDown (int count) {

		for (int i = count; i > 0; i--) {

			float Y = leftObjects[leftObjects.Count - 1].localPosition.y - 125;

			Transform transform = leftObjects[0];

			leftObjects.Remove(transform);
			leftObjects.Add(transform);

			CuriousUtilities.SetLocalPosY(transform, Y);

		}

	}

	/// <summary>
	/// Selects the label whose world Y is closest to LeftContent's sibling named Selection; on a
	/// tie the earlier child wins, because the comparison is strict. It then recycles labels by the
	/// number of rows moved and refreshes the final name.
	/// </summary>
	void SelectLeftName () {

		Transform selection = null;

		Text[] childTexts = LeftContent.GetComponentsInChildren<Text>();

		float shortestDist = Mathf.Infinity;

		foreach (Text text in childTexts) {

			float dist = Mathf.Abs(text.transform.position.y - LeftContent.transform.parent.Find("Selection").position.y);

			if (dist < shortestDist) {

				shortestDist = dist;

				selectedLeftName = text.text;
				selection = text.transform;

			}

		}

		if (prevSelectedLeft != selection.localPosition.y) {

			int count = Mathf.RoundToInt(Mathf.Abs(prevSelectedLeft - selection.localPosition.y) / 125);

			if (selection.localPosition.y > prevSelectedLeft) {

				ShiftLeftUp(count);

			} else {

				ShiftLeftDown(count);

			}

			prevSelectedLeft = selection.localPosition.y;

		}

		UpdateFinalName();

	}

	/// <summary>
	/// Right-column counterpart of ShiftLeftUp.
	/// </summary>
	void ShiftRightUp (int count) {

		for (int i = count; i > 0; i--) {

			float Y = rightObjects[0].localPosition.y + 125;

			Transform transform = rightObjects[rightObjects.Count - 1];

			rightObjects.Remove(transform);
			rightObjects.Insert(0, transform);

			CuriousUtilities.SetLocalPosY(transform, Y);

		}

	}

	/// <summary>
	/// Right-column counterpart of ShiftLeftDown.
	/// </summary>
	void ShiftRightDown (int count) {

		for (int i = count; i > 0; i--) {

			float Y = rightObjects[rightObjects.Count - 1].localPosition.y - 125;

			Transform transform = rightObjects[0];

			rightObjects.Remove(transform);
			rightObjects.Add(transform);

			CuriousUtilities.SetLocalPosY(transform, Y);

		}

	}

	/// <summary>
	/// Right-column counterpart of SelectLeftName, measured against RightContent's Selection
	/// sibling.
	/// </summary>
	void SelectRightName () {

		Transform selection = null;

		Text[] childTexts = RightContent.GetComponentsInChildren<Text>();

		float shortestDist = Mathf.Infinity;

		foreach (Text text in childTexts) {

			float dist = Mathf.Abs(text.transform.position.y - RightContent.transform.parent.Find("Selection").position.y);

			if (dist < shortestDist) {

				shortestDist = dist;

				selectedRightName = text.text;
				selection = text.transform;

			}

		}

		if (prevSelectedRight != selection.localPosition.y) {

			int count = Mathf.RoundToInt(Mathf.Abs(prevSelectedRight - selection.localPosition.y) / 125);

			if (selection.localPosition.y > prevSelectedRight) {

				ShiftRightUp(count);

			} else {

				ShiftRightDown(count);

			}

			prevSelectedRight = selection.localPosition.y;

		}

		UpdateFinalName();

	}

	/// <summary>
	/// Called every frame while dragging, so the scroll sound plays only when the combined text
	/// actually changes.
	/// </summary>
	void UpdateFinalName () {

		string name = selectedLeftName.ToUpper() + " " + selectedRightName.ToUpper();

		if (FinalName.text != name) {

			CuriousSound.instance.PlaySound("scroll", 1, 1);
			FinalName.text = name;

		}

	}

	/// <summary>
	/// Each frame eases every label's colour toward the highlight if its text equals the selected
	/// word, and toward grey otherwise. At 60 fps each step covers about a sixth of the remaining
	/// difference.
	/// </summary>
	void Colorize () {

		float lerpSpeed = 10f;

		Text[] childTexts = LeftContent.GetComponentsInChildren<Text>();

		foreach (Text text in childTexts) {

			if (text.text == selectedLeftName.ToUpper()) {

				Color color = CuriousUtilities.GetRGBColor(0, 176, 235, 1);
				text.color = Color.Lerp(text.color, color, Time.deltaTime * lerpSpeed);

			} else {

				Color color = CuriousUtilities.GetRGBColor(154, 154, 154, 1);
				text.color = Color.Lerp(text.color, color, Time.deltaTime * lerpSpeed);

			}

		}

		childTexts = RightContent.GetComponentsInChildren<Text>();

		foreach (Text text in childTexts) {

			if (text.text == selectedRightName.ToUpper()) {

				Color color = CuriousUtilities.GetRGBColor(0, 176, 235, 1);
				text.color = Color.Lerp(text.color, color, Time.deltaTime * lerpSpeed);

			} else {

				Color color = CuriousUtilities.GetRGBColor(154, 154, 154, 1);
				text.color = Color.Lerp(text.color, color, Time.deltaTime * lerpSpeed);

			}

		}

	}

	#endregion

}
