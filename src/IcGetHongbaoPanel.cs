/*
 * Shows the current Hongbao: its sender, how many were taken, each taker's row and what the main
 * role got. Start fills the header from the role manager's m_NowHongbaoMaster. It then rebuilds
 * the grid from FindHongbaoInfo for each index below GetCount, marking the main role's entry by
 * data id. The currency sprite for the rows and the summary comes from GetHuobiIcon, keyed on
 * m_StHongbaoType. Both buttons close the window.
 */
using UnityEngine;

public class IcGetHongbaoPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject m_CloseBtn;
    [SerializeField]
    private GameObject m_SureBtn;

    [SerializeField]
    private UIGrid m_Gird;

    [SerializeField]
    private UISprite m_HostIcon;
    [SerializeField]
    private UILabel m_HostName;
    [SerializeField]
    private UILabel m_OpenTime;
    [SerializeField]
    private UILabel m_MeGet;

    [SerializeField]
    private GetHongbaoItem m_ItemModel;

    [SerializeField]
    private UISprite m_HuobiIcon;

    void Awake()
    {
        IcCommonUIManager.Instance.GethongbaoPanelManger = this;
    }

    void Start()
    {
        InitButtons();
        InitHostInfos();
        InitGetInfo();
    }

    private void InitButtons()
    {
        // Close and confirm share one handler that only closes the window.
        UIEventListener.Get(m_CloseBtn).onClick += BtnClick;
        UIEventListener.Get(m_SureBtn).onClick += BtnClick;
    }

    private void BtnClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        IcCommonUIManager.Instance.DeleteWindow("GetHongbaoPlane", false);
    }

    private void InitHostInfos()
    {
        stHongBaoMaster hostInfo = CGameWorld.GetRoleManager().m_NowHongbaoMaster;
        if (hostInfo == null)
        {
            return;
        }
        // The host name is wrapped in NGUI colour markup. The count reads taken/total, so counts 3
        // and 10 show as 3/10.
        m_HostName.text = string.Format("[70DB93]{0}[-]的红包",hostInfo.m_strHostName);
        m_OpenTime.text = string.Format("已领取{0}/{1}", hostInfo.m_NowHongBao_BeGetCount, hostInfo.m_HongBao_BeGetCount);
        // The host sprite name is the host type id as text, so 1001 becomes "1001".
        m_HostIcon.spriteName = hostInfo.m_ihosttypeid.ToString();
    }

    private void InitGetInfo()
    {
        // Existing rows are removed first so each rebuild starts from an empty grid.
        CUtil.DeleteAllChildren(m_Gird.gameObject);
        bool bMeGet = false;
        int index = 0;
        for (int i = 0; i < CGameWorld.GetRoleManager().GetCount(); ++i)
        {
            stHongBaoInfo hongBaoinfo = CGameWorld.GetRoleManager().FindHongbaoInfo(i);
            if (hongBaoinfo == null)
            {
                continue;
            }
            GameObject go = CUtil.AddChild(m_Gird.gameObject, m_ItemModel.gameObject);
            if (go == null)
            {
                continue;
            }
            go.SetActive(true);
            GetHongbaoItem item = go.GetComponent<GetHongbaoItem>();
            if (item == null)
            {
                continue;
            }

            item.GetInfo(hongBaoinfo, i, GetHuobiIcon());

            // If several entries match the main role, the index of the last match is kept.
            if (hongBaoinfo.m_iRoleDataId == CGameWorld.MainRole().m_iDataId)
            {
                bMeGet = true;
                index = i;
            }
        }
        if (bMeGet)
        {
            // The entry is looked up again by that index to read the amount.
            stHongBaoInfo hongBaoinfo = CGameWorld.GetRoleManager().FindHongbaoInfo(index);
            if (hongBaoinfo == null)
            {
                return;
            }
            m_HuobiIcon.gameObject.SetActive(true);
            m_MeGet.text = string.Format("恭喜你获得{0}", hongBaoinfo.m_iNum);
            m_HuobiIcon.spriteName = GetHuobiIcon();
            m_HuobiIcon.MakePixelPerfect();
        }
        else
        {
            m_MeGet.text = string.Format("对不起，你没有抢到红包");
            // With no entry for the main role, the first child of the summary label is hidden, and
            // the currency icon keeps its scene state.
            m_MeGet.transform.GetChild(0).gameObject.SetActive(false);
        }
        m_Gird.enabled = true;
    }

    private string GetHuobiIcon()
    {
        int iHongbaoType = CGameWorld.GetRoleManager().m_StHongbaoType;
        eHongBaoType type = (eHongBaoType)iHongbaoType;

        // Common and guild types map to fixed sprite names. Any other type gives an empty name.
        switch (type)
        {
            case eHongBaoType.eHongBaoType_Common:
                return "fmb";
            case eHongBaoType.eHongBaoType_Guild:
                return "icon_077";
            default:
                return string.Empty;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
