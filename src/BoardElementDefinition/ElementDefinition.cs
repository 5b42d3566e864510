/*
 * Holds plain data definitions for board elements, plus extension helpers that compare, copy,
 * serialize and map item definitions. BaseElementDef carries the element type and its life.
 * ItemElementDef, SpawnerElementDef and IceBucketElementDef add a subtype, a special effect or a
 * spawn list. The constructors are marked obsolete, so any use outside ElementDefFactory raises a
 * compiler warning, and Copy and GetItemElementDef start from the factory's default item.
 * GetUniqueID and GetItemElementDef form a round trip over type, subtype and effect, but life is
 * not part of the ID.
 */
using System.Collections.Generic;

namespace BoardElementDefinition {
    public class BaseElementDef
    {
        public int elementType;  // Type of element in the board
        public int life;         // Life before removed

        [System.Obsolete("You should never call it outside of ElementDefFactory")]
        public BaseElementDef()
        {
        }
    }

    public class ItemElementDef : BaseElementDef
    {
        public int subType;      // Subtype of element
        public SpecialFX specialFX;

        [System.Obsolete("You should never call it outside of ElementDefFactory")]
        public ItemElementDef() : base()
        {
        }
    }

    public class SpawnerElementDef : BaseElementDef
    {
        public bool canSpawnNormalFruit;
        /// <summary>
        /// Filled by ElementDefFactory from the spawner's config table, with one entry per element
        /// type and subtype pair.
        /// </summary>
        public List<ItemElementDef> ammoDefs;

        [System.Obsolete("You should never call it outside of ElementDefFactory")]
        public SpawnerElementDef() : base()
        {
        }
    }

    public class IceBucketElementDef : BaseElementDef
    {
        public int subType;      // Subtype of element

        [System.Obsolete("You should never call it outside of ElementDefFactory")]
        public IceBucketElementDef() : base()
        {
        }
    }

    // Utility
    public static class DefUtility
    {
        /// <summary>
        /// Ignores life, so two items of the same kind with different remaining life still match;
        /// IsSameDef compares life as well.
        /// </summary>
        public static bool IsSameType(this ItemElementDef self, ItemElementDef other)
        {
            return self.elementType == other.elementType &&
                   self.subType == other.subType &&
                   self.specialFX == other.specialFX;
        }

        public static bool IsSameDef(this ItemElementDef self, ItemElementDef other)
        {
            return self.elementType == other.elementType &&
                   self.life == other.life &&
                   self.subType == other.subType &&
                   self.specialFX == other.specialFX;
        }

        /// <summary>
        /// Starts from the factory default and overwrites all four fields, so the copy is a
        /// separate object with equal values.
        /// </summary>
        public static ItemElementDef Copy(this ItemElementDef self)
        {
            ItemElementDef newDef = ElementDefFactory.CreateDefaultItemDef();
            newDef.elementType = self.elementType;
            newDef.life = self.life;
            newDef.subType = self.subType;
            newDef.specialFX = self.specialFX;

            return newDef;
        }
        
        public static string GetUniqueID(this ItemElementDef self)
        {
            // Example: type 3, subtype 2 and effect value 1 give "3_2_1".
            return self.elementType + "_" + self.subType + "_" + (int)self.specialFX;
        }

        public static ItemElementDef GetItemElementDef(string uniqueID)
        {
            // Expects the three underscore-separated integers produced by GetUniqueID. Fewer
            // tokens throw IndexOutOfRangeException and non-numeric tokens throw FormatException.
            // Life stays at the factory default of 1.
            string[] tokens = uniqueID.Split ('_');
            ItemElementDef def = ElementDefFactory.CreateDefaultItemDef();

            def.elementType = int.Parse (tokens [0]);
            def.subType = int.Parse (tokens [1]);
            def.specialFX = (SpecialFX)int.Parse (tokens [2]);

            return def;
        }

        // Convert clear new type to legacy (old) type.
        public static int ToOldItemType(this ItemElementDef self)
        {
            // Any element type or fruit effect without a case here falls through to -1.
            switch (self.elementType)
            {
                case (int)BoardEnum.FRUIT:
                    switch (self.specialFX)
                    {
                        case SpecialFX.NORMAL: 	    	return (int)BoardBinaryNumEnum.FRUIT;
                        case SpecialFX.STRIPE_ROW:		return (int)BoardBinaryNumEnum.SPECIAL_CIRCUMSTANCE_COLORED;
                        case SpecialFX.STRIPE_COLUMN:	return (int)BoardBinaryNumEnum.SPECIAL_CIRCUMSTANCE_WRAPPED;
                        case SpecialFX.BUBBLE:			return (int)BoardBinaryNumEnum.DOUBLE_YUMMOD;
                        default:
                            // ERROR
                            break;
                    }
                    break;

                case (int)BoardEnum.SCRATCH:
                    return (int)BoardBinaryNumEnum.SCRATCH;

                case (int)BoardEnum.BUTTERFLY:
                    return (int)BoardBinaryNumEnum.BUTTERFLY;

                case (int)BoardEnum.SHOT_GLASS:
                    return (int)BoardBinaryNumEnum.SHOT_GLASS;

                case (int)BoardEnum.POPSICLE:
                    return (int)BoardBinaryNumEnum.POPSICLE;   // Popsicle

                case (int)BoardEnum.ICE_PACK:
                    return (int)BoardBinaryNumEnum.SUGAR_ICING;   // Sugar icing.

                case (int)BoardEnum.JAM_JAR:
                    return (int)BoardBinaryNumEnum.JAM_JAR;   // Jam jar
                    
                default:
                    break;
            }

            // ERROR
            return -1;
        }
    }
}
