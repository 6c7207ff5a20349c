/*
 * Shows another role's profile and equipment in the "lookpanel" window. Start reads the role from
 * IcCommonUIManager.mCheckEquipRole and writes its name, power, level and camp icon. It then
 * creates a 3D preview through the show manager, builds one slot per equipment position from a
 * slot prefab, and loads the header texture. The static m_ilvl and m_iZhanli let a caller override
 * the shown level and power for one display, and InitBaseInfo resets both to 0 after use.
 * UpdateRoleEquip only refills slots that ShowRoleEquip has already created.
 */
using System;
using UnityEngine;

public class IcRoleEquipModel : MonoBehaviour
{
    #region 组件
    [SerializeField]
    private GameObject m_closeBg = null;
    /// <summary>
    /// A value of 0 means no override. InitBaseInfo then shows the role's own level and power
    /// instead of the statics.
    /// </summary>
    public static int m_ilvl;
	public static int m_iZhanli;
    [SerializeField]
    private UILabel m_roleName = null;  // 对方角色名称
    [SerializeField]
    private UILabel m_roleFight = null; // 对方角色战力
    [SerializeField]
    private UISprite m_rolePhyle = null; // 对方阵营
    [SerializeField]
    private UILabel m_roleLvl = null;   // 对方角色等级
    #endregion

    #region 内部属性
    private IcRole m_pRole = null;		// 对方角色信息

    [SerializeField]
    private UITexture m_topBgTex;
    private bool m_bloadingBgUpdate = false;
    #endregion
    [SerializeField]
    private IcModelView m_modeView = null;
    /// <summary>
    /// Preview for m_pRole. CreateRoleShow keeps it when it already refers to the same role.
    /// </summary>
    private IcRoleShow m_roleShow = null;

    [SerializeField]
    private GameObject m_roleEquips = null;

    private GameObject m_templateSlot = null;
    /// <summary>
    /// Indexed by equipment position, up to ISROLEEQUIP_POS.EQUIP_END; entries are created once and
    /// reused on every refresh.
    /// </summary>
    private IcSlot[] m_temporaryItems = new IcSlot[11];

    public static bool bSetInDb = true;

    #region 内部函数
    void Start()
    {
        UpdateInfo();
        SetPic();
		if(m_closeBg != null)
		{
			UIEventListener.Get(m_closeBg).onClick = TriggerClose;
		}
    }

	private void TriggerClose(GameObject go)
	{
        // BOpenMain selects the second argument passed to DeleteWindow.
        if (IcCommonUIManager.Instance.BOpenMain)
        {
            IcCommonUIManager.Instance.DeleteWindow("lookpanel", true);
        }
        else
        {
            IcCommonUIManager.Instance.DeleteWindow("lookpanel", false);
        }
        // Cleared so the next opening of the panel does not show the old role.
        IcCommonUIManager.Instance.mCheckEquipRole = null;
	}
    #endregion
    #region public 函数
    public void UpdateInfo()
    {
        // 初始化要显示的角色
        InitRole();
        // 初始化角色基本信息
        InitBaseInfo();
		// 显示装备
		UpdateRoleEquip();
    }
    #endregion
    #region 内部实现
    private void InitRole()
    {
        m_pRole = IcCommonUIManager.Instance.mCheckEquipRole;
    }
    private string RoleName
    {
        set
        {
            if (m_roleName != null)
            {
                m_roleName.text = value;
            }
        }
    }
    private string RoleFight
    {
        set
        {
            if (m_roleFight != null)
            {
                m_roleFight.text = value;
            }
        }
    }
    private string RolePhyle
    {
        set
        {
            if (m_rolePhyle != null)
            {
                m_rolePhyle.spriteName = value;
            }
        }
    }
    private string RoleLvl
    {
        set
        {
            if (m_roleLvl != null)
            {
                m_roleLvl.text = value;
            }
        }
    }
    private void InitBaseInfo()
    {
        if (m_pRole == null)
        {
            return;
        }

        RoleName = m_pRole.GetName();
		// The power and level come either both from the role or both from the statics, depending
		// only on m_ilvl.
		if(m_ilvl == 0)
        {
            RoleFight = string.Format("{0}：{1}", Language.Get("ZhanLi"), m_pRole.GetZhanLi());
            RoleLvl = string.Format("{0}：{1}", Language.Get("ROLE_ATTR_22"), m_pRole.GetAttr(22));
        }
		else
        {
            RoleFight = string.Format("{0}：{1}", Language.Get("ZhanLi"), m_iZhanli.ToString());
            RoleLvl = string.Format("{0}：{1}", Language.Get("ROLE_ATTR_22"), m_ilvl.ToString());
        }
        // Camp is taken as an offset from ECC_Court, and values outside 0 to 1 fall back to 0. For
        // example, the court camp gives 0 and icon_022, offset 1 gives icon_023, and offset 5
        // gives icon_022.
        int nPhyle = m_pRole.GetAttr(24) - ( int )ECharacterCamp.ECC_Court;
        if (nPhyle < 0 || nPhyle > 1)
        {
            nPhyle = 0;
        }
        RolePhyle = (nPhyle == 0) ? "icon_022" : "icon_023";
        CreateRoleShow(m_pRole);
		ShowRoleEquip();

		// 回归
		m_iZhanli = 0;
		// Both overrides are reset here, so the next display uses the role's own values unless a
		// caller sets them again.
		m_ilvl = 0;

    }

