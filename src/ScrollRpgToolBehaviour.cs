/*
 * Edit-mode painter for a grid of square cells 0.2576 units wide on the XZ plane, centred on
 * grid.center and sized grid.col by grid.row. Each cell is one byte in tiles, where bit 2 marks an
 * obstacle and bit 4 marks semi-transparency. setObstacle and setSemiTrans set or clear these bits
 * over a brush square, and pick maps a position to a cell. Outside play mode, OnRenderObject
 * allocates tiles if needed, draws the grid lines, tints flagged cells and highlights the brush
 * under ScrollRpgToolUtil.screenPosition. Awake stores the last awakened instance in the static
 * instance field.
 */
using UnityEngine;

public class ScrollGridData
{
	protected Vector3 centerField = Vector3.zero;
	protected int rowField = 1;
	protected int colField = 1;
	
	public ScrollGridData ()
	{
	}
	
	public Vector3 center {
		get {
			return this.centerField;
		}
		set {
			centerField = value;
		}
		
	}
	
	public int row {
		get {
			return this.rowField;
		}
		set {
			rowField = value;
		}
		
	}
	
	public int col {
		get {
			return this.colField;
		}
		set {
			colField = value;
		}
		
	}
}

/// <summary>
/// Scroll rpg tool behaviour.
/// </summary>
[ExecuteInEditMode]
public class ScrollRpgToolBehaviour : MonoBehaviour
{
	
	public ScrollGridData grid = new ScrollGridData ();
	/// <summary>
	/// Indexed [row, col] and one larger than the grid in each dimension, so an index equal to
	/// grid.row or grid.col, which pick and the brush clamps can produce, still falls inside it.
	/// </summary>
	public byte[,] tiles;
	
	public static ScrollRpgToolBehaviour instance;
	
	public ScrollRpgToolBehaviour ()
	{
	}
	
	void Awake ()
	{
		instance = this;
	}
	
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public float getTotalWidth ()
	{
		float block_width = 0.2576f;
		// The centre cancels out, so the result is block_width * grid.col: 10 columns give 2.576.
		float from_center = grid.center.x - block_width * grid.col / 2;
		float to_center = grid.center.x + block_width * grid.col / 2;
		return to_center - from_center;
	}
	
	/// <summary>
	/// Converts a world position to row and col.
	/// </summary>
	/// <returns>
	/// Whether the position lies inside the grid.
	/// </returns>
	/// <param name='pos'>
	/// Position.
	/// </param>
	/// <param name='row'>
	/// Row.
	/// </param>
	/// <param name='col'>
	/// Col.
	/// </param>
	public bool worldPositionToRowCol (Vector3 pos, out int row, out int col)
	{
		row = 0;
		col = 0;
		float block_width = 0.2576f;
		
		float from_center = grid.center.x - block_width * grid.col / 2;
		float to_center = grid.center.x + block_width * grid.col / 2;
		
		float from_vertical = grid.center.z - block_width * grid.row / 2;
		float to_vertical = grid.center.z + block_width * grid.row / 2;
		
		// For a point past one side, that axis's out value becomes -1 or the axis count, and it is
		// still returned with false.
		if (pos.x < from_center) {
			col = -1;
		} else if (pos.x > to_center) {
			col = grid.col;
		}
		if (pos.z < from_vertical) {
			row = -1;
		} else if (pos.z > to_vertical) {
			row = grid.row;
		}
		
		// There is a 0.5 margin on x: a point inside the grid but within 0.5 of the left or right
		// edge is rejected too, and col stays 0.
		if (pos.x < from_center + 0.5 || pos.x > to_center - 0.5)
			return false;
		
		if (pos.z < from_vertical || pos.z >= to_vertical)
			return false;
		
		// Truncation picks the cell. With center.x 0 and 10 columns, from_center is -1.288, so x =
		// 0 gives 1.288 / 0.2576 = 5, which is col 5.
		col = (int)((pos.x - from_center) / block_width);
		row = (int)((pos.z - from_vertical) / block_width);
		return true;
	}
	
