/*
 * Defines static item templates (CIsItem), filled column by column from a table file, and the item
 * instances (CIsObject) that pair one template with a per-copy CIsData record read from server
 * packets or built locally. A CIsObject finds its template by the short id stored in its data
 * through the item manager and caches it in m_pItem, so most instance methods read fixed values
 * from the template and variable ones from m_oData. Instance methods derive combat score, sell
 * price, display names and level up or down copies. CMhRange holds min/max rolls, and
 * CItemCollection tallies item counts and keeps a world-boss reward list read from a packet.
 */
using UnityEngine;
using System.Collections.Generic;

//////////////////////////////////////////////////////////////////////////////////
//							Data Base Define
//装备信息
//////////////////////////////////////////////////////////////////////////////////

public struct CMhRange
{
    /// <summary>
    /// UnityEngine.Random.Range with int arguments excludes the upper bound, so this yields Min
    /// through Max-1, and Min itself when Min equals Max.
    /// </summary>
    public int Random()
    {
        return UnityEngine.Random.Range(Min, Max);
    }

    /// <summary>
    /// Stores the pair in ascending order whatever order it is given, e.g. Range(9, 4) gives Min 4
    /// and Max 9, so Random never sees an inverted range.
    /// </summary>
    public void Range( int min,int max )
    {
        if (min <= max)
        {
            Min = min;
            Max = max;
        }
        else
        {
            Min = max;
            Max = min;
        }
    }


    public int Min { get; set; }
    public int Max { get; set; }
}

/// <summary>
/// One attribute entry with its id, final value, accumulated amount, index, text and roll range;
/// only the range field starts non-default.
/// </summary>
public class CIsObjectAttr
{
	public short m_iId;
    public int m_iValueNum;				//属性最终值
    public int m_iAddUpNum;
    public int m_iIndex;
    public string m_szDescription = System.String.Empty;
    public CMhRange m_iAttrNum = new CMhRange();
    public EAttrInfo m_eAttrInfo;

	public CIsObjectAttr()
	{
	}
};

/// <summary>
/// ////////////////////////////////
/// 装备相关信息 对应isitem表
/// </summary>
public class CIsItem:IcSlotObject
{
	/// <summary>
	/// Key that CIsObject.BCreateCIsObject copies into CIsData.m_iID; instances later resolve back
	/// to this template through the item manager.
	/// </summary>
	public short m_iItemID;				// Index yand ID yishiyangde
	
	public EIsType m_eType;			//[class_type]
	public EIsQuality m_eQLvl = EIsQuality.EIS_Normal;
	//EQuality：0 白色；1 绿色；2 蓝色；3 金色极品 4 红色神品
	public int m_iCapacity = 1;		//[満仓数量]
	public int m_iPrice;				//[价格]
	
	public CMhRange m_oDurability;		//[耐久度]
	
	/// <summary>
	/// Per-type tuning numbers: GetZhanLiToLvl multiplies m_iVNum1 and m_iVNum2 by the level
	/// gained, and CIsObject.GetCompoundNum divides the stack count by m_iVNum1.
	/// </summary>
	public int m_iVNum0;
	public int m_iVNum1;
	public int m_iVNum2;
	
	public int m_iUseLvl;				//[使用等级]
	public int m_iMetier;				//[职业]
	public int m_iAdvanceDif;			//[阵营强化阶段差]
	public int m_iCoolDown;			//[冷却时间]
	public bool m_bShop = true;			//[処商店]
	public int m_iTaoZhuangId = 0;    //套装ID

    public int m_iDropType;     //0 归属战斗场景掉落
    /// <summary>
    /// Fixed at three slots, matching the three consecutive columns LoadSameInfo reads into it.
    /// </summary>
    public int[] m_oDiaoluoId = new int[3];      //[铸造血]
	
	public bool m_bUseable;			//[使用]
	public bool m_bNoGuildUse;
	public bool m_bSell;				//[販売]
	public EEquipPart m_ePart;			//[装備部位]
	/// <summary>
	/// Integer flag: IsDecompose treats any value above zero as decomposable.
	/// </summary>
	public int m_bDecompose;			//[分解]
    public int m_bDecomposeUseTips;                             //升级分解是否需要提示 0 不提示，1 提示
	public int m_GetItemQuDao;
    public int m_iScript;				//[脚本]		//表示颜色...
    //添加属性
    public short m_iRoleAttr1;			//[附加属性1   显示类型]	
    /// <summary>
    /// Main attribute types used by CIsObject.GetZhanLi; a value counts only when it lies above
    /// EMAT_None and at most EMAT_Max.
    /// </summary>
    public short m_iRoleAttr2;			//[附加属性2   显示类型]
    /// <summary>
    /// Roll range for the first main attribute; BCreateCIsObject seeds new equipment with its Min.
    /// </summary>
    public CMhRange m_iAttrNum1;		//[附加属性数值1]
    public CMhRange m_iAttrNum2;		//[附加属性数值2]

    public int m_iUseTime;				//[喝药CD组] 
	public int m_iPublicSellAddMoney;	//公共仓库售卖添加钱
	/// <summary>
	/// A negative value here is read by BCreateCIsObject as an initial inscription count of its
	/// magnitude.
	/// </summary>
	public int m_iMingKeMax;			//铭刻最大量
	public int m_iSellPrice;			//出售价
	public bool m_bTrade;				//是否可交易
	public bool m_bLiKaiBeiBao;			//移开背包出现确认按钮
	public int m_iShowType;				//显示类类
	public int m_iShowIndex;			//显示索引
	public int m_iGroudPrefab;			//地上预设
	public int m_iIcon;					//显示图标
	public bool m_bLiuGuang;			//是否鎏光
	public int m_iSoundID;				//放下声音
	public int m_iPickSoundID;			//拾起声音

