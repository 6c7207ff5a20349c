namespace UniLua
{
  // lopcodes.h
  internal enum OpMode { iABC, iABx, iAsBx, iAx } ;  /* basic instruction format */
}
