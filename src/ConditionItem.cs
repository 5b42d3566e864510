using UnityEngine;

/// <summary>
/// One order icon of the level's goals on the UI: what it asks for (Type, TypeId) and how many are
/// still to collect. Each collected piece that arrives at the icon counts down.
/// </summary>
public class ConditionItem : MonoBehaviour
{
	public string Type;
	public int TypeId;
	public int count;

	public bool isComplete
	{
		get { return count <= 0; }
	}

	public void playCollectedAnim(int num)
	{
		count = Mathf.Max(0, count - num);
	}
}
