/// <summary>
/// Tracks a timed unlimited-lives period in three static cached values, and every setter also
/// writes its value through to PlayerData. Each getter reloads from PlayerData only while its cache
/// still holds the default (false or -1), so once true or set, the cached value is not reloaded.
/// startUnlimitedLives sets all three values together, while endUnlimitedLives clears only the
/// state flag.
/// </summary>
public class UnlimitedLivesUtil
{
private const float UNLIMITED_HOURS_DEFALUT = 2f;
public static float unlimitedHours = UNLIMITED_HOURS_DEFALUT;
private static bool _unlimitedLivesState = false;
/// <summary>
/// -1 is the "not loaded" sentinel the getter checks before reading PlayerData.
/// </summary>
private static double _unlimitedLivesEndTime = -1f;
private static bool _unlimitedLivesUsed = false;


public static bool unlimitedLivesState
{
    get
    {
        if (!_unlimitedLivesState)
            _unlimitedLivesState = PlayerData.GetUnlimitedLivesState();
        return _unlimitedLivesState;
    }
    set
    {
        _unlimitedLivesState = value;
        PlayerData.SetUnlimitedLivesState(_unlimitedLivesState);
    }
}

public static double unlimitedLivesEndTime
{
    get
    {
        if (-1 == _unlimitedLivesEndTime)
            _unlimitedLivesEndTime = PlayerData.GetUnlimitedLivesEndTime();
        return _unlimitedLivesEndTime;
    }
    set
    {
        _unlimitedLivesEndTime = value;
        PlayerData.SetUnlimitedLivesEndTime(_unlimitedLivesEndTime);
    }
}

public static bool unlimitedLivesUsed
{
    get
    {
        if (!_unlimitedLivesUsed)
            _unlimitedLivesUsed = PlayerData.GetUnlimitedLivesUsed();
        return _unlimitedLivesUsed;
    }
    set
    {
        _unlimitedLivesUsed = value;
        PlayerData.SetUnlimitedLivesUsed(_unlimitedLivesUsed);
    }
}

public static void startUnlimitedLives(float hours = UNLIMITED_HOURS_DEFALUT)
{
    // Zero or negative hours fall back to the two-hour default.
    if (hours <= 0f)
    {
        unlimitedHours = UNLIMITED_HOURS_DEFALUT;
    }
    else 
    {
        unlimitedHours = hours;
    }

    unlimitedLivesState = true;
    // End time is current UTC seconds plus hours times 3600; for example, 2 hours gives now +
    // 7200.
    unlimitedLivesEndTime = Utils.getCurrentUtcSec() + (60 * 60) * unlimitedHours;
    unlimitedLivesUsed = true;
}


public static void endUnlimitedLives()
{
    unlimitedLivesState = false;
}

/// <summary>
/// Returns true when the acorn amount is 400 or more.
/// </summary>
public static bool isBoughtAcornGetUnlimit(int acorn)
{
    if(acorn >= 400)
    {
        return true;
    }
    return false;
}

}
