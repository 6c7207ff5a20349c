using UnityEngine;

/// <summary>
/// The dungeon result window (uiFightEnd): registers itself with IcCommonUIManager while it lives
/// and keeps the total damage of the fight, against which each row shows its share.
/// </summary>
public class IcfightEndFuben : MonoBehaviour
{
    public int m_iallDamage = 0;

    void Awake()
    {
        IcCommonUIManager.Instance.FightEndFubenManage = this;
        FightEndData data = IcCommonUIManager.Instance.m_fightEndDate;
        if (data != null)
            m_iallDamage = data.m_iAllDamage;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.FightEndFubenManage == this)
            IcCommonUIManager.Instance.FightEndFubenManage = null;
    }
}
