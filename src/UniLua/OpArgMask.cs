namespace UniLua
{
  // lopcodes.h
  internal enum OpArgMask {
    /// <summary>
    /// These are the values of OpCodeMode.BMode and CMode.
    /// </summary>
    OpArgN,  /* argument is not used */
    OpArgU,  /* argument is used */
    OpArgR,  /* argument is a register or a jump offset */
    OpArgK   /* argument is a constant or register/constant */
  } ; 
}
