/*
 * Tells apart closures written in Lua from those implemented in C#.
 */
namespace UniLua
{
  // lobject.h:ClosureHeader
  public enum ClosureType
  {
    LUA,
    CSHARP
  }
}
