/*
 * Unity component exposing an offset vector and a row count to the inspector.
 */
using UnityEngine;

public class OffsetChildren : MonoBehaviour
{
    public Vector3 offset = Vector3.one;
    public int rows = 12;
}