    private void SetPic()
    {
        // If GetTmpPic returns false, OnDestroy later unloads this texture.
        m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/Servant/bg_015", m_topBgTex);
    }

    void OnDestroy()
    {
        if (m_topBgTex != null)
        {
            if (!m_bloadingBgUpdate)
            {
                Resources.UnloadAsset(m_topBgTex.mainTexture);
            }
            m_topBgTex.mainTexture = null;
            m_topBgTex = null;
        }
        // The preview is destroyed even when the texture widget is missing.
        ClearRoleShow();
    }
    private void CreateRoleShow(IcRole role)
    {
        if (m_modeView == null || role == null)
        {
            return;
        }
        // The same role keeps its existing preview, and no new one is created.
        if (m_roleShow != null)
        {
            if (m_roleShow.GetReferenceRole() == role)
            {
                return;
            }
        }
        ClearRoleShow();
        m_roleShow = CGameWorld.GetShowManager().CreateRoleShow(role.GetTypeId(), role, 1);
        // The view is refreshed even when CreateRoleShow returns null, and CreateRole runs only on
        // a real preview.
        m_modeView.RefreshView(m_roleShow);
        if (m_roleShow != null)
        {
            m_roleShow.CreateRole();
        }
    }

    private void ClearRoleShow()
    {
        if (m_roleShow != null)
        {
            CGameWorld.GetShowManager().DestroyRoleShow(m_roleShow);
            m_roleShow = null;
        }
    }

    private void ShowRoleEquip()
    {
        if (m_templateSlot == null)
        {
            // The template is fetched once and cached. While it is still null, no slots are built.
            m_templateSlot = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        }

        if (m_pRole == null || null == m_roleEquips || null == m_templateSlot)
        {
            return;
        }
        CIsEquipmentBox pEquipBox = m_pRole.GetEquipBox();
        if (pEquipBox == null)
        {
            return;
        }
        GameObject obj = null;
        IcSlot slot = null;
        CIsObject eqItem = null;
        // The last position is centred at (145, -6.4) with scale 1.1. Index 0 sits at x 35, y 0,
        // and index nMax-2 at x 255, y 0. Indices below (nMax-1)/2 sit at x 0 with y = nIndex*95;
        // the rest sit at x 290 with y = (nMax-2-nIndex)*95. For example, with nMax 11, indices 1
        // to 4 get y 95 to 380, indices 5 to 8 get y 380 down to 95, and 9 and 10 take the two
        // special spots.
        for (int nMax = ( int )ISROLEEQUIP_POS.EQUIP_END, nIndex = 0; nIndex < nMax; nIndex++)
        {
            slot = m_temporaryItems[nIndex];
            if (null == slot)
            {
                obj = CUtil.AddChild(m_roleEquips, m_templateSlot, false);
				if(nIndex < nMax -1)
				{
	                if (nIndex == 0)
	                {
	                    obj.transform.localPosition = new Vector3(35f, nIndex * 95, 0.0f);
	                }
	                else if (nIndex == nMax - 2)
	                {
	                    obj.transform.localPosition = new Vector3(255f, (nMax - 2 - nIndex) * 95, 0.0f);
	                }
	                else if (nIndex < (nMax - 1) / 2)
	                {
	                    obj.transform.localPosition = new Vector3(0.0f, nIndex * 95, 0.0f);
	                }
	                else
	                {
	                    obj.transform.localPosition = new Vector3(290f, (nMax - 2 - nIndex) * 95, 0.0f);
	                }
				}
				else
				{
					obj.transform.localPosition = new Vector3(145, -6.4f, 0);
					obj.transform.localScale = new Vector3(1.1f,1.1f,1.1f);
				}
				slot = obj.GetComponent<IcSlot>();
                m_temporaryItems[nIndex] = slot;
            }

            if (null != slot)
            {
                // An empty position clears the slot and shows SetStaticPic's placeholder for that
                // index.
                eqItem = pEquipBox.m_PetItem[nIndex];
                if (eqItem != null)
                {
                    slot.ServedObj = eqItem;
					if(eqItem !=null)
					{
                        slot.Index = nIndex;
					}
                }
                else
                {
                    slot.ServedObj = null;
                    slot.SetStaticPic(nIndex);
                }
            }
        }
    }

    /// <summary>
    /// Refreshes contents only. Positions whose slot was never created are skipped.
    /// </summary>
    public void UpdateRoleEquip()
    {
        if (m_pRole == null || null == m_roleEquips)
        {
            return;
        }
        CIsEquipmentBox pEquipBox = m_pRole.GetEquipBox();
        if (pEquipBox == null)
        {
            return;
        }
        IcSlot slot = null;
        CIsObject eqItem = null;
        for (int nMax = (int)ISROLEEQUIP_POS.EQUIP_END, nIndex = 0; nIndex < nMax; nIndex++)
        {
            slot = m_temporaryItems[nIndex];

            if (null != slot)
            {
                eqItem = pEquipBox.m_PetItem[nIndex];
                if (eqItem != null)
                {
                    slot.ServedObj = eqItem;
                    if (eqItem != null)
                    {
                        slot.Index = nIndex;
                    }
                }
                else
                {
                    slot.ServedObj = null;
                    slot.SetStaticPic(nIndex);
                }
            }
        }
    }
#endregion
}
