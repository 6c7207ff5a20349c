/*
 * Drives a three-slot item panel in which slot 0 holds the main item, slot 1 the absorbed item and
 * slot 2 an optional material. Clicks on the slot buttons go through TriggerButtonEvent, which
 * records the slot in m_iSelIndex and a list filter, loads the selection prefab once, and opens it
 * through ShowItemList. Picks come back through OnSelItemCallBack, which writes m_itemCobjs at
 * m_iSelIndex and then refreshes the info views, the preview, the coin cost and the ran display.
 * The action button checks the slots and runs the local TryXiShouItem check before it sends a
 * request packet. SetStartInfo can fill slots 0 and 1 in advance from the equipped weapon and a
 * recorded item.
 */
using System;
using System.Collections;
using UnityEngine;

public class IcCastXiShouUI : MonoBehaviour
{
	/// <summary>
	/// Each value equals an index into m_allButtons and the index registered in InitButtons, so the
	/// order must match the serialized buttons. EBT_Button_Max equals 4, the same as
	/// MAX_BUTTON_NUM.
	/// </summary>
	private enum Button_type
	{
		EBT_SelEquip,
		EBT_SelXiShouEquip,
		EBT_SelXiShouMat,
		EBT_XiShouButton,
		EBT_Button_Max
	}

	private const int MAX_BUTTON_NUM = 4;

	private const int MAX_SLOT_NUM = 3;

	[SerializeField]
	private GameObject[] m_allButtons = new GameObject[4];

	/// <summary>
	/// -1 means no slot is chosen. ShowItemList, OnSelItemCallBack and IsSelectCrystal ignore any
	/// value outside 0..2, including the 3 set by the action button.
	/// </summary>
	private int m_iSelIndex = -1;

	[SerializeField]
	private UILabel[] m_oTextLabs = new UILabel[4];

	private const int MAX_LABCOUNT = 4;

	[SerializeField]
	private GameObject m_GuizeBtn;

	[SerializeField]
	private UITexture m_topBgTex;

	/// <summary>
	/// Holds the result of GetTmpPic in SetPic. OnDestroy unloads the texture only when this is
	/// false.
	/// </summary>
	private bool m_bloadingBgUpdate;

	[SerializeField]
	private UILabel m_guizeLab;

	[SerializeField]
	private UILabel m_XishouLab;

	private GameObject m_itemSlot;

	/// <summary>
	/// Indexed like m_itemCobjs. Only the slot-2 icon is ever made visible; slots 0 and 1 are shown
	/// through m_weaponInfo.
	/// </summary>
	private IcSlot[] m_slots = new IcSlot[3];

	[SerializeField]
	private IcSelectWeaponInfoUI[] m_weaponInfo = new IcSelectWeaponInfoUI[2];

	/// <summary>
	/// Index 0 is the main item, 1 the absorbed item and 2 the material. Slot 1 can only be chosen
	/// once slot 0 is filled, and slot 2 once slots 0 and 1 are filled.
	/// </summary>
	private CIsObject[] m_itemCobjs = new CIsObject[3];

	[SerializeField]
	private string m_assetPath;

	[SerializeField]
	private GameObject m_listParent;

	/// <summary>
	/// Stays null until the async load finishes. LoadAsset uses that to decide between loading and
	/// showing the list.
	/// </summary>
	private GameObject m_selItemInfoPrefab;

	private EFilterType m_filter;

	private EIsType m_eType;

	private CIsObject m_selCobj;

	[SerializeField]
	private GameObject m_itemInfoParent;

	private GameObject m_itemInfo;

	private IcEffectFixPosition m_pBtnEffect;

	[SerializeField]
	private GameObject m_ranDianObj;

	[SerializeField]
	private UILabel m_radianLab;

	[SerializeField]
	private UISlider m_RandianExpSli;

	[SerializeField]
	private UILabel m_RandianExpLab;

	[SerializeField]
	private GameObject m_effectParent;

	[SerializeField]
	private IcSelectWeaponInfoUI m_newWeaponInfo;

	[SerializeField]
	private UILabel m_coinNum;

	[SerializeField]
	private GameObject m_ranDianParent;

	[SerializeField]
	private UIAtlas m_ranAtlas;

	[SerializeField]
	private UIFont m_font;

	/// <summary>
	/// A negative spacing makes neighbouring ran sprites overlap. With a sprite width of 40, each
	/// sprite starts 20 units after the previous one.
	/// </summary>
	private const int RANDIAN_SPACING = -20;

