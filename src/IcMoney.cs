/*
 * Currency display panel that shows the main role's balances and offers a purchase action and a
 * recharge action. Awake stores the instance in the static Instance, wires up the button clicks
 * and loads vip-shop item 1, which the purchase prompt later uses. Callers pick a layout with
 * GetShangChengMasonry, GetChouMa, GetRestriction or GetplaneInfo. Each of these places the panel,
 * toggles its sub-objects and refreshes the numbers through UpdatMoneyInfo, which also runs on
 * every enable.
 */
using System;
using UnityEngine;



public class IcMoney : MonoBehaviour
{

    /// <summary>
    /// Labels indexed like the grid rows; UpdatMoneyInfo fills indexes 0 and 1, and GetplaneInfo
    /// toggles each label's parent.
    /// </summary>
    [SerializeField]
    private UILabel[] m_ohuobiLab = new UILabel[3];

    [SerializeField]
    private UILabel m_shangChengMoney;
    [SerializeField]
    private UILabel m_fUMoMoney;
    [SerializeField]
    private UILabel m_chouma;
    [SerializeField]
    private GameObject[] m_button = new GameObject[3];
    [SerializeField]
    private UIGrid m_grid;
    [SerializeField]
    private GameObject m_shangChengobj;
    [SerializeField]
    private GameObject m_fUMobiobj;
    [SerializeField]
    private GameObject m_chongzhiBut;
    [SerializeField]
    private GameObject m_choumaObj;

    /// <summary>
    /// Data for vip-shop item 1, read in Awake; its price and count fill the purchase prompt, and
    /// it sends the purchase.
    /// </summary>
    private stVipShopData m_pdate;

    public static IcMoney Instance = null;

    private void Awake()
    {
        // The panel that woke most recently becomes Instance.
        Instance = this;
        for (int i = 0; i < m_button.Length; i++)
        {
            // Each button passes its array index to onClickButtons, which picks the action from
            // that index.
            UIEventListener.Get(m_button[i], i).onClickIndex += onClickButtons;
        }
        // Registered with index 1, so the recharge button acts exactly like the second array
        // button.
        UIEventListener.Get(m_chongzhiBut, 1).onClickIndex += onClickButtons;

        m_pdate = CGameWorld.GetItemManager().GetiItemIdVipShopItem(1);


        m_chongzhiBut.transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("TextBtn_AddVipMoney");

    }
    private void OnEnable()
    {
        UpdatMoneyInfo();
    }

    public void GetShangChengMasonry(Vector3 position)
    {
        gameObject.transform.localPosition = position;
        m_grid.gameObject.SetActive(false);
        m_choumaObj.SetActive(false);
        m_shangChengobj.SetActive(true);
        UpdatMoneyInfo();
    }

    public void GetChouMa(Vector3 position)
    {
        gameObject.transform.localPosition = position;
        m_grid.gameObject.SetActive(false);
        m_shangChengobj.SetActive(false);
        m_choumaObj.SetActive(true);
        UpdatMoneyInfo();
    }
    public void GetRestriction(Vector3 position)
    {
        gameObject.transform.localPosition = position;
        m_grid.gameObject.SetActive(false);
        m_choumaObj.SetActive(false);
        m_shangChengobj.SetActive(true);
        m_fUMobiobj.SetActive(false);
        // Moves the recharge button to x 190 for this layout; the other layout methods do not move
        // it back.
        m_chongzhiBut.transform.localPosition = new Vector3(190, 0);

        UpdatMoneyInfo();
    }

    public void GetplaneInfo(IcActiiveDateManage.stPlaneShowMoneyData pdata)
    {
        if (pdata == null)
            return;
        m_grid.gameObject.SetActive(true);
        m_shangChengobj.SetActive(false);
        m_choumaObj.SetActive(false);
        bool bget = false;
        // Reads three entries of m_iyesornoId; an entry of 0 hides that currency's row.
        for (int i = 0; i < 3; i++)
        {
            if (pdata.m_iyesornoId[i] == 0)
            {
                m_ohuobiLab[i].transform.parent.gameObject.SetActive(false);
                bget = true;
            }
            else
            {
                m_ohuobiLab[i].transform.parent.gameObject.SetActive(true);
            }
        }

        // With any row hidden the grid uses one item per line, otherwise two; for example, flags
        // {1,0,1} hide the second row and give one item per line.
        if (bget)
        {
            m_grid.maxPerLine = 1;
        }
        else
        {
            m_grid.maxPerLine = 2;
        }
        m_grid.enabled = true;
        UpdatMoneyInfo();
    }
    public void UpdatMoneyInfo()
    {
        // Label 0 shows EPSA_Money and label 1 the vip money, which the shop label also shows;
        // GetNumBySeparator formats each number.
        m_ohuobiLab[0].text = CRoleDefine.GetNumBySeparator(CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_Money));
        m_ohuobiLab[1].text = CRoleDefine.GetNumBySeparator(CGameWorld.MainRole().GetVipMoney());
        m_chouma.text = CRoleDefine.GetNumBySeparator(CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_RongYu));
        m_shangChengMoney.text = CRoleDefine.GetNumBySeparator(CGameWorld.MainRole().GetVipMoney());
        m_fUMoMoney.text = CRoleDefine.GetNumBySeparator(CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_GongXian));
    }


    void onClickButtons(GameObject go, int iIndex)
    {
        switch (iIndex)
        {
            case 0:
                // Index 0 asks for confirmation, showing the price and quantity of item 1; only
                // the confirm button calls BuyGold.
                IcMessageBox.ShowMessage(string.Format(Language.Get("Tips_UseDiamondToBuy"), m_pdate.m_iNeedMoney, m_pdate.m_iNum),
                   Language.Get("OK"), Language.Get("Cancel"), BuyGold, null);
                break;
            case 1:
                //充值
                IcCommonUIManager.Instance.DeleteAllWindowExpectMain();
                IcCommonUIManager.Instance.OpenWindow("RechargeUI", false, true);
                break;
            // Index 2 has no action.
            case 2:
                break;
        }
    }
    void BuyGold(params System.Object[] ps)
    {
        // The dialog's arguments are ignored; only 1 is passed to SendBuyVipShopItem.
        m_pdate.SendBuyVipShopItem(1);
    }
}
