/*
 * Client-side store for guild data and the guild network requests. One part lazily loads static
 * CSV tables (guild dungeons, a reward table, strongholds, position powers, building upgrades)
 * into arrays and lists, and exposes lookups that return null for out-of-range indices. A second
 * part decodes server packets into member, request, ranking and war lists, stores them in the
 * fields near the end of the class, and then asks open UI panels to refresh. The remaining methods
 * build and send command packets on the login or map connection, and usually start a wait state
 * that a matching read handler later closes. Answers are asynchronous, so a getter such as
 * GetMyGuildData can return null right after it has requested data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcGuildDataManage
{
	/// <summary>
	/// Only the power table is loaded here. The dungeon, reward and building tables load the first
	/// time their getters are called. The result is InitGuildPower's result.
	/// </summary>
	public bool Load()
	{
		return this.InitGuildPower();
	}

	public bool LoadGuildFuBen()
	{
		string path = "otherdata/attrres/guild/guildfuben";
		IcCSVFile icCSVFile = CGameWorld.GetResources().GetCSVFile(path, false);
		if (icCSVFile == null)
		{
			return false;
		}
		// Every loader here reads the same CSV layout: after the marker word "yinku", the next
		// line holds the row count. Each following line is one record, read word by word, and
		// NextLine skips whatever is left of that line.
		if (!icCSVFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
		{
			return false;
		}
		int rowCount = 0;
		if (!icCSVFile.TextGetInt(out rowCount, IcCSVFile.NEXTLINE))
		{
			return false;
		}
		int i;
		// A bad field returns false with the rows read so far still in m_allGuildFuBen.
		// GetAllGuildFuBen reloads only while the list is empty, so that partial table is kept.
		for (i = 0; i < rowCount; i++)
		{
			stGuildFuBenData stGuildFuBenData = new stGuildFuBenData();
			if (!icCSVFile.TextGetInt(out stGuildFuBenData.m_iId, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!icCSVFile.TextGetInt(out stGuildFuBenData.m_iGulldlevel, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!icCSVFile.TextGetString(out stGuildFuBenData.m_iName, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!icCSVFile.TextGetInt(out stGuildFuBenData.m_ibosstype, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!icCSVFile.TextGetInt(out stGuildFuBenData.m_ibosslevel, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!icCSVFile.TextGetInt(out stGuildFuBenData.m_iplayerlevel, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			// Each row has 13 fields: six leading values, then three pairs of item id and item
			// count, then the description text.
			stGuildFuBenData.m_iAwards = new stItemInfo[3];
			for (int j = 0; j < 3; j++)
			{
				stGuildFuBenData.m_iAwards[j] = new stItemInfo();
				if (!icCSVFile.TextGetInt(out stGuildFuBenData.m_iAwards[j].m_iItemId, IcCSVFile.NEXTWORD))
				{
					return false;
				}
				if (!icCSVFile.TextGetInt(out stGuildFuBenData.m_iAwards[j].m_iItemNum, IcCSVFile.NEXTWORD))
				{
					return false;
				}
			}
			if (!icCSVFile.TextGetString(out stGuildFuBenData.m_iDiscribe, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			this.m_allGuildFuBen.Add(stGuildFuBenData);
			icCSVFile.NextLine();
		}
		// Each early failure returns false inside the loop, so reaching this line means all rows
		// were read.
		return i == rowCount;
	}

	public List<stGuildFuBenData> GetAllGuildFuBen()
	{
		// The table loads lazily. A failed load that added no rows is tried again on the next
		// call. Repeated successful loads cannot happen through this getter, because the list is
		// then non-empty.
		if (this.m_allGuildFuBen.Count < 1)
		{
			this.LoadGuildFuBen();
		}
		return this.m_allGuildFuBen;
	}

	public stGuildFuBenData getNowGuildFuBen(int i)
	{
		// The index is the row's position in load order, not its m_iId.
		if (i < 0 || i >= this.m_allGuildFuBen.Count)
		{
			return null;
		}
		return this.m_allGuildFuBen[i];
	}

	private bool InitZaJinhua()
	{
		int row = 0;
		string path = "otherdata/attrres/zhajinhuaaward";
		IcCSVFile icCSVFile = CGameWorld.GetResources().GetCSVFile(path, false);
		if (icCSVFile == null)
		{
			return false;
		}
		if (!icCSVFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
		{
			return false;
		}
		int rowCount = 0;
		if (!icCSVFile.TextGetInt(out rowCount, IcCSVFile.NEXTLINE))
		{
			return false;
		}
		for (row = 0; row < rowCount; row++)
		{
			IcGuildDataManage.ZajinhuaAwarddate zajinhuaAwarddate = new IcGuildDataManage.ZajinhuaAwarddate();
			if (!icCSVFile.TextGetInt(out zajinhuaAwarddate.m_iId, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!icCSVFile.TextGetString(out zajinhuaAwarddate.m_strname, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!icCSVFile.TextGetInt(out zajinhuaAwarddate.m_AwardItemIcon[0], IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!icCSVFile.TextGetInt(out zajinhuaAwarddate.m_AwardItemNum[0], IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!icCSVFile.TextGetInt(out zajinhuaAwarddate.m_AwardItemIcon[1], IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!icCSVFile.TextGetInt(out zajinhuaAwarddate.m_AwardItemNum[1], IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!icCSVFile.TextGetInt(out zajinhuaAwarddate.m_AwardItemIcon[2], IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!icCSVFile.TextGetInt(out zajinhuaAwarddate.m_AwardItemNum[2], IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!icCSVFile.TextGetString(out zajinhuaAwarddate.m_describe, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!icCSVFile.TextGetInt(out zajinhuaAwarddate.m_multiple, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			// Rows are stored by row index in the seven slots of m_oAllZajinhuaAward, so the
			// sheet's count must not exceed 7. GetZajinhuaAwardInfo looks up by that same index,
			// not by m_iId.
			this.m_oAllZajinhuaAward[row] = zajinhuaAwarddate;
			icCSVFile.NextLine();
		}
		return true;
	}

	public IcGuildDataManage.ZajinhuaAwarddate GetZajinhuaAwardInfo(int id)
	{
		// The flag keeps InitZaJinhua's result, so a failed load is retried on the next call. A
		// retry overwrites any slots the earlier attempt filled.
		if (!this.m_bLoadZhuaJinHua)
		{
			this.m_bLoadZhuaJinHua = this.InitZaJinhua();
		}
		// An id outside 0..6 returns null. An in-range slot that the sheet did not fill is also
		// null.
		if (id >= 0 && id < this.m_oAllZajinhuaAward.Length)
		{
			return this.m_oAllZajinhuaAward[id];
		}
		return null;
	}

	private bool InitGuildJudian()
	{
		int rowCount = 0;
		string path = "otherdata/attrres/guild/guildjudian";
		IcCSVFile icCSVFile = CGameWorld.GetResources().GetCSVFile(path, false);
		if (icCSVFile == null)
		{
			return false;
		}
		if (!icCSVFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
		{
			return false;
		}
		if (!icCSVFile.TextGetInt(out rowCount, IcCSVFile.NEXTLINE))
		{
			return false;
		}
		for (int i = 0; i < rowCount; i++)
		{
			IcGuildDataManage.CGuildJudian cGuildJudian = new IcGuildDataManage.CGuildJudian();
			if (!icCSVFile.TextGetInt(out cGuildJudian.JudianID, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!icCSVFile.TextGetInt(out cGuildJudian.JudianType, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!icCSVFile.TextGetInt(out cGuildJudian.JudianIcon, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!icCSVFile.TextGetFloat(out cGuildJudian.JudianVec.x, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!icCSVFile.TextGetFloat(out cGuildJudian.JudianVec.y, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			// Type 0 goes to m_oGuildMyJudian and any other type goes to m_oGuildOtherJudian. The
			// lists are never cleared here, so loading twice would duplicate every entry.
			if (cGuildJudian.JudianType == 0)
			{
				this.m_oGuildMyJudian.Add(cGuildJudian);
			}
			else
			{
				this.m_oGuildOtherJudian.Add(cGuildJudian);
			}
			icCSVFile.NextLine();
		}
		return true;
	}

	/// <summary>
	/// Linear search that returns the first entry with a matching JudianID, or null.
	/// Findm_oOtherGuildJudian does the same over the other list.
	/// </summary>
	public IcGuildDataManage.CGuildJudian Findm_oGuildMyJudian(int id)
	{
		int count = this.m_oGuildMyJudian.Count;
		for (int i = 0; i < count; i++)
		{
			if (this.m_oGuildMyJudian[i].JudianID == id)
			{
				return this.m_oGuildMyJudian[i];
			}
		}
		return null;
	}

	public IcGuildDataManage.CGuildJudian Findm_oOtherGuildJudian(int id)
	{
		int count = this.m_oGuildOtherJudian.Count;
		for (int i = 0; i < count; i++)
		{
			if (this.m_oGuildOtherJudian[i].JudianID == id)
			{
				return this.m_oGuildOtherJudian[i];
			}
		}
		return null;
	}

	private bool InitGuildPower()
	{
		int row = 0;
		string path = "otherdata/attrres/guild/power";
		IcCSVFile icCSVFile = CGameWorld.GetResources().GetCSVFile(path, false);
		if (icCSVFile == null)
		{
			return false;
		}
		if (!icCSVFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
		{
			return false;
		}
		int rowCount = 0;
		if (!icCSVFile.TextGetInt(out rowCount, IcCSVFile.NEXTLINE))
		{
			return false;
		}
		for (row = 0; row < rowCount; row++)
		{
			IcGuildDataManage.CGuildPowerdate cGuildPowerdate = new IcGuildDataManage.CGuildPowerdate();
			if (!icCSVFile.TextGetInt(out cGuildPowerdate.m_iId, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!icCSVFile.TextGetString(out cGuildPowerdate.m_Powername, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			if (!icCSVFile.TextGetInt(out cGuildPowerdate.m_maxNum, IcCSVFile.NEXTWORD))
			{
				return false;
			}
			int i = 0;
			// Each power row has 15 fields: id, name, max count, then twelve permission values
			// read into m_oPower.
			while (i < 12)
			{
				if (!icCSVFile.TextGetInt(out cGuildPowerdate.m_oPower[i], IcCSVFile.NEXTWORD))
				{
					return false;
				}
				i++;
			}
			// Rows are stored by row index in the five slots of m_oAllGuildPower. Callers then
			// index this array by guild position number.
			this.m_oAllGuildPower[row] = cGuildPowerdate;
			icCSVFile.NextLine();
		}
		return true;
	}

	/// <summary>
	/// The id is the slot index (BcanUsePower passes the player's guild position), not the row's
	/// m_iId. Unloaded or out-of-range slots give null.
	/// </summary>
	public IcGuildDataManage.CGuildPowerdate GetCGuildPowerData(int id)
	{
		if (id < 0 || id >= this.m_oAllGuildPower.Length)
		{
			return null;
		}
		return this.m_oAllGuildPower[id];
	}

	/// <summary>
	/// Example: for position 2 and a power whose enum value is 5, this reads slot 2 of
	/// m_oAllGuildPower and returns true only if its m_oPower[5] equals 1. A missing row gives
	/// false.
	/// </summary>
	public bool BcanUsePower(int iMyzhiwei, EGuildPower powerId)
	{
		IcGuildDataManage.CGuildPowerdate cGuildPowerData = this.GetCGuildPowerData(iMyzhiwei);
		return cGuildPowerData != null && (int)powerId <= 12 && cGuildPowerData.m_oPower[(int)powerId] == 1;
	}

	private bool InitGuildJianzhu()
	{
		int rowCount = 0;
		string path = "otherdata/attrres/guild/jianzhu";
		IcCSVFile icCSVFile = CGameWorld.GetResources().GetCSVFile(path, false);
		if (icCSVFile == null)
		{
			return false;
		}
		if (!icCSVFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
		{
			return false;
		}
		if (!icCSVFile.TextGetInt(out rowCount, IcCSVFile.NEXTLINE))
		{
			return false;
		}
		string name = string.Empty;
		int value = 0;
		// The loop ignores rowCount and always reads 11 × 7 = 77 rows, level by level. Row r fills
		// level r / 7 and building r % 7; for example, the 18th row (r = 17) is level 2, building
		// 3.
		for (int i = 0; i < JZ_MAX_LEVEL; i++)
		{
			for (int j = 0; j < GUILD_JZ_MAX; j++)
			{
				IcGuildDataManage.CjzUpInfo cjzUpInfo = new IcGuildDataManage.CjzUpInfo();
				if (!icCSVFile.TextGetString(out name, IcCSVFile.NEXTWORD))
				{
					return false;
				}
				cjzUpInfo.m_strName = name;
				for (int k = 0; k < 4; k++)
				{
					if (!icCSVFile.TextGetInt(out value, IcCSVFile.NEXTWORD))
					{
						return false;
					}
					cjzUpInfo.m_iNeed[k] = value;
				}
				// After the name and four m_iNeed values come m_iVNum and m_NeedLvl, so each row
				// has seven fields. m_strInfo is not filled by this loader.
				if (!icCSVFile.TextGetInt(out value, IcCSVFile.NEXTWORD))
				{
					return false;
				}
				cjzUpInfo.m_iVNum = value;
				if (!icCSVFile.TextGetInt(out value, IcCSVFile.NEXTWORD))
				{
					return false;
				}
				cjzUpInfo.m_NeedLvl = value;
				this.m_GuildJzInfo[i, j] = cjzUpInfo;
				icCSVFile.NextLine();
			}
		}
		return true;
	}

	public IcGuildDataManage.CjzUpInfo GetGuildJzInfo(int iLvl, int iJzIndex)
	{
		// The table loads lazily. The flag holds the load result, so a failed load is retried on
		// every call until it succeeds.
		if (!this.m_bLoadJianzhu)
		{
			this.m_bLoadJianzhu = this.InitGuildJianzhu();
		}
		// Both indices are checked before the table is read. A cell that was never loaded still
		// returns null.
		if (iJzIndex < 0 || iJzIndex >= GUILD_JZ_MAX)
		{
			return null;
		}
		if (iLvl < 0 || iLvl >= JZ_MAX_LEVEL)
		{
			return null;
		}
		return this.m_GuildJzInfo[iLvl, iJzIndex];
	}

	public bool IsJuanXianMoneyEnough(int iIndex)
	{
		// The index is cast to Guild_JUANXIAN_TYPE. GJT_MAX and any other value fall to the
		// default case and return false without a message.
		IcGuildDataManage.Guild_JUANXIAN_TYPE guild_JUANXIAN_TYPE = (IcGuildDataManage.Guild_JUANXIAN_TYPE)iIndex;
		int funds = 0;
		switch (guild_JUANXIAN_TYPE)
		{
		case IcGuildDataManage.Guild_JUANXIAN_TYPE.GJT_Gold:
			// Gold requires at least 100000 of the SAVE_ATTR_TONGBI attribute. The two gem options
			// require 30 and 300 VIP money. A shortfall queues a message and returns false.
			funds = CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI);
			if (funds < 100000)
			{
				IcMessageQueue.PushMessage(Language.Get("GuildGoldNotEnough"));
				return false;
			}
			break;
		case IcGuildDataManage.Guild_JUANXIAN_TYPE.GJT_S_Gem:
			funds = CGameWorld.MainRole().GetVipMoney();
			if (funds < 30)
			{
				IcMessageQueue.PushMessage(Language.Get("NoEnoughVipMoney"));
				return false;
			}
			break;
		case IcGuildDataManage.Guild_JUANXIAN_TYPE.GJT_B_Gem:
			funds = CGameWorld.MainRole().GetVipMoney();
			if (funds < 300)
			{
				IcMessageQueue.PushMessage(Language.Get("NoEnoughVipMoney"));
				return false;
			}
			break;
		default:
			return false;
		}
		return true;
	}

	public string GetGuildFlag(int flag)
	{
		// Maps 0 to "5", 1 to "4" and 2 to "3". Every other value, negatives included, gives "2".
		string result = string.Empty;
		switch (flag)
		{
		case 0:
			result = "5";
			break;
		case 1:
			result = "4";
			break;
		case 2:
			result = "3";
			break;
		default:
			result = "2";
			break;
		}
		return result;
	}

	/// <summary>
	/// The cap is the m_iVNum of the tavern's current-level row in the building table. It is 0 when
	/// guild data is not yet loaded (GetMyGuildData may have only sent a request) or the level has
	/// no row.
	/// </summary>
	public int GetMAXMemberCount()
	{
		stMyGuildData myGuildData = CGameWorld.GetGuildDataManage().GetMyGuildData();
		if (myGuildData == null)
		{
			return 0;
		}
		// m_iJZInfo holds per-building levels indexed by the GUILD_JZ_* constants. The tavern's
		// value sets the member cap.
		int level = myGuildData.m_iJZInfo[GUILD_JZ_JIUGUAN];
		IcGuildDataManage.CjzUpInfo guildJzInfo = CGameWorld.GetGuildDataManage().GetGuildJzInfo(level, GUILD_JZ_JIUGUAN);
		if (guildJzInfo != null)
		{
			return guildJzInfo.m_iVNum;
		}
		return 0;
	}

	/// <summary>
	/// The checks run in order, and the first failure returns false. No guild id returns silently,
	/// missing guild data returns silently, and the remaining failures each queue their own message
	/// before returning.
	/// </summary>
	public bool CanUseMianzhan()
	{
		if (CGameWorld.MainRole().m_iGuildId < 0)
		{
			return false;
		}
		int serverTime = CGameWorld.GetApp().serverTime;
		stMyGuildData myGuildData = this.GetMyGuildData();
		if (myGuildData == null)
		{
			return false;
		}
		// m_iMianZhanTime is compared with the server's integer time. A value later than now
		// refuses with a message.
		if (myGuildData.m_iMianZhanTime > serverTime)
		{
			IcMessageQueue.PushMessage(Language.Get("NoInMianzhanState"));
			return false;
		}
		// The hour comes from the server clock, so from 18:00 onward the request is refused
		// whatever the device time is.
		int hour = CGameWorld.GetApp().GetServerTime().Hour;
		if (hour >= 18)
		{
			IcMessageQueue.PushMessage(Language.Get("NoCanUseMianzhan"));
			return false;
		}
		// Only guild position 4 may go on. The same number is required by LookXinYangCityXuanZhan.
		if (CGameWorld.MainRole().m_iGuildZhiWei != 4)
		{
			IcMessageQueue.PushMessage(Language.Get("NOAUTHORITY"));
			return false;
		}
		return true;
	}

	/// <summary>
	/// Replaces the whole list with a byte count followed by that many strings. A null packet
	/// leaves the old list untouched.
	/// </summary>
	public void AddyayunNum(CG_CmdPacket pPacket)
	{
		if (pPacket == null)
		{
			return;
		}
		this.m_AllYaYunpeoNum.Clear();
		int count = pPacket.ReadByte();
		for (int i = 0; i < count; i++)
		{
			string item = pPacket.ReadString();
			this.m_AllYaYunpeoNum.Add(item);
		}
	}

	/// <summary>
	/// Subtracts 3 from the index; for example, index 4 gives 1.
	/// </summary>
	public static int m_iZhiYuanId(int index)
	{
		return index - 3;
	}

	public void Clear()
	{
		this.ClearGuildList();
	}

	private void ClearGuildList()
	{
		this.m_pGuildList.Clear();
	}

	/// <summary>
	/// Closes the guild wait, replaces m_pGuildList with the received page, and records the
	/// player's own guild in m_MyGuildLook. A failed record read stops the loop, leaving the
	/// records read so far.
	/// </summary>
	public void ReadAllGuildList(CG_CmdPacket pPacket, bool isLook)
	{
		CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGuild);
		this.ClearGuildList();
		bool foundMyGuild = false;
		// The count is a signed byte, so a negative value reads no records.
		sbyte b = pPacket.ReadSByte();
		for (int i = 0; i < b; i++)
		{
			stGuildData stGuildData = new stGuildData();
			if (!stGuildData.ReadPaiHang(pPacket, isLook))
			{
				break;
			}
			if (stGuildData.m_iDataId == CGameWorld.MainRole().m_iGuildId)
			{
				// The ranking stored is the 0-based position within this packet.
				stGuildData.m_iRanking = i;
				this.m_MyGuildLook = stGuildData;
				foundMyGuild = true;
			}
			this.m_pGuildList.Add(stGuildData);
		}
		// The trailing short ranking is read only when this page lacked the player's guild and the
		// request was not a look request, so the packet layout must follow that rule. A ranking of
		// -1 means no extra record follows.
		if (!foundMyGuild && !isLook)
		{
			int myRanking = pPacket.ReadShort();
			if (myRanking != -1)
			{
				stGuildData stGuildData2 = new stGuildData();
				stGuildData2.m_iRanking = myRanking;
				stGuildData2.ReadPaiHang(pPacket, isLook);
				this.m_MyGuildLook = stGuildData2;
			}
		}
		if (IcCommonUIManager.Instance.GetGuildPanel() != null)
		{
			IcCommonUIManager.Instance.GetGuildPanel().SetGuildInfo();
		}
		if (IcCommonUIManager.Instance.RankingPanelManage != null)
		{
			IcCommonUIManager.Instance.RankingPanelManage.SetGuildInfo();
		}
	}

	public List<stGuildData> GetGuildList()
	{
		return this.m_pGuildList;
	}

	public stGuildData GetGuildData(int guildId)
	{
		for (int i = 0; i < this.m_pGuildList.Count; i++)
		{
			if (this.m_pGuildList[i].m_iDataId == guildId)
			{
				return this.m_pGuildList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// m_myGuildData is replaced before reading, so a failed read still discards the old data. The
	/// panel is updated only on success.
	/// </summary>
	public void ReadMyGuild(CG_CmdPacket pPacket)
	{
		this.m_myGuildData = new stMyGuildData();
		if (this.m_myGuildData.ReadInfo(pPacket) && IcCommonUIManager.Instance.MyGuildPanelManage != null)
		{
			IcCommonUIManager.Instance.MyGuildPanelManage.UpdateInfo(this.m_myGuildData);
		}
	}

	/// <summary>
	/// When nothing is cached, this sends LookMyGuild and still returns null, because the answer
	/// arrives later through ReadMyGuild. Each call made while the data is null sends another
	/// request.
	/// </summary>
	public stMyGuildData GetMyGuildData()
	{
		if (this.m_myGuildData == null)
		{
			this.LookMyGuild();
		}
		return this.m_myGuildData;
	}

	/// <summary>
	/// Records are appended, not replaced. Callers clear the list with ClearpGuildRequist when they
	/// start over.
	/// </summary>
	public void ReadRequistList(CG_CmdPacket pPacket)
	{
		int iDataId = -1;
		int readCount = 0;
		// Each record reports in iDataId whether more follow. 0 ends the page, and a failed read
		// also stops.
		while (iDataId != 0)
		{
			stGuildRequestData stGuildRequestData = new stGuildRequestData();
			if (!stGuildRequestData.ReadInfo(pPacket, out iDataId))
			{
				break;
			}
			this.m_pGuildRequistList.Add(stGuildRequestData);
			readCount++;
		}
		// Ten records is treated as a full page, which sets m_bMoreReq; for example, 10 read gives
		// true and 7 read gives false. A failed read also counts toward this total.
		if (readCount >= 10)
		{
			this.m_bMoreReq = true;
		}
		else
		{
			this.m_bMoreReq = false;
		}
		if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
		{
			IcCommonUIManager.Instance.MyGuildPanelManage.UpdateRequestList();
		}
	}

	public List<stGuildRequestData> GetGuildRequestList()
	{
		return this.m_pGuildRequistList;
	}

	public void ClearpGuildRequist()
	{
		this.m_pGuildRequistList.Clear();
	}

	public void ReadAllGuildMemberList(CG_CmdPacket pPacket)
	{
		this.m_allGuildMember.Clear();
		int iRoleType = 0;
		// Records are read until one reports a role type of -1 or a read fails. The -1 record
		// itself is still added to the list.
		while (iRoleType != -1)
		{
			stGuildMemberData stGuildMemberData = new stGuildMemberData();
			if (!stGuildMemberData.ReadInfo(pPacket, out iRoleType))
			{
				break;
			}
			this.m_allGuildMember.Add(stGuildMemberData);
		}
		// The list is sorted by Compare: highest position first, then higher m_iLine, then higher
		// level.
		this.m_allGuildMember.Sort(new Comparison<stGuildMemberData>(this.Compare));
		if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
		{
			IcCommonUIManager.Instance.MyGuildPanelManage.UpdateMemberList();
		}
	}

	public void ClearList()
	{
		this.m_allGuildMember.Clear();
	}

	public void ReadAllGuildFightList(CG_CmdPacket pPacket)
	{
		// The list is cleared only when the panel exists and LookPage() returns true. Otherwise
		// the new records are appended to the earlier ones.
		if (IcCommonUIManager.Instance.MyGuildPanelManage != null && IcCommonUIManager.Instance.MyGuildPanelManage.LookPage())
		{
			this.m_allXuanzhanFight.Clear();
		}
		// A count below 10 means no further page is expected.
		int pageSize = pPacket.ReadByte();
		if (pageSize < 10)
		{
			this.m_bMore = false;
		}
		else
		{
			this.m_bMore = true;
		}
		int iRoleType = 0;
		while (iRoleType != -1)
		{
			stGuildData item = new stGuildData();
			if (!item.ReadXuanzhanInfo(pPacket, out iRoleType))
			{
				break;
			}
			this.m_allXuanzhanFight.Add(item);
		}
		if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
		{
			IcCommonUIManager.Instance.MyGuildPanelManage.UpdateGuildFightList();
		}
	}

	/// <summary>
	/// The first byte is a result code. XUANZHAN_OK updates the player's guild with the new war
	/// target, XUANZHAN_BEIXUANZHAN records a war declared against it, and any other code is passed
	/// to ShowMsg.
	/// </summary>
	public void GetXuanzhanBack(CG_CmdPacket pPacket)
	{
		if (pPacket == null)
		{
			return;
		}
		int result = pPacket.ReadByte();
		if (result == XUANZHAN_OK)
		{
			// A fight state above 0 is followed in the packet by the opponent's name and flag.
			// Otherwise both are reset locally and nothing more is read.
			this.GetMyGuildData().m_iFightState = pPacket.ReadSByte();
			if (this.GetMyGuildData().m_iFightState > 0)
			{
				this.GetMyGuildData().m_iXuanZhanGuild = pPacket.ReadString();
				this.GetMyGuildData().m_iXuanZhanGuildQizhi = pPacket.ReadShort();
			}
			else
			{
				this.GetMyGuildData().m_iXuanZhanGuild = string.Empty;
				this.GetMyGuildData().m_iXuanZhanGuildQizhi = 0;
			}
			IcMessageQueue.PushMessage(string.Format(Language.Get("WarIsSuccessful"), this.GetMyGuildData().m_iXuanZhanGuild));
			// The war cost is deducted locally from the guild's money instead of waiting for a
			// refresh.
			int money = this.GetMyGuildData().GetAttr(GUILD_ATTR_MONEY);
			// Example: with 800000 guild money, the stored value becomes 500000 after
			// CANXUANGUILDFIGHTRES (300000) is subtracted.
			money -= CANXUANGUILDFIGHTRES;
			this.GetMyGuildData().SetAttr(GUILD_ATTR_MONEY, money);
			if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
			{
				IcCommonUIManager.Instance.MyGuildPanelManage.UpdateLookAgain();
			}
		}
		else if (result == XUANZHAN_BEIXUANZHAN)
		{
			// All three fields are read before the null check, so the packet is fully consumed
			// even when there is no cached guild data.
			int iFightState = pPacket.ReadSByte();
			string guildName = pPacket.ReadString();
			int iAttackerGuildQizhi = pPacket.ReadShort();
			stMyGuildData myGuildData = CGameWorld.GetGuildDataManage().GetMyGuildData();
			if (myGuildData == null)
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("PeerWarIsSuccessful"), guildName));
				return;
			}
			this.GetMyGuildData().m_iFightState = iFightState;
			if (this.GetMyGuildData().m_iFightState > 0)
			{
				this.GetMyGuildData().m_iXuanZhanGuild = guildName;
				this.GetMyGuildData().m_iXuanZhanGuildQizhi = iAttackerGuildQizhi;
			}
			else
			{
				this.GetMyGuildData().m_iXuanZhanGuild = string.Empty;
				this.GetMyGuildData().m_iXuanZhanGuildQizhi = 0;
			}
			IcMessageQueue.PushMessage(string.Format(Language.Get("PeerWarIsSuccessful"), this.GetMyGuildData().m_iXuanZhanGuild));
			if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
			{
				IcCommonUIManager.Instance.MyGuildPanelManage.BXuanzhanBack();
			}
		}
		else
		{
			this.ShowMsg(result);
		}
	}

	/// <summary>
	/// Codes 2 to 8 and 10 to 13 each queue a localized message. Codes 1, 9 and any others show
	/// nothing.
	/// </summary>
	public void ShowMsg(int icr)
	{
		switch (icr)
		{
		case XUANZHAN_MY_NOLVL:
		{
			IcMessageQueue.PushMessage(string.Format(Language.Get("WarfailsByLevel"), GUILD_XUANZHAN_LEVEL));
			break;
		}
		case XUANZHAN_TAR_NOLVL:
		{
			IcMessageQueue.PushMessage(string.Format(Language.Get("WarfailsByPeerLevel"), new object[0]));
			break;
		}
		case XUANZHAN_TOO_CHALVL:
		{
			// The level difference shown is the literal 3, not a constant.
			IcMessageQueue.PushMessage(string.Format(Language.Get("WarfailsTheGuildLevelVaryMoreThan"), 3));
			break;
		}
		case XUANZHAN_MY_FIGHTING:
		{
			IcMessageQueue.PushMessage(string.Format(Language.Get("WarfailsOnWars"), new object[0]));
			break;
		}
		case XUANZHAN_TAR_FIGHTING:
		{
			IcMessageQueue.PushMessage(string.Format(Language.Get("WarfailsOnPeerWars"), new object[0]));
			break;
		}
		case XUANZHAN_MY_STOPFIGHT:
		{
			IcMessageQueue.PushMessage(string.Format(Language.Get("WarfailsOnRefusalToFight"), new object[0]));
			break;
		}
		case XUANZHAN_TAR_STOPFIGHT:
		{
			IcMessageQueue.PushMessage(string.Format(Language.Get("WarfailsOnPeerRefusalToFight"), new object[0]));
			break;
		}
		case XUANZHAN_FIGHTING:
		{
			IcMessageQueue.PushMessage(string.Format(Language.Get("WarsFails"), new object[0]));
			break;
		}
		case XUANZHAN_MY_NOMEMBER:
		{
			IcMessageQueue.PushMessage(string.Format(Language.Get("WarfailsOnGuildNumber"), new object[0]));
			break;
		}
		case XUANZHAN_TAR_NOMEMBER:
		{
			IcMessageQueue.PushMessage(string.Format(Language.Get("WarfailsOnPeerGuildNumber"), new object[0]));
			break;
		}
		case XUANZHAN_NO_MONEY:
		{
			IcMessageQueue.PushMessage(string.Format(Language.Get("WarfailsOnMoney"), CANXUANGUILDFIGHTRES));
			break;
		}
		}
	}

	public List<stGuildMemberData> GetGuildMemberList()
	{
		return this.m_allGuildMember;
	}

	/// <summary>
	/// Removes only the first member whose m_iDataId matches. An unknown id changes nothing.
	/// </summary>
	public void DeleteGuildMemberList(int idataid)
	{
		for (int i = 0; i < this.GetGuildMemberList().Count; i++)
		{
			if (this.GetGuildMemberList()[i].m_iDataId == idataid)
			{
				this.GetGuildMemberList().Remove(this.GetGuildMemberList()[i]);
				break;
			}
		}
	}

	/// <summary>
	/// Nulls sort first. Then each key is compared in reverse, so larger values come first; for
	/// example, position 3 comes before position 1, and at equal positions m_iLine 2 comes before
	/// m_iLine 1.
	/// </summary>
	private int Compare(stGuildMemberData x, stGuildMemberData y)
	{
		int result;
		if (x == null)
		{
			if (y == null)
			{
				result = 0;
			}
			else
			{
				result = -1;
			}
		}
		else if (y == null)
		{
			result = 1;
		}
		else
		{
			int iZhiWei = x.m_iZhiWei;
			int iZhiWei2 = y.m_iZhiWei;
			if (iZhiWei > iZhiWei2)
			{
				result = -1;
			}
			else if (iZhiWei < iZhiWei2)
			{
				result = 1;
			}
			else
			{
				int line = x.m_iLine;
				int line2 = y.m_iLine;
				if (line > line2)
				{
					result = -1;
				}
				else if (line < line2)
				{
					result = 1;
				}
				else
				{
					int iLevel = x.m_iLevel;
					int iLevel2 = y.m_iLevel;
					if (iLevel > iLevel2)
					{
						result = -1;
					}
					else if (iLevel < iLevel2)
					{
						result = 1;
					}
					else
					{
						result = 0;
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Packet layout: command short, event byte, start short, count byte, then the search key. The
	/// casts truncate, so a count of 200 becomes the signed byte -56.
	/// </summary>
	public void LookAllGuilds(string key, int iBeginIndex, int iCount)
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_LOOK_ALLGUILD);
			cG_CmdPacket.WriteShort((short)iBeginIndex);
			cG_CmdPacket.WriteByte((sbyte)iCount);
			cG_CmdPacket.WriteString(key);
			loginNet.Send(cG_CmdPacket);
			// The wait starts whether or not Send succeeded. ReadAllGuildList closes it.
			CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
		}
	}

	public void SetYaYunReq()
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_GUILDYABIAO_SPONSOR);
			loginNet.Send(cG_CmdPacket);
			CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
		}
	}

	public void LookAllGuildsPaihang(string key, int iBeginIndex, int iCount)
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_LOOK_GUILD_PAIHANG);
			cG_CmdPacket.WriteShort((short)iBeginIndex);
			cG_CmdPacket.WriteByte((sbyte)iCount);
			cG_CmdPacket.WriteString(key);
			loginNet.Send(cG_CmdPacket);
			CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
		}
	}

	public void LookAllXuanzhanGuild(int iStart, int iCount)
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			if (cG_CmdPacket != null)
			{
				cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
				cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_XUANZHANLIST);
				// iStart is a page number turned into a record offset; for example, page 2 with 10
				// per page sends 20.
				iStart *= iCount;
				cG_CmdPacket.WriteShort((short)iStart);
				cG_CmdPacket.WriteByte((byte)iCount);
				loginNet.Send(cG_CmdPacket);
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
			}
		}
	}

	/// <summary>
	/// Unlike most requests, this starts no wait state, so the repeated calls from GetMyGuildData
	/// do not block the UI.
	/// </summary>
	public void LookMyGuild()
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_LOOK_MYGUILD);
			loginNet.Send(cG_CmdPacket);
		}
	}

	public void RequsetAddGuild(int iGuildId)
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_REQUEST_ADD);
			cG_CmdPacket.WriteInt(iGuildId);
			loginNet.Send(cG_CmdPacket);
		}
	}

	public void RequestAllowAddGuild(stGuildRequestData pData)
	{
		// Without the recruiting power for the player's position the request is dropped silently.
		// RequestRefuseAddGuild checks the same power.
		if (!CGameWorld.GetGuildDataManage().BcanUsePower(CGameWorld.MainRole().m_iGuildZhiWei, EGuildPower.Guild_Zhaoshou))
		{
			return;
		}
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_REQUEST_ALLOW);
			cG_CmdPacket.WriteInt(pData.m_iDataId);
			// The wait state starts only when Send reports success, so a failed send leaves no
			// wait running.
			if (loginNet.Send(cG_CmdPacket))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
			}
		}
	}

	public void RequestRefuseAddGuild(stGuildRequestData pData)
	{
		if (CGameWorld.GetGuildDataManage().BcanUsePower(CGameWorld.MainRole().m_iGuildZhiWei, EGuildPower.Guild_Zhaoshou))
		{
			CNet loginNet = CGameWorld.GetApp().LoginNet;
			if (loginNet != null)
			{
				CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
				cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
				cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_REQUEST_REFUSE);
				cG_CmdPacket.WriteInt(pData.m_iDataId);
				if (loginNet.Send(cG_CmdPacket))
				{
					CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
				}
			}
		}
	}

	public void JoinGuildInfo(int Index)
	{
		// Negative values are ignored. Others are sent as a signed byte, so values above 127 wrap.
		if (Index < 0)
		{
			return;
		}
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_UPDATE_AUTOADD);
			cG_CmdPacket.WriteByte((sbyte)Index);
			if (loginNet.Send(cG_CmdPacket))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
			}
		}
	}

	public void FightGuildFuben(int ifubenId)
	{
		if (ifubenId < 0)
		{
			return;
		}
		// Dungeon commands go to the map connection with c2r_guild_command. The id is sent as an
		// unsigned byte, so ids above 255 wrap.
		CNet mapNet = CGameWorld.GetApp().MapNet;
		if (mapNet != null)
		{
			CG_CmdPacket cG_CmdPacket = mapNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2r_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_FUBEN_FIGHT);
			cG_CmdPacket.WriteByte((byte)ifubenId);
			if (mapNet.Send(cG_CmdPacket))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
			}
		}
	}

	public void GetGuildFuben(int ifubenId)
	{
		if (ifubenId < 0)
		{
			return;
		}
		CNet mapNet = CGameWorld.GetApp().MapNet;
		if (mapNet != null)
		{
			CG_CmdPacket cG_CmdPacket = mapNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2r_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_FUBEN_CHONGZHI);
			cG_CmdPacket.WriteByte((byte)ifubenId);
			if (mapNet.Send(cG_CmdPacket))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
			}
		}
	}

	/// <summary>
	/// SendYuleGo, GetYuleAward and YuleChanggePai share the GUILD_EVENT_ZAJINHUA event and differ
	/// only in the sub-command byte. YuleChanggePai also appends an int.
	/// </summary>
	public void SendYuleGo()
	{
		CNet mapNet = CGameWorld.GetApp().MapNet;
		if (mapNet != null)
		{
			CG_CmdPacket cG_CmdPacket = mapNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2r_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_ZAJINHUA);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_ZAJINHUA_START);
			if (mapNet.Send(cG_CmdPacket))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
			}
		}
	}

	public void GetYuleAward()
	{
		CNet mapNet = CGameWorld.GetApp().MapNet;
		if (mapNet != null)
		{
			CG_CmdPacket cG_CmdPacket = mapNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2r_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_ZAJINHUA);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_ZAJINHUA_AWARD);
			if (mapNet.Send(cG_CmdPacket))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
			}
		}
	}

	public void YuleChanggePai(int iPainum)
	{
		CNet mapNet = CGameWorld.GetApp().MapNet;
		if (mapNet != null)
		{
			CG_CmdPacket cG_CmdPacket = mapNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2r_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_ZAJINHUA);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_ZAJINHUA_HUAN);
			cG_CmdPacket.WriteInt(iPainum);
			if (mapNet.Send(cG_CmdPacket))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
			}
		}
	}

	public void LookRequestList(int page)
	{
		// Example: page 1 calls the two-argument overload with 10 and 20.
		this.LookRequestList(page * 10, (page + 1) * 10);
	}

	public void LookRequestList(int iStartIndex, int iCount)
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_LOOK_REQUEST);
			cG_CmdPacket.WriteShort((short)iStartIndex);
			cG_CmdPacket.WriteShort((short)iCount);
			if (loginNet.Send(cG_CmdPacket))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
			}
		}
	}

	public void LookModifyXuanYan(string strXuanYan)
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_UPDATE_XUANYAN);
			cG_CmdPacket.WriteString(strXuanYan);
			if (loginNet.Send(cG_CmdPacket))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
			}
		}
	}

	/// <summary>
	/// Position 4 or higher takes the dismiss path. With 0 members nothing happens, with more than
	/// 1 a refusal message is shown, and only a one-member guild gets the dismiss confirmation. Any
	/// other position gets the quit confirmation.
	/// </summary>
	public void TuiChuGuild()
	{
		int iGuildZhiWei = CGameWorld.MainRole().m_iGuildZhiWei;
		if (iGuildZhiWei >= 4)
		{
			if (this.GetMyGuildData().m_iNum == 0)
			{
				return;
			}
			if (this.GetMyGuildData().m_iNum > 1)
			{
				IcMessageQueue.PushMessage(Language.Get("GuildCanNotDismissGuild"));
				return;
			}
			IcMessageBox.ShowMessage(Language.Get("GuildIsDismissGuild"), Language.Get("OK"), Language.Get("Cancel"), new IcMessageBox.Callback(this.LookTuiChuGuild), null, new object[0]);
		}
		else
		{
			string text = Language.Get("GuildIsQuitGuild");
			// The localized text holds a literal backslash followed by n, which is turned into a
			// real line break here.
			text = text.Replace("\\n", "\n");
			IcMessageBox.ShowMessage(text, Language.Get("OK"), Language.Get("Cancel"), new IcMessageBox.Callback(this.LookTuiChuGuild), null, new object[0]);
		}
	}

	/// <summary>
	/// Callback for both confirmations. The same GUILD_EVENT_TUICHU packet is sent for leaving and
	/// for dismissing.
	/// </summary>
	public void LookTuiChuGuild(object[] arg)
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_TUICHU);
			if (loginNet.Send(cG_CmdPacket))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
			}
		}
	}

	public void LookAllMember()
	{
		// Without cached guild data, GUILD_MIN_Member (21) is used as the page size. Otherwise
		// GetMAXMemberCount is used, which can be 0 when the tavern row is missing.
		int gUILD_MIN_Member = CGameWorld.GetGuildDataManage().GUILD_MIN_Member;
		stMyGuildData myGuildData = CGameWorld.GetGuildDataManage().GetMyGuildData();
		int iCount = gUILD_MIN_Member;
		if (myGuildData != null)
		{
			iCount = CGameWorld.GetGuildDataManage().GetMAXMemberCount();
		}
		this.LookAllMember(0, iCount);
	}

	public void LookAllMember(int iStartIndex, int iCount)
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			// This layout puts a constant 1 byte and the count before the start index, unlike the
			// other list requests.
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_LOOK_HUIYUAN);
			cG_CmdPacket.WriteByte(1);
			cG_CmdPacket.WriteByte((byte)iCount);
			cG_CmdPacket.WriteShort((short)iStartIndex);
			if (loginNet.Send(cG_CmdPacket))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
			}
		}
	}

	public void AddGuildRes(int iZhiyuanId, int inum)
	{
		CNet mapNet = CGameWorld.GetApp().MapNet;
		if (mapNet != null)
		{
			CG_CmdPacket cG_CmdPacket = mapNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2r_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_ADD_RES);
			cG_CmdPacket.WriteByte((byte)iZhiyuanId);
			cG_CmdPacket.WriteInt(inum);
			if (mapNet.Send(cG_CmdPacket))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
			}
		}
	}

	public void UpConstruction(int index)
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_LEVELUP);
			cG_CmdPacket.WriteByte((byte)index);
			if (loginNet.Send(cG_CmdPacket))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
			}
		}
	}

	public void LookModifyGuildGongGao(string strInfo)
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_ADD_GONGGAO);
			cG_CmdPacket.WriteString(strInfo);
			if (loginNet.Send(cG_CmdPacket))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
			}
		}
	}

	public void LookGuildRiZhi(int iTime)
	{
		// A DuoCheng wait starts before the connection is checked. A successful send then starts a
		// guild wait as well.
		CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng, null);
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_LOOK_EVEN);
			cG_CmdPacket.WriteByte(-1);
			cG_CmdPacket.WriteInt(iTime);
			if (loginNet.Send(cG_CmdPacket))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
			}
		}
	}

	public void LookKaiChuMember(int iDataId)
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_KAICHU);
			cG_CmdPacket.WriteInt(iDataId);
			if (loginNet.Send(cG_CmdPacket))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
			}
		}
	}

	public void LookUpdateZhiWei(int iDataId, sbyte iZhiWei)
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_UPDATE_WEIZHI);
			cG_CmdPacket.WriteInt(iDataId);
			cG_CmdPacket.WriteByte(iZhiWei);
			if (loginNet.Send(cG_CmdPacket))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
			}
		}
	}

	public void ChangeHuizhang(int iDataId, sbyte iZhiWei)
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_HUAN_HUIZHANG);
			cG_CmdPacket.WriteInt(iDataId);
			cG_CmdPacket.WriteByte(iZhiWei);
			if (loginNet.Send(cG_CmdPacket))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
			}
		}
	}

	public void CreateGuild(string strName, string strXuanYan, int iQiZhi)
	{
		CNet mapNet = CGameWorld.GetApp().MapNet;
		if (mapNet != null)
		{
			CG_CmdPacket cG_CmdPacket = mapNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2r_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_CREATE);
			cG_CmdPacket.WriteString(strName);
			cG_CmdPacket.WriteString(strXuanYan);
			cG_CmdPacket.WriteByte((sbyte)iQiZhi);
			if (mapNet.Send(cG_CmdPacket))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
			}
			// The create-form data is reset once the connection exists, even when Send fails.
			CGameWorld.GetUIDataManager().GuildCreateInfo = stGuildCreateInfo.Default;
		}
	}

	public void CheckGuildName(int iDataId, string strName)
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_SAMENAME);
			cG_CmdPacket.WriteInt(iDataId);
			cG_CmdPacket.WriteString(strName);
			loginNet.Send(cG_CmdPacket);
			// This waits on EWaitTypeDuoCheng, not the guild wait, and starts whatever Send
			// returns.
			CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng, null);
		}
	}

	public void LookXinYangCityInfo()
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_new_2_even);
			cG_CmdPacket.WriteByte(CmdDefine.CSL_2E_XINYAN_LOOK);
			if (loginNet.Send(cG_CmdPacket))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng, null);
			}
		}
	}

	/// <summary>
	/// Replaces the cached city info. Only a successful read closes the DuoCheng wait and refreshes
	/// the two UIs.
	/// </summary>
	public void ReadXinYangCityInfo(CG_CmdPacket pPacket)
	{
		this.m_xinYangCityInfo = new stGuildXinYangCityInfo();
		if (this.m_xinYangCityInfo.ReadInfo(pPacket))
		{
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
			if (IcWanShenDianFightUi.Instance)
			{
				IcWanShenDianFightUi.Instance.Open();
			}
			if (IcWorldMapPanelManage.Instance)
			{
				IcWorldMapPanelManage.Instance.RefreshWanShenDian();
			}
		}
	}

	/// <summary>
	/// A result of 0 queues a short message, -1 opens a message box, and any other value notifies
	/// the panel and sets its countdown to 60. Nothing happens on that last path when the panel is
	/// absent.
	/// </summary>
	public void readbackYaYun(int ires)
	{
		if (ires == 0)
		{
			IcMessageQueue.PushMessage(Language.Get("Tips_GuildFight_9"));
		}
		else if (ires == -1)
		{
			IcMessageBox.PushMessage(Language.Get("Tips_GuildFight_10"));
		}
		else if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
		{
			IcCommonUIManager.Instance.MyGuildPanelManage.BYaYunBack();
			IcCommonUIManager.Instance.m_iDaojishiTime = 60;
		}
	}

	/// <summary>
	/// Never returns null: it creates an empty instance when none is cached, and that instance is
	/// kept.
	/// </summary>
	public stGuildXinYangCityInfo XinYangCityInfo
	{
		get
		{
			if (this.m_xinYangCityInfo == null)
			{
				this.m_xinYangCityInfo = new stGuildXinYangCityInfo();
			}
			return this.m_xinYangCityInfo;
		}
	}

	/// <summary>
	/// The checks run in order and stop at the first failure with its own message. They need guild
	/// data, the server-time window, a positive guild id, meeting-hall level 3, 1000000 guild
	/// money, position 4, a different holder guild, role level 45, and at least one item 20066.
	/// </summary>
	public void LookXinYangCityXuanZhan()
	{
		if (CGameWorld.GetGuildDataManage().GetMyGuildData() == null)
		{
			IcMessageQueue.PushMessage(Language.Get("Tips_GuildFight_1"));
			return;
		}
		// The time string from CUtil.GetCurrentTime is parsed as a float. Values from 10 up to,
		// but not including, 16 pass.
		float hour = float.Parse(CUtil.GetCurrentTime(CGameWorld.GetApp().serverTime));
		if (hour < 10f || hour >= 16f)
		{
			IcMessageQueue.PushMessage(Language.Get("Tips_GuildFight_2"));
			return;
		}
		if (CGameWorld.MainRole().m_iGuildId <= 0)
		{
			IcMessageQueue.PushMessage(Language.Get("Tips_GuildFight_1"));
			return;
		}
		int iHallLevel = CGameWorld.GetGuildDataManage().GetMyGuildData().m_iJZInfo[GUILD_JZ_YISHITING];
		if (iHallLevel < 3)
		{
			IcMessageQueue.PushMessage(Language.Get("Tips_GuildFight_3"));
			return;
		}
		int money = CGameWorld.GetGuildDataManage().GetMyGuildData().GetAttr(GUILD_ATTR_MONEY);
		if (money < 1000000)
		{
			IcMessageQueue.PushMessage(Language.Get("Tips_GuildFight_4"));
			return;
		}
		int iGuildZhiWei = CGameWorld.MainRole().m_iGuildZhiWei;
		if (iGuildZhiWei != 4)
		{
			IcMessageQueue.PushMessage(Language.Get("Tips_GuildFight_5"));
			return;
		}
		// This goes through the property, so with no cached info an empty instance is created and
		// its default holder id is compared.
		this.m_xinYangCityInfo = CGameWorld.GetGuildDataManage().XinYangCityInfo;
		if (CGameWorld.MainRole().m_iGuildId == this.m_xinYangCityInfo.m_iXinYangGuildId)
		{
			IcMessageQueue.PushMessage(Language.Get("Tips_GuildFight_6"));
			return;
		}
		if (CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL) < 45)
		{
			IcMessageQueue.PushMessage(Language.Get("Tips_GuildFight_7"));
			return;
		}
		CIsContainer backPack = CGameWorld.MainRole().GetBackPack();
		int itemCount = backPack.Count(20066);
		if (itemCount <= 0)
		{
			IcMessageQueue.PushMessage(Language.Get("Tips_GuildFight_8"));
			return;
		}
		CNet mapNet = CGameWorld.GetApp().MapNet;
		if (mapNet != null)
		{
			CG_CmdPacket cG_CmdPacket = mapNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2r_new_2_even);
			cG_CmdPacket.WriteByte(CmdDefine.CSL_2E_XINYAN_XUANZHAN);
			if (mapNet.Send(cG_CmdPacket))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng, null);
			}
		}
	}

	public void ReadXinYangCityXuanZhanInfo(CG_CmdPacket pPacket)
	{
		// Without cached city info the packet is ignored and the DuoCheng wait stays open.
		if (this.m_xinYangCityInfo == null)
		{
			return;
		}
		if (this.m_xinYangCityInfo.ReadXuanZhanInfo(pPacket))
		{
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
			if (IcWanShenDianFightUi.Instance)
			{
				IcWanShenDianFightUi.Instance.Open();
			}
		}
	}

	public void LookXinYangCitySupport(int iGong)
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_new_2_even);
			cG_CmdPacket.WriteByte(CmdDefine.CSL_2E_XINYAN_SUPPORT);
			cG_CmdPacket.WriteByte((byte)iGong);
			loginNet.Send(cG_CmdPacket);
			CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng, null);
		}
	}

	public void ReadXinYangCitySupport(int iGong)
	{
		if (this.m_xinYangCityInfo == null)
		{
			return;
		}
		// The UI callback fires only when the cached info accepts the value. With no cached info
		// nothing happens.
		if (this.m_xinYangCityInfo.ReadSupprotInfo(iGong))
		{
			CGameWorld.GetUIDataManager().OnCallBack(Delegate_Type.DT_Normal, new object[0]);
		}
	}

	public void LookXinYangCityMember(int iIsInMap)
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_new_2_even);
			cG_CmdPacket.WriteByte(CmdDefine.CSL_2E_XINYAN_LOOKCHENYUAN);
			cG_CmdPacket.WriteByte((byte)iIsInMap);
			loginNet.Send(cG_CmdPacket);
			CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng, null);
		}
	}

	public List<stGuildMemberData> AllXinYangCityMember
	{
		get
		{
			return this.m_allXinYangCityMember;
		}
	}

	/// <summary>
	/// Same read-until-minus-one loop as the guild member list, but using the city record format.
	/// The list is sorted with Compare, and the UI callback fires even when the list is empty.
	/// </summary>
	public void ReadXinYangCityMember(CG_CmdPacket pPacket)
	{
		this.m_allXinYangCityMember.Clear();
		int iRoleType = 0;
		while (iRoleType != -1)
		{
			stGuildMemberData stGuildMemberData = new stGuildMemberData();
			if (!stGuildMemberData.ReadXinYangCityInfo(pPacket, out iRoleType))
			{
				break;
			}
			this.m_allXinYangCityMember.Add(stGuildMemberData);
		}
		this.m_allXinYangCityMember.Sort(new Comparison<stGuildMemberData>(this.Compare));
		CGameWorld.GetUIDataManager().OnCallBack(Delegate_Type.DT_Normal, new object[0]);
	}

	public void LookXinYangCityTiRen(int iRoleId)
	{
		CNet mapNet = CGameWorld.GetApp().MapNet;
		if (mapNet != null)
		{
			CG_CmdPacket cG_CmdPacket = mapNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2r_new_2_even);
			cG_CmdPacket.WriteByte(CmdDefine.CSL_2E_XINYAN_HUANXIA);
			cG_CmdPacket.WriteInt(iRoleId);
			if (mapNet.Send(cG_CmdPacket))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGuild, null);
			}
		}
	}

	/// <summary>
	/// Returns guild members with m_iLine equal to 1 who are not already in the city member list.
	/// The match is by m_iDataId, and the result is a new list.
	/// </summary>
	public List<stGuildMemberData> GetAllGuildInviteMembers()
	{
		List<stGuildMemberData> list = new List<stGuildMemberData>();
		for (int i = 0; i < this.m_allGuildMember.Count; i++)
		{
			if (!this.isExistDuoChengMap(this.m_allGuildMember[i].m_iDataId))
			{
				if (this.m_allGuildMember[i].m_iLine == 1)
				{
					list.Add(this.m_allGuildMember[i]);
				}
			}
		}
		return list;
	}

	private bool isExistDuoChengMap(int iDataId)
	{
		for (int i = 0; i < this.m_allXinYangCityMember.Count; i++)
		{
			if (this.m_allXinYangCityMember[i].m_iDataId == iDataId)
			{
				return true;
			}
		}
		return false;
	}

	public void LookXinYangCityInvite(int iRoleId)
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_new_2_even);
			cG_CmdPacket.WriteByte(CmdDefine.CSL_2E_XINYAN_YAOQING);
			cG_CmdPacket.WriteInt(iRoleId);
			loginNet.Send(cG_CmdPacket);
			CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng, null);
		}
	}

	public void LookXinYangCityInviteAnswer(bool bAccept)
	{
		int answer;
		// The answer is sent as a byte, 1 for accept and 0 for refuse.
		if (bAccept)
		{
			answer = 1;
		}
		else
		{
			answer = 0;
		}
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_new_2_even);
			cG_CmdPacket.WriteByte(CmdDefine.CSL_2E_XINYAN_YAOQING_ANSWER);
			cG_CmdPacket.WriteByte((byte)answer);
			loginNet.Send(cG_CmdPacket);
			CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng, null);
		}
	}

	public void LookYaoQingAddGuild(string strTarName)
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_YAOQING_ADDBYNAME);
			cG_CmdPacket.WriteString(strTarName);
			loginNet.Send(cG_CmdPacket);
		}
	}

	public void GetFightInfo()
	{
		// The state is a static field on stMyGuildData. GetFightInfo sends only for states 2 to 4,
		// and LookGuildPkBack accepts states 1 to 4.
		int iGuildFightState = stMyGuildData.m_iGuildFightState;
		if (iGuildFightState >= 2 && iGuildFightState <= 4)
		{
			CNet loginNet = CGameWorld.GetApp().LoginNet;
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_LOOK_BUZHEN);
			loginNet.Send(cG_CmdPacket);
		}
	}

	public void LookGuildPkBack()
	{
		int iGuildFightState = stMyGuildData.m_iGuildFightState;
		if (iGuildFightState >= 1 && iGuildFightState <= 4)
		{
			CNet loginNet = CGameWorld.GetApp().LoginNet;
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_LOOKMY_BAOMING);
			loginNet.Send(cG_CmdPacket);
		}
		else
		{
			IcMessageQueue.PushMessage("暂未开放");
		}
	}

	public void GuildPkBaoming()
	{
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet == null)
		{
			return;
		}
		CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
		cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
		cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_FIGHT_BAOMING);
		loginNet.Send(cG_CmdPacket);
	}

	/// <summary>
	/// Adds the first member with the given name to the fight panel's participant list. There is no
	/// duplicate check, so calling twice adds the member twice, and the call does nothing without a
	/// panel.
	/// </summary>
	public void ChaxunYesOrNot(string StrName)
	{
		for (int i = 0; i < this.m_allGuildMember.Count; i++)
		{
			if (this.m_allGuildMember[i].m_iName == StrName)
			{
				if (IcGuildFight.Instance == null)
				{
					return;
				}
				IcGuildFight.Instance.m_allCanjiaMember.Add(this.m_allGuildMember[i]);
				break;
			}
		}
	}

	/// <summary>
	/// Linear search by m_iDataId through the fight panel's participants. Returns false when no
	/// panel exists.
	/// </summary>
	public bool IsYourCanjia(int iMeid)
	{
		if (IcGuildFight.Instance == null)
		{
			return false;
		}
		for (int i = 0; i < IcGuildFight.Instance.m_allCanjiaMember.Count; i++)
		{
			if (IcGuildFight.Instance.m_allCanjiaMember[i].m_iDataId == iMeid)
			{
				return true;
			}
		}
		return false;
	}

	public stGuildMemberData FindstGuildMember(string StrName)
	{
		for (int i = 0; i < this.m_allGuildMember.Count; i++)
		{
			if (this.m_allGuildMember[i].m_iName == StrName)
			{
				return this.m_allGuildMember[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Accepting sends the inviting guild's id, while refusing sends iHuiZhangId. Both reset the
	/// stored invitation to Default even when there is no connection.
	/// </summary>
	public void YaoQingAgreeGuild(object[] args)
	{
		stGuildYaoQingData guildYaoQingData = CGameWorld.GetUIDataManager().GuildYaoQingData;
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_YAOQING_ALLOW);
			cG_CmdPacket.WriteInt(guildYaoQingData.iGuildId);
			loginNet.Send(cG_CmdPacket);
			CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng, null);
		}
		CGameWorld.GetUIDataManager().GuildYaoQingData = stGuildYaoQingData.Default;
	}

	/// <summary>
	/// Reads a byte count, then one short item id and one int amount per entry into fixed arrays of
	/// three. The count must not exceed 3, and unused slots stay 0.
	/// </summary>
	public void GetFubenAward(CG_CmdPacket pPacket)
	{
		if (pPacket == null)
		{
			return;
		}
		int count = pPacket.ReadByte();
		int[] itemIds = new int[3];
		int[] itemNums = new int[3];
		for (int i = 0; i < count; i++)
		{
			itemIds[i] = pPacket.ReadShort();
			itemNums[i] = pPacket.ReadInt();
		}
		IcShowGetAward.Getready(itemIds, itemNums, false);
		IcCommonUIManager.Instance.OpenGetAwardPanel();
	}

	public void YaoQingRefuseGuild(object[] args)
	{
		stGuildYaoQingData guildYaoQingData = CGameWorld.GetUIDataManager().GuildYaoQingData;
		CNet loginNet = CGameWorld.GetApp().LoginNet;
		if (loginNet != null)
		{
			CG_CmdPacket cG_CmdPacket = loginNet.BeginWrite();
			cG_CmdPacket.WriteShort(CmdDefine.c2l_guild_command);
			cG_CmdPacket.WriteByte(CmdDefine.GUILD_EVENT_YAOQING_REFUSE);
			cG_CmdPacket.WriteInt(guildYaoQingData.iHuiZhangId);
			loginNet.Send(cG_CmdPacket);
		}
		CGameWorld.GetUIDataManager().GuildYaoQingData = stGuildYaoQingData.Default;
	}

	/// <summary>
	/// Static, so the selected hall tab is shared by every instance. It starts on Dating_guanli.
	/// </summary>
	public static IcGuildDataManage.OpenDatingUi m_state = IcGuildDataManage.OpenDatingUi.Dating_guanli;

	/// <summary>
	/// Lazy-load flags for the reward and building tables. Each holds the last load result, so
	/// false means the table is loaded again on the next lookup.
	/// </summary>
	public bool m_bLoadZhuaJinHua;

	public bool m_bLoadJianzhu;

	/// <summary>
	/// m_pGuildList is replaced by each ReadAllGuildList. Request records accumulate until
	/// ClearpGuildRequist is called, and m_allGuildMember is rebuilt by ReadAllGuildMemberList.
	/// </summary>
	private List<stGuildData> m_pGuildList = new List<stGuildData>();

	private List<stGuildRequestData> m_pGuildRequistList = new List<stGuildRequestData>();

	private List<stGuildMemberData> m_allGuildMember = new List<stGuildMemberData>();

	/// <summary>
	/// War-candidate guilds, either replaced or appended to depending on the panel's LookPage()
	/// result.
	/// </summary>
	public List<stGuildData> m_allXuanzhanFight = new List<stGuildData>();

	/// <summary>
	/// The player's own guild as seen in the latest ranking list. It is set only when that guild is
	/// found or a separate ranking record is read, and is not cleared otherwise.
	/// </summary>
	public stGuildData m_MyGuildLook;

	private stMyGuildData m_myGuildData;

	public bool m_bMoreReq;

	public bool m_bMore;

	/// <summary>
	/// Number of level rows in m_GuildJzInfo. GetGuildJzInfo accepts levels 0 to 10.
	/// </summary>
	public const int JZ_MAX_LEVEL = 11;

	/// <summary>
	/// GUILD_ATTR_* values are attribute indices passed to GetAttr and SetAttr on stMyGuildData, up
	/// to GUILD_ATTR_MAX (7).
	/// </summary>
	public const int GUILD_ATTR_LEVEL = 0;

	public const int GUILD_ATTR_EXP = 1;

	public const int GUILD_ATTR_CONFIG = 2;

	public const int GUILD_ATTR_MONEY = 3;

	public const int GUILD_ATTR_WOOD = 4;

	public const int GUILD_ATTR_STOE = 5;

	public const int GUILD_ATTR_SUIJIN = 6;

	public const int CANXUANGUILDFIGHTTIME = 18;

	public const int CANJOINGUILDFIGHTNUM_MIN = 1;

	public const int CANJOINGUILDFIGHTLEVEL = 3;

	/// <summary>
	/// Amount subtracted locally from guild money after a successful war declaration, and shown in
	/// the XUANZHAN_NO_MONEY message.
	/// </summary>
	public const int CANXUANGUILDFIGHTRES = 300000;

	public const int GUILD_VALUE_CONFIG_MIANZHAN = 2;

	public const int GUILD_ATTR_MAX = 7;

	/// <summary>
	/// GUILD_JZ_* values index m_iJZInfo and the building column of m_GuildJzInfo. GUILD_JZ_MAX (7)
	/// is the column count.
	/// </summary>
	public const int GUILD_JZ_YISHITING = 0;

	public const int GUILD_JZ_JIUGUAN = 1;

	public const int GUILD_JZ_TUSHUGUAN = 2;

	public const int GUILD_JZ_SHOUBAO = 3;

	public const int GUILD_JZ_SHOP = 4;

	public const int GUILD_JZ_QIJI = 5;

	public const int GUILD_JZ_SHENDIAN = 6;

	public const int GUILD_JZ_MAX = 7;

	public const int GUILD_JUANXIAN_COUNTMAX = 50;

	/// <summary>
	/// Result codes in the first byte of a war-declaration reply, handled by GetXuanzhanBack and
	/// ShowMsg.
	/// </summary>
	public const int XUANZHAN_OK = 1;

	public const int XUANZHAN_MY_NOLVL = 2;

	public const int XUANZHAN_TAR_NOLVL = 3;

	public const int XUANZHAN_TOO_CHALVL = 4;

	public const int XUANZHAN_MY_FIGHTING = 5;

	public const int XUANZHAN_TAR_FIGHTING = 6;

	public const int XUANZHAN_MY_STOPFIGHT = 7;

	public const int XUANZHAN_TAR_STOPFIGHT = 8;

	public const int XUANZHAN_BEIXUANZHAN = 9;

	public const int XUANZHAN_FIGHTING = 10;

	public const int XUANZHAN_MY_NOMEMBER = 11;

	public const int XUANZHAN_TAR_NOMEMBER = 12;

	public const int XUANZHAN_NO_MONEY = 13;

	public const int GUILIDFIGHT_STATA_NONE = 0;

	public const int GUILDFIGHT_STATA_XUANZHAN = 1;

	public const int GUILDFIGHT_STATA_BXUANZHAN = 2;

	public const int CANJOINGUILDYABIAOLEVEL_GUILD = 5;

	public const int CANJOINGUILDYABIAOLEVEL_PLAYER = 40;

	public const int JOINGUILDYABIAO_AWARD_1 = 21305;

	public const int JOINGUILDYABIAO_AWARD_2 = 21306;

	public const int GUILDYABIAO_JOINMIN = 3;

	public const int GUILDYABIAO_JOINMAX = 20;

	public const int GUILDYABIAO_WAITJOIN = 60;

	public const int GUILDYABIAO_AUTOEND = 3600;

	public const int GUILD_XUANZHAN_LEVEL = 3;

	public const int GUILD_XUANZHAN_MONEY = 500000;

	public const int GUILD_XUANZHAN_START_TIME = 1000;

	public const int GUILD_XUANZHAN_END_TIME = 1600;

	public const int GUILD_FIGHT_START_TIME = 2100;

	public const int GUILD_FIGHT_END_TIME = 2130;

	public const int GUILD_LUANZHAN_START_TIME = 2000;

	public const int GUILD_LUANZHAN_END_TIME = 2058;

	private const int MAX_GUILD_REQUIST_NUM = 10;

	private const int MAX_GUILD_MEMBER_NUM = 30;

	private const int GUILD_MAX_LEVEL = 50;

	private List<stGuildFuBenData> m_allGuildFuBen = new List<stGuildFuBenData>();

	/// <summary>
	/// Fixed slot counts: the reward table holds 7 rows and the power table 5. Loaders index these
	/// arrays by row number.
	/// </summary>
	public IcGuildDataManage.ZajinhuaAwarddate[] m_oAllZajinhuaAward = new IcGuildDataManage.ZajinhuaAwarddate[7];

	public List<IcGuildDataManage.CGuildJudian> m_oGuildMyJudian = new List<IcGuildDataManage.CGuildJudian>();

	public List<IcGuildDataManage.CGuildJudian> m_oGuildOtherJudian = new List<IcGuildDataManage.CGuildJudian>();

	public IcGuildDataManage.CGuildPowerdate[] m_oAllGuildPower = new IcGuildDataManage.CGuildPowerdate[5];

	/// <summary>
	/// Indexed [level, building]. Cells stay null until InitGuildJianzhu runs.
	/// </summary>
	public IcGuildDataManage.CjzUpInfo[,] m_GuildJzInfo = new IcGuildDataManage.CjzUpInfo[JZ_MAX_LEVEL, GUILD_JZ_MAX];

	/// <summary>
	/// Fallback page size used by LookAllMember when no guild data is cached.
	/// </summary>
	public int GUILD_MIN_Member = 21;

	public int[] m_iGuildResTypeId = new int[]
	{
		0,
		25051,
		25052,
		25053
	};

	/// <summary>
	/// Names received by AddyayunNum. Each packet replaces the list.
	/// </summary>
	public List<string> m_AllYaYunpeoNum = new List<string>();

	private stGuildXinYangCityInfo m_xinYangCityInfo;

	private List<stGuildMemberData> m_allXinYangCityMember = new List<stGuildMemberData>();

	/// <summary>
	/// Order matters: IsJuanXianMoneyEnough casts its int argument to this enum, so 0, 1 and 2
	/// select gold, small gem and big gem.
	/// </summary>
	public enum Guild_JUANXIAN_TYPE
	{
		GJT_Gold,
		GJT_S_Gem,
		GJT_B_Gem,
		GJT_MAX
	}

	/// <summary>
	/// One row of the reward table: three parallel item and count arrays filled by InitZaJinhua,
	/// plus a description and a multiplier.
	/// </summary>
	public class ZajinhuaAwarddate
	{
		public int m_iId;

		public string m_strname;

		public string m_describe;

		public int m_multiple;

		public int[] m_AwardItemIcon = new int[3];

		public int[] m_AwardItemNum = new int[3];
	}

	/// <summary>
	/// JudianType 0 places the entry in m_oGuildMyJudian. JudianVec holds the two floats read from
	/// the row.
	/// </summary>
	public class CGuildJudian
	{
		public int JudianID;

		public int JudianType;

		public int JudianIcon;

		public Vector2 JudianVec;
	}

	public class CGuildPowerdate
	{
		public int m_iId;

		public string m_Powername;

		public int m_maxNum;

		/// <summary>
		/// Twelve permission values, where 1 grants the power whose EGuildPower value is the index.
		/// </summary>
		public int[] m_oPower = new int[12];
	}

	public class CjzUpInfo
	{
		public string m_strName;

		public int m_iVNum;

		public string m_strInfo;

		public int m_NeedLvl;

		/// <summary>
		/// m_iNeed holds the four requirement values of a building level. For the tavern, m_iVNum
		/// is used as the member cap by GetMAXMemberCount.
		/// </summary>
		public int[] m_iNeed = new int[4];
	}

	/// <summary>
	/// Declare-war failures shown by ShowMsg, as the XUANZHAN_* codes.
	/// </summary>
	public enum GuildWarMsg
	{
		UnReach = XUANZHAN_MY_NOLVL,
		Protectime = XUANZHAN_MY_STOPFIGHT,
		PowerLess = XUANZHAN_NO_MONEY
	}

	/// <summary>
	/// Tabs for the hall UI. The static m_state holds the current one.
	/// </summary>
	public enum OpenDatingUi
	{
		Dating_guanli,
		Dating_Juanxian,
		Dating_jianzhu,
		Dating_xuanzhan,
		Dating_MAX
	}
}
