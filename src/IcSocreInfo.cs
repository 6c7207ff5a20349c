/*
 * Fills one row of a team score list. SetInfo adds a score change to a running total, colors the
 * name, alternates the row background and picks a result icon. SetEndInfo shows a final score and
 * name and marks the row when its role id matches either neijian role id held by TeseUIManage.
 * ShowHigest toggles the highest-score marker.
 */
using UnityEngine;


public class IcSocreInfo : MonoBehaviour 
{

    [SerializeField]
    private UILabel m_rolename;
    [SerializeField]
    private UILabel m_Score;
    [SerializeField]
    private UISprite m_Bg;
    [SerializeField]
    private UISprite m_Result;
    [SerializeField]
    private UISprite m_Higlest;
    [SerializeField]
    private UILabel m_NeijianLab;
    public int m_iRoleid;
    public int m_iSocre;
    public int m_iheight;
    void Start()
    {
        
    }

    /// <summary>
    /// Hides every visual part and records the background height in m_iheight; it does not reset
    /// m_iSocre.
    /// </summary>
    private void SetStart()
    {
        m_Bg.enabled = false;
        m_Result.enabled = false;
        m_rolename.text = string.Empty;
        m_Score.text = string.Empty;
        m_Higlest.enabled = false;
        m_NeijianLab.enabled = false;
        m_iheight = m_Bg.height;
    }

    public void SetInfo(int iRoleid,int inum,int index)
    {
        this.SetStart();
        this.m_iRoleid = iRoleid;
        m_Bg.enabled = true;
        m_Result.enabled = true;
        // The score adds up across calls: changes of 10 then -5 show 5.
        m_iSocre += inum;
        m_Score.text = m_iSocre.ToString();
        // For a role missing from m_TeseMyTeam, the row keeps its background, result icon and
        // score, but the name stays empty.
        if (CGameWorld.GetActiveDataManage().m_TeseMyTeam.ContainsKey(iRoleid) == false)
        { 
            return;
        }
        string name = CGameWorld.GetActiveDataManage().m_TeseMyTeam[iRoleid];
        if (iRoleid == CGameWorld.MainRole().m_iDataId)
        {
            m_rolename.color = Color.yellow;
        }
        else
        {
            m_rolename.color = Color.white;
        }
        m_rolename.text = string.Format("{0}", name);
            
        //bg1
        if (index % 2 == 0 || index == 0)
        {
            m_Bg.enabled = true;
            m_Bg.spriteName = "bg_011";
        }
        else
        {
            m_Bg.enabled = false;
        }

        //判断状态
        if (inum < 0)
        {
            m_Result.spriteName = "icon_040";
        }
        else if(inum == 0)
        {
            m_Result.enabled = false;
        }
        else
        {
            m_Result.spriteName = "btn_gou";
        }

        if (IcCommonUIManager.Instance.TeseUIManage == null)
        	return;
    }

    public void SetEndInfo(string str,int inum,int iRoleid,int index)
    {
        this.SetStart();
        m_Bg.enabled = false;
        m_Score.text = inum.ToString();
        m_rolename.text = string.Format("{0}", str);

        IcLog.Log(string.Format("neijianIDandMyId      {0}        {1}          {2}", iRoleid, IcCommonUIManager.Instance.TeseUIManage.m_iMyNeiJianRoleId, IcCommonUIManager.Instance.TeseUIManage.m_iOtherNeijianRoleId), null);
        // The neijian label appears if the role matches either side's neijian role id.
        if (iRoleid == IcCommonUIManager.Instance.TeseUIManage.m_iMyNeiJianRoleId || iRoleid == IcCommonUIManager.Instance.TeseUIManage.m_iOtherNeijianRoleId)
        {
            m_NeijianLab.enabled = true;
        }
        
    }

    public void ShowHigest(bool bshow)
    {
        m_Higlest.enabled = bshow;
        // Sets the sprite and its GameObject together, so both stay shown or hidden as one.
        m_Higlest.gameObject.SetActive(bshow);
    }
    
    
    
    void Update()
    {

    }
}
