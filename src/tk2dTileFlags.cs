/*
 * Flags in bits 24 to 26 that combine with each other, and None is zero.
 */
using System;
using String = System.String;


[Flags]
public enum tk2dTileFlags
{
	None = 0,
	FlipX = (1<<24),
	FlipY = (1<<25),
	Rot90 = (1<<26)
};
