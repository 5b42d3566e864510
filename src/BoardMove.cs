using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player's move on the board: the swap of two neighbouring cells, the lines it makes, and the
/// settling that follows until the board is stable again.
/// </summary>
public partial class Board
{
	bool m_settling;
	int m_matchWaves;
	SwapInfo m_swap;

	/// <summary>
	/// No move is under way: nothing to remove, match or settle, and no client holds the board.
	/// </summary>
	public bool isStable()
	{
		return !m_settling && m_removals.Count == 0 && !isHeldUnstable();
	}

	/// <summary>
	/// The board's input: swaps the items of two neighbouring cells. A special pair (or a swirl with
	/// a piece) runs its combo; otherwise a line of three or more through either cell makes it SUCCESS, and
	/// without one it is FAIL and the items swap back. A swap that cannot be made at all (not
	/// neighbours, an empty or locked cell, a wall between, the board busy or the level not in play)
	/// is FAIL and nobody is told.
	/// </summary>
	public SwitchState switchItems(int x0, int y0, int x1, int y1)
	{
		Item a = getGridItem(x0, y0);
		Item b = getGridItem(x1, y1);
		if (a == null || b == null || Math.Abs(x0 - x1) + Math.Abs(y0 - y1) != 1 || a.hasLock() || b.hasLock()
			|| edgeModel.HasEdge(x0, y0, new IntCoord(x1 - x0, y1 - y0)) || !isStable()
			|| (Logic.inst != null && !Logic.inst.isStateGame()))
		{
			return SwitchState.FAIL;
		}
		SwapInfo swap = new SwapInfo(a, b);
		setItemAtGridPos(x1, y1, a);
		setItemAtGridPos(x0, y0, b);
		m_matchWaves = 0;
		m_swap = swap;
		SwitchState state = SwitchState.FAIL;
		if (itemFactory.categorizeAndHandleSwap(swap, m_listeners))
		{
			scoreCalculator.calculateBasicScoreForMergeItem(a, b);
			state = SwitchState.SUCCESS;
		}
		else if (findLines().Exists(line => line.Contains(new IntCoord(x0, y0)) || line.Contains(new IntCoord(x1, y1))) && matchLines())
		{
			state = SwitchState.SUCCESS;
		}
		else
		{
			setItemAtGridPos(x0, y0, a);
			setItemAtGridPos(x1, y1, b);
		}
		if (state == SwitchState.SUCCESS)
		{
			m_settling = true;
			a.swapComplete();
			b.swapComplete();
			if (ReplayLog.inst.CanUseReplay()) ReplayLog.inst.record(swap);
		}
		m_swap = null;
		notify(l => l.switchMade(swap, state));
		return state;
	}

	/// <summary>
	/// The board, changed other than by a swap (a booster), settles as it does after a move.
	/// </summary>
	public void settle()
	{
		m_matchWaves = 0;
		m_settling = true;
	}

	/// <summary>
	/// A piece that lines up by colour: coloured, not a jar or a bee, not already going.
	/// </summary>
	Item matchable(int c, int r)
	{
		Item item = getGridItem(c, r);
		if (item == null || item.color <= 0 || item.isToBeRemoved() || ItemType.isJamJar(item.special) || ItemType.isBee(item.special)) return null;
		return item;
	}

	/// <summary>
	/// A piece of random colour that would complete a line of three with settled neighbours, in its row
	/// or its column, takes another colour of the level's palette. Settled pieces are those given by the
	/// file and those before this one in the pass (rows from the top, cells from the left); a random
	/// piece after it is checked later against this one.
	/// </summary>
	void avoidLineAt(int c, int r)
	{
		Item item = matchable(c, r);
		if (item == null || item.hasInitialColor) return;
		List<int> lineColors = new List<int>();
		foreach (IntCoord d in new IntCoord[] { new IntCoord(1, 0), new IntCoord(0, 1) })
		{
			// The pairs beside the piece: the two before it, one on each side, the two after it.
			foreach (int first in new int[] { -2, -1, 1 })
			{
				int second = first == -1 ? 1 : first + 1;
				Item a = matchable(c + first * d.x, r + first * d.y);
				Item b = matchable(c + second * d.x, r + second * d.y);
				if (a == null || b == null || (first > 0 && !a.hasInitialColor) || (second > 0 && !b.hasInitialColor)) continue;
				if (a.color == b.color) lineColors.Add(a.color);
			}
		}
		if (lineColors.Contains(item.color)) item.color = itemFactory.GetRandomColorExcept(lineColors);
	}

	/// <summary>
	/// Straight runs of three or more of one colour, each as its list of cells.
	/// </summary>
	List<List<IntCoord>> findLines()
	{
		List<List<IntCoord>> lines = new List<List<IntCoord>>();
		for (int horizontal = 1; horizontal >= 0; horizontal--)
		{
			int outer = horizontal == 1 ? height : WIDTH;
			int inner = horizontal == 1 ? WIDTH : height;
			for (int o = 0; o < outer; o++)
			{
				int start = 0;
				for (int i = 1; i <= inner; i++)
				{
					Item first = horizontal == 1 ? matchable(start, o) : matchable(o, start);
					Item next = i == inner ? null : (horizontal == 1 ? matchable(i, o) : matchable(o, i));
					if (first != null && next != null && next.color == first.color) continue;
					if (first != null && i - start >= 3)
					{
						List<IntCoord> line = new List<IntCoord>();
						for (int k = start; k < i; k++)
						{
							line.Add(horizontal == 1 ? new IntCoord(k, o) : new IntCoord(o, k));
						}
						lines.Add(line);
					}
					start = i;
				}
			}
		}
		return lines;
	}

