namespace UniLua
{
  // lstate.h:CallInfo
  public enum CallStatus {
    /// <summary>
    /// Each member is a distinct bit, so statuses combine with OR. CIST_NONE means no bit is set.
    /// </summary>
    CIST_NONE        = 0,

    // true if this function is Lua function
    CIST_LUA         = (1<<0),

    // true if this function is hooked
    CIST_HOOKED      = (1<<1),

    // true if this is a reentry in luaV_execute
    CIST_REENTRY     = (1<<2),

    // true if a function has been yielded
    CIST_YIELDED     = (1<<3),

    // true if function is being called by pcall-family function
    CIST_YPCALL      = (1<<4),

    CIST_STAT        = (1<<5),

    // function is running a tail call
    CIST_TAIL        = (1<<6)
  }
}
