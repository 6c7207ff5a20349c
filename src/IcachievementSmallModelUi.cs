/*
 * Fills one stage row of an achievement. GetTypeInfo stores the data and stage index, then fills
 * the row for the first panel (itype 0: the stage name and a drop label that can navigate to an
 * NPC) or for the other panel (a place name formatted into str). SetFinishOrNot then shows the
 * row's state by testing the index's bit in the achievement's finished mask. On the first panel a
 * finished stage becomes clickable: LookInfoClick opens the detail view and reports the stage bit
 * through GetOldToNew, and the NEW mark shows while the old mask lacks that bit.
 */
using UnityEngine;

/// <summary>
/// 成就小界面
/// </summary>
public class IcachievementSmallModelUi : MonoBehaviour
{
    [SerializeField]
    private UILabel m_LookInfoBtn;
    [SerializeField]
    private UILabel m_FinishedOrNotLab; //是否领取成就
    [SerializeField]
    private UISprite m_FinishedOrNotSpr;
    [SerializeField]
    private UILabel m_labelName; //成就名称
    [SerializeField]
    private UILabel m_DituLabelName; //副本名称
    [SerializeField]
    private GameObject m_NewObj;    // NEW的对象
    [SerializeField]
    private UILabel m_DiaoluoLab;   //掉落;

    private stAchievementInfo m_pdate;
    /// <summary>
    /// Also the bit position tested in the finished masks: index i tests 2^i, so 3 tests 8.
    /// </summary>
    private int m_index = -1;    //自身物体在成就界面排在第几位

    /// <summary>
    /// Set only by SetFinishOrNot, and true only for a finished stage on the first panel.
    /// </summary>
    private bool m_bCanClick;

    /// <summary>
    /// Assigned only for count ids 701 to 705 on the first panel; DiaoluoClick navigates to it.
    /// </summary>
    private int m_iNpcId = 0;       // 成就关联的npc

    void Start()
    {
        UIEventListener.Get(m_LookInfoBtn.gameObject, -1).onClick += this.LookInfoClick;
        UIEventListener.Get(m_DiaoluoLab.gameObject, -1).onClick += this.DiaoluoClick;
    }

    void LookInfoClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        // Clicks on an unfinished stage or on a second-panel row are ignored.
        if(!m_bCanClick)
        {
            return;
        }

        if(IcCommonUIManager.Instance.IcachievementMange != null)
        {
            IcCommonUIManager.Instance.IcachievementMange.LookInfo(m_pdate, m_index);
        }

