/*
 * Names the three comparison operations: equality, less-than and less-or-equal.
 */
namespace UniLua
{
  // lvm
  public enum LuaEq {
    LUA_OPEQ,
    LUA_OPLT,
    LUA_OPLE
  } ;
}
