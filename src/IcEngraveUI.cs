/*
 * Runs an engraving window where the player picks a piece of equipment and an engraving stone,
 * sees the item's attributes, engraving progress, cost and success rate, and sends the engrave
 * request to the map server. The chosen item (m_cobj) and stone (m_mkShicobj) are the shared
 * state. Each is filled in by its own lazily created IcSelectItemPanel, and choosing a new item
 * clears the stone. Start wires the buttons, starts the async load of the panel prefab, restores
 * any item recorded in IcCommonUIManager and loads the backgrounds. RefreshQiangHuaResult
 * re-renders the window and plays an effect for a result.
 */
using System;
using System.Linq;
using UnityEngine;

public class IcEngraveUI : MonoBehaviour
{
	public static IcEngraveUI Instance
	{
		get
		{
			return IcEngraveUI.instance;
		}
	}

	private void Awake()
	{
		// Registers itself both as the static instance and with IcCommonUIManager, so code holding
		// either reference reaches this window.
		IcEngraveUI.instance = this;
		IcCommonUIManager.Instance.IcEngraveUIManage = this;
	}

	private void Start()
	{
		// The order matters. InitFirstslot may render the recorded item and needs the slot prefab
		// from IcCommonUIManager. LoadAsset only starts the panel prefab load, which finishes
		// later through OnCallBack.
		this.InitButtons();
		this.LoadAsset();
		this.InitFirstslot();
		this.SetPic();
	}

	private void InitVes()
	{
		// Caches the local positions of the six before-labels into m_oVes.
		for (int i = 0; i < 6; i++)
		{
			this.m_oVes[i] = this.m_EwaiInfoBefore[i].transform.localPosition;
		}
	}

	private void SetPic()
	{
		// Each GetTmpPic result is kept as a flag, and OnDestroy unloads a texture only when its
		// flag is false. The right texture reuses the left one, so both share one loaded asset.
		this.m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Others/bg_002", this.m_leftbg);
		this.m_bloadingBgRight = MyTxtResources.GetTmpPic("uipic/Others/bg_002", this.m_Rightbg);
		this.m_bloadingBgtex = MyTxtResources.GetTmpPic("uipic/Others/bg_004", this.m_leftTex);
		this.m_RightTex.mainTexture = this.m_leftTex.mainTexture;
	}

	private void OnDestroy()
	{
		// The teardown runs when either background is still assigned, and it then clears all four
		// textures and their references.
		if (this.m_leftbg != null || this.m_Rightbg != null)
		{
			if (!this.m_bloadingBgUpdate)
			{
				Resources.UnloadAsset(this.m_leftbg.mainTexture);
			}
			if (!this.m_bloadingBgRight)
			{
				Resources.UnloadAsset(this.m_Rightbg.mainTexture);
			}
			if (!this.m_bloadingBgtex)
			{
				Resources.UnloadAsset(this.m_leftTex.mainTexture);
				Resources.UnloadAsset(this.m_RightTex.mainTexture);
			}
			this.m_leftbg.mainTexture = null;
			this.m_leftbg = null;
			this.m_Rightbg.mainTexture = null;
			this.m_Rightbg = null;
			this.m_leftTex.mainTexture = null;
			this.m_leftTex = null;
			this.m_RightTex.mainTexture = null;
			this.m_RightTex = null;
		}
	}

	private void InitButtons()
	{
		// Registers one index-carrying listener per main button, 0 to 3, so AllbtnClick can switch
		// on the index instead of on the object.
		for (int i = 0; i < 4; i++)
		{
			UIEventListener.Get(this.m_allBtn[i], i).onClickIndex += new UIEventListener.VoidDelegateIndex(this.AllbtnClick);
		}
		UIEventListener.Get(this.m_GuizeClose, -1).onClick += new UIEventListener.VoidDelegate(this.GuizeCloseClick);
		UIEventListener.Get(this.m_mingKeShi, -1).onClick += new UIEventListener.VoidDelegate(this.mingKeClick);
	}

