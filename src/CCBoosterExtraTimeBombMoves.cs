/// <summary>
/// Sets the same trigger context, unlock level 7, start amount 3 and game-mode list as
/// CCBoosterExtraTimeBombAndGameMoves, so the two types differ only in name.
/// </summary>
public class CCBoosterExtraTimeBombMoves : CCBooster
{
    public CCBoosterExtraTimeBombMoves(string itemType, bool unlocked = false)
        : base(itemType, unlocked)
    {
        _triggerContext = "boosterTriggerContextInGame";
        _unlockLevel = 7;
        _startAmount = 3;

        _gameModes = new string[] { 
            "Classic moves",
            "Drop down",
            "Order",
            "Light up",
            "Mix",
            "Water",
			"Kill monster",
			"ShotGlasses"
            };
    }
}