	/// <summary>
	/// Every slot button registers its own index, so a single handler serves all of them. The rules
	/// button uses plain onClick with index -1.
	/// </summary>
	private void InitButtons()
	{
		for (int i = 0; i < 4; i++)
		{
			if (this.m_allButtons[i] != null)
			{
				UIEventListener.Get(this.m_allButtons[i], i).onClickIndex += new UIEventListener.VoidDelegateIndex(this.TriggerButtonEvent);
			}
		}
		UIEventListener.Get(this.m_GuizeBtn, -1).onClick += new UIEventListener.VoidDelegate(this.GuizeClick);
	}

	/// <summary>
	/// Delegates built from the same target and method compare equal, so these -= calls detach the
	/// handlers added in InitButtons.
	/// </summary>
	private void OnDestroy()
	{
		for (int i = 0; i < 4; i++)
		{
			if (this.m_allButtons[i] != null)
			{
				UIEventListener.Get(this.m_allButtons[i], i).onClickIndex -= new UIEventListener.VoidDelegateIndex(this.TriggerButtonEvent);
			}
		}
		UIEventListener.Get(this.m_GuizeBtn, -1).onClick -= new UIEventListener.VoidDelegate(this.GuizeClick);
		if (this.m_topBgTex != null)
		{
			if (!this.m_bloadingBgUpdate)
			{
				// The texture is unloaded only when GetTmpPic returned false. The reference is
				// cleared in both cases.
				Resources.UnloadAsset(this.m_topBgTex.mainTexture);
			}
			this.m_topBgTex.mainTexture = null;
			this.m_topBgTex = null;
		}
	}

	private void GuizeClick(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		// The format produces "otherdata/lua/rule/5".
		string fileName = string.Format("otherdata/lua/rule/{0}", 5);
		IcLuaEngine.ExecLuaFile(fileName);
	}

	/// <summary>
	/// Returns the main item in slot 0, or null when that slot is empty.
	/// </summary>
	public CIsObject GetXuanzheObj()
	{
		if (this.m_itemCobjs[0] != null)
		{
			return this.m_itemCobjs[0];
		}
		return null;
	}

	/// <summary>
	/// Each branch sets m_iSelIndex, m_filter and m_eType before calling LoadAsset, because
	/// ShowItemList reads all three. Only the material branch passes true, which switches SetItems
	/// to mode 2.
	/// </summary>
	private void TriggerButtonEvent(GameObject go, int iIndex)
	{
		IcCastXiShouUI.Button_type button_type = (IcCastXiShouUI.Button_type)iIndex;
		switch (button_type)
		{
		case IcCastXiShouUI.Button_type.EBT_SelEquip:
			this.m_iSelIndex = iIndex;
			this.m_filter = EFilterType.EFT_CZ_XiShouType;
			this.m_eType = EIsType.EIS_Error;
			this.LoadAsset(false);
			break;
		case IcCastXiShouUI.Button_type.EBT_SelXiShouEquip:
		{
			int slot = 0;
			// If slot 0 is empty, the method returns before m_iSelIndex changes, so the previous
			// selection index stays in effect.
			if (this.m_itemCobjs[slot] == null)
			{
				IcMessageQueue.PushMessage(Language.Get("XishouChooseXishouItem"));
				return;
			}
			this.m_iSelIndex = iIndex;
			this.m_filter = EFilterType.EFT_CZ_BeiXiShouType;
			this.m_eType = EIsType.EIS_Error;
			this.LoadAsset(false);
			break;
		}
		case IcCastXiShouUI.Button_type.EBT_SelXiShouMat:
		{
			int slot = 0;
			if (this.m_itemCobjs[slot] == null)
			{
				IcMessageQueue.PushMessage(Language.Get("XishouChooseXishouItem"));
				return;
			}
			slot = 1;
			if (this.m_itemCobjs[slot] == null)
			{
				IcMessageQueue.PushMessage(Language.Get("XishouChooseByXishouItem"));
				return;
			}
			this.m_iSelIndex = iIndex;
			this.m_filter = EFilterType.EFT_CZ_XiShouMat;
			this.m_eType = EIsType.EIS_Error;
			this.LoadAsset(true);
			break;
		}
		case IcCastXiShouUI.Button_type.EBT_XiShouButton:
			// Index 3 is outside 0..2, so later panel callbacks return early until a slot button
			// is clicked again.
			this.m_iSelIndex = iIndex;
			this.TriggerXiShouEvent();
			break;
		}
	}

