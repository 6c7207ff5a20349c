/*
 * Fills one shop entry for a mercenary template and lets the player buy it. Valuation stores the
 * template id and entry index, fills the labels, loads the head and background textures, builds up
 * to MAX_SKILL_NUM skill icons, records their descriptions and creates a role preview once.
 * SetPrice checks ownership against the id that Valuation stored, so it should run after
 * Valuation. Start sends skill-button presses to onButton, which shows tooltips from the stored
 * descriptions, and sends buy clicks to onClick, which spends the stored price and sends a shop
 * packet carrying the stored index. OnDestroy releases the background texture.
 */
using UnityEngine;

public class IcMercenaryBuying : MonoBehaviour
{
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_price;
    [SerializeField]
    private UILabel m_describe;
    [SerializeField]
    private UILabel m_buy;
    [SerializeField]
    private UISprite m_buttonsp;
    [SerializeField]
    private UITexture m_head;
    [SerializeField]
    private IcModelView m_modeView;

    // skill
    public const int MAX_SKILL_NUM = 2;
    [SerializeField]
    private GameObject[] m_button = new GameObject[MAX_SKILL_NUM];
    [SerializeField]
    private Transform[] m_skillGrid = new Transform[MAX_SKILL_NUM];

    [SerializeField]
    private GameObject m_buyBut;

    
    [SerializeField]
    private UITexture m_beijing;

    /// <summary>
    /// Set by SetPrice and passed to TryUseTongBan in onClick before the purchase packet is sent.
    /// </summary>
    private int m_iMoney = 0;                   // 钱
    /// <summary>
    /// Entry index from Valuation, sent in the purchase packet through a byte cast, so only its low
    /// 8 bits travel.
    /// </summary>
    private int m_inum = 0;
    public string[] m_strSkillDescribe = new string[MAX_SKILL_NUM];
    /// <summary>
    /// Mercenary template id, 0 until a Valuation call finds its template; both SetPrice and
    /// onClick check ownership with it.
    /// </summary>
    private int m_iDataid = 0;
    private GameObject m_skillicon = null;
    IcRoleShow m_roleShow = null;

    /// <summary>
    /// Holds what GetTmpPic returned for the background; when it is false, OnDestroy unloads the
    /// texture itself.
    /// </summary>
    private bool m_bloadingBgBeijin = false;     //背景图是否已被引用
    public void Start()
    {
        if (m_buy)
        {
            m_buy.text = Language.Get("ConsignmentineUI_7");
        }
        // Skill add OnPress
        for (int i = 0; i < m_button.Length; i++)
        {
            // Names become "0" and "1", which onButton passes to int.Parse.
            m_button[i].name = i.ToString();
            UIEventListener.Get(m_button[i]).onPress += onButton;
        }
        if (m_buyBut)
        {
            UIEventListener.Get(m_buyBut).onClickIndex += onClick;    
        }
    }

    /// <summary>
    /// Chooses the button state from ownership: if the main role already has a servant of this
    /// template, the button gets the grey-state sprite, grey label and hidden price, otherwise the
    /// active sprite, white label and visible price. The price text and m_iMoney are updated in
    /// both cases, e.g. money 500 fills the "SellPrice" format with "500".
    /// </summary>
    public void SetPrice(int money)
    {
        if (CGameWorld.MainRole().FindServantByTypeId(m_iDataid) != null)
        {
            if (m_buttonsp)
            {
                m_buttonsp.spriteName = "button_hui";
            }
            if (m_buy)
            {
                m_buy.color = Color.gray;
            }
            if (m_price)
            {
                m_price.gameObject.SetActive(false);
            }
        }
        else
        {
            if (m_buttonsp)
            {
                m_buttonsp.spriteName = "icon_006";
            }
            if (m_buy)
            {
                m_buy.color = Color.white;
            }
            if (m_price)
            {
                m_price.gameObject.SetActive(true);
            }
        }
        if (m_price)
        {
            m_price.text = string.Format(Language.Get("SellPrice"),money.ToString());
        } 
        m_iMoney = money;  
    }



