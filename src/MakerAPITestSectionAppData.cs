/*
 * Sends the text in the save field to the toy's app data and shows transfer progress, while a
 * label updated every frame shows the text's size in UTF-8 bytes. Awake looks up every widget once
 * by child name. OnEnable wires the buttons and subscribes to slotsManager's five file-transfer
 * events, and OnDisable undoes both. The API log level is raised to Verbose while the panel is
 * enabled, and the previous level is put back on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class MakerAPITestSectionAppData : MakerAPITestSection
{
    private InputField saveInputField;
    private Text saveInfo;
    private Button saveButton;
    private Slider saveProgressSlider;
    private Text saveProgressInfo;
    
    private InputField loadInputField;
    private Text loadInfo;
    private Button loadButton;
    private Slider loadProgressSlider;
    private Text loadProgressInfo;
    
    private void Awake()
    {
        // Each child must exist under these exact names; Find returns null otherwise and the
        // GetComponent call then throws.
        saveInputField = transform.Find("SaveInputField").GetComponent<InputField>();
        saveInfo = transform.Find("SaveInfo").GetComponent<Text>();
        saveButton = transform.Find("SaveButton").GetComponent<Button>();
        saveProgressSlider = transform.Find("SaveProgress").GetComponentInChildren<Slider>();
        saveProgressInfo = transform.Find("SaveProgress").GetComponentInChildren<Text>();
        
        loadInputField = transform.Find("LoadInputField").GetComponent<InputField>();
        loadInfo = transform.Find("LoadInfo").GetComponent<Text>();
        loadButton = transform.Find("LoadButton").GetComponent<Button>();
        loadProgressSlider = transform.Find("LoadProgress").GetComponentInChildren<Slider>();
        loadProgressInfo = transform.Find("LoadProgress").GetComponentInChildren<Text>();
        
        // Prefills the save field so there is text to send without typing.
        saveInputField.text = SystemInfo.deviceUniqueIdentifier;
    }
    
    protected override void OnEnable()
    {
        base.OnEnable();
        
        saveButton.onClick.AddListener(Save);
        loadButton.onClick.AddListener(Load);
        
        api.slotsManager.OnFileTransferStart += HandleSaveStart;
        api.slotsManager.OnFileTransferProgress += HandleSaveProgress;
        api.slotsManager.OnFileTransferComplete += HandleSaveComplete;
        api.slotsManager.OnFileTransferCancelled += HandleSaveCancelled;
        api.slotsManager.OnFileTransferError += HandleSaveError;
        
        // Stored before overwriting so OnDisable can restore it.
        prevLogLevel = api.logLevel;
        api.logLevel = MakerLogLevel.Verbose;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        
        saveButton.onClick.RemoveAllListeners();
        loadButton.onClick.RemoveAllListeners();
        
        api.slotsManager.OnFileTransferStart -= HandleSaveStart;
        api.slotsManager.OnFileTransferProgress -= HandleSaveProgress;
        api.slotsManager.OnFileTransferComplete -= HandleSaveComplete;
        api.slotsManager.OnFileTransferCancelled -= HandleSaveCancelled;
        api.slotsManager.OnFileTransferError -= HandleSaveError;
        
        api.logLevel = prevLogLevel;
    }
    
    private MakerLogLevel prevLogLevel;
    
    private void Update()
    {
        // Recounted every frame so the label follows edits; "héllo" gives 6 bytes because é takes
        // two, and "n0" adds group separators, e.g. "1,234 bytes".
        var bytes = System.Text.Encoding.UTF8.GetBytes(saveInputField.text);
        saveInfo.text = bytes.Length.ToString("n0") + " bytes";
    }
    
    private void Save()
    {
        api.slotsManager.SaveAppDataToToy(saveInputField.text);
    }
    
    private void Load()
    {
    }
    
    /// <summary>
    /// slotType is not inspected, so every transfer that slotsManager reports updates these save
    /// labels.
    /// </summary>
    private void HandleSaveStart(MakerSlotType slotType)
    {
        saveProgressInfo.text = "Save Started";
    }
    
    private void HandleSaveProgress(MakerSlotType slotType, float percent)
    {
        // "P2" multiplies by 100, so percent is read as a 0–1 fraction and 0.25 shows as about
        // 25.00 %; the same value drives the slider, whose range has to match that scale.
        saveProgressSlider.value = percent;
        saveProgressInfo.text = "Transfering: " + percent.ToString("P2");
    }
    
    private void HandleSaveComplete(MakerSlotType slotType)
    {
        saveProgressInfo.text = "Save Complete";
    }
    
    private void HandleSaveCancelled(MakerSlotType slotType)
    {
        saveProgressInfo.text = "Save Cancelled";
    }
    
    private void HandleSaveError(MakerSlotType slotType)
    {
        saveProgressInfo.text = "Save Error";
    }   
}
