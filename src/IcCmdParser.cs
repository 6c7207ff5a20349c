/*
 * Single-instance MonoBehaviour that runs scripted commands as coroutines. A command is a linked
 * chain of IcStatement objects: each statement's Excecute is polled once per frame until it
 * returns true, while DelayEvent statements wait for their first parameter in seconds. While a
 * command runs, the game UI switches to a plot panel and role AI is turned off; both are restored
 * when the chain finishes or stop is set. pause and stop are checked only between statements, and
 * runningCount holds back the end of the command until every increment has been matched by a
 * decrement.
 */
using System.Collections;

using UnityEngine;

/// <summary>
/// Command Parser
/// </summary>
public class IcCmdParser : MonoBehaviour
{

    /// <summary>
    /// Seconds a pause holds before the chain resumes on its own.
    /// </summary>
    public float DIALOG_PAUSE_LIMIT = 4.0f;

    private bool mPause = false;
    private bool mStop = false;
    private float mPauseStart = 0;
    private int runningCount = 0;

    public bool running
    {
        get;
        private set;
    }

    public bool pause
    {
        get { return mPause; }
        // Any assignment, even false, resets the pause start time.
        set
        {
            mPause = value;
            mPauseStart = Time.time;
        }
    }

    public bool stop
    {
        get { return mStop; }
        set
        {
            // Assigning false is ignored; true clears running, the current command and the current
            // statement at once, and the coroutine sees mStop before its next statement.
            if (value)
            {
                running = false;
                mStop = true;
                ResetRunningCount();
            }
        }
    }

    public void IncreaseRunningCount()
    {
        // Counts only while a command is running, so increments made outside a command are
        // dropped.
        if (running)
        {
            runningCount++;
        }
    }

    public void DecreaseRunningCount()
    {
        // Floored at zero so extra decrements never push the count negative.
        runningCount = Mathf.Max(0, runningCount -= 1);
    }

    private void ResetRunningCount()
    {
        runningCount = 0;
        currentCmd = null;
        currentStatement = null;
    }

    /* CmdParser implements a singleton instane */
    private static IcCmdParser mInstance = null;

    public static IcCmdParser instance
    {
        get
        {
            return mInstance;
        }
    }

