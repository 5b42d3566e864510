using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cup exchange's data from the server: the rows (levels and prize), the player's stars on
/// those levels and the rows already claimed. Tells the dialog through Messenger: "cup exchange
/// loading status" (bool), "cup exchange claimed status" (bool, the data is ready) and
/// "cup exchange claim reward" (bool, a claim's answer).
/// </summary>
public class CupExchangeProxy
{
	const string KEY_SHOW_DIALOG = "CupExchange_showDialog";

	static CupExchangeProxy s_inst;

	public static CupExchangeProxy getInstance()
	{
		if (s_inst == null)
			s_inst = new CupExchangeProxy();
		return s_inst;
	}

	public DialogCupExchange Dialog { get; set; }

	private readonly List<CupExchangeInfo> m_config = new List<CupExchangeInfo>();
	private readonly Dictionary<int, int> m_levelStars = new Dictionary<int, int>();
	private readonly List<int> m_claimed = new List<int>();
	private bool m_isLoading;

	/// <summary>Asks for the dialog to open again when the player is back from a level.</summary>
	public void RegisterShowDialog()
	{
		PlayerPrefs.SetInt(KEY_SHOW_DIALOG, 1);
	}

	public void UnRegisterShowDialog()
	{
		PlayerPrefs.SetInt(KEY_SHOW_DIALOG, 0);
	}

	public bool IsLoading()
	{
		return m_isLoading;
	}

	public void FetchCupExchangeData()
	{
		setLoading(true);
		RemoteService.inst.getCupExchange(UserProxy.inst.uid, onFetchOK, onFetchFail);
	}

	void onFetchOK(object data)
	{
		Hashtable result = (Hashtable)data;
		m_config.Clear();
		foreach (Hashtable row in (ArrayList)result["rows"])
		{
			CupExchangeInfo info = new CupExchangeInfo();
			info.idx = System.Convert.ToInt32(row["idx"]);
			info.levelList = Utils.ParseHTValueToList<int>(row["levels"]);
			foreach (DictionaryEntry item in (Hashtable)row["items"])
				info.itemList.Add(new KeyValuePair<string, int>(item.Key.ToString(), System.Convert.ToInt32(item.Value)));
			m_config.Add(info);
		}
		m_config.Sort((a, b) => a.idx.CompareTo(b.idx));
		m_levelStars.Clear();
		foreach (DictionaryEntry e in (Hashtable)result["stars"])
			m_levelStars[int.Parse(e.Key.ToString())] = System.Convert.ToInt32(e.Value);
		m_claimed.Clear();
		m_claimed.AddRange(Utils.ParseHTValueToList<int>(result["claimed"]));
		setLoading(false);
		Messenger.Broadcast<bool>("cup exchange claimed status", true);
	}

	void onFetchFail(string error)
	{
		setLoading(false);
		Messenger.Broadcast<bool>("cup exchange claimed status", false);
	}

	void setLoading(bool loading)
	{
		m_isLoading = loading;
		Messenger.Broadcast<bool>("cup exchange loading status", loading);
	}

	/// <summary>Fills list with the rows, in order.</summary>
	public void GetExchangeConfig(List<CupExchangeInfo> list)
	{
		list.Clear();
		list.AddRange(m_config);
	}

	public int GetLevelStarNum(int level)
	{
		int stars;
		return m_levelStars.TryGetValue(level, out stars) ? stars : 0;
	}

	public bool HasClaimed(int idx)
	{
		return m_claimed.Contains(idx);
	}

	/// <summary>The position of the first row whose levels all have three stars and whose prize is unclaimed; -1 if none.</summary>
	public int FindFirstAvailableRewardIdxInList()
	{
		return m_config.FindIndex(info => !HasClaimed(info.idx) && info.levelList.TrueForAll(level => GetLevelStarNum(level) >= 3));
	}

	/// <summary>Claims a row's prize: on the server's yes the items are given and the exchange is reported.</summary>
	public void RequestClaimReward(int idx)
	{
		setLoading(true);
		RemoteService.inst.claimCupExchange(UserProxy.inst.uid, idx, data => onClaimOK(idx, (Hashtable)data), onClaimFail);
	}

	void onClaimOK(int idx, Hashtable result)
	{
		m_claimed.Add(idx);
		foreach (DictionaryEntry item in (Hashtable)result["items"])
		{
			int amount = System.Convert.ToInt32(item.Value);
			if (item.Key.ToString() == "acorns")
				PlayerData.addGold(amount);
			else
				PlayerData.addItemBalance(item.Key.ToString(), amount);
		}
		WELVINOFacade.reportEvent(new WELVINOCupExchangeEventData_Exchange(result));
		setLoading(false);
		Messenger.Broadcast<bool>("cup exchange claim reward", true);
	}

	void onClaimFail(string error)
	{
		setLoading(false);
		Messenger.Broadcast<bool>("cup exchange claim reward", false);
	}
}