	private void GuizeCloseClick(GameObject go)
	{
		if (go == null)
		{
			return;
		}
	}

	private void mingKeClick(GameObject go)
	{
		// The stone panel is created on first click from m_selItemInfoPrefab. If the async load
		// has not produced a child yet, the click just returns. Later clicks reuse the same panel.
		if (this.m_itemPanels == null)
		{
			GameObject gameObject = CUtil.AddChild(base.gameObject, this.m_selItemInfoPrefab, false);
			if (gameObject == null)
			{
				return;
			}
			this.m_itemPanels = gameObject.GetComponent<IcSelectItemPanel>();
			this.m_itemPanels.AddCallBack(new IcSelectItemPanel.OnSelItemCallBack(this.XhuanZheMingKe));
		}
		if (this.m_itemPanels != null)
		{
			// GetStartId picks the stone id range for the item's slot. A weapon gives 20080 + 4 =
			// 20084, so the range is 20084 to 20088. With no item it gives 0 to 4.
			int startId = this.GetStartId();
			this.m_itemPanels.gameObject.SetActive(true);
			this.m_itemPanels.SetItems(EFilterType.EFT_XQ_mingKeBaoShi, EIsType.EIS_MINGKE, null, 1, false, startId, startId + this.INTERVAL);
			// Clears the record kept by IcCommonUIManager, which InitFirstslot would otherwise use
			// again.
			IcCommonUIManager.Instance.m_czRecordCobj = null;
			IcCommonUIManager.Instance.m_czRecordRole = null;
		}
	}

	private int GetStartId()
	{
		// Shoe and glove map to STARTID, weapon to one INTERVAL above it, and armor and cap to two
		// intervals above. Any other part, or no item, yields 0.
		if (this.m_cobj == null)
		{
			return 0;
		}
		if (this.m_cobj.m_pItem.m_ePart == EEquipPart.EEP_Shoe || this.m_cobj.m_pItem.m_ePart == EEquipPart.EEP_Glove)
		{
			return this.STARTID;
		}
		if (this.m_cobj.m_pItem.m_ePart == EEquipPart.EEP_Weapon)
		{
			return this.STARTID + this.INTERVAL;
		}
		if (this.m_cobj.m_pItem.m_ePart == EEquipPart.EEP_Armor || this.m_cobj.m_pItem.m_ePart == EEquipPart.EEP_Cap)
		{
			return this.STARTID + this.INTERVAL * 2;
		}
		return 0;
	}

	private void LoadAsset()
	{
		// Loads the prefab only once. The IcAsyncAssetUI component added to m_listParent reports
		// back through OnCallBack, which stores the loaded GameObject for later use by both
		// selection panels.
		if (this.m_selItemInfoPrefab == null)
		{
			IcAsyncAssetUI icAsyncAssetUI = this.m_listParent.AddComponent<IcAsyncAssetUI>();
			if (icAsyncAssetUI != null)
			{
				icAsyncAssetUI.AddCallBack(new IcAsyncAssetUI.OnCallBack(this.OnCallBack));
				icAsyncAssetUI.AsyncLoadUIAsset(this.m_listParent, this.m_assetPath, "prefab");
			}
		}
	}

	private void OnCallBack(UnityEngine.Object asset)
	{
		this.m_selItemInfoPrefab = (asset as GameObject);
	}

