/*
 * Counts hits in a rolling window: each positive Increase adds to the total and moves the reset
 * deadline 3 seconds past Time.time, and Update zeroes the count once that deadline has passed.
 */
using UnityEngine;

public class IcDamageCounter
{
    int m_hit = 0;
    float m_resetTime = 0.0f;
    float m_interval = 3f;

    public IcDamageCounter()
    {}

    // param : hit
    public void Increase(int num)
    {
        if (num > 0)
        {
            m_resetTime = Time.time + m_interval;
            m_hit += num;
        }
    }

    public int GetHitCount()
    {
        return m_hit;
    }

    public void Update()
    {
        if (m_hit != 0)
        {
            if (m_resetTime < Time.time)
            {
                Reset();
            }
        }
    }

    public void Reset()
    {
        m_hit = 0;
    }
}
