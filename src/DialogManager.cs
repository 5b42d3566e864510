using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens the game's dialogs one at a time under the UI root. A dialog asked for while another is
/// shown waits in the queue and opens when the shown one closes; a message box shows at once over it.
/// </summary>
public class DialogManager : MonoBehaviour
{
	public static DialogManager inst;

	/// <summary>Board input is paused while true.</summary>
	public static bool isInputPause;

	public static event Action<MonoDialog> dialogCloseEvent;

	public GameObject uiRoot;
	public DialogCurtain curtain;
	public bool isDlgLeaderBoardShowing;

	private GameObject m_dialogContainer;
	private GameObject m_loading;
	private MonoDialog m_currDialog;
	private readonly List<MonoDialog> m_dialogQueue = new List<MonoDialog>();
	private readonly List<MonoDialog> m_coveredDialogs = new List<MonoDialog>();

	void Awake()
	{
		inst = this;
		// The scene's UI root holds Contain/DialogContainer and Contain/MapWidget, the UI camera and the loading sign;
		// where the scene has none, the manager makes it.
		uiRoot = GOUtils.UI_ROOT;
		if (uiRoot == null)
		{
			uiRoot = new GameObject("UI Root");
			uiRoot.AddComponent<UIAutoAlignRoot>();
			new GameObject("Camera", typeof(Camera)).transform.SetParent(uiRoot.transform, false);
			GameObject contain = new GameObject("Contain");
			contain.transform.SetParent(uiRoot.transform, false);
			new GameObject("DialogContainer").transform.SetParent(contain.transform, false);
			new GameObject("MapWidget", typeof(MapUI)).transform.SetParent(contain.transform, false);
			GameObject loading = new GameObject("Loading");
			loading.transform.SetParent(uiRoot.transform, false);
			loading.SetActive(false);
		}
		m_dialogContainer = GOUtils.FindChild("Contain/DialogContainer", uiRoot);
		m_loading = GOUtils.FindChild("Loading", uiRoot);
		curtain = new GameObject("Curtain").AddComponent<DialogCurtain>();
		curtain.transform.SetParent(m_dialogContainer.transform, false);
		curtain.gameObject.SetActive(false);
	}

	/// <summary>
	/// Makes the dialog from dialog/&lt;name&gt; and inits it with the parameters. One asked for while
	/// another is shown waits in the queue; a dialog that says it cannot show when its turn comes is
	/// dropped (null when that is at once).
	/// </summary>
	public MonoDialog showDialog(string name, params object[] initParams)
	{
		GameObject go = ResMgr.inst.CreateGO("dialog/" + name, ResMgr.UnloadType.CUR_LEVEL);
		go.name = name;
		go.transform.SetParent(m_dialogContainer.transform, false);
		MonoDialog dialog = (MonoDialog)go.GetComponent(name);
		dialog.Name = name;
		dialog.init(initParams);
		if (m_currDialog != null)
		{
			go.SetActive(false);
			m_dialogQueue.Add(dialog);
			return dialog;
		}
		if (!dialog.checkCanShow())
		{
			Destroy(go);
			return null;
		}
		show(dialog);
		return dialog;
	}

	private void show(MonoDialog dialog)
	{
		m_currDialog = dialog;
		dialog.gameObject.SetActive(true);
		if (dialog._changeCurtain) curtain.FadeIn();
		if (dialog._lockBoard) isInputPause = true;
		dialog.Show();
	}

	/// <summary>
	/// Lets the dialog go, tells dialogCloseEvent, then shows again the dialog a message box covered,
	/// or else the next queued one that can show.
	/// </summary>
	public void closeDialog(MonoDialog dialog)
	{
		m_dialogQueue.Remove(dialog);
		m_coveredDialogs.Remove(dialog);
		if (m_currDialog == dialog)
		{
			m_currDialog = null;
			if (dialog._changeCurtain) curtain.FadeOut();
			if (dialog._lockBoard) isInputPause = false;
		}
		dialog.Unload();
		Destroy(dialog.gameObject);
		if (dialogCloseEvent != null) dialogCloseEvent(dialog);
		if (m_currDialog == null && m_coveredDialogs.Count > 0)
		{
			m_currDialog = m_coveredDialogs[m_coveredDialogs.Count - 1];
			m_coveredDialogs.RemoveAt(m_coveredDialogs.Count - 1);
			if (m_currDialog._changeCurtain) curtain.FadeIn();
		}
		while (m_currDialog == null && m_dialogQueue.Count > 0)
		{
			MonoDialog next = m_dialogQueue[0];
			m_dialogQueue.RemoveAt(0);
			if (next.checkCanShow()) show(next);
			else Destroy(next.gameObject);
		}
	}

