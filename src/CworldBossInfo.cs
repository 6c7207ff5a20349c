/*
 * Shows one row of the world boss list. GetInfo(index) fetches the boss data, and ShowInfo loads
 * the boss icon and name from the creature template, then calls TimeDaoJishi. TimeDaoJishi works
 * out the countdown to the next spawn from the server time and the configured spawn hours, and
 * sets m_isTimeOut. Clicking the icon opens the left-side detail panel with the same index.
 * Clicking challenge is refused while m_isTimeOut is true or when the map forbids it; otherwise it
 * starts navigation to the boss. TimeDaoJishi reads m_pdate, so GetInfo must have succeeded first.
 */
using UnityEngine;
using System.Text;
/// <summary>
///  纷争之地列表信息
/// </summary>
public class CworldBossInfo : MonoBehaviour
{
    //=========================================================
    //挂ui上
    [SerializeField]
    private GameObject m_bossIconBtn;
    [SerializeField]
    private GameObject m_tiaozhanBtn;
    [SerializeField]
    private UILabel m_bossName;
    [SerializeField]
    private UILabel m_TiaozhanLab;
    [SerializeField]
    private UILabel m_ShuaxinDaojishiName;
    public IcActiiveDateManage.CshijieBossData m_pdate;
    [SerializeField]
    private UITexture m_bg;
    /// <summary>
    /// Loader results for the boss icon; m_bloadingBg below holds the result for the background.
    /// OnDestroy uses both to decide which textures to unload.
    /// </summary>
    private bool m_bloadingBgUpdate = false;
    private bool m_bloadingBg = false;
    //=========================================================

    private int m_iHaveShuaxinTime = 0;	//BOSS多久刷新
    private int m_iId = -1;                                        //这个BOSS在表格中的Index
    /// <summary>
    /// Label colour (RGB 206, 176, 136) used when the boss can be challenged.
    /// </summary>
    private Color m_Color = new Color(206 / 255f, 176 / 255f, 136 / 255f);
    /// <summary>
    /// Starts true, so the challenge button refuses until TimeDaoJishi finds the boss in its active
    /// window.
    /// </summary>
    private bool m_isTimeOut = true;
    void Start()
    {
        InitButtons();
        m_TiaozhanLab.text = Language.Get("TextBtnFight");
        SetPic();
    }
    private void SetPic()
    {
        string str = string.Format("uipic/Active/{0}", "bg_018");
        m_bloadingBg = MyTxtResources.GetTmpPic(str, m_bg);
    }
    void OnDestroy()
    {
        if (m_bg != null)
        {
            UITexture mtexture = m_bossIconBtn.GetComponent<UITexture>();
            if (mtexture == null)
            {
                // Returning here also skips the listener removal below.
                return;
            }
            if (false == m_bloadingBgUpdate)
            {
                UnityEngine.Resources.UnloadAsset(mtexture.mainTexture);
            }
            if (false == m_bloadingBg)
            {
                UnityEngine.Resources.UnloadAsset(m_bg.mainTexture);
            }
            m_bg.mainTexture = null;
            m_bg = null;
            mtexture.mainTexture = null;
            mtexture = null;
        }

        // Removes the handlers that InitButtons added.
        UIEventListener.Get(m_bossIconBtn).onClick -= this.BossInfoBtnClick;
        UIEventListener.Get(m_tiaozhanBtn).onClick -= this.TiaozhanBtnClick;
    }

    //初始按钮
    private void InitButtons()
    {
        UIEventListener.Get(m_bossIconBtn).onClick += this.BossInfoBtnClick;
        UIEventListener.Get(m_tiaozhanBtn).onClick += this.TiaozhanBtnClick;
    }

