/// <summary>
/// Phase of the guild invitation game (邀请游戏) in the guild command reply.
/// </summary>
public enum EYaoQingGame
{
    EYL_START = 1,      // 开始
    EYL_SERER = 2,      // 进行中 (服务器计数)
    EYL_END = 3,        // 结束
}
