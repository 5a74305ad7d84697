/*
 * Holds a public flag saying whether this slot is filled.
 */
using UnityEngine;

public class HouseGameSlot : MonoBehaviour
{ 
  public bool isFilled;
}
