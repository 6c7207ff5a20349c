/*
 * Callback signature for debug hooks, receiving the state and a debug record.
 */
namespace UniLua
{
  public delegate void LuaHookDelegate(ILuaState lua, LuaDebug ar);
}