	public bool pick (Vector3 screen_pos , out int row,out int col)
	{
		row = 0;
		col = 0;
		float block_width = 0.2576f;
		
		float from_center = grid.center.x - block_width * grid.col / 2;
		float to_center = grid.center.x + block_width * grid.col / 2;
		
		float from_vertical = grid.center.z - block_width * grid.row / 2;
		float to_vertical = grid.center.z + block_width * grid.row / 2;
		
		
		// These are the same bounds without the margin. An x equal to to_center passes and yields
		// col == grid.col, while a z equal to to_vertical is rejected.
		if (screen_pos.x < from_center || screen_pos.x > to_center)
			return false;
		
		if (screen_pos.z < from_vertical || screen_pos.z >= to_vertical)
			return false;
		
		col = (int)((screen_pos.x - from_center) / block_width);
		row = (int)((screen_pos.z - from_vertical) / block_width );
		return true;
	}

	public void setObstacle(int row,int col,bool obstacle,int size=1)
	{
		if(size == 1)
		{
			// For a single cell, OR with 2 sets the obstacle bit, and AND with 4 clears it while
			// keeping only the semi-transparent bit.
			if(obstacle == true){
				this.tiles[row, col] = (byte)(this.tiles [row, col] | 2);
			}
			else
			{
				this.tiles[row,col]= (byte)(this.tiles [row, col] & 4);
			}
		}
		else
		{
			// The brush is a square 2*size-1 cells wide around (row, col): size 2 at (5,5) marks
			// rows and columns 4 to 6. The edges are clamped to 0 and to the grid counts.
			int col_low = col-size+1;
			int row_low = row-size+1;
			int col_high = col+size-1;
			int row_high = row+size-1;
			if(col_low < 0){
				col_low = 0;
			}
			if(row_low < 0){
				row_low = 0;
			}
			if(col_high > grid.col)
				col_high = grid.col;
			if(row_high > grid.row)
				row_high = grid.row;
			for(int x=col_low;x<=col_high;x++)
			{
				for(int y=row_low;y<=row_high;y++)
				{
					setObstacle(y,x,obstacle);	
				}
			}
		}
	}

	public void setSemiTrans(int row,int col,bool semitrans,int size=1)
	{
		if(size == 1)
		{
			if(semitrans == true){
				this.tiles[row, col] = (byte)(this.tiles [row, col] | 4);
			}
			else
			{
				this.tiles[row,col]= (byte)(this.tiles [row, col] & 2);
			}
		}
		else
		{
			// This brush is wider than setObstacle's, at 2*size+1 cells per side: size 2 at (5,5)
			// covers rows and columns 3 to 7.
			int col_low = col-size;
			int row_low = row-size;
			int col_high = col+size;
			int row_high = row+size;
			if(col_low < 0){
				col_low = 0;
			}
			if(row_low < 0){
				row_low = 0;
			}
			if(col_high > grid.col)
				col_high = grid.col;
			if(row_high > grid.row)
				row_high = grid.row;
			for(int x=col_low;x<=col_high;x++)
			{
				for(int y=row_low;y<=row_high;y++)
				{
					setSemiTrans(y,x,semitrans,1);	
				}
			}
		}
	}

	public bool isObstalce(int row,int col){
		// True exactly when bit 2 is already set, because OR-ing it in then changes nothing.
		return this.tiles[row,col] == (this.tiles [row, col] | 2);
	}

	public bool isSemiTrans(int row,int col){
		return this.tiles[row,col] == (this.tiles [row, col] | 4);
	}
	
