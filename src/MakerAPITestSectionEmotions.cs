/*
 * Shows a set of play buttons per emotion category, switched by tabs. OnEnable collects the tab
 * buttons under tabsHolder, hooks each to HandleTab and starts on the tab named General. Every tab
 * change goes through AdjustUI, which disables the chosen tab, destroys the previous buttons and
 * spawns new ones from buttonPrefab under contentHolder. The Custom tab lists every
 * MakerCodingBucketSlot value, the others list the MakerResponseBucket values whose names contain
 * the tab's filter, and each spawned button passes its value to api.PlayResponseBucket.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakerAPITestSectionEmotions : MakerAPITestSection
{
    public Transform tabsHolder;
    public Button buttonPrefab;
    public Transform contentHolder;
    
    private Button currentTab;
    private Button[] tabs;
    private Button[] buttons;
    
    protected override void OnEnable()
    {
        base.OnEnable();
        
        tabs = tabsHolder.GetComponentsInChildren<Button>();
        foreach (var tab in tabs)
        {
            var clickedTab = tab;
            tab.onClick.AddListener(() => HandleTab(clickedTab));
            
            // currentTab must be set before AdjustUI reads its name; on enable it comes from the
            // tab named General.
            if (tab.name == "General")
                currentTab = tab;
        }
        
        AdjustUI();
    }
    
    protected override void OnDisable()
    {
        base.OnDisable();
        
        foreach (var tab in tabs)
        {
            tab.onClick.RemoveAllListeners();
        }
    }
    
    private void HandleTab(Button tab)
    {
        currentTab = tab;
        AdjustUI();
    }
    
    private void AdjustUI()
    {
        foreach (var tab in tabs)
        {
            // The selected tab is made non-interactable, which marks it as the current one.
            tab.interactable = tab != currentTab;
        }
        
        if (buttons != null)
        {
            foreach (var button in buttons)
            {
                // Entries can be null because the non-Custom branch leaves unmatched slots empty.
                if (button != null)
                {
                    button.onClick.RemoveAllListeners();
                    Destroy(button.gameObject);
                }
            }
        }
        
        // A tab name not listed keeps "_all"; matching is a case-sensitive substring test, so
        // "_small" matches any bucket name containing it.
        string typeFilter = "_all";
        switch (currentTab.name)
        {
            case "General":
                typeFilter = "_all";
                break;
            case "Small":
                typeFilter = "_small";
                break;
            case "Medium":
                typeFilter = "_medium";
                break;
            case "Big":
                typeFilter = "_big";
                break;
            case "Robot":
                typeFilter = "_robot";
                break;

            case "Custom":
                typeFilter = "_custom";
                break;
        }
        

        // It's "Custom".
        if (currentTab.name == "Custom")
        {
            int totalBuckets = System.Enum.GetValues(typeof(MakerCodingBucketSlot)).Length;
            buttons = new Button[totalBuckets];
            
            int i = 0;
            // Iterates the actual enum values with its own counter, so these values need not be
            // contiguous.
            foreach (var value in System.Enum.GetValues(typeof(MakerCodingBucketSlot)))
            {
                MakerCodingBucketSlot bucketSlot = (MakerCodingBucketSlot)value;
                
                string name = bucketSlot.ToString();
                
                Button button = Instantiate(buttonPrefab, contentHolder);
                button.transform.localScale = Vector3.one;
                button.gameObject.name = name;
                
                button.GetComponentInChildren<Text>().text = name;   
                button.onClick.AddListener(() => HandleButtonCustom(bucketSlot));
                
                buttons[i] = button;
                i++;
            }
        }
        
        // It's not Custom, just handle normally.
        else
        {
            int totalBuckets = System.Enum.GetValues(typeof(MakerResponseBucket)).Length;
            buttons = new Button[totalBuckets];
            
            for (int i=0; i<totalBuckets; i++)
            {
                // Casting the loop index relies on MakerResponseBucket values running from 0
                // without gaps; i also places the button, so buttons keeps the enum's positions
                // with nulls between matches.
                MakerResponseBucket responseBucket = (MakerResponseBucket)i;
                string name = responseBucket.ToString();
                
                if (name.Contains(typeFilter))
                {
                    Button button = Instantiate(buttonPrefab, contentHolder);
                    button.transform.localScale = Vector3.one;
                    button.gameObject.name = name;
                    
                    button.GetComponentInChildren<Text>().text = name;   
                    // responseBucket is declared inside the loop, so each lambda plays its own
                    // value.
                    button.onClick.AddListener(() => HandleButton(responseBucket));
                    
                    buttons[i] = button;
                }
            }
        }
    }

    private void HandleButton(MakerResponseBucket responseBucket)
    {
        Debug.Log("HandleButton: " + responseBucket.ToString());
        api.PlayResponseBucket(responseBucket);
    }

    private void HandleButtonCustom(MakerCodingBucketSlot bucketSlot)
    {
        Debug.Log("HandleButtonCustom: " + bucketSlot.ToString());
        // Same API call as HandleButton, taking a MakerCodingBucketSlot instead.
        api.PlayResponseBucket(bucketSlot);
    }
}
