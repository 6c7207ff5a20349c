/*
 * Runs a combine window with four material slots and one result slot. Start wires the buttons,
 * starts the async load of a selection panel prefab, loads the background, and puts the object
 * recorded in IcCommonUIManager into slot 0. ShowHechengItem then looks up combine data by that
 * item id to fill the cost, result preview and description. Clicking a material slot opens the
 * selection panel filtered by the slot 0 item, and its callback fills or clears the clicked slot
 * through m_iWeizhi. The combine button needs all four slots filled and the cost paid, then sends
 * every slot's object id; SuccessResult clears everything and reloads from the returned object.
 */
using UnityEngine;
using System.Collections;

public class IcHechengUi : MonoBehaviour
{
    public const int MAX_HECHENGDAOJU = 4;

    [SerializeField]
    UILabel m_constLab = null;
    [SerializeField]
    UILabel m_miaosuLab = null;
    [SerializeField]
    GameObject m_CloseBtn;
    [SerializeField]
    GameObject m_HechengBtn;
    [SerializeField]
    GameObject[] m_CailiaoParent = new GameObject[MAX_HECHENGDAOJU];
    [SerializeField]
    GameObject m_HechengParent;
    [SerializeField]
    GameObject m_Parent;
    /// <summary>
    /// m_oslot and m_Cobj are parallel by slot position. m_Cobj holds the chosen objects, and
    /// m_oslot holds their slot widgets, created lazily.
    /// </summary>
    IcSlot[] m_oslot = new IcSlot[MAX_HECHENGDAOJU];
    /// <summary>
    /// Slot last clicked, or -1 before any click; OnSelItemCallBack writes into this position.
    /// </summary>
    int m_iWeizhi = -1;
    int m_iConstMoney;
    IcSlot m_HechengSlot = null;
    CIsObject[] m_Cobj = new CIsObject[MAX_HECHENGDAOJU];
    /// <summary>
    /// Object that seeded slot 0; ChooseItemClick does nothing while it is null.
    /// </summary>
    CIsObject m_cObj = null;   


    [SerializeField]
    string m_assetPath = "";
    GameObject m_selItemInfoPrefab = null;

    [SerializeField]
    UITexture m_bg = null;
    /// <summary>
    /// Result of GetTmpPic; OnDestroy unloads the background texture only when this is false.
    /// </summary>
    bool m_bloadingBgUpdate = false;

    IcEffectFixPosition m_pBtnEffect;

    EIsType m_eType;
    IcSelectItemPanel m_itemPanel = null;
    CIsObject m_selCobj = null;

 
    //成功界面
    [SerializeField]
    GameObject m_effectParent;

    IcEffectFixPosition pQianghuaResult = null;
    int m_iHechengItemId = 0;
    void Awake()
    {
        // Registered in Awake, so the manager holds this window before Start runs.
        IcCommonUIManager.Instance.IcHechengUiManage = this;
    }
    void LoadAsset()
    {
        if (m_selItemInfoPrefab == null)
        {
            // Load is requested only while no prefab is stored. m_selItemInfoPrefab stays null
            // until OnCallBack runs.
            IcAsyncAssetUI pView = m_Parent.AddComponent<IcAsyncAssetUI>();
            if (pView != null)
            {
                pView.AddCallBack(OnCallBack);
                pView.AsyncLoadUIAsset(m_Parent, m_assetPath, "prefab");
            }
        }
    }

    void OnCallBack(Object asset)
    {
        m_selItemInfoPrefab = asset as GameObject;
    }

    void SetPic()
    {
        m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Others/bg_001", m_bg);
    }

    void OnDestroy()
    {        
        if (m_bg != null)
        {
            if (!m_bloadingBgUpdate)
            {
                Resources.UnloadAsset(m_bg.mainTexture);
            }            
            m_bg.mainTexture = null;
            m_bg = null;
        }

        // Removes the same index-tagged listeners that InitButtons added.
        for (int i = 0; i < MAX_HECHENGDAOJU; i++)
        {
            UIEventListener.Get(m_CailiaoParent[i], i).onClickIndex -= ChooseItemClick;
        }

        UIEventListener.Get(m_CloseBtn).onClick -= CloseClick;
        UIEventListener.Get(m_HechengBtn).onClick -= HechengClick;


        if (pQianghuaResult != null)
        {
            pQianghuaResult.Delete();
            pQianghuaResult = null;
        }
    }
	// Use this for initialization
	void Start()
    {
        InitButtons();
        LoadAsset();
        SetPic();
		
        ShowCailiaoInfo(IcCommonUIManager.Instance.m_czRecordCobj);
	}

