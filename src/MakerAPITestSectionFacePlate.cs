/*
 * Requests the face plate RID on a button press and shows whatever api later delivers through
 * OnFacePlateRID, so the label changes when that event fires, not on the click.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakerAPITestSectionFacePlate : MakerAPITestSection
{
    public Button checkButton;
    public Text facePlateText;
    
    protected override void OnEnable()
    {
        base.OnEnable();
        
        checkButton.onClick.AddListener(HandleCheckButton);
        
        api.OnFacePlateRID += HandleFacePlateRID;
    }
    
    protected override void OnDisable()
    {
        base.OnDisable();
        
        checkButton.onClick.RemoveAllListeners();        
        
        api.OnFacePlateRID -= HandleFacePlateRID;
    }
    
    private void HandleCheckButton()
    {
        // No value is returned here; the label is set by HandleFacePlateRID.
        api.GetFacePlateRID();
    }

    private void HandleFacePlateRID(MakerFacePlateRID facePlateRID)
    {
        facePlateText.text = facePlateRID.ToString();
    }
}