	/// <summary>
	/// The main item and a non-zero absorbed id are required, while the material id may be 0. The
	/// packet carries a short command, a byte subcommand and four ints: main id, m_iEquidIn,
	/// absorbed id and material id.
	/// </summary>
	private void TriggerXiShouEvent()
	{
		CIsObject mainObj = this.m_itemCobjs[0];
		if (mainObj == null)
		{
			IcMessageQueue.PushMessage(Language.Get("XishouChooseXishouItem"));
			return;
		}
		CIsObject absorbedObj = this.m_itemCobjs[1];
		// An absorbed item whose m_oId is 0 is rejected the same way as an empty slot.
		int absorbedId = (absorbedObj == null) ? 0 : ((int)absorbedObj.m_oId);
		if (absorbedId == 0)
		{
			IcMessageQueue.PushMessage(Language.Get("XishouChooseByXishouItem"));
			return;
		}
		CIsObject materialObj = this.m_itemCobjs[2];
		int materialId = (materialObj == null) ? 0 : ((int)materialObj.m_oId);
		int iEquidIn = -1;
		iEquidIn = mainObj.m_oData.m_iEquidIn;
		// Nothing is sent unless the item manager's local check returns true.
		if (CGameWorld.GetItemManager().TryXiShouItem((int)mainObj.m_oId, iEquidIn, absorbedId, materialId))
		{
			CNet mapNet = CGameWorld.GetApp().MapNet;
			if (mapNet != null)
			{
				CG_CmdPacket packet = mapNet.BeginWrite();
				if (packet != null)
				{
					packet.WriteShort(CmdDefine.c2r_do_item);
					packet.WriteByte(CmdDefine.CMD_ITEM_XISHOU);
					packet.WriteInt((int)mainObj.m_oId);
					packet.WriteInt(iEquidIn);
					packet.WriteInt(absorbedId);
					packet.WriteInt(materialId);
					mapNet.Send(packet);
				}
			}
		}
	}

	/// <summary>
	/// Writes the same packet as TriggerXiShouEvent without the checks. Slot 0 must be filled
	/// because mainObj is dereferenced without a null check.
	/// </summary>
	private void Sure(params object[] arge)
	{
		CIsObject mainObj = this.m_itemCobjs[0];
		CIsObject absorbedObj = this.m_itemCobjs[1];
		int absorbedId = (absorbedObj == null) ? 0 : ((int)absorbedObj.m_oId);
		CIsObject materialObj = this.m_itemCobjs[2];
		int materialId = (materialObj == null) ? 0 : ((int)materialObj.m_oId);
		CNet mapNet = CGameWorld.GetApp().MapNet;
		if (mapNet != null)
		{
			CG_CmdPacket packet = mapNet.BeginWrite();
			if (packet != null)
			{
				packet.WriteShort(CmdDefine.c2r_do_item);
				packet.WriteByte(CmdDefine.CMD_ITEM_XISHOU);
				packet.WriteInt((int)mainObj.m_oId);
				packet.WriteInt(mainObj.m_oData.m_iEquidIn);
				packet.WriteInt(absorbedId);
				packet.WriteInt(materialId);
				mapNet.Send(packet);
			}
		}
	}

	/// <summary>
	/// Sets up buttons, labels and the background. The slots are filled separately through
	/// SetStartInfo.
	/// </summary>
	private void Start()
	{
		this.InitButtons();
		this.InitLabs();
		this.SetPic();
	}

	public void SetStartInfo()
	{
		this.InitItemSlots();
	}

	private void SetPic()
	{
		this.m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Active/bg_008", this.m_topBgTex);
	}

	private void InitLabs()
	{
		for (int i = 0; i < 4; i++)
		{
			// Labels 0 to 2 use the keys "Xishou_0" to "Xishou_2". Label 3 gets "Xishou_3" first
			// and is then overwritten with "Lightlife".
			this.m_oTextLabs[i].text = Language.Get("Xishou_" + i);
			if (i == 3)
			{
				this.m_oTextLabs[i].text = Language.Get("Lightlife");
			}
		}
		this.m_guizeLab.text = Language.Get("TextBtnRules");
		this.m_XishouLab.text = Language.Get("TextBtnAbsorb");
	}

