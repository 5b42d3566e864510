/*
 * Runs a daily check-in reward activity from one lazily created shared instance. Init resets state
 * and fetches the "dailybonus" config, which ParseRawData turns into per-day reward cards and
 * accumulation tiers. RequestDailyRewardStatus must come after that config has loaded, because
 * SetUserData indexes the card and tier lists it built and overlays the player's server-side
 * status on them. Update then moves the current day forward by UTC timestamps. Claims go to
 * RemoteService, and their success callbacks grant rewards locally, update accumulatedDays and
 * re-check whether the activity has ended. UI learns of changes through the Action fields and
 * Messenger broadcasts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DailyRewardProxy
{

    //------------------ Activity status
    // This enum depends on the server.
    // Current condition for this enum is, 
    // (1) There's should be only ONE ongoing activity on the server
    // (2) Client have to require the status after user start/open the game.

    // If it's not suitable, we can recognize the system time as a factor for auto-switch to next activity
    enum ActivityStatus
    {
        StartPending = 0,       // Waiting for response from server about latest state
        Ongoing,                // The activity is available right now
        EndPending,             // Last card was claimed(or missed) but still can claim accumulated reward
        End,                    // Activity is end for current round
    }
    //------------------

    public const string KEY_installTS = "installTS";
    public const string KEY_startTS = "startTS";
    public const string KEY_endTS = "endTS";
    /// <summary>
    /// Read by IsTodayChecked from the player's daily-reward hashtable; its value is parsed as a
    /// double number of seconds.
    /// </summary>
    public const string KEY_lastCheckTS = "lastCheckTS";
    public const string KEY_dailyClaimStatus = "dailyClaimStatus";
    public const string KEY_accumClaimStatus = "accumClaimStatus";
    /// <summary>
    /// IsActivityAvailable needs TopUnlockLevel strictly above this, so a player whose top level is
    /// exactly 13 still does not see the activity.
    /// </summary>
    public const int m_activeLevel = 13;
    /// <summary>
    /// PlayerPrefs key behind shouldTriggerFTUE, stored as 1 or 0 so it lasts across sessions.
    /// </summary>
    const string PREF_KEY_ACTIVITY_START = "on_daily_reward_activity_start";
    public const float s_coolDownInterval = 20f;

    private static DailyRewardProxy _instance;
    private static object _lock = new object();
    public static float s_coolDownElasped = 0f;
    /// <summary>
    /// Set true when settings load and false when they fail; both handlers then broadcast "update
    /// daily reward button".
    /// </summary>
    public static bool s_isCoolingDown = false;
    private ActivityStatus m_activityStatus;
    private List<RewardCardData> m_listCardsData;
    private List<AccumulationRewardData> m_listAccuRewardsData;
    private AccumulationRewardData m_curAccumulate;
    /// <summary>
    /// Stays 0 until SetUserData finds a card whose time window contains now; CheckActivityEnd
    /// treats 0 as ended, while Update and OnGetDailyOK index with m_curDay - 1.
    /// </summary>
    public int m_curDay;                                   // array index = m_curDay - 1;
    /// <summary>
    /// Set from the config's reward count in ParseRawData and set again from the server's bonus
    /// count in SetUserData.
    /// </summary>
    public int m_totalDays;
    /// <summary>
    /// Set only after a non-null status reply, so Update does nothing until the player's card
    /// states are known.
    /// </summary>
    private bool m_dataReady;

    public Action OnGetDailOK;
    public Action OnGetDailFail;
    public Action OnGetAccumOKEvent;
    public Action OnGetAccumFailEvent;
    public Action OnRefreshUI;

    // Server config
    public int m_interval = 86400;                      // Added from  "lastCheckTS" in seconds > 60 * 60 * 24

    /// <summary>
    /// Double-checked locking: the second null test inside the lock stops a thread that waited on
    /// the lock from creating a second instance. It does not call Init, so callers must call Init
    /// themselves.
    /// </summary>
    public static DailyRewardProxy GetInstance()
    {
        if (_instance == null)
        {
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = new DailyRewardProxy();
                }
            }
        }
        return _instance;
    }

    public List<RewardCardData> listCardsData { get { return m_listCardsData; } }

    public List<AccumulationRewardData> listAccuRewardsData { get { return m_listAccuRewardsData; } }

    public AccumulationRewardData curAccumulate { get { return m_curAccumulate; } }

    public bool failToGetSettings { get; private set; }

    public bool isGettingSettings { get; private set; }

    public int accumulatedDays { get; private set; }

    /// <summary>
    /// Set from outside this class; while it is true, CheckActivityEnd will not end the activity
    /// even when the last card is resolved.
    /// </summary>
    public bool canClaimBoxNow { get; set; }

    // Convenient way to get total cards' count
    public int totalDays { get { return m_listCardsData.Count; } }

    /// <summary>
    /// Needs a non-empty list sorted ascending by TierAccumulationReward; with thresholds 3, 7 and
    /// 15 days this returns 15.
    /// </summary>
    public int totalAccuDays { get { return m_listAccuRewardsData[m_listAccuRewardsData.Count - 1].accumulatedDays; } }

    /// <summary>
    /// Tiers are numbered 1..n after sorting, so this equals the number of accumulation tiers.
    /// </summary>
    public int highestTier { get { return m_listAccuRewardsData[m_listAccuRewardsData.Count - 1].tier; } }

    public bool shouldTriggerFTUE
    {
        get { return PlayerPrefs.GetInt(PREF_KEY_ACTIVITY_START, 0) != 0; }
        set
        {
            PlayerPrefs.SetInt(PREF_KEY_ACTIVITY_START, value ? 1 : 0);
        }
    }

    //------------------------------------------------------------------

    public void Init()
    {
        // Preset activity status
        m_activityStatus = ActivityStatus.StartPending;
        // Reset data
        m_listCardsData = new List<RewardCardData>();
        // The lists are created here before RequestSettings, because RequestSettings clears them.
        m_listAccuRewardsData = new List<AccumulationRewardData>();
        failToGetSettings = false;
        // Reset before RequestSettings so its in-progress guard cannot skip the request that Init
        // makes.
        isGettingSettings = false;
        m_curDay = 0;
        m_totalDays = 0;
        m_dataReady = false;
        accumulatedDays = 0;

        RequestSettings();
    }

    /// <summary>
    /// Moves forward at most one day per call. When the current card's end time has passed, an
    /// unclaimed card becomes Missed and the next card becomes Claimable. On the last day it ends
    /// the activity instead of moving on.
    /// </summary>
    public void Update()
    {
        //If data is not ready, return. 
        if (!m_dataReady)
            return;

        //No need to update anymore
        if (m_activityStatus == ActivityStatus.End || m_activityStatus == ActivityStatus.EndPending)
            return;

        var curTs = (int)Utils.getCurrentUtcSec();

        //Normal case
        RewardCardData curCard = m_listCardsData[m_curDay - 1];

        // Strict comparison, so at exactly endTimeTS the card is still current.
        if (curTs > curCard.endTimeTS)        //Current card is out of time
        {
            //Special case
            //Current card is out of time, and there are no more cards left
            //We must check if a user missed the last rewardbox or not.
            if (m_curDay >= m_totalDays)
            {
                if (curCard.status != RewardCardStatus.Claimed)
                {
                    curCard.status = RewardCardStatus.Missed;
                    // The changed card is stored back into the list so the Missed status is kept.
                    m_listCardsData[m_curDay - 1] = curCard;
                }
                CheckActivityEnd();
            }
            else
            {
                if (curCard.status != RewardCardStatus.Claimed)
                {
                    curCard.status = RewardCardStatus.Missed;
                    m_listCardsData[m_curDay - 1] = curCard;
                }

                // Example: on day 2 of 7 with card 2 expired, m_curDay becomes 3 and index 2 is
                // set Claimable, whatever status the server reported for it.
                m_curDay++;
                curCard = m_listCardsData[m_curDay - 1];
                curCard.status = RewardCardStatus.Claimable;
                m_listCardsData[m_curDay - 1] = curCard;
            }

            // Fires only when a card has expired, not on every call.
            if (OnRefreshUI != null)
                OnRefreshUI();
        }

    }

    public bool IsActivityAvailable()
    {
        // Both conditions must hold: the activity is still running and the unlock level is above
        // m_activeLevel.
        return ((m_activityStatus == ActivityStatus.Ongoing || m_activityStatus == ActivityStatus.EndPending) && PlayerData.TopUnlockLevel > m_activeLevel);
    }

    public bool IsTodayChecked()
    {
        Hashtable userData = PlayerData.GetDailyRewardUserData();
        if (userData == null)
            return false;

        if (userData[KEY_lastCheckTS] == null)
            return false;

        // Double.Parse throws if the stored value is not numeric.
        double lastCheckTS = Double.Parse(userData[KEY_lastCheckTS].ToString());
        double curLocalTS = Utils.getCurrentLocaleSec();
        // Compares against local time, while the cards use UTC. With m_interval 86400, a check
        // 3600 seconds ago gives true and one 90000 seconds ago gives false.
        return (lastCheckTS > 0 && (curLocalTS - lastCheckTS) <= m_interval);
    }

    public void CheckActivityEnd()
    {
        // Starts as true, so with m_curDay 0 (no card in its window) the activity ends at once.
        bool shouldEnd = true;
        if (m_curDay != 0)
        {
            RewardCardData curCard = m_listCardsData[m_curDay - 1];
            shouldEnd = shouldEnd && (m_curDay >= m_totalDays);
            shouldEnd = shouldEnd && (curCard.status == RewardCardStatus.Claimed || curCard.status == RewardCardStatus.Missed);
            // On the last day, every condition must hold: the card is Claimed or Missed and no
            // accumulation box is claimable right now.
            shouldEnd = shouldEnd && (!canClaimBoxNow);
        }

        if (shouldEnd)
            m_activityStatus = ActivityStatus.End;
    }

    /// <summary>
    /// Counts the entries equal to Claimed, so [Claimed, Missed, Claimed] gives 2. It overwrites
    /// accumulatedDays and does not cap it.
    /// </summary>
    public void CountAccumulatedDays(List<int> listClaimStatus)
    {
        var amount = 0;
        for (int i = 0; i < listClaimStatus.Count; i++)
        {
            amount += listClaimStatus[i] == (int)RewardCardStatus.Claimed ? 1 : 0;
        }
        accumulatedDays = amount;
    }

    //Get the next tier to claim
    public int GetNextUnclaimedTier(int bits)
    {
        // Returns one more than Utils.bitCount of the mask.
        return Utils.bitCount(bits) + 1;
    }

    //-------------------------------------
    // Rest-service
    //-------------------------------------
    public void GiveRewardToPlayer(RewardData reward)
    {
        // "acorns" goes to the gold balance; any other productID is added to the item balance
        // under that id.
        if (reward.productID == "acorns")
        {
            PlayerData.addGold(reward.amount);
        }
        else
        {
            PlayerData.addItemBalance(reward.productID, reward.amount);
        }
    }

    void TierAccumulationReward()
    {
        if (m_listAccuRewardsData == null)
        {
            return;
        }
        // Sorts ascending by day threshold before numbering, so tier 1 is always the smallest
        // threshold whatever order the config hashtable gave.
        m_listAccuRewardsData.Sort(new AccumuDayComparer());

        for (int i = 0; i < m_listAccuRewardsData.Count; i++)
        {
            AccumulationRewardData data = m_listAccuRewardsData[i];
            data.tier = (i + 1);
            m_listAccuRewardsData[i] = data;
        }
    }

    //------- Get setting
    public void RequestSettings()
    {
        // Drops overlapping requests with a warning, so only one config fetch runs at a time.
        if (isGettingSettings)
        {
            Debug.LogWarning("Don't request before the last one is finished.");
            return;
        }
        isGettingSettings = true;
        failToGetSettings = false;

        // Cleared so a repeat request rebuilds the lists instead of adding duplicate cards and
        // tiers.
        m_listCardsData.Clear();
        m_listAccuRewardsData.Clear();

        // The config name passed here must match the top-level "dailybonus" key that ParseRawData
        // reads.
        RemoteService.inst.getConfig(OnGetSettingsSucceed, OnGetSettingsFailed, "dailybonus", new string[0]);
    }

    void OnGetSettingsSucceed(object data)
    {
        isGettingSettings = false;
        failToGetSettings = false;

        // On a null payload the status stays StartPending and nothing is broadcast, though the
        // in-progress flag is already cleared.
        if (data == null)
            return;

        ParseRawData(data as Hashtable);

        // Set even if ParseRawData stopped early on malformed data.
        m_activityStatus = ActivityStatus.Ongoing;

        s_isCoolingDown = true;
        Messenger.Broadcast("update daily reward button");
        Messenger.Broadcast("daily config ok");
    }

    void OnGetSettingsFailed(string error)
    {
        isGettingSettings = false;
        failToGetSettings = true;

        s_isCoolingDown = false;
        Messenger.Broadcast("update daily reward button");
        Messenger.Broadcast("daily config fail");
    }

    //Structed by day, ascending
    int SortByDay(RewardCardData a, RewardCardData b)
    {
        // Sorts ascending by day number.
        var result = 0;
        if (a.day < b.day)
            result = -1;
        else if (a.day > b.day)
            result = 1;
        else
            result = 0;

        return result;
    }

    void ParseRawData(Hashtable rawData)
    {
        Hashtable dataHash = null;
        if (rawData != null)
        {
            // Expects the payload shaped as rawData["dailybonus"]["bonus"]; a missing level leaves
            // the lists empty.
            dataHash = rawData["dailybonus"] as Hashtable;
        }

        if (dataHash != null)
        {
            dataHash = dataHash["bonus"] as Hashtable;
        }


        if (dataHash == null)
        {
            return;
        }

        // ------ Set interval
        m_interval = Int32.Parse(dataHash["interval"].ToString());

        //------- Get reward data
        RewardCardData card = new RewardCardData();
        //---------- Daily rewards
        Hashtable dailyRewardHash = dataHash["reward"] as Hashtable;
        // The daily keys must run "1".."Count" with no gaps. A missing day logs an error and
        // returns, leaving earlier cards in place and no accumulation tiers loaded.
        m_totalDays = dailyRewardHash.Count;
        for (int i = 1; i <= m_totalDays; i++)
        {
            string key = i.ToString();
            Hashtable val = dailyRewardHash[key] as Hashtable;
            if (val == null)
            {
                Debug.LogError("Invaild reward card data! Data for day " + key + " is missing.");
                return;
            }
            card.reward.productID = val["productID"].ToString();
            card.reward.amount = Int32.Parse(val["amount"].ToString());
            card.day = i;
            // Every card starts Locked; SetUserData later applies the real status and time window.
            card.status = RewardCardStatus.Locked;

            m_listCardsData.Add(card);
        }
        //----------- Reordering by day
        m_listCardsData.Sort(SortByDay);

        //---------- Accumulative rewards
        Hashtable accumulateRewardHash = dataHash["accumulate_reward"] as Hashtable;
        // Each key is a day threshold written as a string, and each value is a list of reward
        // entries. Entries that are not hashtables are skipped.
        foreach (DictionaryEntry entry in accumulateRewardHash)
        {
            // Int32.Parse throws if a key is not numeric.
            int key = Int32.Parse(entry.Key.ToString());
            ArrayList val = entry.Value as ArrayList;
            if (val == null)
            {
                Debug.LogError("Invaild accumulative reward card data! Data for day " + key + " is missing.");
                return;
            }
            AccumulationRewardData accuCardData = new AccumulationRewardData();
            accuCardData.rewards = new List<RewardData>();
            for (int i = 0; i < val.Count; i++)
            {
                Hashtable item = val[i] as Hashtable;
                if (item == null) continue;

                RewardData rewardData = new RewardData();
                rewardData.productID = item["productID"].ToString();
                rewardData.amount = Int32.Parse(item["amount"].ToString());

                accuCardData.rewards.Add(rewardData);
            }
            accuCardData.accumulatedDays = key;
            m_listAccuRewardsData.Add(accuCardData);
        }

        // Runs only after all tiers are gathered, so the sort and the numbering see the full set.
        TierAccumulationReward();
    }
    //------- Get setting END

    //------- Get reward status
    public void RequestDailyRewardStatus()
    {
        // The loading overlay is turned off by the failure callback or by a success reply with
        // data.
        DialogManager.inst.EnableLoading(true);
        RemoteService.inst.getAllDailyStatus(UserProxy.inst.uid, OnGetAllDailyOK, OnGetAllDailyfailed);
    }

    /// <summary>
    /// Needs a non-empty tier list and at least as many cards as the server's bonus entries, so
    /// settings must already be loaded.
    /// </summary>
    void SetUserData(Hashtable data)
    {
        if (data == null)
            return;

        accumulatedDays = 0;

        // Placeholder with status -1 and tier 3 at the highest threshold. It stays in place when
        // no tier has status 0.
        m_curAccumulate = new AccumulationRewardData();
        m_curAccumulate.status = -1;
        m_curAccumulate.tier = 3;
        m_curAccumulate.accumulatedDays = m_listAccuRewardsData[m_listAccuRewardsData.Count - 1].accumulatedDays;

        var curUtcTS = Utils.getCurrentUtcSec();

        // Daily rewards
        if (data.Contains("bonus"))
        {
            var bonusHash = data["bonus"] as Hashtable;
            m_totalDays = bonusHash.Count;
            // Server keys run "1".."n", so index i is day i + 1.
            for (int i = 0; i < m_totalDays; i++)
            {
                var key = (i + 1).ToString();
                var val = bonusHash[key] as Hashtable;
                if (val != null)
                {
                    RewardCardData curData = m_listCardsData[i];
                    var ts = Int32.Parse(val["start"].ToString());
                    curData.startTimeTS = ts;
                    ts = Int32.Parse(val["end"].ToString());
                    curData.endTimeTS = ts;

                    //Check if current date is inside the time interval
                    if (curUtcTS > curData.startTimeTS && curUtcTS < curData.endTimeTS)
                    {
                        m_curDay = i + 1;
                    }

                    // Only Claimed cards count toward accumulatedDays.
                    if (Int32.Parse(val["status"].ToString()) == (int)RewardCardStatus.Claimed)
                    {
                        curData.status = RewardCardStatus.Claimed;
                        accumulatedDays += 1;
                    }
                    else if (Int32.Parse(val["status"].ToString()) == (int)RewardCardStatus.Missed)
                    {
                        curData.status = RewardCardStatus.Missed;
                    }
                    else if (Int32.Parse(val["status"].ToString()) == (int)RewardCardStatus.Claimable)
                    {
                        // Check if current value is in interval 
                        if (curUtcTS > curData.startTimeTS)
                            if (curUtcTS < curData.endTimeTS)
                                curData.status = RewardCardStatus.Claimable;
                            else
                                curData.status = RewardCardStatus.Missed;
                        else
                            curData.status = RewardCardStatus.Locked;
                    }
                    m_listCardsData[i] = curData;
                }
            }

            // Runs after all cards are updated, so it sees the final status of the current day.
            CheckActivityEnd();
        }

        // Accumulative rewards
        if (data.Contains("accumulate"))
        {
            var accumuHash = data["accumulate"] as Hashtable;
            foreach (DictionaryEntry item in accumuHash)
            {
                var key = Int32.Parse(item.Key.ToString());
                for (int i = 0; i < m_listAccuRewardsData.Count; i++)
                {
                    AccumulationRewardData accuReward = m_listAccuRewardsData[i];
                    // Server keys are matched to tiers by day threshold; keys with no matching
                    // tier are ignored.
                    if (accuReward.accumulatedDays == key)
                    {
                        Hashtable value = item.Value as Hashtable;
                        accuReward.status = Int32.Parse(value["status"].ToString());
                        m_listAccuRewardsData[i] = accuReward;
                        break;
                    }
                }
            }

            for (int i = 0; i < m_listAccuRewardsData.Count; i++)
            {
                AccumulationRewardData accuReward = m_listAccuRewardsData[i];

                // The first status-0 tier in ascending order becomes current; OnGetAccumOK marks a
                // claimed tier with 1.
                if (accuReward.status == 0)
                {
                    m_curAccumulate = accuReward;
                    break;
                }
            }
        }

        //------- This a special case for the scenario: user is playing the game between two reward time intervals. 
        //------- This is a very rare case when day1 missed and there isn't any user data downloaded.
        if (accumulatedDays > m_listAccuRewardsData[m_listAccuRewardsData.Count - 1].accumulatedDays)
            accumulatedDays = m_listAccuRewardsData[m_listAccuRewardsData.Count - 1].accumulatedDays;
    }

    void OnGetAllDailyOK(object data)
    {
        if (data != null)
        {
            SetUserData(data as Hashtable);
            DialogManager.inst.EnableLoading(false);
            Messenger.Broadcast("daily data ok");
            // Set last, so Update starts only after the cards hold server state.
            m_dataReady = true;
        }
    }

    void OnGetAllDailyfailed(string error)
    {
        DialogManager.inst.EnableLoading(false);
        DialogManager.inst.MessageBox("Error_1000");
        Messenger.Broadcast("daily data fail");
    }

    //------- Get reward status END

    //------- Claim reward
    public void GetCurDailyReward()
    {
        // The current day number is sent as the tier with the "daily" type.
        var tier = m_curDay;
        var now = (int)Utils.getCurrentUtcSec();
        RemoteService.inst.getDailyBorners(UserProxy.inst.uid, tier, "daily", now, OnGetDailyOK, OnGetDailyFailed);
    }

    void OnGetDailyOK(object data)
    {
        // Uses m_curDay as it is when the reply arrives.
        RewardCardData curData = m_listCardsData[m_curDay - 1];
        curData.status = RewardCardStatus.Claimed;
        m_listCardsData[m_curDay - 1] = curData;

        GiveRewardToPlayer(curData.reward);
        accumulatedDays += 1;

        // Same cap as in SetUserData: never more than the highest threshold.
        if (accumulatedDays > m_listAccuRewardsData[m_listAccuRewardsData.Count - 1].accumulatedDays)
            accumulatedDays = m_listAccuRewardsData[m_listAccuRewardsData.Count - 1].accumulatedDays;

        CheckActivityEnd();
        if (OnGetDailOK != null)
            OnGetDailOK();
    }

    void OnGetDailyFailed(string error)
    {
        if (OnGetDailFail != null)
            OnGetDailFail();
    }

    //------- Claim reward END

    //------- Claim accumulative reward
    public void GetAccumReward(int days)
    {
        var now = (int)Utils.getCurrentUtcSec();
        DialogManager.inst.EnableLoading(true);
        // The days argument goes only to the server; the reward granted on success comes from
        // m_curAccumulate.
        RemoteService.inst.getDailyBorners(UserProxy.inst.uid, days, "accumulate", now, OnGetAccumOK, OnGetAccumFail);
    }

    void OnGetAccumOK(object data)
    {
        // Grants every reward in the current tier.
        List<RewardData> accuReward = m_curAccumulate.rewards;

        for (int i = 0; i < accuReward.Count; i++)
        {
            GiveRewardToPlayer(accuReward[i]);
        }

        //Click on "tier 3" can't trigger "checkActivityEnd"
        CheckActivityEnd();

        //------- Local data modification
        //---- Find current data by accumulatedDays
        var idx = 0;
        for (; idx < m_listAccuRewardsData.Count; idx++)
        {
            AccumulationRewardData c = m_listAccuRewardsData[idx];
            // Finds the claimed tier by its threshold and marks it with status 1.
            if (m_curAccumulate.accumulatedDays == c.accumulatedDays)
            {
                c.status = 1;
                m_listAccuRewardsData[idx] = c;
                break;
            }
        }

        //---- Get next status
        if (idx < m_listAccuRewardsData.Count - 1)
        {
            // The next tier in ascending order becomes current; for example, claiming index 0 of
            // three tiers makes tier 2 current.
            m_curAccumulate = m_listAccuRewardsData[idx + 1];
        }
        else
        {
            //---- If there aren't any items left, reset "m_curAccumulate" to tier3, which means no reward items should be available in UI
            m_curAccumulate = new AccumulationRewardData();
            // When the last tier is claimed, the same placeholder as in SetUserData is used:
            // status -1 and tier 3.
            m_curAccumulate.status = -1;
            m_curAccumulate.tier = 3;
            m_curAccumulate.accumulatedDays = m_listAccuRewardsData[idx].accumulatedDays;
        }

        if (OnGetAccumOKEvent != null)
            OnGetAccumOKEvent();
    }

    void OnGetAccumFail(string error)
    {
        if (OnGetAccumFailEvent != null)
            OnGetAccumFailEvent();
    }
    //------- Claim accumulative reward END
}

//This interface is used for sorting the accumu-reward's keys by their value
public class AccumuDayComparer : IComparer<AccumulationRewardData>
{
    public AccumuDayComparer()
    {

    }

    /// <summary>
    /// Orders ascending by accumulatedDays; used by TierAccumulationReward.
    /// </summary>
    public int Compare(AccumulationRewardData l, AccumulationRewardData r)
    {
        int lKey = l.accumulatedDays;
        int rKey = r.accumulatedDays;
        return lKey.CompareTo(rKey);
    }
}
