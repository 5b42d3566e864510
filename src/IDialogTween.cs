/// <summary>
/// Which part of a dialog's show a tween plays: its opening or its exit.
/// </summary>
public enum DialogTweenStatus
{
	OPEN,
	EXIT
}

/// <summary>
/// A dialog tween that tells which part of the show it plays.
/// </summary>
public interface IDialogTween
{
	DialogTweenStatus getStatus();
}
