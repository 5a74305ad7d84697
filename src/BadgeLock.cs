using System;
using UnityEngine;

// A badge lock of a screen: the items stay disabled and the lock sprite shown until the badge
// lockCategory/lockID is earned; lockFanfare is where the unlock fanfare plays.
[Serializable]
public class BadgeLock
{
	public string lockCategory;
	public string lockID;
	public tk2dSprite lockSprite;
	public tk2dUIItem[] lockItems;
	public Transform lockFanfare;
}
