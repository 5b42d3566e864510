/// <summary>
/// The signed-in user: no sign-up has happened in this part, so the ids are empty.
/// </summary>
public partial class UserProxy
{
	public static UserProxy inst = new UserProxy();

	public string uid = "";
	public string fbid = "";

	public int getTopLevel()
	{
		return PlayerData.TopUnlockLevel;
	}
}
