/// <summary>
/// One level id with its icon type, kept together while the manifest sorts its lists.
/// </summary>
public class LevelIconTypeContainer
{
	public string levelId;
	public LevelIconType levelIconType;

	public LevelIconTypeContainer(string levelId, LevelIconType levelIconType)
	{
		this.levelId = levelId;
		this.levelIconType = levelIconType;
	}
}
