/*
 * Shows achievement-complete prompts in two panels. One panel steps through the shared queue
 * m_FinishedCjList on IcCommonUIManager; the other shows the stage just finished for
 * m_iFinishedid. Start registers this instance with the manager, wires the buttons, loads the
 * background and picks the panels from m_CjTishiNUm. Confirm, close and the five-call countdown in
 * Daojishi each remove the queue head and call RefreshCj. When the queue is empty, the window is
 * deleted unless the other panel is still active.
 */
using UnityEngine;

public class IcCjTishiUi : MonoBehaviour {

	[SerializeField]
	private GameObject	m_cjpanel;
	
	[SerializeField]
	private GameObject 	m_closeBtn;
	
	[SerializeField]
	private GameObject 	m_quedingbtn;
	
	[SerializeField]
	private UILabel 	m_lab;
	
	
	[SerializeField]
	private GameObject 	m_effectpanel;
	
	[SerializeField]
	private GameObject 	m_OhterCjPanel;

	[SerializeField]
	private UITexture	m_Tex;

	[SerializeField]
	private TweenAlpha 	m_sprAlph;

	[SerializeField]
	private UILabel 	m_titlelab;

	[SerializeField]
	private UILabel 	m_infolab;

	[SerializeField]
	private GameObject 	m_CloseOtherCjbtn;

	private bool		m_bNewCj = false;		
	
	
	/// <summary>
	/// Holds GetTmpPic's result; OnDestroy unloads the texture only when it is false.
	/// </summary>
	private bool m_bloadingBgUpdate = false;

	private IcEffectBase m_iEffect = null;

	// 记录显示时间
	private int m_iShowTime = 0;


	void Start () {
		IcCommonUIManager.Instance.CjTishiMange = this;
		
		InitCbbtn();
		
		SetPic();
		
		SetTishiInfo();
		
		m_sprAlph.enabled = false; 
		
		
	}

    public void SetTishiInfo()
    {
        // Values other than 0, 1 or 2 leave both panels as they are.
        switch (IcCommonUIManager.Instance.m_CjTishiNUm)
        {
            case 0:	//两个都显示
                {
                    m_cjpanel.SetActive(true);
                    m_OhterCjPanel.SetActive(true);
                    RefreshCj();
                    ShowOtherCjInfo();
                }
                break;
            case 1://只显示其他成就完成
                {
                    m_cjpanel.SetActive(false);
                    m_OhterCjPanel.SetActive(true);
                    ShowOtherCjInfo();
                }
                break;
            case 2:	//只显示队列中成就完成
                {
                    m_cjpanel.SetActive(true);
                    m_OhterCjPanel.SetActive(false);
                    RefreshCj();
                }
                break;
            default:
                break;
        }		
    }

    //初始化按钮
    void InitCbbtn()
    {
        UIEventListener.Get(m_quedingbtn, -1).onClick = this.QuedingbtnClick;
        UIEventListener.Get(m_closeBtn, -1).onClick = this.CloseClick;
        UIEventListener.Get(m_CloseOtherCjbtn, -1).onClick = this.CloseOtherCjbtnClick;
    }

    void SetPic()
    {
        m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Active/yangpizi_bg", m_Tex);
    }

    void OnDestroy()
    {
        if (m_Tex != null)
        {
            if (!m_bloadingBgUpdate)
            {
                Resources.UnloadAsset(m_Tex.mainTexture);
            }
            m_Tex.mainTexture = null;
            m_Tex = null;
        }

        if (m_iEffect != null)
        {
            m_iEffect.Delete();
            m_iEffect = null;
        }
    }

    void QuedingbtnClick(GameObject go)
    {
        if (go == null) return;

        if (IcCommonUIManager.Instance.m_FinishedCjList.Count <= 0) return;

        // The head's id is saved for the achievement window before that window is opened, and only
        // then is the head removed and the next entry shown.
        IcCommonUIManager.Instance.m_iFinishedid = IcCommonUIManager.Instance.m_FinishedCjList[0].m_iid;
        IcCommonUIManager.Instance.DeleteRelieve();
        IcCommonUIManager.Instance.OpenWindow("AchievementPlane",false,true);
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_GuildXuanzhan;

        IcCommonUIManager.Instance.m_FinishedCjList.RemoveAt(0);

        RefreshCj();
    }

    void CloseClick(GameObject go)
    {
        if (go == null) return;

        if (IcCommonUIManager.Instance.m_FinishedCjList.Count <= 0)
        {
            return;
        }

        // Close drops the head without opening the achievement window.
        IcCommonUIManager.Instance.m_FinishedCjList.RemoveAt(0);

        RefreshCj();
    }

