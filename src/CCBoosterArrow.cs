/// <summary>
/// Fills the base booster's settings: trigger context boosterTriggerContextInGame, unlock level 19,
/// start amount 3, and eight game-mode names, while itemType and unlocked go straight to the base.
/// </summary>
public class CCBoosterArrow : CCBooster
{
    public CCBoosterArrow(string itemType, bool unlocked = false)
        : base(itemType, unlocked)
    {
        _triggerContext = "boosterTriggerContextInGame";
        _unlockLevel = 19;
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
