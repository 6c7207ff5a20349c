using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Times named sections of the frame and the costly engine calls (eFastProfileType), adding up
/// the milliseconds spent in each.
/// </summary>
public static class IcProfiler
{
    private static Stopwatch m_clock = Stopwatch.StartNew();
    private static Dictionary<string, double> m_start = new Dictionary<string, double>();
    private static Dictionary<string, double> m_total = new Dictionary<string, double>();
    private static double[] m_fastStart;
    private static double[] m_fastTotal;

    public static void StartProfile(string name)
    {
        m_start[name] = m_clock.Elapsed.TotalMilliseconds;
    }

    public static void EndProfile(string name)
    {
        double start;
        if (!m_start.TryGetValue(name, out start))
            return;
        m_start.Remove(name);
        double total;
        m_total.TryGetValue(name, out total);
        m_total[name] = total + m_clock.Elapsed.TotalMilliseconds - start;
    }

    public static void InitializeFastProfile()
    {
        m_fastStart = new double[(int)eFastProfileType.MAX];
        m_fastTotal = new double[(int)eFastProfileType.MAX];
    }

    public static void StartFastProfile(eFastProfileType type)
    {
        if (m_fastStart != null)
            m_fastStart[(int)type] = m_clock.Elapsed.TotalMilliseconds;
    }

    public static void EndFastProfile(eFastProfileType type)
    {
        if (m_fastTotal != null)
            m_fastTotal[(int)type] += m_clock.Elapsed.TotalMilliseconds - m_fastStart[(int)type];
    }
}
