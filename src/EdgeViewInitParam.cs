/*
 * Holds two matrix coordinates and a lives count as plain integers.
 */
using UnityEngine;

public struct EdgeViewInitParam
{
	public int matX;

	public int matY;

	public int lives;
}
