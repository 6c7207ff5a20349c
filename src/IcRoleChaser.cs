//模型追随者
using UnityEngine;

public class IcRoleChaser
{
    public IcRoleChaser() {}
    public IcRole role;
    public float radius;
    /// <summary>
    /// -1 means no slot assigned; idx is only used together with a valid rangeStep.
    /// </summary>
    public int rangeStep = -1;//当前区域选择
    public int idx = -1;//当前位置索引
    public Vector3 targetPos;
    public float distance;//只是为了process chaser request中传距离参数
}
