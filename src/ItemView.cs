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

	private Animator r_animator;
	private SMBJamJar r_smbJar;
	private JamJarWater r_water;

	/// <summary>
	/// The jar's Animator carries SMBJamJar (the jar's and the mole's states), its liquid is the
	/// object's JamJarWater. A pooled jar shown for another jar takes that jar's colour and cell.
	/// </summary>
	protected override void createMainSprite()
	{
		base.createMainSprite();
		r_animator = _gameObject.GetComponent<Animator>();
		r_smbJar = r_animator.GetBehaviour<SMBJamJar>();
		r_smbJar.SetColor(item.color);
		r_smbJar.SetBoardFreezingHandler(new ItemEvents(item));
		r_water = _gameObject.GetComponent<JamJarWater>();
	}

	public void TrySetForceToIdle()
	{
		r_smbJar.TrySetForceToIdle(r_animator);
	}

	/// <summary>
	/// The liquid rises to the jar's new fullness.
	/// </summary>
	public void UpdateCapacityView(int fullness)
	{
		r_water.playCollectAnimation(fullness);
	}

	public void SetStartAbsorb()
	{
		r_smbJar.SetStartAbsorb(r_animator);
	}

	public void SetIsAtBottomMostCell(bool isAt)
	{
		r_smbJar.SetIsAtBottomMostCell(r_animator, isAt);
	}

	public void MarkIsStolen()
	{
		r_smbJar.MarkIsStolen(r_animator);
	}

	/// <summary>
	/// The liquid shakes after the delay (at once for 0), as full as the jar is.
	/// </summary>
	public void ShakeWater(float delay)
	{
		int fullness = ((ItemJamJar)item).currFullness;
		if (delay > 0f) r_water.playShakeAnimation(fullness, delay);
		else r_water.playShakeAnimation(fullness);
	}

	/// <summary>
	/// The jar is held up before it is thrown one row down.
	/// </summary>
	public void triggerSwapAnimation()
	{
		r_animator.SetTrigger("Swap");
	}
}
