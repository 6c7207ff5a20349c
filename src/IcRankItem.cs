/*
 * Drives one row of the ranking panel: a player row from UpdateInfo, the local player's row from
 * UpdateMyInfo, or a guild row from UpdateGuildInfo. Each update first switches between the guild
 * and player sub-layouts with ShowGuildOrNot, picks the rank banner with ShowQizhi and the
 * portrait with ShowIcon, then fills labels according to the tab index. The player updates store
 * the shown name, level and combat power so that LookClick can request that player's details and
 * hand the numbers to IcRoleEquipModel. Textures loaded through MyTxtResources.GetTmpPic are
 * released in OnDestroy unless the flag GetTmpPic returned was true.
 */
using UnityEngine;

public class IcRankItem : MonoBehaviour {

	[SerializeField] UITexture m_rank_bg;
	[SerializeField] GameObject m_hero_bg;
	[SerializeField] UILabel m_txt_rank;
	[SerializeField] UISprite m_junxianSpr;
	[SerializeField] UISprite[] m_VipSpr = new UISprite[2];
	[SerializeField] GameObject m_guidPart;
	[SerializeField] GameObject m_OtherdPart;
	[SerializeField] GameObject m_VipLvlObj;
	[SerializeField] UITexture m_topBgTex;
	string m_StrName = string.Empty;
	/// <summary>
	/// Each of these three flags holds the value GetTmpPic returned for one texture; OnDestroy
	/// unloads that texture only when its flag is false.
	/// </summary>
	bool m_bloadingBgUpdate;
	bool m_bloadingTop;
	bool m_bloadingRank;
	void Start()
	{
		UIEventListener.Get(m_hero_bg).onClick += LookClick;
		SetPic();
	}
	void SetPic()
	{
		m_bloadingTop = MyTxtResources.GetTmpPic("uipic/Ranking/bg_huihong", m_topBgTex);
	}
	void OnDestroy()
	{
		// If either texture reference or the portrait's UITexture is missing, the method returns
		// before unloading anything, so none of the three textures is released.
		if (m_topBgTex == null || m_rank_bg == null)
			return;
		UITexture icon = m_hero_bg.GetComponent<UITexture>();
		if (icon == null)
		{
			return;
		}
		if (!m_bloadingBgUpdate)
		{
			Resources.UnloadAsset(icon.mainTexture);
		}
		
		if (!m_bloadingRank)
		{
			Resources.UnloadAsset(m_rank_bg.mainTexture);	// 卸载资源
		}
		
		if (!m_bloadingTop)
		{
			Resources.UnloadAsset(m_topBgTex.mainTexture);	// 卸载资源
		}
		
		// References are cleared after the unloads so the widgets no longer point at released
		// assets.
		m_topBgTex.mainTexture = null;
		m_topBgTex = null;

		m_rank_bg.mainTexture = null;
		m_rank_bg = null;
		
		icon.mainTexture = null;
		icon = null;
	}

