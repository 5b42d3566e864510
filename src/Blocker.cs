using System.Collections.Generic;

/// <summary>
/// Something on a cell that takes hits (snow, cookies, fudge, ice bucket).
/// </summary>
public interface IBlocker : IImmutableGridItem
{
	List<int> type();
	int strength();
	bool isIndestructible { get; }
	int decreaseStrength(int decreaseAmount);
}

public class Blocker : IBlocker
{
	protected int _strength = 1;
	protected float _defaultDestructionDelay;
	protected List<int> _types = new List<int>();

	/// <summary>
	/// The blocker's look, set by whoever builds its view.
	/// </summary>
	public object view;

	public Blocker(int col, int row, int type)
	{
		this.column = col;
		this.row = row;
		_types.Add(type);
	}

	public int id { get; set; }
	public int column { get; set; }
	public int row { get; set; }

	public List<int> type()
	{
		return _types;
	}

	public int strength()
	{
		return _strength;
	}

	public bool isIndestructible
	{
		get { return _strength == int.MaxValue; }
	}

	/// <summary>
	/// Takes off up to the remaining strength and returns how much was taken.
	/// </summary>
	public virtual int decreaseStrength(int decreaseAmount)
	{
		int taken = decreaseAmount < _strength ? decreaseAmount : _strength;
		_strength -= taken;
		return taken;
	}

	public virtual void markScoreGiven()
	{
	}
}

/// <summary>
/// A cookie of several layers; each hit takes one layer.
/// </summary>
public class MultiLayerCookie : Blocker
{
	public MultiLayerCookie(int col, int row, int type, int strength) : base(col, row, type)
	{
		_strength = strength;
	}
}

/// <summary>
/// A blocker that sits on an item (e.g. ice around a fruit) and goes with it.
/// </summary>
public class DependentBlocker
{
	protected Item _item;
	protected ItemView _view;

	public DependentBlocker()
	{
	}

	public virtual void changeView(ItemView view)
	{
		_view = view;
	}

	public virtual void destroy()
	{
		if (_item != null)
		{
			_item.hasDependent = false;
		}
	}
}

public interface ITrapper : IImmutableGridItem
{
}

/// <summary>
/// A trap under a cell's items (quicksand, tar pit).
/// </summary>
public class Trapper : ITrapper
{
	string m_name;

	public Trapper(int col, int row, string name)
	{
		this.column = col;
		this.row = row;
		m_name = name;
	}

	public int column { get; set; }
	public int row { get; set; }
	public string name { get { return m_name; } }
}

public class TrapperQuicksand : Trapper
{
	public TrapperQuicksand(int col, int row) : base(col, row, "quicksand") { }
}

public class TrapperTarPit : Trapper
{
	public TrapperTarPit(int col, int row) : base(col, row, "tarPit") { }
}

/// <summary>
/// A nectar tile under a cell; each hit takes one life.
/// </summary>
public class TileLight : IImmutableGridItem
{
	public int lives;

	public TileLight(int col, int row, int lives)
	{
		this.column = col;
		this.row = row;
		this.lives = lives;
	}

	public int column { get; set; }
	public int row { get; set; }
}
