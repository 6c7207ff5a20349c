/*
 * Lists Lua binary operators; NOBINOPR stands for no binary operator.
 */
namespace UniLua
{
  public enum BinOpr {
    ADD,
    SUB,
    MUL,
    DIV,
    MOD,
    POW,
    CONCAT,
    EQ,
    LT,
    LE,
    NE,
    GT,
    GE,
    AND,
    OR,
    NOBINOPR
  } ;
}