        ShowNewObj(false);
        // Sends this stage's bit to GetOldToNew along with the count id; for example, index 2
        // sends 4.
        int finishnums = (int)(System.Math.Pow(2d, m_index));
        CGameWorld.GetHuoYueData().GetOldToNew(m_pdate.m_iCountId, finishnums);
    }

    public void ShowNewObj(bool bshow)
    {
        m_NewObj.SetActive(bshow);
        // The NEW mark and the click hint replace each other: hiding NEW shows the localized click
        // text, and showing NEW clears it.
        if (!bshow)
        {
            m_LookInfoBtn.text = Language.Get("Text_Click");
        }
        else
        {
            m_LookInfoBtn.text = string.Empty;
        }
    }

    //掉落Lab的按钮回调
    // 寻路到关联的NPC
    void DiaoluoClick(GameObject go)
    {
        if (go == null) return;

        // The level comes from the NPC's template; a player below it only gets a message, and the
        // window stays open.
        int iNpcId = m_iNpcId;

        IcRoleInfo iInfo = CGameWorld.GetRoleManager().FindCreatureTP(iNpcId);
        if (iInfo == null) return;

        int iNeedLvl = iInfo.GetAttr((int)ERoleAttr.ERA_LEVEL);
        int iMainLvl = CGameWorld.FightRole().GetAttr((int)ERoleAttr.ERA_LEVEL);

        if (iMainLvl < iNeedLvl)                                          //小于这个场景等级
        {
            IcMessageQueue.PushMessage(Language.Get("Tips_LvNotEnoughToGo"));
            return;
        }

        CGameWorld.FightRole().StartNavigation(iNpcId);

        IcCommonUIManager.Instance.DeleteWindow("AchievementPlane",true);
    }

    //设置成就阶段信息，itype为0时是第一个panel
    public void GetTypeInfo(stAchievementInfo date, string str, int index, int itype)
    {
        // Null data or an out-of-range index leaves the row unchanged; the index also selects the
        // m_additionInfo entry.
        if (date == null || index < 0 || index > 5)
        {
            return;
        }

        m_pdate = date;
        m_index = index;

        //第一个Panel
        if (itype == 0)
        {
            //掉落NPC
            m_DituLabelName.text = string.Empty;
            m_labelName.color = UnityEngine.Color.white;
            m_labelName.text = str;

            #region 获取该成就关联的NPCID
            // Only count ids 701 to 705 read an NPC template id from m_additionInfo[index]. Other
            // ids show a fixed all-drop text with the collider off, so that label cannot be
            // clicked.
            if (date.m_iCountId > 700 && date.m_iCountId <= 705)                                //需要打怪的成就
            {
                m_iNpcId = date.m_additionInfo[index];

                IcRoleInfo iInfo = CGameWorld.GetRoleManager().FindCreatureTP(date.m_additionInfo[index]);

                if (iInfo != null)
                {
                    m_DiaoluoLab.gameObject.SetActive(true);

                    BoxCollider boxc = m_DiaoluoLab.GetComponent<BoxCollider>();

                    boxc.enabled = true;

                    //读下npc的名字、等级
                    string iName = iInfo.GetName();

                    int iNpcLvl = iInfo.GetAttr((int)ERoleAttr.ERA_LEVEL);

                    m_DiaoluoLab.text = string.Format(Language.Get("Achieve_ItemDrop"), iName, iNpcLvl);

                    int iMainLvl = CGameWorld.FightRole().GetAttr((int)ERoleAttr.ERA_LEVEL);

                    // The click hint is red when the player's level is below the NPC's and green
                    // otherwise, using NGUI's [RRGGBB]…[-] colour markup.
                    if (iMainLvl < iNpcLvl)                                          //小于这个场景等级，显示下红色
                    {
                        m_DiaoluoLab.text = string.Format("{0}\n[FF0000]{1}[-]", m_DiaoluoLab.text, Language.Get("Text_ClickToGo"));
                    }
                    else
                    {
                        m_DiaoluoLab.text = string.Format("{0}\n[00FF00]{1}[-]", m_DiaoluoLab.text, Language.Get("Text_ClickToGo"));
                    }
                }
            }
            else
            {
                m_DiaoluoLab.gameObject.SetActive(true);

                BoxCollider boxc = m_DiaoluoLab.GetComponent<BoxCollider>();

                boxc.enabled = false;

                m_DiaoluoLab.text = Language.Get("Achieve_AllDrop");
            }

            #endregion
        }
        else
        {
            m_labelName.text = string.Empty;
            m_DituLabelName.color = UnityEngine.Color.white;
            //副本
            string iName = string.Empty;
            m_DiaoluoLab.gameObject.SetActive(false);
            // The id is resolved in order: 0 gives an empty name; otherwise it is tried as an item
            // id, then as an NPC template id, and last as a map id.
            int id = date.m_additionInfo[index];
            if (0 == id)
            {
                iName = string.Empty;
            }
            else
            {
                CIsItem iItem = CGameWorld.GetItemManager().Search(id);         //道具库中查找
                if (null != iItem)
                {
                    iName = iItem.Name;
                }
                else
                {
                    IcRoleInfo roleInfo = CGameWorld.GetRoleManager().FindCreatureTP(id);    //npc库中查找
                    if (null != roleInfo)
                    {
                        iName = roleInfo.GetName();
                    }
                    else
                    {
                        // Camp 2 takes the map id as id % 1000, and any other camp takes id /
                        // 1000; for example, id 12034 gives map 34 for camp 2 and map 12
                        // otherwise.
                        int iSpecialSceneInfo = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_CAMP) - 1;

                        if (iSpecialSceneInfo < 0 || iSpecialSceneInfo > 1)                                           //野外场景
                        {
                            iSpecialSceneInfo = 0;
                        }

                        int mapId = 0;
                        if (iSpecialSceneInfo == 0)
                        {//野外场景
                            mapId = id / 1000;
                        }
                        else
                        {//战场副本
                            mapId = id % 1000;
                        }

                        IcMapSetting tempset = CGameWorld.GetSceneManager().GetMapSetting(mapId);
                        if (null != tempset)
                        {
                            iName = tempset.name;
                        }
                    }
                }
            }

            // str is a format string whose {0} receives the place name, which stays empty if no
            // lookup matched.
            m_DituLabelName.text = string.Format(str, iName);
        }
        SetFinishOrNot(itype);
    }

    void SetFinishOrNot(int itype)
    {
        // The sprite and the NEW mark are reset first, so a reused row keeps no leftover state.
        m_FinishedOrNotSpr.gameObject.SetActive(false);
        ShowNewObj(false);

        int finishnums = (int)(System.Math.Pow(2d, m_index));

        int id = m_pdate.m_iCountId;

        // No record for the achievement means that none of its stages are finished.
        stGetAchievementInfo findinfo = CGameWorld.GetHuoYueData().FindGetAchievement(id);
        //如果在容器中没找到
        if (findinfo == null)
        {
            if (itype == 0)
            {
                m_FinishedOrNotLab.gameObject.SetActive(false);
                m_labelName.color = UnityEngine.Color.gray;
                // The first panel hides an unfinished stage's name behind placeholder text, while
                // the second panel greys the place name and shows the not-cleared label; both
                // block clicks.
                m_labelName.text = "？？？？？？？？？？？？？？？？？？？？？？？？";
                m_LookInfoBtn.text = string.Empty;
                m_bCanClick = false;
            }
            else
            {
                //完成信息lab
                m_FinishedOrNotLab.gameObject.SetActive(true);
                m_LookInfoBtn.text = string.Empty;
                m_bCanClick = false;
                //done never finish
                m_FinishedOrNotLab.color = UnityEngine.Color.gray;
                m_DituLabelName.color = UnityEngine.Color.gray;
                m_FinishedOrNotLab.text = Language.Get("Tips_NotClear");
            }
        }
        else if ((finishnums & findinfo.m_iFinishedNum) != 0)
        {
            //有小红点
            //第一个panel

            if (itype == 0)
            {
                // NEW shows when the old record is missing or lacks this stage's bit; for example,
                // a finished mask of 5, an old mask of 1 and index 2 show NEW.
                stGetAchievementInfo findoldinfo = CGameWorld.GetHuoYueData().FindOldCj(id);
                if (findoldinfo == null)
                {
                    ShowNewObj(true);
                }
                else
                {
                    if ((finishnums & findoldinfo.m_iFinishedNum) != 0)
                    {
                        ShowNewObj(false);
                    }
                    else
                    {
                        ShowNewObj(true);
                    }
                }
                m_FinishedOrNotLab.gameObject.SetActive(false);
                m_bCanClick = true;
            }
            else
            {
                //done finish
                m_FinishedOrNotLab.gameObject.SetActive(true);
                m_LookInfoBtn.text = string.Empty;
                m_bCanClick = false;
                m_FinishedOrNotLab.color = UnityEngine.Color.green;
                m_DituLabelName.color = UnityEngine.Color.green;
                m_FinishedOrNotLab.text = Language.Get("Tips_HasClear");
            }
        }
        else
        {
            //该阶段未完成
            if (itype == 0)
            {
                // The same display as the missing-record case, used when a record exists but this
                // stage's bit is clear.
                m_FinishedOrNotLab.gameObject.SetActive(false);
                m_labelName.color = UnityEngine.Color.gray;
                m_labelName.text = "？？？？？？？？？？？？？？？？？？？？？？？？";
                m_LookInfoBtn.text = string.Empty;
                m_bCanClick = false;
            }
            else
            {
                m_FinishedOrNotLab.gameObject.SetActive(true);
                m_LookInfoBtn.text = string.Empty;
                m_bCanClick = false;
                //done never finish
                m_FinishedOrNotLab.color = UnityEngine.Color.gray;
                m_DituLabelName.color = UnityEngine.Color.gray;
                m_FinishedOrNotLab.text = Language.Get("Tips_NotClear");
            }
        }
    }

    void Update()
    {
    }
}
