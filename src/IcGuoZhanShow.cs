/*
 * Shows a siege-battle panel that mirrors state held in the fight manager reached through
 * CGameWorld: both sides' scores, remaining time, the player's own score and each palace's HP bar.
 * Start writes the first texts and fills the bars. Update then polls the manager every frame. It
 * redraws a label only when the manager's value differs from a copy cached in this component. The
 * panel also runs the countdown itself, taking 1000 off the manager's shared time value for each
 * elapsed second, so any other reader of that value sees it fall.
 */
using UnityEngine;

//
// 攻城战显示面板
//
public class IcGuoZhanShow : MonoBehaviour
{
    /// <summary>
    /// Seconds gathered from frame deltas since the last whole-second tick of the countdown.
    /// </summary>
    float time;
    // 天朝积分
    [SerializeField]
    private UILabel m_pTianChaoJiFen;

    int m_iNowTianChaoJiFen;

    // 王国积分
    [SerializeField]
    private UILabel m_pWangGuoJiFen;

    int m_iNowWangGuoJiFen;

    // 剩余时间
    [SerializeField]
    private UILabel m_pOverTime;

    /// <summary>
    /// Cached remaining time in the same units as the manager's value, which Update divides by 1000
    /// before formatting. It starts at 0, so the countdown in Update does not tick until the first
    /// sync below has copied a positive value.
    /// </summary>
    int m_iNowTime;

    // 自己的功勋
    [SerializeField]
    private UILabel m_pMyJifen;

    int m_iMyJiFen;

    // 天朝皇宫血
    [SerializeField]
    private UISprite m_pTianChaoHp;

    // 天朝皇宫血
    [SerializeField]
    private UILabel m_pTianChaoHpLab;

    int m_iNowTianChaoHp;

    // 王国皇宫血
    [SerializeField]
    private UISprite m_pWangGuoHp;

    // 王国皇宫血
    [SerializeField]
    private UILabel m_pWangGuoHpLab;

    int m_iNowWangGuoHp;


    void Start()
    {
        if (m_pTianChaoJiFen != null)
        {
            m_pTianChaoJiFen.text = "0";
        }

        if (m_pWangGuoJiFen != null)
        {
            m_pWangGuoJiFen.text = "0";
        }

        if (m_pOverTime != null)
        {
            m_pOverTime.text = "0";
        }

        if (m_pMyJifen != null)
        {
            // Localized prefix plus the cached score. That score is 0 here, and Update rewrites
            // the label as soon as the manager holds a different value.
            m_pMyJifen.text = Language.Get("Text_Guozhan_5") + m_iMyJiFen;
        }

        // If HP or max HP is not positive, the bar is drawn full at 100%. Otherwise the ratio is
        // truncated to a whole percent: 333 of 1000 gives 0.333, the fill is 0.333 and the label
        // reads "33%".
        if (CGameWorld.GetFightManager().m_iGuoZhanTianChaoHp > 0 && CGameWorld.GetFightManager().m_iGuoZhanTianChaoHpMax > 0)
        {
            float pFloat = (float)CGameWorld.GetFightManager().m_iGuoZhanTianChaoHp / CGameWorld.GetFightManager().m_iGuoZhanTianChaoHpMax;
            m_pTianChaoHp.fillAmount = pFloat;
            m_pTianChaoHpLab.text = (int)(pFloat * 100) + "%";
        }
        else
        {
            m_pTianChaoHp.fillAmount = 1;
            m_pTianChaoHpLab.text = "100%";
        }

        if (CGameWorld.GetFightManager().m_iGuoZhanWangGuoHp > 0 && CGameWorld.GetFightManager().m_iGuoZhanWangGuoHpMax > 0)
        {
            float pFloat = (float)CGameWorld.GetFightManager().m_iGuoZhanWangGuoHp / CGameWorld.GetFightManager().m_iGuoZhanWangGuoHpMax;
            m_pWangGuoHp.fillAmount = pFloat;
            m_pWangGuoHpLab.text = (int)(pFloat * 100) + "%";
        }
        else
        {
            m_pWangGuoHp.fillAmount = 1;
            m_pWangGuoHpLab.text = "100%";
        }

        transform.FindChild("tianchao/jifen").GetComponent<UILabel>().text = Language.Get("Text_Guozhan_4");
        transform.FindChild("wangguo/jifen").GetComponent<UILabel>().text = Language.Get("Text_Guozhan_4");
    }

