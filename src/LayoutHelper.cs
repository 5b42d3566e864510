/*
 * Converts between board cell coordinates and item positions, where a cell is 0.69 units and the
 * item parent's transform anchors the board. It also maps points from the tk2d camera into the
 * NGUI camera's world.
 */
using UnityEngine;
public class LayoutHelper {
	
	public LayoutHelper(){
	}

	public static Vector3 GetItemLocalPositionFrom(double x,double y){
		const float OUTTER_SIZE = 0.69f;
        return GetLocalPositionWithSize(x, y, OUTTER_SIZE);
	}

    public static Vector3 GetLocalPositionWithSize(double x, double y, float size)
    {
        // Cell (0,0) becomes (-4,4) * 0.69 = (-2.76, 2.76), and cell (4,4) lands at the parent's
        // origin. Larger y values move downward.
        Vector3 pos = new Vector3(-4.5f + (float)x + 0.5f, 4.5f - (float)y - 0.5f, 0f);
        pos *= size;

        return pos;
    }

    public static Vector3 GetItemLocalPositionFromGrid(IntCoord gridCoord)
    {
        return GetItemLocalPositionFrom(gridCoord.x, gridCoord.y);
    }

    public static Vector3 GetItemWorldPositionFromGrid(IntCoord gridCoord)
    {
        // The item parent's world position is added as an offset, and the parent's rotation and
        // scale are not applied.
        return GetItemLocalPositionFrom(gridCoord.x, gridCoord.y) + GetOffsetCausedByItemParent();
    }

    public static IntCoord GetGridCoordFromItemLocalPosition(Vector3 localPosition)
    {
        const float OUTTER_SIZE = 0.69f;
        // This inverts the mapping: -2.76 becomes -4 cells, and 4.5 - 4 = 0.5 truncates to column
        // 0.
        Vector3 inCells = localPosition / OUTTER_SIZE;
        IntCoord coord = new IntCoord(0, 0);

        coord.x = (int)(4.5f + inCells.x);
        coord.y = (int)(4.5f - inCells.y);

        return coord;
    }

    public static Vector2 GetCellSizeInLocalCoord()
    {
        Vector2 result;
        // (-3,4) * 0.69 minus (-4,3) * 0.69 gives (0.69, 0.69).
        result = (Vector2)(GetItemLocalPositionFrom(1f, 0f) - GetItemLocalPositionFrom(0f, 1f));
        return result;
    }



    public static Vector3 GetWorldPosInNGUICam(Vector3 worldPosIntk2dCam)
    {
        Camera tkCam = PrefabMgr.inst.tk2dCamera;
        Camera nguiCam = PrefabMgr.inst.nguiCamera;

        // The point passes through screen space, so it keeps its on-screen spot when seen through
        // the NGUI camera.
        Vector3 screenCoord = tkCam.WorldToScreenPoint(worldPosIntk2dCam);
        Vector3 result = nguiCam.ScreenToWorldPoint(screenCoord);
        result.z = 0;

        return result;
    }

    public static Vector3 GetBoardCenterWorldPos()
    {
        Vector3 relativeCenter = GetOffsetCausedByItemParent();
        bool isLandscape = Screen.width > Screen.height;

        // In landscape only the parent's y offset is kept, and in portrait only its x offset. z
        // stays the parent's.
        relativeCenter.x = isLandscape ? 0 : relativeCenter.x;
        relativeCenter.y = isLandscape ? relativeCenter.y : 0;

        return relativeCenter;
    }

    public static Vector3 GetOffsetCausedByItemParent()
    {
        return PrefabMgr.inst.itemParent.transform.position;
    }
}
