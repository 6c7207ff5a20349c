/*
 * Repeats normal attacks while the attack button is held. Enabling resets the state and starts
 * LoopAtkSkill, and disabling stops it. Each pass waits a frame at a time until the fight role
 * exists, is alive and is not dead on the server, then until the button is held or was pressed
 * within the last 0.3 seconds, then until the role should keep attacking. It then uses the
 * ordinary skill at the current index, which cycles through 0, 1 and 2. The pressed flag is copied
 * to the game handler so other code can read it.
 */
using System.Collections;
using UnityEngine;

public class IcAttackOp : MonoBehaviour
{
    /// <summary>
    /// A quick tap keeps the down state for this many seconds, so the loop still sees the press
    /// after the button is released.
    /// </summary>
    private const float AttackButtonDownStateTime = 0.3f;
    private int m_nowIndex;
    private bool m_bAttackButtonPressed;
    private bool m_bAttackButtonDownState;

    // Use this for initialization
    private void Start()
    {
    }

    /// <summary>
    /// Clears the handler's copy so it does not stay set after this object is gone.
    /// </summary>
    private void OnDestroy()
    {
        CGameWorld.GetGameHandler().m_bAttackButtonPressed = false;
    }

    private void OnEnable()
    {
        InitData();
        StartCoroutine("LoopAtkSkill");
    }

    private void OnDisable()
    {
        StopCoroutine("LoopAtkSkill");
    }

    public void OnPressButton()
    {
        m_bAttackButtonPressed = true;
        CGameWorld.GetGameHandler().m_bAttackButtonPressed = true;
        StopCoroutine("ResetState");
        // ResetState clears this flag after AttackButtonDownStateTime.
        m_bAttackButtonDownState = true;
        StartCoroutine(ResetState());
    }

    private IEnumerator ResetState()
    {
        yield return new WaitForSeconds(AttackButtonDownStateTime);

        m_bAttackButtonDownState = false;
    }

    private IEnumerator LoopAtkSkill()
    {
        while (true)
        {
            while (!CGameWorld.FightRole().IsExist() || !CGameWorld.FightRole().IsAlive() ||
                   CGameWorld.FightRole().m_bServerDead) yield return null;
            while (!m_bAttackButtonPressed && !m_bAttackButtonDownState) yield return null;
            while (!CGameWorld.FightRole().ShouldContinueAttack()) yield return null;
            int skillId = CGameWorld.FightRole().GetOrdinarySkill(m_nowIndex);
            CBaseSkill skill = CGameWorld.FightRole().FindSkill(skillId);

            // A missing skill is skipped: the index moves on, wraps at 3, and the loop waits one
            // frame.
            if (skill == null)
            {
                m_nowIndex++;
                if (m_nowIndex >= 3)
                {
                    m_nowIndex = 0;
                }

                yield return null;
            }
            else
            {
                bool rt = CGameWorld.FightRole().UseSkill(skill);
                if (rt)
                {
                    // After a successful use the loop sleeps for the skill's cost time before
                    // moving on, which paces the combo; index 2 then wraps to 0.
                    float time = CGameWorld.FightRole().GetSkillCostTime(skill);
                    yield return new WaitForSeconds(time);
                    m_nowIndex += 1;
                    if (m_nowIndex >= 3)
                    {
                        m_nowIndex = 0;
                    }
                }
                else
                {
                    // A failed use waits one frame, then moves to the next index.
                    yield return null;
                    m_nowIndex += 1;
                    if (m_nowIndex >= 3)
                    {
                        m_nowIndex = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only the pressed flag is cleared; the down state stays until ResetState times out, so one
    /// more attack can still fire.
    /// </summary>
    public void OnReleaseButton()
    {
        m_bAttackButtonPressed = false;
        CGameWorld.GetGameHandler().m_bAttackButtonPressed = false;
    }

    private void InitData()
    {
        m_nowIndex = 0;
        m_bAttackButtonPressed = false;
        m_bAttackButtonDownState = false;
        CGameWorld.GetGameHandler().m_bAttackButtonPressed = false;
    }
}