    /* CmdParser implementds a singleton instaance by awaking */
    void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }
        else
        {
            // A duplicate removes only this component, after 0.1 s, not its GameObject.
            CUtil.Destroy(this, 0.1f);
        }
    }

    /* Excecute command by id */
    public void Excecute(int commandId)
    {
        // QueryCmd reparses the file on each call unless the id was inserted; an unknown id does
        // nothing.
        IcCommand cmd = IcCmdDatabase.instance.QueryCmd(commandId);
        if (cmd != null)
        {
            Excecute(cmd);
        }
    }

    /* Excecute command instance */
    public void Excecute(IcCommand cmd)
    {
        // Only one command runs at a time; a second request is logged and dropped, not queued.
        if (currentCmd != null)
        {
            IcLog.LogError("Another command is running!");
            return;
        }

        StartCoroutine(ExecCoroutine(cmd));
    }

    /* Excecute command instance */
    public void Excecute(IcStatement.Semantic semantic, string[] parameters)
    {
        if (parameters != null)
        {
            IcStatement statement = new IcStatement();
            statement.semantic = semantic;
            // Copies at most seven parameters and ignores any extras; a statement that fails Parse
            // is not run, and one that does run bypasses currentCmd and the pause and stop checks.
            int length = Mathf.Min(parameters.Length, 7);
            for (int i = 0; i < length; i++)
            {
                statement.parameter[i] = parameters[i];
            }
            if (statement.Parse())
            {
                StartCoroutine(ExecCoroutine(statement));
            }
        }
    }

    /* execute a statement */
    private IEnumerator ExecCoroutine(IcStatement statement)
    {
        if (statement == null)
        {
            yield break;
        }
        if (statement.semantic == IcStatement.Semantic.DelayEvent)
        {
            float delayTime = (float)statement.parameter[0];
            yield return new WaitForSeconds(delayTime);
        }
        else
        {
            // Excecute returns false while unfinished and is retried once per frame.
            while (!statement.Excecute())
            {
                yield return null;
            }
        }
    }

    public void DemoEnd()
    {
        // Clears demo roles, resets the camera and closes the demo UI; called on both normal and
        // stopped endings.
        CGameWorld.GetRoleManager().ClearDemo();
        CGameWorld.GetCameraManager().MoveCamera(CameraMoveStyle.Reset, new object[]{0.1f});
        IcDemoUIManage.Instance.Close();
    }

    /* execute a command */
    public IcCommand currentCmd = null;
    public IcStatement currentStatement = null;
    private IEnumerator ExecCoroutine(IcCommand cmd)
    {
        if (cmd == null)
        {
            yield break;
        }
        // Removes the task dialog, hides the current map panel and opens the plot panel before any
        // statement runs.
        IcCommonUIManager.Instance.DeleteWindow("taskdialogpanel");
        string strMainPanel = IcCommonUIManager.Instance.GetMapType();
        IcCommonUIManager.Instance.SetWindowState(strMainPanel, false);
        IcCommonUIManager.Instance.OpenWindow("plotdemopanel", false, true);
        this.currentCmd = cmd;
        running = true;
        pause = false;
        stop = false;
        // The stop setter ignores false, so mStop is cleared directly to drop a stop left over
        // from an earlier command.
        mStop = false;
        // ai
        bool globalAI = CGameWorld.GetApp().m_updateRoleAI;
        // The previous AI flag is saved so it can be restored on both exit paths.
        CGameWorld.GetApp().m_updateRoleAI = false;
        // stop memove
        IcRole fightRole = CGameWorld.FightRole();

        if (fightRole != null)
        {
            fightRole.StopMove();
        }
        IcStatement statement = cmd.firstStatement;
        while (statement != null)
        {
            // stop
            if (mStop)
            {
                Debug.Log("stop");
                // stop and end each statement
                while (statement != null)
                {
                    statement.StopEndDo();
                    statement = statement.next;
                }

                mStop = false;
                ResetRunningCount();
                CGameWorld.GetApp().m_updateRoleAI = globalAI;
                DemoEnd();
                IcCommonUIManager.Instance.DeleteWindow("plotdemopanel", true);
                IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true);
                yield break;
            }
            bool bNext = true;
            // pause
            if (mPause)
            {
                Debug.Log("pause");
                // Holds the chain one frame at a time; e.g. paused at 10.0 with a limit of 4, it
                // holds until 14.0, then clears itself and continues.
                if (Time.time - mPauseStart < DIALOG_PAUSE_LIMIT)
                {
                    bNext = false;
                    yield return null;
                }
                else
                {
                    pause = false;
                    // The demo UI is closed on auto-resume unless the statement after the current
                    // one is a Dialog, which keeps the window for it.
                    if (currentStatement == null || currentStatement.next == null || currentStatement.next.semantic != IcStatement.Semantic.Dialog)
                    {
                        IcDemoUIManage.Instance.Close();
                    }
                }
            }

            if (bNext)
            {

                currentStatement = statement;

                if (statement.semantic == IcStatement.Semantic.DelayEvent)
                {
                    // The floor in DecreaseRunningCount keeps the count at zero if a stop reset it
                    // during the wait.
                    IncreaseRunningCount();
                    float delayTime = (float)statement.parameter[0];
                    yield return new WaitForSeconds(delayTime);
                    DecreaseRunningCount();
                }
                else
                {
                    while (!statement.Excecute())
                    {
                        yield return null;
                    }
                }
                statement = statement.next;

            }
        }

        currentStatement = null;
        // Waits for work counted through IncreaseRunningCount, e.g. by other code, to call
        // DecreaseRunningCount before the command ends.
        while (runningCount > 0)
        {
            yield return null;
        }
        currentCmd = null;
        running = false;
        CGameWorld.GetApp().m_updateRoleAI = globalAI;
        DemoEnd();
        // If pause was set during the last statement, the plot panel and the hidden map panel stay
        // as they are.
        if (!pause)
        {
            IcCommonUIManager.Instance.DeleteWindow("plotdemopanel", true);
            IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true);
        }
    }
}
