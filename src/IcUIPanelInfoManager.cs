/*
 * Closes a named UI window through IcCommonUIManager and then applies the window state again for
 * the current map type.
 */
using UnityEngine;

/// <summary>
/// Ui panel info manager.
/// 功能: 控制Ui的关闭与设置金币数量
/// </summary>
public class IcUIPanelInfoManager : MonoBehaviour
{
    [HideInInspector]
    [SerializeField]
    UILabel m_gloldNum;
    [SerializeField]
    [HideInInspector]
    UILabel m_silverNum;
    [HideInInspector]
    [SerializeField]
    UILabel m_diamondNum;
    [HideInInspector]
    [SerializeField]
    UILabel m_fightNum;
    [HideInInspector]
    [SerializeField]
    UILabel m_pilaoNum;

	public void ClosePanel(string panel)
	{
        IcCommonUIManager.Instance.DeleteWindow(panel);
        // Every close also calls SetWindowState for GetMapType with the flags true, false, false.
        IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true, false, false);
	}
};