	/// <summary>
	/// Turns the lines on the board into matches: lines crossing each other join into one (a bubble),
	/// a line of five gives a swirl, of four a stripe, each made at the swapped cell when it is in the
	/// match. The matched items are scored and go through addForRemoval. False when there is no line.
	/// </summary>
	bool matchLines()
	{
		List<List<IntCoord>> lines = findLines();
		if (lines.Count == 0) return false;
		m_matchWaves++;
		List<List<List<IntCoord>>> groups = new List<List<List<IntCoord>>>();
		foreach (List<IntCoord> line in lines)
		{
			List<List<IntCoord>> group = groups.Find(g => g.Exists(other => other.Exists(line.Contains)));
			if (group == null) groups.Add(new List<List<IntCoord>> { line });
			else group.Add(line);
		}
		foreach (List<List<IntCoord>> group in groups)
		{
			List<IntCoord> coords = new List<IntCoord>();
			group.ForEach(line => line.ForEach(coord => { if (!coords.Contains(coord)) coords.Add(coord); }));
			int longest = 0;
			group.ForEach(line => longest = Math.Max(longest, line.Count));
			Match match = new Match();
			match.color = getGridItem(coords[0].x, coords[0].y).color;
			match.west = coords.Min(coord => coord.x);
			match.east = coords.Max(coord => coord.x);
			match.north = coords.Min(coord => coord.y);
			match.south = coords.Max(coord => coord.y);
			match.width = match.east - match.west + 1;
			match.patternId = longest >= 5 ? MatchType.COLORBOMB : group.Count > 1 ? MatchType.BUBBLE : longest == 4 ? MatchType.STRIPER : MatchType.THREE;

			IntCoord special = match.patternId == MatchType.THREE ? null : itemFactory.getPowerupCoord(this, coords, m_swap);
			List<Item> items = coords.ConvertAll(coord => getGridItem(coord.x, coord.y));
			items.ForEach(item => item.markToBeRemoved());
			if (special != null)
			{
				match.x = special.x;
				match.y = special.y;
			}
			scoreCalculator.calculateBasicScoreForMatchN(match, items, m_matchWaves);
			// A match beside a jar of its colour flies into it; the fruits go as they arrive.
			ItemJamJar jar = jarBeside(coords, match.color);
			if (jar != null) jar.AbsorbFruits(items);
			foreach (IntCoord coord in coords)
			{
				if (special == null || !coord.Equals(special)) addForRemoval(coord.x, coord.y, jar == null ? 0f : TuningMgr.inst.JamJarSwapTuning.m_durationAbsorb);
			}
			if (special != null)
			{
				Item item = itemFactory.createSpecial2(match);
				removeAt(special.x, special.y);
				setItemAtGridPos(special.x, special.y, item);
				notify(l => l.addItem(item, special.x, special.y));
			}
		}
		return true;
	}

	/// <summary>
	/// The settle step after removals and falls: while a move is under way, shot glasses that stand on
	/// a collector are taken and new lines match again; with neither, nothing removed this frame, no
	/// fall held, no bubble's companion waiting for its blast and no client holding the board, the
	/// board is stable.
	/// </summary>
	void settleMove(bool removedThisFrame)
	{
		if (!m_settling || m_removals.Count > 0 || removedThisFrame || isFallingPrevented() || _fallBlocking.isBlocking() || isHeldUnstable()
			|| getAllItems().Exists(item => item is TempBubble)) return;
		if (collectShotGlasses() | matchLines()) return;
		m_settling = false;
		notify(l => l.boardStabilized(m_matchWaves));
	}

	/// <summary>
	/// Each shot glass standing on a collector tile leaves the board, scored as a collected item. False
	/// when none stands on one.
	/// </summary>
	bool collectShotGlasses()
	{
		bool collected = false;
		foreach (IntCoord coord in getCollectorTiles())
		{
			Item item = getGridItem(coord.x, coord.y);
			if (item == null || !ItemType.isShotGlass(item.special)) continue;
			scoreCalculator.calculateScoreForCollectItem(coord.x, coord.y, ScoreCalculatorConfig.ShotGlasseScore);
			addForRemoval(coord.x, coord.y);
			collected = true;
		}
		return collected;
	}

	/// <summary>
	/// A nectar tile under a removed item loses a life.
	/// </summary>
	void damageNectarBeneath(int c, int r, IDestructionPlan plan)
	{
		TileLight nectar = nectarModel.GetNectar(c, r);
		if (nectar == null || nectar.lives <= 0) return;
		nectar.lives--;
		scoreCalculator.calculateScoreForRemoveNectar(c, r, plan, 1);
	}

	/// <summary>
	/// Each wall on the sides of a cleared cell takes a hit: listeners hear damageEdge, and at no lives
	/// the wall goes.
	/// </summary>
	void damageWallsBeside(int c, int r)
	{
		foreach (IntCoord d in s_sides)
		{
			int x = EdgeModel.GetEdgeSystemX(c, d.x);
			int y = EdgeModel.GetEdgeSystemY(r, d.y);
			if (!edgeModel.HasEdge(x, y)) continue;
			notify(l => l.damageEdge(Utils.EncodeCoord(x, y, EdgeModel.WIDTH), 1));
			edgeModel.DamageEdge(x, y, 1);
		}
	}
}
