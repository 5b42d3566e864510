/*
 * Builds a Trapper at the given cell from a BoardEnum code; only QUICKSAND and TAR_PIT are
 * handled, anything else throws.
 */
using System;

public class TrapperFactory 
{
    public static Trapper create(int col, int row, int type) {
        switch( type ) {
            case (int)BoardEnum.QUICKSAND:
                return new TrapperQuicksand(col, row);
            case (int)BoardEnum.TAR_PIT:
                return new TrapperTarPit(col, row);
            default:
                throw new Exception("type of trapper not found!");
        }
    }
}
