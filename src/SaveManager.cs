/*
 * Keeps game progress in two SimpleJSON trees. generalJSON is shared by every save and written to
 * localuser/SaveGame.json. userJSON is written to a subfolder named by
 * ToyManager.instance.LoadedSaveID. Load fills both trees once the first scene has loaded. Each
 * Add, Remove or Reset method edits its tree and then rewrites that tree's whole file, while Check
 * methods only read memory.
 */
using System.IO;
using UnityEngine;
using SimpleJSON;

public class SaveManager
{
	public static JSONClass generalJSON = new JSONClass ();
	public static JSONClass userJSON = new JSONClass ();

	#region General Data

	[RuntimeInitializeOnLoadMethod (RuntimeInitializeLoadType.AfterSceneLoad)]
	static void Load ()
	{
		LoadGeneral ();
		LoadUser ();
	}

	public static void AddSectionComplete (string section)
	{
		// A missing SimpleJSON key reads as null, so the key's presence is the flag. Returning
		// early skips a file write, and assigning through the missing key creates the "tutorial"
		// object. For example, section "2" is stored as key "section-2".
		if (generalJSON ["tutorial"] ["section-" + section] != null) {
			return;
		}

		generalJSON ["tutorial"] ["section-" + section].AsBool = true;

		SaveGeneral ();
	}

	public static void RemoveSectionComplete (string section)
	{
		if (generalJSON ["tutorial"] ["section-" + section] != null) {
			generalJSON ["tutorial"].Remove ("section-" + section);
		}

		// The file is rewritten even when there was nothing to remove.
		SaveGeneral ();
	}

	public static bool CheckSectionComplete (string section)
	{
		return generalJSON ["tutorial"] ["section-" + section] != null;
	}

	public static void AddToyMerged ()
	{
		if (generalJSON ["toy"] ["merged"] != null) {
			return;
		}

		generalJSON ["toy"] ["merged"].AsBool = true;

		SaveGeneral ();
	}

	public static bool CheckToyMerged ()
	{
		return generalJSON ["toy"] ["merged"] != null;
	}

	public static void AddBadgeEarned (string category, string id)
	{
		// The key joins both parts with a hyphen, so category "star" and id "3" store "star-3".
		if (generalJSON ["badge"] [category + "-" + id] != null) {
			return;
		}

		generalJSON ["badge"] [category + "-" + id].AsBool = true;

		SaveGeneral ();
	}

	public static bool CheckBadgeEarned (string category, string id)
	{
		return generalJSON ["badge"] [category + "-" + id] != null;
	}

	public static void AddVisitedScreen (string screen)
	{
		if (generalJSON ["visited"] [screen] != null) {
			return;
		}

		generalJSON ["visited"] [screen].AsBool = true;

		SaveGeneral ();
	}

	public static bool CheckVisitedScreen (string screen)
	{
		return generalJSON ["visited"] [screen] != null;
	}

	public static void AddClearedCode ()
	{
		if (generalJSON ["coding"] ["cleared"] != null) {
			// The first call stores 1, and later calls store 2, 3 and so on.
			generalJSON ["coding"] ["cleared"].AsInt += 1;
		} else {
			generalJSON ["coding"] ["cleared"].AsInt = 1;
		}

		SaveGeneral ();
	}

	public static int CheckClearedCode ()
	{
		// A counter that was never set reads as 0.
		return generalJSON ["coding"] ["cleared"].AsInt;
	}

	public static void AddVisitedHouse ()
	{
		if (generalJSON ["house"] ["visited"] != null) {
			generalJSON ["house"] ["visited"].AsInt += 1;
		} else {
			generalJSON ["house"] ["visited"].AsInt = 1;
		}

		SaveGeneral ();
	}

	public static int CheckVisitedHouse ()
	{
		return generalJSON ["house"] ["visited"].AsInt;
	}

	public static void AddInteractedHouseItem (string item)
	{
		if (generalJSON ["house"] ["interacted"] [item] != null) {
			return;
		}

		generalJSON ["house"] ["interacted"] [item].AsBool = true;
	
		SaveGeneral ();
	}

	public static bool CheckInteractedHouseItem (string item)
	{
		return generalJSON ["house"] ["interacted"] [item] != null;
	}

	public static void LoadGeneral ()
	{
		// General data sits directly under localuser, beside the per-save folders used by
		// LoadUser.
		var directory = Application.persistentDataPath + "/localuser/";
		if (!Directory.Exists (directory)) {
			Directory.CreateDirectory (directory);
		}

		if (File.Exists (directory + "/SaveGame.json")) {
			generalJSON = JSONNode.LoadFromFile (directory + "/SaveGame.json") as JSONClass;
		} else {
			generalJSON = new JSONClass ();
		}
	}

	public static void SaveGeneral ()
	{
		var directory = Application.persistentDataPath + "/localuser/";
		if (!Directory.Exists (directory)) {
			Directory.CreateDirectory (directory);
		}

		// The whole tree is logged before every write.
		Debug.Log (generalJSON);
		generalJSON.SaveToFile (directory + "/SaveGame.json");
	}

	#endregion

	#region User Data

	public static void SaveHouseGame (string paint, string wallpaper, string[] floorItems, string[] wallItems)
	{
		userJSON ["housegame"] ["paint"] = paint;
		userJSON ["housegame"] ["wallpaper"] = wallpaper;

		for (int i = 0; i < floorItems.Length; i++) {
			// Each item lands at its own index, so floorItems[0] becomes floor[0].
			userJSON ["housegame"] ["floor"] [i] = floorItems [i];
		}

		for (int i = 0; i < wallItems.Length; i++) {
			userJSON ["housegame"] ["wall"] [i] = wallItems [i];
		}

		SaveUser ();
	}

	public static JSONNode LoadHouseGame ()
	{
		// This reads as null if nothing was saved or ResetHouseGame has run.
		return userJSON ["housegame"];
	}

	public static void ResetHouseGame ()
	{
		if (userJSON ["housegame"] != null) {
			userJSON.Remove ("housegame");
		}

		SaveUser ();
	}

	public static void LoadUser ()
	{
		// The folder follows the currently loaded save id, so calling this after the id changes
		// swaps userJSON to that save's data.
		var saveID = ToyManager.instance.LoadedSaveID;
		var directory = Application.persistentDataPath + "/localuser/" + saveID;
		if (!Directory.Exists (directory)) {
			Directory.CreateDirectory (directory);
		}

		if (File.Exists (directory + "/SaveGame.json")) {
			userJSON = JSONNode.LoadFromFile (directory + "/SaveGame.json") as JSONClass;
		} else {
			userJSON = new JSONClass ();
		}
	}

	public static void SaveUser ()
	{
		// Data is written to whichever save id is loaded at the moment of the call.
		var saveID = ToyManager.instance.LoadedSaveID;
		var directory = Application.persistentDataPath + "/localuser/" + saveID;
		if (!Directory.Exists (directory)) {
			Directory.CreateDirectory (directory);
		}

		Debug.Log (userJSON);
		userJSON.SaveToFile (directory + "/SaveGame.json");
	}

	#endregion
}