	/// <summary>
	/// Creates the hidden, disabled slot icons under buttons 0 to 2, skipping any that already
	/// exist. It then takes the recorded role, or the main role if none is recorded, and reads its
	/// weapon. The weapon is preloaded into slot 0 only when attribute 2 equals 6.
	/// </summary>
	private void InitItemSlots()
	{
		this.m_itemSlot = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
		if (this.m_itemSlot != null)
		{
			for (int i = 0; i < 3; i++)
			{
				if (!(this.m_allButtons[i] == null))
				{
					if (!(this.m_slots[i] != null))
					{
						GameObject slotObj = CUtil.AddChild(this.m_allButtons[i], this.m_itemSlot, false);
						if (slotObj != null)
						{
							this.m_slots[i] = slotObj.GetComponent<IcSlot>();
							if (this.m_slots[i] != null)
							{
								this.m_slots[i].gameObject.SetActive(false);
								this.m_slots[i].IsEnable = false;
							}
						}
					}
				}
			}
		}
		IcRole role = IcCommonUIManager.Instance.m_czRecordRole;
		if (role == null)
		{
			role = CGameWorld.MainRole();
		}
		CIsEquipmentBox equipBox = role.GetEquipBox();
		if (equipBox == null)
		{
			return;
		}
		CIsObject weapon = equipBox.FindPetItemByPort(EEquipPart.EEP_Weapon);
		if (weapon == null)
		{
			return;
		}
		if (weapon.m_oData.GetAttr(2) != 6)
		{
			return;
		}
		// The weapon is stored even when m_slots[0] is missing. In that case the equip stamp and
		// the callback below are skipped.
		this.m_itemCobjs[0] = weapon;
		if (this.m_slots[0] != null)
		{
			if (role == CGameWorld.MainRole())
			{
				if (weapon == null)
				{
					return;
				}
				// The main role's item is stamped 0, and any other role's item gets that role's
				// m_iDataId. This value is later written into the packet.
				weapon.m_oData.m_iEquidIn = 0;
			}
			else
			{
				weapon.m_oData.m_iEquidIn = role.m_iDataId;
			}
			this.m_iSelIndex = 0;
			// m_iSelIndex has to be set first because OnSelItemCallBack writes into m_itemCobjs at
			// that index.
			this.OnSelItemCallBack(weapon, true);
		}
		if (IcCommonUIManager.Instance.m_czRecordCobj != null)
		{
			CIsObject czRecordCobj = IcCommonUIManager.Instance.m_czRecordCobj;
			if (czRecordCobj != null && czRecordCobj != weapon)
			{
				int kind = czRecordCobj.m_oData.GetAttr(2);
				// The recorded item goes into slot 1 only if it is not the weapon and its
				// attribute 2 is not 6.
				if (kind != 6)
				{
					this.m_itemCobjs[1] = czRecordCobj;
					this.m_iSelIndex = 1;
					this.OnSelItemCallBack(czRecordCobj, true);
				}
			}
		}
		// Shows the start hint for whichever of slots 0 and 1 is still empty.
		for (int j = 0; j < this.m_weaponInfo.Length; j++)
		{
			if (this.m_itemCobjs[j] != null)
			{
				this.m_weaponInfo[j].ShowStartTishiInfo(false);
			}
			else
			{
				this.m_weaponInfo[j].ShowStartTishiInfo(true);
			}
		}
	}

	/// <summary>
	/// The first call adds an IcAsyncAssetUI loader to m_listParent, and OnCallBack shows the list
	/// once the prefab arrives. Later calls show the list immediately.
	/// </summary>
	private void LoadAsset(bool isDaoju = false)
	{
		if (this.m_selItemInfoPrefab == null)
		{
			IcAsyncAssetUI loader = this.m_listParent.AddComponent<IcAsyncAssetUI>();
			if (loader != null)
			{
				loader.AddCallBack(new IcAsyncAssetUI.OnCallBack(this.OnCallBack));
				loader.AsyncLoadUIAsset(this.m_listParent, this.m_assetPath, "prefab");
			}
		}
		else
		{
			this.ShowItemList(isDaoju);
		}
	}

	private void OnCallBack(UnityEngine.Object asset)
	{
		this.m_selItemInfoPrefab = (asset as GameObject);
		this.ShowItemList(false);
	}

