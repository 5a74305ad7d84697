using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;

/// <summary>
/// Persistent singleton that joins the toy to the app: it owns the overlay with the Connect, Name,
/// Merge and Confirm dialogs, finds, pairs and sets up the toy through MakerAPI, keeps the loaded
/// save, profile and gesture, the toy names, and uploads personalities and code sequences.
/// </summary>
public class ToyManager : MonoBehaviour {

    private static ToyManager _instance = null;
    public static ToyManager instance {
        get {
            // Created on first access and kept across scene loads; SaveManager reads LoadedSaveID
            // from it as soon as the first scene has loaded.
            if(_instance == null) {
                GameObject go = new GameObject("Toy Manager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<ToyManager>();
                _instance.Setup();
            }
            return _instance;
        }
    }

    /// <summary>Default: no toy connected and set up.</summary>
    public enum DogStatus { Default, Connected }

    public const string DefaultProfile = "CUSTOM_1";

    public DogStatus dogStatus { get; private set; }
    public bool didOpenConnect;
    public string LoadedToyID = "DefaultID";
    public string LoadedProfile = DefaultProfile;
    public string LoadedGesture = "gesture-v";
    public string[] gestures = {
        "gesture-v", "gesture-swipe-right", "gesture-swipe-up", "gesture-z", "gesture-triangle",
        "gesture-square", "gesture-circle", "gesture-loop", "gesture-s", "gesture-w"
    };

    private string loadedSaveID = "DefaultID";
    public string LoadedSaveID {
        get { return loadedSaveID; }
        set {
            if(loadedSaveID == value)
                return;
            loadedSaveID = value;
            // The per-toy save lives in the folder of this id, so it is read again for the new one.
            SaveManager.LoadUser();
        }
    }

    public event System.Action OnConfirmAccept;
    public event System.Action<string, string> OnToyInteraction;

    // CodeManager.AssemblePersonality's table read the other way: each toy interaction with the
    // location and input of the emotion profile that programs it.
    private static readonly Dictionary<MakerToyInteraction, string[]> interactionNames = new Dictionary<MakerToyInteraction, string[]> {
        { MakerToyInteraction.NOSE_PRESS_1_4, new[] { "Nose", "Tap 1-4" } },
        { MakerToyInteraction.NOSE_PRESS_5_7, new[] { "Nose", "Tap 5-7" } },
        { MakerToyInteraction.NOSE_PRESS_8_PLUS, new[] { "Nose", "Tap 7+" } },
        { MakerToyInteraction.NOSE_HELD, new[] { "Nose", "Held" } },
        { MakerToyInteraction.LEFT_EAR_ATTACHED, new[] { "Ear", "On" } },
        { MakerToyInteraction.RIGHT_EAR_ATTACHED, new[] { "Ear", "On" } },
        { MakerToyInteraction.LEFT_EAR_DETACHED, new[] { "Ear", "Off" } },
        { MakerToyInteraction.RIGHT_EAR_DETACHED, new[] { "Ear", "Off" } },
        { MakerToyInteraction.PICKED_UP, new[] { "Motion", "Lifted" } },
        { MakerToyInteraction.LAID_ON_LEFT_SIDE, new[] { "Motion", "On Side" } },
        { MakerToyInteraction.LAID_ON_RIGHT_SIDE, new[] { "Motion", "On Side" } },
        { MakerToyInteraction.JOLTED, new[] { "Motion", "Jolted" } },
        { MakerToyInteraction.ROCKED_LIKE_BABY, new[] { "Motion", "Rocked" } },
        { MakerToyInteraction.WHEELS_PUSHED, new[] { "Motion", "Pushed" } },
        { MakerToyInteraction.HEAD_TAP_1_4, new[] { "Head", "Tap 1-4" } },
        { MakerToyInteraction.HEAD_TAP_5_7, new[] { "Head", "Tap 5-7" } },
        { MakerToyInteraction.HEAD_TAP_8_PLUS, new[] { "Head", "Tap 7+" } },
        { MakerToyInteraction.HEAD_TO_BACK, new[] { "Head", "Pet" } },
        { MakerToyInteraction.HEAD_HELD, new[] { "Head", "Held" } },
        { MakerToyInteraction.BACK, new[] { "Back", "Tap" } },
        { MakerToyInteraction.BACK_TO_HEAD, new[] { "Back", "Pet" } },
        { MakerToyInteraction.BACK_HELD, new[] { "Back", "Held" } },
        { MakerToyInteraction.TAIL_ATTACHED, new[] { "Tail", "On" } },
        { MakerToyInteraction.TAIL_DETACHED, new[] { "Tail", "Off" } },
        { MakerToyInteraction.SOUND_RESPONSE, new[] { "Sound", "Sound" } }
    };

    private GameObject overlay;
    private ConnectManager connectDialog;
    private NameManager nameDialog;
    private MergeManager mergeDialog;
    private ConfirmManager confirmDialog;
    private Vector3 mergeScale;

    private bool searching;
    private Dictionary<string, Coroutine> pendingUploads = new Dictionary<string, Coroutine>();

    private void Setup() {

        print("Toy Manager Setup!");

        CuriousSound.instance.LoadSFXSet(CuriousSoundSFX.All);

        overlay = Instantiate(Resources.Load<GameObject>("Prefabs/ToyManager"));
        overlay.name = "ToyManager";
        overlay.transform.SetParent(transform);
        overlay.transform.localPosition = Vector3.zero;

        connectDialog = Dialog("Connect").GetComponent<ConnectManager>();
        nameDialog = Dialog("Name").GetComponent<NameManager>();
        mergeDialog = Dialog("Merge").GetComponent<MergeManager>();
        confirmDialog = Dialog("Confirm").GetComponent<ConfirmManager>();
        mergeScale = mergeDialog.transform.localScale;

        MakerAPI api = MakerAPI.instance;
        api.OnBluetoothReady += Scan;
        api.OnToyDiscovered += HandleToyDiscovered;
        api.OnToyConnected += HandleToyConnected;
        api.OnToyPaired += HandleToyPaired;
        api.OnToyPairFailed += ForceDisconnectCurrentToy;
        api.OnToyDisconnected += HandleToyDisconnected;
        api.OnToySetupComplete += HandleToySetupComplete;
    }

    // Dialogs start hidden; each is shown only when its step comes.
    private GameObject Dialog(string childName) {
        GameObject dialog = overlay.transform.Find(childName).gameObject;
        dialog.SetActive(false);
        return dialog;
    }

    #region Overlay

    public void ShowManager() {
        overlay.SetActive(true);
    }

    public void HideManager() {
        overlay.SetActive(false);
    }

    public void EnableInteraction() {
        SetInteraction(true);
    }

    public void DisableInteraction() {
        SetInteraction(false);
    }

    // Only the overlay's own items: the dialogs keep taking taps whenever they are open.
    private void SetInteraction(bool on) {
        foreach(tk2dUIItem item in overlay.GetComponentsInChildren<tk2dUIItem>(true)) {
            Transform t = item.transform;
            while(t != overlay.transform && t != connectDialog.transform && t != nameDialog.transform
                && t != mergeDialog.transform && t != confirmDialog.transform)
                t = t.parent;
            if(t == overlay.transform)
                item.enabled = on;
        }
    }

    public void DebugApp() {
        StatsMonitorWrapper.instance.Setup();
    }

    #endregion

    #region Connection

    /// <summary>
    /// Runs on every Hub start: the first time it offers the connection, later ones show the hub
    /// tutorials.
    /// </summary>
    public void OpenConnect() {
        if(didOpenConnect) {
            ShowHubTutorial();
            return;
        }
        didOpenConnect = true;
        connectDialog.gameObject.SetActive(true);

        TutorialData data = new TutorialData("tut-connection-1");
        data.showTargets = new GameObject[] { connectDialog.gameObject };
        data.clickTarget = connectDialog.items;
        TutorialManager.instance.ShowTutorial(data);
    }

    public void CloseConnect(bool online) {
        connectDialog.gameObject.SetActive(false);
        if(!online) {
            HideTutorial("tut-connection-1");
            ShowHubTutorial();
            return;
        }
        ShowTutorial("tut-connection-2");
        searching = true;
        CuriousSound.instance.PlaySoundLooping("searching-loop");
        Scan();
    }

    // Also runs when Bluetooth becomes ready, as a scan before that fails.
    private void Scan() {
        if(searching)
            MakerAPI.instance.ScanForToys();
    }

    private void StopSearching() {
        if(searching)
            MakerAPI.instance.StopScanningForToys();
        searching = false;
        CuriousSound.instance.StopSoundLooping("searching-loop");
    }

    private void HandleToyDiscovered(BluetoothToy toy) {
        if(searching)
            MakerAPI.instance.ConnectToToy(toy.id);
    }

    // A toy with a stored password answers the toy's challenge by itself (MakerAPI); a new one
    // is asked to pair.
    private void HandleToyConnected() {
        if(MakerAPI.instance.currentToy.password == null)
            MakerAPI.instance.TriggerFirstTimePairing();
    }

    private void HandleToyPaired() {
        MakerAPI api = MakerAPI.instance;
        searching = false;
        HideTutorial("tut-connection-2");

        api.toyInput.OnInteraction -= HandleInteraction;
        api.toyInput.OnInteraction += HandleInteraction;

        string id = api.currentToy.id;
        LoadedToyID = id;
        LoadedSaveID = id;

        // The searching loop plays on, muted by the Name dialog, until a new toy is named.
        if(FindToyName(id, false) == null) {
            OpenName(id, true);
        } else {
            StopSearching();
            StartCoroutine(ConnectedTutorials());
        }
    }

    // Setup done: the toy is usable, and the Merge dialog, still hidden, checks its files.
    private void HandleToySetupComplete() {
        dogStatus = DogStatus.Connected;
        mergeDialog.transform.localScale = Vector3.zero;
        mergeDialog.gameObject.SetActive(true);
    }

    private void HandleToyDisconnected(string toyID, bool forced) {
        dogStatus = DogStatus.Default;
        if(GetIsMerging())
            CloseMerge();
    }

    public void ForceDisconnectCurrentToy() {
        StopSearching();
        MakerAPI.instance.DisconnectFromCurrentToy();
    }

    /// <summary>Without a connected toy the app goes offline: no search and no toy status.</summary>
    public void CheckAutoOffline() {
        if(!MakerAPI.instance.ToyIsConnectedPairedAndNotSleeping()) {
            StopSearching();
            dogStatus = DogStatus.Default;
        }
    }

    private void HandleInteraction(MakerToyInteraction interaction) {
        string[] pair;
        if(!interactionNames.TryGetValue(interaction, out pair))
            return;

        // The ring tutorial asks for a nose tap; it ends the connection section.
        if(pair[0] == "Nose" && pair[1] == "Tap 1-4" && TutorialManager.instance.GetCurrentTutorial() == "tut-connection-4") {
            SaveManager.AddSectionComplete("connection");
            TutorialManager.instance.HideTutorial();
        }

        if(OnToyInteraction != null)
            OnToyInteraction(pair[0], pair[1]);
    }

    #endregion

    #region Names

    private void OpenName(string toyId, bool isNewDog) {
        print("Name dialog for toy " + toyId + (isNewDog ? " (new)" : ""));
        string[] toyName = FindToyName(toyId, true);
        nameDialog.toyId = toyId;
        nameDialog.isNewDog = isNewDog;
        nameDialog.selectedLeftName = toyName[0];
        nameDialog.selectedRightName = toyName[1];
        nameDialog.UpdateTitle();
        nameDialog.gameObject.SetActive(true);
    }

    public void CloseName(bool isNewDog) {
        nameDialog.gameObject.SetActive(false);
        StopSearching();
        if(isNewDog)
            StartCoroutine(ConnectedTutorials());
    }

    public void UpdateSavedToyName(string toyId, string left, string right) {
        PlayerPrefs.SetString(toyId + "_nameLeft", left);
        PlayerPrefs.SetString(toyId + "_nameRight", right);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The saved name as { left, right }; with none saved, the Name dialog's default words when
    /// useDefault is set, else null.
    /// </summary>
    public string[] FindToyName(string toyId, bool useDefault) {
        string left = PlayerPrefs.GetString(toyId + "_nameLeft", "");
        string right = PlayerPrefs.GetString(toyId + "_nameRight", "");
        if(left.Length > 0 && right.Length > 0)
            return new string[] { left, right };
        return useDefault ? new string[] { "Proto", "Max" } : null;
    }

    // Forgets the toy's name and its pairing password (kept by BluetoothToy under id + "_password").
    public void RemoveToy(string toyId) {
        PlayerPrefs.DeleteKey(toyId + "_nameLeft");
        PlayerPrefs.DeleteKey(toyId + "_nameRight");
        PlayerPrefs.DeleteKey(toyId + "_password");
        PlayerPrefs.Save();
    }

    #endregion

    #region Merge and Confirm

    public void ShowMerge() {
        mergeDialog.transform.localScale = mergeScale;
    }

    public void CloseMerge() {
        mergeDialog.gameObject.SetActive(false);
    }

    public bool GetIsMerging() {
        return mergeDialog.gameObject.activeSelf;
    }

    public void OpenConfirm(string message) {
        confirmDialog.transform.Find("Text").GetComponent<Text>().text = message;
        confirmDialog.gameObject.SetActive(true);
    }

    public void CloseConfirm(bool accepted = false) {
        confirmDialog.gameObject.SetActive(false);
        if(accepted && OnConfirmAccept != null)
            OnConfirmAccept();
    }

    #endregion

    #region Uploads

    // The file is built when it is sent, from what is saved then.
    public void SaveToyPersonality(string profile, float delay) {
        Upload("emotion/" + profile, delay, () => SendPersonality(CodeManager.BuildPersonality(profile), profile));
    }

    public void SaveToyPersonality(JSONNode json, string profile, float delay) {
        Upload("emotion/" + profile, delay, () => SendPersonality(CodeManager.BuildPersonality(json), profile));
    }

    public void SaveToyCodeSequence(string code, float delay = 0f) {
        Upload("coding/" + code, delay, () => SendCode(CodeManager.BuildCode(code), code));
    }

    public void SaveToyCodeSequence(JSONClass json, string code, float delay) {
        Upload("coding/" + code, delay, () => SendCode(CodeManager.BuildCode((JSONNode)json), code));
    }

    private void SendPersonality(MakerToyPIM pim, string profile) {
        MakerAPI.instance.slotsManager.SavePIMToToy(pim, CodeManager.GetPIMSlotIndex(profile));
    }

    private void SendCode(MakerCodingSequence sequence, string code) {
        MakerAPI.instance.slotsManager.SaveSequenceToToy(sequence, CodeManager.ParseCodingSequenceSlot(code));
    }

    // A newer save of the same file replaces the one still waiting.
    private void Upload(string file, float delay, System.Action send) {
        Coroutine pending;
        if(pendingUploads.TryGetValue(file, out pending)) {
            StopCoroutine(pending);
            pendingUploads.Remove(file);
        }
        if(delay > 0)
            pendingUploads[file] = StartCoroutine(UploadAfter(file, delay, send));
        else
            Send(send);
    }

    private IEnumerator UploadAfter(string file, float delay, System.Action send) {
        yield return new WaitForSeconds(delay);
        pendingUploads.Remove(file);
        Send(send);
    }

    // Nothing is sent without a toy that is connected and set up.
    private void Send(System.Action send) {
        if(dogStatus == DogStatus.Connected && MakerAPI.instance.ToyIsConnectedPairedAndNotSleeping())
            send();
    }

    #endregion

    #region Tutorials

    private void ShowTutorial(string id) {
        TutorialData data = new TutorialData(id);
        data.autoDismiss = true;
        data.useGeneralClicker = true;
        TutorialManager.instance.ShowTutorial(data);
    }

    private void HideTutorial(string id) {
        if(TutorialManager.instance.GetCurrentTutorial() == id)
            TutorialManager.instance.HideTutorial();
    }

    // The hub chains need the Hub's buttons; the second one follows once the first is done.
    private void ShowHubTutorial() {
        if(Application.loadedLevelName != "Hub")
            return;
        ShowTutorial(SaveManager.CheckSectionComplete("hub") ? "tut-hubsecond-1" : "tut-hub-1");
    }

    /// <summary>
    /// After a toy is paired (and named): meet the toy, then, once it is set up, the ring
    /// tutorial asking for a nose tap, then the hub tutorials.
    /// </summary>
    private IEnumerator ConnectedTutorials() {
        ShowTutorial("tut-connection-3");
        while(TutorialManager.instance.GetCurrentTutorial() == "tut-connection-3")
            yield return null;

        while(dogStatus != DogStatus.Connected && MakerAPI.instance.currentToy != null)
            yield return null;

        if(dogStatus == DogStatus.Connected) {
            TutorialData data = new TutorialData("tut-connection-4");
            data.autoDismiss = true;
            data.dismissTime = 10f;
            TutorialManager.instance.ShowTutorial(data);
            while(TutorialManager.instance.GetCurrentTutorial() == "tut-connection-4")
                yield return null;
        }

        ShowHubTutorial();
    }

    #endregion

    #region Reset

    /// <summary>Deletes every save and all PlayerPrefs, then loads the now empty saves.</summary>
    public void ResetApp() {
        string directory = Application.persistentDataPath + "/localuser";
        if(Directory.Exists(directory))
            Directory.Delete(directory, true);
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        SaveManager.LoadGeneral();
        SaveManager.LoadUser();
    }

    #endregion
}