    void InitButtons()
    {
        for (int i = 0; i < MAX_HECHENGDAOJU; i++)
        {
            UIEventListener.Get(m_CailiaoParent[i], i).onClickIndex += ChooseItemClick;
        }

        UIEventListener.Get(m_CloseBtn).onClick += CloseClick;
        UIEventListener.Get(m_HechengBtn).onClick += HechengClick;
        //加载合成按钮特效
        StartCoroutine(waittime());
    }
    IEnumerator waittime()
    {
        // The effect is added after the configured delay, and the returned value is stored back
        // into m_pBtnEffect.
        yield return new WaitForSeconds(IcCommonUIManager.Instance.m_iDelayTime);
        m_pBtnEffect = CGameWorld.GetApp().AddbuttonEffect(m_pBtnEffect, m_HechengBtn, 0.7f);
    }
    /// <summary>
    /// The panel is created on the first click and its callback registered once. The filter passes
    /// the current slot object as preselected, the seed item id, and 1 for EIS_Stuff_ATTR or 2 for
    /// other types.
    /// </summary>
    void ChooseItemClick(GameObject go, int index)
    {
        if (go == null || index < 0 || index > MAX_HECHENGDAOJU || m_cObj == null)
        {
            return;
        }
        if (m_itemPanel == null)
        {
            GameObject itemPanelGo = CUtil.AddChild(m_Parent, m_selItemInfoPrefab, false);

            if (itemPanelGo == null)
            {
                return;
            }

            m_itemPanel = itemPanelGo.GetComponent<IcSelectItemPanel>();
            m_itemPanel.AddCallBack(OnSelItemCallBack);
        }

        if (m_itemPanel != null)
        {
            m_iWeizhi = index;
            m_itemPanel.gameObject.SetActive(true);
            m_eType = m_cObj.QueryItem().m_eType;

            if (m_Cobj[m_iWeizhi] != null)
            {
                m_selCobj = m_Cobj[m_iWeizhi];
            }
            else
            {
                m_selCobj = null;
            }

            if (m_eType == EIsType.EIS_Stuff_ATTR)
            {
                m_itemPanel.SetItems(EFilterType.EFT_XQ_hecheng, m_eType, m_selCobj, 1, false, m_cObj.QueryItem().m_iItemID);
            }
            else
            {
                m_itemPanel.SetItems(EFilterType.EFT_XQ_hecheng, m_eType, m_selCobj, 2, false, m_cObj.QueryItem().m_iItemID);
            }
        }
    }

    /// <summary>
    /// Selecting stores the object and shows a reused or newly built slot widget with IsEnable
    /// false; deselecting clears the object and hides the widget.
    /// </summary>
    void OnSelItemCallBack(CIsObject cObj, bool bSel)
    {
        if (cObj == null)
        {
            return;
        }
        if (bSel)
        {
            m_Cobj[m_iWeizhi] = cObj;
            if (m_oslot[m_iWeizhi] == null)
            {
                GameObject pPrefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
                GameObject go = CUtil.AddChild(m_CailiaoParent[m_iWeizhi], pPrefab, false);
                m_oslot[m_iWeizhi] = go.GetComponent<IcSlot>();
            }
            m_oslot[m_iWeizhi].gameObject.SetActive(true);
            m_oslot[m_iWeizhi].ServedObj = cObj;
            m_oslot[m_iWeizhi].IsEnable = false;
        }
        else
        {
            m_Cobj[m_iWeizhi] = null;
            m_oslot[m_iWeizhi].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Destroys every slot widget and forgets the objects; the nulled entries make the next fill
    /// create new widgets.
    /// </summary>
    void Clear()
    {
        m_constLab.text = string.Empty;
        m_miaosuLab.text = string.Empty;
        for (int i = 0; i < MAX_HECHENGDAOJU; i++)
        {
            CUtil.DeleteAllChildren(m_CailiaoParent[i]);
            m_oslot[i] = null;
            m_Cobj[i] = null;
        }
        CUtil.DeleteAllChildren(m_HechengParent);
        m_HechengSlot = null;
    }

    /// <summary>
    /// Counts filled slots and returns false only when two or more are filled; for example, one
    /// filled slot gives true.
    /// </summary>
    public bool IsEmpty()
    {
        bool bEmpty = true;
        int iNullNum = 0;
        for (int i = 0; i < MAX_HECHENGDAOJU; i++)
        {
            if (m_Cobj[i] != null)
            {
                ++iNullNum;
            }
        }
        if (iNullNum > 1)
        {
            bEmpty = false;
        }
        else
        {
            bEmpty = true;
        }
        return bEmpty;
    }
    void CloseClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        IcCommonUIManager.Instance.m_czRecordCobj = null;
        IcCommonUIManager.Instance.m_czRecordRole = null;
        IcCommonUIManager.Instance.DeleteWindow("UihechengPlane");
    }

    void HechengClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // IcKong is true only when all four slots are filled, which the id loop below relies on.
        if (!IcKong())
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_202"));
            return;
        }

