/// <summary>
/// One Facebook friend: id, name and the url of the picture.
/// </summary>
public partial class FriendVO
{
	public string id;
	public string name;
	public string pic;
}
