/*
 * Reads binary height maps into IcHeightMapData from a stream, a byte array or a file under the
 * AssetBundles folder, and measures the bounds of rendered meshes in a layer mask. The format is
 * five floats (beginx, beginz, boundx, boundz, resScale), two Int32 resolutions, then xRes times
 * zRes height floats, with x varying fastest inside each z row. Vertex x and z are rebuilt from
 * the header rather than read from the file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public static class IcHeightMapUtil
{
	public static float ReadBinaryFloat(BinaryReader br)
	{
		byte[] b = br.ReadBytes(4);
		// BitConverter uses the machine's byte order, so the data must be written in that order.
		float n = BitConverter.ToSingle(b, 0);
		return n;
	}

	public static IcHeightMapData LoadDataFromStream(Stream stream)
	{
		if(stream == null) return null;

		IcHeightMapData mapdata = null;
		BinaryReader br = null;
		try
		{
			br = new BinaryReader(stream);
			mapdata = new IcHeightMapData();

			// The order of these reads fixes the file layout; LoadDataFromFile reads the same
			// sequence.
			mapdata.header.beginx    = ReadBinaryFloat(br);
			mapdata.header.beginz    = ReadBinaryFloat(br);
			mapdata.header.boundx   = ReadBinaryFloat(br);
			mapdata.header.boundz   = ReadBinaryFloat(br);
			mapdata.header.resScale = ReadBinaryFloat(br);
			mapdata.header.xRes = br.ReadInt32() ;
			mapdata.header.zRes = br.ReadInt32() ;

			float beginx = mapdata.header.beginx;
			float beginz = mapdata.header.beginz;
			int width = mapdata.header.xRes;
			int height = mapdata.header.zRes;
			float resScale = mapdata.header.resScale;
			// Large grids are only logged, and loading continues.
			if(width >= 200 || height >= 200)
			{
				IcLog.LogError( string.Format("width {0} height={1} resScale={2}.", width, height, resScale));
			}

			//两个边界的值计算，使用的时候要小心点。
			//这里要对边界的值：可能出现数据不完整，修改一下。
			float[] xcolumn = new float[width]; 
			float[] zcolumn = new float[height];
			//fill the values of the head.
			xcolumn[0] = beginx;
			// The last column is pulled in by edge; for example, beginx 0, boundx 10, resScale 2
			// and width 6 give 0, 2, 4, 6, 8 and 9.98.
			xcolumn[width - 1] = beginx + mapdata.header.boundx - IcHeightMapData.edge;
			zcolumn[0] = beginz;
			zcolumn[height - 1] = beginz + mapdata.header.boundz - IcHeightMapData.edge;

			//fill the inner values.
			for(int i=1 ;i<width-1;i++)
			{
				xcolumn[i] = i * resScale + beginx;
			}
			for(int j=1;j<height-1;j++)
			{
				zcolumn[j] = j * resScale + beginz;
			}

			//use order to eliminate cache mistake.
			mapdata.data = new Vector3[width, height];
			// Heights are read in file order, one z row at a time, and stored at data[i, j] with x
			// as the first index.
			for(int j=0;j<height;j++)
			{
				//z
				float z = zcolumn[j];
				for(int i=0;i<width;i++)
				{
					float x = xcolumn[i];
					float y = ReadBinaryFloat(br);
					mapdata.data[i, j] = new Vector3(x, y, z);
				}
			}

			xcolumn = null;
			zcolumn = null;
		}
		catch (Exception e)
		{
			// Any read error, including a stream that ends early, is logged and results in null.
			IcLog.LogError("Error loading height map: " + e.Message);
			mapdata = null;
		}
		if(br != null) br.Close();

		// The stream is closed and disposed on both success and failure, so callers must not use
		// it afterwards.
		stream.Close();
		stream.Dispose();
		return mapdata;
	}

	public static IcHeightMapData LoadDataFromBytes(byte[] bytes)
	{
		if(bytes == null)
		{
			return null;
		}
		// LoadDataFromStream closes this MemoryStream.
		MemoryStream ms = new MemoryStream(bytes);

		return LoadDataFromStream(ms);
	}

	//require relative path.
	public static string GetHeightMapPath(string relativePath)
	{
		if(string.IsNullOrEmpty(relativePath))
		{
			return null;
		}

		// For example, "scene/a" becomes dataPath + "/AssetBundles/scene/a_hm.unity3d"; on iPhone
		// the folder sits one level above dataPath.
		string rawAssetPath = relativePath + "_hm.unity3d";
		//path: set to data path.
		string path = Application.dataPath + "/AssetBundles/" + rawAssetPath;
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			path = Application.dataPath + "/../AssetBundles/" + rawAssetPath;
		}

		return path;
	}

	//return null if fail.
	public static IcHeightMapData LoadDataFromFile(string relativePath)
	{
		string path = GetHeightMapPath(relativePath);
		if(string.IsNullOrEmpty(path))
		{
			return null;
		}
	
		IcHeightMapData mapdata = null;
		FileStream fs = null;
		BinaryReader br = null;
		try
		{
			// A missing file throws here and is reported through the catch block as a null result.
			fs = new FileStream(path, FileMode.Open, FileAccess.Read);
			br = new BinaryReader(fs);
			mapdata = new IcHeightMapData();

			// Uses the same layout as LoadDataFromStream, without the size warning.
			mapdata.header.beginx   = ReadBinaryFloat(br);
			mapdata.header.beginz   = ReadBinaryFloat(br);
			mapdata.header.boundx   = ReadBinaryFloat(br);
			mapdata.header.boundz   = ReadBinaryFloat(br);
			mapdata.header.resScale = ReadBinaryFloat(br);
			mapdata.header.xRes = br.ReadInt32() ;
			mapdata.header.zRes = br.ReadInt32() ;

			float beginx = mapdata.header.beginx;
			float beginz = mapdata.header.beginz;
			int width = mapdata.header.xRes;
			int height = mapdata.header.zRes;
			float resScale = mapdata.header.resScale;

			//两个边界的值计算，使用的时候要小心点。
			float[] xcolumn = new float[width]; 
			float[] zcolumn = new float[height];
			//fill the values of the head.
			xcolumn[0] = beginx;
			xcolumn[width - 1] = beginx + mapdata.header.boundx - IcHeightMapData.edge;
			zcolumn[0] = beginz;
			zcolumn[height - 1] = beginz + mapdata.header.boundz - IcHeightMapData.edge;
			
			//fill the inner values.
			for(int i=1 ;i<width-1;i++)
			{
				xcolumn[i] = i * resScale + beginx;
			}
			for(int j=1;j<height-1;j++)
			{
				zcolumn[j] = j * resScale + beginz;
			}

			mapdata.data = new Vector3[width, height];
			for(int j=0;j<height;j++)
			{
				float z = zcolumn[j];
				for(int i=0;i<width;i++)
				{
					float x = xcolumn[i];
					float y = ReadBinaryFloat(br);
					mapdata.data[i, j] = new Vector3(x, y, z);
				}
			}
		}
		catch (Exception e)
		{
			IcLog.LogError("Error loading height map: " + e.Message);
			mapdata = null;
		}
		if(br != null) br.Close();
		if(fs != null)
		{
			fs.Close();
			fs.Dispose();
		}

		return mapdata;
	}

	public static Bounds GetSceneBounds(LayerMask mask)
	{
		//those assets who has MeshFilter components.
		MeshFilter[] meshFilters = UnityEngine.Object.FindObjectsOfType(typeof(MeshFilter)) as MeshFilter[];
		List<MeshFilter> renderers = new List<MeshFilter>(meshFilters.Length / 3);
		for(int i=0; i<meshFilters.Length; i++)
		{
			MeshFilter mf = meshFilters[i];
			// A mesh is kept only if it has an enabled Renderer and its layer's bit is set in
			// mask.
			if(mf.GetComponent<Renderer>() != null && mf.GetComponent<Renderer>().enabled && (1 << mf.gameObject.layer & (int)mask) == (1 << mf.gameObject.layer))
			{
				renderers.Add(mf);
			}
		}

		Bounds bounds = new Bounds();
		// With no match, the result is a default Bounds at the origin with zero size.
		if(renderers.Count == 0) return bounds;
		for (int i=0; i<renderers.Count; i++)
		{
			if(renderers[i].GetComponent<Renderer>() != null)
			{
				// Starting from a real renderer's bounds keeps the origin of the default Bounds
				// out of the result.
				bounds = renderers[i].GetComponent<Renderer>().bounds;
				break;
			}
		}

		//fit a big bounds.
		for (int i=0; i<renderers.Count; i++)
		{
			if(renderers[i].GetComponent<Renderer>() != null)
			{
				bounds.Encapsulate( renderers[i].GetComponent<Renderer>().bounds );
			}
		}
		return bounds;
	}
}