	public CIsItem()
	{
	}
    public string Name { get; set; }
    public string Description { get; set; }
    public string Text
    {
        get
        {
            return string.Empty;
        }
    }
	public eSlotType Type
	{
		get
		{
			return eSlotType.Item;
		}
	}
    /// <summary>
    /// Accepts only parts inside the enum range [0, EEP_COUNT); CountPart must have run first or
    /// m_ePart keeps whatever was last assigned.
    /// </summary>
    public bool TryEquip()
    {
		if (m_ePart < 0 || m_ePart >= EEquipPart.EEP_COUNT)
			return false;
		return true;
    }

    public bool IsSell()
    {
        return m_bSell;              //是否可出售
    }

    public bool IsDecompose()
    {
        return m_bDecompose > 0;        //是否可分解
    }

    public bool IsExchange()
    {
        return m_bTrade;
    }

    public bool IsShowLiuGuang()
    {
        return m_bLiuGuang;
    }

    /// <summary>
    /// Values below 1 or at EIS_Max and above fall back to EIS_Normal; any value in between is cast
    /// straight to the enum, e.g. 2 becomes (EIsQuality)2.
    /// </summary>
    public void SetQLvl(int num)
    {
        if (num < 1 || num >= (int)EIsQuality.EIS_Max)
            m_eQLvl = EIsQuality.EIS_Normal;
        else
            m_eQLvl = (EIsQuality)num;
    }

    /// <summary>
    /// Derives the equipment slot from the item type, so it must run after m_eType is set and
    /// before TryEquip is used.
    /// </summary>
    public void CountPart()
    {
        m_ePart = CItemDefine.GetPartByType(m_eType);
    }
    /// <summary>
    /// 获取套装ID
    /// </summary>
    /// <returns></returns>
    public int GetTaoZhuangIndex()
    {
        int index = -1;
        switch (m_eType)
        {
            case EIsType.EIS_Weapon:
                index = 0;
                break;
            case EIsType.EIS_Armor:
                index = 1;
                break;
            case EIsType.EIS_Necklace:
                index = 2;
                break;
            case EIsType.EIS_Ring:
                index = 3;
                break;
            default:
                index = -1;
                break;
        }
        return index;
    }

    /// <summary>
    /// Keeps 5% with integer truncation toward zero, e.g. 250 gives 1250 / 100 = 12 and -30 gives
    /// -1.
    /// </summary>
    public void SetPublicSellAddMoney(int iMoney)
    {
        m_iPublicSellAddMoney = iMoney * 5 / 100;
    }


