/// <summary>
/// Resource paths of prefabs the board's views load.
/// </summary>
public class ResPath
{
	public const string NUMBER_OBJ = "prefab/NumberObj";
}
