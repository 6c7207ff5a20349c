/*
 * Wraps a task created by IcCoroutineManager.CreateTask from an enumerator, forwarding start,
 * stop, pause and unpause and the Running and Paused state. The task's finish notification is
 * relayed through this object's own Finished event with its argument unchanged.
 */
using System.Collections;

public class IcCoroutine
{
    private IcCoroutineManager.IcCoroutineState task;

    public delegate void FinishedHandler(bool manual);
    public event FinishedHandler Finished;

    public IcCoroutine(IEnumerator c, bool autoStart = true)
    {
        task = IcCoroutineManager.CreateTask(c);
        // The relay is attached before Start, so a finish raised during Start still reaches
        // TaskFinished.
        task.Finished += TaskFinished;

        if (autoStart)
        {
            Start();
        }
    }

    public bool Running
    {
        get
        {
            return task.Running;
        }
    }
    public bool Paused
    {
        get
        {
            return task.Paused;
        }
    }

    public void Start()
    {
        task.Start();
    }

    public void Stop()
    {
        task.Stop();
    }

    public void Pause()
    {
        task.Pause();
    }

    public void Unpause()
    {
        task.Unpause();
    }

    private void TaskFinished(bool manual)
    {
        // Copying the event to a local keeps a handler removed between the null check and the call
        // from causing a null invocation.
        FinishedHandler handler = Finished;
        if (handler != null)
        {
            handler(manual);
        }
    }
}
