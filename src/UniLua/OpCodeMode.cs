namespace UniLua
{
  // lopcodes.h
  internal struct OpCodeMode {
    /// <summary>
    /// This describes how an instruction's fields are read: the test flag, whether A is set, the B
    /// and C modes, and the format.
    /// </summary>
    public bool TMode ;  // operator is a test
    public bool AMode ;  // instruction set register A
    public OpArgMask BMode ;  // B arg mode
    public OpArgMask CMode ;  // C arg mode
    public OpMode OpMode ;  // op mode
  }
}
