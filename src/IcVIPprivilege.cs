/*
 * Shows one VIP level's reward page at a time, lets the player page between levels, and lets them
 * claim that level's reward. Awake picks the starting page from the main role's VIP level. Start
 * wires the buttons and calls Gettingdata, which passes that level's stNormalAward to Valuation.
 * Valuation redraws the labels, the slots and the button visibility, and rebuilds m_timeName for
 * SetVipTeQuan. OnClicks moves pagination by one and calls Valuation again, while OnClickgm checks
 * backpack space and VIP money before sending the claim request for the current page.
 */
using System.Collections.Generic;
using UnityEngine;
public class IcVIPprivilege : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the next-level button and index 1 is the previous-level button; the index passed
    /// to AddOnClick arrives as OnClicks' discern.
    /// </summary>
    [SerializeField] private UiClickButton[] m_privilege = new UiClickButton[2];
    [SerializeField] private UILabel[] m_label = new UILabel[5];
    [SerializeField] private GameObject m_icononj;
    [SerializeField] private UiClickButton m_goumai;
    [SerializeField] private UISprite m_Sprite;
    [SerializeField] private UISprite[] m_viplvl = new UISprite[4];
    /// <summary>
    /// Set in Awake, so it holds whichever instance woke last.
    /// </summary>
    static IcVIPprivilege instance = null;        
    public static IcVIPprivilege Instance
    {
        get
        {
            return IcVIPprivilege.instance; 
        }
    }
    [SerializeField]
    private UITexture m_texture;
    private GameObject m_objicon;                
	private string[]m_timeName;					// 特权
    /// <summary>
    /// Holds the result of GetTmpPic in Start; OnDestroy unloads the texture itself only when this
    /// is false.
    /// </summary>
    private bool m_bloadingBgUpdate;                            
    private void Awake()                                    
    {
        IcVIPprivilege.instance = this;
        // pRole must be set here because Start and every Valuation call read it. A role at VIP 0
        // still starts on page 1, and a VIP 5 role opens on page 5.
        this.pRole = CGameWorld.MainRole();
        this.pagination = this.pRole.GetVipLv();
        if (this.pagination < 1)
        {
            this.pagination = 1;
        }
    }   
    private void Start()                                    
    {
            string name = "uipic/Guild/icon_066";
            this.m_bloadingBgUpdate = MyTxtResources.GetTmpPic(name, this.m_texture);
            // Loaded before Gettingdata, since Valuation creates new slots by instantiating this
            // prefab through AddIcon.
            this.m_objicon = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
            for (int i = 0; i < this.m_privilege.Length; i++)
            {
                this.m_privilege[i].AddOnClick(new UiClickButton.OnClickBtn(this.OnClicks), i);
            }
            this.m_goumai.AddOnClick(new UiClickButton.OnClickBtn(this.OnClickgm), 0);
            this.Gettingdata();
            this.m_goumai.transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("ShoppingMallUI_6");
    }   
    /// <summary>
    /// Expects the text to hold {0} to {3} placeholders and literal \n escapes, which become real
    /// line breaks. It relies on Valuation having built m_timeName first; entries Valuation left
    /// null print as empty strings under string.Format.
    /// </summary>
    public void SetVipTeQuan(string str)                    
    {
        string s = string.Format(str, m_timeName[0],m_timeName[1],m_timeName[2],m_timeName[3]);
		s = s.Replace("\\n","\n");
        m_label[0].text = s;
    }  
 	public void Valuation(stNormalAward stNorma)           
    {
        this.m_stNorma = stNorma;
        // The previous button hides on page 1 and the next button hides once pagination reaches
        // maxVipLvl, so paging stays within 1..maxVipLvl.
        if (this.pagination <= 1)
            this.m_privilege[1].gameObject.SetActive(false);
        else
            this.m_privilege[1].gameObject.SetActive(true);
        if (this.pagination >= this.maxVipLvl)
            this.m_privilege[0].gameObject.SetActive(false);
        else
            this.m_privilege[0].gameObject.SetActive(true);
		this.m_label[1].text = Language.Get("IcRecharge_9");
		this.m_label[2].text = string.Format(Language.Get("IcRecharge_10"), stNorma.iOldCost);
        this.m_label[3].text = string.Format(Language.Get("IcRecharge_11"), stNorma.lValue);
        IcRecharge.Instance.xianshiVIP(this.m_viplvl[0], this.m_viplvl[1], this.pagination);
        IcRecharge.Instance.xianshiVIP(this.m_viplvl[2], this.m_viplvl[3], this.pagination);
        // Slots are pooled. All of them are hidden first, then only the ones this page needs are
        // shown, and new ones are created only when the page has more awards than the pool holds.
        for (int i = 0; i < this.m_slot.Count; i++)
        {
            this.m_slot[i].gameObject.SetActive(false);
        }
        // One name is kept per award entry, and never fewer than the four SetVipTeQuan formats.
        m_timeName = new string[Mathf.Max(4, stNorma.iAwardType.Length)];
        for (int i = 0; i < stNorma.iAwardType.Length; i++)
        {
            if (this.m_slot.Count <= i)
            {
                GameObject go = this.AddIcon(this.m_icononj.transform);
                IcSlot sl = go.GetComponent<IcSlot>();
                sl.gameObject.SetActive(false);
                this.m_slot.Add(sl);
            }
            CIsObject item = new CIsObject();
            this.m_slot[i].gameObject.SetActive(true);
            // Type codes 1 to 19 are drawn as EAwardType awards, and any other code is searched as
            // an item id. For example, a code of 25 goes to Search, and an unknown id leaves its
            // slot hidden and its name null.
            if (stNorma.iAwardType[i] > 0 && stNorma.iAwardType[i] < 20)
            {
                this.m_slot[i].SetAwardSlot((EAwardType)stNorma.iAwardType[i], stNorma.iAwardValue[i],false);
                m_timeName[i] = string.Format("{0}*{1}\n", this.m_slot[i].GettypeName(), this.m_slot[i].GettypeNumber());
                continue;
            }
            CIsItem pItem = CGameWorld.GetItemManager().Search(stNorma.iAwardType[i]);
            if (pItem == null)
            {
                this.m_slot[i].gameObject.SetActive(false);
                continue;
            }
            if (item.BCreateCIsObject(pItem, 1))
            {
                this.m_slot[i].ServedObj = item;
                this.m_slot[i].Num = stNorma.iAwardValue[i];
            }
            // Item names are recorded only for a positive amount, formatted as Name*3 followed by
            // a line break.
            if (stNorma.iAwardValue[i] > 0)
                m_timeName[i] = string.Format("{0}*{1}\n", item.Name, stNorma.iAwardValue[i]);
        }
		// The claim button shows only for pages at or below the role's own VIP level. It is hidden
		// again, with the claimed texture shown instead, when IsVipAward reports this page.
		if (pRole.GetVipLv() >= this.pagination)
			this.m_goumai.gameObject.SetActive(true);
		else 
			this.m_goumai.gameObject.SetActive(false);
		if(CGameWorld.MainRole().IsVipAward(this.pagination))
		{
			this.m_goumai.gameObject.SetActive(false);
			this.m_texture.gameObject.SetActive(true);
		}
		else
			this.m_texture.gameObject.SetActive(false);
		// Runs rule file 7 for page 1, rising by one per page, so page 15 runs file 21.
		IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}",7 + this.pagination - 1));
        this.m_icononj.GetComponent<UIGrid>().enabled = true;
    }   
    /// <summary>
    /// With isAward set to false, this hides m_Sprite and shows the claim button whatever xibiao
    /// is.
    /// </summary>
    public void State(int xibiao)
    {
        bool isAward = false;       
        if (isAward == true)
        {
            this.m_Sprite.gameObject.SetActive(true);
            this.m_goumai.gameObject.SetActive(false);
        }
        else
        {
            this.m_Sprite.gameObject.SetActive(false);
            this.m_goumai.gameObject.SetActive(true);
        }
    }
	public void Get()
	{
		this.State(this.pagination + 1);
	}
    private void OnClicks(int discern)
    {
        // maxVipLvl becomes 15 on either branch. The page only moves while it stays in 1..15, and
        // each move reloads that level's award through Valuation.
        if (discern == 0)
        {
            if (this.pRole.GetVipLv() < 15)
            {
                this.maxVipLvl = 15;
            }
            else
            {
                this.maxVipLvl = 15;
            }
            if (this.pagination < this.maxVipLvl)
            {
                this.pagination = (this.pagination + 1);
                this.Valuation(CGameWorld.GetItemManager().GetVipAward(this.pagination));
            }
        }
        else if (discern == 1)
        {
            if (this.pRole.GetVipLv() < 15)
            {
                this.maxVipLvl = 15;
            }
            else
            {
                this.maxVipLvl = 15;
            }
            if (this.pagination > 1)
            {
                this.pagination = (this.pagination - 1);
                this.Valuation(CGameWorld.GetItemManager().GetVipAward(this.pagination));
            }
        }
    }   
    public void Gettingdata()                               
    {
        if (this.pRole.GetVipLv() < 15)
        {
            this.maxVipLvl = 15;
        }
        else
        {
            this.maxVipLvl = 15;
        }
        this.Valuation(CGameWorld.GetItemManager().GetVipAward(this.pagination));
    }  
	private void OnClickgm(int num)							
    {
        // Nothing is claimed before Valuation has stored an award.
        if (this.m_stNorma == null)
            return;
        int needSlot = 0;
        // Adds up the backpack slots GetNeedNum reports for every award entry and refuses the
        // claim if the empty count is smaller; for example, needs of 1, 0 and 2 require 3 empty
        // slots.
        for (int i = 0; i < m_stNorma.iAwardType.Length; i++)
        {
            int needSlots = CGameWorld.GetItemManager().GetNeedNum(m_stNorma.iAwardType[i], m_stNorma.iAwardValue[i]);
            needSlot += needSlots;
        }
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < needSlot)
        {
            IcMessageQueue.PushMessage(Language.Get("NoEnoughBack"));
            return;
        }
        // lValue is the same cost that label 3 displays.
        if (this.m_stNorma.lValue > CGameWorld.MainRole().GetVipMoney())
        {
            IcMessageQueue.PushMessage(Language.Get("NoEnoughVipMoney"));
            return;
        }
        CNet nNet = CGameWorld.GetApp().MapNet;
        if (nNet != null)
        {
            // The packet is a script-run command naming the VIP award script, followed by the page
            // as one byte; levels up to 15 fit the sbyte cast.
            CG_CmdPacket pCmd = nNet.BeginWrite();
            if (pCmd != null)
            {
                pCmd.WriteShort(CmdDefine.c2r_run_script);
                pCmd.WriteByte(CmdDefine.SCRIPT_VIP_AWARD);
                pCmd.WriteByte((sbyte)this.pagination);
            }
            if (nNet.Send(pCmd))
            {
                // The wait state starts only when Send reports success.
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeVipLiBao, null);
            }
        }
    }
    void OnDestroy()
    {
        if (this.m_texture != null)
        {
            if (!this.m_bloadingBgUpdate)
            {
                Resources.UnloadAsset(this.m_texture.mainTexture);
            }
            this.m_texture.mainTexture = null;
            this.m_texture = null;
        }
		// Drops every serialized and cached reference once the window is destroyed.
		this.m_privilege = null;
		this.m_label = null;
		this.m_icononj = null;
		this.m_goumai = null;
		this.m_Sprite = null;
		this.m_viplvl = null;
		this.m_texture = null;
		this.m_objicon = null;
		this.m_slot = null;
		
    }
    private GameObject AddIcon(Transform paren)
    {
        // Instantiates the slot prefab loaded in Start under paren, with scale reset to one and
        // position reset to the parent's origin.
        GameObject go = UnityEngine.Object.Instantiate(this.m_objicon);
        go.transform.parent = paren.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        return go;
    }


    /// <summary>
    /// Pool of slot views that Valuation grows and reuses across pages.
    /// </summary>
    public List<IcSlot> m_slot = new List<IcSlot>();        
    private stNormalAward m_stNorma;                        
    private IcRole pRole;                                   
    private int maxVipLvl;                                  
    /// <summary>
    /// The current page's VIP level, kept between 1 and maxVipLvl by OnClicks.
    /// </summary>
    private int pagination = 1;                             
}