    /// <summary>
    /// Reads the remaining columns of one table row in a fixed order, each with NEXTWORD so the
    /// reader advances one field per call. The column order here must match the table exactly; a
    /// failed read returns false at once and leaves the fields read before it already assigned.
    /// </summary>
    public bool LoadSameInfo(IcCSVFile csv)
    {
        if (csv == null) return false;

        int result;
        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))  return false;
        m_iIcon = result;

        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))  return false;
        m_iGroudPrefab = result;

        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))  return false;
        m_iSoundID = result;

        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))  return false;
        m_iPickSoundID = result;

        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))  return false;
        m_iUseTime = result;

        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))   return false;
        m_iVNum0 = result;

        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))  return false;
        m_iVNum1 = result;

        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))  return false;
        m_iVNum2 = result;

        // The sell price is read directly into its field rather than through the shared temporary.
        if (!csv.TextGetInt(out m_iSellPrice, IcCSVFile.NEXTWORD))  return false;

        //可否交易
        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD)) return false;
        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD)) return false;
        // Only the exact value 1 counts as true; 0, 2 or -1 all give false, and the same holds for
        // the other flag columns below.
        m_bTrade = (result == 1);

        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD)) return false;
        m_bLiKaiBeiBao = (result == 1);

        string szDescription;
        if (!csv.TextGetString(out szDescription, IcCSVFile.NEXTWORD)) return false;

        Description = szDescription;

        for (int i = 0; i < 3; ++i)
        {
            if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
                return false;

            m_oDiaoluoId[i] = result;
        }

        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD)) return false;
        m_bLiuGuang = (result == 1);

        //升级分解是否需要提示 0 不提示，1 提示 
        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
            return false;

        m_bDecomposeUseTips = result;

        //获取道具途径
        if (!csv.TextGetInt(out result, IcCSVFile.NEXTWORD))
            return false;

        m_GetItemQuDao = result;

        return true;
    }

    /// <summary>
    /// Sound id 2 selects the alternate clip; every other id, including 0, uses the default drop
    /// clip.
    /// </summary>
    public string GetDropSound()
    {
        if (m_iSoundID == 2)//药品
            return "drophp.wav";

        return "dropitem.wav";//其它
    }

    public string GetPickSound()
    {
        if (m_iPickSoundID == 2)//药品
            return "drink.wav";

        return "pickitem.wav";//其它
    }

    /// <summary>
    /// Builds a resource path from the numeric icon, e.g. icon 1203 gives "uipic/item/1203".
    /// </summary>
    public string GetDisplayPic()
    {
        return string.Format("uipic/item/{0}", m_iIcon); 
    }
    
    public string QualityName
    {
        get
        {
            return CItemDefine.GetColorFormatByQuality(m_eQLvl, Name);
        }
    }

    //获取战力
    public int GetZhanLi()
    {
        int iZhanLi = 0;
        iZhanLi += iZhanLi;
        return iZhanLi;
    }

    /// <summary>
    /// Necklace, ring, weapon and armor share the common enhancement; types not listed return
    /// EEnhanceType_Max as a "none" marker that callers must check.
    /// </summary>
    public EEnhanceType GetEnhanceType()
    {
        switch (m_eType)
        {
            case EIsType.EIS_Necklace:
            case EIsType.EIS_Ring:
            case EIsType.EIS_Weapon:
            case EIsType.EIS_Armor:
                {
                    return EEnhanceType.EEnhanceType_Common;
                }
            case EIsType.EIS_Amulets:
                {
                    return EEnhanceType.EEnhanceType_Amulets;
                }
            case EIsType.EIS_ShiZhuang:
                {
                    return EEnhanceType.EEnhanceType_Fashion;
                }
            case EIsType.EIS_Wing:
                {
                    return EEnhanceType.EEnhanceType_Wing;
                }
            case EIsType.EIS_Ride:
                {
                    return EEnhanceType.EEnhanceType_Ride;
                }
            default:
                break;
        }

        return EEnhanceType.EEnhanceType_Max;
    }
    //道具的 成长值 的百分比
    public float GetChengZhang()
    {
        float fValue = 0.0f;

        return fValue;
    }

    /// <summary>
    /// A metier of zero or below means no job restriction; otherwise the role's metier attribute
    /// must equal it exactly. A null role is always rejected.
    /// </summary>
    public bool CanUseByMetier(CBaseCreature pRole)
    {
        if (pRole == null)
            return false;

        if (m_iMetier > 0 && pRole.GetAttr((int)ERoleAttr.ERA_METIER) != m_iMetier)
            return false;

        return true;
    }

    //是否为残片(用于判断)
    public bool IsDebris()
    {
        if (m_eType == EIsType.EIS_ITEM_DEBRIS
            || m_eType == EIsType.EIS_SEVANT_DEBRIS)
            return true;
        return false;
    }

    /// <summary>
    /// The checks rely on enum order: EIS_Stuff_ATTR is tested first so it is a jewel wherever it
    /// sits, any other type before EIS_Prop is equipment, and the rest split by m_bUseable into
    /// prop or material. Every branch assigns, so the starting 1 is never returned.
    /// </summary>
    public int GetItemClassifyType()
    {
        int iResult = 1;
        if (m_eType == EIsType.EIS_Stuff_ATTR)
        {
            iResult = (int)EItemClassifyType.EICT_Jewel;
        }
        else if (m_eType < EIsType.EIS_Prop)
        {
            iResult = (int)EItemClassifyType.EICT_Equip;
        }
        else
        {
            if (m_bUseable)
            {
                iResult = (int)EItemClassifyType.EICT_Prop;
            }
            else
            {
                iResult = (int)EItemClassifyType.EICT_Material;
            }
        }

        return iResult;
    }

    /// <summary>
    /// Out-of-range indices are mapped to 0 before building the key, so the lookup is always for
    /// one of ROLE_METIER_0 up to EMetier_MAXNUM - 1.
    /// </summary>
    public string GetRoleMetierString(int iIndex)
    {
        if (iIndex < 0 || iIndex >= (int)(EMetier.EMetier_MAXNUM))
        {
            iIndex = 0;
        }
        string str = Language.Get(string.Format("ROLE_METIER_{0}", iIndex));
        return str;
    }

    /// <summary>
    /// Reports the object currently worn in the slot this item's type maps to, not whether that
    /// object is this item. cEquipObj stays null on every false path, including types whose part
    /// falls outside 0 to EEP_Ride.
    /// </summary>
    public bool IsEquipOwn(IcRole pRole, out CIsObject cEquipObj)
    {
        cEquipObj = null;

        if (pRole == null)
            return false;
        //裝備類型
        EEquipPart iPart = CItemDefine.GetPartByType(m_eType);
        if (iPart < 0 || iPart > EEquipPart.EEP_Ride)
            return false;
        //裝備欄
        CIsEquipmentBox cEqBox = pRole.GetEquipBox();
        if (cEqBox == null)
            return false;
        //是否已裝備
        CIsObject cQueryObj = cEqBox.m_PetItem[(int)iPart];
        if (cQueryObj == null)
            return false;
        cEquipObj = cQueryObj;
        return true;
    }

    //隐式转换true false
    public static implicit operator bool(CIsItem item)
    {
        if (item == null)
        {
            return false;
        }
        return true;
    }
}

/// <summary>
/// ///////////////////////////////////////////
/// 身上装备，装备包的装备 
/// 是CIsItem的群体实例
/// </summary>
public class CIsObject : IcSlotObject
{
    public CIsItem m_pItem;
    public long m_oId;
    public bool m_bNewFlag;
    public float m_dropTime;
    public long m_dropTriggerId;
    public int m_dropServerX;
    public int m_dropServerZ;
    public long m_iHostDataID;
    public long m_iDropDelayId;
    public CIsData m_oData = new CIsData();
    public bool m_IsEnoughInBag = true;

    public CIsObject()
    {
	}
	
	/// <summary>
	/// Resolves the template lazily from the id in m_oData and caches it; returns null if the
	/// manager has no entry, and then retries on the next call.
	/// </summary>
	public CIsItem QueryItem()
	{
		if (!m_pItem)
		{
			int iId = QueryData().m_iID;
			m_pItem = CGameWorld.GetItemManager().Search(iId);
		}
		return m_pItem;
	}
	
	public CIsData QueryData()
    {
		return m_oData;
	}
	
