using UnityEngine;

/// <summary>
/// A number shown on a board piece (e.g. the drop-down monster's moves badge).
/// </summary>
public class NumberComponent : MonoBehaviour
{
	public int number;

	public void ChangeNumber(int num)
	{
		number = num;
	}
}