        // The cost comes from ShowHechengItem; if the charge fails, nothing is sent.
        if (!CGameWorld.MainRole().TryUseTongBan(m_iConstMoney))
        {
            return;
        }
        CNet app = CGameWorld.GetApp().MapNet;
        if (app != null)
        {
            CG_CmdPacket packet = app.BeginWrite();
            if (packet != null)
            {
                //## 合成 ##
                packet.WriteShort((short)CG_CMD.CG_CMD_OTHER);
                packet.WriteByte((sbyte)TO_CMD.TO_CMD_XQ_UPGREDE);
                packet.WriteInt(0);
                packet.WriteShort((short)m_iHechengItemId);
                for (int i = 0; i < MAX_HECHENGDAOJU; i++)
                {
                    long id = m_Cobj[i].m_oId;
                    packet.WriteInt((int)id);
                }
                app.Send(packet);
            }
        }
    }
    bool IcKong()
    {
        bool bNull = true;
        for (int i = 0; i < MAX_HECHENGDAOJU; i++)
        {
            if (m_Cobj[i] == null)
            {
                bNull = false;
                break;
            }
        }
        return bNull;
    }

    /// <summary>
    /// Negative values are ignored. Only result 1 plays effect 5007; any other non-negative result
    /// still clears the slots and reseeds from the backpack object with id ioid, if it is found.
    /// </summary>
    public void SuccessResult(int iresult,int ioid)
    {
        if (ioid < 0||iresult < 0)
        {
            return;
        }
        
        CUtil.DeleteAllChildren(m_effectParent);//清掉强化成功特效
        
        if (iresult == 1)
        {//成功-显示强化成功
            pQianghuaResult =  CGameWorld.GetEffectManager().AddEffectPosition(5007,m_effectParent.transform.position, 2, Quaternion.identity);
            if (pQianghuaResult != null)
            {
                pQianghuaResult.CreateEffect();
                pQianghuaResult.SetParant(m_effectParent.transform, true, true);
                pQianghuaResult.SetScale(1.0f);
                pQianghuaResult.PlayEffect();
            }
        }
        Clear();
        CIsObject cObj = CGameWorld.MainRole().GetBackPack().QueryItemId(ioid);
        if (cObj == null)
        {
            return;
        }
        ShowCailiaoInfo(cObj);
    }
    public void ShowCailiaoInfo(CIsObject cObj)
    {
        if (cObj == null)
        {
            return;
        }
        m_cObj = cObj;
        InitStartIcon(m_cObj);
    }

    /// <summary>
    /// Seeds slot 0 by default and then derives the result preview from the item id.
    /// </summary>
    void InitStartIcon(CIsObject cObj, int index = 0)
    {
        if (cObj == null || index < 0 || index > MAX_HECHENGDAOJU)
        {
            return;
        }
        if (m_oslot[index] == null)
        {
            GameObject pPrefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            GameObject go = CUtil.AddChild(m_CailiaoParent[index], pPrefab, false);
            m_oslot[index] = go.GetComponent<IcSlot>();
        }
        m_oslot[index].ServedObj = cObj;
        m_oslot[index].IsEnable = false;
        m_Cobj[index] = cObj;
        int iid = cObj.m_pItem.m_iItemID;
        ShowHechengItem(iid);
    }
    void ShowHechengItem(int iid)
    {
        // Only ids below -1 are rejected.
        if (iid < -1)
        {
            return;
        }
        IcActiiveDateManage.CHechengData cData = null;
        cData = CGameWorld.GetActiveDataManage().FindHechengdata(iid);

        // Missing combine data clears the recorded object and closes the window.
        if (cData == null)
        {//材料和合成配置有问题就关掉界面-客户端比较方便
            IcCommonUIManager.Instance.m_czRecordCobj = null;
            IcCommonUIManager.Instance.DeleteWindow("UihechengPlane");
            return;
        }
        
        m_iHechengItemId = cData.m_iHechengId;
        m_constLab.text = cData.m_iUseMoney.ToString();
        m_iConstMoney = cData.m_iUseMoney;

        int iHechenideID = cData.m_iHechengId;
        if (m_HechengSlot == null)
        {
            GameObject pPrefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            GameObject go = CUtil.AddChild(m_HechengParent, pPrefab, false);
            m_HechengSlot = go.GetComponent<IcSlot>();
        }
        m_HechengSlot.gameObject.SetActive(true);
        // If the result item is not found, the result slot stays visible and the description is
        // unchanged.
        CIsItem currentItem = CGameWorld.GetItemManager().Search(iHechenideID);
        if (currentItem == null)
        {
            return;
        }
        CIsObject cO = new CIsObject();
        if (cO.BCreateCIsObject(currentItem, 1))
        {
            m_HechengSlot.ServedObj = cO;
            m_HechengSlot.IsEnable = false;
        }
        m_miaosuLab.text = cO.QueryItem().Description;
    }

    /// <summary>
    /// Returns true when cObj is already in any slot, but always false before the first slot click,
    /// while m_iWeizhi is -1.
    /// </summary>
    public bool IsSelectCrystal(CIsObject cObj)
    {
        if (cObj == null)
        {
            return false;
        }
        if (m_iWeizhi < 0 || m_iWeizhi >= MAX_HECHENGDAOJU)
        {
            return false;
        }
        for (int i = 0; i < MAX_HECHENGDAOJU; i++)
        {
            if (m_Cobj[i] != null && m_Cobj[i] == cObj)
            {
                return true;
            }
        }

        return false;
    }
}