	/// <summary>
	/// Rebuilds the list from scratch: old children are deleted, then one panel is instantiated and
	/// wired back to OnSelItemCallBack.
	/// </summary>
	private void ShowItemList(bool isDaoju = false)
	{
		if (this.m_iSelIndex < 0 || this.m_iSelIndex > 2)
		{
			return;
		}
		if (this.m_listParent == null || this.m_selItemInfoPrefab == null)
		{
			return;
		}
		this.m_selCobj = this.m_itemCobjs[this.m_iSelIndex];
		CUtil.DeleteAllChildren(this.m_listParent);
		GameObject panelObj = CUtil.AddChild(this.m_listParent, this.m_selItemInfoPrefab, false);
		if (panelObj == null)
		{
			return;
		}
		IcSelectItemPanel panel = panelObj.GetComponent<IcSelectItemPanel>();
		if (panel != null)
		{
			// This passes the slot's own item, so it is true whenever the slot is filled. An empty
			// slot gives a null m_selCobj and therefore false.
			bool isSelected = this.IsSelectCrystal(this.m_selCobj);
			if (isDaoju)
			{
				panel.SetItems(this.m_filter, this.m_eType, this.m_selCobj, 2, isSelected, 0, 0);
			}
			else
			{
				if (this.m_iSelIndex == 1)
				{
					// When choosing the absorbed item, the panel is also given the main item.
					panel.ShowChooseItem(this.m_itemCobjs[0]);
				}
				panel.SetItems(this.m_filter, this.m_eType, this.m_selCobj, 1, isSelected, 0, 0);
			}
			panel.AddCallBack(new IcSelectItemPanel.OnSelItemCallBack(this.OnSelItemCallBack));
		}
	}

	/// <summary>
	/// bSel false means the item is being removed from the slot. Afterwards the slot hint, the
	/// views, the preview and the cost are refreshed for the slot in m_iSelIndex.
	/// </summary>
	private void OnSelItemCallBack(CIsObject cObj, bool bSel)
	{
		if (cObj == null)
		{
			return;
		}
		if (this.m_iSelIndex < 0 || this.m_iSelIndex > 2)
		{
			return;
		}
		// Slot 0 cannot be cleared while slot 1 or 2 still holds an item, and the user is shown a
		// message instead.
		if (this.m_iSelIndex == 0 && !bSel)
		{
			for (int i = 1; i < 3; i++)
			{
				if (this.m_itemCobjs[i] != null)
				{
					IcMessageQueue.PushMessage(Language.Get("XishouUnloadFirst"));
					return;
				}
			}
		}
		// For example, picking item A for slot 2 with bSel true stores A, while the same call with
		// bSel false stores null.
		this.m_itemCobjs[this.m_iSelIndex] = ((!bSel) ? null : cObj);
		if (this.m_iSelIndex < this.m_weaponInfo.Length)
		{
			if (this.m_itemCobjs[this.m_iSelIndex] == null)
			{
				this.m_weaponInfo[this.m_iSelIndex].ShowStartTishiInfo(true);
			}
			else
			{
				this.m_weaponInfo[this.m_iSelIndex].ShowStartTishiInfo(false);
			}
		}
		if (this.m_slots[this.m_iSelIndex] != null && this.m_iSelIndex == 2)
		{
			this.m_slots[this.m_iSelIndex].gameObject.SetActive(bSel);
			this.m_slots[this.m_iSelIndex].ServedObj = cObj;
		}
		switch (this.m_iSelIndex)
		{
		case 0:
			if (this.m_weaponInfo[this.m_iSelIndex] != null)
			{
				if (bSel)
				{
					// The new-item view is given slot 0's item as its baseline through
					// SetOldItemInfo.
					this.m_newWeaponInfo.SetOldItemInfo(cObj);
					this.m_weaponInfo[this.m_iSelIndex].SetItemInfo(cObj, false);
				}
				else
				{
					this.m_weaponInfo[this.m_iSelIndex].ClearItemInfo();
					this.m_ranDianObj.gameObject.SetActive(false);
				}
			}
			break;
		case 1:
			if (this.m_weaponInfo[this.m_iSelIndex] != null)
			{
				if (bSel)
				{
					this.m_weaponInfo[this.m_iSelIndex].SetItemInfo(cObj, false);
				}
				else
				{
					this.m_weaponInfo[this.m_iSelIndex].ClearItemInfo();
				}
			}
			// Each change to slot 1 schedules another delayed button effect.
			base.StartCoroutine(this.waittime());
			break;
		}
		this.UpdateItemInfo(cObj, bSel);
	}

	/// <summary>
	/// Waits m_iDelayTime seconds, then hands the stored effect to AddbuttonEffect on the action
	/// button and keeps the effect it returns.
	/// </summary>
	private IEnumerator waittime()
	{
		yield return new WaitForSeconds(IcCommonUIManager.Instance.m_iDelayTime);
		this.m_pBtnEffect = CGameWorld.GetApp().AddbuttonEffect(this.m_pBtnEffect, this.m_allButtons[3], 1f);
		yield break;
	}

