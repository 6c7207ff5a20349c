/*
 * Fixed limits: MAX_INT is int.MaxValue minus 2, MAXUPVAL 255, LUAI_MAXCCALLS 200, MAXSTACK 250.
 */
namespace UniLua
{
  public static class LuaLimits
  {
    public const int MAX_INT = int.MaxValue - 2 ;
    public const int MAXUPVAL = byte.MaxValue ;
    public const int LUAI_MAXCCALLS = 200 ;
    public const int MAXSTACK = 250 ;
  }
}
