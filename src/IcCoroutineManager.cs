using System.Collections;
using UnityEngine;

/// <summary>
/// The game world's coroutine host. Tasks made by CreateTask run on it and can be paused, resumed
/// and stopped; Finished tells whether the task was stopped by hand.
/// </summary>
public class IcCoroutineManager : MonoBehaviour
{
    private static IcCoroutineManager m_instance = null;

    public class IcCoroutineState
    {
        public delegate void FinishedHandler(bool manual);
        public event FinishedHandler Finished;

        private IEnumerator m_coroutine;
        private bool m_bRunning;
        private bool m_bPaused;
        private bool m_bStopped;

        public bool Running { get { return m_bRunning; } }
        public bool Paused { get { return m_bPaused; } }

        public IcCoroutineState(IEnumerator c)
        {
            m_coroutine = c;
        }

        public void Start()
        {
            if (m_bRunning)
                return;
            m_bRunning = true;
            m_instance.StartCoroutine(CallWrapper());
        }

        public void Stop()
        {
            m_bStopped = true;
            m_bRunning = false;
        }

        public void Pause()
        {
            m_bPaused = true;
        }

        public void Unpause()
        {
            m_bPaused = false;
        }

        private IEnumerator CallWrapper()
        {
            yield return null;
            IEnumerator e = m_coroutine;
            while (m_bRunning)
            {
                if (m_bPaused)
                {
                    yield return null;
                }
                else if (e != null && e.MoveNext())
                {
                    yield return e.Current;
                }
                else
                {
                    m_bRunning = false;
                }
            }

            FinishedHandler handler = Finished;
            if (handler != null)
                handler(m_bStopped);
        }
    }

    void Awake()
    {
        m_instance = this;
    }

    public static IcCoroutineState CreateTask(IEnumerator coroutine)
    {
        return new IcCoroutineState(coroutine);
    }
}
