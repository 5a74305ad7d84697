/*
 * Component holding two public strings, DogType and EmotionType, with no behaviour.
 */
using System;
using UnityEngine;

public class EmotionInfo : MonoBehaviour
{
	public String DogType;
	public String EmotionType;
}
