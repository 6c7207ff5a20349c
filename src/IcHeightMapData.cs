/*
 * Samples a regular height grid, stored as world-space vertices in data[x, z], to get single
 * heights and patches of vertices around a point. Fractional grid positions go through
 * GetSampleLerp, which clamps to the grid and blends the four surrounding samples. The three
 * GetNeighborVerts overloads gather an index window, an axis-aligned world rectangle, or a
 * rectangle turned to a forward direction. The last two share static buffers across all instances
 * and replace heights that stray more than mutation from the caller's height.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcHeightMapData
{
	public IcHeightMapHeader header;
	public Vector3[,] data;
	public float mutation = 3f; //与角色位置海拔高度的最大误差。

	/// <summary>
	/// Matches the inset that IcHeightMapUtil subtracts from the last row and column when it builds
	/// vertex positions.
	/// </summary>
	public static float edge = 0.02f;
	const string DataNull = "HeightMap GetNeighborVerts Error: data is null";
	const string InValidResolution = "HeightMap GetNeighborVerts Error: invalid width and height";
	const string OutOfRange = "HeightMap GetNeighborVerts Error: locaction out of range";


	/// <summary>
	/// Gets the height.
	/// </summary>
	public float GetHeight(int x, int z)
	{
		// Indices are clamped into 0..xRes-1 and 0..zRes-1, so reads past an edge repeat the
		// border sample.
		x = (x < 0 ? 0 : x);
		z = (z < 0 ? 0 : z);
		x = x >= this.header.xRes ? this.header.xRes - 1 : x;
		z = z >= this.header.zRes ? this.header.zRes - 1 : z;

		return data[x, z].y;
	}

	public float GetHeight(float worldx, float worldz)
	{
		// Converts world coordinates to fractional grid units; for example, beginx 100, resScale 2
		// and worldx 105 give x 2.5.
		float x = (worldx - this.header.beginx) / header.resScale;
		float z = (worldz - this.header.beginz) / header.resScale;
		Vector3 location = GetSampleLerp(new Vector2(x, z));
		return location.y;
	}

	public void GetNeighborVerts(Vector3 location, ref int width, ref int height, List<Vector3> verts)
	{
		if(verts == null)
		{
			return;
		}
		verts.Clear();

		//data is null.
		if(this.data == null)
		{
			IcLog.LogError(DataNull);
			return;
		}

		//invalid resolution.
		int resolutionX = this.header.xRes;
		int resolutionZ = this.header.zRes;
		if(width < 1 || height < 1 || width > resolutionX || height > resolutionZ)
		{
			IcLog.LogError(InValidResolution);
			return;
		}

		//out of range
		float tex_beginx = this.header.beginx;
		float tex_beginz = this.header.beginz;
		float tex_boundx = this.header.boundx;
		float tex_boundz = this.header.boundz;
		if(location.x < tex_beginx || location.z < tex_beginz || location.x > tex_boundx + tex_beginx || location.z > tex_boundz + tex_beginz)
		{
			IcLog.LogError(OutOfRange);
			return;
		}
		//size of a grid
		float gridSize = this.header.resScale;

		int x = (int)((location.x - tex_beginx) / gridSize);
		int z = (int)((location.z - tex_beginz) / gridSize);

		// Splits the window around the centre cell: width 3 takes one cell on each side, and width
		// 4 takes one before and two after.
		int halfw = width % 2 == 0 ? (width >> 1) - 1 : width >> 1;
		int quw = width - halfw - 1;

		int halfh = height % 2 == 0 ? (height >> 1) - 1 : height >> 1;
		int quh = height - halfh - 1;

		int minx = Mathf.Max(0, x - halfw);
		// The map edges clamp the window, and width and height are then rewritten to the number of
		// columns and rows actually returned.
		int maxx = Mathf.Min(resolutionX - 1, x + quw);
		int minz = Mathf.Max(0, z - halfh);
		int maxz = Mathf.Min(resolutionZ - 1, z + quh);

		width = maxx - minx + 1;
		height = maxz - minz + 1;

		int twidth = 0, theight = 0;
		for(int i = minx;i<=maxx;i++)
		{
			theight = 0;
			for(int j = minz; j<=maxz; j++)
			{
				// Vertices are added column by column, with x in the outer loop and z in the inner
				// loop.
				verts.Add(data[i, j]);
				theight++;
			}
			twidth++;
		}
	}

	private Vector3 GetSampleLerp( Vector2 resolution )
	{
		float u = resolution.x;
		float v = resolution.y;

		Vector3 location = Vector3.zero;

		u = u < 0f ? 0f : u;
		v = v < 0f ? 0f : v;
		// Clamping keeps the interpolation corners inside the grid; a value past the last index
		// becomes xRes-1 or zRes-1.
		u = u >= this.header.xRes ? this.header.xRes - 1 : u;
		v = v >= this.header.zRes ? this.header.zRes - 1 : v;
        
        //height
        int uint_ = (int)u;
        int vint_ = (int)v;

        // Only a fractional coordinate needs interpolation; a whole-number position returns the
        // stored vertex unchanged.
        if( uint_ < u || vint_ < v )
        {
            //height: float -> reduce lack of a grid, only achieve when the precision is not enough.
            float uu = u - uint_;
            float vv = v - vint_;

            int uplus = uint_ + 1;
            int vplus = vint_ + 1;

            // The four weights sum to 1; for example, u 2.25 and v 3.5 give 0.375, 0.375, 0.125
            // and 0.125. GetHeight clamps uplus and vplus on the last row or column.
            float scale00 = (1f - uu) * (1f - vv);
            float scale01 = (1f - uu) * vv;
            float scale10 = uu * (1f - vv);
            float scale11 = uu * vv;

            float height00 = GetHeight(uint_, vint_);
            float height01 = GetHeight(uint_, vplus);
            float height10 = GetHeight(uplus, vint_);
            float height11 = GetHeight(uplus, vplus);

            float height = height00 * scale00 + height01 * scale01 + height10 * scale10 + height11 * scale11;

            //x,z, lerp.
            float lerpx = u * this.header.resScale + this.header.beginx;
            float lerpz = v * this.header.resScale + this.header.beginz;
            location = new Vector3(lerpx, height, lerpz);
        }
        else
        {
            location = data[uint_, vint_];
        }
        
        return location;
	}

	public void GetNeighborVerts(Vector3 location, float width, float height, out int w, out int h, List<Vector3> verts)
	{
		w = 0;
		h = 0;
		// The static buffers are cleared first because they still hold the previous call's columns
		// and rows.
		sColumn.Clear();
		sRow.Clear();

		if(verts == null)
		{
			return;
		}
		verts.Clear();

		//data is null.
		if(this.data == null)
		{
			IcLog.LogError(DataNull);
			return;
		}

		//invalid resolution.  Both width and height can't be zero.
		if(Mathf.Approximately(width, 0f) || Mathf.Approximately(height, 0f))
		{
			return;
		}

		//out of range
		float tex_beginx = this.header.beginx;
		float tex_beginz = this.header.beginz;
		float tex_boundx = this.header.boundx;
		float tex_boundz = this.header.boundz;

		if(location.x < tex_beginx || location.z < tex_beginz || location.x > tex_boundx + tex_beginx || location.z > tex_boundz + tex_beginz)
		{
			return;
		}
		float factor = 1f / this.header.resScale;
		//fx.
		//两个极限值
		float fx_min = Mathf.Max(location.x - width * 0.5f - tex_beginx, 0f) * factor;
		float fx_max = Mathf.Min(location.x + width * 0.5f - tex_beginx, tex_boundx) * factor;
		float fz_min = Mathf.Max(location.z - height * 0.5f - tex_beginz, 0f) * factor;
		float fz_max = Mathf.Min(location.z + height * 0.5f - tex_beginz, tex_boundz) * factor;

        //x
		//表示没有底数
		int xdown = Mathf.CeilToInt(fx_min);
		// Columns are fx_min, then every whole grid line strictly between the limits, then fx_max.
		// For example, fx_min 1.5 and fx_max 4.0 give 1.5, 2, 3 and 4, and a whole-number limit is
		// never added twice.
		int xup = Mathf.FloorToInt(fx_max);
        //z
		int zdown = Mathf.CeilToInt(fz_min);
		int zup = Mathf.FloorToInt(fz_max);

		//x
		sColumn.Add(fx_min); //left.
		//下面多了一列，处在中间
		if(fx_min < xdown && xdown < fx_max) sColumn.Add(xdown);
		//中间整数行
		if(xdown < xup)
		{
			//边界检查，不可越界。
			//大于总值
			int m = xup < fx_max ? xup : xup - 1;
			for(int i=xdown+1;i <= m;i++)
			{
				sColumn.Add(i);
			}
		}
		sColumn.Add(fx_max); //right.

		//z
		sRow.Add(fz_min); //up.
		//下面多了一行，处在中间
		if(fz_min < zdown && zdown < fz_max) sRow.Add(zdown);
		//中间整数行
		if(zdown < zup)
		{
			//边界检查，不可越界。
			int m = zup < fz_max ? zup : zup - 1;
			for(int i=zdown+1;i <= m;i++)
			{
				sRow.Add(i);
			}
		}
		sRow.Add(fz_max); //down.

		//cal the verts.
		int maxh = sRow.size; //height.
		int maxw = sColumn.size;//y
		for(int i=0; i<maxh;i++)
		{
			for(int j=0;j<maxw;j++)
			{
				Vector3 vert = GetSampleLerp(new Vector2(sColumn.buffer[j], sRow.buffer[i]));
				// Heights further than mutation from location.y are replaced. For example, with
				// location.y 10 and mutation 3, a sample of 12 is kept but 14.5 becomes 10.
				if(Mathf.Abs(vert.y - location.y) > mutation)
				{
					vert.y = location.y;
				}
				verts.Add(vert);
			}
		}

		w = maxw;
		h = maxh;
	}

	//fetch directly.
	private static BetterList<float> sColumn = new BetterList<float>();
	private static BetterList<float> sRow = new BetterList<float>();

	public void GetNeighborVerts(Vector3 location, Vector3 forward, float width, float height, out int w, out int h, List<Vector3> verts)
	{
		w = 0;
		h = 0;
		allVerts.Clear();
		if(verts == null)
		{
			return;
		}
		verts.Clear();

		// A vertical or zero forward vector gives no horizontal direction, so nothing is sampled.
		if(Mathf.Approximately(forward.x, 0f) && Mathf.Approximately(forward.z, 0f))
		{
			return;
		}

		//data is null.
		if(this.data == null)
		{
			IcLog.LogError(DataNull);
			return;
		}

		//invalid resolution.
		if(Mathf.Approximately(width, 0f) || Mathf.Approximately(height, 0f))
		{
			return;
		}

		//out of range
		float tex_beginx = this.header.beginx;
		float tex_beginz = this.header.beginz;
		float tex_boundx = this.header.boundx;
		float tex_boundz = this.header.boundz;

		//只要有一个搜索坐标越界，那么函数结束。
		if(location.x < tex_beginx || location.z < tex_beginz || location.x > tex_boundx + tex_beginx || location.z > tex_boundz + tex_beginz)
		{
			IcLog.LogError(OutOfRange);
			return;
		}

		//use right hand coodinate. z  = x[cross]y, that is x = -z cross y, -z = x cross y. -> x = y cross z.
		forward.y = 0f;
		forward.Normalize();
		// This is forward turned by -90 degrees about Y; for example, forward (0,0,1) gives
		// (-1,0,0). The patch's width runs along this axis.
		Vector3 right = Quaternion.Euler(0f, -90f, 0f) * forward; //x
		Vector2 verticalLine = new Vector2(right.x, right.z);
		Vector2 forwardLine = new Vector2(forward.x, forward.z);
		Vector2 rightbottom = new Vector2(location.x, location.z);

		Vector2 rightup = rightbottom + 0.5f * width * verticalLine;
		// leftup lies half a width along verticalLine and half a height back along forward, so the
		// rectangle is centred on location. Only the centre was range-checked, and GetSampleLerp
		// clamps corners that fall outside the map to the border.
		Vector2 leftup = rightup - 0.5f * height * forwardLine;

		//Next, go backward from the leftup.
		float gridSize = this.header.resScale;
		Vector2 girdUnit = leftup;
		float tempHeightLen = width;
		// Points are stored as a Vector2 cast to Vector3, so world z sits in the y component until
		// it is cast back.
		allVerts.Add((Vector3)girdUnit); //Start from leftup.
		while(tempHeightLen > 0)
		{
			float scale = gridSize;
			//The last w.
			if(tempHeightLen < gridSize) scale = tempHeightLen;
			girdUnit -= scale * verticalLine;
			tempHeightLen -= scale;
			allVerts.Add((Vector3)girdUnit);
		}

		//从这个点往后走，开始生成：新的点根据往右走：+ (gridSize * forwardLine)
		int gridWidth = allVerts.size; //初始化是宽度。
		tempHeightLen = height;
		int times = 1;
		while(tempHeightLen > 0)
		{
			float scale = gridSize;
			//The last h
			if(tempHeightLen < gridSize) scale = tempHeightLen;

			for(int i=0; i<gridWidth; i++)
			{
				Vector2 buffer = (Vector2)allVerts.buffer[i];
				// Each pass copies the first row further along forward. With height 3 and grid 2
				// the offsets are 2 and then 3, so rows sit at 0, 2 and 3.
				buffer += ((times - 1) * gridSize + scale) * forwardLine;
				allVerts.Add((Vector3)buffer);
			}
			tempHeightLen -= scale;
			times++;
		}

		// Every pass adds exactly gridWidth points, so this division has no remainder.
		int gridHeight = allVerts.size / gridWidth;
		for(int i=0; i<gridHeight; i++)
		{
			for(int j = 0; j<gridWidth; j++)
			{
				Vector2 buffer = (Vector2)allVerts.buffer[i * gridWidth + j];
				// World points are converted back into grid units before sampling.
				Vector3 vert = GetSampleLerp(new Vector2((buffer.x - tex_beginx) / gridSize, (buffer.y - tex_beginz) / gridSize));
				if(Mathf.Abs(vert.y - location.y) > mutation)
				{
					vert.y = location.y;
				}
				verts.Add(vert);
			}
		}

		w = gridWidth;
		h = gridHeight;
	}
	private static BetterList<Vector3> allVerts = new BetterList<Vector3>();
}
