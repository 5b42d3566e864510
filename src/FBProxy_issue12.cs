/// <summary>
/// The player's Facebook session.
/// </summary>
public partial class FBProxy
{
	static FBProxy s_inst;

	public static FBProxy inst
	{
		get
		{
			if (s_inst == null)
				s_inst = new FBProxy();
			return s_inst;
		}
	}

	/// <summary>True while the player is signed in to Facebook.</summary>
	public bool isSessionValid
	{
		get { return !string.IsNullOrEmpty(UserProxy.inst.fbid); }
	}
}
