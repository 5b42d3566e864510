using System;

public class TrapperFactory 
{
    /// <summary>
    /// Builds a trap for a cell from its numeric type; any type other than 31 or 32 throws.
    /// </summary>
    public static Trapper create(int col, int row, int type) {
        int id = type;
        
        switch( id ) {
            case 31:
                return new TrapperQuicksand(col, row);
            case 32:
                return new TrapperTarPit(col, row);
            default:
                throw new Exception("type of trapper not found!");
        }
    }
}
