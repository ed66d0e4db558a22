/*
 * Static brush settings and cursor position; OnRenderObject reads brushSize and screenPosition for
 * the highlight.
 */
using UnityEngine;

public class ScrollRpgToolUtil
{
	public static int brushSize = 1;
	public static int brushOption = 0;
	public static int brushOpOption = 0;
	public static Vector3 screenPosition = Vector3.zero;
	public static bool[] mouseButtonDowns = new bool[3];
}
