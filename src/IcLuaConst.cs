/// <summary>
/// Ids of the rule scripts (otherdata/lua/rule/&lt;id&gt;) that a window's rule button runs. The
/// other rule ids are written as numbers at their callers (2..4, 7.., 22.., 29..36, 40..43, 999,
/// 1000..); these three take the free ids between them.
/// </summary>
public static class IcLuaConst
{
    public enum IcLuaConst_Rule
    {
        WanShenDianFight = 37,
        RULE_EGGCRRZY = 38,
        LuaEnum_taozhuangHecheng = 39,
    }
}
