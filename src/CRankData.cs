/*
 * Holds one row of a ranking list and fills it from a network packet in ReadInfo, whose read order
 * and field widths must match the packet's layout.
 */
using UnityEngine;

public class CRankData  {

	public int		m_iTypeId;
	public string	m_szName = string.Empty;
	
	public int		m_iMoney;
	public int		m_iLvl;
	public int      m_iZhanLi;
	public int		m_iPhyle;
	public int      m_VipLvl;
	public int      m_iRongyu;
	
	public void ReadInfo(CG_CmdPacket pPacket)
	{
		m_iTypeId = pPacket.ReadShort();
		m_szName = pPacket.ReadString();
		m_iLvl = pPacket.ReadShort();
		m_iMoney = pPacket.ReadInt();
		m_iZhanLi = pPacket.ReadInt();
		m_iPhyle = pPacket.ReadInt();
		m_VipLvl = pPacket.ReadByte();
		m_iRongyu = pPacket.ReadInt();
		
	}
}
