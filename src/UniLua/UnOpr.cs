/*
 * Lists Lua unary operators; NOUNOPR stands for no unary operator.
 */
namespace UniLua
{
  public enum UnOpr {
    MINUS,
    NOT,
    LEN,
    NOUNOPR
  } ;
}
