/*
 * Builds the battle-result panel from the IcGuoZhanClient component found on the "guozhanpanel"
 * window: headline text, side totals, win or lose sprites, and one row per role in two scrolling
 * columns. Start registers the static Instance and calls Init, and the client's ReadInfo also
 * calls Init, so whichever call first finds the client does the work. The m_bReadInfo latch then
 * makes later calls return at once. InitLanguage only localizes fixed header labels found by
 * hierarchy path.
 */
using UnityEngine;

/// <summary>
/// 国战面板
/// </summary>
public class IcGuoZhanPaner : MonoBehaviour {
    /// <summary>
    /// Set in Start; the client checks it for null before calling Init.
    /// </summary>
    public static IcGuoZhanPaner Instance;

    [SerializeField]
    UILabel m_pGongXi = null;   // 功勋

    [SerializeField]
    UILabel m_pWinLabel = null; // 胜利阵营
    [SerializeField]
    UILabel m_pTianChaoWin = null;  // 天朝功勋
    [SerializeField]
    UISprite m_pTianChaoWinShow = null; // 天朝胜利
    [SerializeField]
    UISprite m_pTianChaoBeiJin = null;  // 天朝背景
    [SerializeField]
    UILabel m_pWangGuoWin = null;   // 王国功勋
    [SerializeField]
    UISprite m_pWangGuoWinShow = null;  // 王国胜利
    [SerializeField]
    UISprite m_pWangGuoBeiJin = null;   // 王国背景

    [SerializeField]
    Transform m_pTianChaoList = null; // 天朝
    [SerializeField]
    Transform m_pWangGuoList = null; // 王国

    [SerializeField]
    GameObject m_pListInfo = null;    // 列表内容

    /// <summary>
    /// Becomes true only after the client component is found, so failed early calls can be retried;
    /// once true, Init returns immediately and rows are never instantiated twice.
    /// </summary>
    bool m_bReadInfo = false;   // 是否读取信息

    /// <summary>
    /// 开始
    /// </summary>
	void Start () {
        Instance = this;

        // May return without doing anything if the window or the client component is not there
        // yet; the client's later ReadInfo retries it.
        Init();
        InitLanguage();
    }

    /// <summary>
    /// 国语化
    /// </summary>
    private void InitLanguage() {
        // Paths must match the prefab hierarchy; if FindChild returns null, the GetComponent call
        // throws NullReferenceException.
        this.transform.FindChild("tianchao/id").GetComponent<UILabel>().text = Language.Get("Text_Guozhan_1");
        this.transform.FindChild("tianchao/jisha").GetComponent<UILabel>().text = Language.Get("Text_Guozhan_2");
        this.transform.FindChild("tianchao/siwang").GetComponent<UILabel>().text = Language.Get("Text_Guozhan_3");
        this.transform.FindChild("tianchao/gongxian").GetComponent<UILabel>().text = Language.Get("Text_Guozhan_4");

        this.transform.FindChild("wanguo/id").GetComponent<UILabel>().text = Language.Get("Text_Guozhan_1");
        this.transform.FindChild("wanguo/jisha").GetComponent<UILabel>().text = Language.Get("Text_Guozhan_2");
        this.transform.FindChild("wanguo/siwang").GetComponent<UILabel>().text = Language.Get("Text_Guozhan_3");
        this.transform.FindChild("wanguo/gongxian").GetComponent<UILabel>().text = Language.Get("Text_Guozhan_4");

        this.transform.FindChild("bg/Label 1").GetComponent<UILabel>().text = Language.Get("Text_Guozhan_6");
    }

