/*
 * Maps a 2D vertex array to an int array of triangle indices.
 */
using UnityEngine;

public interface IRageTriangulator
{
	int[] Triangulate(Vector2[] verts);
}