    public void Valuation(int mercenaryId,int num)
    {
        // Fetched before the template lookup, so it happens even when the id is unknown.
        m_skillicon = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/SkillUI/Skillicon.prefab");
        IcRoleInfo roleTP = CGameWorld.GetRoleManager().FindCreatureTP(mercenaryId);
        // An unknown template leaves the earlier id, index, labels and icons as they were.
        if (roleTP == null)
        {
            return;
        }
        m_iDataid = mercenaryId;
        m_inum = num;

        m_name.text = roleTP.GetName();
        m_describe.text = roleTP.GetDesc();
        string texture = string.Format("uipic/Servant/{0}",roleTP.IconSprite);
        MyTxtResources.GetTmpPicCopy(texture, m_head);


        texture = "uipic/Servant/bg_015";
        // The return value decides in OnDestroy whether this component unloads the texture.
        m_bloadingBgBeijin = MyTxtResources.GetTmpPic(texture, m_beijing);

        // j counts only the descriptions actually filled; slots with skillId <= 0 do not advance
        // it.
        int j = 0;
        // Only the first MAX_SKILL_NUM template skill slots are read, matching the size of
        // m_skillGrid and m_strSkillDescribe.
        for (int i = 0; i < MAX_SKILL_NUM; i++)
        {
            int skillId = roleTP.GetActiveSkill(i);
            if (skillId <= 0)
            {
                continue;
            }
            CBaseSkill skill = CGameWorld.GetSkillManager().FindSkill(skillId);
            // An id the skill manager does not know ends Valuation here, so later icons and the
            // role preview are not created on this call.
            if (skill == null)
            {
                return;
            }
            IcSingleSkillUI script = AddIcon(m_skillGrid[i], m_skillicon).GetComponent<IcSingleSkillUI>();
            script.Valuation(skill.m_iTypeId,null);
            script.UpUseLvl(-1);
            m_strSkillDescribe[j] = skill.GetCurInfo();
            j++;
        }
        // The preview is created only on the first call that reaches this point; later calls keep
        // the first model even for another mercenary id.
        if (m_roleShow == null)
        {
            m_roleShow = CGameWorld.GetShowManager().CreateRoleShow(mercenaryId, null, 1);
            m_modeView.RefreshView(m_roleShow);
            if (m_roleShow != null)
                m_roleShow.CreateRole();
        }
    }

    /// <summary>
    /// onPress fires on both press and release, and the bool is passed on so the tip shows and
    /// hides; IcGoldExchange takes priority when both tip owners exist.
    /// </summary>
    private void onButton(GameObject obj,bool num)
    {
        if (IcGoldExchange.Instance)
        {
            IcGoldExchange.Instance.showTips(obj.transform.position, m_strSkillDescribe[int.Parse(obj.name)], num);
        }
        else if (IcLegatusIconUI.Instance)
        {
            IcLegatusIconUI.Instance.showTips(obj.transform.position, m_strSkillDescribe[int.Parse(obj.name)], num);
        }
                                 
    }

    /// <summary>
    /// Steps run in order: reject a mercenary that is already owned, then let TryUseTongBan accept
    /// the price, and only then write command, int 0, shop type and index. The wait state starts
    /// only if Send succeeds.
    /// </summary>
    private void onClick(GameObject obj, int num)
    {
        if (CGameWorld.MainRole().FindServantByTypeId(m_iDataid) != null)
        {
            IcMessageQueue.PushMessage("你已经有该副将了");
            return;
        }
        if (!CGameWorld.MainRole().TryUseTongBan(m_iMoney))
            return;

        CNet mapNet = CGameWorld.GetApp().MapNet;
        CG_CmdPacket packet = mapNet.BeginWrite();
        if (packet != null)
        {
            packet.WriteShort(CmdDefine.c2r_shop_item);
            packet.WriteInt(0);
            packet.WriteByte ((sbyte)ShopType.ShopType_DaoJuShang);
            packet.WriteByte((byte)m_inum);

            if (mapNet.Send(packet))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGoldEx);
            }
        }
    }

    void OnDestroy()
    {
        //-----------------------背景图
        if (m_beijing != null)
        {
            if (!m_bloadingBgBeijin)
            {
                // Unloaded here only when GetTmpPic reported false.
                Resources.UnloadAsset(m_beijing.mainTexture);
            }
            m_beijing.mainTexture = null;
            m_beijing = null;
        }
    }

    /// <summary>
    /// Parents a new instance under the slot and resets its scale to one and its position to zero
    /// so it sits on the grid origin.
    /// </summary>
    private GameObject AddIcon(Transform paren, GameObject obj)
    {
        GameObject iconObj = Object.Instantiate(obj);
        iconObj.transform.parent = paren.transform;
        iconObj.transform.localScale = Vector3.one;
        iconObj.transform.localPosition = Vector3.zero;
        return iconObj;
    }

}
