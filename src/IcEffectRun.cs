/*
 * Flies an effect from a start point toward a followed target and, on arrival, shows its
 * experience value on the main role and deletes the effect. Init starts a one-second iTween arc
 * with m_iState 0; when the tween calls ITweenMoveOk the state becomes 1 and Update homes in on
 * the target each frame.
 */
using UnityEngine;
using System;

public class IcEffectRun : MonoBehaviour
{
    public static int HUN_EFFECT_ID = 3102;
    private IFollowTarget m_target;
    private IcEffectBase m_effect;
    public int m_iExp;
    float m_iMoveSpeed = 25;
    /// <summary>
    /// -1 before Init and after arrival, 0 while the iTween arc plays, 1 while Update homes in.
    /// </summary>
    private int m_iState = -1;

    void Update()
    {
        if (null == m_target || !m_target.IsExist())
        {
            return;
        }

        if (m_iState != 0)
        {
            Vector3 p = m_target.GetPosition() + new Vector3(0f, 1.5f, 0);
            float dist = Vector3.Distance(p, transform.position);
            // Arrival means being within 0.5 units of a point 1.5 units above the target;
            // otherwise the effect moves 25 units per second toward that point.
            if (Mathf.Abs(dist) < 0.5f)
            {
                this.MoveOk();
            }
            else
            {
                transform.position += (p - transform.position).normalized * Time.deltaTime * m_iMoveSpeed;
            }
        }
    }

    void ITweenMoveOk()
    {
        m_iState = 1;
    }

    void MoveOk()
    {
        m_iState = -1;
        Clear();
    }

    public void Init(IFollowTarget target, IcEffectBase effect, Vector3 startPosition)
    {
        m_effect = effect;
        m_target = target;
        if (null == m_target || null == m_effect)
        {
            Clear();
            return;
        }

        transform.localPosition = startPosition + new Vector3(0f, 2f, 0);
        m_iState = 0;

        //-start point
        Vector3 s = transform.position + (m_target.GetPosition() - transform.position) / 5;

        //-middle point
        Vector3 p = s + new Vector3(0, UnityEngine.Random.Range(2, 4), 0);

        //-end point 
        Vector3 e = s + Vector3.up * 1f;

        // Random.Range with ints excludes the maximum, so the arc rises 2 or 3 units above a point
        // one fifth of the way to the target, then settles 1 unit above that point.
        iTween.MoveTo(this.gameObject, iTween.Hash("path", new Vector3[] { p, e }, "time", 1f, "easetype",
                iTween.EaseType.linear, "oncomplete", "ITweenMoveOk"));
        // Registering may hand this run an experience value queued in the manager.
        IcEffectRunManage.GetEffectRunManage().AddEffectRun(this);
    }

    void Clear()
    {
        ShowRoleExp();
        if (m_effect != null)
        {
            m_effect.Delete();
        }
        CUtil.Destroy(this);
    }

    void ShowRoleExp()
    {
        if (m_iExp > 0)
        {
            CGameWorld.MainRole().AddDamageUIText(eDamageType.exp, m_iExp, null);
        }
    }
}
