/// <summary>
/// Plain record of an index and a give-item id, with four item slots that start null.
/// </summary>
public class stCollExchangeInfo
{
	public int iIndex;

	public int iGiveItemId;

	public stItemInfo[] itemInfos = new stItemInfo[4];
}
