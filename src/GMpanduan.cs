/// <summary>
/// The GM action waiting for its duration in the chat player menu (IcShowChatOperateUI.m_GMquanxian).
/// </summary>
public enum GMpanduan
{
    GM_JINYAN = 0,  // 禁言
    GM_FENHAO = 2,  // 封号
}
