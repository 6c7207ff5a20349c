/*
 * VIP level record of experience, an attribute, an effect count and color. Its award package is
 * created fresh on construction.
 */
using UnityEngine;

public class stVipLevel
{
	public stVipLevel()
	{
		this.m_stAward = new stVipLvlPkg();
	}

	public int m_iVipExp;

	public int m_iAttr1;

	public stVipLvlPkg m_stAward;

	public int m_iEffectCount;

	public Color m_effectColor;
}
