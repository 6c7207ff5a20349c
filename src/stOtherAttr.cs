/// <summary>
/// Formats one attribute bonus as display text, looking up its definition through the item manager.
/// </summary>
public class stOtherAttr
{
	public string GetStrInfo()
	{
		string result = string.Empty;
		// An unknown attribute id yields an empty string.
		CIsObjectAttr cIsObjectAttr = CGameWorld.GetItemManager().FindObjectAttr(this.m_iAttrId);
		if (cIsObjectAttr == null)
		{
			return result;
		}
		// The all-fastness kind uses a fixed localized name. Other kinds take the role attribute
		// name by index.
		string attrName = (cIsObjectAttr.m_eAttrInfo != EAttrInfo.EAI_All_Fastness) ? CRoleDefine.GetRoleAttrString(cIsObjectAttr.m_iIndex) : Language.Get("ROLE_ALL_FASTNESS");
		// Open levels above 1 append the localized open-level note and gray the whole text, giving
		// name+25(note). Otherwise the result is just name+25.
		if (this.m_iOpenLvl > 1)
		{
			result = IcColorDB.GetColorFormatStr(IcColorDB.gray, string.Format("{0}+{1}({2})", attrName, this.m_iAttrNum, string.Format(Language.Get("StrengthOpenLvl"), this.m_iOpenLvl)));
		}
		else
		{
			result = string.Format("{0}+{1}", attrName, this.m_iAttrNum);
		}
		return result;
	}

	public int m_iOpenLvl;

	public int m_iAttrId;

	public int m_iAttrNum;
}
