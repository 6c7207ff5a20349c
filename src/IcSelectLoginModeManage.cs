using UnityEngine;

/// <summary>
/// 选择登录方式: the "selectLoginMode" window (guest, register or account login) that
/// IcCommonUIManager.SelectLoginManage refers to.
/// </summary>
public class IcSelectLoginModeManage : MonoBehaviour
{
}
