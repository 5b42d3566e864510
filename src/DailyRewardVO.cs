/*
 * Plain data holders: DailyRewardGroup gathers DailyRewardVO entries under a RewarGroup, and each
 * entry carries _signDays, a status and a DailyRewardData of acorns and boosters.
 */
using System.Collections.Generic;

public class DailyRewardGroup
{
    public RewarGroup _group;
    public List<DailyRewardVO> _rewardList;
    public DailyRewardGroup()
    {
        // New groups start as Group_1 with an empty list.
        _group = RewarGroup.Group_1;
        _rewardList = new List<DailyRewardVO>();
    }
}

public class DailyRewardVO
{   
    public RewarGroup _group;
    public int _signDays;
    public DailyRewardData _rewardData;
    public RewardCardStatus _status;
}

public class DailyRewardData
{
    public int _acorns;
    public List<RewardBooster> _boosters;
    public DailyRewardData()
    {
        _acorns = 0;
        _boosters = new List<RewardBooster>();
    }
}
