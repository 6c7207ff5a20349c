/// <summary>
/// Holds one map's configuration as public fields. IsStateAttr tests a bit mask against stateAttr,
/// and trimName returns name unchanged.
/// </summary>
public class IcMapSetting
{
    /// <summary>
    /// True when any bit of v is also set in stateAttr, so a v of 0 always gives false.
    /// </summary>
    public bool IsStateAttr(long v)
    {
        return (v & this.stateAttr) != 0L;
    }

    public string trimName
    {
        get
        {
            return this.name;
        }
    }

    public int id;

    public string name;

    public long stateAttr;

    public int m_iSmallMap;

    public int m_iBlockMap;

    public int m_iPreTaskSectId;

    public int m_iSurrect;

    public int m_iflyandUseItem;

    public bool m_bCanOpen;

    public int weather;

    public string path;

    public string streamedPath;

    public string fileName;

    public string sceneMusic;

    public int m_iPanelCeng;

    public int m_iLvlUpdate;
}
