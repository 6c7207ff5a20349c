/// <summary>
/// What a clicked name in a chat row stands for.
/// </summary>
public enum ENameType
{
    ENT_None = 0,
    ENT_Actor,
    ENT_Item,
}
