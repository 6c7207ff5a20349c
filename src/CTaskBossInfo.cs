/*
 * Fills one entry of a task boss list. SetInfo shows the boss icon and name, taken from the task's
 * first kill target, and can add a kill marker. SetSuoInfo turns the entry into a locked
 * placeholder instead. Textures come from MyTxtResources.GetTmpPic, and each returned flag is kept
 * so OnDestroy can decide which textures to pass to Resources.UnloadAsset. Clicks reach OnClickBtn
 * through the UIEventListener attached in AddCTaskBossInfoCallBack, which forwards this instance
 * to every registered callback.
 */
using UnityEngine;

public class CTaskBossInfo : MonoBehaviour {
    public delegate void OnClickCTaskBossInfoCallBack(CTaskBossInfo p);

    //变量
    [SerializeField]
    private UITexture m_bg;
    [SerializeField]
    private UITexture m_bg2;
    [SerializeField]
    private UITexture m_icon;
    [SerializeField]
    private UITexture m_killTex;
    [SerializeField]
    private UILabel m_BossName;
    private UIEventListener mListener;
    public OnClickCTaskBossInfoCallBack m_OnClickCTaskBossInfoCallBack;
    public string m_BossNameStr;         //boss名字
    public int m_index;                     //任务boss6索引 （由于需要动态删除显示的信息 所以会索引一次）
    public IcTask m_pTask;                 //任务
    private bool m_bloadingBgUpdate;        //底图更新
    private bool mBgUpdate;                 //头像更新
    private bool m_Bkill;                   //tx更新
    //函数
	void Start () {
	}

    /// <summary>
    /// Each call adds OnClickBtn to the listener again, so one click runs the callbacks once for
    /// every time this method was called.
    /// </summary>
    public void AddCTaskBossInfoCallBack(OnClickCTaskBossInfoCallBack p)
    {
        mListener = UIEventListener.Get(this.gameObject);
        mListener.onClick += OnClickBtn;
        if (p != null)
        {
            m_OnClickCTaskBossInfoCallBack += p;
        }
    }

    public void RemoveNoteItemCallBack(OnClickCTaskBossInfoCallBack p)
    {
        if (p != null)
        {
            m_OnClickCTaskBossInfoCallBack -= p;
        }
    }

    /// <summary>
    /// Passes this entry so the handler can read m_index, m_pTask and m_BossNameStr.
    /// </summary>
    private void OnClickBtn(GameObject go)
    {
        if (null != m_OnClickCTaskBossInfoCallBack)
        {
            m_OnClickCTaskBossInfoCallBack(this);
        }
    }

    void OnDestroy()
    {
        if (m_bg != null && m_icon != null)//顺序不能变
        {
            // Only textures whose GetTmpPic call returned false are unloaded; the others are just
            // detached below.
            if (mBgUpdate == false)
            {
                Resources.UnloadAsset(m_icon.mainTexture);
            }
            if (m_bloadingBgUpdate == false)
            {
                Resources.UnloadAsset(m_bg.mainTexture);
                Resources.UnloadAsset(m_bg2.mainTexture);
            }
            if (m_Bkill == false)
            {
                Resources.UnloadAsset(m_killTex.mainTexture);
            }
            // Every texture is detached and every widget reference dropped, whether or not it was
            // unloaded above.
            m_killTex.mainTexture = null;
            m_killTex = null;
            m_bg.mainTexture = null;
            m_bg = null;
            m_bg2.mainTexture = null;
            m_bg2 = null;
           
            m_icon.mainTexture = null;
            m_icon = null;
        }
    }
    /// <summary>
    /// 设置信息(index是任务id   iNowIndex是显示列表id)
    /// </summary>
    public void SetInfo(int iNowIndex, int index, Shader shar, bool bkill = true)
    {
        // A negative task id returns before m_index or m_pTask change, so earlier values stay.
        if (index < 0)
            return;
        m_index = iNowIndex;
        IcTask tbJourneyTask = CGameWorld.GetTaskManager().FindTask(index);
        if (tbJourneyTask == null)
            return;
        m_pTask = tbJourneyTask;
        IcRoleInfo ric = CGameWorld.GetRoleManager().FindCreatureTP(tbJourneyTask.m_iKillType[0]); //杀怪退出
        if (ric == null)
            return;
        // The shader is set before loading, so the loaded texture is drawn with it.
        m_icon.shader = shar;
        string strSpritePath = string.Format("uipic/Journey/{0}", ric.IconSprite);
        mBgUpdate = MyTxtResources.GetTmpPic(strSpritePath,m_icon);
        // MakePixelPerfect runs after the texture is assigned, so the widget takes that texture's
        // pixel size.
        m_icon.MakePixelPerfect();
        m_BossName.text = ric.GetName();
        m_BossNameStr = ric.GetName();

        //第一个被杀死的才显示
        if (bkill)
        {
            m_Bkill = MyTxtResources.GetTmpPic("uipic/Others/bg_011", m_killTex);
            m_killTex.gameObject.SetActive(true);
            // m_bHaveShowKill is indexed by display slot, so the scale tween plays only the first
            // time a slot shows its kill marker. Later calls show the marker without animation.
            if (CGameWorld.GetTaskManager().m_bHaveShowKill[iNowIndex] == false)
            {
                m_killTex.GetComponent<TweenScale>().PlayForward();
                CGameWorld.GetTaskManager().m_bHaveShowKill[iNowIndex] = true;
            }
        }
        else
        {
            m_killTex.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 这是锁的图片
    /// </summary>
    public void SetSuoInfo()
    {
        m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Others/bg_010",m_bg);
        // m_bg2 reuses m_bg's texture instead of loading it a second time.
        m_bg2.mainTexture = m_bg.mainTexture;
        mBgUpdate = MyTxtResources.GetTmpPic("uipic/Others/suo", m_icon);
        m_icon.MakePixelPerfect();
        // With the collider disabled, the UIEventListener gets no clicks, so a locked entry never
        // invokes the callbacks.
        this.GetComponent<Collider>().enabled = false;
        m_BossName.text = string.Empty;
    }
	void Update () {
	}
}
