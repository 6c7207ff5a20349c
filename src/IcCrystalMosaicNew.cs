/*
 * Drives the gem-inlay window: the player picks a piece of equipment, its extra-attribute rows are
 * shown, and up to MAX_CRYSTAL_NUM IcCrystalNew socket panels show each socket's state and gem.
 * OnSelItemCallBack is the central rebuild step. It resets the socket state array, lets SetShuxing
 * derive the states from the equipment's end attributes, lists matching backpack gems, creates one
 * display object per socket and pushes everything to the panels through RefreshBaoshi. Inlay and
 * removal requests go to the server from XiangQian and ZhaiChu, which IcCrystalNew reaches through
 * the static Instance. Refresh repeats the rebuild for the same equipment.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class IcCrystalMosaicNew : MonoBehaviour
{
	/// <summary>
	/// Values match the index given to each m_Button listener in Awake, so button element 0 opens
	/// the equipment list and element 1 closes the window.
	/// </summary>
	public enum Button
	{
		Welfare_Equip = 0,
		Welfare_Close,
		Welfare_MAX
	}
    //属性不为空时，附加属性个数可以镶嵌宝石的个数
    public const int ENDATTR_BLOCK_ID = 0x1019;
    //宝石最大镶嵌量
    public const int MAX_CRYSTAL_NUM = 3;

	[SerializeField]
	Transform m_liziTXpa;

	[SerializeField]
	UILabel m_property;

	[SerializeField]
	UITexture m_bg;

    [SerializeField]
    IcCrystalNew[] m_icCrystal = new IcCrystalNew[MAX_CRYSTAL_NUM];

	[SerializeField]
	GameObject[] m_Button = new GameObject[2];

	[SerializeField]
	UILabel[] m_fujiaShuxing = new UILabel[6];

	[SerializeField]
	UISprite[] m_Kongcion = new UISprite[6];

    [SerializeField]
    GameObject m_gemItem;

    [SerializeField]
    UIGrid m_grid;

    [SerializeField]
    GameObject m_xuanzhong;

	/// <summary>
	/// True when GetTmpPic supplied the background; OnDestroy unloads the texture only when this is
	/// false.
	/// </summary>
	bool m_bloadingBgUpdate;
	/// <summary>
	/// Index of the last clicked top button; it picks the slot parent and the m_idataIdList entry,
	/// and stays 0 when selection comes from Start.
	/// </summary>
	int m_iIndex;
	int m_iRate;

    List<GemItem> m_gemitemList = new List<GemItem>();

    /// <summary>
    /// Per-socket state read by IcCrystalNew.SetZhuangTai: 2 is the starting value, 0 marks an
    /// empty socket, and a larger gem item id is folded to 1. Each value is also passed to the item
    /// manager search in OnSelItemCallBack.
    /// </summary>
    int[] m_baoshiID = new int[MAX_CRYSTAL_NUM]{ 2, 2, 2 };
    /// <summary>
    /// Attribute data and row index of the socket rows found by SetShuxing, in socket order; the
    /// row index is what ZhaiChu later sends.
    /// </summary>
    CIsAttrData[] m_attrData = new CIsAttrData[MAX_CRYSTAL_NUM];
    CIsObject[] m_cObjList = new CIsObject[MAX_CRYSTAL_NUM];
    /// <summary>
    /// Static, so the table read by GetBaoShi is shared by every window and loaded once while it
    /// has entries. SetShuxing looks it up with the negated end-attribute id and gets a gem item
    /// id.
    /// </summary>
    static Dictionary<int, int> m_baoshiData = new Dictionary<int, int>();
    int[] m_idataIdList = new int[5];
    int[] m_weizhi = new int[MAX_CRYSTAL_NUM];

    IcEffectFixPosition m_pBtnEffect;
	string m_assetPath = "ui/window/systempanel/selectItemPanel.prefab";
	GameObject m_selItemInfoPrefab;

	[SerializeField]
	GameObject m_listParent;
	private IcSelectItemPanel m_itemPanel;
	bool m_isFirst;
	private CIsObject m_cObj;
    IcSlot m_slot;

	int m_moneynum = 0;
    private static IcCrystalMosaicNew instance = null;
    public static IcCrystalMosaicNew Instance
    {
        get { return IcCrystalMosaicNew.instance; }
    }

	void Awake()
	{
        // The table is filled only when empty; if GetBaoShi stops partway, the entries it added
        // stay and block another load.
        if (m_baoshiData == null || m_baoshiData.Count <= 0)
        {
            GetBaoShi();
        }
        // Set before the listeners and loads so IcCrystalNew panels can reach this window through
        // Instance.
        instance = this;

        for (int i = 0; i < m_Button.Length; ++i)
        {
            // The loop index becomes the click index, which OnClickButton casts to Button.
            UIEventListener.Get(m_Button[i], i).onClickIndex += OnClickButton;
        }

        m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Others/bg_001", m_bg);

		// Starts the async load of the selection panel prefab now; InventoryLeft cannot build the
		// panel until OnCallBack has stored it.
		LoadAsset();
    }
	
    void Start()
	{
		// The coroutine only waits and ends; Start does not wait for it, so the rest of Start runs
		// at once.
		StartCoroutine(waittime());
		CIsObject WatchingCobj = IcCommonUIManager.Instance.m_czRecordCobj;
		if(WatchingCobj!= null)
		{
			// Only a recorded object whose item type lies between EIS_Error and EIS_Prop is opened
			// directly.
			if((int)WatchingCobj.m_pItem.m_eType >= (int)EIsType.EIS_Error &&
				(int)WatchingCobj.m_pItem.m_eType <= (int)EIsType.EIS_Prop)
			{
				OnSelItemCallBack(WatchingCobj, false);
			}
		}
        SetLanguage();
	}

    void SetLanguage()
    {
        transform.FindChild("sprite/label 1").GetComponent<UILabel>().text = Language.Get("CrystalMosaic_2");
        // One value per socket panel, so m_icCrystal must not hold more than three entries here.
        int[] zhanliValue = {10, 15, 18};
        for(int i = 0; i < m_icCrystal.Length; ++i)
        {
            m_icCrystal[i].transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("CrystalMosaic_1").Replace("\\n", "\n");
            m_icCrystal[i].transform.FindChild("label 3").GetComponent<UILabel>().text = string.Format(Language.Get("CrystalMosaic_3"), zhanliValue[i]);
            m_icCrystal[i].transform.FindChild("xiangqian/label").GetComponent<UILabel>().text = Language.Get("CrystalMosaic_4");
        }
    }

    //点击背包页签
    void InitializeUI(int Type)
    {
        // Moves the selection marker off screen until a gem is clicked again.
        m_xuanzhong.transform.position = new Vector3(-10000, 0);

        List<CIsObject> backnum = CGameWorld.MainRole().GetBackPack().GetsStuffList(Type);
        for (int i = 0; i < m_gemitemList.Count; ++i)
        {
            m_gemitemList[i].gameObject.SetActive(false);
        }

        // Gem items are pooled: all are hidden first, then reused by position and only created
        // when the list is longer than the pool.
        for (int i = 0; i < backnum.Count; ++i)
        {
            if (i >= m_gemitemList.Count)
            {
                GemItem tempItem = AddIcon(m_grid.transform, m_gemItem).GetComponent<GemItem>();
                m_gemitemList.Add(tempItem);
                // The listener keeps the index i it was created with, so each pooled item always
                // reports the same index.
                UIEventListener.Get(tempItem.gameObject, i).onClickIndex += OnClickBaoShi;
            }

            m_gemitemList[i].gameObject.SetActive(true);
            m_gemitemList[i].SetItemInfo(backnum[i]);
        }
        m_grid.enabled = true;
    }

	private IEnumerator waittime()
	{
		yield return new WaitForSeconds(IcCommonUIManager.Instance.m_iDelayTime);
	}

    //点击左上按钮
	private void OnClickButton(GameObject go, int iIndex)
	{
		m_iIndex = iIndex;
		switch((Button)iIndex)
		{
		case Button.Welfare_Equip:
			InventoryLeft(EFilterType.EFT_XQ_Xiangqian, EIsType.EIS_Error, (int)EItemClassifyType.EICT_Equip);
            break;
        case Button.Welfare_Close:
            IcCommonUIManager.Instance.m_czRecordCobj = null;
            IcCommonUIManager.Instance.m_czRecordRole = null;
            IcCommonUIManager.Instance.DeleteWindow("CrystalMosaicUINew", true);
            break;
		}
	}

    //点击宝石
    void OnClickBaoShi(GameObject go, int iIndex)
    {
        // The first socket whose state is 0 gets the clicked gem; with no empty socket nothing
        // changes, yet the panels are still refreshed.
        m_xuanzhong.transform.position = go.transform.position;
        for (int i = 0; i < m_baoshiID.Length; ++i)
        {
            if (m_baoshiID[i] == 0)
            {
                m_cObjList[i] = go.GetComponent<GemItem>().m_NowCisObj;
                break;
            }
        }
        RefreshBaoshi();
    }
    //点击宝石刷新宝石信息
    void RefreshBaoshi()
    {
        // Valuation must run before SetZhuangTai, because SetZhuangTai reads the object id that
        // Valuation sets or clears.
        for (int i = 0; i < m_icCrystal.Length; ++i)
        {
            m_icCrystal[i].Valuation(m_cObjList[i], m_weizhi[i]);
        }

        for (int i = 0; i < m_baoshiID.Length; i++)
        {
            m_icCrystal[i].SetZhuangTai(m_baoshiID[i], m_attrData[i]);
        }
    }
	private void LoadAsset( )
	{
		// The loader component is added to m_listParent, and OnCallBack receives the prefab when
		// loading finishes.
		if ( m_selItemInfoPrefab == null )
		{
			IcAsyncAssetUI b =  m_listParent.AddComponent<IcAsyncAssetUI>();
			if (  b != null )
			{
				b.AddCallBack(OnCallBack);
				b.AsyncLoadUIAsset(m_listParent,m_assetPath,"prefab");
			}
		}
	}

	void OnCallBack(UnityEngine.Object asset)
	{
		// The cast yields null if the loaded asset is not a GameObject, which keeps the panel from
		// being built.
		m_selItemInfoPrefab = asset as GameObject;
	}

	//调出右边界面
	private void InventoryLeft(EFilterType efilterType, EIsType eisType, int itemType,  bool isfumo = false)
	{
		// The panel is created once from the loaded prefab and reused; if instantiation returns
		// null, nothing is shown.
		if (m_itemPanel == null)
		{
			GameObject go = CUtil.AddChild(gameObject, m_selItemInfoPrefab, false);
			if (go == null)
			{
				return;
			}
			m_itemPanel = go.GetComponent<IcSelectItemPanel>() ;
			m_itemPanel.AddCallBack(OnSelItemCallBack);
		}
		
		if (m_itemPanel != null)
		{
            m_itemPanel.gameObject.SetActive(true);
			// The caller in this class never passes isfumo, so the second SetItems form is used
			// there.
			if (isfumo)
			{
				m_itemPanel.SetItems(efilterType, eisType, null,itemType , false,20057);
			}
			else
			{
				m_itemPanel.SetItems(efilterType, eisType, null,itemType , false);
			}

		}
	}

    //点击选中物品
	private void OnSelItemCallBack(CIsObject cObj, bool bSel)
	{
        if (cObj == null)
        {
            return;
        }

        // Resets every socket to state 2 before SetShuxing marks the open ones, so states from the
        // previous equipment do not carry over.
        m_baoshiID = new int[MAX_CRYSTAL_NUM] { 2, 2, 2 };
		m_cObj = cObj;
		SetShuxing(cObj);

		//设置背包页签
        InitializeUI(cObj.m_pItem.m_iDropType);

        // Every panel is cleared before the socket objects are rebuilt below.
        for(int i = 0; i < m_icCrystal.Length; ++i)
        {
            m_icCrystal[i].GetOff();
        }

		m_property.text = cObj.QualityName;

        m_idataIdList[m_iIndex] = cObj.m_pItem.m_iItemID;

	    int sexMask = cObj.m_oData.GetAttr( (int)EAttrType.SEX ); 
	    if ( sexMask > 0 )
	    {
		    sexMask = 0;
	    }

	    // The slot icon is created once under the button at m_iIndex and afterwards only
	    // re-pointed to the new equipment.
	    if ( m_slot == null )
	    {
		    UnityEngine.GameObject objSlot = AddIcon(m_Button[m_iIndex].transform);
		    m_slot =objSlot.GetComponent<IcSlot>();
	    }

	    m_iRate = 0;
	       m_slot.gameObject.SetActive(true);
		m_slot.ServedObj = cObj;

        // Turns each socket state into a display object; when creation fails, the entry is null
        // and Valuation clears that panel.
        for (int i = 0; i < m_baoshiID.Length; ++i)
        {
            CIsItem item = CGameWorld.GetItemManager().Search(m_baoshiID[i]);
            CIsObject tempcObj = new CIsObject();
            if (tempcObj.BCreateCIsObject(item, 1))
            {
                m_cObjList[i] = tempcObj;
            }
            else
            {
                m_cObjList[i] = null;
            }
        }

        RefreshBaoshi();
	}

	UnityEngine.GameObject AddIcon(UnityEngine.Transform paren)
	{
		// Instantiates the shared backpack slot prefab under the given parent with unit scale and
		// zero local position.
		UnityEngine.Object gameObj = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
		UnityEngine.GameObject go = GameObject.Instantiate(gameObj) as GameObject;
        go.transform.parent = paren.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;		
		return go;
	}

    IcEffectFixPosition m_effect;
	public void PlayTX(int effectManager)
	{
		// The effect is attached under m_liziTXpa at its origin; m_effect keeps the latest one so
		// OnDestroy can delete it.
		m_effect = CGameWorld.GetEffectManager().AddEffectPosition(effectManager, Vector3.zero, 2, Quaternion.identity);
		if (null != m_effect)
		{
			m_effect.CreateEffect();
			m_effect.SetParant(m_liziTXpa, true, true);
			m_effect.SetScale(1f);
			m_effect.localPosition = Vector3.zero;
			m_effect.PlayEffect();
		}
	}

	void OnDestroy()
	{
		if(m_bg != null)
		{
			// A texture not supplied through GetTmpPic is unloaded here; the references are
			// cleared either way.
			if(!m_bloadingBgUpdate)
				Resources.UnloadAsset(m_bg.mainTexture);
			
			m_bg.mainTexture = null;
			m_bg = null;
		}
		if(m_effect != null)
		{
			m_effect.Delete();
			m_effect = null;
		}
    }

    //设置附加属性和宝石对应属性
    void SetShuxing(CIsObject cobje)
    {
        CIsData cdata = cobje.m_oData;
        int baoshiIndex = 0;
        for (int i = 0; i < m_fujiaShuxing.Length; ++i)
        {
            // Rows up to iMaxEwai first show the empty "can inlay" placeholder; rows past it stay
            // hidden unless the second pass below shows them.
            if (cdata.iMaxEwai() <= i)
            {
                m_fujiaShuxing[i].gameObject.SetActive(false);
            }
            else
            {
                m_fujiaShuxing[i].gameObject.SetActive(true);
                m_fujiaShuxing[i].text = "[8E8E8E]" + Language.Get("TipsCanInlayGem");
                m_Kongcion[i].gameObject.SetActive(true);
                m_Kongcion[i].spriteName = "baoshikong";
            }

            if (cdata.m_endAttr.Length > i)
            {
                // An id of zero or less, or the block id, within the open rows marks the next
                // socket as empty (state 0).
                if (cdata.m_endAttr[i].m_iId <= 0 || cdata.m_endAttr[i].m_iId == ENDATTR_BLOCK_ID)
                {
                    if (cdata.iMaxEwai() > i)
                    {
                        m_baoshiID[baoshiIndex] = 0;
                        ++baoshiIndex;
                    }
                }
            }
        }

        // The second pass runs only for 1 to 6 end attributes, matching the six label and icon
        // arrays.
        if (cdata.m_iCountEndAttr > 0)
        {
            string str;
            bool kong = false;
            int shuxingIndex = 0;
            int ttIndex = 0;
            if (cdata.m_iCountEndAttr <= 6)
            {
                for (int j = 0; j < cdata.m_iCountEndAttr; ++j)
                {
                    m_fujiaShuxing[j].gameObject.SetActive(true);//附加属性显示
                    str = cdata.m_endAttr[j].GetStrInfo();
                    m_fujiaShuxing[j].text = str;

                    // A negative id or the block id marks a socket row; its data and row index are
                    // stored under the next socket index.
                    if (cdata.m_endAttr[j].m_iId < 0 || cdata.m_endAttr[j].m_iId == ENDATTR_BLOCK_ID)//判断宝石
                    {
                        kong = true;
                        m_Kongcion[j].gameObject.SetActive(true);//宝石孔位显示
                        m_attrData[ttIndex] = cdata.m_endAttr[j];
                        m_weizhi[ttIndex] = j;
                        ++ttIndex;
                        if (cdata.m_endAttr[j].m_iId == ENDATTR_BLOCK_ID)
                        {
                            m_Kongcion[j].spriteName = "baoshikong";
                            m_fujiaShuxing[j].text = "[8E8E8E]" + Language.Get("TipsCanInlayGem");
                        }
                        else
                        {
                            m_Kongcion[j].spriteName = "baoshiyou";
                        }
                    }
                    else
                        m_Kongcion[j].gameObject.SetActive(false);

                    // Each socket row writes into m_baoshiID, up to MAX_CRYSTAL_NUM sockets; an
                    // inserted gem missing from the table falls back to item id
                    // 18501.
                    if (kong == true && (cdata.m_endAttr[j].m_iId < 0 || cdata.m_endAttr[j].m_iId == ENDATTR_BLOCK_ID) && shuxingIndex < MAX_CRYSTAL_NUM)
                    {
                        // The lookup uses the negated id; for example, an id of -5 looks up key 5
                        // and stores the mapped gem item id for this socket.
                        if (m_baoshiData.ContainsKey(-cdata.m_endAttr[j].m_iId))
                        {
                            m_baoshiID[shuxingIndex] = m_baoshiData[-cdata.m_endAttr[j].m_iId];
                        }
                        else if (cdata.m_endAttr[j].m_iId != ENDATTR_BLOCK_ID)
                        {
                            m_baoshiID[shuxingIndex] = 18501;
                        }
                        else
                        {
                            m_baoshiID[shuxingIndex] = 0;
                        }
                        ++shuxingIndex;
                    }
                }
            }
        }
    }

    //新增图标
    GameObject AddIcon(Transform paren, GameObject obj)
    {
        GameObject go = GameObject.Instantiate(obj);
        go.transform.parent = paren.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);

        return go;
    }

    //镶嵌请求
    public void XiangQian(int baoshiId)
    {
        // An id of 0 means no gem is chosen, so the player sees a message and nothing is sent.
        if (baoshiId == 0)
        {
            IcMessageQueue.PushMessage(Language.Get("CrystalMosaic_5"));
            return;
        }

        CNet net = CGameWorld.GetApp().MapNet;
        CG_CmdPacket cmd = net.BeginWrite();
        if (cmd != null)
        {
            // The packet holds the command, the inlay sub-command, the gem object id, the
            // equipment object id and its m_iEquidIn value, in that order; m_cObj must have been
            // set by a prior selection.
            cmd.WriteShort((short)CG_CMD.CG_CMD_OTHER);
            cmd.WriteByte((sbyte)TO_CMD.EEC_XiangqianBaoshi);
            cmd.WriteInt(baoshiId);
            cmd.WriteInt((int)m_cObj.m_oId);
            cmd.WriteInt(m_cObj.m_oData.m_iEquidIn);
            // The wait state starts only when the send succeeds.
            if (net.Send(cmd))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeXiangQian);
            }
        }
    }

    //宝石摘除请求
    public void ZhaiChu(int num)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        CG_CmdPacket cmd = net.BeginWrite();
        if (cmd != null)
        {
            cmd.WriteShort((short)CG_CMD.CG_CMD_OTHER);
            cmd.WriteByte((sbyte)TO_CMD.EEC_ZhaichuBaoshi);
            cmd.WriteInt((int)m_cObj.m_oId);
            // num is the attribute row index stored in m_weizhi, written as a single byte.
            cmd.WriteByte((byte)num);
            cmd.WriteInt(m_cObj.m_oData.m_iEquidIn);
            if (net.Send(cmd))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeXiangQian);
            }
        }
    }

    //刷新宝石信息
    public void Refresh()
    {
        // Rebuilds the whole window from the equipment's current data; with no equipment selected,
        // OnSelItemCallBack returns at once.
        OnSelItemCallBack(m_cObj, false);
    }

    //获得宝石对应表
    public static bool GetBaoShi()
    {
        // Reads a count after the "yinku" keyword, then that many integer pairs, one per line,
        // each stored as key to value.
        string strFileName = "otherdata/attrres/item/getbaoshi";
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile(strFileName, false);
        if (null == pFile)
        {
            return false;
        }

        //开始循环读取文件内容
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;

        int temp = 0;
        if (!pFile.TextGetInt(out temp, IcCSVFile.NEXTLINE))
            return false;

        int i = 0;
        for (i = 0; i < temp; i++)
        {
            int A = 0;
            int B = 0;
            if (!pFile.TextGetInt(out A, IcCSVFile.NEXTWORD))
                return false;

            if (!pFile.TextGetInt(out B, IcCSVFile.NEXTWORD))
                return false;
            // Dictionary.Add throws on a repeated key, so each first value in the file must be
            // unique.
            m_baoshiData.Add(A, B);

            pFile.NextLine();
        }

        // Returns false on any failed read, keeping the pairs already added.
        return true;
    }
}