	/// <summary>
	/// Works like SetRandian, but hides the ran display when attribute 2 is not 6. It also adds 14
	/// to each sprite's depth instead of setting it, and shifts the labels by 20 or 15.
	/// </summary>
	private void ShowRandian(CIsObject cObj)
	{
		if (cObj == null)
		{
			return;
		}
		CIsItem item = cObj.QueryItem();
		if (item == null)
		{
			return;
		}
		CIsData data = cObj.QueryData();
		if (data == null)
		{
			return;
		}
		if (data.GetAttr(2) != 6)
		{
			this.m_ranDianObj.SetActive(false);
			return;
		}
		this.m_ranDianObj.SetActive(true);
		CUtil.DeleteAllChildren(this.m_ranDianParent);
		int count = data.GetAttr(6);
		int offsetX = 0;
		UISprite sprite = NGUITools.AddSprite(this.m_ranDianParent, this.m_ranAtlas, "ran_00");
		if (sprite != null)
		{
			sprite.pivot = UIWidget.Pivot.Left;
			sprite.cachedTransform.localPosition = new Vector3(offsetX, 0f, 0f);
			sprite.MakePixelPerfect();
			UISpriteAnimation animation = sprite.gameObject.AddComponent<UISpriteAnimation>();
			if (animation != null)
			{
				animation.framesPerSecond = 10;
				animation.namePrefix = "ran_";
			}
			offsetX = sprite.width + RANDIAN_SPACING;
			sprite.depth += 14;
			if (count < 1)
			{
				UILabel label = NGUITools.AddUILabel(this.m_ranDianParent, this.m_font);
				if (label != null)
				{
					label.pivot = UIWidget.Pivot.Left;
					label.cachedTransform.localPosition = new Vector3(offsetX + 20, 0f, 0f);
					label.text = string.Format("x{0}", 0);
					label.depth = 14;
				}
			}
			else if (count < 6)
			{
				for (int i = 1; i < count; i++)
				{
					sprite = NGUITools.AddSprite(this.m_ranDianParent, this.m_ranAtlas, "ran_00");
					if (sprite != null)
					{
						sprite.pivot = UIWidget.Pivot.Left;
						sprite.cachedTransform.localPosition = new Vector3(offsetX, 0f, 0f);
						sprite.MakePixelPerfect();
						sprite.depth += 14;
						animation = sprite.gameObject.AddComponent<UISpriteAnimation>();
						if (animation != null)
						{
							animation.framesPerSecond = 10;
							animation.namePrefix = "ran_";
						}
						offsetX = (sprite.width + RANDIAN_SPACING) * (i + 1);
					}
				}
			}
			else
			{
				UILabel label = NGUITools.AddUILabel(this.m_ranDianParent, this.m_font);
				if (label != null)
				{
					label.pivot = UIWidget.Pivot.Left;
					label.cachedTransform.localPosition = new Vector3(offsetX + 15, 0f, 0f);
					label.text = string.Format("x{0}", count);
					label.depth += 14;
				}
			}
		}
		// Level is capped at 19 so it can be used as an index into g_iChengZhangExp. The bar is
		// updated only when maxExp is above 0, which avoids dividing by zero.
		int level = data.GetAttr(1);
		if (level >= 20)
		{
			level = 19;
		}
		int exp = data.GetAttr(5);
		int maxExp = CGameWorld.GetItemManager().g_iChengZhangExp[level];
		if (maxExp > 0)
		{
			this.m_RandianExpSli.value = exp / (float)maxExp;
			this.m_RandianExpLab.text = string.Format("{0}/{1}", exp, maxExp);
		}
	}

	/// <summary>
	/// Plays effect 5006 at m_effectParent and parents it there, so Destoryeffect, which deletes
	/// that parent's children, also removes the effect.
	/// </summary>
	public void RefreshXiShouResult()
	{
		IcEffectFixPosition effect = CGameWorld.GetEffectManager().AddEffectPosition(5006, this.m_effectParent.transform.position, 2f, Quaternion.identity);
		if (effect != null)
		{
			effect.CreateEffect();
			effect.SetParant(this.m_effectParent.transform, true, true);
			effect.SetScale(1f);
			effect.PlayEffect();
		}
	}

	private void Destoryeffect()
	{
		CUtil.DeleteAllChildren(this.m_effectParent);
	}

