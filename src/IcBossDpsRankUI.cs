/*
 * Shows a boss's damage ranking, time left, health percentage and three reward icons, all filled
 * from network packets. Awake registers the component with IcCommonUIManager, which OnDestroy
 * clears, and loads the slot prefab, wires the open and close buttons and makes the boxes
 * draggable. ReadRankInfo parses the boss type, time, HP rate, three reward ids and up to ten
 * damage and name pairs, then UpdateData rebuilds the rows and the player's own line and SetIcon
 * fills the rewards. ReadMyDps refreshes only the player's own line. Each SetTime call takes 1000
 * ms off the time left, so the display follows real time only if it is called once a second.
 */
using UnityEngine;

public class IcBossDpsRankUI : MonoBehaviour
{
    /// <summary>
    /// Number of ranking entries read from a packet and the number of rows shown.
    /// </summary>
    private const int BOSSDPS_LIST_MAX = 10;
    [SerializeField]
    private GameObject m_bossdpsObj;
    [SerializeField]
    private Transform m_listPa;
    [SerializeField]
    private Transform[] m_slotPa = new Transform[3];

    [SerializeField]
    private UILabel m_shouDao;
    [SerializeField]
    private UILabel m_maxshanghai;
    [SerializeField]
    private IcBossDpeList m_miandpsPaiming;
    [SerializeField]
    private GameObject m_Open;
    [SerializeField]
    private GameObject m_Off;

    [SerializeField]
    private GameObject m_gameObj;

    [SerializeField]
    private UISlider m_Hpsk;
    [SerializeField]
    private UILabel m_time;

    [SerializeField]
    private UITexture m_Trex;
    [SerializeField]
    private UILabel m_baifenb;

    [SerializeField]
    private UISprite m_jishafotaopao;

    private GameObject m_objicon;

    [SerializeField]
    private GameObject[] m_box = new GameObject[2];

    /// <summary>
    /// The row, name and damage arrays are parallel and indexed by rank position, top first.
    /// </summary>
    private IcBossDpeList[] m_dpsList = new IcBossDpeList[BOSSDPS_LIST_MAX];
    private string[] m_nameList = new string[BOSSDPS_LIST_MAX];
    private int[] m_DamageList = new int[BOSSDPS_LIST_MAX];
    private IcSlot[] m_slot = new IcSlot[3];

    private string m_strShouDaoName;
    /// <summary>
    /// Health as a percentage from 0 to 100.
    /// </summary>
    private short m_iHpRate;
    /// <summary>
    /// Time left in milliseconds; shown as whole seconds.
    /// </summary>
    private int m_iLiveTime;
    private short m_iBossTye;

    /// <summary>
    /// UpdateData reads this to decide whether to show the open button when data arrives.
    /// </summary>
    private bool m_isOpen;

    /// <summary>
    /// One-based rank of the main role; 0 turns into row index -1, which leaves the own row
    /// unchanged.
    /// </summary>
    private int m_iMyIndex;
    private int m_iMyDamage;
    private int[] JiangId = new int[3];

    void Awake()
    {
        IcCommonUIManager.Instance.BossDpsRankUIManage = this;
        m_objicon = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");

        UIEventListener.Get(m_Open, 0).onClickIndex += OnButton;
        UIEventListener.Get(m_Off, 1).onClickIndex += OnButton;

        m_Open.SetActive(false);
        m_gameObj.SetActive(false);

        // Dragging any box moves the whole panel.
        for (int i=0;i<m_box.Length;i++)
        {
            UIEventListener.Get(m_box[i], -1).onDrag = Drags;
        }

    }
    void Start()
    {
        transform.FindChild("main/shang/paihang").GetComponent<UILabel>().text = Language.Get("TextRank");
        transform.FindChild("main/shang/wanjia").GetComponent<UILabel>().text = Language.Get("TextPlayer");
        transform.FindChild("main/shang/dps").GetComponent<UILabel>().text = Language.Get("TextDamageNum");
        m_Open.transform.FindChild("dps").GetComponent<UILabel>().text = Language.Get("Btn_DmgRank");
    }
    /// <summary>
    /// delta is not used: the panel jumps to the pointer's position, converted through the UI
    /// camera.
    /// </summary>
    void Drags(GameObject go,Vector2 delta)
    {
        Vector3 pos = CGameWorld.GetSceneManager().GetUICamera().ScreenToWorldPoint(Input.mousePosition);
        gameObject.transform.position = pos;
    }

    void OnDestroy()
    {
        IcCommonUIManager.Instance.BossDpsRankUIManage = null;
    }

