/*
 * Sink for dumped bytes, given a buffer slice and returning a DumpStatus.
 */
namespace UniLua
{
  public delegate DumpStatus LuaWriter(
      byte[] bytes,
      int start,
      int length
    ) ;
}
