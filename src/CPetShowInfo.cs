/*
 * Holds one pet entry's icon and HP widgets, plus the runtime pet, its HP and its visibility,
 * which are kept out of the inspector.
 */
using UnityEngine;
using System;

[Serializable]
public class CPetShowInfo {
	public Transform m_oPetList;			// 宠物父节点
	public UITexture m_oPetIcon;			// 宠物图标
	public UISprite m_oPetHp;				// 宠物主加载节点
	public UISlider m_PetSli;				// 宠物血条减少
	[HideInInspector]public IcRole m_pPet;	// 宠物实例
	[HideInInspector] public int m_iHp;			// 宠物血量
	[HideInInspector] public bool m_bShow = true;	// 宠物是否显示
}
