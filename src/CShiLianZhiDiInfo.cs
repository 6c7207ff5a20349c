/*
 * Builds the difficulty-selection panel for a trial activity. Start sets the intro label, hooks
 * the five buttons with their own index, and loads one texture per button. The last button only
 * hides the panel. The other buttons first try to use the item in award slot 1 of the activity
 * data; if that succeeds, they send a script command carrying 3 plus the button index to the map
 * server and close HuodongPanel. UpdateActiveData must have stored data before a difficulty is
 * clicked, because the click reads m_pdata. OnDestroy releases the button textures.
 */
using UnityEngine;

public class CShiLianZhiDiInfo : MonoBehaviour
{
    //===================================================================
    private bool m_bloadingBgUpdate = false;
    public const int MAX_LVLTYPE = 5;                           //活动难度类型最大数
    public const int MAX_TIMETYPE = 5;                           //活动时间类型最大数
    public const int CHUSHI_LUANUM = 3;                          //试炼之地初始蓝
    //===================================================================
    //最大5个难度选择按钮
    [SerializeField]
    private GameObject[] m_olvl_Btn = new GameObject[MAX_LVLTYPE];
    [SerializeField]
    private GameObject m_TimeParent;
    private IcActiiveDateManage.CActiveInfodata m_pdata;                     //活动数据

    /// <summary>
    /// Value sent to the server for the chosen difficulty: CHUSHI_LUANUM plus the clicked index, so
    /// index 0 sends 3 and index 3 sends 6.
    /// </summary>
    private int m_iLuaNum;                                      //传到服务器试炼之地 试炼蓝  试炼之地 难度转换服务器 试炼蓝
    void Start()
    {
        transform.FindChild("infos/lab").GetComponent<UILabel>().text = Language.Get("Intro_Xiulian");

        InitButtons();
        SetPic();
    }

    private void SetPic()
    {
        for (int i = 0; i < MAX_LVLTYPE; i++)
        {
            UITexture mtexture = m_olvl_Btn[i].GetComponent<UITexture>();

            if (mtexture == null)
            {
                continue;
            }
            // Buttons 0 to 4 load textures z1 to z5.
            string str = string.Format("uipic/Active/z{0}", i + 1);
            // The flag is overwritten on each pass, so after the loop it holds the result for the
            // last button that has a UITexture. OnDestroy applies that one value to every button.
            m_bloadingBgUpdate = MyTxtResources.GetTmpPic(str, mtexture);
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < MAX_LVLTYPE; i++)
        {
            UITexture mtexture = m_olvl_Btn[i].GetComponent<UITexture>();
            if (mtexture == null)
            {
                continue;
            }
            // The texture is unloaded only when the loader reported false; mainTexture is cleared
            // either way.
            if (false == m_bloadingBgUpdate)
            {
                UnityEngine.Resources.UnloadAsset(mtexture.mainTexture);
            }
            mtexture.mainTexture = null;
            mtexture = null;
        }
    }

    private void InitButtons()
    {
        for (int i = 0; i < MAX_LVLTYPE; i++)
        {
            // Get with the index binds i to the listener, so LvlBtnClick receives the button's
            // position in m_olvl_Btn.
            UIEventListener.Get(m_olvl_Btn[i], i).onClickIndex += LvlBtnClick;
        }
    }
    //按钮事件
    void LvlBtnClick(GameObject go, int index)
    {
        if (go == null || index < 0 || index > MAX_LVLTYPE)
        {
            return;
        }
        // The last button (index 4) acts as a close button and sends nothing to the server.
        if (index == MAX_LVLTYPE - 1)
        {
            //关闭
            gameObject.SetActive(false);
        }
        else
        {
            m_iLuaNum = CHUSHI_LUANUM + index;
            // m_pdata must have been set by UpdateActiveData with non-null data before this point.
            int itemId = m_pdata.m_iAwards[1].m_iItemId;//1号奖励格具体物品
            bool bUse = CGameWorld.MainRole().TryUseTongBan(itemId);

            // If the item cannot be used, nothing is sent and the panel stays open.
            if (!bUse)
            {
                return;
            }

            CNet pNet = CGameWorld.GetApp().MapNet;
            if (pNet != null)
            {
                CG_CmdPacket packet = pNet.BeginWrite();
                if (packet != null)
                {
                    // Packet layout in order: command short, script-type byte, int 0, then the
                    // difficulty value as a short.
                    packet.WriteShort(CmdDefine.c2r_run_script);
                    packet.WriteByte(CmdDefine.SCRIPT_NPC);
                    packet.WriteInt(0);//玩家id
                    packet.WriteShort((short)m_iLuaNum);

                    pNet.Send(packet);
                }
            }

            // The window is closed after a successful item use even when no map connection was
            // available to send on.
            IcCommonUIManager.Instance.DeleteWindow("HuodongPanel", true);
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="pdata"></param>
    public void UpdateActiveData(IcActiiveDateManage.CActiveInfodata pdata)
    {
        // Null input keeps the previously stored data, but the time section is still hidden.
        if (pdata != null)
        {
            m_pdata = pdata;
        }

        Clear();
    }

    /// <summary>
    /// 清空
    /// </summary>
    private void Clear()
    {
        m_TimeParent.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
