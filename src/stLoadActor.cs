/*
 * Holds a path, asset name, loaded Unity object, asset bundle and an integer count.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

public class stLoadActor
{
	public string path;
	public string assetName;
	public UnityEngine.Object pObj;
	public AssetBundle pAsset;
	public int m_iCount;

	public stLoadActor()
	{
	}
}
