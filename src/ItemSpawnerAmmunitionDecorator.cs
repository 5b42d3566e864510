using System.Collections.Generic;
using BoardElementDefinition;

/// <summary>
/// Base of the ammunition variants: each wraps the pack it adds to.
/// </summary>
public abstract class ItemSpawnerAmmunitionDecorator : IItemSpawnerAmmunitionPack
{
	protected IItemSpawnerAmmunitionPack m_ammunitionPack;

	public ItemSpawnerAmmunitionDecorator(IItemSpawnerAmmunitionPack basePack)
	{
		m_ammunitionPack = basePack;
	}

	public abstract bool CanSpawnItemOfType(ItemElementDef def);

	public abstract List<ItemElementDef> GetAllAmmunitionTypes();

	public abstract string GetDebugString();
}
