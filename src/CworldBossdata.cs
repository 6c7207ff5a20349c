/*
 * Drives the left-side detail panel for a world boss. ShowBossInfo(index) looks up the boss data
 * and fills up to four award slots, creating slot prefabs on the first call and reusing them
 * later. It then replaces any previous 3D preview with a new RoleShow for the boss and sets the
 * name and description from the created role. The close button only hides the panel through the
 * active plane manager. The preview is destroyed on the next ShowBossInfo or in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class CworldBossdata : MonoBehaviour
{
    //===========================================================
    //挂ui上
    [SerializeField]
    private UILabel m_Bossname;                    //BOSS名字
    [SerializeField]
    private UILabel m_Bossjieshao;                         //BOSS简介
    [SerializeField]
    private UILabel m_BpssTiaoZhanAward;           //这里的文字需要调表
    [SerializeField]
    private GameObject m_AwardGird;                //放4个奖励的格子
    [SerializeField]
    private GameObject m_Closebtn;
    public GameObject m_jinengModel;
    /// <summary>
    /// icmodelview是给ru新模型加载用的 由PreviewRender变化而来
    /// </summary>
    [SerializeField]
    private IcModelView m_modeView;

    private IcActiiveDateManage.CshijieBossData m_shijieBossData;                       //由信息再此读出分给各控件
    /// <summary>
    /// icmodelview加载人物模型的执行方法
    /// </summary>
    private IcRoleShow m_roleShow;
    //===========================================================

    //===========================================================
    //属性
    private List<IcSlot> m_oAwardList = new List<IcSlot>();        //放4个奖励的格子 组
    // Use this for initialization
    void Start()
    {
        // Assigns rather than adds, replacing any handler already on the close button's onClick.
        UIEventListener.Get(m_Closebtn).onClick = CloseClick;
        InitLabs();
    }

    private void InitLabs()
    {
        m_BpssTiaoZhanAward.text = Language.Get("FightAward");
    }

    /// <summary>
    /// 关闭按钮回调
    /// </summary>
    /// <param name="go"></param>
    private void CloseClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        if (IcCommonUIManager.Instance.IcActivePlaneManage != null)
        {
            IcCommonUIManager.Instance.IcActivePlaneManage.m_CbossInfo.gameObject.SetActive(false);
        }
    }
    public void ShowBossInfo(int iId)
    {
        if (iId < 0)
        {
            return;
        }
        // ShowAward runs before the null check below because it does its own null check.
        m_shijieBossData = CGameWorld.GetActiveDataManage().FindShijieBossData(iId);
        ShowAward();

        if (m_shijieBossData == null)
        {
            return;
        }
        // The old preview is destroyed before a new one is created, so only one RoleShow is alive
        // at a time.
        ClearRoleShow();
        //由BOSS id创建RoleShow对象
        m_roleShow = CGameWorld.GetShowManager().CreateRoleShow(m_shijieBossData.m_iBossId, null, 1);
        //显示
        if (m_modeView != null)
        {
            // RefreshView is called even when CreateRoleShow returned null.
            m_modeView.RefreshView(m_roleShow);
        }
        if (m_roleShow != null)
        {
            m_roleShow.CreateRole();  
        }
        IcRole p = null;
        if (m_roleShow != null)
        {
            p = m_roleShow.GetRole();
        }

        // Without a role, the name and description labels keep the previous boss's text.
        if (p == null)
        {
            return;
        }
        //boss的名字
        m_Bossname.text = p.GetName();           

        //boss的介绍
        string str = string.Format("{0}： {1}", GetColStr(Language.Get("Presentation")), p.GetDesc());
        // The description text holds literal backslash-n sequences, which are turned into real
        // line breaks here.
        m_Bossjieshao.text = str.Replace("\\n", "\n");
    }

    private void ShowAward()
    {
        if (m_shijieBossData == null)
        {
            return;
        }
        // Each boss carries four award ids, handled in order.
        for (int i = 0; i < 4; i++)
        {
            int itemId = m_shijieBossData.m_iAwardId[i];
            // A negative id skips this position entirely, so an existing slot there keeps its old
            // item and visibility.
            if (itemId < 0)
            {
                continue;
            }
            int count = m_oAwardList.Count;
            // A slot is created only when the list has no entry at this position yet; otherwise
            // the existing slot is reused in the else branch.
            if (i >= count || count == 0)
            {
                if (itemId <= 0)
                {
                    continue;
                }
                //目前服务器是放在固定位置，客户端取消格子就报错 
                //前端屏蔽了策划配置表检测控制 这里前端做了兼容 
                GameObject temp = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
                if (temp == null)
                {
                    continue;
                }
                GameObject tempItem = CUtil.AddChild(m_AwardGird, temp, false);
                IcSlot slot = tempItem.GetComponent<IcSlot>();

                if (slot == null)
                {
                    continue;
                }
                //写一个IsObject的类 写函数赋值并显示
                CIsItem pIsItem = CGameWorld.GetItemManager().Search(itemId);
                // The slot is added to the list even when the item is not found or the object
                // cannot be built, so it shows empty.
                if (pIsItem != null)
                {
                    CIsObject pIsObject = new CIsObject();
                    if (pIsObject.BCreateCIsObject(pIsItem, 1))
                    {
                        slot.ServedObj = pIsObject;
                    }
                }
                m_oAwardList.Add(slot);
            }
            else
            {
                if (itemId <= 0)
                {
					// A reused slot is hidden when its award id is 0.
					m_oAwardList[i].gameObject.SetActive(false);
                }
                else
                {
					m_oAwardList[i].gameObject.SetActive(true);
                    CIsItem pIsItem = CGameWorld.GetItemManager().Search(itemId);
                    if (pIsItem != null)
                    {
                        CIsObject pIsObject = new CIsObject();
                        if (pIsObject.BCreateCIsObject(pIsItem, 1))
                        {
                            m_oAwardList[i].ServedObj = pIsObject;
                        }
                    }
                }
            }

        }
        UIGrid pGird = m_AwardGird.GetComponent<UIGrid>();
        if (pGird != null)
        {
            pGird.enabled = true;
        }
    }

    /// <summary>
    /// 获取带色字符串
    /// </summary>
    /// <param name="str">需要变化颜色的字符串</param>
    /// <returns>带色字符串格式</returns>
    private string GetColStr(string str)
    {
        //角色名金黄色 设置
        return IcColorDB.GetColorFormatStr(new Color(0.80784315f, 0.6901961f, 0.5372549f), str);
    }

    /// <summary>
    /// 清除创建出来的角色显示
    /// </summary>
    private void ClearRoleShow()
    {
        if (m_roleShow != null)
        {
            // Releases the preview through the show manager before dropping the reference.
            CGameWorld.GetShowManager().DestroyRoleShow(m_roleShow);
            m_roleShow = null;

        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnDestroy()
    {
        // Ensures the 3D preview does not outlive the panel.
        ClearRoleShow();
    }

}