	/// <summary>
	/// An iId below 1 means the id is the next short in the packet; a positive iId means the caller
	/// already consumed it. If the template is missing, the rest of the packet is left unread and
	/// false is returned, so the caller's read position is not past this item.
	/// </summary>
	public bool ReadDataInfo(CG_CmdPacket cmd, short iId = 0)
    {
		if (iId < 1)
        {
			m_oData.m_iID = cmd.ReadShort();
		}
        else
        {
			m_oData.m_iID = iId;
		}
		
		m_pItem = CGameWorld.GetItemManager().Search(m_oData.m_iID);
        if (m_pItem == null)
        {
            IcMessageBox.ShowMessage(string.Format("CIsObject::ReadDataInfo itemId({0}) not found", m_oData.m_iID));
            return false;
        }

		// The template's type is passed on because CIsData reads a type-dependent layout after the
		// id.
		return m_oData.ReadDataInfo( cmd, m_pItem.m_eType);;
	}
	
	public bool ReadDBData( CG_CmdPacket cmd)
    {
		m_oData.m_iID = cmd.ReadShort();
		m_pItem = CGameWorld.GetItemManager().Search( m_oData.m_iID );
        if (m_pItem == null)
        {
            IcMessageBox.ShowMessage(string.Format("CIsObject::ReadDBData itemId({0}) not found", m_oData.m_iID));
            return false;
        }
			
		return m_oData.ReadDBData(cmd);
	}
	
	/// <summary>
	/// Always reads the id from the packet, since 0 selects that path in ReadDataInfo.
	/// </summary>
	public bool ReadHuojiaData(CG_CmdPacket cmd)
	{
		return ReadDataInfo(cmd, 0);
	}
	
    /// <summary>
    /// Measured against m_dropTime in the same time unit as the argument, e.g. dropped at 100:
    /// still protected at 130 and not at 131. IsExist uses the same test with 59 instead of 31.
    /// </summary>
    public bool IsProtected(float time)
    {
        if ((time - m_dropTime) < 31)
            return true;
        else
            return false;
    }

    public bool IsExist(float time)
    {
        if ((time - m_dropTime) < 59)
            return true;
        else
            return false;
    }

    /// 读道具的初始信息
    public bool ReadSeeInfo(CG_CmdPacket cmd)
    {
        m_oId = cmd.ReadInt();
        short iItemId = cmd.ReadShort();

        m_dropServerX = cmd.ReadShort();
        m_dropServerZ = cmd.ReadShort();
        m_iHostDataID = cmd.ReadInt();
        m_iDropDelayId = cmd.ReadInt();
        

        // On a missing template the money amount and star byte are left unread and false is
        // returned.
        m_pItem = CGameWorld.GetItemManager().Search(iItemId);
        if (m_pItem == null)
        {
            IcLog.LogError(string.Format("look id={0} ,no ={1}", m_oId, iItemId));
            return false;
        }
        if (m_pItem.m_eType == EIsType.EIS_Money)       //钱
        {
            short iMoney = cmd.ReadShort();
            m_oData.SetAttr((int)EAttrType.EAT_Num, iMoney);
        }
        // 灵绝数代表这道具的品质
        m_oData.SetAttr((int)EAttrType.EAT_Star, cmd.ReadSByte());
        if (m_pItem.m_eType == EIsType.EIS_Money)       //钱
            m_oData.SetAttr((int)EAttrType.EAT_Star, 3);
        
        return true;
    }

    /// 钱也算一种道具
    /// 道具的名称
    public string Name
    {
        get
        {
            if (m_pItem != null)
                return m_pItem.Name;
            return string.Empty;
        }
    }

