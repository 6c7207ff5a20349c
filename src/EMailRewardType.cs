/// <summary>
/// Kind of a mail by its first attachment (stMailInfo.m_FirstiItemId): a GM notice carries no item.
/// </summary>
public enum EMailRewardType
{
    GM = 0,
}
