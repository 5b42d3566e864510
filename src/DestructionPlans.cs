using System;
using System.Collections.Generic;

/// <summary>
/// What a special clears when it goes: the cells, and the special(s) that caused it for scoring.
/// </summary>
public interface IDestructionPlan
{
	int[] getSourceType();
	void setSourceType(int[] sourceType);
	List<IntCoord> getCoords();
}

// The plans the item factory builds.
namespace ObdaLixDomain
{
	public abstract class DPlan_Base : IDestructionPlan
	{
		protected Item _owner;
		int m_id;
		int[] m_sourceType;

		protected DPlan_Base(Item owner)
		{
			_owner = owner;
			m_id = OldItemFactory.getNextDPlanId();
		}

		public int[] getSourceType()
		{
			return m_sourceType ?? new int[] { _owner == null ? 0 : _owner.special, 0 };
		}

		public void setSourceType(int[] sourceType)
		{
			m_sourceType = sourceType;
		}

		public abstract List<IntCoord> getCoords();

		/// <summary>
		/// Playable cells of the square of the given radius around (col,row).
		/// </summary>
		protected static List<IntCoord> square(int col, int row, int radius)
		{
			List<IntCoord> list = new List<IntCoord>();
			for (int r = row - radius; r <= row + radius; r++)
			{
				for (int c = col - radius; c <= col + radius; c++)
				{
					if (Board.inst.inRange(c, r))
					{
						list.Add(new IntCoord(c, r));
					}
				}
			}
			return list;
		}
	}

	/// <summary>
	/// A row stripe: the owner's whole row.
	/// </summary>
	public class DPlan_Line : DPlan_Base
	{
		public DPlan_Line(Item item) : base(item) { }

		public override List<IntCoord> getCoords()
		{
			List<IntCoord> list = new List<IntCoord>();
			for (int c = 0; c < Board.WIDTH; c++)
			{
				if (Board.inst.inRange(c, _owner.row)) list.Add(new IntCoord(c, _owner.row));
			}
			return list;
		}
	}

	/// <summary>
	/// A column stripe: the owner's whole column.
	/// </summary>
	public class DPlan_Column : DPlan_Base
	{
		public DPlan_Column(Item item) : base(item) { }

		public override List<IntCoord> getCoords()
		{
			List<IntCoord> list = new List<IntCoord>();
			for (int r = 0; r < Board.inst.height; r++)
			{
				if (Board.inst.inRange(_owner.column, r)) list.Add(new IntCoord(_owner.column, r));
			}
			return list;
		}
	}

	/// <summary>
	/// A bubble: the 3x3 around it.
	/// </summary>
	public class DPlan_Bubble : DPlan_Base
	{
		public Item companion;

		public DPlan_Bubble(Item item, Item companion = null) : base(item)
		{
			this.companion = companion;
		}

		public override List<IntCoord> getCoords()
		{
			return square(_owner.column, _owner.row, 1);
		}
	}

	/// <summary>
	/// Stripe+bubble: the 3x3 around the swapped-to cell.
	/// </summary>
	public class DPlan_3x3 : DPlan_Base
	{
		TempBlank m_blank;
		public int stripeSpecial;

		public DPlan_3x3(Board board, Item item, TempBlank blank, int stripeSpecial) : base(item)
		{
			m_blank = blank;
			this.stripeSpecial = stripeSpecial;
		}

		public override List<IntCoord> getCoords()
		{
			return square(m_blank.column, m_blank.row, 1);
		}
	}

	/// <summary>
	/// Bubble+bubble: the 5x5 around the owner; the callback shows the blast.
	/// </summary>
	public class DPlan_Bomb_5x5 : DPlan_Base
	{
		public Item companion;
		Action<Item> m_showEffect;

		public DPlan_Bomb_5x5(Item item, Item companion, Action<Item> showEffect) : base(item)
		{
			this.companion = companion;
			m_showEffect = showEffect;
		}

		public override List<IntCoord> getCoords()
		{
			if (m_showEffect != null) m_showEffect(_owner);
			return square(_owner.column, _owner.row, 2);
		}
	}

	/// <summary>
	/// A swirl: every item of the owner's destruction colour; the sibling is the item it was swapped with.
	/// With a mode, each of those items first takes on that kind (a stripe as the sibling runs) and goes
	/// off as it.
	/// </summary>
	public class DPlan_Color : DPlan_Base
	{
		public enum SpecialMode
		{
			None,
			Bubble,
			Stripe,
			Butterfly
		}

		public SpecialMode mode;
		public Item sibling;

		public DPlan_Color(Item item, SpecialMode mode = SpecialMode.None) : base(item)
		{
			this.mode = mode;
		}

		public void SetSibling(Item item)
		{
			sibling = item;
		}

		public List<Item> getItems()
		{
			List<Item> list = new List<Item>();
			foreach (Item item in Board.inst.getAllItems())
			{
				if (item != _owner && _owner.destructionColor > 0 && item.color == _owner.destructionColor)
				{
					list.Add(item);
				}
			}
			return list;
		}

		public override List<IntCoord> getCoords()
		{
			List<IntCoord> list = new List<IntCoord>();
			int kind = mode == SpecialMode.Stripe ? sibling.special : mode == SpecialMode.Bubble ? ItemType.BUBBLE_1 : ItemType.BUTTERFLY;
			foreach (Item item in getItems())
			{
				if (mode != SpecialMode.None) Board.inst.transform(item.column, item.row, kind, item.color, getSourceType());
				list.Add(new IntCoord(item.column, item.row));
			}
			return list;
		}
	}

	/// <summary>
	/// Swirl+swirl: the whole board.
	/// </summary>
	public class DPlan_ColorColor : DPlan_Base
	{
		public SwapInfo swap;

		public DPlan_ColorColor(SwapInfo swap) : base(swap.item_a)
		{
			this.swap = swap;
		}

		public override List<IntCoord> getCoords()
		{
			List<IntCoord> list = new List<IntCoord>();
			for (int r = 0; r < Board.inst.height; r++)
			{
				for (int c = 0; c < Board.WIDTH; c++)
				{
					if (Board.inst.inRange(c, r)) list.Add(new IntCoord(c, r));
				}
			}
			return list;
		}
	}

	/// <summary>
	/// Only the cell of the blank that takes the item's place.
	/// </summary>
	public class DPlan_Simple : DPlan_Base
	{
		TempBlank m_blank;

		public DPlan_Simple(TempBlank blank) : base(blank)
		{
			m_blank = blank;
		}

		public override List<IntCoord> getCoords()
		{
			return new List<IntCoord>() { new IntCoord(m_blank.column, m_blank.row) };
		}
	}
}
