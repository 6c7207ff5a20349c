/*
 * Hands out experience amounts to flying effect runs and spawns a spray of them for a gain. Runs
 * register through AddEffectRun and either take the oldest queued amount or wait in m_oEffectRun;
 * SetEffectRunExp gives an amount to the first waiting run or queues it, so amounts and runs pair
 * up in arrival order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class IcEffectRunManage
{
    Queue<int> m_oAddExpList = new Queue<int>();

    List<IcEffectRun> m_oEffectRun = new List<IcEffectRun>();

    private static IcEffectRunManage g_EffectRunManage = null;
    public static IcEffectRunManage GetEffectRunManage()
    {
        if (g_EffectRunManage == null)
        {
            g_EffectRunManage = new IcEffectRunManage();
        }

        return g_EffectRunManage;
    }

    public void AddEffectRun(IcEffectRun obj)
    {
        if (obj == null)
        {
            return;
        }

        if (m_oAddExpList.Count < 1)
        {
            m_oEffectRun.Add(obj);
        }
        else
        {
            int iExp = m_oAddExpList.Dequeue();
            obj.m_iExp = iExp;
        }
    }

    public IcEffectRun GetNullEffectRun()
    {
        int i = 0;
        while (i < m_oEffectRun.Count)
        {
            if (m_oEffectRun[i] == null)
            {
                // Destroyed Unity objects compare equal to null, so they are pruned here; i is not
                // advanced after a removal because the next entry shifts into slot i.
                m_oEffectRun.Remove(m_oEffectRun[i]);
            }
            else
            {
                if (m_oEffectRun[i].m_iExp < 1)
                {
                    // The run is returned but stays in the list; once its m_iExp is set, later
                    // searches skip it.
                    return m_oEffectRun[i];
                }
                i++;
            }
        }
        return null;
    }

    public void SetEffectRunExp(int iExp)
    {
        IcEffectRun pRun = GetNullEffectRun();
        if (pRun != null)
        {
            pRun.m_iExp = iExp;
        }
        else
        {
            m_oAddExpList.Enqueue(iExp);
        }
    }

    public void AddNumExpNew(int iExp)
    {
        if (iExp > 0)
        {
            CGameWorld.MainRole().AddDamageUIText(eDamageType.exp, iExp, null);
        }
    }

    public void AddNumExp(int iExp)
    {
        if (iExp < 1)
        {
            return;
        }

        // Integer Range excludes 8, so a gain splits into 6 or 7 pieces.
        int iMaxCount = UnityEngine.Random.Range(6, 8); //每次增加经验分裂的个数
        for (int i = 0; i < iMaxCount; i++)
        {
            // Each piece is an eighth of what remains, jittered by up to a quarter: with 800 the
            // first piece is 75 to 124, and when fewer than 8 remain a piece is 0, which shows
            // nothing on arrival.
            int iAveExp = iExp / 8;
            iAveExp += UnityEngine.Random.Range(-iAveExp / 4, iAveExp / 4);

            iExp -= iAveExp;

            Vector3 cli = CGameWorld.MainRole().actorTransform.position;
            cli += new Vector3(UnityEngine.Random.Range(-8f, 8f), 0f, UnityEngine.Random.Range(-8f, 8f));

            IcEffectBase pEffect = CGameWorld.GetEffectManager().AddEffectPosition(IcEffectRun.HUN_EFFECT_ID, cli);
            if (pEffect != null)
            {
                pEffect.CreateEffect();
                pEffect.PlayEffect();

                IcEffectRun pRun = pEffect.AddMonoBehaviour(typeof(IcEffectRun)) as IcEffectRun;
                if (pRun != null)
                {
                    pRun.Init(CGameWorld.FightRole(), pEffect, cli);
                    // Set after Init, so this overwrites any queued amount AddEffectRun handed
                    // over.
                    pRun.m_iExp = iAveExp;
                }
            }
        }//for    
    }
}
