/*
 * Shows one gem socket: the gem's name, first attribute, slot icon and inlay cost, plus a button
 * whose action follows the state set by SetZhuangTai. IcCrystalMosaicNew calls Valuation and then
 * SetZhuangTai for each socket; a confirmed click calls back into that window's XiangQian or
 * ZhaiChu.
 */
using UnityEngine;

public class IcCrystalNew : MonoBehaviour
{
    [SerializeField]
    UILabel[] m_attribute = new UILabel[4];
    [SerializeField]
    Transform m_transform;

    [SerializeField]
    GameObject m_button;
    [SerializeField]
    GameObject m_obj;
    [SerializeField]
    GameObject m_zhuakou;
    [SerializeField]
    GameObject m_kexiangqian;

    /// <summary>
    /// Button captions indexed by socket state: 0 inlay, 1 remove, 2 not open.
    /// </summary>
    string[] str = new string[]{"[8E8E8E]" + Language.Get("Inlay"), Language.Get("Remove"), "[8E8E8E]" + Language.Get("Text_NotOpen")};

    /// <summary>
    /// Current socket state; 0 asks to inlay, 1 asks to remove, and 2 does nothing when clicked.
    /// </summary>
    int m_zhuangtai = 0;

    IcSlot m_slot;
    /// <summary>
    /// m_oid is the shown gem's object id, with 0 meaning none; m_num is the attribute row index
    /// that removal sends.
    /// </summary>
    int m_oid;
    int m_num;
    int m_gold;

    void Start()
    {
        UIEventListener.Get(m_button, 0).onClickIndex += OnClickButton; 
    }

    public void Valuation(CIsObject cObj, int num)
    {
        if (cObj == null)
        {
            GetOff();
            return;
        }
        m_num = num;
        m_oid = (int)cObj.m_oId;

        if (m_attribute[0])
        {
            m_attribute[0].gameObject.SetActive(true);
        }
        if (m_attribute[1])
        {
            m_attribute[1].gameObject.SetActive(true);
        }
        m_attribute[0].text = cObj.QualityName;
        // Only the gem's first end attribute is shown here, so the gem object needs at least one.
        m_attribute[1].text = cObj.m_oData.m_endAttr[0].GetStrInfo();

        if (m_slot == null)
        {
            GameObject objSlot = AddIcon(m_transform);
            m_slot = objSlot.GetComponent<IcSlot>();
        }

        m_slot.gameObject.SetActive(true);
        m_slot.ServedObj = cObj;

        // The cost is the use level times 10000; for example, use level 3 gives 30000, the amount
        // Xiangqian checks against the player's money.
        m_gold = cObj.m_pItem.m_iUseLvl * 10000;
        m_attribute[2].text = m_gold.ToString();
    }

    /// <summary>
    /// Clears the id so that Xiangqian refuses and SetZhuangTai shows the inlay hint, and hides the
    /// name, attribute and icon.
    /// </summary>
    public void GetOff()
    {
        m_oid = 0;
        if (m_attribute[0])
        {
            m_attribute[0].gameObject.SetActive(false);
        }
        if (m_attribute[1])
        {
            m_attribute[1].gameObject.SetActive(false);
        }
        if (m_attribute[2])
        {
            m_attribute[2].text = "0";
        }
        if (m_slot != null)
        {
        m_slot.gameObject.SetActive(false);
        }
    }

    private void OnClickButton(GameObject go, int iIndex)
    {
        if (m_zhuangtai == 0)
        {
            IcMessageBox.ShowMessage(Language.Get("Tips_CrystalNew_1"),
                 Language.Get("OK"), Language.Get("Cancel"), Xiangqian);
        }
        else if (m_zhuangtai == 1)
        {
            IcMessageBox.ShowMessage(Language.Get("Tips_CrystalNew_2"),
                 Language.Get("OK"), Language.Get("Cancel"), Zaichu);
        }
    }

    void Xiangqian(object[] ps)
    {
        if (m_oid == 0)
        {
            IcMessageQueue.PushMessage(Language.Get("CrystalMosaic_5"));
            return;
        }

        // The money check uses the cost computed in the last Valuation call.
        if (CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_Money) < m_gold )
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_201"));
            return;
        }
        
        IcCrystalMosaicNew.Instance.XiangQian(m_oid);
    }

    void Zaichu(object[] ps)
    {
        IcCrystalMosaicNew.Instance.ZhaiChu(m_num);
    }

    public void SetZhuangTai(int num, CIsAttrData shuxingNum)
    {
        // Any gem item id above 2 becomes state 1, for example 18501 becomes 1 (remove).
        if (num > 2)
        {
            num = 1;
        }

        m_zhuangtai = num;
        m_attribute[3].text = str[num];
        // An empty socket with a gem chosen from the list gets the inlay caption in green instead
        // of grey.
        if (m_oid != 0 && num == 0)
        {
            m_attribute[3].text = "[68cf21]" + Language.Get("Inlay");
        }

        // The inlay hint shows only when the socket is empty and no gem is chosen.
        if (m_oid == 0 && num == 0)
        {
            m_kexiangqian.SetActive(true);
        }
        else
        {
            m_kexiangqian.SetActive(false);
        }

        // A filled socket shows the equipment's own attribute data, replacing the gem's first
        // attribute that Valuation wrote.
        if (num == 1 && shuxingNum != null)
        {
            m_attribute[1].text = shuxingNum.GetStrInfo();
        }

        if (num == 2) { m_obj.SetActive(true); }
        else { m_obj.SetActive(false); }

        if (num == 1) { m_zhuakou.SetActive(true); }
        else { m_zhuakou.SetActive(false); }
    }

    UnityEngine.GameObject AddIcon(UnityEngine.Transform paren)
    {
        UnityEngine.Object gameObj = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        UnityEngine.GameObject go = GameObject.Instantiate(gameObj) as GameObject;
        go.transform.parent = paren.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        return go;
    }
}
