/// <summary>
/// Plain record of a coefficient, an item id and an item count.
/// </summary>
public class stPolishedInfo
{
	public int m_iCoef;

	public int m_iItemId;

	public int m_iItemCount;
}
