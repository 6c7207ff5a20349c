/// <summary>
/// Holds one row of the world-map level table, filled field by field by LoadWorldMapConfig.
/// GetIcMapByMapLevel looks up the setting for the id it is passed, not this row's own id, stores
/// the result in MapSetting and returns it, or null on a miss.
/// </summary>
public class stMapLevel
{
    public int m_iId;
    public string m_strName;
    public int m_iUIX;
    public int m_iUIY;
    public int m_iPosX;
    public int m_iPosY;
    public int m_iPhyle;
    public int m_iIconPosX;
    public int m_iIconPosY;
    public int m_iTargetId;
    public IcMapSetting MapSetting;

    public IcMapSetting GetIcMapByMapLevel(int m_iId)
    {
        MapSetting = CGameWorld.GetSceneManager().GetMapSetting(m_iId);
        if (MapSetting == null)
        {
            return null;
        }
        else
        {
            return MapSetting;
        }
    }
}
