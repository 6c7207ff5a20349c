/*
 * Loads the equipment tables from CSV resources into dictionaries and serves lookups by id. Each
 * loader skips to the "yinku" keyword, reads a row count, and clears its dictionary. It then reads
 * that many rows field by field, moving to the next line after each row. A missing required field
 * returns false and keeps the rows read so far. Initialize loads the type table and then the
 * effect table, while the attribute show table loads only through its own method.
 */
using System.Collections.Generic;
using UnityEngine;

public class TEquipNode
{
	public int equipTypeId;				// 装备TypeId
	public string equipPath;
	public string equipName;
	public int equipPart;					// enum eAvatarCombine
	public int baseAction;

	public bool bSkinned;					// 随人物骨骼缩放
	public float scale;

	public string wavNormal;				// 挥舞声.
	public string wavDouble;				// 撞击声.
	public string wavMiss;					// 挥空声.
	public int attackRange;					// 攻击范围.
	public string effectBaseDir;
	public int equipAttr;					// 00000000 00000000 00000000 00000000
											// 字节说明
											// 0-3.enum eWeaponType					武器类
											// 4-8.enum eWeaponAttr
											// 9-11.enum eWeaponShowEffect
	public int missleId;					// 远程武器才有飞行物
	public int bindEffectId;				// 防具身上特殊法阵

	public TEquipNode()
	{
	}

	/// <summary>
	/// The back weapon and the bag always count as skinned, and right or left weapons count only
	/// when bSkinned is set. Every other part returns false.
	/// </summary>
	public bool IsSkinned()
	{
		if (equipPart == (int)eAvatarCombine.IPART_WEAPON_BACK || equipPart == (int)eAvatarCombine.IPART_BAG || ((equipPart == (int)eAvatarCombine.IPART_WEAPON_RIGHT || equipPart == (int)eAvatarCombine.IPART_WEAPON_LEFT) && bSkinned))
		{
			return true;
		}

		return false;
	}
}

public class TEquipAttrShow
{
	public int itemTypeId;
	public int itemAttr;
	public int itemLevel;
	public List<int> effectList;

	public TEquipAttrShow()
	{
	}
}

public class TShiZhuang
{
	public int id;
	public int[] typeTable = new int[(int)equip_type.MAXNUMS];

	public TShiZhuang()
	{
	}
}

public class TEquipSubList
{
	public List<TEquipSub> subList;

	public TEquipSubList()
	{
	}
}

/// <summary>
/// Holds one rank's effects for an equip type, as up to six pairs of effect id and actor node.
/// index keeps the 1-based rank read from the file.
/// </summary>
public class TEquipEffect
{
	public const int MAX_EFFECT_COUNT = 6;

	public int effectCount;
	public int index = 1;
	public int[] effectId = new int[MAX_EFFECT_COUNT];
	public int[] node = new int[MAX_EFFECT_COUNT];
}

public class IcEquipDataManage
{
	public const int MAX_EQUIP_EFFECT_RANK_COUNT = (6);

	public Dictionary<int, TEquipNode> m_equipDict = new Dictionary<int, TEquipNode>();
	public Dictionary<int, TEquipEffect[]> m_equipEffect = new Dictionary<int, TEquipEffect[]>();
	public Dictionary<int, TEquipAttrShow> m_equipShowDict = new Dictionary<int, TEquipAttrShow>();

	public IcEquipDataManage()
	{

	}

	public void ClearEquipData()
	{
		m_equipDict.Clear();
	}

