/*
 * Decodes an award packet into two dictionaries, item id counts and typed values, then appends
 * both to a StringBuilder through CItemManager. ReadCmd clears earlier contents first, so each
 * call replaces the previous award instead of adding to it.
 */
using System.Collections.Generic;
using System.Text;

public class stGetAward
{
	private void Clear()
	{
		this.m_oValues.Clear();
		this.m_oItems.Clear();
	}

	/// <summary>
	/// Layout: a signed-byte item count followed by short id and short count pairs, then a
	/// signed-byte value count followed by signed-byte type and int value pairs. A null packet
	/// returns false after clearing.
	/// </summary>
	public bool ReadCmd(CG_CmdPacket pPacket)
	{
		this.Clear();
		if (pPacket == null)
		{
			return false;
		}
		sbyte b = pPacket.ReadSByte();
		int i = 0;
		// A negative count byte makes the loop run zero times.
		while (i < b)
		{
			short key = pPacket.ReadShort();
			short value = pPacket.ReadShort();
			// Dictionary.Add throws if an item id repeats within one packet.
			this.m_oItems.Add(key, value);
			i++;
		}
		b = pPacket.ReadSByte();
		for (i = 0; i < b; i++)
		{
			EAwardType eawardType = (EAwardType)pPacket.ReadSByte();
			// For an eAT_Begin entry no int is read, and the entry is dropped.
			if (eawardType != EAwardType.eAT_Begin)
			{
				int value2 = pPacket.ReadInt();
				this.m_oValues.Add(eawardType, value2);
			}
		}
		return true;
	}

	public void AppendStringBuilder(StringBuilder sb)
	{
		if (sb == null)
		{
			return;
		}
		// Typed values are appended before items.
		foreach (KeyValuePair<EAwardType, int> keyValuePair in this.m_oValues)
		{
			CItemManager.AppendStringBuilder(sb, (int)keyValuePair.Key, keyValuePair.Value);
		}
		foreach (KeyValuePair<short, short> keyValuePair2 in this.m_oItems)
		{
			CItemManager.AppendStringBuilder(sb, keyValuePair2.Key, keyValuePair2.Value);
		}
	}

	public Dictionary<EAwardType, int> m_oValues = new Dictionary<EAwardType, int>();

	public Dictionary<short, short> m_oItems = new Dictionary<short, short>();
}
