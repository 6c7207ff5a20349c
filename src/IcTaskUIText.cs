/*
 * Shows one task as a rich-text line: the "#u2" prefix, the task name, and a suffix for whether
 * the task is not taken, finished or still running. GoToNPC either continues a current task or
 * walks to the NPC that gives it.
 */
using UnityEngine;

public class IcTaskUIText : MonoBehaviour
{
    public UILabel m_oText;
    public IcTask m_oTask
    {
        get;
        set;
    }
    public void SetText()
    {
        if (m_oTask != null)
        {
            string str = string.Empty;
            // A task that is not current is shown as "(Not Take)" before its finish state is
            // checked. CheckFinished is asked only for current tasks.
            if (!CGameWorld.GetTaskManager().IsNowTask(m_oTask.m_id))
            {
                str = "(Not Take)";
            }
            else if (m_oTask.CheckFinished(1))
            {
                str = "(Finish)";
            }
            else
            {
                str = "(Not Finish)";
            }
            GetComponent<IcRichText>().text = "#u2" + m_oTask.m_name + str;
        }
    }

    private void GoToNPC()
    {
        if (m_oTask == null)
        {
            return;
        }
        // A task that is already current goes through OnTaskType; any other task sends the player
        // to its NPC with GoToNpc.
        if (CGameWorld.GetTaskManager().IsNowTask(m_oTask.m_id))
        {
            CGameWorld.GetTaskManager().OnTaskType(m_oTask);
        }
        else
        {
            CGameWorld.GetTaskManager().GoToNpc(m_oTask, true);
        }
    }

    private void ProcessNameIndex(int index)
    {
    }
}
