using UnityEngine;

/// <summary>
/// A booster used on the board during a level. Logic hands it the board's input (press, drag,
/// release) and ticks it until it is consumed or cancelled; it hits items, blockers and nectar
/// through the board.
/// </summary>
public abstract class IngamePowerUp : ITickable
{
	protected string _id;
	protected Logic _logic;
	protected Board _board;
	protected bool _readyToExecute;
	protected bool _isPerforming;

	bool m_consumed;
	bool m_cancelled;

	public IngamePowerUp(string id, Logic logic)
	{
		_id = id;
		_logic = logic;
		_board = logic.getBoard();
	}

	public bool isConsumed()
	{
		return m_consumed;
	}

	// ------------------------------------------------------------------ input from Logic

	public void onPressed(IntCoord coord)
	{
		if (_readyToExecute && !isDone()) pressedAt(coord);
	}

	public void onMoved(Vector3 rawPos)
	{
		if (_readyToExecute && !isDone()) movedAtRaw(rawPos);
	}

	public void onReleased(IntCoord coord)
	{
		if (_readyToExecute && !isDone()) releasedAt(coord);
	}

	/// <summary>
	/// Puts the booster away unused: its view leaves and the board is unlocked. Not while it is
	/// performing.
	/// </summary>
	public void cancel()
	{
		if (_isPerforming || isDone()) return;
		powerUpcancel();
		m_cancelled = true;
		_logic.unlockBoard();
	}

	protected virtual void pressedAt(IntCoord coord) {}

	protected virtual void releasedAt(IntCoord coord) {}

	protected virtual void movedAtRaw(Vector3 rawPos) {}

	public virtual void tick() {}

	public virtual void powerUpcancel() {}

	// ------------------------------------------------------------------ ITickable

	public void tick(float deltaTime)
	{
		tick();
	}

	public bool isDone()
	{
		return m_consumed || m_cancelled;
	}

	// ------------------------------------------------------------------ helpers

	/// <summary>
	/// The item goes through the board's removal after delay seconds (a lock takes the hit first).
	/// </summary>
	protected void damageItem(Item item, float delay)
	{
		_board.scoreCalculator.calculateBasicScoreForBoosterAffectItem(item);
		_board.addForRemoval(item.column, item.row, delay);
	}

	/// <summary>
	/// A negative damage is one hit. Indestructible blockers are only hit when asked.
	/// </summary>
	protected void damageBlocker(IBlocker blocker, int damage, bool includeIndestructible)
	{
		if (blocker.isIndestructible && !includeIndestructible) return;
		_board.scoreCalculator.calculateBasicScoreForBoosterAffectBlocker(blocker);
		_board.damageBlocker(blocker.column, blocker.row, damage < 0 ? 1 : damage);
	}

	protected void damagaNectar(TileLight nectar)
	{
		if (nectar.lives <= 0) return;
		nectar.lives--;
		_board.scoreCalculator.calculateScoreForRemoveNectar(nectar.column, nectar.row, (IDestructionPlan)null, 1);
	}

	/// <summary>
	/// The nectar of the cell while it has lives left, else null (also off the board).
	/// </summary>
	protected TileLight SafeGetNectarBeneath(IntCoord coord)
	{
		TileLight nectar = _board.nectarModel.GetNectar(coord.x, coord.y);
		return nectar != null && nectar.lives > 0 ? nectar : null;
	}

	/// <summary>
	/// The booster has done its job: one is taken from the player's stock and counted as spent, and
	/// the board settles as after a move.
	/// </summary>
	protected void MarkSuccessfullyConsumed()
	{
		_isPerforming = false;
		m_consumed = true;
		_board.settle();
		PlayerData.addItemBalance(_id, -1);
		FruitScootBooster.add(_id);
	}
}
