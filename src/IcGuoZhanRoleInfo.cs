/*
 * Fills one result row with name, kills, deaths and merit, then picks the background sprite from
 * the win flag and the row's parity, and mirrors it by side.
 */
using UnityEngine;

public class IcGuoZhanRoleInfo : MonoBehaviour {
    [SerializeField]
    UILabel m_pName = null;

    [SerializeField]
    UILabel m_pJiSha = null;

    [SerializeField]
    UILabel m_pSiWang = null;

    [SerializeField]
    UILabel m_pGongXian = null;

    [SerializeField]
    UISprite m_pBg = null;

    /// <summary>
    /// 设置界面
    /// </summary>
    /// <param name="name">角色名字</param>
    /// <param name="jisha">角色击杀</param>
    /// <param name="siwang">角色死亡</param>
    /// <param name="gongxian">角色功勋</param>
    /// <param name="iPhyle">阵营，1天朝</param>
    /// <param name="iCount">几号</param>
    /// <param name="bWin">是否获胜</param>
    public void SetInfo(string name, int jisha, int siwang, int gongxian, 
        int iPhyle, int iCount, bool bWin) {
        m_pName.text = name;
        m_pJiSha.text = jisha.ToString();
        m_pSiWang.text = siwang.ToString();
        m_pGongXian.text = gongxian.ToString();

        if (bWin) {
            // Even and odd indices use different sprites so rows alternate; for example, index 3
            // is odd and takes the second name.
            m_pBg.spriteName = ((iCount%2) == 0) ? "bb_6" : "bb_8";
            if (iPhyle == 2) {
                // Winning rows of side 2 stay unmirrored and those of other sides are flipped;
                // losing rows below use the opposite rule, with side 1 unmirrored.
                m_pBg.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else {
                m_pBg.transform.localScale = new Vector3(-1f, 1f, 1f);
            }
        }
        else {
            m_pBg.spriteName = ((iCount%2) == 0) ? "bb_7" : "bb_9";
            if (iPhyle == 1) {
                m_pBg.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else {
                m_pBg.transform.localScale = new Vector3(-1f, 1f, 1f);
            }
        }
    }
}