	/// <summary>The curtain was clicked: it closes the shown dialog if that dialog allows it.</summary>
	internal void onCurtainClick()
	{
		if (m_currDialog != null && m_currDialog._clickClose) m_currDialog.onClose();
	}

	/// <summary>Shows the message at once, over the shown dialog, which is shown again as it was when the message closes.</summary>
	public void MessageBox(string key)
	{
		if (m_currDialog != null) m_coveredDialogs.Add(m_currDialog);
		m_currDialog = null;
		showDialog("DialogMessageBox", key);
	}

	public void EnableLoading(bool enable)
	{
		m_loading.SetActive(enable);
	}

	/// <summary>A dialog is shown now.</summary>
	public bool checkHasCurrDialog()
	{
		return m_currDialog != null;
	}

	/// <summary>A dialog is shown now: the same as checkHasCurrDialog.</summary>
	public bool hadDialogShow()
	{
		return checkHasCurrDialog();
	}

	/// <summary>A dialog waits in the queue.</summary>
	public bool hasDialogToShow()
	{
		return m_dialogQueue.Count > 0;
	}

	/// <summary>
	/// Opens the contents of a claimed gift box at once, over the week-plan dialog that claimed it
	/// rather than queued after it; closing it tells dialogCloseEvent.
	/// </summary>
	public void showPanelGiftBoxContents(AccumulationRewardData reward)
	{
		GameObject go = ResMgr.inst.CreateGO("dialog/PanelGiftBoxContents", ResMgr.UnloadType.CUR_LEVEL);
		go.name = "PanelGiftBoxContents";
		go.transform.SetParent(m_dialogContainer.transform, false);
		MonoDialog panel = go.GetComponent<PanelGiftBoxContents>();
		panel.Name = go.name;
		panel.init(new object[] { reward });
		panel.Show();
	}

	/// <summary>
	/// The unlock dialog of the current zone: DialogAutoUnlockZone once the zone's unlock timer has
	/// run out, DialogUnlockZone before.
	/// </summary>
	public void showUnlockZoneDialog()
	{
		ZoneDataModule zoneDataModule = PlayerData.TheZoneDataModule;
		if (zoneDataModule.getZoneData(zoneDataModule.CurrentZone).getLeftlockHours() <= 0)
			showDialog("DialogAutoUnlockZone");
		else
			showDialog("DialogUnlockZone");
	}

	/// <summary>Too few acorns: the files hold no acorn store, so a message tells the player to get more.</summary>
	public void showDialogRecharge()
	{
		MessageBox("Not_Enough_Acorns");
	}

	/// <summary>The friend request dialog, asking friends to help unlock the current zone.</summary>
	public void showDlgAskUnlockZone()
	{
		showDialog("DialogRequestAllFriends", (int)FBRequestType.AskUnlockZone);
	}

	/// <summary>Asks the player to connect to Facebook first.</summary>
	public void showDlgConnecting(bool show)
	{
		if (show)
			MessageBox("FB_Connecting");
	}

	/// <summary>
	/// Starts a level from a dialog. The level's start dialog is not among the game's files, so the level
	/// opens at once.
	/// </summary>
	public void showDlgStart(int level, int from, bool fromChallenge, bool autoPlay)
	{
		Logic.startLevel(level);
	}
}

/// <summary>
/// The dimmed layer behind a shown dialog.
/// </summary>
public class DialogCurtain : MonoBehaviour
{
	public void FadeIn()
	{
		gameObject.SetActive(true);
	}

	public void FadeOut()
	{
		gameObject.SetActive(false);
	}

	void OnClick()
	{
		DialogManager.inst.onCurtainClick();
	}
}
