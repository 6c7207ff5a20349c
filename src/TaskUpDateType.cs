/// <summary>
/// Sub-command of the task update (r2c_update_task).
/// </summary>
public enum TaskUpDateType
{
    ETUT_ALL = 1,               // 全部任务
    ETUT_KillMonUpdateUi,       // 杀怪计数
    ETUT_OnlineGift,            // 在线礼包
}
