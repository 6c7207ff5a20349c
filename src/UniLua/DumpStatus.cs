/*
 * Reports whether writing a dump succeeded or failed.
 */
namespace UniLua
{
  public enum DumpStatus
  {
    OK,
    ERROR
  }
}
