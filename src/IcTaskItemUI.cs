/*
 * Fills one task list entry: either a specific task's name, or the localized title of a task
 * category chosen by index. It also lets the owner set the button background sprite and exposes
 * the child grid for adding entries.
 */
using UnityEngine;

public class IcTaskItemUI : MonoBehaviour {
	
	#region---------私有成员变量---------
	
	[SerializeField]
	private UILabel m_taskName;
	private string TaskName
	{
		set{
			if(m_taskName != null){
				m_taskName.text = value;
			}
		}
	}
	
	[SerializeField]
	private UISprite m_buttonBg;
	
	[SerializeField]
	private GameObject m_grid;
	
	#endregion
	
	#region---------MonoBehaviour函数---------
	
	private void Update () {
	
	}
	
	#endregion
	
	#region--------外部函数-----------
	
	public void UpdateTaskInfo(IcTask pTask)
	{
		if(pTask == null){
			return;
		}
		
		TaskName = pTask.m_name;
	}
	
	/// <summary>
	/// The index is cast to ETaskIndex. Values other than Main, Vice and Daily leave the label
	/// unchanged.
	/// </summary>
	public void UpdateTaskInfo(int iIndex)
	{
		ETaskIndex eTaskIndex = (ETaskIndex)iIndex;
		
		switch(eTaskIndex){
		case ETaskIndex.Main:
			TaskName = Language.Get("TASK_CATEGORY_MAIN");
			break;
		case ETaskIndex.Vice:
			TaskName = Language.Get("TASK_CATEGORY_VICE");
			break;
		case ETaskIndex.Daily:
			TaskName = Language.Get("TASK_CATEGORY_DAILY");
			break;
		}
	}
	
	#endregion
	
	#region--------内部函数------------
	
	public string ButtonBg{
		set{
			m_buttonBg.spriteName=value;
		}
	}
	
	public GameObject Grid{
		get{
			return m_grid;
		}
	}
	#endregion
}
