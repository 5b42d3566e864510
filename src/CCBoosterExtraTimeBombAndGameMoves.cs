/// <summary>
/// Fills the base booster with trigger context boosterTriggerContextInGame, unlock level 7, start
/// amount 3 and eight game-mode names, the same values that CCBoosterExtraTimeBombMoves sets.
/// </summary>
public class CCBoosterExtraTimeBombAndGameMoves : CCBooster
{
    public CCBoosterExtraTimeBombAndGameMoves(string itemType, bool unlocked = false)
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