	private void AllbtnClick(GameObject go, int index)
	{
		// Accepts only indices 0 to 4, and only 0 to 3 have a case. 0 sends the request, 1 runs a
		// rule script, 2 closes the window and 3 opens the equipment picker.
		if (go == null || index < 0 || index > 4)
		{
			return;
		}
		switch (index)
		{
		case 0:
			this.qianghuaClick();
			break;
		case 1:
			IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}", 36));
			break;
		case 2:
			IcCommonUIManager.Instance.DeleteWindow("EngravePlane", true);
			IcCommonUIManager.Instance.m_czRecordCobj = null;
			break;
		case 3:
			// The equipment picker is a separate panel from the stone picker and has its own
			// callback, OnSelItemCallBack. Its id range is 0 to 0, while the stone picker's range
			// comes from GetStartId.
			if (this.m_itemPanel == null)
			{
				GameObject gameObject = CUtil.AddChild(base.gameObject, this.m_selItemInfoPrefab, false);
				if (gameObject == null)
				{
					return;
				}
				this.m_itemPanel = gameObject.GetComponent<IcSelectItemPanel>();
				this.m_itemPanel.AddCallBack(new IcSelectItemPanel.OnSelItemCallBack(this.OnSelItemCallBack));
			}
			if (this.m_itemPanel != null)
			{
				this.m_itemPanel.gameObject.SetActive(true);
				this.m_itemPanel.SetItems(EFilterType.EFT_XQ_mingKeFangju, EIsType.EIS_Error, null, 1, false, 0, 0);
				IcCommonUIManager.Instance.m_czRecordCobj = null;
				IcCommonUIManager.Instance.m_czRecordRole = null;
			}
			break;
		}
	}

	private void qianghuaClick()
	{
		// Without a chosen stone, a queue message is shown and nothing is sent.
		if (this.m_mkShicobj == null)
		{
			IcMessageQueue.PushMessage("位放入铭刻石");
			return;
		}
		CNet mapNet = CGameWorld.GetApp().MapNet;
		if (mapNet != null)
		{
			// Packet layout, in order: command short, engrave sub-command byte, item object id,
			// the m_iEquidIn value set in InitFirstslot, and the stone id as a short. The wait
			// state starts only when Send reports success.
			CG_CmdPacket cg_CmdPacket = mapNet.BeginWrite();
			if (cg_CmdPacket != null)
			{
				cg_CmdPacket.WriteShort(CmdDefine.c2r_do_item);
				cg_CmdPacket.WriteByte(CmdDefine.CMD_ITEM_MINGKE);
				cg_CmdPacket.WriteInt((int)this.m_cobj.m_oId);
				cg_CmdPacket.WriteInt(this.m_cobj.m_oData.m_iEquidIn);
				cg_CmdPacket.WriteShort((short)this.m_mkShicobj.m_oData.m_iID);
				if (mapNet.Send(cg_CmdPacket))
				{
					CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeEngrave, null);
				}
			}
		}
	}

	private void ClearAllinfo()
	{
		// Hides both attribute rows and their extra info and blanks the cost and success labels.
		// This leaves an empty window when there is no usable recorded item.
		for (int i = 0; i < 2; i++)
		{
			this.m_QianghuaNameLab[i].text = string.Empty;
			this.m_FirstQianghuaInfo[i].transform.parent.gameObject.SetActive(false);
			this.m_EwaiInfos[i].SetActive(false);
		}
		this.m_ConstLab.text = string.Empty;
		this.m_SuccessLab.text = string.Empty;
		this.m_bg.SetActive(false);
	}

	private void OnSelItemCallBack(CIsObject cObj, bool bSel)
	{
		if (cObj == null)
		{
			return;
		}
		// A new item invalidates the old stone. After the slots and attributes are drawn, the
		// stone is dropped and InitializeLabe resets the stone icon, progress "0/0", gain lines
		// and cost "0". RefreshObj(false) only records the item's current engrave value as the
		// last value.
		this.m_cobj = cObj;
		this.SetObj();
		this.RefreshObj(false);
		this.m_mkShicobj = null;
		this.InitializeLabe();
	}

	private void InitializeLabe()
	{
		if (this.m_iconSlots)
		{
			this.m_iconSlots.gameObject.SetActive(false);
		}
		if (this.m_mingKeLabel[0])
		{
			this.m_mingKeLabel[0].text = "0/0";
		}
		if (this.m_mingKeLabel[1])
		{
			this.m_mingKeLabel[1].gameObject.SetActive(false);
		}
		if (this.m_mingKeLabel[2])
		{
			this.m_mingKeLabel[2].gameObject.SetActive(false);
		}
		if (this.m_NumLab)
		{
			this.m_NumLab.text = string.Empty;
		}
		if (this.m_ConstLab)
		{
			this.m_ConstLab.text = "0";
		}
	}

	private void XhuanZheMingKe(CIsObject cObj, bool bSel)
	{
		// Keeps the chosen stone and draws its material slot with index 0. That path also updates
		// the cost, progress and gain labels through UpdateDara.
		this.m_mkShicobj = cObj;
		this.ShowCailiaoInfo(cObj, 0);
	}

	private void SetObj()
	{
		for (int i = 0; i < 2; i++)
		{
			// The slot is created once per parent from the shared itemSlot prefab. Both slots then
			// show the same item with interaction turned off.
			if (this.m_slot[i] == null)
			{
				GameObject asyncPrefabs = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
				if (asyncPrefabs != null)
				{
					GameObject gameObject = CUtil.AddChild(this.m_parents[i], asyncPrefabs, false);
					if (gameObject != null)
					{
						this.m_slot[i] = gameObject.GetComponent<IcSlot>();
					}
				}
			}
			this.m_slot[i].gameObject.SetActive(true);
			this.m_slot[i].ServedObj = this.m_cobj;
			this.m_slot[i].IsEnable = false;
		}
	}

	public void RefreshObj(bool mingke = true)
	{
		// mingke true goes through UpdateDara, which redraws the progress and gain labels and then
		// saves the current engrave value. mingke false only saves that value, so the next
		// "previous" gain starts from here.
		if (mingke)
		{
			this.UpdateDara(this.m_cobj, true);
		}
		else
		{
			this.m_lastTime = this.m_cobj.m_oData.m_iMingKeNum;
		}
		this.ShowShuxingInfo(this.m_cobj, 0);
		this.ShoweWaiSHuxingInfo(this.m_cobj, 0);
		this.m_slot[1].gameObject.SetActive(true);
		this.ShowShuxingInfo(this.m_cobj, 1);
		this.ShoweWaiSHuxingInfo(this.m_cobj, 1);
		this.ShowConstAndSuccess();
		if (this.m_iconSlots != null)
		{
			this.m_iconSlots.ServedObj = this.m_mkShicobj;
			this.m_iconSlots.IsEnable = false;
			this.m_iconSlots.SetTrace(1, false);
		}
	}

	private CIsObject GetObj(int iId)
	{
		CIsItem citem = CGameWorld.GetItemManager().Search(iId);
		if (citem != null)
		{
			// Builds a fresh CIsObject around the item found by id. It returns null if the item is
			// missing or creation fails.
			CIsObject cisObject = new CIsObject();
			if (cisObject.BCreateCIsObject(citem, 1))
			{
				return cisObject;
			}
		}
		return null;
	}

	private void InitFirstslot()
	{
		this.InitVes();
		if (IcCommonUIManager.Instance.m_czRecordCobj != null)
		{
			this.m_cobj = IcCommonUIManager.Instance.m_czRecordCobj;
			// A recorded item of type EIS_QIANG_FANGJU or EIS_QIANG_SHOUSHI gets the cleared
			// layout instead of being shown.
			if (this.m_cobj.m_pItem.m_eType == EIsType.EIS_QIANG_FANGJU || this.m_cobj.m_pItem.m_eType == EIsType.EIS_QIANG_SHOUSHI)
			{
				this.ClearAllinfo();
			}
			else
			{
				this.SetObj();
				this.RefreshObj(true);
				// After rendering, m_iEquidIn is set to 0 when the record belongs to the main
				// role, and to the recorded role's m_iDataId otherwise. qianghuaClick sends this
				// value.
				if (IcCommonUIManager.Instance.m_czRecordRole == CGameWorld.MainRole())
				{
					this.m_cobj.m_oData.m_iEquidIn = 0;
				}
				else
				{
					this.m_cobj.m_oData.m_iEquidIn = IcCommonUIManager.Instance.m_czRecordRole.m_iDataId;
				}
			}
		}
		else
		{
			this.ClearAllinfo();
		}
	}

	private void UpdateDara(CIsObject cobj, bool isminke = false)
	{
		if (cobj == null || this.m_cobj == null)
		{
			return;
		}
		int attr = cobj.m_oData.GetAttr(2);
		// GetAttr(2) selects a row of CONST_MINGKE_NEED_MONEY starting at 1. For example, 3 shows
		// 159540. A value outside 1 to 8 leaves the cost label unchanged.
		if (attr > 0 && attr <= this.CONST_MINGKE_NEED_MONEY.Length)
		{
			this.m_ConstLab.text = this.CONST_MINGKE_NEED_MONEY[attr - 1].ToString();
		}
		if (this.m_mkShicobj != null)
		{
			// Progress is the item's engrave value over the stone's m_iVNum1, shown as text and as
			// a float slider ratio. For example, 30 over 120 gives "30/120" and 0.25.
			this.m_mingKeLabel[0].text = string.Format("{0}/{1}", this.m_cobj.QueryData().m_iMingKeNum, this.m_mkShicobj.m_pItem.m_iVNum1);
		}
		string attrName = string.Empty;
		// m_iVNum2 values 1, 2 and 3 select the attribute word used in both gain lines. Any other
		// value leaves it empty.
		if (cobj.m_pItem.m_iVNum2 == 1)
		{
			attrName = "防御";
		}
		else if (cobj.m_pItem.m_iVNum2 == 2)
		{
			attrName = "攻击";
		}
		else if (cobj.m_pItem.m_iVNum2 == 3)
		{
			attrName = "生命";
		}
		this.m_mingKeLabel[1].text = string.Format("前次铭刻提升{0}{1}点", attrName, this.m_lastTime);
		this.m_mingKeLabel[2].text = string.Format("本次铭刻提升{0}{1}点", attrName, this.m_cobj.m_oData.m_iMingKeNum);
		// The gain lines are visible only on an engrave refresh. After they are drawn, m_lastTime
		// takes the current value, so the next refresh reports it as the previous gain.
		this.m_mingKeLabel[1].gameObject.SetActive(isminke);
		this.m_mingKeLabel[2].gameObject.SetActive(isminke);
		if (this.m_mkShicobj != null)
		{
			float value = this.m_cobj.QueryData().m_iMingKeNum / (float)this.m_mkShicobj.m_pItem.m_iVNum1;
			this.m_mingKeTiao.value = value;
		}
		if (isminke)
		{
			this.m_lastTime = this.m_cobj.m_oData.m_iMingKeNum;
		}
	}

	private void ShowCailiaoInfo(CIsObject cobj, int index)
	{
		this.UpdateDara(cobj, false);
		if (this.m_iconSlots == null)
		{
			GameObject asyncPrefabs = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
			if (asyncPrefabs != null)
			{
				GameObject gameObject = CUtil.AddChild(this.m_CailiaoIconParent, asyncPrefabs, false);
				if (gameObject != null)
				{
					this.m_iconSlots = gameObject.GetComponent<IcSlot>();
				}
			}
		}
		this.m_iconSlots.gameObject.SetActive(true);
		int needNum = 0;
		// The material count needed depends on index. Index 0 needs GetAttr(1) + 1, for example 2
		// gives 3. Index 1 needs 5 for EIS_ShiZhuang and otherwise GetAttr(1) - 4, capped at 5.
		if (this.m_cobj == null)
		{
			needNum = 0;
		}
		else if (index == 1)
		{
			if (this.m_cobj.m_pItem.m_eType == EIsType.EIS_ShiZhuang)
			{
				needNum = 5;
			}
			else
			{
				int attr = this.m_cobj.m_oData.GetAttr(1);
				needNum = attr - 4;
				if (needNum > 5)
				{
					needNum = 5;
				}
			}
		}
		else
		{
			int attr2 = this.m_cobj.m_oData.GetAttr(1);
			needNum = attr2 + 1;
		}
		this.m_iconSlots.ServedObj = cobj;
		this.m_iconSlots.IsEnable = false;
		this.m_iconSlots.SetTrace(1, false);
		this.m_NumLab.text = cobj.m_pItem.Description;
		CIsContainer backPack = CGameWorld.MainRole().GetBackPack();
		int haveNum = backPack.Count(cobj.QueryItem().m_iItemID);
		// A negative backpack count stops the method before any enough-flag is written.
		if (haveNum < 0)
		{
			return;
		}
		// On a shortfall the icon slot is enabled and the missing amount is kept. For example,
		// needing 3 with 1 in the pack stores 2 in m_iNeedBuyNum.
		if (haveNum >= needNum)
		{
			this.isEnoughCailiao[index] = true;
		}
		else
		{
			this.m_iconSlots.IsEnable = true;
			this.isEnoughCailiao[index] = false;
			this.m_iNeedBuyNum = needNum - haveNum;
		}
	}

	public void ShowConstAndSuccess()
	{
		CIsObject cobj = this.m_cobj;
		if (cobj == null)
		{
			return;
		}
		CIsItem cisItem = cobj.QueryItem();
		CIsData cisData = cobj.QueryData();
		if (cisItem == null || cisData == null)
		{
			return;
		}
		stNewEnhanceInfo newEnhanceInfo = CGameWorld.GetItemManager().GetNewEnhanceInfo((int)cisItem.m_eType, cisItem.m_iItemID);
		if (newEnhanceInfo == null)
		{
			return;
		}
		int attr = cisData.GetAttr(1);
		// GetAttr(1) is used as an index into m_iBaseLuck, so only 0 to 19 are shown. Other values
		// leave the success label unchanged.
		if (attr < 0 || attr >= 20)
		{
			return;
		}
		int luckScale = 8400;
		int baseLuck = newEnhanceInfo.m_iBaseLuck[attr];
		if (baseLuck < 1)
		{
			baseLuck = 1000000;
		}
		// Integer division clamped to 1 to 100 percent. A base of 100 gives 8400/100 = 84%, a base
		// of 50 gives 168 and is capped at 100%, and a base under 1 becomes 1000000, giving 0 and
		// then raised to 1%.
		long rate = luckScale / baseLuck;
		if (rate < 1L)
		{
			rate = 1L;
		}
		else if (rate > 100L)
		{
			rate = 100L;
		}
		this.m_SuccessLab.text = string.Format("{0}:{1}%", Language.Get("SuccessRate"), rate);
	}

	private void ShowShuxingInfo(CIsObject cobj, int index)
	{
		if (cobj == null || index < 0 || index > 2)
		{
			return;
		}
		CIsItem cisItem = cobj.QueryItem();
		if (cisItem == null)
		{
			return;
		}
		CIsData cisData = cobj.QueryData();
		if (cisData == null)
		{
			return;
		}
		this.m_slot[index].ServedObj = cobj;
		this.m_QianghuaNameLab[index].text = cobj.QualityName;
		// Necklaces and amulets show GetAttr(5) tripled, for example 4 shown as 12, through a
		// format string from Language.
		if (cisItem.m_eType == EIsType.EIS_Necklace || cisItem.m_eType == EIsType.EIS_Amulets)
		{
			this.m_FirstQianghuaInfo[index].transform.parent.gameObject.SetActive(true);
			int potency = cisData.GetAttr(5);
			potency *= 3;
			this.m_FirstQianghuaInfo[index].text = string.Format("[FFD34B]" + Language.Get("PotencyAttack") + "[-]", potency);
			this.m_shuxingParendGrid[index].enabled = true;
		}
		else if (cisItem.m_iRoleAttr1 == 20 && cisItem.m_iRoleAttr2 == 21)
		{
			this.m_FirstQianghuaInfo[index].transform.parent.gameObject.SetActive(true);
			int attrMin = 0;
			int attrMax = 0;
			bool attrNumTow = cisData.GetAttrNumTow(out attrMin, out attrMax, cisItem);
			if (attrNumTow)
			{
				this.m_FirstQianghuaInfo[index].text = string.Format("[ceb089]{0}:[-][FF64FF]{1}~{2}[-]", CRoleDefine.GetRoleAttrString(cisItem.m_iRoleAttr1), attrMin, attrMax);
			}
			else
			{
				this.m_FirstQianghuaInfo[index].text = string.Format("[ceb089]{0}:{1}~{2}", CRoleDefine.GetRoleAttrString(cisItem.m_iRoleAttr1), attrMin, attrMax);
			}
			this.m_shuxingParendGrid[index].enabled = true;
		}
		else
		{
			this.m_FirstQianghuaInfo[index].transform.parent.gameObject.SetActive(true);
			// This branch writes both labels whatever the index. Row 0 also shows the engrave
			// value, and row 1 shows only the attribute. RefreshObj calls it for index 0 and 1, so
			// the rows end up written twice.
			if (cisItem.m_iRoleAttr1 > 0)
			{
				this.m_FirstQianghuaInfo[0].text = string.Format("[ceb089]{0}:[-]  [FF64FF]{1}[-]  [ceb089]铭刻值:[-]  [FF64FF]{2}[-]", CRoleDefine.GetRoleAttrString(cisItem.m_iRoleAttr1), cisData.GetAttr(3), cisData.m_iMingKeNum);
				this.m_FirstQianghuaInfo[1].text = string.Format("[ceb089]{0}:[-]  {1}", CRoleDefine.GetRoleAttrString(cisItem.m_iRoleAttr1), cisData.GetAttr(3));
			}
			else
			{
				this.m_FirstQianghuaInfo[index].transform.parent.gameObject.SetActive(false);
			}
			this.m_shuxingParendGrid[index].enabled = true;
		}
	}

	private void ShoweWaiSHuxingInfo(CIsObject cobj, int index)
	{
		if (cobj == null || index < 0 || index > 2)
		{
			return;
		}
		CIsItem cisItem = cobj.QueryItem();
		if (cisItem == null)
		{
			return;
		}
		CIsData cisData = cobj.QueryData();
		if (cisData == null)
		{
			return;
		}
	}

	public void RefreshQiangHuaResult(int iId, CIsObject cobj)
	{
		IcEffectFixPosition icEffectFixPosition = null;
		// iId 0 refreshes the current item and plays effect 5008. iId 1 first replaces m_cobj with
		// the returned object and plays 5007, and it returns early when that object is null. Any
		// other iId neither refreshes nor plays an effect.
		if (iId == 0)
		{
			this.RefreshObj(true);
			icEffectFixPosition = CGameWorld.GetEffectManager().AddEffectPosition(5008, this.m_effectParent.transform.position, 2f, Quaternion.identity);
		}
		if (iId == 1)
		{
			if (cobj == null)
			{
				return;
			}
			this.m_cobj = cobj;
			this.RefreshObj(true);
			icEffectFixPosition = CGameWorld.GetEffectManager().AddEffectPosition(5007, this.m_effectParent.transform.position, 2f, Quaternion.identity);
		}
		// The effect is created, reparented under m_effectParent, scaled to 1 and moved to its
		// local origin before it plays.
		if (icEffectFixPosition != null)
		{
			icEffectFixPosition.CreateEffect();
			icEffectFixPosition.SetParant(this.m_effectParent.transform, true, true);
			icEffectFixPosition.SetScale(1f);
			icEffectFixPosition.localPosition = Vector3.zero;
			icEffectFixPosition.PlayEffect();
		}
	}

	private void Update()
	{
	}

	[SerializeField]
	private UILabel[] m_mingKeLabel = new UILabel[3];

	[SerializeField]
	private GameObject m_mingKeShi;

	[SerializeField]
	private UISlider m_mingKeTiao;

	[SerializeField]
	private UILabel m_ConstLab;

	[SerializeField]
	private UILabel m_SuccessLab;

	[SerializeField]
	private UILabel m_NumLab;

	[SerializeField]
	private GameObject m_CailiaoIconParent;

	[SerializeField]
	private GameObject m_GuizeClose;

	[SerializeField]
	private UITexture m_leftbg;

	[SerializeField]
	private UITexture m_Rightbg;

	[SerializeField]
	private UITexture m_leftTex;

	[SerializeField]
	private UITexture m_RightTex;

	/// <summary>
	/// Results of GetTmpPic for the three loaded textures, read by OnDestroy to decide which
	/// textures to unload.
	/// </summary>
	private bool m_bloadingBgUpdate;

	private bool m_bloadingBgRight;

	private bool m_bloadingBgtex;

	[SerializeField]
	private string m_assetPath;

	[SerializeField]
	private GameObject m_listParent;

	public const int MAX_BUTTON_NUM = 4;

	public const int MAX_SHUXINGIFO = 2;

	[SerializeField]
	private GameObject[] m_allBtn = new GameObject[4];

	[SerializeField]
	private GameObject[] m_parents = new GameObject[2];

	[SerializeField]
	private UILabel[] m_QianghuaNameLab = new UILabel[2];

	[SerializeField]
	private UILabel[] m_FirstQianghuaInfo = new UILabel[2];

	[SerializeField]
	private UIGrid[] m_shuxingParendGrid = new UIGrid[2];

	private GameObject m_selItemInfoPrefab;

	private IcSelectItemPanel m_itemPanel;

	private IcSelectItemPanel m_itemPanels;

	/// <summary>
	/// The equipment being engraved, shared by every display method and read when building the
	/// engrave packet.
	/// </summary>
	private CIsObject m_cobj;

	/// <summary>
	/// The chosen engraving stone. It is set by the stone picker and cleared whenever a new item is
	/// chosen.
	/// </summary>
	private CIsObject m_mkShicobj;

	private IcSlot m_iconSlots;

	private IcSlot[] m_slot = new IcSlot[2];

	[SerializeField]
	private GameObject m_bg;

	/// <summary>
	/// How many more material items are missing, set by ShowCailiaoInfo on a shortfall.
	/// </summary>
	private int m_iNeedBuyNum;

	private int m_money;

	[SerializeField]
	private UILabel[] m_EwaiInfoBefore = new UILabel[6];

	[SerializeField]
	private UILabel[] m_EwaiInfobehand = new UILabel[6];

	[SerializeField]
	private Vector3[] m_oVes = new Vector3[6];

	[SerializeField]
	private GameObject[] m_EwaiInfos = new GameObject[2];

	[SerializeField]
	private GameObject[] m_obaoshiObj = new GameObject[2];

	[SerializeField]
	private GameObject m_effectParent;

	/// <summary>
	/// Engrave cost per level read from GetAttr(2), indexed from level 1, with the same value
	/// repeated for the last four entries.
	/// </summary>
	private int[] CONST_MINGKE_NEED_MONEY = new int[]
	{
		31908,
		95724,
		159540,
		319080,
		398850,
		398850,
		398850,
		398850
	};

	/// <summary>
	/// The first stone id for shoe and glove. Each later slot group starts INTERVAL ids further on.
	/// </summary>
	private int STARTID = 20080;

	private int INTERVAL = 4;

	private CIsObject[] CailiaoObj = new CIsObject[2];

	/// <summary>
	/// The engrave value recorded at the last refresh, shown as the "previous" gain. It starts at
	/// -1 until a refresh sets it.
	/// </summary>
	private int m_lastTime = -1;

	/// <summary>
	/// Per material index, whether the backpack held enough at the last ShowCailiaoInfo call.
	/// </summary>
	private bool[] isEnoughCailiao = new bool[2];

	private static IcEngraveUI instance = null;
}
