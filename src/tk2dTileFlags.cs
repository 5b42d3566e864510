/*
 * Tile flags on bits 24, 25 and 26 that can be combined for horizontal and vertical flips and a
 * 90-degree rotation.
 */
using System;
using UnityEngine;

[Flags]
public enum tk2dTileFlags
{
	None = 0x0,
	FlipX = 0x1000000,
	FlipY = 0x2000000,
	Rot90 = 0x4000000
}
