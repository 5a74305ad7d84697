/*
 * Turns JSON saved per user under persistentDataPath/localuser/<save id> into toy data.
 * Personality files in the emotion folder become MakerToyPIM interaction responses, and code files
 * in the coding folder become MakerCodingSequence steps. Each builder has a name overload that
 * reads the file, falling back to a default personality or an empty sequence when the file is
 * missing, and a JSONNode overload that skips the disk. Dash-separated names are turned into enum
 * names by capitalising each part. PreviewCode builds a named sequence and replaces whatever the
 * MakerAPI sequence queue holds with its commands.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using SimpleJSON;

public class CodeManager
{
	#region LOAD PERSONALITY

	// Build sequence
    public static MakerToyPIM BuildPersonality(string personality)
    {
        // A missing file gives the DOG_MEDIUM default, which is the same base AssemblePersonality
        // starts from before overriding interactions.
        Debug.Log("Building Personality From Name...");

		// Get personality path
		string id = ToyManager.instance.LoadedSaveID;
		// The save id is read from ToyManager on every call. The folder is created if missing even
		// though only a read follows, so a first call for a new save leaves an empty directory and
		// takes the default branch.
		string personalityPath = Application.persistentDataPath + "/localuser/" + id + "/emotion";
		if(!Directory.Exists(personalityPath))
		    Directory.CreateDirectory(personalityPath);

		// Parse JSON
		if (File.Exists(personalityPath + "/" + personality + ".json"))
		{
			// Load and read json
		    JSONNode json = JSONNode.LoadFromFile(personalityPath + "/" + personality + ".json");
			return AssemblePersonality(json);
        }
		else
        {
        	// Return the default personality
			return new MakerToyPIM(MakerPersonality.DOG_MEDIUM);
        }
    }

	// Build sequence
    public static MakerToyPIM BuildPersonality(JSONNode json)
    {
        // Skips the file lookup and the folder creation; the node is assembled as given.
        Debug.Log("Building Personality From JSON...");

		// Parse JSON
		return AssemblePersonality(json);
    }

	// Assemble sequence
    private static MakerToyPIM AssemblePersonality(JSONNode json)
    {
		// Create toy pim
		MakerToyPIM pim = new MakerToyPIM(MakerPersonality.DOG_MEDIUM);

		// Set pim responses
		SetPIMInteraction(pim, MakerToyInteraction.NOSE_PRESS_1_4, json["Nose"]["Tap 1-4"]["emotion"].Value, json["Nose"]["Tap 1-4"]["dog"].Value.ToLower());
		SetPIMInteraction(pim, MakerToyInteraction.NOSE_PRESS_5_7, json["Nose"]["Tap 5-7"]["emotion"].Value, json["Nose"]["Tap 5-7"]["dog"].Value.ToLower());
		// The 8-plus interaction reads the key named Tap 7+, and the head entry below does the
		// same. Key names must match the saved JSON exactly.
		SetPIMInteraction(pim, MakerToyInteraction.NOSE_PRESS_8_PLUS, json["Nose"]["Tap 7+"]["emotion"].Value, json["Nose"]["Tap 7+"]["dog"].Value.ToLower());
		SetPIMInteraction(pim, MakerToyInteraction.NOSE_HELD, json["Nose"]["Held"]["emotion"].Value, json["Nose"]["Held"]["dog"].Value.ToLower());
		SetPIMInteraction(pim, MakerToyInteraction.LEFT_EAR_ATTACHED, json["Ear"]["On"]["emotion"].Value, json["Ear"]["On"]["dog"].Value.ToLower());
		// Both ears share the Ear On and Off entries, and both sides share On Side, so one JSON
		// entry sets two interactions.
		SetPIMInteraction(pim, MakerToyInteraction.RIGHT_EAR_ATTACHED, json["Ear"]["On"]["emotion"].Value, json["Ear"]["On"]["dog"].Value.ToLower());
		SetPIMInteraction(pim, MakerToyInteraction.LEFT_EAR_DETACHED, json["Ear"]["Off"]["emotion"].Value, json["Ear"]["Off"]["dog"].Value.ToLower());
		SetPIMInteraction(pim, MakerToyInteraction.RIGHT_EAR_DETACHED, json["Ear"]["Off"]["emotion"].Value, json["Ear"]["Off"]["dog"].Value.ToLower());
		SetPIMInteraction(pim, MakerToyInteraction.PICKED_UP, json["Motion"]["Lifted"]["emotion"].Value, json["Motion"]["Lifted"]["dog"].Value.ToLower());
		SetPIMInteraction(pim, MakerToyInteraction.LAID_ON_LEFT_SIDE, json["Motion"]["On Side"]["emotion"].Value, json["Motion"]["On Side"]["dog"].Value.ToLower());
		SetPIMInteraction(pim, MakerToyInteraction.LAID_ON_RIGHT_SIDE, json["Motion"]["On Side"]["emotion"].Value, json["Motion"]["On Side"]["dog"].Value.ToLower());
		SetPIMInteraction(pim, MakerToyInteraction.JOLTED, json["Motion"]["Jolted"]["emotion"].Value, json["Motion"]["Jolted"]["dog"].Value.ToLower());
		SetPIMInteraction(pim, MakerToyInteraction.ROCKED_LIKE_BABY, json["Motion"]["Rocked"]["emotion"].Value, json["Motion"]["Rocked"]["dog"].Value.ToLower());
		SetPIMInteraction(pim, MakerToyInteraction.WHEELS_PUSHED, json["Motion"]["Pushed"]["emotion"].Value, json["Motion"]["Pushed"]["dog"].Value.ToLower());
		SetPIMInteraction(pim, MakerToyInteraction.HEAD_TAP_1_4, json["Head"]["Tap 1-4"]["emotion"].Value, json["Head"]["Tap 1-4"]["dog"].Value.ToLower());
		SetPIMInteraction(pim, MakerToyInteraction.HEAD_TAP_5_7, json["Head"]["Tap 5-7"]["emotion"].Value, json["Head"]["Tap 5-7"]["dog"].Value.ToLower());
		SetPIMInteraction(pim, MakerToyInteraction.HEAD_TAP_8_PLUS, json["Head"]["Tap 7+"]["emotion"].Value, json["Head"]["Tap 7+"]["dog"].Value.ToLower());
		SetPIMInteraction(pim, MakerToyInteraction.HEAD_TO_BACK, json["Head"]["Pet"]["emotion"].Value, json["Head"]["Pet"]["dog"].Value.ToLower());
		SetPIMInteraction(pim, MakerToyInteraction.HEAD_HELD, json["Head"]["Held"]["emotion"].Value, json["Head"]["Held"]["dog"].Value.ToLower());
		SetPIMInteraction(pim, MakerToyInteraction.BACK, json["Back"]["Tap"]["emotion"].Value, json["Back"]["Tap"]["dog"].Value.ToLower());
		SetPIMInteraction(pim, MakerToyInteraction.BACK_TO_HEAD, json["Back"]["Pet"]["emotion"].Value, json["Back"]["Pet"]["dog"].Value.ToLower());
		SetPIMInteraction(pim, MakerToyInteraction.BACK_HELD, json["Back"]["Held"]["emotion"].Value, json["Back"]["Held"]["dog"].Value.ToLower());
		SetPIMInteraction(pim, MakerToyInteraction.TAIL_ATTACHED, json["Tail"]["On"]["emotion"].Value, json["Tail"]["On"]["dog"].Value.ToLower());
		SetPIMInteraction(pim, MakerToyInteraction.TAIL_DETACHED, json["Tail"]["Off"]["emotion"].Value, json["Tail"]["Off"]["dog"].Value.ToLower());
		SetPIMInteraction(pim, MakerToyInteraction.SOUND_RESPONSE, json["Sound"]["Sound"]["emotion"].Value, json["Sound"]["Sound"]["dog"].Value.ToLower());

		// Return pim
		return pim;
    }

	// Set pim interaction
	private static void SetPIMInteraction(MakerToyPIM pim, MakerToyInteraction interaction, string emotion, string dog)
	{
		// Check strings exist
		if(!string.IsNullOrEmpty(emotion) && !string.IsNullOrEmpty(dog))
		{
			// Check if custom coding response
			if(dog.Contains("gestures") || emotion.Contains("gesture"))
			{
				// Parse and set coding bucket slot
				MakerCodingBucketSlot bucketSlot = ParseCodingBucketSlot(emotion);
				// A dog containing "gestures" or an emotion containing "gesture" makes the emotion
				// name a coding bucket slot in dash form. Other pairs build a MakerResponseBucket
				// name as emotion_dog, so emotion X with dog Y gives X_y. Enum.Parse throws if
				// that member does not exist.
				pim.SetInteractionResponse(interaction, bucketSlot);
			}
			else
			{
				// Get response bucket
				pim.SetInteractionResponse(interaction, (MakerResponseBucket)Enum.Parse(typeof(MakerResponseBucket), emotion + "_" + dog.ToLower()));
			}
		}
		else
		{
			// A blank emotion or dog removes the default response for this interaction instead of
			// keeping it.
			pim.ClearInteractionResponse(interaction);
		}
	}

	// Get custom personality index
	public static ushort GetPIMSlotIndex(string personality)
    {
		// Get personality slot
		ushort index = 0;
		// Any name other than CUSTOM_2 or CUSTOM_3 yields 0, including CUSTOM_1 and unknown names.
		// The checks are separate ifs, but at most one can match.
		if(personality == MakerPersonality.CUSTOM_1.ToString())
		{
			index = 0;
		}
		if(personality == MakerPersonality.CUSTOM_2.ToString())
		{
			index = 1;
		}
		if(personality == MakerPersonality.CUSTOM_3.ToString())
		{
			index = 2;
		}
		return index;
	}

	#endregion

	#region LOAD CODE SEQUENCE

	// Create sequence
	// *Max columns
    public static int maxColumns = 10;
    /// <summary>
    /// maxColumns sets the size of the column array in AssembleCodeSequence. A node whose x is
    /// negative or at least maxColumns throws there.
    /// </summary>
    public static int maxPerColumn = 4;

	// Build sequence
    public static MakerCodingSequence BuildCode(string codeName)
    {
        Debug.Log("Building Code From Name...");

		// Get code path
		string id = ToyManager.instance.LoadedSaveID;
		string codingPath = Application.persistentDataPath + "/localuser/" + id + "/coding";
		if(!Directory.Exists(codingPath))
		    Directory.CreateDirectory(codingPath);

		// Parse JSON
		if (File.Exists(codingPath + "/" + codeName + ".json"))
		{
			// Load and read json
		    JSONNode json = JSONNode.LoadFromFile(codingPath + "/" + codeName + ".json");
			return AssembleCodeSequence(json);
        }
		else
        {
        	// Return an empty sequence
			return new MakerCodingSequence();
        }
    }

	// Build sequence
    public static MakerCodingSequence BuildCode(JSONNode json)
    {
        Debug.Log("Building Code From JSON...");
        
		// Parse JSON
		return AssembleCodeSequence(json);
    }

	// Check code exists
	// *Returns if code name exists under version slot
	// *Prevents creation of new code if numbers exceed slots
    public static bool HasCode(string codeName)
    {
        // A file whose root has no children counts as no code, so an empty saved program reports
        // false just like a missing file.
        Debug.Log("Checking Code Exists...");

		// Get code path
		string id = ToyManager.instance.LoadedSaveID;
		string codingPath = Application.persistentDataPath + "/localuser/" + id + "/coding";
		if(!Directory.Exists(codingPath))
		    Directory.CreateDirectory(codingPath);

		// Check existing code
		if (File.Exists(codingPath + "/" + codeName + ".json"))
		{
			JSONNode json = JSONNode.LoadFromFile(codingPath + "/" + codeName + ".json");
        	if (json.Childs.Count() > 0)
        	{
				// Exists!
				return true;
        	}
			else
			{
				// No exist!
				return false;
			}
        }
		else
        {
        	// Has no code!
			return false;
        }
    }

	// Get code
	// *Returns the code by file name
    public static JSONNode GetCode(string codeName)
    {
        Debug.Log("Getting Code...");

		// Get code path
		string id = ToyManager.instance.LoadedSaveID;
		string codingPath = Application.persistentDataPath + "/localuser/" + id + "/coding";
		if(!Directory.Exists(codingPath))
		    Directory.CreateDirectory(codingPath);

		// Check existing code
		if (File.Exists(codingPath + "/" + codeName + ".json"))
		{
			JSONNode json = JSONNode.LoadFromFile(codingPath + "/" + codeName + ".json");
			// A missing file yields a new empty JSONNode rather than null, so callers can read it
			// without a null check.
			return json;
        }
		else
        {
        	// Return empty!
			return new JSONNode();
        }
    }

	// Parse coding sequence slot
	// *Parse dash naming convention to camel case MakerCodingSequenceSlot
	// *Example Purple-And-Orange -> PurpleAndOrange
	public static MakerCodingSequenceSlot ParseCodingSequenceSlot(string codeName)
    {
		// Split into array
		string[] array = codeName.Split("-"[0]);

		// Capitalize first letters
		string result = string.Empty;
		// Each part's first character is uppercased and the rest is kept, so red-and-blue gives
		// RedAndBlue. An empty part, such as one from a doubled or trailing dash, throws on
		// word[0].
		foreach(string word in array)
		{
			result += word[0].ToString().ToUpper() + word.Substring(1);
		}
		
		// Parse bucket
 		Debug.Log("Parsed Code Bucket: " +  result);
		// Enum.Parse is case-sensitive and throws ArgumentException when the built name is not a
		// member.
		MakerCodingSequenceSlot sequenceSlot = (MakerCodingSequenceSlot)Enum.Parse(typeof(MakerCodingSequenceSlot), result);
		return sequenceSlot;
    }

	// Parse coding bucket slot
	// *Parse dash naming convention to camel case MakerCodingBucketSlot
	// *Example Purple-And-Orange -> PurpleAndOrange
	public static MakerCodingBucketSlot ParseCodingBucketSlot(string codeName)
    {
		// Split into array
		string[] array = codeName.Split("-"[0]);

		// Capitalize first letters
		string result = string.Empty;
		foreach(string word in array)
		{
			// This is the same conversion as ParseCodingSequenceSlot, but the result is parsed
			// into MakerCodingBucketSlot; SetPIMInteraction uses it for gesture responses.
			result += word[0].ToString().ToUpper() + word.Substring(1);
		}
		
		// Parse bucket
 		Debug.Log("Parsed Code Bucket: " +  result);
		MakerCodingBucketSlot bucketSlot = (MakerCodingBucketSlot)Enum.Parse(typeof(MakerCodingBucketSlot), result);
		return bucketSlot;
    }

	// Assemble sequence
    private const float checksumDelay = 0.25f;
    private static DG.Tweening.Tween checksumTween;
    private static uint checksumSaved;
    private static ushort checksumIndex;        // 0-3
    private static string checksumCodeName;         // Checksum code name
    /// <summary>
    /// Groups nodes into columns by x, then makes one step per non-empty column in ascending x
    /// order, so gaps in x are dropped. Within a column each node sets one channel according to its
    /// code, and a later node with the same code overwrites an earlier one. Every step gets an LED.
    /// </summary>
    private static MakerCodingSequence AssembleCodeSequence(JSONNode json)
    {
        Debug.Log("Assembling Code Sequence...");

        // Create sequence
        List<JSONNode>[] columns = new List<JSONNode>[maxColumns];
        for (int i = 0; i < columns.Length; i++)
        {
            columns[i] = new List<JSONNode>();
        }

        // Place by x row
        foreach (JSONNode node in json.Childs)
        {
            int x = node["x"].AsInt;
            // x indexes the columns directly. For example, nodes at x 0 and x 3 give two steps,
            // and the second step comes from column 3.
            columns[x].Add(node);
        }

        // Create sequence
        MakerCodingSequence sequence = new MakerCodingSequence();

        // Create sequence steps
		// *Put together pattern steps separately from commands
        foreach (List<JSONNode> column in columns)
        {            
            // Skip if empty
            if (column.Count <= 0)
                continue;

            // Step
            MakerCodingStep step = new MakerCodingStep();
			
			// Set base
			MakerCodingLEDPattern pattern = MakerCodingLEDPattern.Off;
            // Base LED values for the step. A column with no Light node still gets an LED entry,
            // set to Off and black.
            Color color = Color.black;

            // Parse nodes
            foreach (JSONNode node in column)
            {
                // Get dog 
                MakerCodingDogType dog = MakerCodingDogType.Small;
                // The dog is parsed for every node, so a value that is neither Default nor a
                // MakerCodingDogType name throws, whatever the node's code.
                if(node["dog"].Value != "Default")
                    dog = (MakerCodingDogType)Enum.Parse(typeof(MakerCodingDogType), node["dog"].Value);
                
                // Create params for common
                switch (node["code"].Value)
                {
                    // The frame name is eLCD_ + dog + _ + node, and dogs without Robot in the name
                    // get a Dog suffix. For example, dog Small with node N gives eLCD_SmallDog_N,
                    // while a Robot dog name is used as it is.
                    case "LCD":
                        {
							// Grab dog
							string customDog = node["dog"].Value;

							// Custom
							if(!customDog.Contains("Robot"))
								customDog = node["dog"].Value + "Dog";

                            MakerLCDSpriteFrames frame = (MakerLCDSpriteFrames)Enum.Parse(typeof(MakerLCDSpriteFrames), "eLCD_" + customDog + "_" + node["node"].Value);
                            step.lcd = new MakerCodingLCD(frame);
                            break;
                        }
                    case "Motion":
                        {
                            // Motion and Sound nodes name their enum member directly in the node
                            // field. An unknown name throws.
                            MakerCodingMovement movement = (MakerCodingMovement)Enum.Parse(typeof(MakerCodingMovement), node["node"].Value);
                            step.motors = new MakerCodingMotors(movement);
                            break;
                        }
                    case "Sound":
                        {
                            MakerAudioPhrase phrase = (MakerAudioPhrase)Enum.Parse(typeof(MakerAudioPhrase), node["node"].Value);
                            step.audio = new MakerCodingAudio(phrase);
                            break;
                        }
                    case "Light":
                        {
                            // Parse pattern
                            if (node["pattern"] != null && !string.IsNullOrEmpty(node["pattern"].Value))
                            {
                                // pattern and color carry over across Light nodes in the same
                                // column. A missing or empty pattern keeps the previous pattern,
                                // and an unlisted colour name keeps the previous colour.
                                pattern = (MakerCodingLEDPattern)Enum.Parse(typeof(MakerCodingLEDPattern), node["pattern"].Value);
                            }

                            // Parse color
                            switch (node["node"].Value)
                            {
                                case "Blue":
                                    color = CuriousUtilities.GetRGBColor(88, 195, 198, 1);
                                    break;
                                case "Green":
                                    color = CuriousUtilities.GetRGBColor(156,206,48, 1);
                                    break;
                                case "Orange":
                                    color = CuriousUtilities.GetRGBColor(245,141,35, 1);
                                    break;
                                case "Pink":
                                    color = CuriousUtilities.GetRGBColor(228,114,120, 1);
                                    break;
                                case "Purple":
                                    color = CuriousUtilities.GetRGBColor(109,101,177, 1);
                                    break;
                                case "Red":
                                    color = CuriousUtilities.GetRGBColor(242,94,44, 1);
                                    break;
                                case "White":
                                    color = CuriousUtilities.GetRGBColor(255,255,255, 1);
                                    break;
                                case "Yellow":
                                    color = CuriousUtilities.GetRGBColor(255,217,26, 1);
                                    break;
                            }
                            break;
                        }
                }
            }

			// Assign led
            step.led = new MakerCodingLED(pattern, color, 0.5f, 3);

			// Add step to sequence
			sequence.AddStep(step);
        }

        // Return sequence
        return sequence;
    }

	// Preview code sequence
    public static MakerCodingSequence PreviewCode(string codeName)
    {
        // The queue is stopped and cleared before building. So a running sequence is dropped even
        // when the named file is missing and only an empty sequence's commands get queued.
        Debug.Log("Previewing Code: " + codeName);

        // Clear queue
        MakerAPI.instance.sequenceQueue.StopAndClear();

		// Build sequence
		MakerCodingSequence sequence = BuildCode(codeName);

		// Get commands
		ushort[] commands = sequence.GetCommands();
		
		// Add to queue
		MakerAPI.instance.sequenceQueue.AddCommands(commands);

		// Return sequence
		return sequence;
    }

	#endregion
}
