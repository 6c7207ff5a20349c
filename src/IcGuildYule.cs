/*
 * Runs a three-card draw minigame panel. Awake wires the buttons and reads today's remaining plays
 * and swaps, and Start builds the award list and loads the card textures. The start button asks
 * the guild data manager to deal; GetStartOk then shows three cards behind staggered mask tweens,
 * and SetFalse ends the reveal by showing the matched award and switching the button to claim
 * mode. Clicking a card requests a swap, paid with VIP money once free swaps are used up, and
 * ShowPai with isHuanpai animates the new card. ishuanpaiIng, isGetAwardIng and iNowPai decide
 * which branch SetFalse takes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcGuildYule : MonoBehaviour {

    /// <summary>
    /// StartZajinhua reads this mode: STARTKAIPAI requests a new deal and LINGQUAWARD claims the
    /// current award. ShowBtnNameAndType is what switches it.
    /// </summary>
    public BtnType Nowtype = BtnType.STARTKAIPAI;                             //游戏玩法的开始按钮状态
    public GameObject m_plane;                                                  //一起游戏的界面
    public GameObject m_Start;                                                  //开始游戏按钮
    [SerializeField]
    private GameObject m_ruleBtn;                                               /// 规则按钮              
    public UILabel m_StartBtnLab;                                               //开始游戏
    private IcGuildDataManage m_pCreMng = CGameWorld.GetGuildDataManage();
    private IcPlayer m_pPlayer = CGameWorld.MainRole();
    /// <summary>
    /// Starts at 7, but Awake replaces it with the award table length. It bounds award types in
    /// GetStartOk and ShowPai, and mirrors award types to list positions in ShowBtnNameAndType.
    /// </summary>
    private int MAX_ZAJINHUAAWARD_ITEM = 7;
    private const int MAX_PAI_COLOR = 4;		                                //一副牌4个花色
    public const int MAX_PAI = 3;			                                    //一副牌里牌的个数
    public const int MAX_ALLPAINUM = 13;		                                //一个牌的个数
    public const int USE_VIPMONEY = 10;                                         //使用VIP礼券的数量
    public const int MAX_PLAY_NUM = 3;                                          //一天可以玩一次的次数
    public const int MAX_HUAN_NUM = 7;                                          //可以换牌的次数
    [SerializeField]
    private GameObject m_GetAward;                                              //领取奖励按钮
    public GameObject AwardModel;                                               //奖励物品的ITEM
    public Transform Awardparent;                                               //奖励的Parent
    private Vector3 m_StartPos;
    public UILabel m_UseCishuAndHuanCishu;                                      //使用次数和换牌次数文本
    /// <summary>
    /// Set by GetAwardType to the matched award entry. StartZajinhua reads its first three item ids
    /// and counts to work out how many backpack slots a claim needs.
    /// </summary>
    public IcGuildDataManage.ZajinhuaAwarddate p_zajinhuaDate;                  //收集的该轮数据
    public bool isCanHuanpai;                                                   //可以换牌状态
    public bool isAwarIng;                                                      //中奖中
    public int iPlayCishu;                                                      //今日剩余玩游戏的次数
    public int iHuanpaiCishu;                                                   //今日剩余换牌次数
    public GameObject m_AwardAll;                                               //奖励列表的item;
    /// <summary>
    /// GetAward fills this from the last table entry to the first, so position 0 holds the highest
    /// table index.
    /// </summary>
    private List<Cawarbutton> m_allAwardList = new List<Cawarbutton>();         //列出来的奖励列表
    private int iAwardType;                                                     //寻找到的奖励Type
    /// <summary>
    /// The card slot that SetFalse acts on. RemoverMask sets it during the reveal, ShowPai sets it
    /// on a swap, and AwardRefreash's loop leaves it at the last slot.
    /// </summary>
    private int iNowPai;                                                        //当前换牌的哪一张牌
    private bool ishuanpaiIng;                                                  //正在换牌中
    private bool isGetAwardIng;                                                 //是否是点击领取奖励
    
    public GameObject[] m_ChangePai = new GameObject[3];                        //换卡按钮的父节点
    public UITexture[] m_ChangePaiSpr = new UITexture[3];                       //显示的大的卡片图片
    public UITexture[] m_ChangePaiSprSmall = new UITexture[3];                  //显示的小卡片图片
    public UITexture[] m_ChangePaiZezhao = new UITexture[3];                    //遮罩的图片
    public UITexture[] m_bg = new UITexture[3];                                 //白板
    public UILabel[] m_ChangePaiLab = new UILabel[3];                           //换卡显示的文本（K，A）
    [SerializeField]
    private UITexture[] m_bigTex = new UITexture[7];                            //大牌 
    /// <summary>
    /// Holds what MyTxtResources.GetTmpPic returned for each big texture. OnDestroy unloads the
    /// asset only where this is false; the next three flag arrays do the same for suits, masks and
    /// backgrounds.
    /// </summary>
    private bool[] m_bigbloadingBgUpdate = new bool[7];
    [SerializeField]
    private UITexture[] m_smallTex = new UITexture[4];                          //小花色
    private bool[] m_smallbloadingBgUpdate = new bool[4];
    private bool[] m_blodaZezhao = new bool[3];
    private bool[] m_blodaBg = new bool[3];
    /// <summary>
    /// Slot of the card last clicked for a swap, passed on to Huanpai.
    /// </summary>
    private int iPainum = 0;

    public GameObject[] m_TopBtn = new GameObject[3];                           //顶部按钮数组(送大礼，加金币，加VIP礼券)
    public UILabel[] m_TopLab = new UILabel[2];                                 //顶部文本数组（vip礼券数量，金币数量）
    public UILabel[] m_PriceLab = new UILabel[3];                               //VIP礼券的面值
    public UISprite[] m_PriceSpr = new UISprite[3];                             //VIp礼券的样子

    void Awake()
    {
        // The table length must be known before GetAward, GetStartOk and ShowPai use it as a
        // bound.
        MAX_ZAJINHUAAWARD_ITEM = m_pCreMng.m_oAllZajinhuaAward.Length;
        // Registers this panel on the shared UI manager so other code can reach it.
        IcCommonUIManager.Instance.GuildyuleUi = this;
        UIEventListener.Get(m_Start).onClick += StartZajinhua;
        for (int i = 0; i < MAX_PAI; ++i)
        {
            // The index overload passes the slot (0 to 2) to changpai, so one handler serves all
            // three cards.
            UIEventListener.Get(m_ChangePai[i], i).onClickIndex += changpai;
        }
        UIEventListener.Get(m_ruleBtn).onClick += RuleClick;
        Getcishu();
        Nowtype = BtnType.STARTKAIPAI;
        m_StartBtnLab.text = Language.Get("TextBtnStart");
        GetVipMoney();
        
    }

    void Start()
    {
        // The award list is built in Start, after Awake has fixed MAX_ZAJINHUAAWARD_ITEM.
        GetAward();
        SetPic();
        
    }

    private void RuleClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        // The rule script's file name is the numeric value of AchievementType.YULE.
        IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}", (int)AchievementType.YULE));
    }

    public void InitStartInfo()
    {
        // Saved so ShowBtnNameAndType can bring the claim marker back here after moving it onto an
        // award row.
        m_StartPos = m_GetAward.transform.localPosition;
    }

    private void GetAward()
    {
        // Walks the table from last to first, so rows end up in reverse order; ShowBtnNameAndType
        // depends on this. Null entries are skipped and add no row.
        for (int i = m_pCreMng.m_oAllZajinhuaAward.Length - 1; i > -1; --i)
        {
            IcGuildDataManage.ZajinhuaAwarddate pdate = m_pCreMng.GetZajinhuaAwardInfo(i);
            if (pdate == null)
            {
                continue;
            }
            GameObject go = NGUITools.AddChild(Awardparent.gameObject, m_AwardAll);
            if (go != null)
            {
                Cawarbutton p_cell = go.GetComponent<Cawarbutton>();
                if( p_cell != null){
                    p_cell.getAllAward(pdate);
                    m_allAwardList.Add(p_cell);
                }
                
            }
        }
        
        // Re-enabling the UIGrid makes NGUI lay out the rows that were just added.
        Awardparent.GetComponent<UIGrid>().enabled = true;
        
    }

    private void SetPic()			                                            //获取所有图片
    {
        // Seven big images: ShowPai uses 0 to 3 as suit art and 4, 5 and 6 as J, Q and K art.
        for (int id = 0; id < 7; ++id)
        {
            string bigpath = string.Format("uipic/guild/Pai{0}", id);
            m_bigbloadingBgUpdate[id] = MyTxtResources.GetTmpPic(bigpath, m_bigTex[id]);
        }
        for (int id = 0; id < 4; ++id)
        {
            string smallpath = string.Format("uipic/guild/small{0}", id);
            m_smallbloadingBgUpdate[id] = MyTxtResources.GetTmpPic(smallpath, m_smallTex[id]);
        }
        // All three masks share one image, and all three blank backgrounds share another.
        for (int id = 0; id < 3; ++id)
        {
            m_blodaZezhao[id] = MyTxtResources.GetTmpPic("uipic/guild/zezhao", m_ChangePaiZezhao[id]);
        }
        for (int id = 0; id < 3; ++id)
        {
            m_blodaBg[id] = MyTxtResources.GetTmpPic("uipic/guild/bg", m_bg[id]);
        }
    }

    void OnDestroy()			                                                //销毁图片
    {
        // A texture is unloaded with Resources.UnloadAsset only when its GetTmpPic result was
        // false; in every case the references are cleared.
        for (int id = 0; id < 7; ++id)
        {
            if (m_bigTex[id] != null)
            {
                if (!m_bigbloadingBgUpdate[id])
                {
                    Resources.UnloadAsset(m_bigTex[id].mainTexture);
                }
                m_bigTex[id].mainTexture = null;
                m_bigTex[id] = null;
            }
        }
        for (int id = 0; id < 4; ++id)
        {
            if (m_smallTex[id] != null)
            {
                if (!m_smallbloadingBgUpdate[id])
                {
                    Resources.UnloadAsset(m_smallTex[id].mainTexture);
                }
                m_smallTex[id].mainTexture = null;
                m_smallTex[id] = null;
            }
        }
        for (int id = 0; id < 3; ++id)
        {
            if (m_bg[id] != null)
            {
                if (!m_blodaBg[id])
                {
                    Resources.UnloadAsset(m_bg[id].mainTexture);
                }
                m_bg[id].mainTexture = null;
                m_bg[id] = null;
            }
        }
        for (int id = 0; id < 3; ++id)
        {
            if (m_ChangePaiZezhao[id] != null)
            {
                if (!m_blodaZezhao[id])
                {
                    Resources.UnloadAsset(m_ChangePaiZezhao[id].mainTexture);
                }
                m_ChangePaiZezhao[id].mainTexture = null;
                m_ChangePaiZezhao[id] = null;
            }
        }
    }

    private void Getcishu()			                                            //获取次数
    {
        // Both counts come from the main role's daily event counters for EVENT_YULE.
        iPlayCishu = CGameWorld.MainRole().GetDoEven((int)enumEVENTTYPE.EVENT_YULE, (int)DoEvenSubType.DOEVEN_TODAY_PLAY_TIMES);
        iHuanpaiCishu = CGameWorld.MainRole().GetDoEven((int)enumEVENTTYPE.EVENT_YULE, (int)DoEvenSubType.DOEVEN_TODAY_CHANGE_TIMES);
        ShowVipMoneyOrNot(iHuanpaiCishu);
        TexStr(iPlayCishu, iHuanpaiCishu);
    }

    /// <summary>
    /// 如果换牌次数小于等于0，则显示vip礼券
    /// </summary>
    /// <param name="iNum"></param>
    private void ShowVipMoneyOrNot(int iNum)
    {
        // With no free swaps left, each card shows a price of USE_VIPMONEY. The price is red when
        // the player holds less, for example 7 VIP money against 10, and white otherwise.
        if (iNum <= 0)
        {
            for (int i = 0; i < MAX_PAI; ++i)
            {
                m_PriceLab[i].text = USE_VIPMONEY.ToString();
                m_PriceSpr[i].gameObject.SetActive(true);
                int vipmoney = m_pPlayer.GetVipMoney();
                if (vipmoney >= USE_VIPMONEY)
                {
                    m_PriceLab[i].color = Color.white;
                }
                else
                {
                    m_PriceLab[i].color = Color.red;
                }
            }
        }
        else
        {
            // While free swaps remain, each price reads as free and the VIP icon is hidden.
            for (int i = 0; i < MAX_PAI; ++i)
            {
                m_PriceLab[i].text = Language.Get("TextFree");
                m_PriceSpr[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 获取vip钱
    /// </summary>
    private void GetVipMoney()
    {
        // m_TopLab[1] holds VIP money and m_TopLab[0] holds gold, both formatted with digit
        // separators.
        string strmoney = CRoleDefine.GetNumBySeparator(m_pPlayer.GetVipMoney());
        m_TopLab[1].text = strmoney;

        string strgold = CRoleDefine.GetNumBySeparator(m_pPlayer.GetSaveAttr((int)EPlayerSaveAttr.EPSA_Money));
        m_TopLab[0].text = strgold;
    }

    public void TexStr(int iUseCishu, int iHuanCishu)			                //剩余次数文本
    {
        // A negative count leaves the previous text unchanged.
        if (iUseCishu < 0 || iHuanCishu < 0)
        {
            return;
        }
        m_UseCishuAndHuanCishu.text = string.Format(Language.Get("TodayRemaining"), iUseCishu, iHuanCishu);
    }

    private void StartZajinhua(GameObject go)	                                //开始游戏按钮
    {
        if (go == null)
        {
            return;
        }
        switch (Nowtype)
        {
            case BtnType.STARTKAIPAI:
                // Out of plays: a message is shown and no request is sent.
                if (iPlayCishu <= 0)
                {
                    IcMessageQueue.PushMessage(Language.Get("EToClientMsg_205"));
                    return;
                }
                m_pCreMng.SendYuleGo();
                break;
            case BtnType.LINGQUAWARD:
                {
                    // Adds up the slots each of the three award items needs. The claim is refused
                    // with a full-bag message if the backpack has fewer empty slots.
                    int needSlot = 0;
                    for (int i = 0; i < 3; i++)
                    {
                        int cnt = CGameWorld.GetItemManager().GetNeedNum(p_zajinhuaDate.m_AwardItemIcon[i], p_zajinhuaDate.m_AwardItemNum[i]);
                        needSlot += cnt;                        
                    }
                    
                    if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < needSlot)
                    {
                        Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
                        return;
                    }

                    m_pCreMng.GetYuleAward();
                }
                break;
        }
    }

    public void GetStartOk(int[] ipaiType, int iawardType)		                //开始游戏・
    {
        // Award types outside 0..MAX_ZAJINHUAAWARD_ITEM are ignored, and the board stays as it
        // was.
        if (iawardType < 0 || iawardType > MAX_ZAJINHUAAWARD_ITEM)
        {
            return;
        }
        // Clearing both flags makes SetFalse take its reveal branch for this round.
        ishuanpaiIng = false;
        isGetAwardIng = false;
        // The start button stays unclickable until SetFalse reveals slot 2 or finishes a swap.
        m_Start.GetComponent<Collider>().enabled = false;
        iAwardType = iawardType;
        // Refreshes the counters and the price labels for the new round.
        Getcishu();
        isCanHuanpai = true;
        for (int i = 0; i < 3; ++i)
        {
            ShowPai(ipaiType[i], i, iawardType);
            // Each slot gets its own coroutine. Delays of 0, 0.6 and 1.2 seconds make the cards
            // turn one after another.
            StartCoroutine(RemoverMask(i));
        }
        
        // One more SetFalse call after two seconds, acting on whichever slot iNowPai holds at that
        // moment.
        Invoke("SetFalse", 2.0f);
        
    }

	/// <summary>
	/// 协程
	/// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    IEnumerator RemoverMask(int i)
    {
        yield return new WaitForSeconds(0.6f*i);
        // SetFalse reads iNowPai, so this assignment picks the slot that the finish callback of
        // this tween works on.
        iNowPai = i;
        m_ChangePaiLab[i].gameObject.SetActive(true);
        m_ChangePai[i].gameObject.SetActive(false);
        m_ChangePaiZezhao[i].GetComponent<TweenPosition>().PlayForward();
        m_ChangePaiZezhao[i].GetComponent<TweenPosition>().SetOnFinished(SetFalse);
    }
    
    private void ShowBtnNameAndType(bool bGetAward, int iType)	                //展示按钮名字跟iType
    {
        if (iType < 0)
        {
            return;
        }
        if (!bGetAward)
        {
            Nowtype = BtnType.STARTKAIPAI;
            m_StartBtnLab.text = Language.Get("TextBtnStart");
            // Moves the claim marker back to the position saved by InitStartInfo.
            m_GetAward.transform.localPosition = m_StartPos;
        }
        else
        {
            // Mirrors the award type to a list position, because GetAward built the list in
            // reverse. With 7 awards, type 0 maps to position 6 and type 6 maps to position 0.
            int index = MAX_ZAJINHUAAWARD_ITEM - 1 - iType;
            Nowtype = BtnType.LINGQUAWARD;
            m_StartBtnLab.text = Language.Get("GetAward");
            m_GetAward.transform.localPosition = m_allAwardList[index].transform.localPosition;
        }
    }

    private void SetFalse()		                                                //设置false
    {
        // After a swap: shows the swapped card with its label and price, shows the award, switches
        // to claim mode and re-enables the start button.
        if (ishuanpaiIng)
        {
            m_ChangePaiZezhao[iNowPai].gameObject.SetActive(false);
            m_ChangePaiLab[iNowPai].gameObject.SetActive(true);
            m_ChangePai[iNowPai].gameObject.SetActive(true);
            m_PriceLab[iNowPai].gameObject.SetActive(true);
            GetAwardType(iAwardType);
            ShowBtnNameAndType(true, iAwardType);
            isAwarIng = true;
            ishuanpaiIng = false;
            m_Start.GetComponent<Collider>().enabled = true;
        }
        else if (isGetAwardIng)
        {
            // After a claim: covers the card again and puts the button back into start mode.
            m_ChangePaiZezhao[iNowPai].gameObject.SetActive(true);
            ShowBtnNameAndType(false, 0);
            isAwarIng = false;
            m_Start.GetComponent<Collider>().enabled = true;
        }

        // Reveal path: uncovers the card in iNowPai, and only slot 2, the last one, turns on claim
        // mode. The swap branch above clears ishuanpaiIng, so this block also runs in that same
        // call unless isGetAwardIng is set.
        if (!ishuanpaiIng && !isGetAwardIng)
        {
            m_ChangePaiZezhao[iNowPai].gameObject.SetActive(false);
            m_ChangePai[iNowPai].gameObject.SetActive(true);
            if (iNowPai == 2)
            {
                GetAwardType(iAwardType);
                ShowBtnNameAndType(true, iAwardType);
                m_Start.GetComponent<Collider>().enabled = true;
                isAwarIng = true;
            }
        }
    }

    public void GetAwardType(int iawardType)	                                //得到奖励
    {
        if (iawardType < 0)
        {
            return;
        }
        // Looks through table entries 0 up to the list count for the first one whose m_iId equals
        // the type. That entry is stored in p_zajinhuaDate and shown on AwardModel.
        for (int index = 0; index < m_allAwardList.Count; index++)
        {
            IcGuildDataManage.ZajinhuaAwarddate pdate = m_pCreMng.GetZajinhuaAwardInfo(index);
            if (pdate.m_iId == iawardType)
            {
                int[] allIdconm = new int[MAX_PAI];
                int[] allNumconn = new int[MAX_PAI];
                for (int i = 0; i < MAX_PAI; i++)
                {
                    allIdconm[i] = pdate.m_AwardItemIcon[i];
                    allNumconn[i] = pdate.m_AwardItemNum[i];
                }
                p_zajinhuaDate = pdate;
                AwardModel.SetActive(true);
                CAwardDate date = AwardModel.GetComponent<CAwardDate>();
                date.getAwardInfo(pdate);
                break;
            }
        }
    }
    public void ShowPai(int iPaiNumber, int iPaiplace, int iRsIndex, bool isHuanpai = false)
    /*显示牌**/
    /*参数说明 ipainumber: 牌再一副牌的标号，/ iRsIndex:该牌的ID(区分牌的奖励)** **/
    {
        if (iPaiNumber < 0 || iPaiplace < 0 || iPaiplace > MAX_PAI || iRsIndex < 0 || iRsIndex > MAX_ZAJINHUAAWARD_ITEM)
        {
            return;
        }
        // The card number is split by 13 into suit and rank. For example, 27 gives suit 2 and rank
        // 1, which means big and small texture 1, a red label and the face "2".
        int suit = iPaiNumber / MAX_ALLPAINUM;
        int rank = iPaiNumber % MAX_ALLPAINUM;
        // Suits 0 to 3 map to textures 0, 2, 1 and 3, with label colours red, black, red and
        // black.
        switch (suit)						                            //取数字4，看在哪一个花色
        {
            case 0:
                // This comparison reuses USE_VIPMONEY (10) as a rank limit. Ranks 0 to 10 take
                // suit art here, and ranks 10 to 12 are then given J, Q or K art by the next
                // switch.
                if (rank <= USE_VIPMONEY)
                {
                    m_ChangePaiSpr[iPaiplace].mainTexture = m_bigTex[0].mainTexture;
                }
                m_ChangePaiSprSmall[iPaiplace].mainTexture = m_smallTex[0].mainTexture;
                m_ChangePaiLab[iPaiplace].color = Color.red;
                break;
            case 1:
                if (rank <= USE_VIPMONEY)
                {
                    m_ChangePaiSpr[iPaiplace].mainTexture = m_bigTex[2].mainTexture;
                }
                m_ChangePaiSprSmall[iPaiplace].mainTexture = m_smallTex[2].mainTexture;
                m_ChangePaiLab[iPaiplace].color = Color.black;
                break;
            case 2:
                if (rank <= USE_VIPMONEY)
                {
                    m_ChangePaiSpr[iPaiplace].mainTexture = m_bigTex[1].mainTexture;
                }
                m_ChangePaiSprSmall[iPaiplace].mainTexture = m_smallTex[1].mainTexture;
                m_ChangePaiLab[iPaiplace].color = Color.red;
                break;
            case 3:
                if (rank <= USE_VIPMONEY)
                {
                    m_ChangePaiSpr[iPaiplace].mainTexture = m_bigTex[3].mainTexture;
                }
                m_ChangePaiSprSmall[iPaiplace].mainTexture = m_smallTex[3].mainTexture;
                m_ChangePaiLab[iPaiplace].color = Color.black;
                break;
            default:
                break;
        }
        string face = null;
        // Rank 0 shows A, ranks 10 to 12 show J, Q and K, and any other rank shows rank + 1, so
        // rank 8 shows "9".
        switch (rank)					                                //显示数值
        {
            case 12:
                {
                    face = "K";
                    m_ChangePaiSpr[iPaiplace].mainTexture = m_bigTex[6].mainTexture;
                }
                break;
            case 0:
                face = "A";
                break;
            case 10:
                {
                    face = "J";
                    m_ChangePaiSpr[iPaiplace].mainTexture = m_bigTex[4].mainTexture;
                }
            break;
            case 11:
                {
                    face = "Q";
                    m_ChangePaiSpr[iPaiplace].mainTexture = m_bigTex[5].mainTexture;
                }
            break;
            default:
                face = (rank + 1).ToString();
                break;
        }
        m_ChangePaiLab[iPaiplace].text = face.ToString();
        // The label stays hidden until RemoverMask or the swap path shows it.
        m_ChangePaiLab[iPaiplace].gameObject.SetActive(false);
		
        // Swap path: records the slot and award type for SetFalse, sets ishuanpaiIng, replays the
        // mask tween from the start, and schedules SetFalse after 0.6 seconds.
        if (isHuanpai)
        {
            iNowPai = iPaiplace;
            iAwardType = iRsIndex;
            GetVipMoney();
            m_ChangePaiZezhao[iPaiplace].gameObject.SetActive(true);
            m_ChangePaiLab[iPaiplace].gameObject.SetActive(true);
            ishuanpaiIng = true;
            m_ChangePai[iPaiplace].gameObject.SetActive(false);
            m_PriceLab[iNowPai].gameObject.SetActive(false);
            m_ChangePaiZezhao[iPaiplace].gameObject.GetComponent<TweenPosition>().ResetToBeginning();
            m_ChangePaiZezhao[iPaiplace].gameObject.GetComponent<TweenPosition>().PlayForward();
            Getcishu();
            Invoke("SetFalse", 0.6f);

        }
    }
    private void changpai(GameObject go, int index)	                        //换牌
    {
        if (go == null || index < -1)
        {
            return;
        }
        // Swaps are only allowed between GetStartOk and AwardRefreash.
        if (!isCanHuanpai)
        {
            return;
        }
        iPainum = index;
        // With no free swaps left, TryUseVipMoney for USE_VIPMONEY must succeed, or the click is
        // dropped.
        if (iHuanpaiCishu <= 0)
        {
            if (!CGameWorld.MainRole().TryUseVipMoney(USE_VIPMONEY, true))
            {
                return;
            }
        }
        Huanpai(iPainum);
    }
    
	/// <summary>
	/// Hua a pai
	/// </summary>
    /// <param name="iPainum"></param>
	private void Huanpai(int iPainum)
    {
        if (iPainum < 0)
        {
            return;
        }
        // Only hands the slot to the guild data manager; this method changes nothing on screen.
        m_pCreMng.YuleChanggePai(iPainum);
    }

    public void AwardRefreash()				                                //奖励更新
    {
        GetVipMoney();
        this.AwardModel.SetActive(false);
        // Makes later SetFalse calls take the claim branch.
        isGetAwardIng = true;
        for (int i = 0; i < m_ChangePaiZezhao.Length; i++)
        {
            m_ChangePaiZezhao[i].gameObject.SetActive(true);
            iNowPai = i;
            m_ChangePaiZezhao[i].GetComponent<TweenPosition>().PlayReverse();
            m_ChangePaiLab[i].gameObject.SetActive(false);
        }
        ShowBtnNameAndType(false, 0);
        m_Start.GetComponent<Collider>().enabled = true;
        isAwarIng = false;
        // Blocks card swaps until the next GetStartOk.
        isCanHuanpai = false;

    }

    void Update()
    {

    }
}