	public bool LoadEquipData()
	{
		string csvResFile = "otherdata/attrres/equip/equiptype";

		IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(csvResFile, false);
		if (csvFile == null)
		{
			return false;
		}

		if (!csvFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
		{
			return false;
		}

		int rows;
		if (!csvFile.TextGetInt(out rows, IcCSVFile.NEXTLINE))
		{
			return false;
		}

		// Clearing comes only after the header reads succeed, so a missing file or bad header
		// keeps the previous table.
		ClearEquipData();

		for (int i = 0; i < rows; ++i)
		{
			int equipTypeId;
			// Each row's columns, in order, are: type id, path, name, skinned flag, scale, base
			// action, three sound names, and then attack range, attribute bits, missile id and
			// bind effect id.
			if (!csvFile.TextGetInt(out equipTypeId, IcCSVFile.NEXTWORD))
			{
				return false;
			}

			string equipPath;
			if (!csvFile.TextGetString(out equipPath, IcCSVFile.NEXTWORD))
			{
				return false;
			}

			string equipName;
			if (!csvFile.TextGetString(out equipName, IcCSVFile.NEXTWORD))
			{
				return false;
			}

			int bSkin;
			if (!csvFile.TextGetInt(out bSkin, IcCSVFile.NEXTWORD))
			{
				return false;
			}

			float scale;
			if (!csvFile.TextGetFloat(out scale, IcCSVFile.NEXTWORD))
			{
				return false;
			}

			int baseAction;
			if (!csvFile.TextGetInt(out baseAction, IcCSVFile.NEXTWORD))
			{
				return false;
			}

			TEquipNode node = new TEquipNode();

			string wavNormal;
			string wavDouble;
			string wavMiss;
			int attackRange;
			int attr;
			int missleId;
			int bindEffectId;

			if (!csvFile.TextGetString(out wavNormal, IcCSVFile.NEXTWORD))
			{
				return false;
			}

			if (!csvFile.TextGetString(out wavDouble, IcCSVFile.NEXTWORD))
			{
				return false;
			}

			if (!csvFile.TextGetString(out wavMiss, IcCSVFile.NEXTWORD))
			{
				return false;
			}

			// The last four integer columns are optional, and a failed read stores 0 instead of
			// aborting the load.
			if (!csvFile.TextGetInt(out attackRange, IcCSVFile.NEXTWORD))
			{
				attackRange = 0;
			}

			if (!csvFile.TextGetInt(out attr, IcCSVFile.NEXTWORD))
			{
				attr = 0;
			}

			if (!csvFile.TextGetInt(out missleId, IcCSVFile.NEXTWORD))
			{
				missleId = 0;
				node.missleId = 0;
			}

			else
			{
				node.missleId = missleId;
			}

			if (!csvFile.TextGetInt(out bindEffectId, IcCSVFile.NEXTWORD))
			{
				bindEffectId = 0;
				node.bindEffectId = 0;
			}
			else
			{
				node.bindEffectId = bindEffectId;
			}

			// The literal "NULL" in a sound column is stored as an empty string.
			if (!string.Equals(wavNormal, "NULL"))
			{
				node.wavNormal = wavNormal;
			}
			else
			{
				node.wavNormal = string.Empty;
			}

			if (!string.Equals(wavDouble, "NULL"))
			{
				node.wavDouble = wavDouble;
			}
			else
			{
				node.wavDouble = string.Empty;
			}

			if (!string.Equals(wavMiss, "NULL"))
			{
				node.wavMiss = wavMiss;
			}
			else
			{
				node.wavMiss = string.Empty;
			}

			node.effectBaseDir = string.Empty;

			node.equipPath = equipPath;
			node.equipName = equipName;
			node.equipTypeId = equipTypeId;
			node.baseAction = baseAction;
			node.attackRange = attackRange;
			node.equipAttr = attr;
			node.bSkinned = bSkin == 0 ? false : true;
			node.scale = scale;

			// A repeated type id overwrites the earlier row.
			m_equipDict[equipTypeId] = node;

			csvFile.NextLine();
		}

		return true;
	}

	public TEquipNode GetEquip(int id)
	{
		TEquipNode node;
		if (m_equipDict.TryGetValue(id, out node))
		{
			return node;
		}

		return null;
	}

	public void RemoveEquip(int id)
	{
		m_equipDict.Remove(id);
	}

	// 清除信息
	public void ClearEffectData()
	{
		m_equipEffect.Clear();
	}

	// 查询
	public TEquipEffect GetEffect(int equipTypeId, int effectRank)
	{
		// Ranks are 1-based from 1 to 6 and map to array index rank - 1. Ranks never loaded give
		// null.
		if (effectRank < 1 || effectRank > MAX_EQUIP_EFFECT_RANK_COUNT)
		{
			return null;
		}

		TEquipEffect[] row = null;
		m_equipEffect.TryGetValue(equipTypeId, out row);
		if (row != null)
		{
			return row[effectRank - 1];
		}

		return null;
	}

	public bool LoadEquipEffect()
	{
		string csvResFile = "otherdata/attrres/equip/equipeffect";

		IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(csvResFile, false);
		if (csvFile == null)
		{
			return false;
		}

		if (!csvFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
		{
			return false;
		}

		int count;
		if (!csvFile.TextGetInt(out count, IcCSVFile.NEXTWORD))
		{
			return false;
		}

		int modLevel;
		if (!csvFile.TextGetInt(out modLevel, IcCSVFile.NEXTLINE))
		{
			return false;
		}

		ClearEffectData();

		for (int i = 0; i < count; ++i)
		{
			int equipTypeId;
			if (!csvFile.TextGetInt(out equipTypeId, IcCSVFile.NEXTWORD))
			{
				return false;
			}

			int rank;
			if (!csvFile.TextGetInt(out rank, IcCSVFile.NEXTWORD))
			{
				return false;
			}

			TEquipEffect[] row;
			m_equipEffect.TryGetValue(equipTypeId, out row);
			// A six-slot row is created the first time each type id is seen, and a repeated type
			// and rank overwrites the earlier slot.
			if (row == null)
			{
				row = new TEquipEffect[MAX_EQUIP_EFFECT_RANK_COUNT];
				m_equipEffect.Add(equipTypeId, row);
			}

			int effectCount;
			if (!csvFile.TextGetInt(out effectCount, IcCSVFile.NEXTWORD))
			{
				return false;
			}

			// File ranks must lie in 1..6, the same range GetEffect accepts. A count below 1
			// leaves that rank null.
			if (effectCount < 1)
			{
				row[rank - 1] = null;
			}
			else
			{
				TEquipEffect node = new TEquipEffect();
				node.index = rank;
				row[rank - 1] = node;

				// At most six effect pairs are stored, and only that many pairs are read from the
				// line.
				if (effectCount > TEquipEffect.MAX_EFFECT_COUNT)
				{
					effectCount = TEquipEffect.MAX_EFFECT_COUNT;
				}
				node.effectCount = effectCount;

				for (int j = 0; j < effectCount; ++j)
				{
					int effectId;
					if (!csvFile.TextGetInt(out effectId, IcCSVFile.NEXTWORD))
					{
						return false;
					}

					int effectNode;
					if (!csvFile.TextGetInt(out effectNode, IcCSVFile.NEXTWORD))
					{
						return false;
					}

					// A node outside the eActorNode range falls back to node 0.
					if (effectNode < 0 || effectNode >= (int)eActorNode.max)
					{
						effectNode = 0;
					}

					node.effectId[j] = effectId;
					node.node[j] = effectNode;
				}
			}

			csvFile.NextLine();
		}

		return true;
	}

	public TEquipAttrShow GetEquipAttrShow(int itemTypeId, int itemAttr, int itemLevel)
	{
		int key = GetEquipAttrShowKey(itemTypeId, itemAttr, itemLevel);

		TEquipAttrShow row;
		if (m_equipShowDict.TryGetValue(key, out row))
		{
			return row;
		}

		return null;
	}

	public bool LoadEquipAttrShow()
	{
		string csvResFile = "otherdata/attrres/equip/equipattrshow";

		IcCSVFile csvFile = CGameWorld.GetResources().GetCSVFile(csvResFile, false);
		if (csvFile == null)
		{
			return false;
		}

		if (!csvFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
		{
			return false;
		}

		int rows;
		if (!csvFile.TextGetInt(out rows, IcCSVFile.NEXTLINE))
		{
			return false;
		}

		m_equipShowDict.Clear();

		for (int i = 0; i < rows; ++i)
		{
			int itemTypeId;
			if (!csvFile.TextGetInt(out itemTypeId, IcCSVFile.NEXTWORD))
			{
				return false;
			}

			int itemAttr;
			if (!csvFile.TextGetInt(out itemAttr, IcCSVFile.NEXTWORD))
			{
				return false;
			}

			int itemLevel;
			if (!csvFile.TextGetInt(out itemLevel, IcCSVFile.NEXTWORD))
			{
				return false;
			}

			int effectId;
			if (!csvFile.TextGetInt(out effectId, IcCSVFile.NEXTWORD))
			{
				return false;
			}

			// Rows sharing a type, attribute and level gather their effect ids into one list, in
			// file order.
			TEquipAttrShow itemEffect = GetEquipAttrShow(itemTypeId, itemAttr, itemLevel);
			if (itemEffect != null)
			{
				itemEffect.effectList.Add(effectId);
			}
			else
			{
				int key = GetEquipAttrShowKey(itemTypeId, itemAttr, itemLevel);
				TEquipAttrShow newEffect = new TEquipAttrShow();
				newEffect.effectList = new List<int>();
				m_equipShowDict[key] = newEffect;
				m_equipShowDict[key].itemAttr = itemAttr;
				m_equipShowDict[key].itemLevel = itemLevel;
				m_equipShowDict[key].itemTypeId = itemTypeId;
				m_equipShowDict[key].effectList.Add(effectId);
			}

			csvFile.NextLine();
		}

		return true;
	}

	/// <summary>
	/// Packs the level above bit 24, the attribute into bits 16 to 23 and the type id into the low
	/// 16 bits. For example, level 3, attribute 2 and type 1001 give ((3 &lt;&lt; 8 | 2) &lt;&lt;
	/// 16) | 1001 = 50463721. A type id of 65536 or more, or an attribute of 256 or more, spills
	/// into the fields above it.
	/// </summary>
	public int GetEquipAttrShowKey(int itemTypeId, int itemAttr, int itemLevel)
	{
		int key = itemLevel;

		key <<= 8;
		key |= itemAttr;

		key <<= 16;
		key |= itemTypeId;

		return key;
	}

	public bool CanReplaceBySet(int id)
	{
		// Unknown ids return true, and only a set EWP_NOTAUTOREPLACE bit in equipAttr returns
		// false.
		TEquipNode node = GetEquip(id);
		if (node != null && (node.equipAttr & (int)(eWeaponAttr.EWP_NOTAUTOREPLACE)) > 0)
		{
			return false;
		}

		return true;
	}

	public bool Initialize()
	{
		// Stops at the first failing loader, so the effect table is not loaded when the type table
		// fails.
		if (!LoadEquipData())
		{
			return false;
		}

		if (!LoadEquipEffect())
		{
			return false;
		}

		return true;
	}

}
