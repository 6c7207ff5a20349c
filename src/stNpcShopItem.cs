/// <summary>
/// Plain shop item record: entry id, item id, quantity, money and category.
/// </summary>
public class stNpcShopItem
{
	public int iId;

	public int iItemId;

	public int iItemNum;

	public int iMoney;

	public int iCategory;
}
