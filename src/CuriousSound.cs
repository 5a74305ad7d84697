using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

public class CuriousSound : MonoBehaviour
{
    #region Static Events

    public event System.Action<string> OnVOComplete;
    public event System.Action<string> OnVOChainComplete;

    #endregion Static Events

    #region Storage Variables

    public const string AudioFolder = "Sounds";

    public const string SharedFolder = "All";
    public const string MusicFolder = "Music";
    public const string SFXFolder = "SFX";
    public const string VOFolder = "VO";

    static CuriousSound _instance = null;

    [HideInInspector]
    public Dictionary<string, Dictionary<string, AudioClip>> StoredMusicSets = new Dictionary<string, Dictionary<string, AudioClip>>();
    [HideInInspector]
    public Dictionary<string, Dictionary<string, AudioClip>> StoredSFXSets = new Dictionary<string, Dictionary<string, AudioClip>>();
    [HideInInspector]
    public Dictionary<string, Dictionary<string, AudioClip>> StoredVOSets = new Dictionary<string, Dictionary<string, AudioClip>>();

    [HideInInspector]
    public string CurrentVOID;

    private CuriousSoundMusicData CurrentMusic = new CuriousSoundMusicData();
    private CuriousSoundSFXData CurrentSFX = new CuriousSoundSFXData();
    private CuriousSoundVOData CurrentVO = new CuriousSoundVOData();


    private Dictionary<string, AudioSource> LoopingSources = new Dictionary<string, AudioSource>();



    private AudioMixer CuriousSoundMixer;
    private AudioSource MusicSource, SFXSource, VOSource;
    private List<CuriousSoundVOChain> VOChain;

    #endregion Storage Variables

    #region Core

