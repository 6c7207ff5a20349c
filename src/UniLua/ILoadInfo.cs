/*
 * Byte source contract with separate read and peek operations, both returning int.
 */
namespace UniLua
{
  public interface ILoadInfo
  {
    int ReadByte() ;
    int PeekByte() ;
  }
}
