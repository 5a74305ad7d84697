/*
 * Pairs a BluetoothToy with a flag saying whether it was discovered.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

public class ToyInformation : MonoBehaviour
{
	public BluetoothToy Toy;
	public bool isDiscovered;
}
