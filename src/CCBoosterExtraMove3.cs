/// <summary>
/// Fills the base booster's settings: trigger context boosterTriggerContextPreGame, unlock level
/// 21, start amount 1, and the same eight game-mode names as the other boosters here.
/// </summary>
public class CCBoosterExtraMove3 : CCBooster
{
    public CCBoosterExtraMove3(string itemType, bool unlocked = false)
        : base(itemType, unlocked)
    {
        _triggerContext = "boosterTriggerContextPreGame";
        _unlockLevel = 21;
        _startAmount = 1;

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

        // Also assigns the base's level-type list, six LevelIconType values, which the other
        // booster constructors here leave untouched.
        _levelType = new LevelIconType[] {
            LevelIconType.CollectMode,
            LevelIconType.CupMode,
            LevelIconType.NectarMode,
            LevelIconType.JamMode,
            LevelIconType.BeeMode,
            LevelIconType.SpecialFruitMode
            };
    }
}
