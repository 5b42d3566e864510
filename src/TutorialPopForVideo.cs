/*
 * Shows an in-game tutorial video popup whose skip button can grant a one-time free booster. Init
 * loads the dialog prefab, fills its labels and wires the skip button, keeping the button and
 * animation hidden. enterFinished then shows both, plays the animator state named after the
 * tutorial type and registers this object with TutorialVideoBehaviour. When that state starts, the
 * behaviour calls OnGetAnimatorStateInfo, which waits the state's length before enabling the skip
 * button. OnSkipVideo grants any booster, reports the skip once per level and closes through
 * onSkip.
 */
using System.Collections;
using UnityEngine;

public class TutorialPopForVideo : TutorialPopBase {
	private GameObject videoObj;
	private Transform skipTrans;
	private Transform animRootTrans;
	private Transform normalLabel;
	private Transform grayLabel;

	private readonly string res_path = "dialog/DialogTutorialAnim";
	
	public TutorialPopForVideo() {
	}
	
	public override void Init ( string type, object info ) {
		// The prefab is parented under this popup at zero offset and unit scale, so it follows the
		// popup's placement.
		videoObj = ResMgr.inst.CreateGO (res_path, ResMgr.UnloadType.CUR_LEVEL);
		videoObj.transform.parent = transform;
		videoObj.name = "dialog_video";
		videoObj.transform.localPosition = Vector3.zero;
		videoObj.transform.localScale = Vector3.one;
		skipTrans = videoObj.transform.FindChild ("Dialog/ButtonUnlock");
		skipTrans.gameObject.SetActive (false);
		animRootTrans = videoObj.transform.FindChild ("Dialog/Animation");
		animRootTrans.gameObject.SetActive (false);

		string tip = TutorialConstants.getTip(type);
		string title = Localization.Get ("tutorial_in_game_video_title");
		string skip = Localization.Get ("tutorial_in_game_video_button");
		videoObj.transform.FindChild ("Dialog/LabelName").GetComponent<UILabel> ().text = tip;
		videoObj.transform.FindChild ("Dialog/Banner/Title").GetComponent<UILabel> ().text = title;
		normalLabel = videoObj.transform.FindChild ("Dialog/ButtonUnlock/Label");
		grayLabel = videoObj.transform.FindChild ("Dialog/ButtonUnlock/Label_grey");
		normalLabel.GetComponent<UILabel> ().text = skip;
		grayLabel.GetComponent<UILabel> ().text = skip;

		UIPanel videoPanel = videoObj.GetComponent<UIPanel> ();
		UIPanel thisPanel = GetComponent<UIPanel> ();
		if (videoPanel != null && thisPanel != null) {
			// In NGUI a higher panel depth draws on top, so the video panel renders just above
			// this popup's own panel.
			videoPanel.depth = thisPanel.depth + 1;
		}

		UIButton button = skipTrans.GetComponent<UIButton>();
		EventDelegate.Add (button.onClick, OnSkipVideo);

		// These flags are cleared before base.Init, which runs last, so the base setup sees no
		// dialog, arrow, buttons or NPC.
		showDialog = false;
		showArrow = false;
		showNextBtn = false;
		showSkipBtn = false;
		forceShowSkipBtn = false;
		showNpc = false;
		resetArrow (false);
		resetPosition(1.0f);
		base.Init (type, info);
	}

	protected override void enterFinished ()
	{
		base.enterFinished ();

		// The show event is reported only once per level, because the behaviour is recorded right
		// after the report.
		if (!PlayerData.IsBehaviourRecorded ("tutorial_video", "show", CurrentStatus.currentLevel)) {
			WELVINOFacade.reportEvent (new WELVINOTutorialEventData("in_game_video_show_"+CurrentStatus.currentLevel.ToString(), "Show"));
			PlayerData.RecordBehaviour ("tutorial_video", "show", CurrentStatus.currentLevel);
		}

		skipTrans.gameObject.SetActive (true);
		UIButton button = skipTrans.GetComponent<UIButton>();
		// At or beyond the top unlocked level the button starts disabled with the grey label;
		// WaitForSkipButtonShow enables it later.
		if (PlayerData.TopUnlockLevel <= CurrentStatus.currentLevel) {		// disable
			button.isEnabled = false;
			normalLabel.gameObject.SetActive (false);
			grayLabel.gameObject.SetActive (true);
		} 
		else {
			button.isEnabled = true;
			normalLabel.gameObject.SetActive (true);
			grayLabel.gameObject.SetActive (false);
		}
		animRootTrans.gameObject.SetActive (true);
		Animator animator = animRootTrans.GetComponent<Animator>();
		// The animator state name must match the tutorial type, since TutorialVideoBehaviour
		// compares entered states against the same string.
		animator.Play (type);

		TutorialVideoBehaviour.SetCallBackParam (gameObject, type);
	}

	public override bool Back ()
	{
		return false;
	}

	public override void resetPosition (float multi)
	{
		mask.resetPosition (multi);
	}

	/// <summary>
	/// Runs after the animation state's length, then switches the skip button to enabled with the
	/// normal label.
	/// </summary>
	private IEnumerator WaitForSkipButtonShow(float length) {
		yield return new WaitForSeconds (length);
		UIButton skipButton = skipTrans.GetComponent<UIButton> ();
		skipButton.isEnabled = true;
		normalLabel.gameObject.SetActive (true);
		grayLabel.gameObject.SetActive (false);
	}

	/// <summary>
	/// Called by TutorialVideoBehaviour through SendMessage; for example a 4 second state at level
	/// 16 gives a 2 second wait.
	/// </summary>
	public void OnGetAnimatorStateInfo(float length) {
		if (CurrentStatus.currentLevel == 16) {		// 视频出来太快了, 暂时写点hack
			length = length * 0.5f;
		}
		StartCoroutine (WaitForSkipButtonShow (length));
	}

	private void OnSkipVideo() {
		int level = CurrentStatus.currentLevel;
		bool isCanGetReward = false;
		switch(level){
		case 10: // fish
		case 16: // star
		case 29: // SugarHunter
			isCanGetReward = true;
			break;
		}
		if (isCanGetReward && PlayerData.TopUnlockLevel <= CurrentStatus.currentLevel) { // 当前最大解锁关卡和当前关卡相同, 则有免费道具赠送一次
			// Each of the three levels grants a different booster, one item, and the level is
			// recorded right after the grant.
			if (PlayerData.IsFreeTutorialBoosterAvailable (level)) {
				switch (level) {
				case 10:
					PlayerData.addItemBalance ("booster_slingshot", 1);
					break;
				case 16:
					PlayerData.addItemBalance ("booster_fruit_scooper", 1);
					break;
				case 29:
					PlayerData.addItemBalance ("booster_free_swap", 1);
					break;
				}
				PlayerData.RecordFreeTutorialBooster (level);
			}
		}

		if (!PlayerData.IsBehaviourRecorded ("tutorial_video", "skip", CurrentStatus.currentLevel)) {
			WELVINOFacade.reportEvent (new WELVINOTutorialEventData("in_game_video_skip_"+CurrentStatus.currentLevel.ToString(), "Click"));
			PlayerData.RecordBehaviour ("tutorial_video", "skip", CurrentStatus.currentLevel);
		}

		onSkip ();
	}

	protected override void onExit ()
	{
		base.onExit ();
	}
}