    //按钮回调
    private void BossInfoBtnClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        //打开左边的boss界面
        if (IcCommonUIManager.Instance.IcActivePlaneManage != null)
        {
            if (IcCommonUIManager.Instance.IcActivePlaneManage.m_CbossInfo != null)
            {
                IcCommonUIManager.Instance.IcActivePlaneManage.m_CbossInfo.gameObject.SetActive(true);
                // m_iId is the list index set by GetInfo, or -1 if GetInfo has not run.
                IcCommonUIManager.Instance.IcActivePlaneManage.m_CbossInfo.ShowBossInfo(m_iId);
            }
        }
    }
    //前去击败 按钮回调
    private void TiaozhanBtnClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        if (m_isTimeOut)
        {
            IcMessageQueue.PushMessage(Language.Get("GuildDuoChengXuanZhanTimeUnReach"));
            return;
        }
        CBaseMap pmap = CGameWorld.GetMap();
        if (pmap != null)
        {
            // Travel is allowed only when the map's m_iflyandUseItem is 0. When there is no
            // current map, this check is skipped.
            bool bfly = pmap.m_setting.m_iflyandUseItem == 0 ? true : false;
            if (!bfly)
            {
                IcMessageQueue.PushMessage(Language.Get("ThCurrentMapToTheOperation"));
                return;
            }
        }
        //走自动寻路去打BOSS
        int bossId = m_pdate.m_iBossId;
        // Boss 6512 is swapped for 6516 when the player's metier attribute is 2; every other boss
        // id is used as configured.
        if (bossId == 6512)//这个任务是存在因为等级关系 要挑转
        {
            //取职业
            int job = CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_METIER);
            if (job == 2)
            {
                bossId = 6516;
            }
        }

        CGameWorld.FightRole().StartNavigation(bossId);
        IcCommonUIManager.Instance.DeleteWindow("HuodongPanel", true);
    }

    /// <summary>
    /// 获取数据
    /// </summary>
    /// <param name="index">在列表里的Index即参数i</param>
    public void GetInfo(int index)
    {
        // An index equal to Count passes this check and goes on to the lookup. m_iId is set before
        // the lookup, so it changes even when the lookup returns null.
        if (index < 0 || index > CGameWorld.GetActiveDataManage().m_oShijieBossList.Count)
        {
            return;
        }
        m_iId = index;
        IcActiiveDateManage.CshijieBossData p = CGameWorld.GetActiveDataManage().FindShijieBossData(index);
        if (p == null)
        {
            return;
        }
        m_pdate = p;
        ShowInfo(p);
    }

    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="pdate"></param>
    private void ShowInfo(IcActiiveDateManage.CshijieBossData pdate)
    {
		if( pdate == null )
		{
			return;
		}
		
        int id = pdate.m_iBossId;
        IcRoleInfo proleinfo = CGameWorld.GetRoleManager().FindCreatureTP(id);
        if (proleinfo == null)
        {
            return;
        }
        UITexture mtexture = m_bossIconBtn.GetComponent<UITexture>();
        if (mtexture == null)
        {
            return;
        }
        string str = proleinfo.IconSprite;
        string path = string.Format("uipic/Servant/{0}" ,str);

        m_bloadingBgUpdate = MyTxtResources.GetTmpPic(path, mtexture);
        m_bossName.text = proleinfo.QualityName;

        // Reset here so that only the fresh countdown calculation can clear it.
        m_isTimeOut = true;
        TimeDaoJishi();
    }

    /// <summary>
    /// boss的刷新倒计时
    /// </summary>
    public void TimeDaoJishi()
    {
        int hour = 0;                       //小时
        int min = 0;                        //分钟
        int second = 0;                     //秒
        System.DateTime serverTime = CGameWorld.GetApp().GetServerTime();
        int h = serverTime.Hour;           //当前时间的小时
               
        int nextBossTime = 0;
		// Before the first spawn hour, hour counts down to the hour just before it. With spawn
		// hour 12 at 10:15:30, hour is 1 and the text becomes 01:44:29, which reaches 00:00:00 at
		// 12:00.
		if(h <  m_pdate.m_bossTime1){
		    nextBossTime =  m_pdate.m_bossTime1 - 1;
		    hour =  nextBossTime - serverTime.Hour;
		}
		
		if(h >= m_pdate.m_bossTime1 && h < m_pdate.m_bossTime2 ){
		    nextBossTime =  m_pdate.m_bossTime2 - 1;
		    hour =  nextBossTime - serverTime.Hour;
		}
		
		// In the two-spawn case after the second hour, the countdown wraps to the next day's first
		// hour. With hours 12 and 20 at 21:15:30, hour = 23 - 21 + 12 = 14, giving 14:44:29.
		if(h >= m_pdate.m_bossTime2 && m_pdate.m_bossTime3 == (int)enumBossAppearTime.Boss_TOW){
		    nextBossTime = h;
		    hour = 23 - nextBossTime + m_pdate.m_bossTime1;
		}
		
		// When a third spawn hour is configured, the same steps run between the second and third
		// hours, and the wrap starts after the third.
		if(m_pdate.m_bossTime3 != (int)enumBossAppearTime.Boss_TOW){
		     if(h >= m_pdate.m_bossTime2 && h < m_pdate.m_bossTime3 ){
		        nextBossTime =  m_pdate.m_bossTime3 - 1;
		        hour =  nextBossTime - serverTime.Hour;
		    }
		    if(h >= m_pdate.m_bossTime3 ){
		        nextBossTime =  h;
		        hour =  23 - nextBossTime + m_pdate.m_bossTime1;
		    }
		}
		
        // Minutes and seconds count to the end of the current hour. Combined with an hour value
        // ending at the spawn hour minus one, the total reaches zero at the start of the spawn
        // hour.
        min = 59 - serverTime.Minute;
        second = 59 - serverTime.Second;
        StringBuilder sb = new StringBuilder();

        // Each part is zero-padded to two digits, giving HH:MM:SS.
        if (hour < 10)
        {
            sb.Append("0");
        }
        sb.Append(hour + ":");

        if (min < 10)
        {
            sb.Append("0");
        }
        sb.Append(min + ":");
        if (second < 10)
        {
            sb.Append("0");
        }
        sb.Append(second);

        // With a duration of 30, CHIXU is 30. During a spawn hour, min >= 30 holds while the
        // current minute is 0 to 29, so the boss counts as present for the first m_ChixuTime
        // minutes.
        int CHIXU = 60 - m_pdate.m_ChixuTime;
        // The third spawn hour is compared after subtracting 24, so it matches when h equals
        // m_bossTime3 - 24.
        if (h == m_pdate.m_bossTime1
                || h == m_pdate.m_bossTime2
                || ((m_pdate.m_bossTime3 != (int)enumBossAppearTime.Boss_TOW) &&
                (h == m_pdate.m_bossTime3 - 24)))
        {
            if (min >= CHIXU)
            {
                m_ShuaxinDaojishiName.text = Language.Get("Text_HasRefresh");
                m_isTimeOut = false;
            }
            else
            {
                m_isTimeOut = true;
                m_ShuaxinDaojishiName.text = sb.ToString();
            }
        }
        else
        {
            m_isTimeOut = true;
            m_ShuaxinDaojishiName.text = sb.ToString();
        }
        // The challenge label turns gray whenever the boss is not currently present.
        m_TiaozhanLab.color = (m_isTimeOut) ? Color.gray : m_Color;
    }

    // Update is called once per frame
    void Update()
    {

    }

}