    void Update()
    {
        if (m_iNowTime > 0)
        {
            time += Time.deltaTime;

            // At most one second is deducted per frame. Subtracting 1 instead of zeroing the
            // counter keeps the leftover fraction, so ticks stay in step with real time. For
            // example, 1.3 s leaves 0.3 s toward the next tick.
            if (time >= 1f)
            {
                time -= 1f;

                // This writes into the manager's shared value rather than a local copy. The change
                // check just below then picks up the new value and reformats the label.
                CGameWorld.GetFightManager().m_iGuoZhanNowTime -= 1000;
            }
        }

        if (m_iNowTime != CGameWorld.GetFightManager().m_iGuoZhanNowTime)
        {
            m_iNowTime = CGameWorld.GetFightManager().m_iGuoZhanNowTime;
            m_pOverTime.text = CUtil.GetFormatTimeZhonBi(m_iNowTime / 1000);
        }

        // The cached scores start at 0, matching the "0" that Start wrote. A manager value of 0
        // therefore triggers no redraw.
        if (m_iNowTianChaoJiFen != CGameWorld.GetFightManager().m_iGuoZhanGongXunTianChao)
        {
            m_iNowTianChaoJiFen = CGameWorld.GetFightManager().m_iGuoZhanGongXunTianChao;
            m_pTianChaoJiFen.text = string.Empty + m_iNowTianChaoJiFen;
        }

        if (m_iNowWangGuoJiFen != CGameWorld.GetFightManager().m_iGuoZhanGongXunWangGuo)
        {
            m_iNowWangGuoJiFen = CGameWorld.GetFightManager().m_iGuoZhanGongXunWangGuo;
            m_pWangGuoJiFen.text = string.Empty + m_iNowWangGuoJiFen;
        }

        if (m_iMyJiFen != CGameWorld.GetFightManager().m_iGuoZhanMyJiFen)
        {
            m_iMyJiFen = CGameWorld.GetFightManager().m_iGuoZhanMyJiFen;
            m_pMyJifen.text = Language.Get("Text_Guozhan_5") + m_iMyJiFen;
        }

        // Redraws only for positive HP with a positive max. When HP drops to 0 the bar keeps its
        // last drawn fraction. The cached HP starts at 0, so the first positive value redraws even
        // though Start already drew it.
        if (CGameWorld.GetFightManager().m_iGuoZhanTianChaoHp > 0 && CGameWorld.GetFightManager().m_iGuoZhanTianChaoHpMax > 0 && m_iNowTianChaoHp != CGameWorld.GetFightManager().m_iGuoZhanTianChaoHp)
        {
            float pFloat = (float)CGameWorld.GetFightManager().m_iGuoZhanTianChaoHp / CGameWorld.GetFightManager().m_iGuoZhanTianChaoHpMax;
            m_pTianChaoHp.fillAmount = pFloat;
            m_pTianChaoHpLab.text = (int)(pFloat * 100) + "%";
            m_iNowTianChaoHp = CGameWorld.GetFightManager().m_iGuoZhanTianChaoHp;
        }

        if (CGameWorld.GetFightManager().m_iGuoZhanWangGuoHp > 0 && CGameWorld.GetFightManager().m_iGuoZhanWangGuoHpMax > 0 && m_iNowWangGuoHp != CGameWorld.GetFightManager().m_iGuoZhanWangGuoHp)
        {
            float pFloat = (float)CGameWorld.GetFightManager().m_iGuoZhanWangGuoHp / CGameWorld.GetFightManager().m_iGuoZhanWangGuoHpMax;
            m_pWangGuoHp.fillAmount = pFloat;
            m_pWangGuoHpLab.text = (int)(pFloat * 100) + "%";
            m_iNowWangGuoHp = CGameWorld.GetFightManager().m_iGuoZhanWangGuoHp;
        }
    }
}
