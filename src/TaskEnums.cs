/// <summary>
/// The slot of IcTaskManager.m_nowTasks a task goes to (IcTask.GetTaskIndex, from its category):
/// main 0, side 1, daily 2. Activity tasks have no slot of their own; Error means no slot.
/// </summary>
public enum ETaskIndex
{
    Error = -1,
    Main = 0,
    Vice = 1,
    Daily = 2,
    Activity = 3,
}

/// <summary>
/// The goal bits of a task's type column (IcTask.m_type, tested with IcTask.IsType): 1 finishes at
/// the end NPC, 4 counts kills, 8 and 16 count pack items, 512 waits for a window (the kill type
/// column then holds an EOpenUIType). The collect and skill kinds are kill-counted goals whose
/// target is reached by navigation (IcTaskManager.OnTaskType compares the whole type).
/// </summary>
public enum TaskType
{
    TASK_USEITEM_TYPEID = 2,
    TASK_USESKILL = 32,
    TASK_USESKILLCOUNT_TYPE = 4 | 64,
    TASK_KDCOUNT_SKILL = 4 | 128,
    TASK_COLLECT_ITEM = 4 | 256,
    TASK_UI_TIP = 512,

    /// <summary>Kill and item goals: the tasks the auto-task AI walks for.</summary>
    ETT_VISIT_STH = 28,
    /// <summary>Every goal that has a progress text (IcTask.GetTaskState).</summary>
    ETT_DOING = 28 | TASK_UI_TIP,
    ETT_COLLECTION = TASK_COLLECT_ITEM,
}

/// <summary>
/// Task states handed to the task dialog (IcTaskDialogUi.SetTaskPanelState).
/// </summary>
public enum ETaskState
{
    ETS_Receive = 0,
    ETS_Finish = 1,
    ETS_FINISHCANFINISH = 2,
}

/// <summary>
/// The window a UI tip task (TaskType.TASK_UI_TIP) waits for, kept in its kill type column.
/// </summary>
public enum EOpenUIType
{
    EOpenUIType_DuanZhao = 1,       // 锻造(强化)
    EOpenUIType_XiShou = 2,         // 吸收
    EOpenUIType_StrengtuItem = 3,   // 随从强化
}

/// <summary>
/// Task categories (IcTask.m_category): 1 main, 2 side, 3 daily, 4 activity.
/// </summary>
public enum EnumTaskCategory
{
    ETC_TASK_MAIN = 1,
    ETC_TASK_ACTIVITY = 4,
}

/// <summary>
/// The 0-based camp index of IcTaskManager.iPhyle, which indexes the per-camp NPC arrays of a task.
/// </summary>
public enum EnumCamp
{
    ENUM_CAMP_NONE = 0,
    ENUM_CAMP_3 = ECharacterCamp.ECC_MapCampCount - 1,
}

/// <summary>
/// The do-type the task script (otherdata/attrres/task/info/dotype) reads: 3 is the task's
/// progress text.
/// </summary>
public enum TaskDataAttribute
{
    TASK_ATT_PROCESS = 3,
}

/// <summary>
/// NPC type ids with a meaning of their own: IcTask.CheckFinished(1) skips the end NPC check.
/// </summary>
public enum GAME_NPC
{
    ENPC_TYPE_TASK = 1,
}

/// <summary>
/// The award effects of IcCommonUIManager.SetAwardEffect.
/// </summary>
public enum eCommonUIType
{
    Task = 0,
}

/// <summary>
/// The task command (CmdDefine.c2r_task) the task operations are sent with.
/// </summary>
public enum EGameClientCmd : short
{
    EGameCmd_Opera = CmdDefine.c2r_task,
}

/// <summary>
/// The sub-type byte of a task command (IcTaskManager).
/// </summary>
public enum EGameOperaRequest : sbyte
{
    EGameOpera_Task_Accept = 1,         // 接取(对话任务)
    EGameOpera_Task_Reaccept = 2,       // 接取
    EGameOpera_Task_Award = 3,          // 领奖
    EGameOpera_Task_Cancel = 4,         // 放弃
    EGameOpera_Task_Submmit = 5,        // 提交
    EGameOpera_Task_CheckFinishUI = 6,  // 界面任务完成
}

/// <summary>
/// The day counter save attributes read digit by digit (IcPlayer.GetDoEven,
/// IcCommonUIManager.GetDoEventNum): 8 the daily commissions and the guild tavern, 9 the daily
/// activities, 25 the script days (eSAVE_ATTR_SCRIPT_DAY).
/// </summary>
public enum enumEVENTTYPE
{
    EVENT_YULE = CRoleDefine.SAVE_ATTR_ONEDAY_EVEN,
    EVENT_OPERATE = CRoleDefine.SAVE_ATTR_ONEDAY_HUODONG,
    EVENT_MONSTER = CRoleDefine.SAVE_ATTR_SCRIPT_DAY,
}
