/*
 * Describes what a spawner may produce as a chain of decorators over an empty pack. Each variant
 * adds one item definition and defers everything else to the pack it wraps.
 */
using System.Collections.Generic;
using BoardElementDefinition;

public class ItemSpawnerAmmunitionPackEmpty : IItemSpawnerAmmunitionPack
{
	public ItemSpawnerAmmunitionPackEmpty() {}

	public bool CanSpawnItemOfType(ItemElementDef def)
	{
		return false;
	}

	public List<ItemElementDef> GetAllAmmunitionTypes()
	{
		return new List<ItemElementDef>();
	}

	public string GetDebugString()
	{
		return "Empty";
	}
}

public class ItemSpawnerAmmuitionVariant : ItemSpawnerAmmunitionDecorator
{
	ItemElementDef m_def;

	public ItemSpawnerAmmuitionVariant(ItemElementDef def, IItemSpawnerAmmunitionPack basePack) : base(basePack) 
	{ m_def = def; }

	public override bool CanSpawnItemOfType(ItemElementDef def)
	{
		// IsSameType ignores life, so a matching kind is accepted whatever its life value.
		return m_def.IsSameType(def) || (m_ammunitionPack.CanSpawnItemOfType(def));
	}

	public override List<ItemElementDef> GetAllAmmunitionTypes()
	{
        List<ItemElementDef> retTypes = m_ammunitionPack.GetAllAmmunitionTypes();
		// Entries from the wrapped packs come first and this one last, so the innermost variant is
		// listed first.
		retTypes.Add(m_def);

		return retTypes;
	}

	public override string GetDebugString()
	{
		// Reports only this variant's own definition, not the wrapped packs.
		return m_def.elementType + " - " + m_def.subType + " - " + m_def.specialFX;
	}
}