    /// <summary>
    /// 名字上有颜色值的名字（供UI显示使用）
    /// </summary>
    public string QualityName
    {
        get
        {
            int iQLvl = 0;
            int iNum = 0;
            if (m_oData != null)
            {
                iQLvl = m_oData.GetAttr(2);
                iNum = m_oData.GetAttr(1);
            }

            if (m_pItem != null)
            {
                string itemName = "0";
                itemName = m_pItem.Name;
                if (iNum > 0)
                { 
                    itemName = CItemDefine.GetColorFormatByQuality((EIsQuality)iQLvl, string.Format("+{0} {1}", iNum, itemName));
                }
                else
                {
                    itemName = CItemDefine.GetColorFormatByQuality((EIsQuality)iQLvl, itemName);
                }

                return itemName;
            }
            else
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Writes byte 0, the object id as int, then one int marker: -1 if the main role's backpack
    /// holds this id, the data id of a servant found by this item id, or 0 when neither matches.
    /// </summary>
    public void WriteChatInfo(CG_CmdPacket cmd)
    {
        cmd.WriteByte(0);			//标示为独立道具
        cmd.WriteInt((int)m_oId);
        CIsObject eqObject = CGameWorld.MainRole().GetBackPack().QueryItemId((int)m_oId);
        if (eqObject == null)
        {
            CBaseCreature c = CGameWorld.MainRole().FindServantByItemId((int)m_oId);
            if (c != null) 
            {
                cmd.WriteInt(c.m_iDataId);
            }
            else
            {
                cmd.WriteInt(0);			//宠物DataId，没有为0
            }
        }
        else
            cmd.WriteInt(-1);               //背包道具 
    }

    //图标资源，服务器只发送图标资源的ID，图标名字在客户端拼装
    public string GetDisplayPic()
    {
        return m_pItem ? m_pItem.GetDisplayPic() : null;
    }

    /// 道具的标数量
    public string Text
    {
        // Shows attribute 0 as the stack count, or "0" when m_oData tests false.
        get
        {
            return m_oData ? m_oData.GetAttr(0).ToString() : "0";
        }
    }

    public eSlotType Type
    {
        get
        {
            return eSlotType.IsObject;
        }
    }


    /// <summary>
    /// Sums weighted main attributes, the data record's own score and a set bonus. With
    /// bNoChengZhang the raw stored values are used; otherwise CIsData.GetAttrNumTow supplies them
    /// with the template. Each value is weighted by g_oZhanLiFen[attr type] / 10 in integer math,
    /// e.g. value 120 with weight 25 gives 3000 / 10 = 300.
    /// </summary>
    public int GetZhanLi(bool bNoChengZhang = false)
    {
        int iZhanLi = 0;
        if (m_pItem != null && m_oData != null)
        {
            int iNum1 = 0, iNum2 = 0;
            if (bNoChengZhang)
            {
                iNum1 = m_oData.GetAttr((int)EAttrType.EAT_NumMax);
                iNum2 = m_oData.GetAttr((int)EAttrType.EAT_MaxNum);
            }
            else
            {
                m_oData.GetAttrNumTow(out iNum1, out iNum2, m_pItem);
            }

            // The weight table is indexed by the attribute type, so it must have at least EMAT_Max
            // + 1 entries.
            if (m_pItem.m_iRoleAttr1 > (int)EMainAttrType.EMAT_None && m_pItem.m_iRoleAttr1 <= (int)EMainAttrType.EMAT_Max)
                iZhanLi += iNum1 * CRoleManager.g_oZhanLiFen[m_pItem.m_iRoleAttr1] / 10;
            if (m_pItem.m_iRoleAttr2 > (int)EMainAttrType.EMAT_None && m_pItem.m_iRoleAttr2 <= (int)EMainAttrType.EMAT_Max)
                iZhanLi += iNum2 * CRoleManager.g_oZhanLiFen[m_pItem.m_iRoleAttr2] / 10;

            iZhanLi += m_oData.GetZhanLi();

            //套装战力
            int iTwinId = m_oData.GetAttr((int)EAttrType.EAT_TwinId);
            // The set bonus is added once per item, and only when the set id is positive and the
            // manager finds that set.
            if (iTwinId > 0)
            {
                stTaoZhuang stTao = CGameWorld.GetItemManager().GetTaoZhuang(iTwinId);
                if (stTao != null)
                {
                    iZhanLi += stTao.m_iZhanli;
                }
            }
        }
        return iZhanLi;
    }
    /// <summary>
    /// 获取战力 提升等级指定等级
    /// </summary>
    /// <param name="iLvl"></param>
    /// <returns></returns>
    public int GetZhanLiToLvl(int iLvl)
    {
        int iZhanLi = 0;
        if (m_pItem != null && m_oData != null)
        {
            int iNum1 = 0, iNum2 = 0;
            iNum1 = m_oData.GetAttr((int)EAttrType.EAT_NumMax);
            iNum2 = m_oData.GetAttr((int)EAttrType.EAT_MaxNum);

            if (iLvl > 0 && m_pItem.m_eType <= EIsType.EIS_Ride)
            {
                int iNumNext1 = m_pItem.m_iVNum1 * iLvl;
                int iNumNext2 = m_pItem.m_iVNum2 * iLvl;
                iNum1 += iNumNext1;
                iNum2 += iNumNext2;
            }

            if (m_pItem.m_iRoleAttr1 > (int)EMainAttrType.EMAT_None && m_pItem.m_iRoleAttr1 <= (int)EMainAttrType.EMAT_Max)
                iZhanLi += iNum1 * CRoleManager.g_oZhanLiFen[m_pItem.m_iRoleAttr1] / 10;
            if (m_pItem.m_iRoleAttr2 > (int)EMainAttrType.EMAT_None && m_pItem.m_iRoleAttr2 <= (int)EMainAttrType.EMAT_Max)
                iZhanLi += iNum2 * CRoleManager.g_oZhanLiFen[m_pItem.m_iRoleAttr2] / 10;

            iZhanLi += m_oData.GetZhanLiToLvl(iLvl);

            //套装战力
            int iTwinId = m_oData.GetAttr((int)EAttrType.EAT_TwinId);
            if (iTwinId > 0)
            {
                stTaoZhuang stTao = CGameWorld.GetItemManager().GetTaoZhuang(iTwinId);
                if (stTao != null)
                {
                    iZhanLi += stTao.m_iZhanli;
                }
            }
        }
        return iZhanLi;
    }

    /// <summary>
    /// Types up to and including EIS_Prop sell at the flat template price; later types multiply it
    /// by the stack count, e.g. 12 at 15 gives 180. A missing template or data, or a negative
    /// product, yields 0.
    /// </summary>
    public int GetPrice()
    {
        if (m_pItem == null || m_oData == null)
        {
            return 0;
        }
        int iValue = 0;
        if (m_pItem.m_eType <= EIsType.EIS_Prop)
        {
            iValue = m_pItem.m_iSellPrice;
        }
        else
        {
            iValue = m_oData.GetAttr((int)EAttrType.EAT_Num) * m_pItem.m_iSellPrice;
        }
        if (iValue < 0)
        {
            iValue = 0;
        }
        return iValue;
    }

    /// <summary>
    /// The item is taken out of the role's equipment box before its data changes and put back
    /// afterwards, so the box never holds it mid-change. For EIUT_QH a negative iresult lowers the
    /// level and anything else raises it; EIUT_QH_Check resets growth and raises the level; other
    /// commands change nothing but still detach and reattach. Returns true even when the level step
    /// refuses.
    /// </summary>
    public bool QianghuaItem(int iCommand, IcRole pRole = null, int iresult = 0)
    {
        CIsData pData = QueryData();

        CIsItem pItem = QueryItem();
        if (pData == null || pItem == null)
            return false;
        if (pRole != null && pRole.GetEquipBox() != null)
            pRole.GetEquipBox().PetDetachItem(this);

        if (iCommand == (int)EItemUpDateType.EIUT_QH)
        {
            if (iresult < 0)
            {
                // Passing this makes the object both source and destination, so the level step
                // works on its own current data.
                BCreatelastLvlCobj(this);
            }
            else
            {
                BCreateNextLvlCobj(this);
            }

        }
        else if (iCommand == (int)EItemUpDateType.EIUT_QH_Check)
        {
            BCreateCzCobj(this);
        }
        if (pRole != null && pRole.GetEquipBox() != null)
        {
            pRole.GetEquipBox().PetAttachItem(this);

            CIsEquipmentBox equipBox = pRole.GetEquipBox();
            // When the box is flagged as a giver, the fight role copies the role's attributes and
            // refreshes how this item is shown.
            if (equipBox.m_bGiver)
            {
                CGameWorld.FightRole().CopyAttr(pRole);
                CGameWorld.FightRole().SetShowItemType(this, false);
            }
        }
        return true;
    }
    /// <summary>
    /// Adds iAddLvl to the level attribute and then lets UpEndAttr recompute derived values, with
    /// the same detach, change and reattach order as QianghuaItem.
    /// </summary>
    public bool QianghuaChengZhangItem(int iAddLvl, IcRole pRole = null)
    {
        CIsData pData = QueryData();

        CIsItem pItem = QueryItem();
        if (pData == null || pItem == null)
            return false;
        if (pRole != null)
            pRole.GetEquipBox().PetDetachItem(this);
        pData.AddAttr((int)EAttrType.EAT_Lvl, iAddLvl);
        pData.UpEndAttr();
        if (pRole != null)
        {
            pRole.GetEquipBox().PetAttachItem(this);
            CIsEquipmentBox equipBox = pRole.GetEquipBox();
            if (equipBox.m_bGiver)
            {
                CGameWorld.FightRole().CopyAttr(pRole);
                CGameWorld.FightRole().SetShowItemType(this, false);
            }
        }

        return true;
    }

    /// <summary>
    /// Float division of the stack count by m_iVNum1, e.g. 30 / 10 = 3.0; a zero step gives
    /// infinity or NaN instead of an exception.
    /// </summary>
    public float GetCompoundNum()
    {
        float curNum = m_oData.GetAttr(0);
        float cpdNum = m_pItem.m_iVNum1;
        return curNum / cpdNum;
    }

    //添加铭刻数
    public void AddMingKe(short iAddNum)
    {
        m_oData.m_iMingKeNum = (short)(m_oData.m_iMingKeNum + iAddNum);
        m_oData.AddAttr((int)EAttrType.EAT_NumMax, iAddNum);
        m_oData.AddAttr((int)EAttrType.EAT_MaxNum, iAddNum);
    }

    public void AddBangId(int iRoleId)
    {
        m_oData.m_iBangId = iRoleId;
    }

    public int GetPolishedExp()
    {
        return 0;
    }
    public int GetMaxPolishedExp()
    {
        return 1000;
    }

    /// <summary>
    /// Needs a template m_iAdvanceDif of at least 5 and a level attribute of at least 50; both are
    /// read through QueryItem and QueryData.
    /// </summary>
    public bool IsCanFuse()
    {
        if (QueryItem().m_iAdvanceDif < 5)
            return false;
        if (QueryData().GetAttr((int)(EAttrType.EAT_Lvl)) < 50)
            return false;

        return true;
    }

    //重载接口(建议用于系统类的创建，道具和装备交给接下来的方式创建)
    public bool BCreateCIsObject(CIsItem pItem, int iNum = 1)
    {
        if (pItem == null)
            return false;
        m_pItem = pItem;

        CIsData pData = QueryData();
        pData.Clear();

        pData.m_iID = m_pItem.m_iItemID;
        EIsQuality eQLvl = m_pItem.m_eQLvl;
        if (eQLvl < EIsQuality.EIS_Normal)
        {
            eQLvl = EIsQuality.EIS_Normal;
        }
        pData.SetAttr((int)EAttrType.EAT_Num, iNum);
        pData.SetAttr((int)EAttrType.EAT_Lvl, 0);
        pData.SetAttr((int)EAttrType.EAT_ChengZhangLvl, 0);
        if (eQLvl == EIsQuality.EIS_Legend)
        {
            pData.SetAttr((int)EAttrType.EAT_EvoLvl, 5);
            //第一幻兽是特殊的，初始化为5阶
        }
        pData.m_iMingKeNum = 0;
        EIsType eType = m_pItem.m_eType;
        // Equipment range is EIS_Weapon up to but not including EIS_Prop; only these seed main
        // attributes from the roll minimums, the initial inscription count and the set id.
        if ((int)eType >= (int)EIsType.EIS_Weapon && (int)eType < (int)EIsType.EIS_Prop)
        {
            //内在属性
            pData.SetAttr((int)EAttrType.EAT_NumMax, m_pItem.m_iAttrNum1.Min);
            pData.SetAttr((int)EAttrType.EAT_MaxNum, m_pItem.m_iAttrNum2.Min);
            if (pItem.m_iMingKeMax < 0)
            {
                // A negative maximum gives that many initial inscriptions, e.g. -3 gives 3.
                pData.m_iMingKeNum = (short)(-pItem.m_iMingKeMax);
            }
            //初始化套装ID
            pData.SetAttr((int)EAttrType.EAT_TwinId, pItem.m_iTaoZhuangId);
            pData.SetAttr((int)EAttrType.EAT_Star, (int)eQLvl);
        }
        else
        {
            pData.SetAttr((int)EAttrType.EAT_Star, (int)eQLvl);
        }


        return true;
    }

    /// <summary>
    /// Copies the source into this object before checking the cap, so when level 20 or above
    /// returns false this object already holds the unchanged copy. Rides get their growth level
    /// reset instead of UpEndAttr.
    /// </summary>
    public bool BCreateNextLvlCobj(CIsObject cObj)
    {
        if (cObj == null)
            return false;
        CIsItem pItem = cObj.QueryItem();
        CIsData pCData = cObj.QueryData();
        if (pItem == null || pCData == null)
            return false;
        m_pItem = pItem;
        m_oData.Copy(pCData);
        int iLvl = pCData.GetAttr((int)(EAttrType.EAT_Lvl));
        if (iLvl >= 20)//橙色以下 道具等级最多为20 统一赋值成橙色装备
            return false;
        m_oData.SetAttr((int)(EAttrType.EAT_Lvl), iLvl + 1);
        if (pItem.m_eType != EIsType.EIS_Ride)
        {
            m_oData.UpEndAttr();
        }
        else
        {
            //坐骑添加成长等级
            m_oData.SetAttr((int)EAttrType.EAT_ChengZhangLvl, 0);
        }
        return true;
    }

    /// <summary>
    /// This mirrors BCreateNextLvlCobj but lowers the level by one, down to level 0.
    /// </summary>
    public bool BCreatelastLvlCobj(CIsObject cObj)
    {
        if (cObj == null)
            return false;
        CIsItem pItem = cObj.QueryItem();
        CIsData pCData = cObj.QueryData();
        if (pItem == null || pCData == null)
            return false;
        m_pItem = pItem;
        m_oData.Copy(pCData);
        int iLvl = pCData.GetAttr((int)(EAttrType.EAT_Lvl));
        // Level 0 and below refuse after the copy has already been made into this object.
        if (iLvl <= 0)
            return false;
        m_oData.SetAttr((int)(EAttrType.EAT_Lvl), iLvl - 1);

        // Non-ride items recompute derived values downward; rides only have their growth level
        // reset.
        if (pItem.m_eType != EIsType.EIS_Ride)
        {
            m_oData.DownEndAttr();
        }
        else
        {
            //坐骑添加成长等级
            m_oData.SetAttr((int)EAttrType.EAT_ChengZhangLvl, 0);
        }
        return true;
    }

    /// <summary>
    /// Like BCreateNextLvlCobj with the same cap of 20, but always resets the growth level and
    /// never calls UpEndAttr.
    /// </summary>
    public bool BCreateCzCobj(CIsObject cObj)
    {
        if (cObj == null)
            return false;
        CIsItem pItem = cObj.QueryItem();
        CIsData pCData = cObj.QueryData();
        if (pItem == null || pCData == null)
            return false;
        m_pItem = pItem;
        m_oData.Copy(pCData);
        int iLvl = pCData.GetAttr((int)(EAttrType.EAT_Lvl));
        if (iLvl >= 20)//橙色以下 道具等级最多为20 统一赋值成橙色装备
            return false;
        m_oData.SetAttr((int)(EAttrType.EAT_Lvl), iLvl + 1);
        m_oData.SetAttr((int)EAttrType.EAT_ChengZhangLvl, 0);
        return true;
    }

    /// <summary>
    /// Builds a result from three objects: the template and base data come from cXiShou, level and
    /// star from cbXiShou. iBase 0 takes count, main values and extra attributes from cXiShou and
    /// keeps the larger set id of cXiShou and cbXiShou. Any other iBase keeps the larger set id of
    /// cObj and cXiShou; 99 then takes count and main values from cXiShou with extra attributes
    /// from cbXiShou, and 100 the reverse. Other values change only level, star and set id.
    /// </summary>
    public bool BCreateCzXiShouCobj(CIsObject cObj, CIsObject cXiShou, CIsObject cbXiShou,int iBase )
    {
        if (cObj == null || cXiShou == null || cbXiShou == null)
            return false;
        CIsItem pItem = cObj.QueryItem();
        CIsData pCData = cObj.QueryData();
        if (pItem == null || pCData == null)
            return false;
        CIsItem pXItem = cXiShou.QueryItem();
        CIsData pXCData = cXiShou.QueryData();
        if (pXItem == null || pXCData == null)
            return false;
        CIsItem pBXItem = cbXiShou.QueryItem();
        CIsData pBXCData = cbXiShou.QueryData();
        if (pBXItem == null || pBXCData == null)
            return false;

        m_pItem = pXItem;
        m_oData.Copy(pXCData);
        int iLvl = pBXCData.GetAttr((int)(EAttrType.EAT_Lvl));
        int iStar = pBXCData.GetAttr((int)(EAttrType.EAT_Star));
        m_oData.SetAttr((int)(EAttrType.EAT_Lvl), iLvl);
        m_oData.SetAttr((int)(EAttrType.EAT_Star), iStar);
        if(iBase == 0)
        {
            m_oData.ClearEndAttr();
            m_oData.SetAttr((int)EAttrType.EAT_Num, pXCData.GetAttr((int)EAttrType.EAT_Num));
            if (pBXCData.GetAttr((int)EAttrType.EAT_TwinId) > pXCData.GetAttr((int)EAttrType.EAT_TwinId))
            {
                m_oData.SetAttr((int)EAttrType.EAT_TwinId, pBXCData.GetAttr((int)EAttrType.EAT_TwinId));
            }

            // Relies on enum order: every attribute index from EAT_NumMax through EAT_MaxNum
            // inclusive is copied.
            for (int j = (int)EAttrType.EAT_NumMax; j <= (int)EAttrType.EAT_MaxNum; ++j)
            {
                m_oData.SetAttr(j, pXCData.GetAttr(j));
            }
            for (int k = 0; k < pXCData.m_iCountEndAttr; k++)
                m_oData.AddEndAttr(pXCData.m_endAttr[k].m_iValid, pXCData.m_endAttr[k].m_pAttr, (short)pXCData.m_endAttr[k].m_iId);
      

            return true;
        }
        else
        {
            if (pCData.GetAttr((int)EAttrType.EAT_TwinId) > pXCData.GetAttr((int)EAttrType.EAT_TwinId))
            {
                m_oData.SetAttr((int)EAttrType.EAT_TwinId, pCData.GetAttr((int)EAttrType.EAT_TwinId));
            }

            if(iBase == 99)
            {
                m_oData.SetAttr((int)EAttrType.EAT_Num, pXCData.GetAttr((int)EAttrType.EAT_Num));
                for (int j = (int)EAttrType.EAT_NumMax; j <= (int)EAttrType.EAT_MaxNum; ++j)
                {
                    m_oData.SetAttr(j, pXCData.GetAttr(j));
                }
                m_oData.ClearEndAttr();
                for (int k = 0; k < pBXCData.m_iCountEndAttr; k++)
                    m_oData.AddEndAttr(pBXCData.m_endAttr[k].m_iValid, pBXCData.m_endAttr[k].m_pAttr, (short)pBXCData.m_endAttr[k].m_iId);
                m_pItem.m_iRoleAttr1 = pXItem.m_iRoleAttr1;
                m_pItem.m_iRoleAttr2 = pXItem.m_iRoleAttr2;
            }
            else if(iBase == 100)
            {
                m_oData.SetAttr((int)EAttrType.EAT_Num, pBXCData.GetAttr((int)EAttrType.EAT_Num));
                for (int j = (int)EAttrType.EAT_NumMax; j <= (int)EAttrType.EAT_MaxNum; ++j)
                {
                    m_oData.SetAttr(j, pBXCData.GetAttr(j));
                }
                m_oData.ClearEndAttr();
                for (int k = 0; k < pXCData.m_iCountEndAttr; k++)
                    m_oData.AddEndAttr(pXCData.m_endAttr[k].m_iValid, pXCData.m_endAttr[k].m_pAttr, (short)pXCData.m_endAttr[k].m_iId);
                m_pItem.m_iRoleAttr1 = pXItem.m_iRoleAttr1;
                m_pItem.m_iRoleAttr2 = pXItem.m_iRoleAttr2;
            }
        }
        return true;
    }

    /// <summary>
    /// Checks run from specific to broad because later tests use enum order: rides and skill books
    /// first, then the EIS_Money to EIS_Box range, then the thresholds before EIS_Amulets,
    /// EIS_ShiZhuang and EIS_Ride. Whatever passes all of them falls to the generic key.
    /// </summary>
    public string GetItemType()
    {
        if (m_pItem == null)
            return string.Empty;

        EIsType eITemType = m_pItem.m_eType;

        if (eITemType == EIsType.EIS_Ride)
            return Language.Get("EIS_ZUOJI");

        if (eITemType == EIsType.EIS_SkillBook)
            return Language.Get("EIS_SHU");

        if (eITemType >= EIsType.EIS_Money && eITemType <= EIsType.EIS_Box)
            return Language.Get("EIS_SHIPIN");

        if (eITemType < EIsType.EIS_Amulets)
            return Language.Get("EIS_WUQI");

        if (eITemType < EIsType.EIS_ShiZhuang)
            return Language.Get("EIS_FANGJU");

        if (eITemType < EIsType.EIS_Ride)
            return Language.Get("EIS_BAOWU");

        return Language.Get("EIS_ZAHUO"); //EIS_ZAHUO  在背包界面道具是杂货 在道具属性详情界面道具类型要显示EIS_SHENSHINEILING
    }
    //隐式转换true false
    public static implicit operator bool(CIsObject obj)
    {
        if (obj == null)
        {
            return false;
        }
        return true;
    }
}

public class CItemCollection
{
    private WorldBossData data;

    /// <summary>
    /// Maps item id to total count; AddItem accumulates repeated ids instead of replacing, e.g.
    /// adding id 5 twice with 3 and 2 stores 5.
    /// </summary>
    public Dictionary<int, int> m_oAllItems = new Dictionary<int, int>();

    public void AddItem(int id, int num = 1)
    {
        if (m_oAllItems.ContainsKey(id))
        {
            m_oAllItems[id] += num;
        }
        else
        {
            m_oAllItems[id] = num;
        }
    }

    public void Clear()
    {
        m_oAllItems.Clear();
    }

    /// <summary>
    /// Packet order: short rank, byte item count, then for each item a short id and an int count;
    /// the array is reallocated to the count on every read.
    /// </summary>
    public void ReadData(CG_CmdPacket pPacket)
    {
        data.rank = pPacket.ReadShort();
        data.itemCount = pPacket.ReadByte();
        data.items = new WorldBossItem[data.itemCount];
        for (int i = 0; i < data.itemCount; ++i)
        {
            data.items[i].itemId = pPacket.ReadShort();
            data.items[i].num = pPacket.ReadInt();
        }
    }

    /// <summary>
    /// Resets rank and count, leaving the items array in place; readers should bound their loops by
    /// itemCount.
    /// </summary>
    public void ClearWorldBossItem()
    {
        data.rank = 0;
        data.itemCount = 0;
    }

    public WorldBossData GetWorldBossItem()
    {
        return data;
    }

    /// <summary>
    /// Only ids 10001 to 10008 match; str gets the localized text for a key built from the id, and
    /// is null with false for any other id.
    /// </summary>
    public bool IsWorldBossItem(int itemId, out string str)
    {
        switch (itemId)
        {
            case 10001:
            case 10002:
            case 10003:
            case 10004:
            case 10005:
            case 10006:
            case 10007:
            case 10008:
                str = Language.Get(string.Format("Activity_Boss_{0}", itemId));
                return true;
            default:
                str = null;
                return false;
        }
    }
}
