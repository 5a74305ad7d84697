/*
 * Builds, edits, saves and plays a grid of hex slots that forms the code sequence for the toy's
 * loaded gesture. Each slot carries a CodingNode with an integer x (column) and y (row: 0 is the
 * core row, positive above, negative below), and is parented to its neighbour one step toward the
 * start node, so a one-tile local offset places it and moving a parent carries everything beyond
 * it. Start creates the play and reset buttons, then loads saved or template JSON or resets to one
 * empty core slot. Edit methods renumber coordinates, then call UpdateNodes to animate positions
 * and UpdateConnections to grow empty slots and connection sprites. SaveCode writes the filled
 * slots to JSON and checks badge rules, while play and stop share isPlayingSequence, colSeq,
 * glowSeq and columnGlow.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using DG.Tweening;
using SimpleJSON;
using UnityEngine.UI;
using System.Linq;
using System;

/// <summary>
/// Every grid query runs GetComponentsInChildren on this transform, so a node takes part only while
/// it sits somewhere below this object; calling SetParent(null) on a node removes it, and
/// everything under it, from all searches at once.
/// </summary>
public class CodingNodes : MonoBehaviour
{
	public GameObject HexPrefab;
	public GameObject NodePrefab;
	public GameObject ResetPrefab;
	public GameObject ConnectionPrefab;
	public GameObject PlayheadPrefab;
	public GameObject GlowPrefab;

	/// <summary>
	/// Local offset between a slot and its parent: core-row slots step right by tileWidth, the
	/// other rows step up or down by tileHeight.
	/// </summary>
	public float tileWidth;
	public float tileHeight;

	public CodingTray Tray;

	public CodingConfirm Confirm;

	[HideInInspector]
	public GameObject startNode;

	/// <summary>
	/// Set in Awake, so the most recently awakened instance wins.
	/// </summary>
	public static CodingNodes instance;
	/// <summary>
	/// Count of filled core columns at the end of the last UpdateConnections; the canvas only
	/// scrolls when this count grows.
	/// </summary>
	private int prevColumns = 0;

	/// <summary>
	/// Counts wand presses since the last ClearNodes; the fourth press and every later one earns a
	/// badge.
	/// </summary>
	private int wandClicks = 0;

	/// <summary>
	/// Created lazily by PlayColumn, faded out by StopAllColumns and set back to null in
	/// DestroyColumnGlow so the next play builds a new one.
	/// </summary>
	private GameObject columnGlow;

	/// <summary>
	/// Toggles the play button between starting and stopping playback; colSeq steps through the
	/// columns and glowSeq moves the column glow.
	/// </summary>
	private bool isPlayingSequence;
	private Sequence colSeq;
	private Sequence glowSeq;

	/// <summary>
	/// Rebuilt by UpdateAvailableNodes as the empty slots whose column still accepts the dragged
	/// hex's code type; ResetAvailableNodes empties it.
	/// </summary>
	[HideInInspector]
	public List<Transform> AvailableNodes = new List<Transform>();

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The start node must exist before anything else, because default and loaded column 0 slots
	/// are parented to it.
	/// </summary>
	private void Start()
	{
		SetupStartingNodes();
		if(SaveManager.CheckSectionComplete("coding"))
		{
			// The coroutine is started by name so that StopCoroutine with the same name can stop a
			// load that is still running.
			StopCoroutine("LoadCode");
			StartCoroutine("LoadCode");
		}
		else
		{
			ResetCode();
		}
	}

	public string GetSelectedGesture()
	{
		return ToyManager.instance.LoadedGesture;
	}

	public void SelectGesture(string type)
	{
		// Saves the outgoing gesture before LoadedGesture changes, so the call applies to the old
		// gesture rather than the new one.
		ToyManager.instance.SaveToyCodeSequence(ToyManager.instance.LoadedGesture, 0);
		ToyManager.instance.LoadedGesture = type;
		ClearNodes();
		StopCoroutine("LoadCode");
		StartCoroutine("LoadCode");
	}

	/// <summary>
	/// The whole grid hangs under the slot at (0,0), so shrinking and destroying that one object
	/// removes every column. Detaching it first takes the old nodes out of all searches right away,
	/// which lets a new grid be built in the same frame while the old one animates out.
	/// </summary>
	private void ClearNodes()
	{
		wandClicks = 0;
		CodingNode coreNode = FindNode(0, 0);
		if(coreNode != null)
		{
			GameObject destroyColumn = coreNode.gameObject;
			coreNode.transform.SetParent(null);
			coreNode.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCubic).OnComplete(() =>
			{
				DestroyObject(destroyColumn);
			});
		}
	}

	//Reset the current code gesture
	public void ResetCode()
	{
		// Order matters: the old grid is detached first, so SaveCode only sees the fresh empty
		// slot and writes a JSON object with no entries, which clears the gesture's saved code.
		string toyId = ToyManager.instance.LoadedSaveID;

		string folderPath = Application.persistentDataPath + "/localuser/" + toyId + "/coding";
		string codeName = ToyManager.instance.LoadedGesture;

		ClearNodes();
		SetupDefaultNodes();
		ResetAvailableNodes();
		SaveCode();
	}

	//Load the current code gesture
	private IEnumerator LoadCode()
	{
		tk2dUIManager.Instance.InputEnabled = false;

		Tray.ResetCanvas();

		string toyId = ToyManager.instance.LoadedSaveID;

		string folderPath = Application.persistentDataPath + "/localuser/" + toyId + "/coding";
		if(!Directory.Exists(folderPath))
		{
			Directory.CreateDirectory(folderPath);
		}

		string codeName = ToyManager.instance.LoadedGesture;
		if(File.Exists(folderPath + "/" + codeName + ".json"))
		{
			JSONNode json = JSONNode.LoadFromFile(folderPath + "/" + codeName + ".json");
			SendLoadedGesture(json.Childs.Count());
			if(json.Childs.Count() > 0)
			{
				yield return StartCoroutine(ParseCode(json));
			}
			else
			{
				SetupDefaultNodes();
			}
		}
		else
		{
			TextAsset asset = Resources.Load<TextAsset>("Templates/Coding/" + codeName);
			if(asset != null)
			{
				JSONNode json = JSON.Parse(asset.text);
				SendLoadedGesture(json.Childs.Count());
				if(json.Childs.Count() > 0)
				{
					yield return StartCoroutine(ParseCode(json));
				}
				else
				{
					SetupDefaultNodes();
				}
			}
			else
			{
				SendLoadedGesture(0);
				SetupDefaultNodes();
			}
		}

		ResetAvailableNodes();
		tk2dUIManager.Instance.InputEnabled = true;
	}

	/// <summary>
	/// Sends an analytics event with the gesture name and the number of saved nodes, using 0 when
	/// no source exists.
	/// </summary>
	private void SendLoadedGesture(int count)
	{
		string eventName = "Coding - Loaded Gesture";
		Dictionary<string, string> eventData = new Dictionary<string, string>();
		eventData.Add("Gesture", ToyManager.instance.LoadedGesture);
		eventData.Add("Node Count", count.ToString());
		AnalyticsManager.TagEvent(eventName, eventData);
	}

	/// <summary>
	/// Relies on each node's parent appearing earlier in the JSON, because CreateAutoNode looks up
	/// the neighbour toward the core or start node when it places a slot. One node is built per
	/// frame, and UpdateConnections runs once at the end to add empty slots and connection sprites
	/// around the loaded hexes.
	/// </summary>
	private IEnumerator ParseCode(JSONNode json)
	{
		foreach(JSONNode node in json.Childs)
		{
			CodingNode nodeInfo = CreateAutoNode(node["x"].AsInt, node["y"].AsInt);
			Tray.CreateGridHex(nodeInfo, node["code"].Value, node["dog"].Value, node["node"].Value, node["pattern"].Value);
			yield return null;
		}

		UpdateConnections();
	}

	//Save the current code gesture
	public void SaveCode()
	{
		string toyId = ToyManager.instance.LoadedSaveID;

		string folderPath = Application.persistentDataPath + "/localuser/" + toyId + "/coding";
		if(!Directory.Exists(folderPath))
		{
			Directory.CreateDirectory(folderPath);
		}

		string codeName = ToyManager.instance.LoadedGesture;

		int count = 0;
		JSONClass json = new JSONClass();
		foreach(CodingNode c in GetComponentsInChildren<CodingNode>())
		{
			if(c.transform.Find("Hex"))
			{
				string key = "Node" + count;
				HexInfo hex = c.transform.Find("Hex").GetComponent<HexInfo>();
				json[key]["x"].AsInt = c.x;
				json[key]["y"].AsInt = c.y;
				json[key]["code"] = hex.CodeType;
				json[key]["dog"] = hex.DogType;
				json[key]["node"] = hex.NodeType;
				json[key]["pattern"] = hex.PatternType;
				count++;
			}
		}

		json.SaveToFile(folderPath + "/" + codeName + ".json");
		ToyManager.instance.SaveToyCodeSequence(json, codeName, 5);

		// Indexing by x means every saved x must be below CodeManager.maxColumns; CreateNode and
		// CleanNodes keep nodes inside that range.
		List<JSONNode>[] SortedColumns = new List<JSONNode>[CodeManager.maxColumns];
		for(int i = 0; i < SortedColumns.Length; i++)
		{
			SortedColumns[i] = new List<JSONNode>();
		}

		foreach(JSONNode node in json.Childs)
		{
			int x = node["x"].AsInt;
			SortedColumns[x].Add(node);
		}

		bool LCD = false;
		bool Light = false;
		bool Motion = false;
		bool Sound = false;

		List<string> Colors = new List<string>() { "White", "Yellow", "Green", "Blue", "Purple", "Pink", "Red", "Orange" };
		List<int> CoreColumns = new List<int>();

		for(int i = 0; i < SortedColumns.Length; i++)
		{
			List<JSONNode> column = SortedColumns[i];
			if(column.Count > 0)
			{
				// A column holding four or more hexes counts as a core column; three such columns
				// earn a challenge badge.
				if(column.Count >= 4 && !CoreColumns.Contains(i))
				{
					CoreColumns.Add(i);
				}

				// Fires for any hex in column index 4 or later (the fifth column), and index 9 or
				// later for the next badge.
				if(i >= 4)
				{
					BadgeManager.instance.EarnBadge(new BadgeData("coding", "novice-coder"));
				}

				if(i >= 9)
				{
					BadgeManager.instance.EarnBadge(new BadgeData("coding", "coding-challenge-3"));
				}

				// Forward motion in one column followed by backward motion plus any sound in the
				// next column. CheckColumn returns false past the last column, so i + 1 and i + 2
				// are safe at the end.
				if(CheckColumn(SortedColumns, i, new List<CheckNode>() { new CheckNode("Motion", "Forward", "") }))
				{
					if(CheckColumn(SortedColumns, i + 1, new List<CheckNode>() { new CheckNode("Motion", "Backward", ""), new CheckNode("Sound", "", "") }))
					{
						BadgeManager.instance.EarnBadge(new BadgeData("coding", "coding-challenge-2"));
					}
				}

				// Three faces in consecutive columns, in this order, starting at column i.
				if(CheckColumn(SortedColumns, i, new List<CheckNode>() { new CheckNode("LCD", "Sad", "") }))
				{
					if(CheckColumn(SortedColumns, i + 1, new List<CheckNode>() { new CheckNode("LCD", "Confused", "") }))
					{
						if(CheckColumn(SortedColumns, i + 2, new List<CheckNode>() { new CheckNode("LCD", "AffectionateEyes", "") }))
						{
							BadgeManager.instance.EarnBadge(new BadgeData("coding", "coding-challenge-7"));
						}
					}
				}

				// Each light colour found in this column is crossed off the list. After RemoveAt
				// the index is stepped back, so the next colour, which has shifted into slot j, is
				// still checked; for example, finding White at j = 0 leaves Yellow at index 0, and
				// it is tested next.
				for(int j = 0; j < Colors.Count; j++)
				{
					if(CheckColumn(SortedColumns, i, new List<CheckNode>() { new CheckNode("Light", Colors[j], "") }))
					{
						Colors.RemoveAt(j);
						j--;
					}
				}

				// An empty string matches any value in CheckColumn's Contains test, so these four
				// checks only ask whether the column has a hex of that code type.
				if(CheckColumn(SortedColumns, i, new List<CheckNode>() { new CheckNode("Light", "", "") }))
				{
					Light = true;
				}

				if(CheckColumn(SortedColumns, i, new List<CheckNode>() { new CheckNode("Motion", "", "") }))
				{
					Motion = true;
				}

				if(CheckColumn(SortedColumns, i, new List<CheckNode>() { new CheckNode("Sound", "", "") }))
				{
					Sound = true;
				}

				if(CheckColumn(SortedColumns, i, new List<CheckNode>() { new CheckNode("LCD", "", "") }))
				{
					LCD = true;
				}
			}
		}

		if(LCD && Light && Motion && Sound)
		{
			BadgeManager.instance.EarnBadge(new BadgeData("coding", "pro-coder"));
		}

		if(CoreColumns.Count >= 3)
		{
			BadgeManager.instance.EarnBadge(new BadgeData("coding", "coding-challenge-1"));
		}

		// Every one of the eight colours has been used in some column.
		if(Colors.Count <= 0)
		{
			BadgeManager.instance.EarnBadge(new BadgeData("coding", "coding-challenge-6"));
		}

		bool allGesturesCoded = true;
		// Expert badge only when CodeManager reports code for every gesture the toy has; the first
		// gesture without code ends the loop.
		foreach(string gesture in ToyManager.instance.gestures)
		{
			if(!CodeManager.HasCode(gesture))
			{
				allGesturesCoded = false;
				break;
			}
		}

		if(allGesturesCoded)
		{
			BadgeManager.instance.EarnBadge(new BadgeData("coding", "expert-coder"));
		}
	}

	/// <summary>
	/// Returns false for a column index past the array or an empty column. Otherwise it counts
	/// every (criterion, hex) pair whose code, node and pattern values each contain the criterion's
	/// strings, and passes when that total reaches the number of criteria.
	/// </summary>
	private bool CheckColumn(List<JSONNode>[] SortedColumns, int i, List<CheckNode> nodes)
	{
		if(SortedColumns.Length <= i)
		{
			return false;
		}

		if(SortedColumns[i].Count <= 0)
		{
			return false;
		}

		int count = 0;
		foreach(CheckNode node in nodes)
		{
			foreach(JSONNode hex in SortedColumns[i])
			{
				if(hex["code"].Value.Contains(node.Code) && hex["node"].Value.Contains(node.Node) && hex["pattern"].Value.Contains(node.Pattern))
				{
					count++;
				}
			}
		}

		return (count >= nodes.Count);
	}

	//Setup Play and Reset node
	private void SetupStartingNodes()
	{
		startNode = Instantiate(HexPrefab) as GameObject;
		startNode.name = "StartNode";
		startNode.transform.SetParent(transform);
		startNode.transform.localPosition = Vector3.zero;
		startNode.transform.localScale = Vector3.one;
		Destroy(startNode.GetComponent<HexInfo>());
		Destroy(startNode.transform.Find("Border").gameObject);

		tk2dUIItem playButtonUIItem = startNode.GetComponent<tk2dUIItem>();
		playButtonUIItem.OnDownUIItem += HandlePlayDown;
		playButtonUIItem.OnReleaseUIItem += HandlePlayUp;

		tk2dSprite playSprite = startNode.transform.Find("Icon").GetComponent<tk2dSprite>();
		playSprite.SetSprite("hex-play");

		//Playhead
		GameObject playhead = Instantiate(PlayheadPrefab) as GameObject;
		playhead.name = "Playhead";
		playhead.transform.SetParent(startNode.transform);
		// The playhead is placed slightly in front of the button and stays hidden until
		// PlayAllColumns shows it.
		playhead.transform.localPosition = new Vector3(0, 0, -0.3f);
		playhead.transform.localScale = Vector3.one;
		playhead.SetActive(false);

		//Create reset node
		GameObject reset = Instantiate(ResetPrefab) as GameObject;
		reset.name = "Reset";
		reset.transform.SetParent(Tray.CodeCanvas);
		reset.transform.localPosition = new Vector3(0, 0, 1);
		reset.transform.localScale = Vector3.one;

		tk2dUIItem resetButtonUIItem = reset.transform.Find("ResetButton").GetComponent<tk2dUIItem>();
		resetButtonUIItem.OnDownUIItem += HandleResetDown;
		resetButtonUIItem.OnReleaseUIItem += HandleResetRelease;
	}

	//Setup default nodes
	private void SetupDefaultNodes()
	{
		// Creates the first empty core slot next to the start node; CreateNode's special case for
		// (0,0) lets it exist without a filled neighbour.
		CreateNode(startNode.transform, 1, 0, false);
	}

	private void HandleResetDown(tk2dUIItem clickedItem)
	{
		// Pressing reset stops playback at once; the icon shrinks to show the press, and any
		// running bounce tween with the same id is killed so the two do not fight.
		StopAllColumns();

		Transform icon = clickedItem.transform.Find("Icon");

		DOTween.Kill(icon.gameObject.GetInstanceID() + "scale", false);
		icon.localScale = Vector3.one * 0.9f;
	}

	private void HandleResetRelease(tk2dUIItem clickedItem)
	{
		Transform icon = clickedItem.transform.Find("Icon");

		DOTween.Kill(icon.gameObject.GetInstanceID() + "scale", false);
		// The tween id is the icon's instance id joined with "scale", which is the same string the
		// press handlers kill.
		icon.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack, 5).SetId(icon.gameObject.GetInstanceID() + "scale");

		//reset code
		if(CountHexes() > 0)
		{
			Confirm.Open();
			Confirm.gameObject.SetActive(true);
		}
	}

	private int CountHexes()
	{
		int count = 0;
		foreach(CodingNode c in GetComponentsInChildren<CodingNode>())
		{
			if(c.transform.Find("Hex"))
			{
				count++;
			}
		}

		return count;
	}

	/// <summary>
	/// Fills the clicked empty core slot, and possibly slots above and below it, with random hexes.
	/// Some LCD folders and the Blink and Pulse light patterns are offered only after the matching
	/// badges are earned.
	/// </summary>
	private void HandleWandClick(tk2dUIItem clickedItem)
	{
		StopAllColumns();

		wandClicks++;
		if(wandClicks >= 4)
		{
			BadgeManager.instance.EarnBadge(new BadgeData("coding", "coding-challenge-4"));
		}

		AnalyticsManager.TagEvent("Coding - Wand Button Pressed");
		CuriousSound.instance.PlaySound("pop");

		List<string> lcdPatterns = new List<string>() { "Small", "Medium", "Big", "Robot" };

		if(!SaveManager.CheckBadgeEarned("coding", "coding-101"))
		{
			lcdPatterns.Remove("Medium");
		}

		if(!SaveManager.CheckBadgeEarned("coding", "novice-coder"))
		{
			lcdPatterns.Remove("Big");
		}

		if(!SaveManager.CheckBadgeEarned("coding", "pro-coder"))
		{
			lcdPatterns.Remove("Robot");
		}

		List<string> lightPatterns = new List<string>(Tray.lightPatterns);

		if(!SaveManager.CheckBadgeEarned("coding", "expert-coder"))
		{
			lightPatterns.Remove("Blink");
			lightPatterns.Remove("Pulse");
		}

		string lcdType = lcdPatterns[UnityEngine.Random.Range(0, lcdPatterns.Count)];
		string soundType = lcdPatterns[UnityEngine.Random.Range(0, lcdPatterns.Count)];

		// Each manifest is a text asset listing one file name per line; the lists are shuffled by
		// sorting on random keys, and the first entry of each is used.
		TextAsset lcdAsset = Resources.Load<TextAsset>("Icons/Coding/LCD/" + lcdType + "/manifest");
		TextAsset lightAsset = Resources.Load<TextAsset>("Icons/Coding/Light/Default/manifest");
		TextAsset motionAsset = Resources.Load<TextAsset>("Icons/Coding/Motion/Default/manifest");
		TextAsset soundAsset = Resources.Load<TextAsset>("Icons/Coding/Sound/" + soundType + "/manifest");

		List<string> lcd = lcdAsset.text.Trim().Split("\n"[0]).ToList();
		List<string> light = lightAsset.text.Trim().Split("\n"[0]).ToList();
		List<string> motion = motionAsset.text.Trim().Split("\n"[0]).ToList();
		List<string> sound = soundAsset.text.Trim().Split("\n"[0]).ToList();

		lcd = lcd.OrderBy(x => UnityEngine.Random.value).ToList();
		light = light.OrderBy(x => UnityEngine.Random.value).ToList();
		motion = motion.OrderBy(x => UnityEngine.Random.value).ToList();
		sound = sound.OrderBy(x => UnityEngine.Random.value).ToList();

		List<string> list = new List<string>();
		list.Add("LCD/" + lcdType + "/" + lcd[0]);
		list.Add("Light/Default/" + light[0]);
		list.Add("Motion/Default/" + motion[0]);
		list.Add("Sound/" + soundType + "/" + sound[0]);

		// After a shuffle of the four "Type/Folder/File" entries, Random.Range(0, 4) gives 0–3
		// entries to drop from index 1 onward, so the first entry always stays and 1 to 4 hexes
		// are placed. For example, an amount of 2 leaves two entries: a core hex and one at y = 1.
		list = list.OrderBy(x => UnityEngine.Random.value).ToList();

		int amount = UnityEngine.Random.Range(0, 4);
		list.RemoveRange(1,amount);

		//Start insert
		CodingNode currNode = clickedItem.transform.parent.GetComponent<CodingNode>();
		int index = 0;
		while(list.Count > 0)
		{
			string[] info = list[0].Split("/"[0]);
			// The first hex fills the clicked slot itself, and the others go to y = 1, -1 and -2
			// in that order, so each one's neighbour toward the core already exists when
			// CreateAutoNode needs it. The folder name is passed where ParseCode passes the saved
			// "dog" value, and the file extension is stripped from the node name.
			if(index == 0)
			{
				FillNode(currNode.transform);
				Tray.CreateGridHex(currNode, info[0], info[1], Path.GetFileNameWithoutExtension(info[2]), lightPatterns[UnityEngine.Random.Range(0, lightPatterns.Count)]);
			}
			else
			{
				int addY = 0;
				if(index == 1)
				{
					addY = 1;
				}

				if(index == 2)
				{
					addY = -1;
				}

				if(index == 3)
				{
					addY = -2;
				}

				CodingNode node = CreateAutoNode(currNode.x, addY);
				Tray.CreateGridHex(node, info[0], info[1], Path.GetFileNameWithoutExtension(info[2]), lightPatterns[UnityEngine.Random.Range(0, lightPatterns.Count)]);
			}

			list.RemoveAt(0);
			index++;
		}
		//End insert

		UpdateConnections();

		SaveCode();
	}

	private void HandlePlayDown(tk2dUIItem clickedItem)
	{
		tk2dSprite playButton = clickedItem.GetComponent<tk2dSprite>();
		Transform icon = clickedItem.transform.Find("Icon");

		DOTween.Kill(icon.gameObject.GetInstanceID() + "scale", false);
		icon.localScale = Vector3.one * 0.94f;
	}

	/// <summary>
	/// Tags analytics and toggles playback. If the coding tutorial is on step 6, it moves on to
	/// step 7, which StopAllColumns later hides.
	/// </summary>
	private void HandlePlayUp(tk2dUIItem clickedItem)
	{
		AnalyticsManager.TagEvent("Coding - Play Button Pressed");
		CuriousSound.instance.PlaySound("positive-click");

		tk2dSprite playButton = clickedItem.GetComponent<tk2dSprite>();
		Transform icon = clickedItem.transform.Find("Icon");

		DOTween.Kill(icon.gameObject.GetInstanceID() + "scale", false);
		icon.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack, 5).SetId(icon.gameObject.GetInstanceID() + "scale");

		if(!isPlayingSequence)
		{
			PlayAllColumns();
		}
		else
		{
			StopAllColumns();
		}

		if(TutorialManager.instance.GetCurrentTutorial() == "tut-coding-6")
		{
			TutorialData tutorialData = new TutorialData("tut-coding-7");
			tutorialData.showBox = false;
			tutorialData.showFade = false;
			tutorialData.useGeneralClicker = false;
			TutorialManager.instance.ShowTutorial(tutorialData);
		}
	}

	//Create a hex node automatically
	private CodingNode CreateAutoNode(int nodeX, int nodeY)
	{
		GameObject nodeObj = Instantiate(NodePrefab) as GameObject;
		nodeObj.name = "Node";
		if(nodeY == 0)
		{
			nodeObj.GetComponent<tk2dSprite>().scale = Vector3.one;
		}
		else
		{
			nodeObj.GetComponent<tk2dSprite>().scale = Vector3.one*Tray.hexGridScale;
		}
		nodeObj.SetLayerRecursive(gameObject.layer);

		CodingNode codeNode = nodeObj.GetComponent<CodingNode>();
		codeNode.x = nodeX;
		codeNode.y = nodeY;
		FillNode(codeNode.transform);

		//Parent it to the correct previous node
		Transform tile = null;
		if(nodeY == 0)
		{
			CodingNode backNode = FindNode(nodeX - 1, nodeY);
			if(backNode != null)
			{
				tile = backNode.transform;
			}
			else
			{
				tile = startNode.transform;
			}
		}
		else if(nodeY > 0)
		{
			tile = FindNode(nodeX, nodeY - 1).transform;
		}
		else if(nodeY < 0)
		{
			tile = FindNode(nodeX, nodeY + 1).transform;
		}
		nodeObj.transform.SetParent(tile);

		//Move the position of the node to the correct one
		if(nodeY == 0)
		{
			nodeObj.transform.localPosition = new Vector3(tileWidth, 0, 0);
		}
		else
		{
			nodeObj.transform.localPosition = new Vector3(0, ((nodeY > 0) ? 1 : -1) * tileHeight, 0);
		}

		return codeNode;
	}

	//Create a hex node when a node is clicked on
	private Transform CreateNode(Transform sourceNode, int xOffset, int yOffset, bool ignoreLimits = false)
	{
		CodingNode c = sourceNode.GetComponent<CodingNode>();

		int nodeX = 0;
		int nodeY = 0;
		if(c != null)
		{
			nodeX = (c.x + xOffset);
			nodeY = (c.y + yOffset);
		}
		else
		{
			nodeX = 0;
			nodeY = 0;
		}

		if(!ignoreLimits)
		{
			if(nodeX >= CodeManager.maxColumns)
			{
				return null;
			}

			if(GetTotalInColumn(nodeX) >= CodeManager.maxPerColumn)
			{
				return null;
			}

			if(CheckDuplicateNode(nodeX, nodeY))
			{
				return null;
			}
		}

		bool connect = false;
		CodingNode left = FindNode(nodeX - 1, nodeY);
		CodingNode up = FindNode(nodeX, nodeY + 1);
		CodingNode down = FindNode(nodeX, nodeY - 1);
		if(left != null && left.filled && nodeY == 0)
		{
			connect = true;
		}

		if(up != null && up.filled)
		{
			connect = true;
		}

		if(down != null && down.filled)
		{
			connect = true;
		}

		if(nodeX == 0 && nodeY == 0)
		{
			connect = true;
		}

		if(!connect)
		{
			return null;
		}

		GameObject node = Instantiate(NodePrefab) as GameObject;
		node.name = "Node";
		node.transform.SetParent(sourceNode);
		node.transform.localPosition = new Vector3(xOffset * tileWidth, yOffset *tileHeight, 0);
		// Starts at zero scale and tweens to full size, or to hexGridScale off the core row.
		node.GetComponent<tk2dSprite>().scale = Vector3.zero;
		node.SetLayerRecursive(gameObject.layer);

		CodingNode nodeInfo = node.GetComponent<CodingNode>();
		nodeInfo.x = nodeX;
		nodeInfo.y = nodeY;

		if(nodeInfo.y == 0)
		{
			DG.Tweening.Core.TweenerCore<Vector3, Vector3, DG.Tweening.Plugins.Options.VectorOptions> core = DOTween.To(() => node.GetComponent<tk2dSprite>().scale, x => node.GetComponent<tk2dSprite>().scale = x, Vector3.one, 0.25f).SetEase(Ease.OutCubic);

			//add magic wand
			GameObject wand = Instantiate(NodePrefab) as GameObject;
			wand.name = "Icon";
			wand.tag = "wandicon";
			wand.transform.SetParent(node.transform);
			wand.transform.localPosition = new Vector3(0.0f, 0.0f, -0.1f);
			wand.GetComponent<tk2dSprite>().SetSprite("magic-wand");
			wand.GetComponent<tk2dSprite>().color = Color.white;
			wand.GetComponent<tk2dSprite>().scale = Vector3.zero;
			// DestroyImmediate rather than Destroy, so the copied CodingNode is gone before any
			// search in this frame would see the wand as a grid node at its default coordinates.
			DestroyImmediate(wand.GetComponent<CodingNode>());
			wand.SetLayerRecursive(gameObject.layer);
			tk2dUIItem itemControl = wand.AddComponent<tk2dUIItem>();
			itemControl.OnClickUIItem += HandleWandClick;
			BoxCollider2D collider = wand.AddComponent<BoxCollider2D>();
			collider.offset = new Vector2(0,0);
			collider.size = new Vector2(200, 200);

			core = DOTween.To(() => wand.GetComponent<tk2dSprite>().scale, x => wand.GetComponent<tk2dSprite>().scale = x, Vector3.one, 0.25f).SetEase(Ease.OutCubic);
		}
		else
		{
			DG.Tweening.Core.TweenerCore<Vector3, Vector3, DG.Tweening.Plugins.Options.VectorOptions> core = DOTween.To(() => node.GetComponent<tk2dSprite>().scale, x => node.GetComponent<tk2dSprite>().scale = x, Vector3.one * Tray.hexGridScale, 0.25f).SetEase(Ease.OutCubic);
		}

		return node.transform;
	}

	//Move the nodes into place, pushing the given node one tile further out
	public void MoveNodes(CodingNode node)
	{
		CodingNode[] codeNodes = GetComponentsInChildren<CodingNode>();
		foreach(CodingNode c in codeNodes)
		{
			Vector3 offset = Vector3.zero;
			if(c.y > 0)
			{
				offset.y = tileHeight;
			}

			if(c.y < 0)
			{
				offset.y = -tileHeight;
			}

			if(c.y == 0)
			{
				offset.x = tileWidth;
			}

			if(c == node)
			{
				if(c.y > 0)
				{
					offset.y += tileHeight;
				}

				if(c.y < 0)
				{
					offset.y += -tileHeight;
				}

				if(c.y == 0)
				{
					offset.x += tileWidth;
				}
			}

			DOTween.Kill(c.gameObject.GetInstanceID() + "move", false);
			c.transform.DOLocalMove(offset, 0.25f, false).SetEase(Ease.OutCubic).SetId(c.gameObject.GetInstanceID() + "move");
		}
	}

	/// <summary>
	/// The hex's parent is its slot. When the slot is a core slot and another hex remains in the
	/// column, only the core connections are cleared and the slot is returned instead of the hex.
	/// Otherwise the hex is detached, ShiftNodes closes the gap, and empty slots are highlighted
	/// for the hex's code type before the hex is returned.
	/// </summary>
	public Transform RemoveNode(Transform currentHex)
	{
		CodingNode prevNode = currentHex.parent.GetComponent<CodingNode>();
		if(prevNode.y == 0)
		{
			//Check if theres another hex in the column
			//If yes, move to that column
			int totalHex = GetTotalHexInColumn(prevNode.x);
			if(totalHex > 1)
			{
				DestroyCoreConnections();
				return prevNode.transform;
			}
			//If no, destroy, shift columns, move to start node
			else
			{
				DestroyCoreConnections();
				currentHex.SetParent(null);
				ShiftNodes(prevNode);

				UpdateAvailableNodes(currentHex.GetComponent<HexInfo>());

				return currentHex;
			}
		}

		currentHex.SetParent(null);
		ShiftNodes(prevNode);

		UpdateAvailableNodes(currentHex.GetComponent<HexInfo>());

		return currentHex;
	}

	//Remove a full column without destroying it
	public void DetachColumn(CodingNode coreNode)
	{
		if(coreNode.transform.parent == null)
		{
			return;
		}

		CodingNode frontNode = FindNode(coreNode.x + 1, coreNode.y);
		CodingNode backNode = FindNode(coreNode.x - 1, coreNode.y);
		if(frontNode != null)
		{
			if(backNode != null)
			{
				frontNode.transform.SetParent(backNode.transform);
			}
			else
			{
				frontNode.transform.SetParent(startNode.transform);
			}

			foreach(CodingNode n in frontNode.GetComponentsInChildren<CodingNode>())
			{
				n.x -= 1;
			}
		}

		UpdateAvailableNodes(null);

		coreNode.transform.SetParent(null);
		DOTween.Kill(coreNode.gameObject.GetInstanceID() + "move", false);

		UpdateNodes();
	}

	//Move a full column back
	public void AttachColumn(CodingNode coreNode, int newColumn)
	{
		if(coreNode.transform.parent != null && coreNode.x == newColumn)
		{
			return;
		}

		//Remove
		DetachColumn(coreNode);

		//Attach to spot
		CodingNode frontNode = FindNode(newColumn, coreNode.y);
		CodingNode backNode = FindNode(newColumn - 1, coreNode.y);

		// After detaching, the column's subtree no longer contains later core slots, so only its
		// own nodes are renumbered here.
		foreach(CodingNode n in coreNode.GetComponentsInChildren<CodingNode>())
		{
			n.x = newColumn;
		}

		if(backNode != null)
		{
			coreNode.transform.SetParent(backNode.transform);
		}
		else
		{
			coreNode.transform.SetParent(startNode.transform);
		}

		if(frontNode != null)
		{
			frontNode.transform.SetParent(coreNode.transform);
			foreach(CodingNode n in frontNode.GetComponentsInChildren<CodingNode>())
			{
				n.x += 1;
			}
		}

		UpdateAvailableNodes(null);

		DOTween.Kill(coreNode.gameObject.GetInstanceID() + "move", false);

		UpdateNodes();
	}

	/// <summary>
	/// Places the dragged hex in a new slot at replaceNode's position and pushes replaceNode
	/// outward along with everything beyond it. The pushed nodes are renumbered first, and
	/// CreateNode then computes the new slot's coordinates from the parent plus the offset, which
	/// gives replaceNode's old spot. Limits are ignored while inserting; CleanNodes then removes
	/// whatever was pushed past them. For example, inserting at (1,2) moves (1,2) and (1,3) to
	/// (1,3) and (1,4).
	/// </summary>
	public void InsertAndShiftNodes(Transform currNode, CodingNode replaceNode)
	{
		if(replaceNode.y > 0)
		{
			Transform backup = replaceNode.transform.parent;

			foreach(CodingNode n in replaceNode.GetComponentsInChildren<CodingNode>())
			{
				n.y += 1;
			}

			Transform newNode = CreateNode(backup, 0, 1, true);
			// FillNode removes the new slot's empty sprite and, on the core row, its wand icon, so
			// it only shows the hex.
			FillNode(newNode);
			currNode.SetParent(newNode);
			replaceNode.transform.SetParent(newNode);

			CleanNodes();
			UpdateNodes();
			UpdateConnections(true);
		}
		else if(replaceNode.y < 0)
		{
			Transform backup = replaceNode.transform.parent;

			foreach(CodingNode n in replaceNode.GetComponentsInChildren<CodingNode>())
			{
				n.y -= 1;
			}

			Transform newNode = CreateNode(backup, 0, -1, true);
			FillNode(newNode);
			currNode.SetParent(newNode);
			replaceNode.transform.SetParent(newNode);

			CleanNodes();
			UpdateNodes();
			UpdateConnections(true);
		}
		else if(replaceNode.y == 0)
		{
			Transform backup = replaceNode.transform.parent;

			foreach(CodingNode n in replaceNode.GetComponentsInChildren<CodingNode>())
			{
				n.x += 1;
			}

			Transform newNode = CreateNode(backup, 1, 0, true);
			FillNode(newNode);
			currNode.SetParent(newNode);
			replaceNode.transform.SetParent(newNode);

			CleanNodes();
			UpdateNodes();
			UpdateConnections(true);
		}
	}

	/// <summary>
	/// Closes the gap left by an empty slot. The next node outward is re-hung on the removed node's
	/// parent, and every node under the removed one, including that next node, moves one step
	/// inward. For example, removing (1,1) turns (1,2) and (1,3) into (1,1) and (1,2) under (1,0).
	/// On the core row, the removed core slot's own column is destroyed along with it, and every
	/// later column shifts one step left.
	/// </summary>
	private void ShiftNodes(CodingNode node)
	{
		if(node.y > 0)
		{
			Transform Parent = node.transform.parent;
			CodingNode swap = FindNode(node.x, node.y + 1);
			foreach(CodingNode n in node.GetComponentsInChildren<CodingNode>())
			{
				n.y -= 1;
			}

			if(swap != null)
			{
				swap.transform.SetParent(Parent);
			}

			// DestroyImmediate so the following UpdateNodes and UpdateConnections no longer find
			// the removed slot.
			DestroyImmediate(node.gameObject);
			UpdateNodes();
			UpdateConnections();
		}
		else if(node.y < 0)
		{
			Transform Parent = node.transform.parent;
			CodingNode swap = FindNode(node.x, node.y - 1);
			foreach(CodingNode n in node.GetComponentsInChildren<CodingNode>())
			{
				n.y += 1;
			}

			if(swap != null)
			{
				swap.transform.SetParent(Parent);
			}

			DestroyImmediate(node.gameObject);
			UpdateNodes();
			UpdateConnections();
		}
		else if(node.y == 0)
		{
			Transform Parent = node.transform.parent;
			CodingNode swap = FindNode(node.x + 1, node.y);
			foreach(CodingNode n in node.GetComponentsInChildren<CodingNode>())
			{
				n.x -= 1;
			}

			if(swap != null)
			{
				swap.transform.SetParent(Parent);
			}

			DestroyImmediate(node.gameObject);
			UpdateNodes();
			UpdateConnections();
		}
	}

	/// <summary>
	/// Linear search over every node under this object that returns the first match, or null when
	/// the spot is empty.
	/// </summary>
	public CodingNode FindNode(int x, int y)
	{
		CodingNode n = null;
		foreach(CodingNode node in GetComponentsInChildren<CodingNode>())
		{
			if(node.x == x && node.y == y)
			{
				n = node;
				break;
			}
		}

		return n;
	}

	/// <summary>
	/// Turns an empty slot into an occupied one by removing its wand icon, slot sprite and mesh,
	/// and marking it filled. Destroy is deferred to the end of the frame, so these components are
	/// still present during the rest of the current frame.
	/// </summary>
	public void FillNode(Transform currentNode)
	{
		if(currentNode.Find("Icon"))
		{
			Destroy(currentNode.Find("Icon").gameObject);
		}
		Destroy(currentNode.GetComponent<tk2dSprite>());
		Destroy(currentNode.GetComponent<MeshRenderer>());
		Destroy(currentNode.GetComponent<MeshFilter>());
		CodingNode nodeInfo = currentNode.GetComponent<CodingNode>();
		nodeInfo.filled = true;
	}

	/// <summary>
	/// Destroys nodes pushed past the grid limits: a column at or beyond maxColumns, or a row
	/// further from the core than half of maxPerColumn. If maxPerColumn were 4, for example, rows 3
	/// and -3 would go.
	/// </summary>
	private void CleanNodes()
	{
		CodingNode[] nodes = GetComponentsInChildren<CodingNode>();
		foreach(CodingNode c in nodes)
		{
			if(c.x >= CodeManager.maxColumns || Mathf.Abs(c.y) > (CodeManager.maxPerColumn * 0.5f))
			{
				DestroyImmediate(c.gameObject);
			}
		}
	}

	/// <summary>
	/// Tweens every slot to its single-tile offset from its parent, which sets the whole layout
	/// because each parent is the neighbour toward the start.
	/// </summary>
	private void UpdateNodes()
	{
		CodingNode[] nodes = GetComponentsInChildren<CodingNode>();
		foreach(CodingNode c in nodes)
		{
			Vector3 offset = Vector3.zero;
			if(c.y > 0)
			{
				offset.y = tileHeight;
			}

			if(c.y < 0)
			{
				offset.y = -tileHeight;
			}

			if(c.y == 0)
			{
				offset.x = tileWidth;
			}

			DOTween.Kill(c.gameObject.GetInstanceID() + "move", false);
			c.transform.DOLocalMove(offset, 0.25f, false).SetEase(Ease.OutCubic).SetId(c.gameObject.GetInstanceID() + "move");
		}
	}

	/// <summary>
	/// First every node's connected flag is set to match its filled flag. Then each node tries to
	/// grow empty slots to its right (core row only), above and below, and CreateNode rejects
	/// duplicates, over-limit spots and spots not touching a filled node. The node array is taken
	/// once, so slots created here are not visited until the next call.
	/// </summary>
	public void UpdateConnections(bool ignoreScroll = false)
	{
		//First update if hexes are connected or not
		foreach(CodingNode n in GetComponentsInChildren<CodingNode>())
		{
			n.connected = false;
			if(n.filled)
			{
				n.connected = true;
			}
		}

		//Then update the connections
		foreach(CodingNode c in GetComponentsInChildren<CodingNode>())
		{
			//Create nodes
			if(c.y == 0)
			{
				CreateNode(c.transform, 1, 0);
			}

			CreateNode(c.transform, 0, 1);
			CreateNode(c.transform, 0, -1);

			// Filled slots get a connection sprite; empty ones fade out any they still have.
			if(c.connected)
			{
				CreateConnection(c);
			}
			//Destroy connection if hex is null
			else
			{
				DestroyConnection(c);
			}
		}

		// cols counts core-row slots including the trailing empty one, so cols - 1 is the
		// rightmost core slot when columns run from 0 without gaps. The canvas scrolls toward it
		// only when the count of filled columns has grown, and prevColumns is updated even when
		// ignoreScroll skips the scroll.
		int cols = GetTotalColumns();
		int hexCols = GetTotalHexColumns();

		if(!ignoreScroll)
		{
			if(hexCols > prevColumns)
			{
				Tray.CheckCanvasScroll(FindNode(cols - 1, 0).transform.position);
			}
		}

		prevColumns = hexCols;
	}

	/// <summary>
	/// Fades out connections only on filled core-row slots; add-on connections above and below stay
	/// in place.
	/// </summary>
	private void DestroyCoreConnections()
	{
		foreach(CodingNode node in GetComponentsInChildren<CodingNode>())
		{
			if(!node.filled)
			{
				continue;
			}

			if(node.y == 0)
			{
				DestroyConnection(node);
			}
		}
	}

	public void DestroyConnections()
	{
		foreach(CodingNode node in GetComponentsInChildren<CodingNode>())
		{
			if(!node.filled)
			{
				continue;
			}

			DestroyConnection(node);
		}
	}

	/// <summary>
	/// Builds a sprite name from the code types of this hex and of the one to its left, in lower
	/// case, using "play" where no hex exists (such as left of column 0). For example, LCD on the
	/// left and Motion here give "link-lcd-motion".
	/// </summary>
	private string FindLinkType(CodingNode nodeInfo)
	{
		CodingNode left = FindNode(nodeInfo.x - 1, nodeInfo.y);
		string leftType = string.Empty;
		string rightType = string.Empty;
		if(left != null && left.transform.Find("Hex"))
		{
			leftType = left.transform.Find("Hex").GetComponent<HexInfo>().CodeType.ToLower();
		}
		else
		{
			leftType = "play";
		}

		if(nodeInfo != null && nodeInfo.transform.Find("Hex"))
		{
			rightType = nodeInfo.transform.Find("Hex").GetComponent<HexInfo>().CodeType.ToLower();
		}
		else
		{
			rightType = "play";
		}

		return "link-" + leftType + "-" + rightType;
	}

	/// <summary>
	/// Does nothing when a "Connection" child already exists. Core-row connections sit half a tile
	/// to the left, between this column and the previous one, and carry a link sprite. Add-ons
	/// above use the plain sprite, while those below mirror it with a y scale of -1 and drop the
	/// link child.
	/// </summary>
	private void CreateConnection(CodingNode nodeInfo)
	{
		if(nodeInfo.transform.Find("Connection"))
		{
			return;
		}

		GameObject connect = Instantiate(ConnectionPrefab) as GameObject;
		connect.name = "Connection";
		connect.transform.SetParent(nodeInfo.transform);
		connect.transform.localScale = Vector3.zero;
		connect.SetLayerRecursive(gameObject.layer);
		Vector3 scale = Vector3.one;
		if(nodeInfo.y == 0)
		{
			connect.transform.localPosition = new Vector3(-(tileWidth * 0.5f), 0, 0.1f);
			connect.GetComponent<tk2dSprite>().SetSprite("connect-hex");

			//Set Link
			string linkType = FindLinkType(nodeInfo);
			connect.transform.Find("Link").GetComponent<tk2dSprite>().SetSprite(linkType);
		}
		else if(nodeInfo.y > 0)
		{
			connect.transform.localPosition = new Vector3(0, 0, 0.1f);
			scale = new Vector3(1, 1, 1);
			connect.GetComponent<tk2dSprite>().SetSprite("connect-addon");

			Destroy(connect.transform.Find("Link").gameObject);
		}
		else if(nodeInfo.y < 0)
		{
			connect.transform.localPosition = new Vector3(0, 0, 0.1f);
			scale = new Vector3(1, -1, 1);
			connect.GetComponent<tk2dSprite>().SetSprite("connect-addon");

			Destroy(connect.transform.Find("Link").gameObject);
		}

		connect.transform.DOScale(scale, 0.5f).SetEase(Ease.OutCubic);
	}

	/// <summary>
	/// Renaming the old sprite takes it out of the Find("Connection") lookup at once, so a new
	/// connection can be created while the old one is still shrinking.
	/// </summary>
	private void DestroyConnection(CodingNode nodeInfo)
	{
		if(!nodeInfo.transform.Find("Connection"))
		{
			return;
		}

		GameObject oldConnect = nodeInfo.transform.Find("Connection").gameObject;
		oldConnect.name = "Connection-Old";

		oldConnect.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCubic).OnComplete(() =>
		{
			DestroyObject(oldConnect);
		});
	}

	private void DestroyObject(GameObject obj)
	{
		Destroy(obj);
	}

	/// <summary>
	/// Same lookup as FindNode, reduced to whether any node already sits at (x, y).
	/// </summary>
	private bool CheckDuplicateNode(int x, int y)
	{
		//Check if a position is already being used for a node
		bool duplicate = false;
		foreach(CodingNode node in GetComponentsInChildren<CodingNode>())
		{
			if(node.x == x && node.y == y)
			{
				duplicate = true;
				return duplicate;
			}
		}

		return duplicate;
	}

	//Based off sequences

	private void PlayAllColumns()
	{
		StopAllColumns();

		MakerCodingSequence sequence = CodeManager.PreviewCode(ToyManager.instance.LoadedGesture);

		isPlayingSequence = true;

		HideAvailableNodes();

		DOTween.Kill(startNode.transform.Find("Playhead/Spinner"), false);
		// The playhead spinner turns one full revolution every two seconds and loops until
		// StopAllColumns kills it.
		startNode.transform.Find("Playhead/Spinner").DOLocalRotate(new Vector3(0, 0, -360), 2, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
		startNode.transform.Find("Playhead").gameObject.SetActive(true);

		foreach(CodingNode c in GetComponentsInChildren<CodingNode>())
		{
			if(c.transform.Find("Hex"))
			{
				HexInfo hex = c.transform.Find("Hex").GetComponent<HexInfo>();
				hex.patternPlaying = false;
			}
		}

		int columnMax = GetTotalHexColumns();
		colSeq = DOTween.Sequence();
		for(int i = 0; i < sequence.steps.Count; i++)
		{
			// The copy is needed because a for-loop variable is shared by every closure created
			// inside the loop; without the copy, every callback would see the final value of i.
			int column = i;
			colSeq.AppendCallback(() =>
			{
				StopColumn(column - 1);
			});

			colSeq.AppendCallback(() =>
			{
				PlayColumn(column);
			});

			colSeq.AppendInterval(sequence.steps[i].GetDuration());

		}

		colSeq.OnComplete(StopAllColumns);
		colSeq.Play();
	}

	/// <summary>
	/// Several nodes share a column, so glowPlaced makes the column glow move only once per call.
	/// The first call creates the glow at the column's canvas x and fades it in; later calls fade
	/// it out, jump it to the new column and fade it back in. Each hex in the column gets
	/// patternPlaying and a glow that pulses from full alpha to none and from scale 1 to 1.5,
	/// looping every second; earlier tweens are killed first so repeats do not stack.
	/// </summary>
	private void PlayColumn(int column)
	{
		CodingNode[] codeNodes = GetComponentsInChildren<CodingNode>();
		bool glowPlaced = false;
		for(int c = 0; c < codeNodes.Length; c++)
		{
			CodingNode nodeInfo = codeNodes[c];
			if(nodeInfo.x == column)
			{
				if(columnGlow == null)
				{
					columnGlow = Instantiate(GlowPrefab) as GameObject;
					columnGlow.name = "Glow";
					columnGlow.transform.SetParent(Tray.CodeCanvas);
					columnGlow.transform.localPosition = new Vector3(Tray.CodeCanvas.InverseTransformPoint(nodeInfo.transform.position).x, 0, 5);
					glowSeq.Kill(false);
					tk2dSprite columnSprite = columnGlow.GetComponent<tk2dSprite>();
					columnSprite.color = columnSprite.color.SetAlpha(0);
					DOTween.ToAlpha(() => columnSprite.color, x => columnSprite.color = x, 0.5f, 0.5f).SetEase(Ease.OutSine);
					CodingPlayhead playHead = columnGlow.GetComponent<CodingPlayhead>();
					playHead.isEnabled = true;
				}
				else if(!glowPlaced)
				{
					glowSeq.Kill(false);
					tk2dSprite columnSprite = columnGlow.GetComponent<tk2dSprite>();
					glowSeq = DOTween.Sequence();
					glowSeq.Append(DOTween.ToAlpha(() => columnSprite.color, x => columnSprite.color = x, 0f, 0.25f).SetEase(Ease.OutSine));
					glowSeq.AppendCallback(()=> 
					{
						MoveGlowColumn(Tray.CodeCanvas.InverseTransformPoint(nodeInfo.transform.position).x);
					});
					glowSeq.Append(DOTween.ToAlpha(() => columnSprite.color, x => columnSprite.color = x, 0.5f, 0.25f).SetEase(Ease.OutSine));
					glowSeq.Play();
				}
				glowPlaced = true;

				if(nodeInfo.transform.Find("Hex"))
				{
					HexInfo hex = nodeInfo.transform.Find("Hex").GetComponent<HexInfo>();
					hex.patternPlaying = true;
					tk2dSprite glowSprite = nodeInfo.transform.Find("Hex/Glow").GetComponent<tk2dSprite>();
					DOTween.Kill(glowSprite.gameObject.GetInstanceID(), false);
					glowSprite.color = glowSprite.color.SetAlpha(1);
					DOTween.ToAlpha(() => glowSprite.color, x => glowSprite.color = x, 0, 1).SetEase(Ease.Linear).SetLoops(-1).SetId(glowSprite.gameObject.GetInstanceID());

					DOTween.Kill(nodeInfo.transform.Find("Hex/Glow"), false);
					nodeInfo.transform.Find("Hex/Glow").localScale = Vector3.one;
					nodeInfo.transform.Find("Hex/Glow").DOScale(Vector3.one * 1.5f, 1).SetEase(Ease.Linear).SetLoops(-1);
					nodeInfo.transform.Find("Hex/Glow").gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Called halfway through glowSeq, while the glow is fully transparent, so the jump is not
	/// visible.
	/// </summary>
	private void MoveGlowColumn(float value)
	{
		columnGlow.transform.SetLocalPosX(value);
	}

	/// <summary>
	/// Turns off pattern playback and the pulsing glow for every hex in one column; a column with
	/// no nodes, such as -1, is a no-op.
	/// </summary>
	private void StopColumn(int column)
	{
		CodingNode[] codeNodes = GetComponentsInChildren<CodingNode>();
		for(int c = 0; c < codeNodes.Length; c++)
		{
			CodingNode nodeInfo = codeNodes[c];
			if(nodeInfo.x == column)
			{
				if(nodeInfo.transform.Find("Hex"))
				{
					HexInfo hex = nodeInfo.transform.Find("Hex").GetComponent<HexInfo>();
					hex.patternPlaying = false;
					tk2dSprite glowSprite = nodeInfo.transform.Find("Hex/Glow").GetComponent<tk2dSprite>();
					DOTween.Kill(glowSprite.gameObject.GetInstanceID(), false);
					DOTween.Kill(nodeInfo.transform.Find("Hex/Glow"), false);
					nodeInfo.transform.Find("Hex/Glow").gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Stops the MakerAPI queue, clears the playing flag and restores the idle highlights. The
	/// column glow fades and is destroyed, and colSeq is killed without completing, so its
	/// OnComplete does not call back into this method. Every hex is then left with patternPlaying
	/// true, the state PlayAllColumns clears at the start, and its pulsing glow is hidden.
	/// </summary>
	public void StopAllColumns()
	{
		MakerAPI.instance.sequenceQueue.StopAndClear();
		isPlayingSequence = false;

		ResetAvailableNodes();

		if(columnGlow != null)
		{
			CodingPlayhead playHead = columnGlow.GetComponent<CodingPlayhead>();
			playHead.isEnabled = false;
			glowSeq.Kill(false);
			tk2dSprite columnSprite = columnGlow.GetComponent<tk2dSprite>();
			DOTween.ToAlpha(() => columnSprite.color, x => columnSprite.color = x, 0, 0.5f).SetEase(Ease.OutSine).OnComplete(DestroyColumnGlow);
		}


		colSeq.Kill(false);
		DOTween.Kill(startNode.transform.Find("Playhead/Spinner"), false);
		startNode.transform.Find("Playhead").gameObject.SetActive(false);

		foreach(CodingNode c in GetComponentsInChildren<CodingNode>())
		{
			if(c.transform.Find("Hex"))
			{
				HexInfo hex = c.transform.Find("Hex").GetComponent<HexInfo>();
				hex.patternPlaying = true;
				tk2dSprite glowSprite = c.transform.Find("Hex/Glow").GetComponent<tk2dSprite>();
				DOTween.Kill(glowSprite.gameObject.GetInstanceID(), false);
				DOTween.Kill(c.transform.Find("Hex/Glow"), false);
				c.transform.Find("Hex/Glow").gameObject.SetActive(false);
			}
		}

		if(TutorialManager.instance.GetCurrentTutorial() == "tut-coding-7")
		{
			TutorialManager.instance.HideTutorial();
		}
	}

	private void DestroyColumnGlow()
	{
		Destroy(columnGlow);
		columnGlow = null;
	}

	//Misc Functions

	//Get total amount of columns in the tray
	private int GetTotalColumns()
	{
		int columns = 0;
		CodingNode[] nodes = GetComponentsInChildren<CodingNode>();
		foreach(CodingNode c in nodes)
		{
			if(c.y == 0)
			{
				columns++;
			}
		}

		return columns;
	}

	//Get total amount of columns that have a core hex in the tray
	public int GetTotalHexColumns()
	{
		int columns = 0;
		CodingNode[] nodes = GetComponentsInChildren<CodingNode>();
		foreach(CodingNode c in nodes)
		{
			if(c.y == 0)
			{
				if(c.filled)
				{
					columns++;
				}
			}
		}

		return columns;
	}

	//Get total amount of nodes in a column in the tray
	private int GetTotalInColumn(int x)
	{
		int count = 0;
		CodingNode[] nodes = GetComponentsInChildren<CodingNode>();
		foreach(CodingNode c in nodes)
		{
			if(c.x == x)
			{
				count++;
			}
		}

		return count;
	}

	//Get total amount of hexes in a column in the tray
	public int GetTotalHexInColumn(int x)
	{
		int count = 0;
		CodingNode[] nodes = GetComponentsInChildren<CodingNode>();
		foreach(CodingNode c in nodes)
		{
			if(c.x == x)
			{
				if(c.filled)
				{
					count++;
				}
			}
		}

		return count;
	}

	//Get total amount of hexes in a column that are above the core hex in the tray
	public int GetTotalHexAbove(int x)
	{
		int count = 0;
		CodingNode[] nodes = GetComponentsInChildren<CodingNode>();
		foreach(CodingNode c in nodes)
		{
			if(c.x == x)
			{
				if(c.y > 0)
				{
					if(c.filled)
					{
						count++;
					}
				}
			}
		}

		return count;
	}

	//Get total amount of hexes in a column that are below the core hex in the tray
	public int GetTotalHexBelow(int x)
	{
		int count = 0;
		CodingNode[] nodes = GetComponentsInChildren<CodingNode>();
		foreach(CodingNode c in nodes)
		{
			if(c.x == x)
			{
				if(c.y < 0)
				{
					if(c.filled)
					{
						count++;
					}
				}
			}
		}

		return count;
	}

	/// <summary>
	/// Starts from the four code types and removes each one already used by a hex in the column, so
	/// a column accepts at most one hex of each type. For example, a column holding Light and Sound
	/// returns LCD and Motion.
	/// </summary>
	public List<string> GetAvailableCodeTypesInColumn(int x)
	{
		List<string> codeTypes = new List<string>();
		codeTypes.Add("Light");
		codeTypes.Add("Sound");
		codeTypes.Add("LCD");
		codeTypes.Add("Motion");

		CodingNode[] nodes = GetComponentsInChildren<CodingNode>();
		foreach(CodingNode c in nodes)
		{
			if(c.x == x)
			{
				if(c.transform.Find("Hex"))
				{
					HexInfo hex = c.transform.Find("Hex").GetComponent<HexInfo>();
					codeTypes.Remove(hex.CodeType);
				}
			}
		}

		return codeTypes;
	}

	/// <summary>
	/// With a null hexInfo, every empty slot fades out. Otherwise, slots whose column still accepts
	/// the hex's code type fade to full and are listed in AvailableNodes, while the rest fade out.
	/// Wand icons fade to full only when showWand is set. Each fade kills the previous "alpha"
	/// tween on the same object first.
	/// </summary>
	public void UpdateAvailableNodes(HexInfo hexInfo, bool showWand = false)
	{
		AvailableNodes = new List<Transform>();

		foreach(CodingNode c in GetComponentsInChildren<CodingNode>())
		{
			if(!c.filled)
			{
				tk2dSprite glow = c.GetComponent<tk2dSprite>();
				if(hexInfo == null)
				{
					DOTween.Kill(glow.gameObject.GetInstanceID() + "alpha", false);
					DOTween.ToAlpha(() => glow.color, x => glow.color = x, 0f, 0.25f).SetEase(Ease.OutCubic).SetId(glow.gameObject.GetInstanceID() + "alpha");
				}
				else
				{
					if(GetAvailableCodeTypesInColumn(c.x).Contains(hexInfo.CodeType))
					{
						AvailableNodes.Add(c.transform);
						DOTween.Kill(glow.gameObject.GetInstanceID() + "alpha", false);
						DOTween.ToAlpha(() => glow.color, x => glow.color = x, 1f, 0.25f).SetEase(Ease.OutCubic).SetId(glow.gameObject.GetInstanceID() + "alpha");
					}
					else
					{
						DOTween.Kill(glow.gameObject.GetInstanceID() + "alpha", false);
						DOTween.ToAlpha(() => glow.color, x => glow.color = x, 0f, 0.25f).SetEase(Ease.OutCubic).SetId(glow.gameObject.GetInstanceID() + "alpha");
					}
				}

				if(c.transform.Find("Icon"))
				{
					tk2dSprite icon = c.transform.Find("Icon").GetComponent<tk2dSprite>();
					DOTween.Kill(icon.gameObject.GetInstanceID() + "alpha", false);

					float a = 0.0f;
					if(showWand)
					{
						a = 1.0f;
					}

					DOTween.ToAlpha(() => icon.color, x => icon.color = x, a, 0.25f).SetEase(Ease.OutCubic).SetId(icon.gameObject.GetInstanceID() + "alpha");
				}
			}
		}
	}

	/// <summary>
	/// Idle state: empty slots at half alpha, wand icons fully visible and no available targets
	/// listed.
	/// </summary>
	public void ResetAvailableNodes()
	{
		AvailableNodes = new List<Transform>();

		foreach(CodingNode c in GetComponentsInChildren<CodingNode>())
		{
			if(!c.filled)
			{
				tk2dSprite glow = c.GetComponent<tk2dSprite>();
				DOTween.Kill(glow.gameObject.GetInstanceID() + "alpha", false);
				DOTween.ToAlpha(() => glow.color, x => glow.color = x, 0.5f, 0.25f).SetEase(Ease.OutCubic).SetId(glow.gameObject.GetInstanceID() + "alpha");

				if(c.transform.Find("Icon"))
				{
					tk2dSprite icon = c.transform.Find("Icon").GetComponent<tk2dSprite>();
					DOTween.Kill(icon.gameObject.GetInstanceID() + "alpha", false);
					DOTween.ToAlpha(() => icon.color, x => icon.color = x, 1, 0.25f).SetEase(Ease.OutCubic).SetId(icon.gameObject.GetInstanceID() + "alpha");
				}
			}
		}
	}

	/// <summary>
	/// Used while playing: every empty slot and wand icon fades to invisible, and AvailableNodes is
	/// left unchanged.
	/// </summary>
	public void HideAvailableNodes()
	{
		foreach(CodingNode c in GetComponentsInChildren<CodingNode>())
		{
			if(!c.filled)
			{
				tk2dSprite glow = c.GetComponent<tk2dSprite>();
				DOTween.Kill(glow.gameObject.GetInstanceID() + "alpha", false);
				DOTween.ToAlpha(() => glow.color, x => glow.color = x, 0, 0.25f).SetEase(Ease.OutCubic).SetId(glow.gameObject.GetInstanceID() + "alpha");

				if(c.transform.Find("Icon"))
				{
					tk2dSprite icon = c.transform.Find("Icon").GetComponent<tk2dSprite>();
					DOTween.Kill(icon.gameObject.GetInstanceID() + "alpha", false);
					DOTween.ToAlpha(() => icon.color, x => icon.color = x, 0, 0.25f).SetEase(Ease.OutCubic).SetId(icon.gameObject.GetInstanceID() + "alpha");
				}
			}
		}
	}
}
