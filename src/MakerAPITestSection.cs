/*
 * Base for test panels: each enable refreshes api from MakerAPI.instance for subclasses.
 */
using UnityEngine;

public class MakerAPITestSection : MonoBehaviour
{
    protected MakerAPI api;
    
    protected virtual void OnEnable()
    {
        api = MakerAPI.instance;
    }
    
    protected virtual void OnDisable()
    {
        
    }
}