	void OnRenderObject ()
	{
		
		if(Application.isPlaying)
			return;
		
		float block_width = 0.2576f;
		float from_center = grid.center.x - block_width * grid.col / 2;
		float to_center = grid.center.x + block_width * grid.col / 2;
		float from_vertical = grid.center.z - block_width * grid.row / 2;
		float to_vertical = grid.center.z + block_width * grid.row / 2;
		// Sized row+1 by col+1 from the grid as it is now; a later change to grid does not resize
		// it.
		if(tiles==null)
		{
			/// the x _ row y _ col
			tiles = new byte[grid.row+1,grid.col+1];
		}
		
		int row,col;
		GL.Begin(GL.LINES);
		GL.Color(Color.blue);
		// grid.row+1 lines running along x and grid.col+1 lines running along z outline the cells.
		for(int i=0;i<=(grid.row);i++)
		{
			float y = grid.center.y;
			float vtrl = from_vertical+block_width*(i);
			
			GL.Vertex3(from_center,y,vtrl);
			GL.Vertex3(to_center,y,vtrl);
		}
		for(int j=0;j<=grid.col;j++)
		{
			float hrtl = from_center+block_width*(j);
			
			GL.Vertex3(hrtl,grid.center.y,from_vertical);
			GL.Vertex3(hrtl,grid.center.y,to_vertical);
		}
		
		GL.End();
		
		int offset = ScrollRpgToolUtil.brushSize-1;

		// The loops include index grid.row and grid.col, so flags in the extra row and column of
		// tiles tint a cell just beyond the drawn lines.
		for(int i=0;i<=grid.row;i++)
		{
			for(int j=0;j<=grid.col;j++)
			{
				
				if(!(this.isObstalce(i,j)) && !(this.isSemiTrans(i,j)))
					continue;
				
				GL.Begin(GL.QUADS);
				
				// Both flags give blue, obstacle alone gives red and semi-transparent alone gives
				// green, each at half alpha.
				if(isObstalce(i,j) && isSemiTrans(i,j))
					GL.Color(new Color(0,0,1,0.5f));
				else if(isObstalce(i,j))
					GL.Color(new Color(1,0,0,0.5f));
				else if(isSemiTrans(i,j))
					GL.Color(new Color(0,1,0,0.5f));
					
				float from_hrtl = from_center+block_width*(j);
				float from_y = grid.center.y;
				float from_vtrl = from_vertical+block_width*(i);
				
				float to_hrtl = from_hrtl + block_width;
				float to_y = grid.center.y;
				float to_vtrl = from_vtrl + block_width;
				
				GL.Vertex3(from_hrtl,from_y,from_vtrl);
				GL.Vertex3(to_hrtl,from_y,from_vtrl);
				GL.Vertex3(to_hrtl,to_y,to_vtrl);
				GL.Vertex3(from_hrtl,to_y,to_vtrl);
				GL.End();					

				
			}			
		}
		if(this.pick(ScrollRpgToolUtil.screenPosition,out row,out col))
		{
			GL.Begin(GL.QUADS);
			
			
			GL.Color(Color.yellow);
			// The highlight's edges run from row-offset to row+offset+1, clamped to the grid.
			// brushSize 2 at row 5 covers rows 4 to 6, the same square that setObstacle marks.
			int from_r = row-offset,from_c=col-offset,to_r=row+offset+1,to_c=col+offset+1;
			if(from_r < 0)
				from_r = 0;
			if(from_c < 0)
				from_c = 0;
			if(to_c >= grid.col)
				to_c = grid.col;
			if(to_r >= grid.row)
				to_r = grid.row;
				
			float from_hrtl = from_center+block_width*from_c;
			float from_y = grid.center.y;
			float from_vtrl = from_vertical+block_width*from_r;
			
			float to_hrtl = from_center+block_width*to_c;
			float to_y = grid.center.y;
			float to_vtrl = from_vertical+block_width*to_r;
				
			GL.Vertex3(from_hrtl,from_y,from_vtrl);
			GL.Vertex3(to_hrtl,from_y,from_vtrl);
			GL.Vertex3(to_hrtl,to_y,to_vtrl);
			GL.Vertex3(from_hrtl,to_y,to_vtrl);
			GL.End();
		}
	}
}
