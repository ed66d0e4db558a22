/*
 * Each frame, in the editor as well as in play, while lockNow or repositionNow is set, lays the
 * children out as a grid of column_count columns centred on this object, with row 0 at the top,
 * and resets their scale to 1. repositionNow clears itself after one pass, but lockNow keeps the
 * layout enforced.
 */
using UnityEngine;

/// <summary>
/// map tool behaviour.
/// </summary>
[ExecuteInEditMode]
public class MapToolBehaviour : MonoBehaviour
{
	public bool repositionNow = false;
	public bool lockNow = false;
	public int column_count = 1;
	public float cell_width =0;
	public float cell_height =0;
	public MapToolType type;
	
	public float speed_ratio = 1;
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		if(lockNow || repositionNow)
			reposition();
	}
	
	private void reposition(){
		// Integer division counts only full rows: 5 children in 2 columns give 2 rows, so
		// total_height covers 2 rows and the fifth child sits one row below them. With
		// column_count 3 and cell_width 1, column 0 lands at x = -1.5 + 0.5 = -1.
		int total_row_count = transform.childCount/column_count;
		float total_width = cell_width * column_count;
		float total_height = cell_height * total_row_count;
		for(int i=0;i<transform.childCount;i++){
			Transform child = transform.GetChild(i);
			
			int col = i%column_count;
			int row = i/column_count;
			
			child.transform.localPosition = new Vector3( 
				-(total_width/2) + cell_width*col+cell_width/2,
				total_height/2-cell_height*row - cell_height/2 ,
				0
			);
			child.transform.localScale = Vector3.one;
			
		}
				
		repositionNow = false;
	}
}
