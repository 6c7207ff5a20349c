/// <summary>
/// Reason sent with experience dropped on death (eAttributeAddExpOnDead).
/// </summary>
public enum ERes_Type
{
    ER_KILLED = 1,      // 被杀掉落
    ER_GetExp = 2,      // 获得经验
}