    void CloseOtherCjbtnClick(GameObject go)
    {
        if (go == null ) return;
		
		m_bNewCj = false;
		
		IcCommonUIManager.Instance.DeleteWindow("CjTishiPanel");
    }

    //刷新对话框、记录当前要关闭得信息、显示特效
    public void RefreshCj()
    {
        if (IcCommonUIManager.Instance == null)
        {
            return;
        }
        // Restarts the Daojishi count so that each entry shown gets a full five calls.
        m_iShowTime = 0;

        if (IcCommonUIManager.Instance.m_FinishedCjList.Count > 0)
        {
            m_cjpanel.SetActive(true);

            // 获取队列中的成就数据
            stGetAchievementInfo getAchievement = IcCommonUIManager.Instance.m_FinishedCjList[0];

            if (getAchievement == null)
            {
                return;
            }

            // Queue entries supply only an id, and the name comes from the achievement table. A
            // null entry or an unknown id returns with the panel still showing its earlier text.
            stAchievementInfo stNewAchieve = CGameWorld.GetHuoYueData().FindAchievement(getAchievement.m_iid);

            if (stNewAchieve == null)
            {
                return;
            }

            // 设置文字信息（成就完成了）
            m_lab.text = stNewAchieve.m_strName;

            // Daojishi removes the head automatically only while this flag is set.
            m_bNewCj = true;

            // The previous effect is deleted first so that only one effect plays.
            if (m_iEffect != null)
            {
                m_iEffect.Delete();
                m_iEffect = null;
            }
            //添加下显示特效
            m_iEffect = CGameWorld.GetEffectManager().AddEffectPosition(EFFECT.EFFECT_ACHIEVEMENT_UP, m_effectpanel.transform.position);
            if (m_iEffect != null)
            {
                m_iEffect.CreateEffect();
                m_iEffect.SetParant(m_effectpanel.transform, true, true);
                m_iEffect.SetScale(1.6f);
                m_iEffect.PlayEffect();
            }
        }
        else
        {
            // An open achievement window is closed once the queue runs out.
            if (IcCommonUIManager.Instance.IcachievementMange != null)
            {
                IcCommonUIManager.Instance.DeleteWindow("AchievementPlane",true);
            }
            m_bNewCj = false;
            // If the other panel is still showing, only the queue panel is hidden; otherwise the
            // whole prompt window is deleted.
            if (m_OhterCjPanel.activeInHierarchy)
            {
                m_cjpanel.SetActive(false);
            }
            else
            {
                IcCommonUIManager.Instance.DeleteWindow("CjTishiPanel");
            }
        }
    }

    //显示成就完成信息
    void ShowOtherCjInfo()
    {
        // The old and new finished values are bitmasks over five stages, with bit i for stage i.
        // The first stage set in the new mask but not in the old one is shown; for example, old 3
        // (0b011) and new 7 (0b111) pick stage 2.
        int id = IcCommonUIManager.Instance.m_iFinishedid;
        
        int oldnum = IcCommonUIManager.Instance.m_iOldFinishedNum;
        //从已获得的成就中找
        stGetAchievementInfo newinfo = CGameWorld.GetHuoYueData().FindGetAchievement(id);

        if (newinfo == null)
        {
            return;
        }

        stAchievementInfo finddata = CGameWorld.GetHuoYueData().FindAchievement(id);

        if (finddata == null)
        {
            return;
        }
        for (int i = 0; i < 5; i++)
        {
            int finishnums = (int)(System.Math.Pow(2d, i));
            if (((finishnums & oldnum)) != 0)
            {
                continue;
            }

            if (((finishnums & newinfo.m_iFinishedNum) != 0))
            {
                m_titlelab.text = finddata.m_TypeName[i];
                // The rule file is named id*10+stage; for example, id 701 at stage 2 loads
                // ".../7012". The description text arrives later through GetStr.
                int findnums = id * 10 + i;
				IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}", findnums));
                break;
            }
        }

    }

    // 通过lua调用的来设置成就的信息
    public void GetStr(string str)
    {
        m_infolab.text = str;
    }

    public void Daojishi()
    {

        // Counts calls rather than time, so the caller's call rate sets the interval. On the fifth
        // call, a queued entry still on screen is removed and the next one shown, and the counter
        // resets either way.
        m_iShowTime++;

        if (m_iShowTime >= 5)
        {
            if (m_bNewCj && IcCommonUIManager.Instance.m_FinishedCjList.Count > 0)
            {
                IcCommonUIManager.Instance.m_FinishedCjList.RemoveAt(0);
                RefreshCj();
            }
            m_iShowTime = 0;
        }
    }


	void Update () {
	
	}
}
