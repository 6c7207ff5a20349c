/*
 * Shows reward slots for item ids and counts that Getready or GetreadyOne store in static fields
 * before the window is created. Start counts the entries and sets the grid layout. showItemAndName
 * makes one holder per nonzero id and starts a coroutine for each. After a delay that grows with
 * its index, each coroutine fills a slot as an award type (ids 1–19) or as an item, and one chosen
 * slot enables the confirm button's collider. Confirm may send a dungeon command on two particular
 * maps, then closes the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcShowGetAward : MonoBehaviour {
   
    public GameObject m_oSlotParent = null;
    public GameObject button_yes = null;    // 确定按钮

	/// <summary>
	/// Static so that callers can fill them before Start runs; m_num is read in parallel with
	/// m_goodid and must be at least as long.
	/// </summary>
	public static int[] m_goodid = null;
	public static int[] m_num = null;
	/// <summary>
	/// Refreshed in Start only when m_goodid is set; otherwise the previous value stays.
	/// </summary>
	public static int m_allcount = 0;
	public static bool m_BInMowang = false;
	
	// 动态加载箱子的动画
	public GameObject		m_BoxAniModel;
	/// <summary>
	/// Holder prefab, cloned once per shown entry; each clone becomes the parent of one slot.
	/// </summary>
	public GameObject		Transform;
	
	private int m_Showtime = 0;
	private int m_Clicktime = 0;
	/// <summary>
	/// Count of nonzero ids; it decides which coroutine enables the confirm button.
	/// </summary>
	private int m_iShowCount = 0;
	public float waitTime = 0.2f;
	[SerializeField]
	private UITexture m_topBgTex = null;
	private bool m_bloadingBgUpdate = false;
	
	public List<IcSlot> m_oSlot = new List<IcSlot>();
	/// <summary>
	/// Holders in creation order; a coroutine's index selects its holder here.
	/// </summary>
	private List<Transform> tempPos = new List<Transform>();
    void Awake() {
        IcCommonUIManager.Instance.ShowGetAwardUI = this;
        UIEventListener.Get(this.button_yes).onClick = buttonQueding;
    }
	
	void Start () {
		m_Clicktime = 0;
		if (m_goodid != null) {
			m_allcount = m_goodid.Length;
		}
		// Worked values: 8 entries give 1 and 9 give 2, that is, the number of groups of four
		// after the first.
		if (m_allcount % 4 == 0) {
			m_Showtime = m_allcount / 4 - 1;
		} else {
			m_Showtime = m_allcount / 4;
		}
		showItemAndName (m_allcount);
		
		SetPic();
	}
	
	 // 设置顶部图片
    void SetPic()
	{
		// The returned flag is kept for OnDestroy, which unloads the texture only when the flag is
		// false.
		m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Others/bg_008", m_topBgTex);
	}
	
	// shifang
    void OnDestroy()
    {
        if (m_topBgTex != null)
        {
			if(!m_bloadingBgUpdate)
			{
	            Resources.UnloadAsset(m_topBgTex.mainTexture);
			}
            m_topBgTex.mainTexture = null;
            m_topBgTex = null;
        }
    }
	
	void showItemAndName( int idex ){
		if (m_goodid == null) {
            return;
        }
		UIGrid grid = m_oSlotParent.GetComponent<UIGrid>();
		if(grid == null)
		{
			return;
		}
		// The count includes zero ids. More than five entries are laid out in rows of five (7
		// gives rows of 5 and 2); five or fewer are stacked one per line.
		if(idex > 5)
		{
			grid.arrangement = UIGrid.Arrangement.Horizontal;
			grid.maxPerLine = 5;
		}
		else 
		{
			grid.arrangement = UIGrid.Arrangement.Vertical;
			grid.maxPerLine = 1;
		}
		// Nonzero ids are counted before any coroutine starts because every coroutine compares its
		// index against this total.
		m_iShowCount = 0;
		for(int k = 0; k < idex; k++)
		{
			if(m_goodid[k] != 0)
			{
				m_iShowCount++;
			}
		}
		int i = 0;
		// i counts only shown entries, so holder and coroutine indices stay contiguous; ids {5, 0,
		// 7} give holders 0 and 1 for ids 5 and 7.
		for(int j = 0; j < idex; j++)
		{	
			if(m_goodid[j] == 0)
			{
				continue;
			}
			GameObject pos1 = Instantiate(Transform);
			pos1.transform.parent = m_oSlotParent.transform;
			pos1.transform.localPosition = Vector3.one;
			pos1.transform.localScale = Vector3.one;
			tempPos.Add(pos1.transform);
			m_oSlotParent.GetComponent<UIGrid>().enabled = true;
			// m_Clicktime is only ever set to zero here, in Start, so j indexes both arrays
			// directly.
			StartCoroutine(getyieldIcon(i, m_goodid[j + m_Clicktime * 4], m_num[j + m_Clicktime * 4] ));
				
			i++;
		}
	}

    // 动态加载icon的动画，颜色问题
    IEnumerator getyieldIcon(int idex, int icontype, int iconmunber, bool havingExist = false)
    {
        // havingExist defaults to false and the only call passes no value, so the first branch
        // runs. The else branch refills an existing slot by the same index.
        if (!havingExist)
        {
            m_BoxAniModel = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            if (m_BoxAniModel != null)
            {
                // Staggers the slots: with the default 0.2, slot 3 appears after 0.6 seconds.
                yield return new WaitForSeconds(waitTime * idex);

                        GameObject pNewGo = CUtil.AddChild(tempPos[idex].gameObject, m_BoxAniModel, false);
                        if (pNewGo != null)
                        {
                            IcSlot pNewSlot = pNewGo.GetComponent<IcSlot>();
                            if (pNewSlot != null)
                            {
                                // Ids 1 to 19 are cast to EAwardType; any other id is looked up as
                                // an item, and an unknown item still adds a blank slot to m_oSlot.
                                if (icontype > 0 && icontype < 20) //财富
                                {
                                    EAwardType awardtype = (EAwardType)icontype;
                                    pNewSlot.SetAwardSlot(awardtype, iconmunber, true);
                                }
                                else                //物品
                                {
                                    CIsItem m_pItem = CGameWorld.GetItemManager().Search(icontype);
                                    if (m_pItem != null)
                                    {
                                        CIsObject obj = new CIsObject();

                                        // Uses the backpack's instance of the item when there is
                                        // one, otherwise a new object built with count 1; the
                                        // shown count always comes from the reward.
                                        obj = CGameWorld.MainRole().GetBackPack().QueryItemByTypeId(icontype);
                                        if (obj == null)
                                        {
                                            obj = new CIsObject();
                                            obj.BCreateCIsObject(m_pItem, 1);
                                        }

                                        if (obj != null)
                                        {
                                            pNewSlot.ServedObj = obj;
                                            pNewSlot.IsEnable = false;
                                            //设置Name
                                            pNewSlot.Name = obj.QualityName;
                                            pNewSlot.Num = iconmunber;
                                            pNewSlot.SetNameLabelLockWidth(120, 0);
                                        }
                                    }
                                }
                                m_oSlot.Add(pNewSlot);
                            }
                        }
            }
        }
        else 
        {
            yield return new WaitForSeconds(waitTime * idex);
            if (m_goodid[idex] > 0 && m_goodid[idex] < 20) //财富
            {
                EAwardType awardtype = (EAwardType)m_goodid[idex];
                m_oSlot[idex].SetAwardSlot(awardtype, m_num[idex], true);
            }
            else                //物品
            {
                CIsItem m_pItem = CGameWorld.GetItemManager().Search(m_goodid[idex]);
                if (m_pItem != null)
                {
                    CIsObject obj = new CIsObject();
                    if (obj.BCreateCIsObject(m_pItem, 1) != false)
                    {
                        m_oSlot[idex].ServedObj = obj;
                        m_oSlot[idex].IsEnable = false;
                        //设置Name
                        m_oSlot[idex].Name = m_pItem.QualityName;
                        m_oSlot[idex].Num = m_num[idex];
                    }
                }
            }

            m_oSlot[idex].transform.parent.GetComponent<TweenAlpha>().PlayForward();
        }
		
        // With fewer than four shown, the last slot enables the button; otherwise slot index 3
        // does. For example, 2 shown gives index 1, and 10 shown gives index 3 at 0.6 seconds.
        if (m_iShowCount < 4)
        {
                if (idex == m_iShowCount - 1)
                {
                    button_yes.GetComponent<BoxCollider>().enabled = true;
                }
        }
        else if (idex == 3)
        {
            button_yes.GetComponent<BoxCollider>().enabled = true;
        }
	}
	

	
    // 确定按钮
    void buttonQueding(GameObject go) {
        if (m_goodid == null || null == go)
        {
            return;
        }

        CBaseMap pMap = CGameWorld.GetMap();
        if (pMap != null)
        {
            // On either map id, with the flag set, drops are cleared and a dungeon command with
            // byte 1 goes out on the map connection. With no connection the method returns before
            // the window is closed.
            if (pMap.m_iId == 10013 || pMap.m_iId == 10014)
            {
                if (m_BInMowang)
                {
                    CGameWorld.GetItemManager().ClearDorp();

                    CNet MapNet = CGameWorld.GetApp().MapNet;
                    if (MapNet == null)
                    {
                        return;
                    }
                    CG_CmdPacket cmd = MapNet.BeginWrite();

                    cmd.WriteShort(CmdDefine.c2r_dungeon);
                    cmd.WriteByte(1);

                    MapNet.Send(cmd);
                }
            }
        }

        IcCommonUIManager.Instance.m_bGetItemTishi = true;
		IcCommonUIManager.Instance.DeleteWindow("UiShowGetAward",false);
	}

	//获取需要的奖励物品
	public static void Getready( int[] goodid, int[] num, bool bInMowang = false)
	{
        // The arrays are stored by reference, so callers must pass arrays of parallel length.
        m_goodid = goodid;
        m_num = num;
        m_BInMowang = bInMowang;
	}
	
	//获取需要的奖励物品
	public static void GetreadyOne( int goodid, int num)
	{
        // Wraps a single reward; m_BInMowang keeps whatever the last Getready set.
        m_goodid = new int[] { goodid };
        m_num = new int[] { num };
	}
}
