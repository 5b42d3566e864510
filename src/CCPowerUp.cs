/// <summary>
/// A booster the player can pick for the next level.
/// </summary>
public class CCPowerUp
{
	public string itemType;

	public CCPowerUp(string itemType)
	{
		this.itemType = itemType;
	}
}
