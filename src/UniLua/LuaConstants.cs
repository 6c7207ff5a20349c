/*
 * Holds the two negative reference sentinels, -2 for no reference and -1 for nil.
 */
namespace UniLua
{
  public static class LuaConstants {
    public const int LUA_NOREF = -2 ;
    public const int LUA_REFNIL = -1 ;
  }
}
