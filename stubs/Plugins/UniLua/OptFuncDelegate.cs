// UniLua's delegate types: the first commit's own file (src/UniLua/OptFuncDelegate.cs), moved here
// beside the ILuaState stand-in that CSharpFunctionDelegate names; kept as it was.
namespace UniLua
{
  /// <summary>
  /// ref lets the callee change the caller's value in place.
  /// </summary>
  internal delegate void PFuncDelegate<T>(ref T ud) ;
  public delegate T OptFuncDelegate<T>(int n) ;
  public delegate int CSharpFunctionDelegate(ILuaState state) ;
}
