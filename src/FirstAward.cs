/*
 * Holds one set of award data: a profession value and four item ids with their amounts.
 */
using UnityEngine;

public class FirstAward
{
	public int			m_profession;					//上几次登陆的职业类型
	public int[]		m_awardId = new int[4];			//道具id
	public int[]		m_awardNum = new int[4];		//道具数量
}
