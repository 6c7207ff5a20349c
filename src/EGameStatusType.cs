/// <summary>
/// 游戏状态: the screen the game is on (CGameWorld.CurrentGameStatus / NextGameStatus, switched by
/// IcSceneManager.UpdateGameStatus).
/// </summary>
public enum EGameStatusType
{
    EGameStatusLoading = 0,         // 启动加载
    EGameStatusAccountInput,        // 账号登录
    EGameStatusSelectRole,          // 选择角色
    EGameStatusCreateRole,          // 创建角色
    EGameStatusPlay,                // 游戏中
}
