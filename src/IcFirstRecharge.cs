/*
 * Builds the first-recharge panel once, on Awake. It registers itself as the static Instance,
 * loads the banner texture and wires both buttons to one index-based click handler. It then shows
 * the VIP-exp attribute and fills four item slots from the item manager's award data. A coroutine
 * attaches a button effect to the first button after the UI manager's shared delay. OnDestroy
 * releases the texture, unloading it only when GetTmpPic reported false.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 首充界面
/// </summary>
public class IcFirstRecharge : MonoBehaviour
{
    [SerializeField]
    private UILabel m_num;          //当前VIP点数
    [SerializeField]
    private GameObject[] m_awardObj = new GameObject[4];        //插槽
    [SerializeField]
    private GameObject[] m_Button = new GameObject[2];
    [SerializeField]
    private UITexture m_texture;    //图片

    private static IcFirstRecharge instance = null;
    public static IcFirstRecharge Instance { get { return instance; } }

    private FirstAward m_awardData;
    /// <summary>
    /// Slots are created on first use per award parent and reused if Open runs again; the length of
    /// 4 must cover m_awardObj.Length.
    /// </summary>
    private IcSlot[] m_slot = new IcSlot[4];

    /// <summary>
    /// Result of GetTmpPic; when false, OnDestroy unloads the texture itself.
    /// </summary>
    bool m_isJiaZhai;

    private IcEffectFixPosition m_pBtnEffect;//按钮特效

    void Awake()
    {
        // Set before Open so the static accessor is already valid while the panel fills itself.
        instance = this;
        m_Button[0].transform.FindChild("label").GetComponent<UILabel>().text = Language.Get("Text_RechargeNow");
        Open();
    }
    
    /// <summary>
    /// 初始化界面
    /// </summary>
    private void Open()
    {
        string file = "uipic/fuli/souchong";
        m_isJiaZhai = MyTxtResources.GetTmpPic(file, m_texture);
        for (int i = 0; i < m_Button.Length; i++)
        {
            // The listener hands back each button's array index, so one handler tells button 0
            // from button 1.
            UIEventListener.Get(m_Button[i], i).onClickIndex += onClickButton;
        }
        // The label shows the saved VIP-exp attribute followed by a fixed "/50".
        m_num.text = string.Format("{0}/50", CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_VipExp));
        m_awardData = CGameWorld.GetItemManager().GetawardData();
        for (int i = 0; i < m_awardObj.Length; i++)
        {
            //添加物品
            if (m_slot[i] == null)
            {
                GameObject icon = AddIcon(this.m_awardObj[i].transform);
                m_slot[i] = icon.GetComponent<IcSlot>();
            }
            // If BCreateCIsObject fails, the slot keeps whatever object and count it held before.
            CIsItem item = CGameWorld.GetItemManager().Search(m_awardData.m_awardId[i]);
            CIsObject temp = new CIsObject();
            if (temp.BCreateCIsObject(item, 1) == true)
            {
                m_slot[i].ServedObj = temp;
                m_slot[i].Num = m_awardData.m_awardNum[i];
            }
        }
        StartCoroutine(waittime());
    }

    IEnumerator waittime()
    {
        // After the shared delay, the current m_pBtnEffect goes into AddbuttonEffect and the
        // returned reference replaces it.
        yield return new WaitForSeconds(IcCommonUIManager.Instance.m_iDelayTime);
        m_pBtnEffect = CGameWorld.GetApp().AddbuttonEffect(m_pBtnEffect, m_Button[0], 1.2f);
    }
    /// <summary>
    /// 删除图片
    /// </summary>
    void OnDestroy()
    {
        if (m_texture != null)
        {
            // Unloading happens only for a false flag; in both cases the reference is then
            // cleared.
            if (!m_isJiaZhai)
            {
                Resources.UnloadAsset(m_texture.mainTexture);
            }
            m_texture.mainTexture = null;
            m_texture = null;
        }
    }

    /// <summary>
    /// 按钮点击
    /// </summary>
    void onClickButton(GameObject go, int iIndex)
    {
        // Index 0 is the recharge button labelled in Awake; any other index just closes this
        // window.
        if (iIndex == 0)
        {
            IcCommonUIManager.Instance.DeleteAllWindowExpectMain();
            IcCommonUIManager.Instance.OpenWindow("RechargeUI", false, true);
        }
        else
        {
            IcCommonUIManager.Instance.DeleteWindow("FirstRechargeUI", true);
        }
    }

    /// <summary>
    /// 添加物品
    /// </summary>
    private GameObject AddIcon(Transform paren)
    {
        // Each call instantiates a new copy of the shared item-slot prefab, so Open caches the
        // resulting IcSlot; scale and position are reset after parenting to centre it at unit
        // size.
        GameObject obj = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        GameObject go = Object.Instantiate(obj);
        go.transform.parent = paren.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        return go;
    }
}
