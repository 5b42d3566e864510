/*
 * Reports which item definitions a pack can spawn, and gives a debug description.
 */
using System.Collections.Generic;

public interface IItemSpawnerAmmunitionPack
{
	bool CanSpawnItemOfType(BoardElementDefinition.ItemElementDef def);

	List<BoardElementDefinition.ItemElementDef> GetAllAmmunitionTypes();

	string GetDebugString();
}
