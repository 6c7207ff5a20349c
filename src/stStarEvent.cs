/// <summary>
/// Builds a star event's display text. GetName fills m_strFormatName with the map name, a
/// creature's name or the stored values, depending on m_eType, and falls back to m_strName
/// otherwise.
/// </summary>
public class stStarEvent
{
    public stStarEvent()
    {
    }

    /// <summary>
    /// A null map returns m_strName for every event type, even for types that never use the map.
    /// </summary>
    public string GetName(IcMapSetting pMap)
    {
        if (pMap == null)
        {
            return this.m_strName;
        }
        // m_strName remains the result for unlisted types, including the default EventMax, and
        // whenever a creature lookup returns null.
        string result = this.m_strName;
        switch (this.m_eType)
        {
            case eStarEventType.EventPassMap:
                result = string.Format(this.m_strFormatName, pMap.name);
                break;
            case eStarEventType.EventKillMonster:
            case eStarEventType.EventKillBox:
                {
                    // m_iValue1 is passed to FindCreatureTP, and the returned name fills
                    // placeholder {0}.
                    IcRoleInfo icRoleInfo = CGameWorld.GetRoleManager().FindCreatureTP(this.m_iValue1);
                    if (icRoleInfo != null)
                    {
                        result = string.Format(this.m_strFormatName, icRoleInfo.GetName());
                    }
                    break;
                }
            case eStarEventType.EventHeroDead:
                // Hero-dead and JiGuan-damage text format m_iValue1 itself as a number rather than
                // looking it up.
                result = string.Format(this.m_strFormatName, this.m_iValue1);
                break;
            case eStarEventType.EventJiGuanDamage:
                result = string.Format(this.m_strFormatName, this.m_iValue1);
                break;
            case eStarEventType.EventNpc:
                {
                    IcRoleInfo icRoleInfo = CGameWorld.GetRoleManager().FindCreatureTP(this.m_iValue1);
                    if (icRoleInfo != null)
                    {
                        // NPC text takes the creature name as {0} and m_iValue2 as {1}, and
                        // boss-time text below does the same.
                        result = string.Format(this.m_strFormatName, icRoleInfo.GetName(), this.m_iValue2);
                    }
                    break;
                }
            case eStarEventType.EventHeroZhen:
                {
                    IcRoleInfo icRoleInfo = CGameWorld.GetRoleManager().FindCreatureTP(this.m_iValue1);
                    if (icRoleInfo != null)
                    {
                        result = string.Format(this.m_strFormatName, icRoleInfo.GetName());
                    }
                    break;
                }
            case eStarEventType.EventPlayerHp:
                // Player HP text uses m_iValue2, not m_iValue1, as its only argument.
                result = string.Format(this.m_strFormatName, this.m_iValue2);
                break;
            case eStarEventType.EventFriend:
            case eStarEventType.EventNoFriend:
                // Friend, no-friend and use-hero events show the format string as it is, with no
                // arguments filled in.
                result = this.m_strFormatName;
                break;
            case eStarEventType.EventUseHero:
                result = this.m_strFormatName;
                break;
            case eStarEventType.EventBossTime:
                {
                    IcRoleInfo icRoleInfo = CGameWorld.GetRoleManager().FindCreatureTP(this.m_iValue1);
                    if (icRoleInfo != null)
                    {
                        result = string.Format(this.m_strFormatName, icRoleInfo.GetName(), this.m_iValue2);
                    }
                    break;
                }
        }
        return result;
    }

    public int m_iId;

    public string m_strName = string.Empty;

    public string m_strFormatName = string.Empty;

    public eStarEventType m_eType = eStarEventType.EventMax;

    public int m_iDefault;

    public int m_iValue1;

    public int m_iValue2;
}
