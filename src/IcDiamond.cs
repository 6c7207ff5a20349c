/*
 * Shows one recharge product card with its price, base diamond amount, first-time bonus and
 * picture, and starts the platform purchase when the button is clicked. Valuation must pick the
 * product before Start, because Start calls Refresh, which reads it without a null check.
 */
using UnityEngine;

public class IcDiamond : MonoBehaviour
{
    [SerializeField]
    UILabel[] m_label = new UILabel[3];

    [SerializeField]
    GameObject m_sprite;
    [SerializeField]
    UiClickButton m_privilege;
    [SerializeField]
    UITexture m_markets;

    string[] labeltext;

    ShopItem shopItem;

    bool m_bloadingBgUpdate;

    void Awake()
    {
        // Format strings for price, bonus and base amount, matching m_label entries 0, 1 and 2.
        labeltext = new string[]{
            Language.Get("IcRecharge_5"),
            Language.Get("IcRecharge_6"),
            Language.Get("IcRecharge_7")
        };
    }

    void Start()
    {
        Refresh();
        m_privilege.AddOnClick(ClickVipRechargeBtn, 0);
    }

    public void Valuation(int id)
    {
        // An id of -1 selects the top-up entry of type 4; any other id is looked up as a recharge
        // welfare entry.
        if(id == -1)
        {
            shopItem = CGameWorld.GetItemManager().GetTopUpType(4);
        }
        else
        {
            shopItem = CGameWorld.GetItemManager().GetRechargeWelfare(id);
        }

        if (shopItem == null)
        {
            return;
        }

        // A growth plan product gets a fixed tip and picture; other products use a picture named
        // after the id, such as "zs3" for id 3.
        if (shopItem.m_eType == ETopUpType.TGPT)
        {
            SetGrowthPlan();
        }
        else
        {
            m_label[0].text = string.Format(labeltext[0], shopItem.m_iPriceRmb.ToString());
            m_label[2].text = string.Format(labeltext[2], shopItem.m_iNum_Base.ToString());
            string str = string.Format("uipic/topUp/zs{0}", id);
            m_bloadingBgUpdate = MyTxtResources.GetTmpPic(str, m_markets);
        }
    }

    private void SetGrowthPlan()
    {
        m_label[0].text = string.Format(labeltext[0], shopItem.m_iPriceRmb);
        m_label[1].text = Language.Get("Tips_GrowthPlan");
        m_label[2].text = string.Format(labeltext[2], shopItem.m_iNum_Base);
        m_bloadingBgUpdate = MyTxtResources.GetTmpPic("uipic/topUp/zs2", m_markets);
    }

    void ClickVipRechargeBtn(int wx)
    {
        if (shopItem == null)
        {
            return;
        }

        // The purchase is sent with the product id, the server id as text and the player's name.
        PlatformScript.Instance.purchase(shopItem.m_strProductId, CGameWorld.GetApp().ServerId.ToString(), CGameWorld.MainRole().GetName());
    }

    public void Refresh()
    {
        if (IcRecharge.Instance.IsFirstRecharge(shopItem.m_iId) == true)
        {
            // The bonus is the first-time amount minus the base; for example, 120 and 100 show a
            // bonus of 20.
            int diamondNum = shopItem.m_iNum_First - shopItem.m_iNum_Base;
            if (diamondNum > 0)
            {
                m_label[1].text = string.Format(labeltext[1], diamondNum);
            }
            else if(shopItem.m_eType != ETopUpType.TGPT)
            {
                // For a growth plan with no positive bonus, the tip set by SetGrowthPlan is kept.
                m_label[1].text = string.Empty;
            }
            m_sprite.SetActive(true);
        }
        else
        {
            // After the first recharge the label is cleared for every product except a growth plan
            // with no positive difference, and the marker sprite is hidden.
            int diamondNum = shopItem.m_inextNum - shopItem.m_iNum_Base;
            if (diamondNum > 0)
            {
                m_label[1].text = string.Empty;
            }
            else if (shopItem.m_eType != ETopUpType.TGPT)
            {
                m_label[1].text = string.Empty;
            }
            m_sprite.SetActive(false);
        }
    }

    void OnDestroy()
    {
        if(m_markets != null)
        {
            // As in the mosaic window, only a texture not supplied through GetTmpPic is unloaded.
            if(!m_bloadingBgUpdate)
                Resources.UnloadAsset(m_markets.mainTexture);
            
            m_markets.mainTexture = null;
            m_markets = null;
        }
    }
}
