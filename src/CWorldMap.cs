/*
 * A CAddonMap bound to the "Map" name and the world map resource path.
 */
using UnityEngine;

public class CWorldMap :  CAddonMap
{
	public CWorldMap (GameObject go, Camera cam):base(go,cam,"Map",IcConfig.PathWorldMap)
	{

	}
}
