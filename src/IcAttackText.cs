/*
 * Adds up HP changes per skill id in a static table that AddList fills, and about once a second
 * rewrites a text list with the elapsed server time, each skill's total loss and the sum of those
 * losses. The table and the time fields are static, so totals outlive any one instance. Awake only
 * registers the newest instance and sets the start time the first time.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcAttackText : MonoBehaviour
{
    /// <summary>
    /// Dictionary key used when AddList gets no skill, so every hit without a skill lands in one
    /// entry shown under the unnamed label.
    /// </summary>
    private const int NO_SKILL_ID = 99999;
    public static IcAttackText instance = null;
    public UITextList m_texts;
    private float m_time = 0f;
    private static Dictionary<int, HpTextEvent> m_HpList = new Dictionary<int, HpTextEvent>();
    /// <summary>
    /// m_iAllTime is the start of the current timing window; m_iNullTime is the server time of the
    /// last AddList call.
    /// </summary>
    static int m_iAllTime = 0;
    static int m_iNullTime = 0;
    public static IcAttackText Instance
    {
        get
        {
            return IcAttackText.instance;
        }
    }

    private void Awake()
    {
        IcAttackText.instance = this;

        // Set only while still zero, so a recreated panel keeps the running window.
        if (m_iAllTime == 0)
            m_iAllTime = CGameWorld.GetApp().serverTime;
    }
    private void Update()
    {
        // Frame times are added until they reach 1; for example 0.4, 0.4 and 0.3 trigger a refresh
        // on the third frame and reset the total to 0.
        this.m_time += Time.deltaTime;
        if (this.m_time < 1f)
        {
            return;
        }
        this.m_time = 0f;
        this.m_texts.Clear();
        this.m_texts.Add("用时:" + (CGameWorld.GetApp().serverTime - m_iAllTime));
        int totalDamage = 0;
        // Only remnum is shown and summed; addnum is collected but not displayed here.
        foreach (HpTextEvent hte in m_HpList.Values)
        {
            if (hte.skill != null)
            {
                this.m_texts.Add(hte.skill.GetName()+":"+hte.remnum);
            }
            else
            {
                this.m_texts.Add("未知名技能:" + hte.remnum);
            }
            totalDamage += hte.remnum;
        }
        this.m_texts.Add("总伤害:" + totalDamage);
    }
    public static void AddList(IcRole role, int num, CBaseSkill skill)
    {
        if (role == CGameWorld.MainRole())
            return;

        // A gap of more than 60 server-time units restarts the elapsed clock (last call at 100,
        // now 170 gives a new start of 170); the tallies are not cleared.
        if (CGameWorld.GetApp().serverTime - m_iNullTime > 60)
            m_iAllTime = CGameWorld.GetApp().serverTime;

        int iSkillId = IcAttackText.NO_SKILL_ID;
        if (skill != null)
        {
            iSkillId = skill.m_iTypeId;
        }
        HpTextEvent hte = null;
        IcAttackText.m_HpList.TryGetValue(iSkillId, out hte);
        if (hte == null)
        {
            hte = new HpTextEvent();
            IcAttackText.m_HpList[iSkillId] = hte;
        }
        if (skill != null)
        {
            hte.skill = skill;
        }
        // A negative num counts as loss (-30 adds 30 to remnum); zero or a positive value goes to
        // addnum.
        if (num < 0)
            hte.remnum += Mathf.Abs(num);
        else
            hte.addnum += num;
        
        m_iNullTime = CGameWorld.GetApp().serverTime;
    }
    public void ClosePanel()
    {
        CGameWorld.GetUIManager().RemoveWindow("attacktext", false);
    }
}
public class HpTextEvent
{
    public int      addnum;
    public int      remnum;
    public CBaseSkill skill;
}
