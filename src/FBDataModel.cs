/// <summary>
/// FBType lists three states; FBRequestType values are distinct powers of two and can be combined
/// bitwise.
/// </summary>
public enum FBType
{
	Recommand,
	Connected,
	Failed
}

public enum FBRequestType
{
	None = 0x0,
	InviteFriends = 0x1,
	AskLives = 0x2,
	SendLives = 0x4,
	AskUnlockZone = 0x8,
	SendUnlockZone = 0x10
}
