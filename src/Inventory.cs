using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's boosters: one power-up for each booster the store sells, the stock of each
/// (kept by PlayerData), and the ones picked for the next level.
/// </summary>
public class Inventory
{
	static Inventory s_inst;

	public static Inventory inst
	{
		get
		{
			if (s_inst == null)
				s_inst = new Inventory();
			return s_inst;
		}
	}

	readonly List<CCPowerUp> m_boosters = new List<CCPowerUp>();

	/// <summary>The boosters picked for the next level.</summary>
	public readonly List<CCPowerUp> selectedBoosters = new List<CCPowerUp>();

	Inventory()
	{
		m_boosters.AddRange(new CCBooster[] {
			new CCBoosterArrow("booster_arrow"),
			new CCBoosterExtraMove3("booster_move3"),
			new CCBoosterExtraTimeBombMoves("booster_time_bomb_moves"),
			new CCBoosterExtraTimeBombAndGameMoves("booster_time_bomb_and_game_moves") });
		foreach (DictionaryEntry price in PaymentMgr.inst.boosterPrices())
			if (!m_boosters.Exists(b => b.itemType == (string)price.Key))
				m_boosters.Add(new CCPowerUp((string)price.Key));
	}

	public int getItemAmount(string itemType)
	{
		return PlayerData.getItemBalance(itemType);
	}

	/// <summary>
	/// The stock a new player has: a catalogue booster's start amount, else none.
	/// </summary>
	public int getStartAmount(string itemType)
	{
		CCBooster booster = m_boosters.Find(b => b.itemType == itemType) as CCBooster;
		return booster == null ? 0 : booster.startAmount;
	}

	public List<CCPowerUp> getBoosterByType(string itemType)
	{
		return m_boosters.FindAll(b => b.itemType == itemType);
	}

	public void addToSelectedBoosters(CCPowerUp booster)
	{
		if (!selectedBoosters.Contains(booster))
			selectedBoosters.Add(booster);
	}
}
