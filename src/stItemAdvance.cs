/// <summary>
/// One row of the evolutionitem table: the item an advance gives, the skill it teaches and the
/// three materials it needs.
/// </summary>
public class stItemAdvance
{
    public int m_inumber;
    public int m_iItemId;
    public int m_iSkillId;
    public int m_iSkillLvl;
    public int[] m_iNeedItemId = new int[3];
    public int[] m_iNeedItemNum = new int[3];
    public int m_iPage;
}
