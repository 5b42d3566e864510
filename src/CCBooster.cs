/// <summary>
/// A booster of the catalogue: when it is used (before the level or in it), from which level the
/// player has it, how many the player starts with, and in which game modes and level types it may
/// be used. Mode names are matched by exact text; no level types listed means any.
/// </summary>
public class CCBooster : CCPowerUp
{
	protected string _triggerContext;
	protected int _unlockLevel;
	protected int _startAmount;
	protected string[] _gameModes = new string[0];
	protected LevelIconType[] _levelType;
	protected bool _unlocked;

	public CCBooster(string itemType, bool unlocked = false)
		: base(itemType)
	{
		_unlocked = unlocked;
	}

	/// <summary>The stock a new player has of this booster.</summary>
	public int startAmount
	{
		get { return _startAmount; }
	}

	public bool isUnlocked(int level)
	{
		return _unlocked || level >= _unlockLevel;
	}

	/// <summary>
	/// Unlocked at the level, and allowed by the game mode and the level's type.
	/// </summary>
	public bool isAvailable(int level, string gameMode, LevelIconType levelType)
	{
		return isUnlocked(level) && System.Array.IndexOf(_gameModes, gameMode) >= 0
			&& (_levelType == null || System.Array.IndexOf(_levelType, levelType) >= 0);
	}
}
