/// <summary>
/// Derives from FSStoreManager and adds no members of its own.
/// </summary>
public class FSiOSIAPManager : FSStoreManager
{
    
}
