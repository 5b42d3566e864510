/// <summary>
/// The colour tween a dialog plays as it opens or exits.
/// </summary>
public class DialogTweenColor : TweenColor, IDialogTween
{
	public DialogTweenStatus status;

	public DialogTweenStatus getStatus()
	{
		return status;
	}
}
