/// <summary>
/// The scale tween a dialog plays as it opens or exits.
/// </summary>
public class DialogTweenScale : TweenScale, IDialogTween
{
	public DialogTweenStatus status;

	public DialogTweenStatus getStatus()
	{
		return status;
	}
}
