/// <summary>
/// 网络会话状态 (CG_TCPSession.m_state).
/// </summary>
public enum ENetState
{
    NET_STATE_ZERO = 0,         // 未连接
    NET_STATE_CONNECTING,       // 正在连接
    NET_STATE_WAITING_SEED,     // 已连接, 等待加密种子
    NET_STATE_CONNECTED,        // 已连接
    NET_STATE_DEAD,             // 掉线
    NET_STATE_ERROR,            // 出错
}
