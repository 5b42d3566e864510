/*
 * Shows the leaderboard for one challenge, with a cup list for switching challenges. Show
 * subscribes three Messenger events and Unload removes the same three, so the two calls must stay
 * paired. init reads the starting challenge index, resets the panel and sets up the cup list;
 * later cup-change events re-run reset with the new index. While shown, Update refreshes the panel
 * once more than UPDATELIMIT has passed.
 */
using UnityEngine;

public class DialogLeaderBoard : SoundDialog
{
    /// <summary>
    /// 60 * 30 = 1800, compared against differences of Utils.getCurrentUtcSec.
    /// </summary>
    private const double UPDATELIMIT = 60 * 30;
    private int challengeLevel = -1;
    [SerializeField]
    private LeaderboardPanel leaderboardPanel;
    [SerializeField]
    private ChallengeCupsList challengeCupsList;
    private UIScrollView scrollView;
    private int curChallengeIndex;
    private Challenge curChallenge;
    private double showingTime;

    protected override void Awake()
    {
        base.Awake();
    }

    public override void Show()
    {
        Messenger.AddListener<int>("Challenge current cup changed", onChallengeCup);
        Messenger.AddListener("Challenge data ready", onChallengeDataReady);
        Messenger.AddListener<int>("Challenge status changed", onChallengeStatusChanged);
        // Starting the clock at Show means the first periodic refresh comes 1800 after opening,
        // not at once.
        showingTime = Utils.getCurrentUtcSec();
        base.Show();
    }

    void Update()
    {
        if(Utils.getCurrentUtcSec() - showingTime > UPDATELIMIT){
            leaderboardPanel.refresh();
            // Restarting the clock here makes refreshes repeat at the same interval instead of
            // every frame.
            showingTime = Utils.getCurrentUtcSec();
        }
    }
    
    public override void init(object[] initParams)
    {
        // Going through ToString accepts either a boxed int or a numeric string; anything
        // non-numeric throws.
        int challengeIndex = int.Parse(initParams[0].ToString());
        reset(challengeIndex);
        challengeCupsList.setup(challengeIndex);
        base.init(initParams);
    }

    private void reset(int challengeIndex)
    {
        // Zero or negative indexes fall back to challenge 1, so the default of -1 becomes 1.
        curChallengeIndex = (challengeIndex <= 0) ? 1 : challengeIndex;
        curChallenge = ChallengeMgr.inst.getChallenge(curChallengeIndex);
        leaderboardPanel.reset(curChallenge);
    }

    public void onChallengeCup(int challengeIndex)
    {
        // The cup list is updated before the panel is reset to the newly selected challenge.
        challengeCupsList.onCupSelected(challengeIndex);
        reset(challengeIndex);
    }

    public void onChallengeDataReady()
    {
        forceUpdate();
    }

    private void forceUpdate()
    {
        challengeCupsList.forceUpdate();
    }

    public void onChallengeStatusChanged(int challengeIndex)
    {
        challengeCupsList.challengeStatusChanged(challengeIndex);
    }

    public CupItem getCupItem(int index)
    {
        return challengeCupsList.getCupItemByIndex(index);
    }

	public override void Unload() {
		Messenger.RemoveListener<int> ("Challenge current cup changed", onChallengeCup);
		Messenger.RemoveListener ("Challenge data ready", onChallengeDataReady);
		Messenger.RemoveListener<int> ("Challenge status changed", onChallengeStatusChanged);
		base.Unload ();
	}

	public void OnCloseBtnClick()
    {
        onClose();
        DialogManager.inst.isDlgLeaderBoardShowing = false;
    }


}
