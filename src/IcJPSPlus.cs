/*
 * Wraps a native jump point search library. Init builds a native instance from the map bytes,
 * CalcPath asks it for a path and copies the result into managed memory, and Free releases the
 * instance.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using UnityEngine;

public class IcJPSPlus
	{
		const int MAX_PATH_LENGTH = 1024;
		[DllImport ("jpsPlus")]
		public static extern IntPtr CreateJPSPlus(byte[] pMapData,byte[] pPreData,int width,int height);
		[DllImport ("jpsPlus")]
		public static extern void FreeJPSPlus(IntPtr instance);
		[DllImport("jpsPlus")]
		public static extern IntPtr GetJPSPath(IntPtr instance, short sx, short sy, short dx, short dy);

		IntPtr m_jps = IntPtr.Zero;
		public bool Init(byte[] pMapData,byte[] pPreData,int width,int height)
		{
			if (pMapData == null) {
				return false;
			}
			// The preprocessed data argument is always replaced with null before the native call.
			pPreData = null;
            try
            {
				m_jps = CreateJPSPlus(pMapData, pPreData, width, height);
            }catch (DllNotFoundException e)
            {
				IcLog.LogException(e);
            }catch(System.Exception e)
            {
				IcLog.LogException(e);
            }			
			// A missing library or any other exception is logged and leaves m_jps zero, so Init
			// returns false.
			if (m_jps != IntPtr.Zero) {
				return true;
			}
			return false;
		}

		public void Free()
		{
			if (m_jps == IntPtr.Zero) {
				return;
			}
			FreeJPSPlus(m_jps);
			m_jps = IntPtr.Zero;
		}
			
		/// <summary>
		/// Shared by all instances: slot 0 holds the point count, followed by x,y pairs for up to
		/// 1024 points.
		/// </summary>
		static short[] s_path = new short[MAX_PATH_LENGTH * 2 + 1];
		public List<Vector2> CalcPath(short sx, short sy, short dx, short dy)
		{
			if (m_jps == IntPtr.Zero) {
				return null;
			}
			
			IntPtr data = GetJPSPath (m_jps, sx, sy, dx, dy);
			Marshal.Copy (data, s_path, 0, 1);
			int pathLengh = s_path [0];
			if (pathLengh < 1) {
				return null;
			} else if (pathLengh > MAX_PATH_LENGTH) {
				pathLengh = MAX_PATH_LENGTH;
			}
			// A count of 2 copies 5 shorts: 2, x1, y1, x2, y2; counts above 1024 are cut to 1024.
			Marshal.Copy (data, s_path, 0, pathLengh * 2 + 1);
			List<Vector2> path = ConstructPath (pathLengh, sx, sy, dx, dy);
			return path;
		}

		private List<Vector2> ConstructPath(int pathLengh, short sx, short sy, short dx, short dy)
		{
			List<Vector2> pathList = new List<Vector2> (pathLengh + 1);
			int index = 1;
			for (int i = 0; i < pathLengh; i++) {
				Vector2 p = new Vector2(s_path[index], s_path[index + 1]);
				pathList.Add (p);
				index += 2;
			}
			// The destination is appended after the native points, so the list has count + 1
			// entries.
			pathList.Add (new Vector2 (dx, dy));
			return pathList;
		}
	}
