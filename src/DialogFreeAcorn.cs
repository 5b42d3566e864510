/*
 * Grants a one-time free acorn reward for a first play through a remote call, then plays an acorn
 * fly effect and closes. addFreeAcornAndReport locks both buttons and sends the request, guarded
 * by bGetReward so only one request is in flight. On success the gold is added without a UI
 * update, BI events are logged, the dialog is hidden and a fly effect spawned; when the acorns
 * arrive the gold change is broadcast and the dialog closed. On failure the buttons and flag are
 * reset so the player can retry.
 */
using System.Collections;

using UnityEngine;


public class DialogFreeAcorn : SoundDialog {
	public const int GET_LEVEL = 4;
	public const int FIRST_PLAY_FREE_REWARD = 30;
	private int _nextlevel;
	private bool _showStart;

    public UILabel acornLabel;

	private bool bGetReward;

    [SerializeField]
    private UIButton _closeBtn;

    [SerializeField]
    private UIButton _claimBtn;

    [SerializeField]
	private GameObject _acornFlyStartPos;

	private int m_flyAcornNum = 0;

	[SerializeField]
	private int MAX_FLYACORN_NUM = 10;
	
	[SerializeField]
	private float m_generateDelay = 0.2f;

	#region Overrides
	public override void init (object[] initParams)
	{
		// initParams must hold an int then a bool; any other boxed types make these casts throw.
		_nextlevel = (int)initParams[0];
		_showStart = (bool)initParams[1];

		acornLabel.text = "x" + FIRST_PLAY_FREE_REWARD.ToString();

		base.init(initParams);
	}

    public override bool checkCanShow()
    {
        // Refuses to show while another dialog is current.
        if (DialogManager.inst.checkHasCurrDialog())
            return false;
        return base.checkCanShow();
        
    }

    protected override void onExit()
	{
        DialogManager.inst.EnableLoading(false);
		base.onExit();
	}
	#endregion
	private void OnFreeAcornOk(object data){
		DialogManager.inst.EnableLoading(false);
        _closeBtn.enabled = true;
        _closeBtn.SetState (UIButtonColor.State.Normal, true);
		// Even with null data the acorn fly still runs and closes the dialog, though no gold is
		// added.
		if (data != null) {
            PlayerData.freeAcorn = 1;
            System.Collections.Hashtable responseData = data as System.Collections.Hashtable;

			// The UI is left alone here; AcornArrivedCallBack broadcasts the change once the fly
			// effect lands.
			PlayerData.addGoldNotUpdateUI (FIRST_PLAY_FREE_REWARD);
            var eventData = IxneLixBI.inst.CreateNewEvent ("free_reward");
            FruitScootReward.appendReward(eventData, FIRST_PLAY_FREE_REWARD);
            IxneLixBI.inst.Add(eventData, true);

            // new BI sdk
            WELVINOFacade.reportEvent(new WELVINOFreeRewardEventData(FIRST_PLAY_FREE_REWARD));

				   
		}
        HandleAcornFly();
	}
	private void OnFreeAcornFail(string error){
		DialogManager.inst.EnableLoading(false);
        _closeBtn.enabled = true;
        _closeBtn.SetState (UIButtonColor.State.Normal, true);
        _claimBtn.enabled = true;
        _claimBtn.SetState (UIButtonColor.State.Normal, true);
		DialogManager.inst.MessageBox("Error_1000");
		// Clearing both flags lets addFreeAcornAndReport send a fresh request.
		PlayerData.freeAcorn = 0;
		bGetReward = false;
	}

	public void addFreeAcornAndReport() {
		if (!bGetReward) {
            _closeBtn.enabled = false;
            _closeBtn.SetState(UIButtonColor.State.Disabled, true);
            _claimBtn.enabled = false;
            _claimBtn.SetState (UIButtonColor.State.Disabled, true);
			DialogManager.inst.EnableLoading(true);
			RemoteService.inst.getFreeAcorn(UserProxy.inst.uid, "levelup_reward", OnFreeAcornOk, OnFreeAcornFail);
			bGetReward = true;
		}
	}

    private void HideDialog(){
        if (DialogManager.inst.curtain != null)
            DialogManager.inst.curtain.FadeOut();
        DialogManager.isInputPause = false;
        this.gameObject.SetActive(false);
    }

	private void HandleAcornFly()
	{
		Vector3 _startPos = Vector3.zero;		//起始点，来自奖励弹出框中的橡果位置

		_startPos = _acornFlyStartPos.transform.position;

		GameObject goFlyEffectMgr = GameObject.Instantiate(Resources.Load<GameObject>("effects/AcornFlyEffectMgr"));
		AcornFlyEffectMgr flyEffectMgr = goFlyEffectMgr.GetComponent<AcornFlyEffectMgr>();
		flyEffectMgr.transform.position = _startPos;
		flyEffectMgr.OnAcornArrive += AcornArrivedCallBack;
		// The dialog is only deactivated here; onClose runs later from the arrival callback.
		HideDialog();
	}

	private void AcornArrivedCallBack()
	{
		MapUI uiMap = GOUtils.FindComponent<MapUI>("MapWidget", GOUtils.UI_ROOT_CONTAIN);
		// Broadcasts the same 30 acorns added in OnFreeAcornOk so listeners refresh the shown gold
		// count.
		Messenger.Broadcast<int>("gold changed", FIRST_PLAY_FREE_REWARD);
		if (uiMap != null)
			uiMap.ShowAcornParticle(false);
		onClose();
	}
}
