/*
 * Static store for operating-activity state: the online gift progress read by the online gift UI,
 * and a list of active activities. Activities are added or removed by enum value or by name. Names
 * go through Enum.Parse, and any name that fails to parse is silently ignored. The list accepts
 * duplicates, and each remove drops only the first match.
 */
using UnityEngine;
using System.Collections.Generic;

public static class IcOpActivityData{
	/// <summary>
	/// Server time from which the current pack's online time is counted; elapsed time is serverTime
	/// minus this.
	/// </summary>
	public static int	onlineGiftGetTime = 0;       		//秒
	public static int	onlineGiftIndex = 0;       			//领取哪个礼包(0, 1, 2 ,3)
	private static List<eOperatingActivity> opActivities = new List<eOperatingActivity>(24);
	
	public static int Count()
	{
		return opActivities.Count;
	}
	
	public static bool HasActivity(eOperatingActivity activity)
	{
		bool isContain = opActivities.Contains(activity);
		return isContain;
	}
	
	public static int GetChongZhi(string strKey)
	{
		int nValue = 0;

		return nValue;
	}
	
	
	/// <summary>
	/// An index out of range returns false with activity set to Invalid.
	/// </summary>
	public static bool GetAcivityAt(int index, out eOperatingActivity activity)
	{
		if(index > -1 && index < opActivities.Count)
		{
			activity = opActivities[index];
			return true;
		}
		
		activity = eOperatingActivity.Invalid;
		return false;
	}
	
	public static void ClearActivities()
	{
		opActivities.Clear();
	}
	
	public static void PushActivity(string activityName)
	{
		if(string.IsNullOrEmpty(activityName))
			return;
		
		try
		{
			eOperatingActivity activity = (eOperatingActivity)System.Enum.Parse(typeof(eOperatingActivity), activityName);
			opActivities.Add(activity);
		}
		catch
		{
		}
		
	}
	
	public static void PushActivity(eOperatingActivity activity)
	{
		opActivities.Add(activity);
	}
	
	public static void PopActivity(string activityName)
	{
		if(string.IsNullOrEmpty(activityName))
			return;
		
		try
		{
			eOperatingActivity activity = (eOperatingActivity)System.Enum.Parse(typeof(eOperatingActivity), activityName);
			opActivities.Remove(activity);
		}
		catch
		{
		}
	}
	
	public static void PopActivity(eOperatingActivity activity)
	{
		opActivities.Remove(activity);
	}
	
	//是否有领取在线礼包
	public static bool HasOnlineGift()
	{
		// Same test the gift rows use: true once the current pack's needed time has elapsed, false
		// when no pack exists at onlineGiftIndex.
		stOnlineGift pkg = CGameWorld.GetItemManager().GetOnlineGift(onlineGiftIndex);
		if (null != pkg)
		{
			int iOnlineTime = CGameWorld.GetApp().serverTime - onlineGiftGetTime;
			if (iOnlineTime >= pkg.iNeedTime)
			{
				return true;
			}
		}
		return false;
	}
}
