using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The sign-in system behind DialogDailyReardNew: groups of daily rewards from the server's
/// "signin" config, the player's group and signed days, and the claim of today's reward, which
/// credits it.
/// </summary>
public class DailyRewardProxyNew
{
	static DailyRewardProxyNew s_inst;

	public Action OnGetStatusOKAction;
	public Action OnGetStatusFailedAction;
	public Action OnSignUpOKAction;
	public Action OnSignUpFailAction;

	private Dictionary<RewarGroup, DailyRewardGroup> m_groups = new Dictionary<RewarGroup, DailyRewardGroup>();
	private RewarGroup m_curGroup = RewarGroup.Group_1;
	private int m_signedDays;

	public static DailyRewardProxyNew getInstance()
	{
		if (s_inst == null)
			s_inst = new DailyRewardProxyNew();
		return s_inst;
	}

	/// <summary>
	/// Fetches the groups, then the player's sign-in state; ends in OnGetStatusOKAction or
	/// OnGetStatusFailedAction.
	/// </summary>
	public void InitRewardStatus()
	{
		RemoteService.inst.getConfig(OnGetConfigOK, OnGetStatusFailed, "signin", new string[0]);
	}

	public RewarGroup GetCurGroupID()
	{
		return m_curGroup;
	}

	public DailyRewardGroup GetRewards(RewarGroup group)
	{
		DailyRewardGroup rewards;
		if (!m_groups.TryGetValue(group, out rewards))
			rewards = new DailyRewardGroup();
		return rewards;
	}

	/// <summary>
	/// Signs in the day after the signed ones; once the server accepts, that reward is credited and
	/// marked claimed.
	/// </summary>
	public void ClaimReward()
	{
		var now = (int)Utils.getCurrentUtcSec();
		RemoteService.inst.getDailyBorners(UserProxy.inst.uid, m_signedDays + 1, "signin", now, OnSignUpOK, OnSignUpFail);
	}

	void OnGetConfigOK(object data)
	{
		Hashtable groups = (data as Hashtable)["signin"] as Hashtable;
		m_groups.Clear();
		foreach (DictionaryEntry entry in groups)
		{
			DailyRewardGroup group = new DailyRewardGroup();
			group._group = (RewarGroup)Int32.Parse(entry.Key.ToString());
			ArrayList days = entry.Value as ArrayList;
			for (int i = 0; i < days.Count; i++)
			{
				Hashtable day = days[i] as Hashtable;
				DailyRewardVO vo = new DailyRewardVO();
				vo._group = group._group;
				vo._signDays = i + 1;
				vo._rewardData = new DailyRewardData();
				vo._rewardData._acorns = Int32.Parse(day["acorns"].ToString());
				foreach (Hashtable b in day["boosters"] as ArrayList)
				{
					RewardBooster booster;
					booster._boosterID = b["productID"].ToString();
					booster._boosterNum = Int32.Parse(b["amount"].ToString());
					vo._rewardData._boosters.Add(booster);
				}
				vo._status = RewardCardStatus.Locked;
				group._rewardList.Add(vo);
			}
			m_groups[group._group] = group;
		}
		RemoteService.inst.getAllDailyStatus(UserProxy.inst.uid, OnGetStatusOK, OnGetStatusFailed);
	}

	/// <summary>Days up to the signed count are claimed; the next one is claimable unless today is signed already.</summary>
	void OnGetStatusOK(object data)
	{
		Hashtable signIn = (data as Hashtable)["signin"] as Hashtable;
		m_curGroup = (RewarGroup)Int32.Parse(signIn["group"].ToString());
		m_signedDays = Int32.Parse(signIn["days"].ToString());
		bool signedToday = Convert.ToBoolean(signIn["signedToday"]);
		foreach (DailyRewardVO vo in GetRewards(m_curGroup)._rewardList)
		{
			if (vo._signDays <= m_signedDays)
				vo._status = RewardCardStatus.Claimed;
			else if (vo._signDays == m_signedDays + 1 && !signedToday)
				vo._status = RewardCardStatus.Claimable;
			else
				vo._status = RewardCardStatus.Locked;
		}
		if (OnGetStatusOKAction != null)
			OnGetStatusOKAction();
	}

	void OnGetStatusFailed(string error)
	{
		if (OnGetStatusFailedAction != null)
			OnGetStatusFailedAction();
	}

	void OnSignUpOK(object data)
	{
		// The check-in record reads the acorns held before the reward is credited.
		WELVINOFacade.reportEvent(new WELVINOCheckInEventData(data as Hashtable));
		DailyRewardVO vo = GetRewards(m_curGroup)._rewardList[m_signedDays];
		vo._status = RewardCardStatus.Claimed;
		m_signedDays++;
		PlayerData.addGold(vo._rewardData._acorns);
		for (int i = 0; i < vo._rewardData._boosters.Count; i++)
			PlayerData.addItemBalance(vo._rewardData._boosters[i]._boosterID, vo._rewardData._boosters[i]._boosterNum);
		if (OnSignUpOKAction != null)
			OnSignUpOKAction();
	}

	void OnSignUpFail(string error)
	{
		if (OnSignUpFailAction != null)
			OnSignUpFailAction();
	}
}
