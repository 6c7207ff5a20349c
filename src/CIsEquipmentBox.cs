/*
 * Tracks the item worn in each EEquipPart slot of m_PetItem for one owner creature, and keeps the
 * owner's temporary attributes in step with those items. Paths that fill a slot (GivePetItem,
 * GiveDBPetItem) call PetAttachItem, and paths that empty one (GetPetItem, DeadDropItem,
 * GetServantAllItem) call PetDetachItem, so those two must stay exact mirrors of each other. Both
 * recompute set bonuses: DownTaoZhuang reverses the tiers recorded in m_listTaoZhuang, UpTaoZhuang
 * counts worn pieces, and UpTaoZhuangData applies the tiers again. When m_bGiver is set, the fight
 * role copies the owner's attributes after each change.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CIsEquipmentBox : CIsContainer
{

    /// <summary>
    /// Number of bonus tiers of a set (stTaoZhuang.m_pInfo).
    /// </summary>
    public const int MAX_TAOZHUANG_ATTR = 3;

    /// <summary>
    /// Indexed by EEquipPart; null marks an empty slot.
    /// </summary>
    public CIsObject[] m_PetItem = new CIsObject[(int)EEquipPart.EEP_COUNT];
    /// <summary>
    /// Level boundaries that GetTiShi compares against the worn item's level.
    /// </summary>
    private int[] iNeedLvl = new int[] { 5, 10, 15 };
    /// <summary>
    /// Tier records currently added to the owner, so DownTaoZhuang can subtract exactly what
    /// UpTaoZhuangData added.
    /// </summary>
    private List<CIsAttrData> m_listTaoZhuang = new List<CIsAttrData>();

    public CIsEquipmentBox(CBaseCreature pPlayer, bool bGiver)
        : base((int)EContainer.EGRIDIDX_EQUIPMENT_MAX, 1, pPlayer, bGiver)
    {
    }

    /// <summary>
    /// Only drops the slot references; PetDetachItem is not called and the backpack is not touched.
    /// </summary>
    public void ClearAllItem(bool bGet = false)
    {
        for (int i = 0; i < (int)EEquipPart.EEP_COUNT; i++)
        {
            m_PetItem[i] = null;
        }
    }

    public CIsObject[] GetAllItem()
    {
        return m_PetItem;
    }

    /// <summary>
    /// Returns null for a part outside 0..EEP_COUNT-1.
    /// </summary>
    public CIsObject FindPetItemByPort(EEquipPart iPart)
    {
        if (iPart < 0 || iPart >= EEquipPart.EEP_COUNT) return null;
        return m_PetItem[(int)iPart];
    }

    /// <summary>
    /// Linear scan by m_oId; the first matching slot wins.
    /// </summary>
    public CIsObject FindPetItemById(int iId)
    {
        CIsObject pObj = null;
        for (int i = 0; i < (int)EEquipPart.EEP_COUNT; i++)
        {
            pObj = m_PetItem[i];
            if (pObj != null && pObj.m_oId == iId)
            {
                return pObj;
            }
        }
        return null;
    }

    /// <summary>
    /// For each part, reads an int id; 0 means the slot is empty and nothing else follows for it.
    /// Otherwise the item data follows and is equipped with bReadDb set, which skips the job and
    /// level checks. Parsing stops at the first bad object, leaving the slots filled so far.
    /// </summary>
    public bool ReadServantEquipInfo(CG_CmdPacket pPacket, bool bReconnect)
    {
        if (bReconnect)
        {
            ClearAllItem(true);
        }
        if (pPacket == null) return false;

        for (int i = 0; i < (int)EEquipPart.EEP_COUNT; i++)
        {
            int iId = pPacket.ReadInt();
            if (iId != 0)
            {
                CIsObject pObj = new CIsObject();
                pObj.m_oId = iId;
                if (!pObj.ReadDataInfo(pPacket, 0))
                {
                    return false;
                }
                GivePetItem(pObj, false, true, true);
            }
        }
        return true;
    }

    /// <summary>
    /// Same stream layout as ReadServantEquipInfo, but items go through GiveDBPetItem, so the
    /// backpack is not used.
    /// </summary>
    public bool ReadLookInfo(CG_CmdPacket pPacket, IcRole pRole)
    {
        if (pPacket == null) return false;

        for (int i = 0; i < (int)EEquipPart.EEP_COUNT; i++)
        {
            int iId = pPacket.ReadInt();
            if (iId != 0)
            {
                CIsObject pObj = new CIsObject();
                pObj.m_oId = iId;
                if (!pObj.ReadDataInfo(pPacket, 0))
                {
                    return false;
                }
                GiveDBPetItem(pObj, pRole);
            }
        }
        return true;
    }

    /// <summary>
    /// Count-prefixed list in the DB layout; each item's slot comes from its item part, not from
    /// its position in the stream.
    /// </summary>
    public bool ReadDBEquipInfo(CG_CmdPacket pPacket, IcRole pRole)
    {
        if (pPacket == null) return false;

        short sCount = pPacket.ReadShort();
        for (int i = 0; i < sCount; ++i)
        {
            int iId = pPacket.ReadInt();
            iId += 1;
            short sDataId = pPacket.ReadShort();
            sDataId += 1;
            CIsObject pObj = new CIsObject();
            pObj.m_oId = 0;
            if (!pObj.ReadDBData(pPacket))
            {
                return false;
            }
            GiveDBPetItem(pObj, pRole);
        }
        return true;
    }

    /// <summary>
    /// Writes the slot directly and attaches the item, with no backpack or level checks. A player
    /// role also updates its displayed item.
    /// </summary>
    private bool GiveDBPetItem(CIsObject obj, IcRole pRole)
    {
        if (obj == null || m_owner == null)
        {
            return false;
        }

        EEquipPart iPort = obj.QueryItem().m_ePart;
        if (iPort < 0 || iPort >= EEquipPart.EEP_COUNT)
        {
            return false;
        }
        m_PetItem[(int)iPort] = obj;

        PetAttachItem(obj);
        if (pRole != null && pRole.GetPlayerType() == ERoleType.EROLE_PLAYER)
        {
            pRole.SetShowItemType(obj, false);
        }
        return true;
    }

    /// <summary>
    /// Compares a candidate with the item worn in the same part. It returns -1 when the part is at
    /// or past EEP_Necklace, the slot is empty, or the worn level is not higher. It returns
    /// 19900525 when either item has a negative-id extra entry. Otherwise a code is built from the
    /// level and use-level differences.
    /// </summary>
    public int GetTiShi(CIsObject obj)
    {
        int iReturn = -1;
        EEquipPart iPort = obj.QueryItem().m_ePart;
        if (iPort < 0 || iPort >= EEquipPart.EEP_Necklace)
        {
            return iReturn;
        }
        CIsObject pOnObj = m_PetItem[(int)iPort];
        if (pOnObj != null)
        {
            bool bObj = false;
            bool b = false;
            for (int i = 0; i < obj.m_oData.m_iCountEndAttr; ++i)
            {
                if (obj.m_oData.m_endAttr[i].m_iId < 0)
                {
                    bObj = true;
                }
            }
            for (int i = 0; i < pOnObj.m_oData.m_iCountEndAttr; ++i)
            {
                if (pOnObj.m_oData.m_endAttr[i].m_iId < 0)
                {
                    b = true;
                }
            }
            if (b || bObj) return 19900525;
            int iNlvl = pOnObj.QueryData().GetAttr((int)EAttrType.EAT_Lvl);
            int iNewLvl = obj.QueryData().GetAttr((int)EAttrType.EAT_Lvl);

            int iNeedlv = pOnObj.QueryItem().m_iUseLvl;
            int iNewNeedLvl = obj.QueryItem().m_iUseLvl;
            if (iNewLvl > iNlvl)
            {
                iReturn = -1;
            }
            else if (iNlvl > iNewLvl)
            {
                if (iNeedlv == iNewNeedLvl) iReturn = 0;
                else if (iNeedlv > iNewNeedLvl)
                {
                    iReturn = 1;
                }
                else if (iNlvl <= (int)EEquipLvl.EEL_5)
                {
                    iReturn = 0;
                }
                else if (iNlvl == (int)EEquipLvl.EEL_10)
                {
                    iReturn = 0;
                }
                else if (iNlvl == (int)EEquipLvl.EEL_15)
                {
                    iReturn = 0;
                }
                else
                {
                    // Rounds the use-level gap up to tens: 15 gives 2 and 20 gives 2. For example,
                    // a worn level of 12 reaching here with use levels 40 and 55 gives 2;
                    // threshold 5 is 7 away and is skipped, and threshold 10 is 2 away, so the
                    // code is 1+2=3.
                    int iLvNum = iNewNeedLvl - iNeedlv;
                    int iLv = 0;
                    if (iLvNum % 10 == 0)
                    {
                        iLv = iLvNum / 10;
                    }
                    else
                    {
                        iLv = iLvNum / 10 + 1;
                    }
                    // 1000 when the tier loss would reach or pass the worn level.
                    if (iLv >= iNlvl)
                    {
                        iReturn = 1000;
                    }
                    else
                    {
                        int iLvNumL = 0;
                        for (int i = 0; i < iNeedLvl.Length; ++i)
                        {
                            iLvNumL = iNeedLvl[i] - iNlvl;
                            iLvNumL = Mathf.Abs(iLvNumL);
                            if (iLvNumL > (int)EEquipLvl.EEL_5) continue;
                            if (iLvNumL <= iLv)
                            {
                                iLv = iLvNumL;
                                break;
                            }
                        }
                        iReturn = 1 + iLv;
                    }
                }
                // Adds 100 when the candidate already has a level, but not to a code of 0.
                if (iNewLvl > 0 && iReturn != 0)
                {
                    iReturn = iReturn + 100;
                }
            }
            else
            {
                iReturn = -1;
            }
        }
        return iReturn;
    }

    /// <summary>
    /// Checks job and use level (unless bReadDb), the part range and that a backpack exists; bTry
    /// returns after these checks with nothing changed. Then it takes the item out of the backpack,
    /// moves any occupant into the backpack, may carry levels over for ear to ring2 parts, fills
    /// the slot and attaches the item.
    /// </summary>
    public bool GivePetItem(CIsObject obj, bool bTry, bool bReadDb, bool bReconnect = false)
    {
        if (obj == null)
        {
            return false;
        }

        CIsItem pItem = obj.QueryItem();
        if (pItem == null) return false;

        if (!bReadDb)
        {
            if (!pItem.CanUseByMetier(m_owner))
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Metier);
                return false;
            }

            if (pItem.m_iUseLvl > 0 && m_owner != null && m_owner.GetAttr((int)ERoleAttr.ERA_LEVEL) < pItem.m_iUseLvl)
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Lvl);
                return false;
            }
        }

        EEquipPart iPort = obj.QueryItem().m_ePart;
        if (iPort < 0 || iPort >= EEquipPart.EEP_COUNT)
        {
            return false;
        }

        CIsContainer Backpack = CGameWorld.MainRole().GetBackPack();
        if (Backpack == null)
        {
            return false;
        }

        if (bTry)
        {
            return true;
        }

        // Taking the new item out first frees a backpack cell, which GetPetItem's empty-cell check
        // then needs for the old item.
        Backpack.QueryItemId((int)obj.m_oId, true);

        CIsObject changeObject = null;
        CIsObject newObject = obj;

        if (m_PetItem[(int)iPort] != null)
        {
            // Captured before GetPetItem empties the slot, so the old item can still give its
            // level to the new one.
            if (iPort >= EEquipPart.EEP_EAR && iPort <= EEquipPart.EEP_RING2)
            {
                changeObject = m_PetItem[(int)iPort];
            }

            //检查能否放到包中

            CIsObject pPutOffItem = GetPetItem(iPort, false); //先把原来的脱下来
            if (pPutOffItem == null) return false;          //放入物品栏失败
        }

        if (changeObject)
        {
            EquipServantItem(changeObject, newObject);
        }
        m_PetItem[(int)iPort] = obj;

        PetAttachItem(obj);

        if (m_owner != null && m_bGiver)
        {
            CGameWorld.FightRole().CopyAttr(m_owner);
            CGameWorld.FightRole().SetShowItemType(obj, false);
        }

        return true;
    }

    //  Servent穿装备，因为服务器会自动调整装备属性
    private void EquipServantItem(CIsObject pEquipObj, CIsObject pPackObj)
    {
        // Moves enhance level from the item being removed to the one going on. Both must have the
        // same type and no negative-id extra entries, and the outgoing level must be strictly
        // higher. When the incoming use level is higher, the loss is that gap divided by 10 and
        // rounded up; otherwise there is no loss. The result is aborted if below 1 and raised back
        // to the 15, 10 or 5 band it started in. For example, level 12 with a gap of 30 loses 3,
        // giving 9, which is raised to 10.
        if (!pEquipObj || !pPackObj) return;
        CIsItem pEquipItem = pEquipObj.QueryItem();
        CIsData pEquipData = pEquipObj.QueryData();
        if (!pEquipItem || !pEquipData) return;
        CIsItem pPackItem = pPackObj.QueryItem();
        CIsData pPackData = pPackObj.QueryData();
        if (!pPackItem || !pPackData) return;

        for (int i = 0; i < pEquipData.m_iCountEndAttr; ++i)
        {
            if (pEquipData.m_endAttr[i].m_iId < 0) return;
        }
        for (int i = 0; i < pPackData.m_iCountEndAttr; ++i)
        {
            if (pPackData.m_endAttr[i].m_iId < 0) return;
        }

        if (pEquipItem.m_eType != pPackItem.m_eType) return;

        int iEquipLvl = pEquipData.GetAttr((int)EAttrType.EAT_Lvl);
        int iPackLvl = pPackData.GetAttr((int)EAttrType.EAT_Lvl);
        int iEquipUseLvl = pEquipItem.m_iUseLvl;
        int iPackUseLvl = pPackItem.m_iUseLvl;
        if (iEquipLvl <= iPackLvl) return;

        bool bVaild = false;
        int iLvNum = 0;

        if (iEquipLvl <= (int)EEquipLvl.EEL_5 || iEquipUseLvl >= iPackUseLvl)
        {
            bVaild = true;
        }
        else if (iEquipUseLvl == iPackUseLvl)
        {
            bVaild = true;
        }
        else if (iEquipUseLvl < iPackUseLvl)
        {
            int iLvNumRes = iPackUseLvl - iEquipUseLvl;
            bVaild = true;
            if (iLvNumRes % 10 == 0)
            {
                iLvNum = iLvNumRes / 10;
            }
            else
            {
                iLvNum = iLvNumRes / 10 + 1;
            }
        }

        if (bVaild)
        {
            int iEquipLvlRes = iEquipLvl - iLvNum;
            if (iEquipLvlRes < 1) return;
            if (iEquipLvl >= 15 && iEquipLvlRes < 15)
            {
                iEquipLvlRes = 15;
            }
            else if (iEquipLvl >= 10 && iEquipLvlRes < 10)
            {
                iEquipLvlRes = 10;
            }
            else if (iEquipLvl >= 5 && iEquipLvlRes < 5)
            {
                iEquipLvlRes = 5;
            }

            // Swaps levels. The outgoing item's extra entries step down through all its old levels
            // and then up to iPackLvl. The incoming item's entries step by the difference between
            // its new level and iPackLvl.
            pEquipData.SetAttr((int)EAttrType.EAT_Lvl, 0);
            pPackData.SetAttr((int)EAttrType.EAT_Lvl, iEquipLvlRes);

            for (int i = 0; i < iEquipLvl; ++i)
            {
                pEquipData.DownEndAttr();
            }
            pEquipData.SetAttr((int)EAttrType.EAT_Lvl, iPackLvl);
            for (int i = 0; i < iPackLvl; ++i)
            {
                pEquipData.UpEndAttr();
            }

            if (iEquipLvlRes > iPackLvl)
            {
                for (int i = 0; i < iEquipLvlRes - iPackLvl; ++i)
                {
                    pPackData.UpEndAttr();
                }
            }
            else if (iEquipLvlRes < iPackLvl)
            {
                for (int i = 0; i < iPackLvl - iEquipLvlRes; ++i)
                {
                    pPackData.DownEndAttr();
                }
            }
        }
    }

    //死亡掉落
    public CIsObject DeadDropItem(EEquipPart ipart)
    {
        // Empties the slot and detaches the item without using the backpack; the caller owns the
        // returned object.
        if (ipart < 0 || ipart >= EEquipPart.EEP_COUNT || m_owner == null)
        {
            return null;
        }

        CIsObject pItemOn = m_PetItem[(int)ipart];
        if (pItemOn == null)
        {
            return null;
        }

        m_PetItem[(int)ipart] = null;

        PetDetachItem(pItemOn);

        if (m_owner != null && m_bGiver)
        {
            CGameWorld.FightRole().CopyAttr(m_owner);
            CGameWorld.FightRole().SetShowItemType(pItemOn, true);
        }
        return pItemOn;
    }

    /// <summary>
    /// Needs at least one empty backpack cell; bTry returns the item after the checks without
    /// moving it. The slot is cleared and the item detached only after Append succeeds.
    /// </summary>
    public CIsObject GetPetItem(EEquipPart ipart, bool bTry)
    {
        if (ipart < 0 || ipart >= EEquipPart.EEP_COUNT || m_owner == null)
        {
            return null;
        }

        CIsObject pItemOn = m_PetItem[(int)ipart];
        if (pItemOn == null)
        {
            return null;
        }

        CIsContainer backpack = CGameWorld.MainRole().GetBackPack();
        if (backpack == null)
        {
            return null;
        }

        if (CGameWorld.MainRole().GetEmptyItemCount() < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return null;
        }

        if (bTry)
        {
            return pItemOn;
        }

        if (!backpack.Append(pItemOn))
        {
            return null;
        }

        m_PetItem[(int)ipart] = null;

        PetDetachItem(pItemOn);
        if (m_owner != null && m_bGiver)
        {
            CGameWorld.FightRole().CopyAttr(m_owner);
            CGameWorld.FightRole().SetShowItemType(pItemOn, true);
        }

        return pItemOn;
    }

    /// <summary>
    /// Moves worn items to the backpack in slot order and stops at the first failed Append, so
    /// later slots stay worn.
    /// </summary>
    public void GetServantAllItem()
    {
        CIsContainer backpack = CGameWorld.MainRole().GetBackPack();
        if (backpack == null)
        {
            return;
        }

        for (int i = 0; i < (int)EEquipPart.EEP_COUNT; i++)
        {
            CIsObject pObj = m_PetItem[i];
            if (pObj == null)
            {
                continue;
            }

            if (!backpack.Append(pObj))
            {
                return;
            }

            m_PetItem[i] = null;
            PetDetachItem(pObj);
        }
        if (m_owner != null && m_bGiver)
        {
            CGameWorld.FightRole().CopyAttr(m_owner);
        }
    }

    /// <summary>
    /// Matches by reference, not by id; returns EEP_NULL when the object is not worn.
    /// </summary>
    public EEquipPart GetItemUsePort(CIsObject pObj)
    {
        if (pObj == null) return EEquipPart.EEP_NULL;

        CIsObject p = null;
        for (int i = 0; i < (int)EEquipPart.EEP_COUNT; ++i)
        {
            p = m_PetItem[i];
            if (p == pObj)
            {
                return (EEquipPart)i;
            }
        }

        return EEquipPart.EEP_NULL;
    }

    /// <summary>
    /// Adds the enhanced base pair to the item's first role attribute, and to its second only when
    /// that index is positive. A necklace also adds growth*3 to max HP and MP, and a ride adds 300
    /// speed. Extra entries are added by kind, with EAI_Pet entries only for non-player owners.
    /// m_owner is dereferenced without a check.
    /// </summary>
    public bool PetAttachItem(CIsObject pObject)
    {
        if (pObject == null)
        {
            return false;
        }

        CIsItem pItem = pObject.QueryItem();
        CIsData pData = pObject.QueryData();
        if (pItem == null || pData == null)
        {
            return false;
        }

        int iAttr = 0;
        int iAttr2 = 0;
        pData.GetAttrNumTow(out iAttr, out iAttr2, pItem);

        m_owner.AddTmpAttr(pItem.m_iRoleAttr1, iAttr);
        //自动装备副属性
        if (pItem.m_iRoleAttr2 > 0)
        {
            m_owner.AddTmpAttr(pItem.m_iRoleAttr2, iAttr2); //将伤害也加入到主属性中
        }

        if (pItem.m_eType == EIsType.EIS_Necklace)
        {
            int iEnh = pData.GetAttr((int)EAttrType.EAT_ChengZhangLvl) * 3;
            m_owner.AddTmpAttr((int)ERoleAttr.ERA_MAX_HP, iEnh);
            m_owner.AddTmpAttr((int)ERoleAttr.ERA_MAX_MP, iEnh);
        }

        if (pItem.m_eType == EIsType.EIS_Ride)
        {
            m_owner.AddTmpAttr((int)ERoleAttr.ERA_SPEED, 300);
        }

        for (int i = 0; i < pData.m_iCountEndAttr; ++i)
        {
            switch (pData.m_endAttr[i].m_eAttrInfo)
            {
                case EAttrInfo.EAI_Normal:
                    {
                        m_owner.AddTmpAttr(pData.m_endAttr[i].m_iIndex, pData.m_endAttr[i].m_iValid);
                    }
                    break;
                case EAttrInfo.EAI_Pet:
                    {
                        if (m_owner.GetPlayerType() != ERoleType.EROLE_PLAYER)
                        {
                            m_owner.AddTmpAttr(pData.m_endAttr[i].m_iIndex, pData.m_endAttr[i].m_iValid);
                        }
                    }
                    break;
                case EAttrInfo.EAI_AddSkillVilue:
                    {
                        if (pData.m_endAttr[i].m_pAttr != null)
                        {
                            m_owner.AddSkillValue(pData.m_endAttr[i].m_pAttr.m_iValueNum, pData.m_endAttr[i].m_iIndex, pData.m_endAttr[i].m_iValid);
                        }
                    }
                    break;
            }
        }

        //处理套装
        int iTao = pData.GetAttr((int)EAttrType.EAT_TwinId);
        // The set recount runs after the slot is written, so UpTaoZhuang includes this item; the
        // applied tiers are removed first so they are never counted twice.
        if (iTao > 0)
        {
            stTaoZhuang pTaoZhuang = CGameWorld.GetItemManager().GetTaoZhuang(iTao);
            if (pTaoZhuang != null)
            {
                DownTaoZhuang(pTaoZhuang.m_iId);
                int iNum = UpTaoZhuang(pTaoZhuang.m_iId);
                if (iNum >= 2)
                {
                    UpTaoZhuangData(pTaoZhuang, iNum);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Exact negation of PetAttachItem. Callers clear the slot first, so the set recount here no
    /// longer counts the item being removed.
    /// </summary>
    public bool PetDetachItem(CIsObject pObject)
    {
        if (pObject == null)
        {
            return false;
        }

        CIsItem pItem = pObject.QueryItem();
        CIsData pData = pObject.QueryData();
        if (pItem == null || pData == null)
        {
            return false;
        }

        int iAttr = 0;
        int iAttr2 = 0;
        pData.GetAttrNumTow(out iAttr, out iAttr2, pItem);

        m_owner.AddTmpAttr(pItem.m_iRoleAttr1, -iAttr);
        //自动装备副属性
        if (pItem.m_iRoleAttr2 > 0)
        {
            m_owner.AddTmpAttr(pItem.m_iRoleAttr2, -iAttr2); //将伤害也加入到主属性中
        }

        if (pItem.m_eType == EIsType.EIS_Necklace)
        {
            int iEnh = pData.GetAttr((int)EAttrType.EAT_ChengZhangLvl) * 3;
            m_owner.AddTmpAttr((int)ERoleAttr.ERA_MAX_HP, -iEnh);
            m_owner.AddTmpAttr((int)ERoleAttr.ERA_MAX_MP, -iEnh);
        }

        if (pItem.m_eType == EIsType.EIS_Ride)
        {
            m_owner.AddTmpAttr((int)ERoleAttr.ERA_SPEED, -300);
        }

        for (int i = 0; i < pData.m_iCountEndAttr; ++i)
        {
            switch (pData.m_endAttr[i].m_eAttrInfo)
            {
                case EAttrInfo.EAI_Normal:
                    {
                        m_owner.AddTmpAttr(pData.m_endAttr[i].m_iIndex, -pData.m_endAttr[i].m_iValid);
                    }
                    break;
                case EAttrInfo.EAI_Pet:
                    {
                        if (m_owner.GetPlayerType() != ERoleType.EROLE_PLAYER)
                        {
                            m_owner.AddTmpAttr(pData.m_endAttr[i].m_iIndex, -pData.m_endAttr[i].m_iValid);
                        }
                    }
                    break;
                case EAttrInfo.EAI_AddSkillVilue:
                    {
                        if (pData.m_endAttr[i].m_pAttr != null)
                        {
                            m_owner.AddSkillValue(pData.m_endAttr[i].m_pAttr.m_iValueNum, pData.m_endAttr[i].m_iIndex, -pData.m_endAttr[i].m_iValid);
                        }
                    }
                    break;
            }
        }

        //处理套装
        int iTao = pData.GetAttr((int)EAttrType.EAT_TwinId);
        if (iTao > 0)
        {
            stTaoZhuang pTaoZhuang = CGameWorld.GetItemManager().GetTaoZhuang(iTao);
            if (pTaoZhuang != null)
            {
                DownTaoZhuang(pTaoZhuang.m_iId);
                int iNum = UpTaoZhuang(pTaoZhuang.m_iId);
                if (iNum >= 2)
                {
                    UpTaoZhuangData(pTaoZhuang, iNum);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Only EIUT_Trip is handled. It clears the container, reads a count of (id, item data)
    /// records, and appends each to the container when iCon is 1 or to the warehouse when iCon is
    /// 2; other iCon values parse the records and keep none. Returns false at the first record that
    /// fails to parse.
    /// </summary>
    public override bool ReadUpdate(int type, CG_CmdPacket cmd, int iCon = 1)
    {
        switch (type)
        {
            case (int)EItemUpDateType.EIUT_Trip:
                {
                    Clear();
                    short sCount = cmd.ReadShort();
                    for (int i = 0; i < sCount; ++i)
                    {
                        int iObjId = cmd.ReadInt();
                        CIsObject pTmp = new CIsObject();
                        pTmp.m_oId = iObjId;
                        if (pTmp.ReadDataInfo(cmd, 0) == false)
                        {
                            return false;
                        }

                        if (iCon == 1)
                        {
                            Append(pTmp);
                        }
                        else if (iCon == 2)
                        {
                            AppendWarehouse(pTmp);
                        }
                    }
                }
                break;
            default:
                break;
        }

        return true;
    }

    public void ClearTaoZhuang()
    {
        m_listTaoZhuang.Clear();
    }

    /// <summary>
    /// Counts worn items with set id iId; 4 pieces are treated as 3.
    /// </summary>
    public int UpTaoZhuang(int iId)
    {
        CIsObject p = null;
        int iNum = 0;
        for (int i = 0; i < (int)EEquipPart.EEP_COUNT; ++i)
        {
            p = m_PetItem[i];
            if (p != null && p.QueryData() != null && p.QueryData().GetAttr((int)EAttrType.EAT_TwinId) == iId)
            {
                iNum++;
            }
        }
        if (iNum == 4) iNum = 3;
        return iNum;
    }

    /// <summary>
    /// Applies iNum-1 tiers, clamped to 1..3: 2 pieces apply tier 0, and 3 pieces apply tiers 0 and
    /// 1. A normal max-HP bonus is also added to max MP. Stops at the first null tier, and records
    /// each tier it applies.
    /// </summary>
    private void UpTaoZhuangData(stTaoZhuang pTaoZhuang, int iNum)
    {
        if (pTaoZhuang == null) return;

        int iC = iNum - 2 + 1;
        if (iC < 1) return;
        if (iC > 3) iC = 3;

        for (int i = 0; i < iC; ++i)
        {
            CIsAttrData pInfo = pTaoZhuang.m_pInfo[i];
            if (pInfo == null) return;

            switch (pInfo.m_eAttrInfo)
            {
                case EAttrInfo.EAI_Normal:
                    {
                        m_owner.AddTmpAttr(pInfo.m_iIndex, pInfo.m_iValid);
                        if (pInfo.m_iIndex == (int)ERoleAttr.ERA_MAX_HP)
                        {
                            m_owner.AddTmpAttr((int)ERoleAttr.ERA_MAX_MP, pInfo.m_iValid);
                        }
                    }
                    break;
                case EAttrInfo.EAI_Pet:
                    {
                        if (m_owner.GetPlayerType() != ERoleType.EROLE_PLAYER)
                        {
                            m_owner.AddTmpAttr(pInfo.m_iIndex, pInfo.m_iValid);
                        }
                    }
                    break;
                case EAttrInfo.EAI_AddSkillVilue:
                    {
                        if (pInfo.m_pAttr != null)
                        {
                            m_owner.AddSkillValue(pInfo.m_pAttr.m_iValueNum, pInfo.m_iIndex, pInfo.m_iValid);
                        }
                    }
                    break;
            }

            m_listTaoZhuang.Add(pInfo);
        }
    }

    /// <summary>
    /// Reverses and removes entries whose m_iTaoZhuangId equals iId, or every entry when iId is 0
    /// or less. The index only moves on a skip, because Remove shifts the later entries down. A
    /// null entry clears the list without reversing anything.
    /// </summary>
    private void DownTaoZhuang(int iId)
    {
        if (m_listTaoZhuang.Count < 1) return;
        CIsAttrData pInfo = null;
        int i = 0;
        while (i < m_listTaoZhuang.Count)
        {
            pInfo = m_listTaoZhuang[i];
            if (pInfo != null)
            {
                if (iId > 0 && iId != pInfo.m_iTaoZhuangId)
                {
                    i++;
                    continue;
                }

                switch (pInfo.m_eAttrInfo)
                {
                    case EAttrInfo.EAI_Normal:
                        {
                            m_owner.AddTmpAttr(pInfo.m_iIndex, -pInfo.m_iValid);
                            if (pInfo.m_iIndex == (int)ERoleAttr.ERA_MAX_HP)
                            {
                                m_owner.AddTmpAttr((int)ERoleAttr.ERA_MAX_MP, -pInfo.m_iValid);
                            }
                        }
                        break;
                    case EAttrInfo.EAI_Pet:
                        {
                            if (m_owner.GetPlayerType() != ERoleType.EROLE_PLAYER)
                            {
                                m_owner.AddTmpAttr(pInfo.m_iIndex, -pInfo.m_iValid);
                            }
                        }
                        break;
                    case EAttrInfo.EAI_AddSkillVilue:
                        {
                            if (pInfo.m_pAttr != null)
                            {
                                m_owner.AddSkillValue(pInfo.m_pAttr.m_iValueNum, pInfo.m_iIndex, -pInfo.m_iValid);
                            }
                        }
                        break;
                }
                m_listTaoZhuang.Remove(pInfo);
            }
            else
            {
                m_listTaoZhuang.Clear();
                return;
            }
        }
    }

    /// <summary>
    /// Sum of GetZhanLi(false) over worn items.
    /// </summary>
    public int GetZhanLi()
    {
        int iReturn = 0;
        CIsObject pObj = null;
        for (int i = 0; i < (int)EEquipPart.EEP_COUNT; i++)
        {
            pObj = m_PetItem[i];
            if (pObj != null)
            {
                iReturn += pObj.GetZhanLi(false);
            }
        }
        return iReturn;
    }

    /// <summary>
    /// Reads, not writes: for each slot, a short type, where 0 or less leaves the slot empty;
    /// otherwise the item data is parsed with that type. Slots are replaced without PetAttachItem
    /// or PetDetachItem.
    /// </summary>
    public void WriteLookItem(CG_CmdPacket pPacket)
    {
        CIsObject pObj = null;
        short sType = 0;
        for(int i = 0; i < (int)EEquipPart.EEP_COUNT; ++i)
        {
            m_PetItem[i] = null;
            sType = pPacket.ReadShort();
            if (sType > 0)
            {
                pObj = new CIsObject();
                if (pObj.ReadDataInfo(pPacket, sType))
                {
                    m_PetItem[i] = pObj;
                }
                else
                {
                    pObj = null;
                }
            }
        }
    } 
}
