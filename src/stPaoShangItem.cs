/// <summary>
/// Plain trade item record holding start and current prices, counts, style, item type, and two
/// further type codes.
/// </summary>
public class stPaoShangItem
{
	public int iStartMoney;

	public int iNowSellMoney;

	public int iNowBuyMoney;

	public int iStartNum;

	public int iNowSNum;

	public int iStyle;

	public int iItemTypeId;

	public int m_iDotype;

	public int m_iHuoBiType;
}