    public void ReadRankInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }


        m_iBossTye = pPacket.ReadShort();
        m_iLiveTime = pPacket.ReadInt();
        m_iHpRate = pPacket.ReadShort();
        JiangId[0] = pPacket.ReadShort();
        JiangId[1] = pPacket.ReadShort();
        JiangId[2] = pPacket.ReadShort();

        // Cleared first so that entries after the terminator read as 0 and null, which UpdateData
        // hides.
        System.Array.Clear(m_DamageList, 0, BOSSDPS_LIST_MAX);
        System.Array.Clear(m_nameList, 0, BOSSDPS_LIST_MAX);
        for (int i = 0; i < BOSSDPS_LIST_MAX; i++)
        {
            m_DamageList[i] = pPacket.ReadInt();
            // A damage of -1 ends the list, and no name follows it; two players read as int,
            // string, int, string, then int -1.
            if (m_DamageList[i] == -1)
            {
                break;
            }

            m_nameList[i] = pPacket.ReadString();
        }
        UpdateData();
        SetIcon();
    }


    /// <summary>
    /// Index 1 hides the ranking; index 0 hides the open button and shows the ranking.
    /// </summary>
    void OnButton(GameObject go,int iIndex)
    {
        if (iIndex == 1)
        {
            m_gameObj.SetActive(false);
            m_isOpen = false;
        }
        else
        {
            m_Open.SetActive(false);
            m_gameObj.SetActive(true);
            m_isOpen = true;
        }

    }
    void UpdateData()
    {
        // If the ranking is not marked open, the open button shows and the flag is set, so later
        // updates skip this.
        if (!m_isOpen)
        {
            m_Open.SetActive(true);
            m_isOpen = true;
        }
        m_jishafotaopao.gameObject.SetActive(false);
        //加载头像
        string texturePic = CGameWorld.GetRoleManager().FindCreatureTP(m_iBossTye).IconSprite;
        string imageName = string.Format("uipic/Servant/{0}", texturePic);

        MyTxtResources.GetTmpPicCopy(imageName, m_Trex);


        if (m_iLiveTime <= 0)
        {
            m_time.text = string.Empty;
        }
        else
        {
            m_time.text = string.Format("{0}: [FFFF00]{1}",Language.Get("ConsignmentineUI_9"), CUtil.GetFromTimeNum(m_iLiveTime/1000,false)); 
        }

        // Example: 75 gives a slider value of 0.75 and the text "75%".
        m_Hpsk.value = m_iHpRate / 100.0f;
        m_baifenb.text = string.Format("{0}%", m_iHpRate);

        for (int i = 0; i < BOSSDPS_LIST_MAX; i++)
        {
            if (m_dpsList[i] == null)
            {
                m_dpsList[i] = AddIcon(m_listPa, m_bossdpsObj).GetComponent<IcBossDpeList>();
            }
            // A row hides when its damage or the top damage is not positive; the top damage is the
            // bar's denominator.
            if (m_DamageList[i] <= 0 || m_DamageList[0] <= 0)
            {
                m_dpsList[i].gameObject.SetActive(false);
            }
            else
            {
                m_dpsList[i].gameObject.SetActive(true);
                m_dpsList[i].UpdateData(m_nameList[i], m_DamageList[i], m_DamageList[0], i);
                // Matched by name; if the main role is not in the list, its damage and rank keep
                // their last values.
                if (m_nameList[i] == CGameWorld.MainRole().GetName())
                {
                    m_iMyDamage = m_DamageList[i];
                    m_iMyIndex = i + 1;
                }
            }
        }
        // Re-enabling the grid lets it lay out the rows that are now active.
        m_listPa.transform.GetComponent<UIGrid>().enabled = true;

        // Subtracting 1 turns the one-based rank back into the zero-based index IcBossDpeList
        // uses.
        m_miandpsPaiming.UpdateData(CGameWorld.MainRole().GetName(), m_iMyDamage, m_DamageList[0], m_iMyIndex - 1);
    }
    // 设置击杀或则逃跑
    public void JishaTaopao(int num)
    {
        // 0 shows the "jisha" sprite; any other value shows "taopao".
        if (num == 0)
        {
            m_jishafotaopao.gameObject.SetActive(true);
            m_jishafotaopao.spriteName = "jisha";
        }
        else
        {
            m_jishafotaopao.gameObject.SetActive(true);
            m_jishafotaopao.spriteName = "taopao";
        }
    }
    void SetIcon()
    {
        for (int i = 0; i < 3; i++)
        {

            if (m_slot[i] == null)
            {
                GameObject newSlot = AddIcon(m_slotPa[i], m_objicon);
                m_slot[i] = newSlot.GetComponent<IcSlot>();
            }
            // Stops at the first reward id not found, so later slots keep their previous contents.
            CIsItem pItem =CGameWorld.GetItemManager().Search(JiangId[i]);
            if (pItem == null)
            {
                return;
            }
            CIsObject pobj = new CIsObject();
            if (pobj.BCreateCIsObject(pItem, 1))
            {
                m_slot[i].ServedObj = pobj;
            }
        }
    }

    /// <summary>
    /// 计时器
    /// </summary>
    public void SetTime()
    {
        if (m_iLiveTime <= 0)
        {
            m_time.text = string.Empty;
        }
        else
        {
            // One second is taken off before display, e.g. 3000 becomes 2000 and shows as 2
            // seconds.
            m_iLiveTime -= 1000;
            m_time.text = string.Format("{0}: [FFFF00]{1}", Language.Get("ConsignmentineUI_9"), CUtil.GetFromTimeNum(m_iLiveTime / 1000, false));
            
        }
    }


    public void ReadMyDps(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }

        // The rank arrives one-based, as in UpdateData.
        m_iMyIndex = pPacket.ReadShort();
        m_iMyDamage = pPacket.ReadInt();
        m_miandpsPaiming.UpdateData(CGameWorld.MainRole().GetName(), m_iMyDamage, m_DamageList[0], m_iMyIndex - 1);
    }

    /// <summary>
    /// Unlike the copy in IcActive, this also activates the new instance.
    /// </summary>
    GameObject AddIcon(Transform paren, GameObject obj)
    {
        GameObject go = Instantiate(obj);
        go.transform.parent = paren;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);
        return go;
    }
}