    /// <summary>
    /// Return this instance of curious sound
    /// </summary>
    public static CuriousSound instance
    {
        get
        {
            // Try to find a Curious Sound
            if (_instance == null)
            {
                // Create parent
                GameObject parent = new GameObject("Curious Sound");
                // The object survives scene loads, so one instance and its loaded clips last for
                // the whole session.
                DontDestroyOnLoad(parent);

                // Create and retrieve Curious Sound object
                _instance = parent.AddComponent<CuriousSound>();

                // Set it up
                _instance.Setup();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Manually Setup
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Load()
    {
        // Runs before the first scene so the manager, with its listener and sources, exists before
        // any scene code asks for it. The getter already calls Setup, so this second call is
        // stopped by isSetup.
        instance.Setup();
    }

    /// <summary>
    /// Manually Setup Curious Sound
    /// </summary>
    bool isSetup = false;
    void Setup()
    {
        // Check if it is already setup
        if (isSetup) { return; }
        // Both the getter and Load call Setup, so this flag keeps a second call from adding
        // duplicate listeners and sources.
        isSetup = true;

        // Add listener
        gameObject.AddComponent<AudioListener>();

        // Create Audio Sources
        MusicSource = gameObject.AddComponent<AudioSource>();
        SFXSource = gameObject.AddComponent<AudioSource>();
        VOSource = gameObject.AddComponent<AudioSource>();

        // Setup Mixer
        CuriousSoundMixer = Resources.Load<AudioMixer>("Mixers/CuriousSoundMixer");
        // The mixer asset must contain groups whose names match the folder constants. The first
        // match is used, and an empty result throws.
        MusicSource.outputAudioMixerGroup = CuriousSoundMixer.FindMatchingGroups(CuriousSound.MusicFolder)[0];
        SFXSource.outputAudioMixerGroup = CuriousSoundMixer.FindMatchingGroups(CuriousSound.SFXFolder)[0];
        VOSource.outputAudioMixerGroup = CuriousSoundMixer.FindMatchingGroups(CuriousSound.VOFolder)[0];
    }



    #endregion Core

    #region Setup

    /// <summary>
    /// Load all music sets
    /// </summary>
    public void LoadAllMusic()
    {
        // Parse manifest for all sound files
        TextAsset manifest = Resources.Load<TextAsset>(AudioFolder + "/" + MusicFolder.ToLower() + "-manifest");

        // Trim drops the trailing newline so the split gives no empty last entry. "\n"[0] is the
        // char '\n', which the char-splitting overload of Split needs.
        foreach (string path in manifest.text.Trim().Split("\n"[0]))
        {
            // Set 
            string setName = path.Substring(0, path.LastIndexOf("/"));
            // Enum member names cannot contain "/", so set folders are stored with "__" in place
            // of each "/". For example, the folder "Level1/Forest" maps to the member
            // Level1__Forest. Enum.Parse throws if no member matches.
            CuriousSoundMusic set = (CuriousSoundMusic)System.Enum.Parse(typeof(CuriousSoundMusic), setName.Replace("/", "__")); ;

            // Load the set
            LoadMusicSet(set);
        }
    }

    /// <summary>
    /// Load all SFX
    /// </summary>
    public void LoadAllSFX()
    {
        // Parse manifest for all sound files
        TextAsset manifest = Resources.Load<TextAsset>(AudioFolder + "/" + SFXFolder.ToLower() + "-manifest");

        foreach (string path in manifest.text.Trim().Split("\n"[0]))
        {
            // Set 
            string setName = path.Substring(0, path.LastIndexOf("/"));
            CuriousSoundSFX set = (CuriousSoundSFX)System.Enum.Parse(typeof(CuriousSoundSFX), setName.Replace("/", "__")); ;

            // Load the set
            LoadSFXSet(set);
        }
    }

    /// <summary>
    /// Load all VO
    /// </summary>
    public void LoadAllVO()
    {
        // Parse manifest for all sound files
        TextAsset manifest = Resources.Load<TextAsset>(AudioFolder + "/" + VOFolder.ToLower() + "-manifest");

        foreach (string path in manifest.text.Trim().Split("\n"[0]))
        {
            // Set 
            string setName = path.Substring(0, path.LastIndexOf("/"));
            CuriousSoundVO set = (CuriousSoundVO)System.Enum.Parse(typeof(CuriousSoundVO), setName.Replace("/", "__")); ;

            // Load the set
            LoadVOSet(set);
        }
    }

    /// <summary>
    /// Unload all music sets
    /// </summary>
    public void UnloadAllMusic()
    {
        // Make unloaded list
        List<string> sets = StoredMusicSets.Keys.ToList();

        foreach (string setName in sets)
        {
            // Temp set
            CuriousSoundMusic set = (CuriousSoundMusic)System.Enum.Parse(typeof(CuriousSoundMusic), setName.Replace("/", "__")); ;

            // Unload a set
            UnloadMusicSet(set);
        }
    }

    /// <summary>
    /// Unload all SFX
    /// </summary>
    public void UnloadAllSFX()
    {
        // Make unloaded list
        List<string> sets = StoredSFXSets.Keys.ToList();

        foreach (string setName in sets)
        {
            CuriousSoundSFX set = (CuriousSoundSFX)System.Enum.Parse(typeof(CuriousSoundSFX), setName.Replace("/", "__")); ;

            // Unload a set
            UnloadSFXSet(set);
        }
    }

    /// <summary>
    /// Unload all VO
    /// </summary>
    public void UnloadAllVO()
    {
        // Make unloaded list
        List<string> sets = StoredVOSets.Keys.ToList();

        foreach (string setName in sets)
        {
            // Temp set
            CuriousSoundVO set = (CuriousSoundVO)System.Enum.Parse(typeof(CuriousSoundVO), setName.Replace("/", "__")); ;

            // Unload a set
            UnloadVOSet(set);
        }
    }

    /// <summary>
    /// Load all the music clips for a particular set
    /// </summary>
    /// <param name="set"></param>
    public void LoadMusicSet(CuriousSoundMusic set)
    {
        string folder = set.ToString().Replace("__", "/");

        // The set entry may already exist, holding clips loaded one by one (LoadMusicClips); the
        // set's other clips are then added to it.
        if (!StoredMusicSets.ContainsKey(folder))
        {
            // The set entry is added before scanning, so a set with no manifest lines still counts
            // as loaded, just empty.
            StoredMusicSets.Add(folder, new Dictionary<string, AudioClip>());
        }

        // Parse manifest for all sound files
        TextAsset manifest = Resources.Load<TextAsset>(AudioFolder + "/" + MusicFolder.ToLower() + "-manifest");

        // Loop through each file
        foreach (string path in manifest.text.Trim().Split("\n"[0]))
        {
            // Get the directory from the path name
            string setName = path.Substring(0, path.LastIndexOf("/"));

            // Check for match
            if (setName == folder)
            {
                // Get the clip name from the path name
                string clipName = path.Substring(path.LastIndexOf("/") + 1);

                // Load the file and store it, unless it is already stored
                if (!StoredMusicSets[folder].ContainsKey(clipName))
                {
                    StoredMusicSets[folder].Add(clipName, Resources.Load<AudioClip>("Sounds/" + MusicFolder + "/" + path));
                }
            }
        }
    }

    /// <summary>
    /// Load all the SFX clips for a particular set
    /// </summary>
    /// <param name="set"></param>
    public void LoadSFXSet(CuriousSoundSFX set)
    {
        string folder = set.ToString().Replace("__", "/");

        // The set entry may already exist, holding clips loaded one by one (LoadSFXClips); the
        // set's other clips are then added to it.
        if (!StoredSFXSets.ContainsKey(folder))
        {
            StoredSFXSets.Add(folder, new Dictionary<string, AudioClip>());
        }

        // Parse manifest for all sound files
        TextAsset manifest = Resources.Load<TextAsset>(AudioFolder + "/" + SFXFolder.ToLower() + "-manifest");

        // Loop through each file
        foreach (string path in manifest.text.Trim().Split("\n"[0]))
        {
            // Get the directory from the path name
            string setName = path.Substring(0, path.LastIndexOf("/"));

            // Check for match
            if (setName == folder)
            {
                // Get the clip name from the path name
                string clipName = path.Substring(path.LastIndexOf("/") + 1);

                // Load the file and store it, unless it is already stored
                if (!StoredSFXSets[folder].ContainsKey(clipName))
                {
                    StoredSFXSets[folder].Add(clipName, Resources.Load<AudioClip>("Sounds/" + SFXFolder + "/" + path));
                }
            }
        }
    }

    /// <summary>
    /// Load all the VO clips for a particular set
    /// </summary>
    /// <param name="set"></param>
    public void LoadVOSet(CuriousSoundVO set)
    {
        string folder = set.ToString().Replace("__", "/");

        // The set entry may already exist, holding clips loaded one by one (LoadVOClips); the
        // set's other clips are then added to it.
        if (!StoredVOSets.ContainsKey(folder))
        {
            StoredVOSets.Add(folder, new Dictionary<string, AudioClip>());
        }

        // Parse manifest for all sound files
        TextAsset manifest = Resources.Load<TextAsset>(AudioFolder + "/" + VOFolder.ToLower() + "-manifest");

        // Loop through each file
        foreach (string path in manifest.text.Trim().Split("\n"[0]))
        {
            // Get the directory from the path name
            string setName = path.Substring(0, path.LastIndexOf("/"));

            // Check for match
            if (setName == folder)
            {
                // Get the clip name from the path name
                string clipName = path.Substring(path.LastIndexOf("/") + 1);

                // Load the file and store it, unless it is already stored
                if (!StoredVOSets[folder].ContainsKey(clipName))
                {
                    StoredVOSets[folder].Add(clipName, Resources.Load<AudioClip>("Sounds/" + VOFolder + "/" + path));
                }
            }
        }
    }

    /// <summary>
    /// Unload all the music files for a particular set
    /// </summary>
    /// <param name="set"></param>
    public void UnloadMusicSet(CuriousSoundMusic set)
    {
        string folder = set.ToString().Replace("__", "/");

        // Check If The Set Exists
        if (StoredMusicSets.ContainsKey(folder))
        {
            // Loop through each loaded element
            List<AudioClip> clips = StoredMusicSets[folder].Values.ToList();
            
            foreach (AudioClip clip in clips)
            {
                // Dump Memory
                clip.UnloadAudioData();
                Resources.UnloadAsset(clip);
            }

            // Remove dictionary
            StoredMusicSets.Remove(folder);
        }

        // This runs even when the set was not loaded, so every call triggers an asset sweep.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Unload all the SFX files for a particular set
    /// </summary>
    /// <param name="set"></param>
    public void UnloadSFXSet(CuriousSoundSFX set)
    {
        string folder = set.ToString().Replace("__", "/");

        // Check If The Set Exists
        if (StoredSFXSets.ContainsKey(folder))
        {
            // Loop through each loaded element
            List<AudioClip> clips = StoredSFXSets[folder].Values.ToList();

            foreach (AudioClip clip in clips)
            {
                // Dump Memory
                clip.UnloadAudioData();
                Resources.UnloadAsset(clip);
            }

            // Remove dictionary
            StoredSFXSets.Remove(folder);
        }

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Unload all the VO files for a particular set
    /// </summary>
    /// <param name="set"></param>
    public void UnloadVOSet(CuriousSoundVO set)
    {
        string folder = set.ToString().Replace("__", "/");

        // Check If The Set Exists
        if (StoredVOSets.ContainsKey(folder))
        {
            // Loop through each loaded element
            List<AudioClip> clips = StoredVOSets[folder].Values.ToList();

            foreach (AudioClip clip in clips)
            {
                // Dump Memory
                clip.UnloadAudioData();
                Resources.UnloadAsset(clip);
            }

            // Remove dictionary
            StoredVOSets.Remove(folder);
        }

        Resources.UnloadUnusedAssets();
    }





    /// <summary>
    /// Load music clip
    /// </summary>
    /// <param name="filename"></param>
    /// <param name="set"></param>
    public void LoadMusicClips(string filename, CuriousSoundMusic set)
    {
        string setName = set.ToString().Replace("__", "/");

        // Parse manifest for all sound files
        TextAsset manifest = Resources.Load<TextAsset>(AudioFolder + "/" + MusicFolder.ToLower() + "-manifest");
        List<string> files = manifest.text.Trim().Split("\n"[0]).ToList();

        // Check if folder exists
        if (!files.CheckSetExists(setName))
        {
            Log("Music Set Does Not Exist: " + setName);
            return;
        }

        // Check if file exists
        if (!files.CheckFileExists(filename))
        {
            Log("Music File Does Not Exist: " + setName + "/" + filename);
            return;
        }

        // Check if collection does not yet exist
        if (!StoredMusicSets.ContainsKey(setName))
        {
            StoredMusicSets.Add(setName, new Dictionary<string, AudioClip>());
        }

        // A clip that is already stored is kept, so repeated loads are no-ops.
        if (!StoredMusicSets[setName].ContainsKey(filename))
        {
            // Single clips are loaded from Sounds/Music/set/file, which bypasses the manifest path
            // form used by LoadMusicSet. The file name must match the manifest entry without its
            // set prefix.
            StoredMusicSets[setName].Add(filename, Resources.Load<AudioClip>(AudioFolder + "/" + MusicFolder + "/" + setName + "/" + filename));
        }
    }

    /// <summary>
    /// Load music clips
    /// </summary>
    /// <param name="filenames"></param>
    /// <param name="set"></param>
    public void LoadMusicClips(string[] filenames, CuriousSoundMusic set)
    {
        string setName = set.ToString().Replace("__", "/");

        // Parse manifest for all sound files
        TextAsset manifest = Resources.Load<TextAsset>(AudioFolder + "/" + MusicFolder.ToLower() + "-manifest");
        List<string> files = manifest.text.Trim().Split("\n"[0]).ToList();

        // The set check is repeated for every file, and a missing set or file only skips that
        // entry; the rest still load.
        for (int i = 0; i < filenames.Length; i++)
        {
            string filename = filenames[i];

            // Check if folder exists
            if (!files.CheckSetExists(setName))
            {
                Log("Music Set Does Not Exist: " + setName);
                continue;
            }

            // Check if file exists
            if (!files.CheckFileExists(filename))
            {
                Log("Music File Does Not Exist: " + setName + "/" + filename);
                continue;
            }

            // Check if collection does not yet exist
            if (!StoredMusicSets.ContainsKey(setName))
            {
                StoredMusicSets.Add(setName, new Dictionary<string, AudioClip>());
            }

            if (!StoredMusicSets[setName].ContainsKey(filename))
            {
                StoredMusicSets[setName].Add(filename, Resources.Load<AudioClip>(AudioFolder + "/" + MusicFolder + "/" + setName + "/" + filename));
            }
        }
    }

    /// <summary>
    /// Load music clips
    /// </summary>
    /// <param name="filenames"></param>
    /// <param name="sets"></param>
    public void LoadMusicClips(string[] filenames, CuriousSoundMusic[] sets)
    {
        // Parse manifest for all sound files
        TextAsset manifest = Resources.Load<TextAsset>(AudioFolder + "/" + MusicFolder.ToLower() + "-manifest");
        List<string> files = manifest.text.Trim().Split("\n"[0]).ToList();

        for (int i = 0; i < filenames.Length; i++)
        {
            string filename = filenames[i];
            // sets is indexed in step with filenames, so it must be at least as long, or this
            // throws.
            string setName = sets[i].ToString().Replace("__", "/");

            // Check if folder exists
            if (!files.CheckSetExists(setName))
            {
                Log("Music Set Does Not Exist: " + setName);
                continue;
            }

            // Check if file exists
            if (!files.CheckFileExists(filename))
            {
                Log("Music File Does Not Exist: " + setName + "/" + filename);
                continue;
            }

            // Check if collection does not yet exist
            if (!StoredMusicSets.ContainsKey(setName))
            {
                StoredMusicSets.Add(setName, new Dictionary<string, AudioClip>());
            }

            if (!StoredMusicSets[setName].ContainsKey(filename))
            {
                StoredMusicSets[setName].Add(filename, Resources.Load<AudioClip>(AudioFolder + "/" + MusicFolder + "/" + setName + "/" + filename));
            }
        }
    }



    /// <summary>
    /// Unload music clip
    /// </summary>
    /// <param name="filename"></param>
    /// <param name="set"></param>
    public void UnloadMusicClips(string filename, CuriousSoundMusic set)
    {
        string setName = set.ToString().Replace("__", "/");

        // Check if clip exists
        if (StoredMusicSets.ContainsKey(setName))
        {
            // Check if file exists
            if (StoredMusicSets[setName].ContainsKey(filename))
            {
                // Dump memory
                AudioClip clip = StoredMusicSets[setName][filename];
                clip.UnloadAudioData();
                Resources.UnloadAsset(clip);

                StoredMusicSets[setName].Remove(filename);
            }

            // Remove the entire set from memory if empty
            if (StoredMusicSets[setName].Count <= 0)
            {
                StoredMusicSets.Remove(setName);
            }
        }

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Unload music clips
    /// </summary>
    /// <param name="filenames"></param>
    /// <param name="set"></param>
    public void UnloadMusicClips(string[] filenames, CuriousSoundMusic set)
    {
        string setName = set.ToString().Replace("__", "/");

        // Check if clip exists
        if (StoredMusicSets.ContainsKey(setName))
        {
            foreach (string filename in filenames)
            {
                // Check if file exists
                if (StoredMusicSets[setName].ContainsKey(filename))
                {
                    // Dump memory
                    AudioClip clip = StoredMusicSets[setName][filename];
                    clip.UnloadAudioData();
                    Resources.UnloadAsset(clip);

                    StoredMusicSets[setName].Remove(filename);
                }
            }

            // Remove the entire set from memory if empty
            if (StoredMusicSets[setName].Count <= 0)
            {
                StoredMusicSets.Remove(setName);
            }
        }

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Unload music clips
    /// </summary>
    /// <param name="filenames"></param>
    /// <param name="sets"></param>
    public void UnloadMusicClips(string[] filenames, CuriousSoundMusic[] sets)
    {
        for (int i = 0; i < filenames.Length; i++)
        {
            string filename = filenames[i];
            string setName = sets[i].ToString().Replace("__", "/");

            // Check if clip exists
            if (StoredMusicSets.ContainsKey(setName))
            {
                // Check if file exists
                if (StoredMusicSets[setName].ContainsKey(filename))
                {
                    // Dump memory
                    AudioClip clip = StoredMusicSets[setName][filename];
                    clip.UnloadAudioData();
                    Resources.UnloadAsset(clip);

                    StoredMusicSets[setName].Remove(filename);
                }

                // Remove the entire set from memory if empty
                if (StoredMusicSets[setName].Count <= 0)
                {
                    StoredMusicSets.Remove(setName);
                }
            }
        }

        Resources.UnloadUnusedAssets();
    }



    /// <summary>
    /// Load SFX clip
    /// </summary>
    /// <param name="filename"></param>
    /// <param name="set"></param>
    public void LoadSFXClips(string filename, CuriousSoundSFX set)
    {
        string setName = set.ToString().Replace("__", "/");

        // Parse manifest for all sound files
        TextAsset manifest = Resources.Load<TextAsset>(AudioFolder + "/" + SFXFolder.ToLower() + "-manifest");
        List<string> files = manifest.text.Trim().Split("\n"[0]).ToList();

        // Check if folder exists
        if (!files.CheckSetExists(setName))
        {
            Log("SFX Set Does Not Exist: " + setName);
            return;
        }

        // Check if file exists
        if (!files.CheckFileExists(filename))
        {
            Log("SFX File Does Not Exist: " + setName + "/" + filename);
            return;
        }

        // Check if collection does not yet exist
        if (!StoredSFXSets.ContainsKey(setName))
        {
            StoredSFXSets.Add(setName, new Dictionary<string, AudioClip>());
        }

        if (!StoredSFXSets[setName].ContainsKey(filename))
        {
            StoredSFXSets[setName].Add(filename, Resources.Load<AudioClip>(AudioFolder + "/" + SFXFolder + "/" + setName + "/" + filename));
        }
    }

    /// <summary>
    /// Load SFX clips
    /// </summary>
    /// <param name="filenames"></param>
    /// <param name="set"></param>
    public void LoadSFXClips(string[] filenames, CuriousSoundSFX set)
    {
        string setName = set.ToString().Replace("__", "/");

        // Parse manifest for all sound files
        TextAsset manifest = Resources.Load<TextAsset>(AudioFolder + "/" + SFXFolder.ToLower() + "-manifest");
        List<string> files = manifest.text.Trim().Split("\n"[0]).ToList();

        foreach (string filename in filenames)
        {
            // Check if folder exists
            if (!files.CheckSetExists(setName))
            {
                Log("SFX Set Does Not Exist: " + setName);
                continue;
            }

            // Check if file exists
            if (!files.CheckFileExists(filename))
            {
                Log("SFX File Does Not Exist: " + setName + "/" + filename);
                continue;
            }

            // Check if collection does not yet exist
            if (!StoredSFXSets.ContainsKey(setName))
            {
                StoredSFXSets.Add(setName, new Dictionary<string, AudioClip>());
            }

            if (!StoredSFXSets[setName].ContainsKey(filename))
            {
                StoredSFXSets[setName].Add(filename, Resources.Load<AudioClip>(AudioFolder + "/" + SFXFolder + "/" + setName + "/" + filename));
            }
        }
    }

    /// <summary>
    /// Load SFX clips
    /// </summary>
    /// <param name="filenames"></param>
    /// <param name="sets"></param>
    public void LoadSFXClips(string[] filenames, CuriousSoundSFX[] sets)
    {
        // Parse manifest for all sound files
        TextAsset manifest = Resources.Load<TextAsset>(AudioFolder + "/" + SFXFolder.ToLower() + "-manifest");
        List<string> files = manifest.text.Trim().Split("\n"[0]).ToList();

        for (int i = 0; i < filenames.Length; i++)
        {
            string filename = filenames[i];
            string setName = sets[i].ToString().Replace("__", "/");

            // Check if folder exists
            if (!files.CheckSetExists(setName))
            {
                Log("SFX Set Does Not Exist: " + setName);
                continue;
            }

            // Check if file exists
            if (!files.CheckFileExists(filename))
            {
                Log("SFX File Does Not Exist: " + setName + "/" + filename);
                continue;
            }

            // Check if collection does not yet exist
            if (!StoredSFXSets.ContainsKey(setName))
            {
                StoredSFXSets.Add(setName, new Dictionary<string, AudioClip>());
            }

            if (!StoredSFXSets[setName].ContainsKey(filename))
            {
                StoredSFXSets[setName].Add(filename, Resources.Load<AudioClip>(AudioFolder + "/" + SFXFolder + "/" + setName + "/" + filename));
            }
        }
    }



    /// <summary>
    /// Unload SFX clip
    /// </summary>
    /// <param name="filename"></param>
    /// <param name="set"></param>
    public void UnloadSFXClips(string filename, CuriousSoundSFX set)
    {
        string setName = set.ToString().Replace("__", "/");

        // Check if clip exists
        if (StoredSFXSets.ContainsKey(setName))
        {
            // Check if file exists
            if (StoredSFXSets[setName].ContainsKey(filename))
            {
                // Dump memory
                AudioClip clip = StoredSFXSets[setName][filename];
                clip.UnloadAudioData();
                Resources.UnloadAsset(clip);

                StoredSFXSets[setName].Remove(filename);
            }

            // Remove the entire set from memory if empty
            if (StoredSFXSets[setName].Count <= 0)
            {
                StoredSFXSets.Remove(setName);
            }
        }

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Unload SFX clips
    /// </summary>
    /// <param name="filenames"></param>
    /// <param name="set"></param>
    public void UnloadSFXClips(string[] filenames, CuriousSoundSFX set)
    {
        string setName = set.ToString().Replace("__", "/");

        // Check if clip exists
        if (StoredSFXSets.ContainsKey(setName))
        {
            foreach (string filename in filenames)
            {
                // Check if file exists
                if (StoredSFXSets[setName].ContainsKey(filename))
                {
                    // Dump memory
                    AudioClip clip = StoredSFXSets[setName][filename];
                    clip.UnloadAudioData();
                    Resources.UnloadAsset(clip);

                    StoredSFXSets[setName].Remove(filename);
                }
            }

            // Remove the entire set from memory if empty
            if (StoredSFXSets[setName].Count <= 0)
            {
                StoredSFXSets.Remove(setName);
            }
        }

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Unload SFX clips
    /// </summary>
    /// <param name="filenames"></param>
    /// <param name="sets"></param>
    public void UnloadSFXClips(string[] filenames, CuriousSoundSFX[] sets)
    {
        for (int i = 0; i < filenames.Length; i++)
        {
            string filename = filenames[i];
            string setName = sets[i].ToString().Replace("__", "/");

            // Check if clip exists
            if (StoredSFXSets.ContainsKey(setName))
            {
                // Check if file exists
                if (StoredSFXSets[setName].ContainsKey(filename))
                {
                    // Dump memory
                    AudioClip clip = StoredSFXSets[setName][filename];
                    clip.UnloadAudioData();
                    Resources.UnloadAsset(clip);

                    StoredSFXSets[setName].Remove(filename);
                }

                // Remove the entire set from memory if empty
                if (StoredSFXSets[setName].Count <= 0)
                {
                    StoredSFXSets.Remove(setName);
                }
            }
        }

        Resources.UnloadUnusedAssets();
    }



    /// <summary>
    /// Load VO clip
    /// </summary>
    /// <param name="filename"></param>
    /// <param name="set"></param>
    public void LoadVOClips(string filename, CuriousSoundVO set)
    {
        string setName = set.ToString().Replace("__", "/");

        // Parse manifest for all sound files
        TextAsset manifest = Resources.Load<TextAsset>(AudioFolder + "/" + VOFolder.ToLower() + "-manifest");
        List<string> files = manifest.text.Trim().Split("\n"[0]).ToList();

        // Check if folder exists
        if (!files.CheckSetExists(setName))
        {
            Log("VO Set Does Not Exist: " + setName);
            return;
        }

        // Check if file exists
        if (!files.CheckFileExists(filename))
        {
            Log("VO File Does Not Exist: " + setName + "/" + filename);
            return;
        }

        // Check if collection does not yet exist
        if (!StoredVOSets.ContainsKey(setName))
        {
            StoredVOSets.Add(setName, new Dictionary<string, AudioClip>());
        }

        if (!StoredVOSets[setName].ContainsKey(filename))
        {
            StoredVOSets[setName].Add(filename, Resources.Load<AudioClip>(AudioFolder + "/" + VOFolder + "/" + setName + "/" + filename));
        }
    }

    /// <summary>
    /// Load VO clips
    /// </summary>
    /// <param name="filenames"></param>
    /// <param name="set"></param>
    public void LoadVOClips(string[] filenames, CuriousSoundVO set)
    {
        string setName = set.ToString().Replace("__", "/");

        // Parse manifest for all sound files
        TextAsset manifest = Resources.Load<TextAsset>(AudioFolder + "/" + VOFolder.ToLower() + "-manifest");
        List<string> files = manifest.text.Trim().Split("\n"[0]).ToList();

        foreach (string filename in filenames)
        {
            // Check if folder exists
            if (!files.CheckSetExists(setName))
            {
                Log("VO Set Does Not Exist: " + setName);
                continue;
            }

            // Check if file exists
            if (!files.CheckFileExists(filename))
            {
                Log("VO File Does Not Exist: " + setName + "/" + filename);
                continue;
            }

            // Check if collection does not yet exist
            if (!StoredVOSets.ContainsKey(setName))
            {
                StoredVOSets.Add(setName, new Dictionary<string, AudioClip>());
            }

            if (!StoredVOSets[setName].ContainsKey(filename))
            {
                StoredVOSets[setName].Add(filename, Resources.Load<AudioClip>(AudioFolder + "/" + VOFolder + "/" + setName + "/" + filename));
            }
        }
    }

    /// <summary>
    /// Load VO clips
    /// </summary>
    /// <param name="filenames"></param>
    /// <param name="sets"></param>
    public void LoadVOClips(string[] filenames, CuriousSoundVO[] sets)
    {
        // Parse manifest for all sound files
        TextAsset manifest = Resources.Load<TextAsset>(AudioFolder + "/" + VOFolder.ToLower() + "-manifest");
        List<string> files = manifest.text.Trim().Split("\n"[0]).ToList();

        for (int i = 0; i < filenames.Length; i++)
        {
            string filename = filenames[i];
            string setName = sets[i].ToString().Replace("__", "/");

            // Check if folder exists
            if (!files.CheckSetExists(setName))
            {
                Log("VO Set Does Not Exist: " + setName);
                continue;
            }

            // Check if file exists
            if (!files.CheckFileExists(filename))
            {
                Log("VO File Does Not Exist: " + setName + "/" + filename);
                continue;
            }

            // Check if collection does not yet exist
            if (!StoredVOSets.ContainsKey(setName))
            {
                StoredVOSets.Add(setName, new Dictionary<string, AudioClip>());
            }

            if (!StoredVOSets[setName].ContainsKey(filename))
            {
                StoredVOSets[setName].Add(filename, Resources.Load<AudioClip>(AudioFolder + "/" + VOFolder + "/" + setName + "/" + filename));
            }
        }
    }



    /// <summary>
    /// Unload VO clip
    /// </summary>
    /// <param name="filename"></param>
    /// <param name="set"></param>
    public void UnloadVOClips(string filename, CuriousSoundVO set)
    {
        string setName = set.ToString().Replace("__", "/");

        // Check if clip exists
        if (StoredVOSets.ContainsKey(setName))
        {
            // Check if file exists
            if (StoredVOSets[setName].ContainsKey(filename))
            {
                // Dump memory
                AudioClip clip = StoredVOSets[setName][filename];
                clip.UnloadAudioData();
                Resources.UnloadAsset(clip);

                StoredVOSets[setName].Remove(filename);
            }

            // Remove the entire set from memory if empty
            if (StoredVOSets[setName].Count <= 0)
            {
                StoredVOSets.Remove(setName);
            }
        }

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Unload VO clips
    /// </summary>
    /// <param name="filenames"></param>
    /// <param name="set"></param>
    public void UnloadVOClips(string[] filenames, CuriousSoundVO set)
    {
        string setName = set.ToString().Replace("__", "/");

        // Check if clip exists
        if (StoredVOSets.ContainsKey(setName))
        {
            foreach (string filename in filenames)
            {
                // Check if file exists
                if (StoredVOSets[setName].ContainsKey(filename))
                {
                    // Dump memory
                    AudioClip clip = StoredVOSets[setName][filename];
                    clip.UnloadAudioData();
                    Resources.UnloadAsset(clip);

                    StoredVOSets[setName].Remove(filename);
                }
            }

            // Remove the entire set from memory if empty
            if (StoredVOSets[setName].Count <= 0)
            {
                StoredVOSets.Remove(setName);
            }
        }

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Unload VO clips
    /// </summary>
    /// <param name="filenames"></param>
    /// <param name="sets"></param>
    public void UnloadVOClips(string[] filenames, CuriousSoundVO[] sets)
    {
        for (int i = 0; i < filenames.Length; i++)
        {
            string filename = filenames[i];
            string setName = sets[i].ToString().Replace("__", "/");

            // Check if clip exists
            if (StoredVOSets.ContainsKey(setName))
            {
                // Check if file exists
                if (StoredVOSets[setName].ContainsKey(filename))
                {
                    // Dump memory
                    AudioClip clip = StoredVOSets[setName][filename];
                    clip.UnloadAudioData();
                    Resources.UnloadAsset(clip);

                    StoredVOSets[setName].Remove(filename);
                }

                // Remove the entire set from memory if empty
                if (StoredVOSets[setName].Count <= 0)
                {
                    StoredVOSets.Remove(setName);
                }
            }
        }

        Resources.UnloadUnusedAssets();
    }

    #endregion Setup

    #region Play

    // Music
    /// <summary>
    /// Plays a music track on a channel with volume
    /// </summary>
    public void PlayMusic(string filename, float volume = 1.0f, bool isLooping = true)
    {
        // Make sure the set is loaded
        if (!System.Enum.IsDefined(typeof(CuriousSoundMusic), CuriousSound.SharedFolder))
        {
            Log("Music Set Not Loaded: " + CuriousSound.SharedFolder);
            return;
        }

        // Get Set
        CuriousSoundMusic set = (CuriousSoundMusic)System.Enum.Parse(typeof(CuriousSoundMusic), CuriousSound.SharedFolder);

        // Play sound
        PlayMusic(filename, set, volume, isLooping);
    }

    /// <summary>
    /// Plays a music track on a channel with volume
    /// </summary>
    public void PlayMusic(string filename, CuriousSoundMusic set, float volume = 1.0f, bool isLooping = true)
    {
        // Replace "__" with "/" to get the folder name
        string setName = set.ToString().Replace("__", "/");

        // Make sure the set is loaded
        if (!StoredMusicSets.ContainsKey(setName))
        {
            Log("Music Set Not Loaded: " + setName);
            return;
        }

        // Make sure the file is loaded
        if (!StoredMusicSets[setName].ContainsKey(filename))
        {
            Log("Music File Not Loaded: " + filename);
            return;
        }

        // Set the current music
        CurrentMusic = new CuriousSoundMusicData(filename, set);

        // Play the music
        MusicSource.clip = StoredMusicSets[setName][filename];
        MusicSource.volume = volume;
        MusicSource.loop = isLooping;
        MusicSource.Play();
    }

    /// <summary>
    /// Stop music
    /// </summary>
    public void StopMusic()
    {
        // A fade still running would play the music again, and the track kept as current would
        // make a cross-fade back to it a no-op; so both end here, as a cross-fade to silence does.
        StopAllCoroutines();
        CurrentMusic = new CuriousSoundMusicData(string.Empty, CurrentMusic.set);
        MusicSource.Stop();
    }

    /// <summary>
    /// Plays a music track on a channel with volume. Crossfade with the previously playing track
    /// </summary>
    /// <param name="filename"></param>
    /// <param name="volume"></param>
    /// <param name="fadeOutSpeed"></param>
    /// <param name="fadeInSpeed"></param>
    public void PlayMusicCrossFade(string filename, float volume = 1.0f, float fadeOutSpeed = 1.0f, float fadeInSpeed = 1.0f)
    {
        // Make sure the set is loaded
        if (!System.Enum.IsDefined(typeof(CuriousSoundMusic), CuriousSound.SharedFolder))
        {
            Log("Music Set Not Loaded: " + CuriousSound.SharedFolder);
            return;
        }

        // Get Set
        CuriousSoundMusic set = (CuriousSoundMusic)System.Enum.Parse(typeof(CuriousSoundMusic), CuriousSound.SharedFolder);

        // Check if no music
        if (string.IsNullOrEmpty(filename))
        {
            // A null filename is turned into an empty string so it compares equal to the
            // CurrentMusic value stored by an earlier "no music" request.
            filename = string.Empty;
        }

        // Check if same track
        if (CurrentMusic.filename == filename &&
            CurrentMusic.set == set)
        {
            if (string.IsNullOrEmpty(filename))
            {
                Log("No Crossfade. Music is stopped.");
            }
            else
            {
                Log("No Crossfade. Already playing music: " + set.ToString() + "/" + filename);
            }

            return;
        }

        // Set the current music
        CurrentMusic = new CuriousSoundMusicData(filename, set);

        // StopAllCoroutines cancels any fade still running so two fades never drive
        // MusicSource.volume at once. It also stops every other coroutine on this component.
        StopAllCoroutines();
        StartCoroutine(MusicCrossFade(filename, set, volume, fadeOutSpeed, fadeInSpeed));
    }

    /// <summary>
    /// Plays a music track on a channel with volume. Crossfade with the previously playing track
    /// </summary>
    /// <param name="filename"></param>
    /// <param name="set"></param>
    /// <param name="volume"></param>
    /// <param name="fadeOutSpeed"></param>
    /// <param name="fadeInSpeed"></param>
    public void PlayMusicCrossFade(string filename, CuriousSoundMusic set, float volume = 1.0f, float fadeOutSpeed = 1.0f, float fadeInSpeed = 1.0f)
    {
        // Check if no music
        if (string.IsNullOrEmpty(filename))
        {
            filename = string.Empty;
        }

        // Check if same track
        if (CurrentMusic.filename == filename &&
            CurrentMusic.set == set)
        {
            if (string.IsNullOrEmpty(filename))
            {
                Log("No Crossfade. Music is stopped.");
            }
            else
            {
                Log("No Crossfade. Already playing music: " + set.ToString() + "/" + filename);
            }

            return;
        }

        // Set the current music
        CurrentMusic = new CuriousSoundMusicData(filename, set);

        StopAllCoroutines();
        StartCoroutine(MusicCrossFade(filename, set, volume, fadeOutSpeed, fadeInSpeed));
    }

    /// <summary>
    /// Music crossfade
    /// </summary>
    /// <param name="filename"></param>
    /// <param name="set"></param>
    /// <param name="volume"></param>
    /// <param name="fadeOutSpeed"></param>
    /// <param name="fadeInSpeed"></param>
    IEnumerator MusicCrossFade(string filename, CuriousSoundMusic set, float volume = 1.0f, float fadeOutSpeed = 1.0f, float fadeInSpeed = 1.0f)
    {
        // Fade Out
        while (MusicSource.volume > 0)
        {
            // MoveTowards steps by deltaTime × speed each frame. At speed 1 a full fade from 1 to
            // 0 takes about 1 second, and at speed 2 about 0.5 seconds. A fade cut short part way
            // resumes from the current volume.
            MusicSource.volume = Mathf.MoveTowards(MusicSource.volume, 0, Time.deltaTime * fadeOutSpeed);
            yield return null;
        }
        // Snaps to exactly 0 in case the last step left a tiny float remainder.
        MusicSource.volume = 0;

        // Check if null
        if (string.IsNullOrEmpty(filename))
        {
            // An empty filename means "crossfade to silence": fade out, then stop.
            StopMusic();
            yield break;
        }

        // Fade In
        PlayMusic(filename, set, 0, true);
        // If the target is at or below the current volume the loop is skipped and the line after
        // it sets the target directly.
        while (MusicSource.volume < volume)
        {
            MusicSource.volume = Mathf.MoveTowards(MusicSource.volume, volume, Time.deltaTime * fadeInSpeed);
            yield return null;
        }
        MusicSource.volume = volume;
    }



    /// <summary>
    /// Music volume fade out
    /// </summary>
    public void PlayMusicFadeOut(float fadeOutSpeed = 1.0f)
    {
        // Fade All Tracks
        StopAllCoroutines();
        StartCoroutine(MusicFadeOut(fadeOutSpeed));
    }

    IEnumerator MusicFadeOut(float fadeOutSpeed = 1.0f)
    {
        // Loop
        while (MusicSource.volume > 0)
        {
            MusicSource.volume = Mathf.MoveTowards(MusicSource.volume, 0, Time.deltaTime * fadeOutSpeed);
            yield return null;
        }
        MusicSource.volume = 0;
    }



    /// <summary>
    /// Music volume fade in
    /// </summary>
    public void PlayMusicFadeIn(float volume = 1.0f, float fadeInSpeed = 1.0f)
    {
        // Fade All Tracks
        StopAllCoroutines();
        StartCoroutine(MusicFadeIn(volume, fadeInSpeed));
    }

    IEnumerator MusicFadeIn(float volume = 1.0f, float fadeInSpeed = 1.0f)
    {
        // Loop
        while (MusicSource.volume < volume)
        {
            // Same step size as the fade-out: deltaTime × fadeInSpeed per frame. For example, 0 to
            // 0.8 at speed 2 takes about 0.4 seconds.
            MusicSource.volume = Mathf.MoveTowards(MusicSource.volume, volume, Time.deltaTime * fadeInSpeed);
            yield return null;
        }
        MusicSource.volume = volume;
    }

    /// <summary>
    /// Music is playing
    /// </summary>
    public bool IsMusicPlaying(string filename)
    {
        // Convert
        CuriousSoundMusic set = (CuriousSoundMusic)System.Enum.Parse(typeof(CuriousSoundMusic), CuriousSound.SharedFolder);

        // Play
        return IsMusicPlaying(filename, set);
    }

    /// <summary>
    /// Music is playing
    /// </summary>
    public bool IsMusicPlaying(string filename, CuriousSoundMusic set)
    {
        // Return Value
        bool returnValue = false;

        // Check if playing
        if (MusicSource.isPlaying &&
            CurrentMusic.filename == filename &&
            CurrentMusic.set == set)
        {
            returnValue = true;
        }

        return returnValue;
    }



    // Sound
    /// <summary>
    /// Plays a sound effect on a channel with volume and pitch
    /// </summary>
    public void PlaySound(string filename, float volume = 1.0f, float pitch = 1.0f)
    {
        // Make sure the set is loaded
        if (!System.Enum.IsDefined(typeof(CuriousSoundSFX), CuriousSound.SharedFolder))
        {
            Log("SFX Set Not Loaded: " + CuriousSound.SharedFolder);
            return;
        }

        // Get Set
        CuriousSoundSFX set = (CuriousSoundSFX)System.Enum.Parse(typeof(CuriousSoundSFX), CuriousSound.SharedFolder);

        // Play sound
        PlaySound(filename, set, volume, pitch);
    }

    /// <summary>
    /// Plays a sound effect on a channel with volume and pitch
    /// </summary>
    public void PlaySound(string filename, CuriousSoundSFX set, float volume = 1.0f, float pitch = 1.0f)
    {
        // Replace "__" with "/" to get the folder name
        string setName = set.ToString().Replace("__", "/");

        // Make sure the set is loaded
        if (!StoredSFXSets.ContainsKey(setName))
        {
            Log("SFX Set Not Loaded: " + setName);
            return;
        }

        // Make sure the file is loaded
        if (!StoredSFXSets[setName].ContainsKey(filename))
        {
            Log("SFX File Not Loaded: " + filename);
            return;
        }

        // Play the sound
        SFXSource.volume = volume;
        SFXSource.pitch = pitch;

        // PlayOneShot leaves SFXSource.clip and CurrentSFX unchanged, so IsSoundPlaying only
        // tracks sounds started by PlaySoundOverride.
        SFXSource.PlayOneShot(StoredSFXSets[setName][filename]);
    }

    /// <summary>
    /// Plays a sound effect on a channel with volume and pitch. Stops existing sound and replays it
    /// </summary>
    public void PlaySoundOverride(string filename, float volume = 1.0f, float delay = 0.0f, float pitch = 1.0f)
    {
        // Make sure the set is loaded
        if (!System.Enum.IsDefined(typeof(CuriousSoundSFX), CuriousSound.SharedFolder))
        {
            Log("SFX Set Not Loaded: " + CuriousSound.SharedFolder);
            return;
        }

        // Get Set
        CuriousSoundSFX set = (CuriousSoundSFX)System.Enum.Parse(typeof(CuriousSoundSFX), CuriousSound.SharedFolder);

        // Play sound
        PlaySoundOverride(filename, set, volume, delay, pitch);
    }

    /// <summary>
    /// Plays a sound effect on a channel with volume and pitch. Stops existing sound and replays it
    /// </summary>
    public void PlaySoundOverride(string filename, CuriousSoundSFX set, float volume = 1.0f, float delay = 0.0f, float pitch = 1.0f)
    {
        // Replace "__" with "/" to get the folder name
        string setName = set.ToString().Replace("__", "/");

        // Make sure the set is loaded
        if (!StoredSFXSets.ContainsKey(setName))
        {
            Log("SFX Set Not Loaded: " + setName);
            return;
        }

        // Make sure the file is loaded
        if (!StoredSFXSets[setName].ContainsKey(filename))
        {
            Log("SFX File Not Loaded: " + filename);
            return;
        }

        // Set the current SFX
        CurrentSFX = new CuriousSoundSFXData(filename, set);

        // Play the sound
        SFXSource.clip = StoredSFXSets[setName][filename];
        SFXSource.volume = volume;
        SFXSource.pitch = pitch;

        // Assigning the clip and replaying restarts the shared SFX source, cutting off whatever it
        // was playing.
        SFXSource.PlayDelayed(delay);
    }

    /// <summary>
    /// Sound effect is playing
    /// </summary>
    public bool IsSoundPlaying(string filename)
    {
        // Convert
        CuriousSoundSFX set = (CuriousSoundSFX)System.Enum.Parse(typeof(CuriousSoundSFX), CuriousSound.SharedFolder);

        // Play
        return IsSoundPlaying(filename, set);
    }

    /// <summary>
    /// Sound effect is playing
    /// </summary>
    public bool IsSoundPlaying(string filename, CuriousSoundSFX set)
    {
        // Return Value
        bool returnValue = false;

        // Check if playing
        if (SFXSource.isPlaying &&
            CurrentSFX.filename == filename &&
            CurrentSFX.set == set)
        {
            returnValue = true;
        }

        return returnValue;
    }

    /// <summary>
    /// Plays a sound effect on a channel with volume and pitch. Loops and can have looping volume and pitch adjusted in real-time after.
    /// </summary>
    public void PlaySoundLooping(string filename, float volume = 1.0f, float delay = 0.0f, float pitch = 1.0f)
    {
        // Make sure the set is loaded
        if (!System.Enum.IsDefined(typeof(CuriousSoundSFX), CuriousSound.SharedFolder))
        {
            Log("SFX Set Not Loaded: " + CuriousSound.SharedFolder);
            return;
        }

        // Get Set
        CuriousSoundSFX set = (CuriousSoundSFX)System.Enum.Parse(typeof(CuriousSoundSFX), CuriousSound.SharedFolder);

        // Play sound
        PlaySoundLooping(filename, set, volume, delay, pitch);
    }

    /// <summary>
    /// Plays a sound effect on a channel with volume and pitch. Loops and can have looping volume and pitch adjusted in real-time after.
    /// </summary>
    public void PlaySoundLooping(string filename, CuriousSoundSFX set, float volume = 1.0f, float delay = 0.0f, float pitch = 1.0f)
    {
        // Replace "__" with "/" to get the folder name
        string setName = set.ToString().Replace("__", "/");

        // Make sure the set is loaded
        if (!StoredSFXSets.ContainsKey(setName))
        {
            Log("SFX Set Not Loaded: " + setName);
            return;
        }

        // Make sure the file is loaded
        if (!StoredSFXSets[setName].ContainsKey(filename))
        {
            Log("SFX File Not Loaded: " + filename);
            return;
        }

        // Check if it is already playing
        if (LoopingSources.ContainsKey(setName + filename))
        {
            Log("Setting Volume Only. SFX Already Looping: " + filename);
            SetSoundLoopingVolume(filename, set, volume);
            return;
        }

        // Create and assign new source
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.outputAudioMixerGroup = CuriousSoundMixer.FindMatchingGroups(CuriousSound.SFXFolder)[0];

        // Save source to list
        LoopingSources.Add(setName + filename, source);

        // Assign
        source.loop = true;
        source.clip = StoredSFXSets[setName][filename];
        source.volume = volume;
        source.pitch = pitch;

        // Play
        source.PlayDelayed(delay);
    }

    /// <summary>
    /// SFX is looping and playing
    /// </summary>
    public bool IsSoundLoopPlaying(string filename)
    {
        // Convert
        CuriousSoundSFX set = (CuriousSoundSFX)System.Enum.Parse(typeof(CuriousSoundSFX), CuriousSound.SharedFolder);

        // Play
        return IsSoundLoopPlaying(filename, set);
    }

    /// <summary>
    /// SFX is looping and playing
    /// </summary>
    public bool IsSoundLoopPlaying(string filename, CuriousSoundSFX set)
    {
        string folder = set.ToString().Replace("__", "/");

        // Return Value
        bool returnValue = false;

        // Check if playing
        if (LoopingSources.ContainsKey(folder + filename) &&
            LoopingSources[folder + filename].isPlaying)
        {
            returnValue = true;
        }

        return returnValue;
    }

    /// <summary>
    /// Set the volume for a SFX loop in realtime
    /// </summary>
    public void SetSoundLoopingVolume(string filename, float volume)
    {
        // Make sure the set is loaded
        if (!System.Enum.IsDefined(typeof(CuriousSoundSFX), CuriousSound.SharedFolder))
        {
            Log("SFX Set Not Loaded: " + CuriousSound.SharedFolder);
            return;
        }

        // Get Set
        CuriousSoundSFX set = (CuriousSoundSFX)System.Enum.Parse(typeof(CuriousSoundSFX), CuriousSound.SharedFolder);

        // Assign
        SetSoundLoopingVolume(filename, set, volume);
    }

    /// <summary>
    /// Set the volume for a SFX loop in realtime
    /// </summary>
    public void SetSoundLoopingVolume(string filename, CuriousSoundSFX set, float volume)
    {
        // Replace "__" with "/" to get the folder name
        string setName = set.ToString().Replace("__", "/");

        // Make sure the set is loaded
        if (!StoredSFXSets.ContainsKey(setName))
        {
            Log("SFX Set Not Loaded: " + setName);
            return;
        }

        // Make sure the file is loaded
        if (!StoredSFXSets[setName].ContainsKey(filename))
        {
            Log("SFX File Not Loaded: " + filename);
            return;
        }

        // Check if it is already playing
        if (!LoopingSources.ContainsKey(setName + filename))
        {
            Log("SFX Not Looping: " + filename);
            return;
        }

        // Assign
        LoopingSources[setName + filename].volume = volume;
    }



    /// <summary>
    /// Get the volume for a SFX loop in realtime
    /// </summary>
    public float GetSoundLoopingVolume(string filename)
    {
        // Make sure the set is loaded
        if (!System.Enum.IsDefined(typeof(CuriousSoundSFX), CuriousSound.SharedFolder))
        {
            Log("SFX Set Not Loaded: " + CuriousSound.SharedFolder);
            return 0.0f;
        }

        // Get Set
        CuriousSoundSFX set = (CuriousSoundSFX)System.Enum.Parse(typeof(CuriousSoundSFX), CuriousSound.SharedFolder);

        // Assign
        return GetSoundLoopingVolume(filename, set);
    }

    /// <summary>
    /// Get the volume for a SFX loop in realtime
    /// </summary>
    public float GetSoundLoopingVolume(string filename, CuriousSoundSFX set)
    {
        // Replace "__" with "/" to get the folder name
        string setName = set.ToString().Replace("__", "/");

        // Make sure the set is loaded
        if (!StoredSFXSets.ContainsKey(setName))
        {
            Log("SFX Set Not Loaded: " + setName);
            return 0.0f;
        }

        // Make sure the file is loaded
        if (!StoredSFXSets[setName].ContainsKey(filename))
        {
            Log("SFX File Not Loaded: " + filename);
            return 0.0f;
        }

        // Check if it is already playing
        if (!LoopingSources.ContainsKey(setName + filename))
        {
            Log("SFX Not Looping: " + filename);
            return 0.0f;
        }

        // Assign
        return LoopingSources[setName + filename].volume;
    }

    /// <summary>
    /// Set the pitch for a SFX loop in realtime
    /// </summary>
    public void SetSoundLoopingPitch(string filename, float pitch)
    {
        // Make sure the set is loaded
        if (!System.Enum.IsDefined(typeof(CuriousSoundSFX), CuriousSound.SharedFolder))
        {
            Log("SFX Set Not Loaded: " + CuriousSound.SharedFolder);
            return;
        }

        // Get Set
        CuriousSoundSFX set = (CuriousSoundSFX)System.Enum.Parse(typeof(CuriousSoundSFX), CuriousSound.SharedFolder);

        // Assign
        SetSoundLoopingPitch(filename, set, pitch);
    }

    /// <summary>
    /// Set the pitch for a SFX loop in realtime
    /// </summary>
    public void SetSoundLoopingPitch(string filename, CuriousSoundSFX set, float pitch)
    {
        // Replace "__" with "/" to get the folder name
        string setName = set.ToString().Replace("__", "/");

        // Make sure the set is loaded
        if (!StoredSFXSets.ContainsKey(setName))
        {
            Log("SFX Set Not Loaded: " + setName);
            return;
        }

        // Make sure the file is loaded
        if (!StoredSFXSets[setName].ContainsKey(filename))
        {
            Log("SFX File Not Loaded: " + filename);
            return;
        }

        // Check if it is already playing
        if (!LoopingSources.ContainsKey(setName + filename))
        {
            Log("SFX Not Looping: " + filename);
            return;
        }

        // Assign
        LoopingSources[setName + filename].pitch = pitch;
    }

    /// <summary>
    /// Get the pitch for a SFX loop in realtime
    /// </summary>
    public float GetSoundLoopingPitch(string filename)
    {
        // Make sure the set is loaded
        if (!System.Enum.IsDefined(typeof(CuriousSoundSFX), CuriousSound.SharedFolder))
        {
            Log("SFX Set Not Loaded: " + CuriousSound.SharedFolder);
            return 0.0f;
        }

        // Get Set
        CuriousSoundSFX set = (CuriousSoundSFX)System.Enum.Parse(typeof(CuriousSoundSFX), CuriousSound.SharedFolder);

        // Assign
        return GetSoundLoopingPitch(filename, set);
    }

    /// <summary>
    /// Get the pitch for a SFX loop in realtime
    /// </summary>
    public float GetSoundLoopingPitch(string filename, CuriousSoundSFX set)
    {
        // Replace "__" with "/" to get the folder name
        string setName = set.ToString().Replace("__", "/");

        // Make sure the set is loaded
        if (!StoredSFXSets.ContainsKey(setName))
        {
            Log("SFX Set Not Loaded: " + setName);
            return 0.0f;
        }

        // Make sure the file is loaded
        if (!StoredSFXSets[setName].ContainsKey(filename))
        {
            Log("SFX File Not Loaded: " + filename);
            return 0.0f;
        }

        // Check if it is already playing
        if (!LoopingSources.ContainsKey(setName + filename))
        {
            Log("SFX Not Looping: " + filename);
            return 0.0f;
        }

        // Assign
        return LoopingSources[setName + filename].pitch;
    }



    /// <summary>
    /// Stop SFX loop
    /// </summary>
    public void StopSoundLooping(string filename)
    {
        // Make sure the set is loaded
        if (!System.Enum.IsDefined(typeof(CuriousSoundSFX), CuriousSound.SharedFolder))
        {
            Log("SFX Set Not Loaded: " + CuriousSound.SharedFolder);
            return;
        }

        // Get Set
        CuriousSoundSFX set = (CuriousSoundSFX)System.Enum.Parse(typeof(CuriousSoundSFX), CuriousSound.SharedFolder);

        // Assign
        StopSoundLooping(filename, set);
    }

    /// <summary>
    /// Stop SFX loop
    /// </summary>
    public void StopSoundLooping(string filename, CuriousSoundSFX set)
    {
        // Replace "__" with "/" to get the folder name
        string setName = set.ToString().Replace("__", "/");

        // Make sure the set is loaded. A loop that still plays after its set or file was unloaded
        // is stopped all the same.
        if (!LoopingSources.ContainsKey(setName + filename) && !StoredSFXSets.ContainsKey(setName))
        {
            Log("SFX Set Not Loaded: " + setName);
            return;
        }

        // Make sure the file is loaded
        if (!LoopingSources.ContainsKey(setName + filename) && !StoredSFXSets[setName].ContainsKey(filename))
        {
            Log("SFX File Not Loaded: " + filename);
            return;
        }

        // Check if it is already playing
        if (!LoopingSources.ContainsKey(setName + filename))
        {
            Log("SFX Not Looping: " + filename);
            return;
        }

        // Check if it is already playing
        if (LoopingSources.ContainsKey(setName + filename))
        {
            // Get source
            AudioSource source = LoopingSources[setName + filename];

            // Stop and destroy
            source.Stop();
            // Destroy removes the component at the end of the frame. The key is freed at once, so
            // the same loop can be started again right away.
            Destroy(source);

            // Remove from list
            LoopingSources.Remove(setName + filename);
        }
    }



    /// <summary>
    /// Stopall looping
    /// </summary>
    public void StopAllSoundLooping()
    {
        // Go through each one and destroy it
        foreach (KeyValuePair<string, AudioSource> entry in LoopingSources)
        {
            // Get source
            AudioSource source = entry.Value;

            // Stop and destroy
            source.Stop();
            Destroy(source);
        }
        // The dictionary is replaced after the loop because removing entries while enumerating it
        // would throw.
        LoopingSources = new Dictionary<string, AudioSource>();
    }

    /// <summary>
    /// Plays a voice effect on a channel with volume
    /// </summary>
    public CuriousSound PlayVO(string filename, float volume = 1.0f, float delay = 0.0f)
    {
        // Make sure the set is loaded
        if (!System.Enum.IsDefined(typeof(CuriousSoundVO), CuriousSound.SharedFolder))
        {
            Log("VO Set Not Loaded: " + CuriousSound.SharedFolder);
            return null;
        }

        // Get Set
        CuriousSoundVO set = (CuriousSoundVO)System.Enum.Parse(typeof(CuriousSoundVO), CuriousSound.SharedFolder);

        // Play sound
        return PlayVO(filename, set, volume, delay);
    }

    /// <summary>
    /// Plays a voice effect on a channel with volume
    /// </summary>
    public CuriousSound PlayVO(string filename, CuriousSoundVO set, float volume = 1.0f, float delay = 0.0f, bool isChain = false)
    {
        // Only save if this is not a chain
        if (!isChain)
        {
            // A standalone PlayVO drops any running chain and makes this filename the ID reported
            // on completion. This happens before the loaded checks, so even a call that fails
            // cancels the chain.
            VOChain = new List<CuriousSoundVOChain>();
            CurrentVOID = filename;
        }

        // Replace "__" with "/" to get the folder name
        string setName = set.ToString().Replace("__", "/");

        // Make sure the set is loaded
        if (!StoredVOSets.ContainsKey(setName))
        {
            Log("VO Set Not Loaded: " + setName);
            return null;
        }

        // Make sure the file is loaded
        if (!StoredVOSets[setName].ContainsKey(filename))
        {
            Log("VO File Not Loaded: " + filename);
            return null;
        }

        // Set the current VO
        CurrentVO = new CuriousSoundVOData(filename, set);

        // Play the sound
        VOSource.clip = StoredVOSets[setName][filename];
        VOSource.volume = volume;

        // PlayDelayed waits the given seconds before starting. The returned instance lets calls be
        // chained.
        VOSource.PlayDelayed(delay);

        // For chaining
        return this;
    }

    /// <summary>
    /// Returns the VO time for the clip
    /// </summary>
    public float GetVOTime(string filename, CuriousSoundVO set)
    {
        // Replace "__" with "/" to get the folder name
        string setName = set.ToString().Replace("__", "/");

        // Make sure the set is loaded
        if (!StoredVOSets.ContainsKey(setName))
        {
            Log("VO Set Not Loaded: " + setName);
            return 0.0f;
        }

        // Make sure the file is loaded
        if (!StoredVOSets[setName].ContainsKey(filename))
        {
            Log("VO File Not Loaded: " + filename);
            return 0.0f;
        }

        // Return length
        return StoredVOSets[setName][filename].length;
    }

    /// <summary>
    /// Plays a random voice effect from the vo set
    /// </summary>
    public CuriousSound PlayVORandom(string[] filenames, CuriousSoundVO set, float volume = 1.0f, float delay = 0.0f)
    {
        // get a random number
        int index = Random.Range(0, filenames.Length);

        // play it
        return PlayVO(filenames[index], set, volume, delay);
    }

    /// <summary>
    /// Plays a random voice effect from the vo set
    /// </summary>
    public CuriousSound PlayVORandom(string[] filenames, CuriousSoundVO[] sets, float volume = 1.0f, float delay = 0.0f)
    {
        // get a random number
        int index = Random.Range(0, filenames.Length);

        // play it
        return PlayVO(filenames[index], sets[index], volume, delay);
    }



    /// <summary>
    /// Plays a chain of voices. Each will wait to finish playing before playing the next.
    /// </summary>
    public CuriousSound PlayVOChain(string[] filenames, CuriousSoundVO set, float volume = 1.0f, float delay = 0.0f)
    {
        // Save last filename
        CurrentVOID = filenames[filenames.Length - 1];

        // Make new chain
        VOChain = new List<CuriousSoundVOChain>();

        // Add to the chain
        for (int i = 0; i < filenames.Length; i++)
        {
            // Every line in the chain shares the same volume and delay, and the delay is applied
            // again before each line.
            VOChain.Add(new CuriousSoundVOChain(filenames[i], set, volume, delay));
        }

        // Play new sound
        return PlayVO(VOChain[0].filename, VOChain[0].set, VOChain[0].volume, VOChain[0].delay, true);
    }

    /// <summary>
    /// Plays a chain of voices. Each will wait to finish playing before playing the next.
    /// </summary>
    public CuriousSound PlayVOChain(string[] filenames, CuriousSoundVO[] sets, float volume = 1.0f, float delay = 0.0f)
    {
        // Save last filename
        CurrentVOID = filenames[filenames.Length - 1];

        // Make new chain
        VOChain = new List<CuriousSoundVOChain>();

        // Add to the chain
        for (int i = 0; i < filenames.Length; i++)
        {
            VOChain.Add(new CuriousSoundVOChain(filenames[i], sets[i], volume, delay));
        }

        // Play new sound
        return PlayVO(VOChain[0].filename, VOChain[0].set, VOChain[0].volume, VOChain[0].delay, true);
    }

    /// <summary>
    /// Returns the time of a chain of voices
    /// </summary>
    public float GetVOChainTime(string[] filenames, CuriousSoundVO set)
    { 
        // Count
        float returnValue = 0.0f;

        for (int i = 0; i < filenames.Length; i++)
        {
            // Sums clip lengths only, so delays are not counted. Missing clips add 0. For example,
            // 2.5 s + 1.5 s gives 4.0 s.
            returnValue += GetVOTime(filenames[i], set);
        }

        return returnValue;
    }

    /// <summary>
    /// Returns the time of a chain of voices
    /// </summary>
    public float GetVOChainTime(string[] filenames, CuriousSoundVO[] sets)
    {
        // Count
        float returnValue = 0.0f;

        for (int i = 0; i < filenames.Length; i++)
        {
            returnValue += GetVOTime(filenames[i], sets[i]);
        }

        return returnValue;
    }



    /// <summary>
    /// Is Playing VO
    /// </summary>
    public bool IsVOPlaying(string filename)
    {
        // Convert
        CuriousSoundVO set = (CuriousSoundVO)System.Enum.Parse(typeof(CuriousSoundVO), CuriousSound.SharedFolder);

        // Play
        return IsVOPlaying(filename, set);
    }

    /// <summary>
    /// Is Playing VO
    /// </summary>
    public bool IsVOPlaying(string filename, CuriousSoundVO set)
    {
        // Return Value
        bool returnValue = false;

        // Check if playing
        if (VOSource.isPlaying &&
            CurrentVO.filename == filename &&
            CurrentVO.set == set)
        {
            returnValue = true;
        }

        return returnValue;
    }

    /// <summary>
    /// Stop the VO and delete the chain if it exists
    /// </summary>
    public void StopVO()
    {
        // Clearing the chain stops Update from starting the next line in the chain.
        VOChain = null;

        // The clip is cleared before stopping so that Update sees no finished clip and raises no
        // completion event for a line that was stopped.
        VOSource.clip = null;
        VOSource.Stop();
    }




    /// <summary>
    /// Wait for the vo to complete
    /// </summary>
    /// <returns></returns>
    public CustomYieldInstruction WaitForCuriousSoundVOComplete()
    {
        return new WaitForCuriousSoundVOComplete(this);
    }

    /// <summary>
    /// Wait for the vo chain to complete
    /// </summary>
    /// <returns></returns>
    public CustomYieldInstruction WaitForCuriousSoundVOChainComplete()
    {
        return new WaitForCuriousSoundVOChainComplete(this);
    }

    /// <summary>
    /// Update loop
    /// </summary>
    void Update()
    {
        // Chain mode. The head of VOChain is the line now playing. When it ends, it is removed and
        // the next one starts.
        if (VOChain != null &&
            VOChain.Count > 0)
        {
            // Check to see if vo has stopped
            if (!VOSource.isPlaying && VOSource.clip != null)
            {
                // Remove
                VOChain.RemoveAt(0);

                // Check if end of chain
                if (VOChain.Count <= 0)
                {
                    // The clip is only cleared, and the event only raised, when someone is
                    // subscribed. With no subscriber, the emptied chain drops into the else branch
                    // on later frames, and there OnVOComplete can fire for CurrentVOID.
                    if (OnVOChainComplete != null)
                    {
                        VOSource.clip = null;
                        OnVOChainComplete(CurrentVOID);
                    }
                }
                else
                {
                    // Play new sound
                    PlayVO(VOChain[0].filename, VOChain[0].set, VOChain[0].volume, VOChain[0].delay, true);
                }
            }
        }
        else
        {
            // Chain has not started or is done
            if (!VOSource.isPlaying && VOSource.clip != null &&
                OnVOComplete != null)
            {
                // The clip is cleared before the event is raised so a handler that starts a new
                // line is not then treated as finished. Without a subscriber the clip stays set
                // and this check repeats every frame.
                VOSource.clip = null;
                OnVOComplete(CurrentVOID);
            }
        }
    }

    #endregion Play

    #region Management

    /// <summary>
    /// Set master mute
    /// </summary>
    /// <param name="mute"></param>
    public void SetDebugMuteMaster(bool mute)
    {
        // Disabling an AudioSource stops its playback. Loop sources and mixer volumes are not
        // affected.
        MusicSource.enabled = !mute;
        SFXSource.enabled = !mute;
        VOSource.enabled = !mute;
    }

    /// <summary>
    /// Set music mute
    /// </summary>
    /// <param name="mute"></param>
    public void SetDebugMuteMusic(bool mute)
    {
        MusicSource.enabled = !mute;
    }

    /// <summary>
    /// Set sfx mute
    /// </summary>
    /// <param name="mute"></param>
    public void SetDebugMuteSFX(bool mute)
    {
        SFXSource.enabled = !mute;
    }

    /// <summary>
    /// Set vo mute
    /// </summary>
    /// <param name="mute"></param>
    public void SetDebugMuteVO(bool mute)
    {
        VOSource.enabled = !mute;
    }



    /// <summary>
    /// Set volume
    /// </summary>
    public void SetMasterChannelVolume(float volume)
    {
        // "masterVolume" must be an exposed parameter on the mixer asset. The value is in decibels
        // from CalculateDecibels.
        CuriousSoundMixer.SetFloat("masterVolume", CalculateDecibels(volume));
    }

    /// <summary>
    /// Gets the volume
    /// </summary>
    /// <returns></returns>
    public float GetMasterChannelVolume()
    {
        float returnValue = 0.0f;
        // GetFloat leaves returnValue at 0 dB if the parameter is not exposed, which reads back as
        // volume 1.0.
        CuriousSoundMixer.GetFloat("masterVolume", out returnValue);

        return CalculateVolume(returnValue);
    }



    /// <summary>
    /// Set volume
    /// </summary>
    public void SetMusicChannelVolume(float volume)
    {
        CuriousSoundMixer.SetFloat("musicVolume", CalculateDecibels(volume));
    }

    /// <summary>
    /// Gets the volume
    /// </summary>
    /// <returns></returns>
    public float GetMusicChannelVolume()
    {
        float returnValue = 0.0f;
        CuriousSoundMixer.GetFloat("musicVolume", out returnValue);

        return CalculateVolume(returnValue);
    }



    /// <summary>
    /// Set volume
    /// </summary>
    public void SetSFXChannelVolume(float volume)
    {
        CuriousSoundMixer.SetFloat("sfxVolume", CalculateDecibels(volume));
    }

    /// <summary>
    /// Gets the volume
    /// </summary>
    /// <returns></returns>
    public float GetSFXChannelVolume()
    {
        float returnValue = 0.0f;
        CuriousSoundMixer.GetFloat("sfxVolume", out returnValue);

        return CalculateVolume(returnValue);
    }



    /// <summary>
    /// Set volume
    /// </summary>
    public void SetVOChannelVolume(float volume)
    {
        CuriousSoundMixer.SetFloat("voVolume", CalculateDecibels(volume));
    }
    /// <summary>
    /// Gets the VO volume
    /// </summary>
    public float GetVOChannelVolume()
    {
        float returnValue = 0.0f;
        CuriousSoundMixer.GetFloat("voVolume", out returnValue);

        return CalculateVolume(returnValue);
    }

    #endregion Management

    #region Calculations

    /// <summary>
    /// Calculates the decibels from a 0.0 float to 1.0
    /// </summary>
    float CalculateDecibels(float volumePercent)
    {
        float minDB = -80.0f;
        // Maps a 0–1 slider value to mixer decibels at 40 dB per decade, so 1.0 gives 0 dB, 0.5
        // gives about -12.04 dB and 0.1 gives -40 dB. Values above 1 give positive dB, which
        // boosts the level.
        float returnValue = 40.0f * Mathf.Log10(volumePercent);

        // Log10 of 0 is negative infinity, so zero and negative inputs are clamped to -80 dB, the
        // mixer's floor. This check runs after the log on purpose, because it overwrites that
        // result.
        if (volumePercent <= 0)
        {
            returnValue = minDB;
        }

        return returnValue;
    }

    /// <summary>
    /// Calculate the volume percent from decibels
    /// </summary>
    float CalculateVolume(float volumeDecibels)
    {
        // This is the inverse of CalculateDecibels: -12.04 dB gives back about 0.5. The -80 dB
        // floor reads back as 0.01, not 0, so a volume set to 0 is reported as 0.01.
        return Mathf.Pow(10.0f, volumeDecibels / 40.0f);
    }

    #endregion Calculations

    #region Debug

    void Log(string value)
    {
        // The color tag is Unity console rich text, so messages show in yellow.
        Debug.Log("<color=yellow>" + value + "</color>");
    }

    #endregion Debug
}
