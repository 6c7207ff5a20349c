/// <summary>
/// Script notice ids sent by the server's scripts; the arena-logout notice is shown as the client
/// message of the same number.
/// </summary>
public enum ELuaNotifyId
{
    LUA_LOGOUT_ARENAMAP = 50,   // 离开竞技场地图
}