	/// <summary>
	/// Shows pObj in the slot-0 view without changing m_itemCobjs[0]. It then empties slots 1 and
	/// 2, including their objects, icons, views and preview, and recomputes everything with bSel
	/// true.
	/// </summary>
	public void UpdateItemInfo(CIsObject pObj)
	{
		CIsObject target = pObj;
		if (target == null)
		{
			return;
		}
		int slot = 0;
		if (this.m_weaponInfo[slot] != null)
		{
			this.m_weaponInfo[slot].SetItemInfo(pObj, false);
		}
		slot = 1;
		this.m_itemCobjs[slot] = null;
		if (this.m_slots[slot] != null)
		{
			this.m_slots[slot].gameObject.SetActive(false);
			this.m_slots[slot].ServedObj = null;
			this.m_weaponInfo[slot].ShowStartTishiInfo(true);
		}
		if (this.m_weaponInfo[slot] != null)
		{
			this.m_weaponInfo[slot].ClearItemInfo();
		}
		if (this.m_newWeaponInfo != null)
		{
			this.m_newWeaponInfo.ClearItemInfo();
		}
		slot = 2;
		this.m_itemCobjs[slot] = null;
		if (this.m_slots[slot] != null)
		{
			this.m_slots[slot].gameObject.SetActive(false);
			this.m_slots[slot].ServedObj = null;
		}
		this.UpdateItemInfo(target, true);
	}

	/// <summary>
	/// Called at the start of every UpdateItemInfo, so a removal leaves the info, the ran sprites
	/// and the cost text empty.
	/// </summary>
	private void ClearInfo()
	{
		if (this.m_itemInfoParent != null)
		{
			CUtil.DeleteAllChildren(this.m_itemInfoParent);
		}
		if (this.m_ranDianParent != null)
		{
			CUtil.DeleteAllChildren(this.m_ranDianParent);
		}
		this.CoinNum = string.Empty;
	}

	/// <summary>
	/// When bSel is true, it builds a throwaway preview object from the target, the absorbed item
	/// and the main item, and shows the preview before updating the cost. When bSel is false, it
	/// only clears the preview.
	/// </summary>
	public void UpdateItemInfo(CIsObject cObj, bool bSel)
	{
		this.ClearInfo();
		CIsObject target = cObj;
		if (target == null)
		{
			return;
		}
		if (this.m_itemInfo == null)
		{
			this.m_itemInfo = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/item_info.prefab");
		}
		// The item-info prefab is not instantiated here. Its presence only decides whether the
		// rest of the method runs.
		if (this.m_itemInfo == null || this.m_itemInfoParent == null)
		{
			return;
		}
		if (bSel)
		{
			CIsObject absorbedObj = this.m_itemCobjs[1];
			CIsObject mainObj = this.m_itemCobjs[0];
			CIsObject materialObj = this.m_itemCobjs[2];
			// A filled material slot must return a non-null QueryItem. Without a material, the
			// preview type is 0.
			int typeAction = (materialObj == null) ? 0 : ((int)materialObj.QueryItem().m_eType);
			CIsObject previewObj = new CIsObject();
			if (previewObj.BCreateCzXiShouCobj(target, absorbedObj, mainObj, typeAction) && this.m_newWeaponInfo != null)
			{
				this.m_newWeaponInfo.SetItemInfo(previewObj, true);
			}
			this.UpdateStrengthInfo(target, bSel);
		}
		else if (this.m_newWeaponInfo != null)
		{
			this.m_newWeaponInfo.ClearItemInfo();
		}
	}

	/// <summary>
	/// Has no getter. Assigning it does nothing when the label is missing.
	/// </summary>
	private string CoinNum
	{
		set
		{
			if (this.m_coinNum != null)
			{
				this.m_coinNum.text = value;
			}
		}
	}

	public void UpdateStrengthInfo(CIsObject cObj, bool bSel = true)
	{
		if (cObj == null)
		{
			return;
		}
		CIsItem item = cObj.QueryItem();
		CIsData data = cObj.QueryData();
		if (item == null || data == null)
		{
			return;
		}
		CIsObject absorbedObj = this.m_itemCobjs[1];
		if (absorbedObj == null)
		{
			this.CoinNum = "0";
		}
		else
		{
			CIsItem absorbedItem = absorbedObj.QueryItem();
			if (absorbedItem == null)
			{
				this.CoinNum = "0";
			}
			else
			{
				// The cost is m_iUseLvl squared times 100. For example, a use level of 12 costs
				// 14400, and the text turns red when the main role has fewer coins than that,
				// otherwise green.
				string costText = CRoleDefine.GetUnitByNum(absorbedItem.m_iUseLvl * absorbedItem.m_iUseLvl * 100);
				int cost = absorbedItem.m_iUseLvl * absorbedItem.m_iUseLvl * 100;
				int coins = CGameWorld.MainRole().GetSaveAttr(CRoleDefine.SAVE_ATTR_TONGBI);
				Color color = (coins < cost) ? Color.red : Color.green;
				this.m_coinNum.color = color;
				this.CoinNum = string.Format("{0}", costText);
			}
		}
		// The ran display is redrawn only when the slot-0 item is being selected.
		if (this.m_iSelIndex == 0 && bSel)
		{
			this.SetRandian(cObj);
		}
	}

