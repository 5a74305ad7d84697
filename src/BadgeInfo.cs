/*
 * Holds whether a badge card is currently slid open.
 */
using UnityEngine;

public class BadgeInfo : MonoBehaviour {
	public bool isOpen;
}