    /// <summary>
    /// 初始化界面
    /// </summary>
    public void Init() {
        if (m_bReadInfo) {
            return;
        }

        // Data is taken from the client component on this named window, not from this object.
        IcWindow pWindow = CGameWorld.GetUIManager().GetWindow("guozhanpanel");
        if (pWindow == null) {
            return;
        }

        IcGuoZhanClient pComp = pWindow.gameObject.GetComponent<IcGuoZhanClient>();
        if (pComp == null) {
            return;
        }

        m_bReadInfo = true;

        // 界面设置
        int iWinPhyle = pComp.m_iWinPhyle;
        // Any positive winner shows the win text; 1 picks one side's name and every other positive
        // value picks the other. Zero or a negative value shows the draw text with an empty label.
        if (iWinPhyle > 0) {
            m_pGongXi.text = Language.Get("GuoZhanWin");
            m_pWinLabel.text = Language.Get((iWinPhyle == 1) ? "TextImperialCourt" : "TextKingdom");
        }
        else {
            m_pGongXi.text = Language.Get("GuoZhanPing");
            m_pWinLabel.text = string.Empty;
        }

        // 背景
        if (iWinPhyle == 1) {       // 天朝获胜
            m_pTianChaoWinShow.spriteName = "bb_2";
            m_pWangGuoWinShow.spriteName = "bb_3";

            m_pTianChaoBeiJin.spriteName = "bb_8";
            m_pWangGuoBeiJin.spriteName = "bb_9";

            // A scale of -1 on x mirrors the sprite horizontally. Side 1 winning mirrors both
            // backgrounds, side 2 winning mirrors neither, and otherwise only the second side's
            // background is mirrored.
            m_pTianChaoBeiJin.transform.localScale = new Vector3(-1f, 1f, 1f);
            m_pWangGuoBeiJin.transform.localScale = new Vector3(-1f, 1f, 1f);
        }
        else if (iWinPhyle == 2) {  // 王国获胜
            m_pTianChaoWinShow.spriteName = "bb_3";
            m_pWangGuoWinShow.spriteName = "bb_2";

            m_pTianChaoBeiJin.spriteName = "bb_9";
            m_pWangGuoBeiJin.spriteName = "bb_8";

            m_pTianChaoBeiJin.transform.localScale = new Vector3(1f, 1f, 1f);
            m_pWangGuoBeiJin.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else {                      // 未获胜双方都败
            m_pTianChaoWinShow.spriteName = "bb_3";
            m_pWangGuoWinShow.spriteName = "bb_3";

            m_pTianChaoBeiJin.spriteName = "bb_9";
            m_pWangGuoBeiJin.spriteName = "bb_9";

            m_pTianChaoBeiJin.transform.localScale = new Vector3(1f, 1f, 1f);
            m_pWangGuoBeiJin.transform.localScale = new Vector3(-1f, 1f, 1f);
        }

        // 功勋
        int iTianChao = pComp.m_iTianChaoGong;
        int iWangGuo = pComp.m_iWangGuoGong;
        m_pTianChaoWin.text = iTianChao.ToString();
        m_pWangGuoWin.text = iWangGuo.ToString();

        // 遍历信息列表
        int iCount = pComp.m_oRoleList.Count;
        // Each side keeps its own row counter, so rows are numbered 0, 1, 2… within their column
        // however the two sides interleave in the list.
        int iTianChaoIndex = 0;
        int iWangGuoIndex = 0;
        UIScrollView tianchaoScrollView = m_pTianChaoList.GetComponent<UIScrollView>();
        UIScrollView wangguoScrollView = m_pWangGuoList.GetComponent<UIScrollView>();

        for (int i = 0; i < iCount; i++) {
            int iPhyle          = pComp.m_oRoleList[i].iPhyle;
            int iGongXun        = pComp.m_oRoleList[i].iGongXun;
            string strName      = pComp.m_oRoleList[i].strName;
            int iKill           = pComp.m_oRoleList[i].iKill;
            int iDead           = pComp.m_oRoleList[i].iDead;

            GameObject obj = Instantiate(m_pListInfo);
            if (obj) {
                // Any side value other than 1 lands in the second column.
                obj.transform.parent = (iPhyle == 1) ? m_pTianChaoList : m_pWangGuoList;
                obj.transform.localScale = Vector3.one;
                obj.SetActive(true);
                
                UIDragScrollView dragScrollView = obj.GetComponent<UIDragScrollView>();
                if (dragScrollView != null) {
                    // Binding the row to its column's scroll view lets a drag that starts on the
                    // row scroll that column.
                    dragScrollView.scrollView = (iPhyle == 1) ? tianchaoScrollView : wangguoScrollView;
                }

                IcGuoZhanRoleInfo info = obj.GetComponent<IcGuoZhanRoleInfo>();
                if (info != null) {
                    // The per-column index drives alternating backgrounds in SetInfo. The win flag
                    // compares the winner with the row's side, so with a winner of 0 every row is
                    // drawn as losing.
                    info.SetInfo(strName, iKill, iDead, iGongXun, 
                        iPhyle, (iPhyle == 1) ? iTianChaoIndex : iWangGuoIndex, 
                        (iWinPhyle == iPhyle));
                }

                // y = 120 - 42 * index; for example, the third row of a column (index 2) sits at
                // 120 - 84 = 36, so rows run downward from the top.
                obj.transform.localPosition = new Vector3(0f, LIST_OFFSET_POS_Y - LIST_HEIGHT * ((iPhyle == 1) ? iTianChaoIndex : iWangGuoIndex), 0f);
            }

            // The counter advances even when Instantiate returned nothing, so the following rows
            // keep their positions.
            if (iPhyle == 1) {
                iTianChaoIndex++;
            }
            else {
                iWangGuoIndex++;
            }
        }
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void OnClose() {
        CGameWorld.GetUIManager().RemoveWindow("guozhanpanel", false);
    }

    /// <summary>
    /// Local-space y of a column's first row and the vertical step between rows.
    /// </summary>
    const int LIST_OFFSET_POS_Y = 120;
    const int LIST_HEIGHT = 42;
}
