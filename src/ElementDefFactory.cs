/*
 * Builds element definitions for board tiles from a tile type number and its list of config
 * values. CreateDef picks a parser by type, then overwrites elementType with the requested type,
 * so shared defaults such as the fruit item also serve other types. Parsers check how many config
 * values they received, logging an error and returning null on a mismatch. Otherwise they read
 * each value through ToString and int.Parse. CreateDefaultItemDef also serves DefUtility when it
 * copies or rebuilds item definitions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BoardElementDefinition;

public static class ElementDefFactory {
    // Create default definition
    public static ItemElementDef CreateDefaultItemDef () {
        // Defaults to a normal fruit with one life and subtype 0; callers such as Copy overwrite
        // the fields they need.
        ItemElementDef defaultItem = new ItemElementDef ();
        defaultItem.elementType = (int)BoardEnum.FRUIT;
        defaultItem.life = 1;
        defaultItem.subType = 0;
        defaultItem.specialFX = SpecialFX.NORMAL;
        return defaultItem;
    }

    public static BaseElementDef CreateDefaultBlockerDef() {
        BaseElementDef defaultItem = new BaseElementDef ();
        defaultItem.elementType = (int)BoardEnum.BLOCKER;
        defaultItem.life = 1;

        return defaultItem;
    }

    public static BaseElementDef CreateDefaultLockDef() {
        BaseElementDef defaultItem = new BaseElementDef ();
        defaultItem.elementType = (int)BoardEnum.LOCK_A;
        defaultItem.life = 1;

        return defaultItem;
    }

    // Create customized definition
    public static BaseElementDef CreateDef(int bit, Dictionary<int, ArrayList> tileDataDict) {
        BaseElementDef def = null;
        ArrayList configData = null;
        // A type missing from the dictionary gets an empty list. Parsers that need values then log
        // an error and return null, while types built from defaults ignore the data.
        tileDataDict.TryGetValue( bit, out configData );

        def = CreateDef (bit, configData ?? new ArrayList());
        return def;
    }

    public static BaseElementDef CreateDef(int bit, ArrayList configData) {
        BaseElementDef elementDef = null;

        // Example: BLOCKER_2 builds the BLOCKER default and then gets elementType BLOCKER_2 below;
        // SCRATCH gets an item definition whose FRUIT type is replaced by SCRATCH.
        switch (bit)
        {
            // Special Treat
            case (int)BoardEnum.FRUIT:
                elementDef = ParseFruit(configData);
                break;

            case (int)BoardEnum.FRUIT_SPAWNER_1:
                elementDef = ParseFruitSpawner(configData);
                break;

            case (int)BoardEnum.BUTTERFLY:
                elementDef = ParseButterfly(configData);
                break;

            case (int)BoardEnum.SCRATCH:
            case (int)BoardEnum.ICE_PACK:
            case (int)BoardEnum.OPEN:
                elementDef = CreateDefaultItemDef ();
                break;

            case (int)BoardEnum.NECTAR:
                elementDef = ParseNectar(configData);
                break;

            case (int)BoardEnum.SHOT_GLASS:
                elementDef = ParseShotGlass(configData);
                break;
            
            case (int)BoardEnum.ICE_LEVEL_1:
                elementDef = ParseIce (configData);
                break;

            case (int)BoardEnum.HONEY_LEVEL_1:
                elementDef = ParseHoney (configData);
                break;

            case (int)BoardEnum.MULTICOOKIE:
                elementDef = ParseMultiCookie (configData);
                break;

            case (int)BoardEnum.JELLYFISH:
                elementDef = ParseJellyfish (configData);
                break;

            case (int)BoardEnum.BLOCKER:
            case (int)BoardEnum.BLOCKER_2:
                elementDef = CreateDefaultBlockerDef ();
                break;

            case (int)BoardEnum.POPSICLE:
                elementDef = ParsePopsicle (configData);
                break;

            case (int)BoardEnum.JAM_JAR:
                elementDef = ParseJamJar (configData);
                break;

            case (int)BoardEnum.ICE_BUCKET:
                elementDef = ParseIceBucket (configData);
                break;

            case (int)BoardEnum.LOCK_A:
                elementDef = CreateDefaultLockDef ();
                break;

            // Unlisted types get a bare BaseElementDef whose life stays at the int default of 0.
            default:
                elementDef = ParseDefalut();
                break;
        }

        // A null from a parser means its config data was rejected, and it is returned as null to
        // the caller.
        if (elementDef != null)
        {
            elementDef.elementType = bit;
        }

        return elementDef;
    }

    #region Private Command

    private static BaseElementDef ParseDefalut()
    {
        return new BaseElementDef();
    }

    /// <summary>
    /// Expects two values: the subtype first, then the special effect number, which is cast
    /// directly to SpecialFX.
    /// </summary>
    private static BaseElementDef ParseFruit(ArrayList pairValue)
    {
        if (pairValue.Count != 2)
        {
            Debug.LogError ("<color=red>Illegal data found when parsing def</color>");
            return null;
        }

        ItemElementDef elementDef = new ItemElementDef();
        elementDef.life = 1;
        // Calling ToString before int.Parse accepts both numbers and numeric strings from the
        // config; anything else throws FormatException.
        elementDef.subType = int.Parse(pairValue[0].ToString());
        // Example: values "3" and "1" give subtype 3 and the SpecialFX whose value is 1.
        elementDef.specialFX = (SpecialFX)int.Parse(pairValue[1].ToString());

        return elementDef;
    }

    /// <summary>
    /// Butterfly, popsicle and jam jar share this shape: one value read as the subtype, one life
    /// and a normal effect.
    /// </summary>
    private static BaseElementDef ParseButterfly(ArrayList pairValue)
    {
        if (pairValue.Count != 1)
        {
            Debug.LogError ("<color=red>Illegal data found when parsing def</color>");
            return null;
        }

        ItemElementDef elementDef = new ItemElementDef();
        elementDef.life = 1;
        elementDef.subType = int.Parse(pairValue[0].ToString());
        elementDef.specialFX = SpecialFX.NORMAL;

        return elementDef;
    }

    private static BaseElementDef ParseShotGlass(ArrayList pairValue)
    {
        if (pairValue.Count != 1)
        {
            Debug.LogError ("<color=red>Illegal data found when parsing def</color>");
            return null;
        }

        ItemElementDef elementDef = new ItemElementDef();
        // Set as maximum by default
        elementDef.life = int.MaxValue;
        // The single value is the subtype; life comes from the maximum above rather than from
        // config.
        elementDef.subType = int.Parse(pairValue[0].ToString());
        elementDef.specialFX = SpecialFX.NORMAL;

        return elementDef;
    }

    private static BaseElementDef ParsePopsicle(ArrayList pairValue)
    {
        if (pairValue.Count != 1)
        {
            Debug.LogError ("<color=red>Illegal data found when parsing def</color>");
            return null;
        }

        ItemElementDef elementDef = new ItemElementDef();
        elementDef.life = 1;
        elementDef.subType = int.Parse(pairValue[0].ToString());
        elementDef.specialFX = SpecialFX.NORMAL;

        return elementDef;
    }

    private static BaseElementDef ParseJamJar(ArrayList pairValue)
    {
        if (pairValue.Count != 1)
        {
            Debug.LogError ("<color=red>Illegal data found when parsing def</color>");
            return null;
        }

        ItemElementDef elementDef = new ItemElementDef();
        elementDef.life = 1;
        elementDef.subType = int.Parse(pairValue[0].ToString());
        elementDef.specialFX = SpecialFX.NORMAL;

        return elementDef;
    }

    /// <summary>
    /// Nectar, MultiCookie, Ice, Honey and Jellyfish share this shape: the single value is the life
    /// count rather than a subtype, and the result is a plain BaseElementDef.
    /// </summary>
    private static BaseElementDef ParseNectar(ArrayList pairValue)
    {
        if (pairValue.Count != 1)
        {
            Debug.LogError ("<color=red>Illegal data found when parsing def</color>");
            return null;
        }

        BaseElementDef elementDef = new BaseElementDef();
        elementDef.life = int.Parse(pairValue[0].ToString());

        return elementDef;
    }

    private static BaseElementDef ParseMultiCookie(ArrayList pairValue)
    {
        if (pairValue.Count != 1)
        {
            Debug.LogError ("<color=red>Illegal data found when parsing def ParseMultiCookie </color>");
            return null;
        }

        BaseElementDef elementDef = new BaseElementDef();
        elementDef.life = int.Parse(pairValue[0].ToString());

        return elementDef;
    }

    private static BaseElementDef ParseIceBucket(ArrayList pairValue)
    {
        if (pairValue.Count != 1)
        {
            Debug.LogError ("<color=red>Illegal data found when parsing def  ParseIceBucket    </color>");
            return null;
        }

        IceBucketElementDef elementDef = new IceBucketElementDef();
        // Life is fixed at 3, and the single config value is the subtype instead.
        elementDef.life = 3;
        elementDef.subType = int.Parse(pairValue[0].ToString());

        return elementDef;
    }

    private static BaseElementDef ParseIce(ArrayList pairValue)
    {
        if (pairValue.Count != 1)
        {
            Debug.LogError ("<color=red>Illegal data found when parsing def</color>");
            return null;
        }

        BaseElementDef elementDef = new BaseElementDef();
        elementDef.life = int.Parse(pairValue[0].ToString());

        return elementDef;
    }

    private static BaseElementDef ParseHoney(ArrayList pairValue)
    {
        if (pairValue.Count != 1)
        {
            Debug.LogError ("<color=red>Illegal data found when parsing def</color>");
            return null;
        }

        BaseElementDef elementDef = new BaseElementDef();
        elementDef.life = int.Parse(pairValue[0].ToString());

        return elementDef;
    }

    private static BaseElementDef ParseJellyfish(ArrayList pairValue)
    {
        if (pairValue.Count != 1)
        {
            Debug.LogError ("<color=red>Illegal data found when parsing def</color>");
            return null;
        }

        BaseElementDef elementDef = new BaseElementDef();
        elementDef.life = int.Parse(pairValue[0].ToString());

        return elementDef;
    }

    private static BaseElementDef ParseFruitSpawner(ArrayList pairValue)
    {
        // Should contain 
        // 1. boolean that tells you if spawner can spawn regular fruit.
        // 2. hashtable that tells you which special fruit it can spawn.
        if (pairValue.Count != 2)
        {
            Debug.LogError ("<color=red>Illegal data found when parsing def</color>");
            return null;
        }

        SpawnerElementDef elementDef = new SpawnerElementDef();
        // Given the largest int as life, like the shot glass.
        elementDef.life = int.MaxValue;

        // Any nonzero first value enables normal fruit; for example, "1" gives true and "0" gives
        // false.
        elementDef.canSpawnNormalFruit = int.Parse(pairValue[0].ToString()) != 0 ? true : false;

        // Hashtable contains
        elementDef.ammoDefs = new List<ItemElementDef>();
        // If the second value is not a Hashtable, the spawner keeps an empty ammo list instead of
        // failing.
        Hashtable table = pairValue[1] as Hashtable;
        if (table != null)
        {
            // Hashtable enumeration order is not defined, so the ammo list order need not follow
            // the config order.
            foreach (DictionaryEntry item in table)
            {
                // Each key is an element type and its value a list of subtypes, with one
                // definition added per subtype; for example, key 5 with subtypes 1 and 2 adds two
                // definitions of type 5.
                int type = int.Parse (item.Key.ToString());
                List<int> subtypeList = Utils.ParseHTValueToList<int> (item.Value);

                foreach (int subType in subtypeList)
                {
                    // Built with the constructor instead of CreateDefaultItemDef, so life stays 0
                    // and specialFX stays at the enum's zero value.
                    ItemElementDef fruitTypeDef = new ItemElementDef ();
                    fruitTypeDef.elementType = type;
                    fruitTypeDef.subType = subType;

                    elementDef.ammoDefs.Add (fruitTypeDef);
                }
            }
        }

        return elementDef;
    }

    #endregion
}
