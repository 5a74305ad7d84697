/*
 * Helpers over a list of "set/clip" paths test the folder and the file name separately, so a file
 * name found under any set counts as existing. The wait classes subscribe to a CuriousSound
 * completion event when built, stop waiting the first time it fires, and detach themselves then.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using DG.Tweening;

public static class CuriousSoundExtensions
{
    // Checks a list of clip paths to see if any of them lies in the requested folder
    public static bool CheckSetExists(this List<string> valueList, string value)
    {
        foreach (string clip in valueList)
        {
            // Each entry needs a slash here; "All/theme" gives parent "All".
            string parent = clip.Substring(0, clip.LastIndexOf("/"));
            if(parent == value)
            {
                return true;
            }
        }
        return false;
    }

    // Checks a list of clip paths to see if any of them has the requested file name
    public static bool CheckFileExists(this List<string> valueList, string value)
    {
        foreach (string clip in valueList)
        {
            // With no slash, LastIndexOf gives -1 and the whole entry is taken as the name;
            // "All/theme" gives "theme".
            string fileName = clip.Substring(clip.LastIndexOf("/")+1);
            if (fileName == value)
            {
                return true;
            }
        }
        return false;
    }

    public static void SetID(this CuriousSound curiousSound, string value)
    {
        // A null target only logs, so a call chained on a PlayVO that returned null does not
        // throw.
        if(curiousSound == null)
        {
            Log("Sound Not Loaded. Could Not SetID: " + value);
            return;
        }
        curiousSound.CurrentVOID = value;
    }

    static void Log(string value)
    {
        Debug.Log("<color=orange>"+value+"</color>");
    }
}

public class WaitForCuriousSoundVOComplete : CustomYieldInstruction
{
    CuriousSound sound;
    bool isComplete;

    public WaitForCuriousSoundVOComplete(CuriousSound curiousSound)
    {
        sound = curiousSound;
        // The subscription starts at construction, so a completion raised before this object
        // exists is not seen.
        sound.OnVOComplete += HandleComplete;
        isComplete = false;
    }

    public override bool keepWaiting
    {
        get
        {
            return !isComplete;
        }
    }

    void HandleComplete(string id)
    {
        // Unsubscribing on the first event keeps this handler off the long-lived sound object
        // afterwards.
        sound.OnVOComplete -= HandleComplete;
        isComplete = true;
    }

}

public class WaitForCuriousSoundVOChainComplete : CustomYieldInstruction
{
    CuriousSound sound;
    bool isComplete;

    public WaitForCuriousSoundVOChainComplete(CuriousSound curiousSound)
    {
        sound = curiousSound;
        sound.OnVOChainComplete += HandleComplete;
        isComplete = false;
    }

    public override bool keepWaiting
    {
        get
        {
            return !isComplete;
        }
    }

    void HandleComplete(string id)
    {
        sound.OnVOChainComplete -= HandleComplete;
        isComplete = true;
    }

}
