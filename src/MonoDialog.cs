using UnityEngine;

/// <summary>
/// The base of every dialog. DialogManager makes the dialog from dialog/&lt;Name&gt;, calls init with
/// the dialog's parameters, then Show, which enters it; onClose exits it and has DialogManager
/// close it.
/// </summary>
public class MonoDialog : DialogBase
{
	/// <summary>The dialog's name, which is also its resource name under dialog/.</summary>
	public string Name;

	/// <summary>True while the dialog is entering.</summary>
	public bool entering;

	protected bool _isShown;

	/// <summary>The curtain fades in behind the dialog while it is shown.</summary>
	protected internal bool _changeCurtain = true;

	/// <summary>Board input pauses while the dialog is shown.</summary>
	protected internal bool _lockBoard;

	/// <summary>A click on the curtain closes the dialog.</summary>
	protected internal bool _clickClose = true;

	protected virtual void Awake() {}

	public virtual void init(object[] initParams) {}

	public virtual bool checkCanShow()
	{
		return true;
	}

	public virtual void setupUI() {}

	public virtual void Show()
	{
		setupUI();
		_isShown = true;
		Enter();
	}

	public virtual void Enter()
	{
		entering = true;
		onEnter();
		entering = false;
	}

	public virtual void Exit()
	{
		_isShown = false;
		onExit();
	}

	protected virtual void onEnter() {}

	protected virtual void onExit() {}

	public virtual void onClose()
	{
		Exit();
		DialogManager.inst.closeDialog(this);
	}

	/// <summary>The back key closes the dialog; true means it was handled.</summary>
	public virtual bool Back()
	{
		onClose();
		return true;
	}

	/// <summary>Called as the dialog is let go, before its object is destroyed.</summary>
	public virtual void Unload() {}
}
