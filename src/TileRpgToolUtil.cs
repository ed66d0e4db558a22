/*
 * Static editor state for a tile grid: row and column counts, brush settings, cursor position,
 * three mouse button flags and display toggles.
 */
using UnityEngine;

public class TileRpgToolUtil
{
	public static int rowCount = 1;
	public static int colCount = 1;
	public static int brushSize = 1;
	public static int brushOption = 0;
	public static int brushOpOption = 0;
	public static Vector3 screenPosition = Vector3.zero;
	public static bool[] mouseButtonDowns = new bool[3];
	public static bool showGrid = false;
	public static bool showG = false;
}