	void LookClick(GameObject go)
	{
		if (go == null)
			return;
		IcCommonUIManager.Instance.BOpenMain = false;
		// Clicking the row that carries the local player's name shows a message and sends nothing.
		if (CGameWorld.MainRole().GetName() == m_StrName)
		{
			IcMessageQueue.PushMessage(Language.Get("GuildMemberCanNotOperToOwn"));
			return;
		}
		if (!string.IsNullOrEmpty(m_StrName))
		{
			CNet Net = CGameWorld.GetApp().LoginNet;
			if (Net != null)
			{
				CG_CmdPacket cmd = Net.BeginWrite();
				if (cmd != null)
				{
					// Packet layout: command id, then the negated look-player message id as a
					// signed byte, then the player name; WaitStart is entered only after the
					// packet is sent.
					cmd.WriteShort(CmdDefine.c2l_even);
					cmd.WriteByte(-(sbyte)(ECharMessageId.ECharMessageIdLookPlayer));
					cmd.WriteString(m_StrName);
					Net.Send(cmd);
					CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLookPlayer);
				}
			}
		}
		// These copies run whenever the click passes the own-name check, even when the name is
		// empty and no request was sent; the values come from the last UpdateInfo call.
		IcRoleEquipModel.m_ilvl = m_ilvl;
		IcRoleEquipModel.m_iZhanli = m_izhanli;
		IcRoleEquipModel.bSetInDb = false;
	}
	CRankData m_RankData;
	public int m_izhanli;
	public int m_ilvl;
	/// <summary>
	/// Index 0, 1 and 2 map to banners qizhi01 to qizhi03 and any other index to qizhi04; for
	/// example index 1 gives uipic/Ranking/qizhi02, and -1 also takes the first branch, giving
	/// qizhi00.
	/// </summary>
	void ShowQizhi(int index)
	{
		if (index < 3)
		{
			string tname = string.Format("uipic/Ranking/qizhi0{0}",index+1);
			m_bloadingRank = MyTxtResources.GetTmpPic(tname,m_rank_bg);
		}
		else
		{
			m_bloadingRank = MyTxtResources.GetTmpPic("uipic/Ranking/qizhi04",m_rank_bg);
		}
	}
	/// <summary>
	/// The portrait object needs both a UITexture and a UISprite or nothing changes; isLoad shows
	/// the texture and hides the sprite, otherwise the reverse.
	/// </summary>
	void ShowIcon(bool isLoad,bool isMy = false)
	{
		UITexture IconSprite = m_hero_bg.GetComponent<UITexture>();
		if (IconSprite == null)
		{
			return;
		}
		UISprite Iconspr = m_hero_bg.GetComponent<UISprite>();
		if (Iconspr == null)
		{
			return;
		}
		IconSprite.enabled = isLoad;
		Iconspr.enabled = !isLoad;

		if (isLoad)
		{
			// Guild rows load a flag texture from m_pdate, so UpdateGuildInfo sets m_pdate before
			// calling here; flag 2 gives uipic/Guild/3.
			string path = GetGuildFlag(m_pdate.m_iFlag);
			path = string.Format("uipic/Guild/{0}",path);
			m_bloadingBgUpdate = MyTxtResources.GetTmpPic(path,IconSprite);
		}
		else
		{
			if (!isMy)
			{
				// Player rows use the entry's type id as sprite name, which needs m_RankData set
				// by UpdateInfo first; the local row uses the main role's own sprite.
				Iconspr.spriteName = m_RankData.m_iTypeId.ToString();
			}
			else
			{
				Iconspr.spriteName = CGameWorld.MainRole().IconSprite;
			}
		}
	}

	/// <summary>
	/// Fills the highlighted row from the main role's live attributes rather than from a CRankData;
	/// iMyRank is zero-based, so rank 0 displays as 1.
	/// </summary>
	public void UpdateMyInfo(int iIndex,int iMyRank)
	{
		if (iIndex < 0 || iIndex >= (int)IcRankingPanelManage.Button_Type.BT_Max)
			return;
		ShowGuildOrNot(false);
		ShowQizhi(iMyRank);
		m_junxianSpr.gameObject.SetActive(false);
		m_txt_rank.text = (iMyRank + 1).ToString();

		ShowIcon(false,true);
		m_bgquan.SetActive(true);

		int VipLv = CGameWorld.MainRole().GetVipLv();
		if (VipLv > 0)
		{
			m_VipLvlObj.SetActive(true);
			xianshiVIP(m_VipSpr[0],m_VipSpr[1],VipLv);
		}
		else
		{
			m_VipLvlObj.SetActive(false);
		}
		
		int Color_1 = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_CAMP);
		// Camp values sit one above the EColor index; anything outside 0 to EColor_Green after the
		// decrement falls back to EColor_Red, and only EColor_Red gets the imperial court label.
		Color_1--;
		if (Color_1 < 0 || Color_1 > (int)EColor.EColor_Green) Color_1 = (int)EColor.EColor_Red;
		string strColor = Color_1 == ((int)EColor.EColor_Red) ? Language.Get("TextImperialCourt") : Language.Get("TextKingdom");
		m_name.text = string.Format("{0}({1})",CGameWorld.MainRole().GetName(), strColor);
		m_StrName = CGameWorld.MainRole().GetName();

		switch (iIndex)
		{
		case (int)IcRankingPanelManage.Button_Type.BT_LvlRank :
			m_MoneyOrLvl.text = string.Format("Lv：{0}", GetYellowColStr(CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL).ToString()));
			m_Zhanli.text = string.Format("{0}：{1}", Language.Get("ZhanLi"), GetYellowColStr(CGameWorld.MainRole().GetZhanLi().ToString()));
			break;
		case (int)IcRankingPanelManage.Button_Type.BT_MoneyRank:
			m_MoneyOrLvl.text = string.Format("{0}：{1}",Language.Get("Gold"), GetYellowColStr(CRoleDefine.GetNumBydUnit(CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_Money))));
			m_Zhanli.text = string.Format("{0}：{1}", Language.Get("ZhanLi"), GetYellowColStr(CGameWorld.MainRole().GetZhanLi().ToString()));
			break;
		case (int)IcRankingPanelManage.Button_Type.BT_ZhanLiRank:
			// The combat-power tab swaps the two labels: level goes into m_Zhanli and combat power
			// into m_MoneyOrLvl, as in UpdateInfo for the same tab.
			m_Zhanli.text = string.Format("Lv：{0}", GetYellowColStr(CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL).ToString()));
			m_MoneyOrLvl.text = string.Format("{0}：{1}", Language.Get("ZhanLi"), GetYellowColStr(CGameWorld.MainRole().GetZhanLi().ToString()));
			break;
		case (int)IcRankingPanelManage.Button_Type.BT_JingJiRank:
			stJunXianInfo junxian = CGameWorld.GetRoleManager().FindJunXian(CGameWorld.MainRole().m_iJunXianId);
			// A missing rank title returns with name, icon and VIP already updated.
			if (junxian == null) return;
			if (CGameWorld.MainRole().m_iJunXianId == 0)
			{
				m_junxianSpr.gameObject.SetActive(false);
			}
			else
			{
				m_junxianSpr.gameObject.SetActive(true);
				m_junxianSpr.spriteName = "jun_"+junxian.iId;
			}
			m_MoneyOrLvl.text = string.Format("{0}", junxian.strName);
			m_Zhanli.text = string.Format("{0}：{1}", Language.Get("ShengWang"), GetYellowColStr(CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_ShengWang).ToString()));
			break;
		}
	}
	/// <summary>
	/// Builds the VIP number from digit sprites: 7 gives vip_07 with shiwei hidden; 12 gives vip_01
	/// in gewei and vip_02 in shiwei.
	/// </summary>
	public void xianshiVIP(UISprite gewei,UISprite shiwei,int lvl)
	{
		if (lvl < 10)
		{
			shiwei.gameObject.SetActive(false);
			gewei.spriteName = "vip_0" + lvl;
		}
		else
		{
			shiwei.gameObject.SetActive(true);
			gewei.spriteName = "vip_0" + (lvl/10);
			shiwei.spriteName = "vip_0" + (lvl%10);
		}
	}
	[SerializeField] UILabel m_name;
	[SerializeField] UILabel m_Zhanli;
	[SerializeField] UILabel m_MoneyOrLvl;
	[SerializeField] GameObject m_bgquan;
	/// <summary>
	/// Only ranks 0 to LOOK_PAIHANG_MAX - 1 are drawn; m_RankData is stored before that check, so
	/// it holds the latest entry even when the row is left untouched.
	/// </summary>
	public void UpdateInfo(int iIndex,CRankData pItem,int iRank)
	{
		if (iIndex < 0 || iIndex >= (int)IcRankingPanelManage.Button_Type.BT_Max)
			return;
		if (pItem == null)
			return;
		m_RankData = pItem;
		if (iRank < 0 || iRank >= IcRankingPanelManage.LOOK_PAIHANG_MAX)
			return;
		ShowGuildOrNot(false);
		
		m_junxianSpr.gameObject.SetActive(false);
		ShowQizhi(iRank);

		if (iRank == -1)
			m_txt_rank.text = ">10";
		else
			m_txt_rank.text = (iRank + 1).ToString();
		
		int VipLvl = pItem.m_VipLvl;
		if (VipLvl > 0)
		{
			m_VipLvlObj.SetActive(true);
			xianshiVIP(m_VipSpr[0], m_VipSpr[1], VipLvl);
		}
		else
		{
			m_VipLvlObj.SetActive(false);
		}
		
		ShowIcon(false);
		m_bgquan.SetActive(true);
		
		// Same camp rule as UpdateMyInfo but without the range fallback: only a decremented value
		// equal to EColor_Red gives the imperial court label.
		int iPhyle = pItem.m_iPhyle - 1;
		string strPhyle = iPhyle == (int)EColor.EColor_Red ? Language.Get("TextImperialCourt") : Language.Get("TextKingdom");
		m_name.text = string.Format("{0}({1})", pItem.m_szName,strPhyle);
		// Stored for LookClick, which sends this name and copies level and combat power.
		m_StrName = pItem.m_szName;
		m_izhanli = pItem.m_iZhanLi;
		m_ilvl = pItem.m_iLvl;
		switch (iIndex)
		{
		case 0 :
			m_MoneyOrLvl.text = string.Format("Lv：{0}", GetYellowColStr(pItem.m_iLvl.ToString()));
			m_Zhanli.text = string.Format("{0}：{1}", Language.Get("ZhanLi"), GetYellowColStr(pItem.m_iZhanLi.ToString()));
			break;
		
		case (int)IcRankingPanelManage.Button_Type.BT_MoneyRank:
			m_MoneyOrLvl.text = string.Format("{0}：{1}",Language.Get("Gold"), GetYellowColStr(CRoleDefine.GetNumBydUnit(pItem.m_iMoney)));
			m_Zhanli.text = string.Format("{0}：{1}", Language.Get("ZhanLi"), GetYellowColStr(pItem.m_iZhanLi.ToString()));
			break;
		case (int)IcRankingPanelManage.Button_Type.BT_ZhanLiRank:
			m_Zhanli.text = string.Format("Lv：{0}", GetYellowColStr(pItem.m_iLvl.ToString()));
			m_MoneyOrLvl.text = string.Format("{0}：{1}", Language.Get("ZhanLi"), GetYellowColStr(pItem.m_iZhanLi.ToString()));
			break;
		case 2:
			// The title comes from the entry's m_iRongyu through GetJunxianId; id 0 hides the
			// title sprite but still shows the title name.
			int id = CGameWorld.GetRoleManager().GetJunxianId(pItem.m_iRongyu);
			stJunXianInfo junxian = CGameWorld.GetRoleManager().FindJunXian(id);
			if (junxian == null) return;
			if (id == 0)
			{
				m_junxianSpr.gameObject.SetActive(false);
			}
			else
			{
				m_junxianSpr.gameObject.SetActive(true);
				m_junxianSpr.spriteName = "jun_" + junxian.iId;
			}
			m_MoneyOrLvl.text = string.Format(junxian.strName);
			m_Zhanli.text = string.Format("{0}：{1}", Language.Get("ShengWang"), GetYellowColStr(pItem.m_iRongyu.ToString()));
			break;
		}
		
	}
	private string GetYellowColStr(string str)
	{
		// Unity Color takes 0 to 1 floats, so each 0 to 255 component is divided by 255 before
		// IcColorDB formats the text with it.
		return IcColorDB.GetColorFormatStr(new UnityEngine.Color(229.0f / 255.0f, 133/ 255.0f, 0), str);
	}
	stGuildData m_pdate;
	[SerializeField] UILabel m_GuildName;
	[SerializeField] UILabel m_Guildlvl;
	[SerializeField] UILabel m_GuildNum;
	[SerializeField] UILabel m_GuildHuizhangName;
	[SerializeField] UILabel m_Guildvictory;
	[SerializeField] UILabel m_GuildFight;
	/// <summary>
	/// Unlike UpdateInfo there is no rank range check; iRank picks the banner and is shown as iRank
	/// + 1.
	/// </summary>
	public void UpdateGuildInfo(stGuildData pData,int iRank)
	{
		if (pData == null)
			return;
		m_pdate = pData;
		ShowGuildOrNot(true);
		ShowQizhi(iRank);
		ShowIcon(true);
		int iPhyle = pData.m_iPhyle - 1;
		string strPhyle = iPhyle == (int)EColor.EColor_Red ? Language.Get("TextImperialCourt") : Language.Get("TextKingdom");
		m_GuildName.text = string.Format("{0}：{1}({2})", GetColStr(Language.Get("GuildName")), pData.m_iStrName, strPhyle);
		m_Guildlvl.text = string.Format("{0}：{1}",GetColStr(Language.Get("TextGuildLvl")), pData.m_iLvl);
		m_GuildNum.text = string.Format("{0}：{1}/{2}",GetColStr(Language.Get("GuildPeopleNum")), pData.m_iNum, pData.m_iMaxNum);
		m_GuildHuizhangName.text = string.Format("{0}：{1}", GetColStr(Language.Get("GuildZhiWeiHuiZhang")), pData.m_iLeadName);
		// The NGUI color tags [00FF00] and [-] color only the number and percent sign.
		m_Guildvictory.text = string.Format("{0}：[00FF00]{1}%[-]",GetColStr(Language.Get("WinRate")), pData.m_iVctoryRate);//GREEN
		m_GuildFight.text = string.Format("{0}：{1}",GetColStr(Language.Get("Vitality")), pData.m_iHuoYue);
		m_txt_rank.text = (iRank + 1).ToString();
	}

	/// <summary>
	/// Flag 0, 1 and 2 map to texture names 5, 4 and 3; every other value, negatives included, maps
	/// to 2.
	/// </summary>
	string GetGuildFlag(int flag)
	{
		string str = string.Empty;
		switch(flag)
		{
		case 0:
			str = "5";
			break;
		case 1:
			str = "4";
			break;
		case 2:
			str = "3";
			break;
		default:
			str = "2";
			break;
		}
		return str;
	}

	/// <summary>
	/// Guild mode also hides the VIP badge and disables the portrait collider, so LookClick cannot
	/// fire on guild rows.
	/// </summary>
	void ShowGuildOrNot(bool bShow)
	{
		m_guidPart.SetActive(bShow);
		m_OtherdPart.SetActive(!bShow);
		m_VipLvlObj.SetActive(!bShow);
		Collider collider = m_hero_bg.GetComponent<Collider>();
		if (collider != null)
		{
			collider.enabled = !bShow;
		}
	}

	string GetColStr(string str)
	{
		Color color = new Color(206.0f / 255.0f, 176.0f / 255.0f, 137.0f / 255.0f);
		return IcColorDB.GetColorFormatStr(color,str);
	}
}
