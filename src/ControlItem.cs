/*
 * Holds a per-object drag offset, hidden from the inspector.
 */
using UnityEngine;

public class ControlItem : MonoBehaviour 
{
    [HideInInspector]
    public Vector3 dragOffset = Vector3.zero;
}
