using UnityEngine;

/// <summary>
/// The look of an item: the pooled object the item is drawn with. The main sprite is set through
/// the object's GameObjAdapter by an INIT message naming the sprite (type + colour).
/// </summary>
public class ItemView
{
	public ParticlePlayer particlePlayer;
	public ParticleEventType crushedBy = ParticleEventType.NONE;

	protected Item _item;
	protected GameObject _gameObject;

	public Item item
	{
		get { return _item; }
	}

	public GameObject gameObject
	{
		get { return _gameObject; }
	}

	public virtual void init(Item item, GameObject sprite)
	{
		_item = item;
		_gameObject = sprite;
		particlePlayer = sprite.GetComponent<ParticlePlayer>();
		createMainSprite();
	}

	/// <summary>
	/// A pooled view taken for another item: it shows that item.
	/// </summary>
	public void Bind(Item item)
	{
		_item = item;
		createMainSprite();
	}

	/// <summary>
	/// A pooled view is spawned again: what it was told before it went back no longer holds.
	/// </summary>
	public void OnSpawn()
	{
		crushedBy = ParticleEventType.NONE;
	}

	public void willBeCrushedBy(ParticleEventType type)
	{
		crushedBy = type;
	}

	/// <summary>
	/// The object the item is drawn with (the one init was given); its adapter takes the look's messages.
	/// </summary>
	public GameObject getMainSprite()
	{
		return _gameObject;
	}

	/// <summary>
	/// The sprite name's prefix; the item's colour follows it.
	/// </summary>
	protected virtual string spriteType
	{
		get { return "nor_"; }
	}

	protected virtual void createMainSprite()
	{
		AdapterMessage message = new AdapterMessage();
		message.messageType = (int)AdapterMessage.MESSAGE_TYPES.INIT;
		message.objType = spriteType;
		message.objColor = item.color.ToString();
		_gameObject.SendMessage("MessageHandler", message, SendMessageOptions.DontRequireReceiver);
	}
}

public class BasicItemView : ItemView
{
}

public class StripedItemView : ItemView
{
	protected override string spriteType
	{
		get { return ItemType.isLine(item.special) ? "line_h_" : "line_v_"; }
	}
}

public class BubbleItemView : ItemView
{
	protected override string spriteType
	{
		get { return "bubble_"; }
	}
}

public class SwirlItemView : ItemView
{
	protected override string spriteType
	{
		get { return "swirl_"; }
	}
}

public class LiquoriceSquareItemView : ItemView
{
	protected override string spriteType
	{
		get { return "liquorice_"; }
	}
}

public class MysteryFruitItemView : ItemView
{
	protected override string spriteType
	{
		get { return "mystery_"; }
	}
}

public class LazyMonsterView : ItemView
{
	protected override string spriteType
	{
		get { return "lazy_monster_"; }
	}
}

public class MudMonsterView : ItemView
{
	protected override string spriteType
	{
		get { return "mud_monster_"; }
	}
}

public class MonsterRandomMoveView : ItemView
{
	protected override string spriteType
	{
		get { return "random_monster_"; }
	}
}

public class TimeBombFruitItemView : ItemView
{
	protected override string spriteType
	{
		get { return "time_bomb_"; }
	}
}

public class FireMonsterView : ItemView
{
	protected override string spriteType
	{
		get { return "fire_monster_"; }
	}
}

/// <summary>
/// A shot glass has no colour; its sprite follows the glass type (the item's subtype).
/// </summary>
public class ShotGlasseView : ItemView
{
	protected override void createMainSprite()
	{
		AdapterMessage message = new AdapterMessage();
		message.messageType = (int)AdapterMessage.MESSAGE_TYPES.INIT;
		message.objType = "shot_glass_";
		message.objColor = item.subType.ToString();
		_gameObject.SendMessage("MessageHandler", message, SendMessageOptions.DontRequireReceiver);
	}
}

public class ButterflyView : ItemView
{
	protected override string spriteType
	{
		get { return "butterfly_"; }
	}
}

public class PopsicleItemView : ItemView
{
	protected override string spriteType
	{
		get { return "popsicle_"; }
	}
}

public class BeeItemView : ItemView
{
	protected override string spriteType
	{
		get { return "bee_"; }
	}
}

public class DonutItemView : ItemView
{
	protected override string spriteType
	{
		get { return "donut_"; }
	}
}

/// <summary>
/// The jar's adapter skins the jar by the bare colour number, so the message carries no prefix.
/// </summary>
public class JamJarItemView : ItemView
{
	protected override string spriteType
	{
		get { return string.Empty; }
	}
}