	/// <summary>
	/// cObj must not be null. When attribute 6 is below 1, it draws one sprite plus "x0"; from 1 to
	/// 5 it draws that many sprites; at 6 or more it draws one sprite plus "xN".
	/// </summary>
	public void SetRandian(CIsObject cObj)
	{
		CIsItem item = cObj.QueryItem();
		CIsData data = cObj.QueryData();
		if (item == null || data == null)
		{
			return;
		}
		if (this.m_ranDianParent == null)
		{
			return;
		}
		this.m_ranDianObj.SetActive(true);
		this.m_radianLab.text = string.Empty;
		CUtil.DeleteAllChildren(this.m_ranDianParent);
		int count = data.GetAttr(6);
		int offsetX = 0;
		UISprite sprite = NGUITools.AddSprite(this.m_ranDianParent, this.m_ranAtlas, "ran_00");
		if (sprite != null)
		{
			sprite.pivot = UIWidget.Pivot.Left;
			sprite.cachedTransform.localPosition = new Vector3(offsetX, 0f, 0f);
			sprite.MakePixelPerfect();
			sprite.depth = 14;
			UISpriteAnimation animation = sprite.gameObject.AddComponent<UISpriteAnimation>();
			if (animation != null)
			{
				animation.framesPerSecond = 10;
				animation.namePrefix = "ran_";
			}
			offsetX = sprite.width + RANDIAN_SPACING;
			if (count < 1)
			{
				UILabel label = NGUITools.AddUILabel(this.m_ranDianParent, this.m_font);
				if (label != null)
				{
					label.pivot = UIWidget.Pivot.Left;
					label.cachedTransform.localPosition = new Vector3(offsetX, 0f, 0f);
					label.text = string.Format("x{0}", 0);
					label.depth = 14;
				}
			}
			else if (count < 6)
			{
				for (int i = 1; i < count; i++)
				{
					sprite = NGUITools.AddSprite(this.m_ranDianParent, this.m_ranAtlas, "ran_00");
					if (sprite != null)
					{
						sprite.pivot = UIWidget.Pivot.Left;
						sprite.cachedTransform.localPosition = new Vector3(offsetX, 0f, 0f);
						sprite.MakePixelPerfect();
						sprite.depth = 14;
						animation = sprite.gameObject.AddComponent<UISpriteAnimation>();
						if (animation != null)
						{
							animation.framesPerSecond = 10;
							animation.namePrefix = "ran_";
						}
						// With a sprite width of 40, the sprites end up at 0, 20, 40 and so on,
						// because offsetX equals 20 times (i+1).
						offsetX = (sprite.width + RANDIAN_SPACING) * (i + 1);
					}
				}
			}
			else
			{
				UILabel label = NGUITools.AddUILabel(this.m_ranDianParent, this.m_font);
				if (label != null)
				{
					label.pivot = UIWidget.Pivot.Left;
					label.cachedTransform.localPosition = new Vector3(offsetX, 0f, 0f);
					label.text = string.Format("x{0}", count);
					label.depth = 14;
				}
			}
		}
		int level = data.GetAttr(1);
		if (level >= 20)
		{
			level = 19;
		}
		int exp = data.GetAttr(5);
		int maxExp = CGameWorld.GetItemManager().g_iChengZhangExp[level];
		if (maxExp > 0)
		{
			this.m_RandianExpSli.value = exp / (float)maxExp;
			this.m_RandianExpLab.text = string.Format("{0}/{1}", exp, maxExp);
		}
	}

	/// <summary>
	/// Uses reference equality across all three slots. It returns false whenever m_iSelIndex is
	/// outside 0..2, even if the item sits in a slot.
	/// </summary>
	public bool IsSelectCrystal(CIsObject cObj)
	{
		if (cObj == null)
		{
			return false;
		}
		if (this.m_iSelIndex < 0 || this.m_iSelIndex > 2)
		{
			return false;
		}
		for (int i = 0; i < 3; i++)
		{
			if (this.m_itemCobjs[i] != null && this.m_itemCobjs[i] == cObj)
			{
				return true;
			}
		}
		return false;
	}
}
