/// <summary>
/// The part of a dialog's life a dialog tween plays in.
/// </summary>
public enum DialogTweenStatus
{
	OPEN,
	EXIT
}

/// <summary>
/// A tween of a dialog's prefab that belongs to its opening or to its exit.
/// </summary>
public interface IDialogTween
{
	DialogTweenStatus getStatus();
}
