namespace UniLua
{
  // lparser.c
  public enum ExpKind { /* expdesc */
    /// <summary>
    /// Kinds from VJMP onward hold an instruction pc in info, not a register or constant index.
    /// </summary>
    VVOID = 0,	/* no value */
    VNIL,
    VTRUE,
    VFALSE,
    VK,		/* info = index of constant in `k' */
    VKNUM,	/* nval = numerical value */
    VNONRELOC,	/* info = result register */
    VLOCAL,	/* info = local register */
    VUPVAL,       /* info = index of upvalue in 'upvalues' */
    VINDEXED,	/* t = table register/upvalue; idx = R/K index of key */
    VJMP,		/* info = instruction pc */
    VRELOCABLE,	/* info = instruction pc */
    VCALL,	/* info = instruction pc */
    VVARARG	/* info = instruction pc */
  } ;
}
