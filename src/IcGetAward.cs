/*
 * Shows a popup of up to four rewards, each an item slot plus a name label, laid out in a
 * two-by-two grid. CreateInstance replaces any popup already shown with a new one loaded from a
 * Resources prefab under the common UI manager, then clears it. Callers fill entries with SetAward
 * and can start PlayAnimation, which slides the popup in, holds it, slides it out and destroys it.
 * current refers to the most recently created popup.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 获得物品界面.
/// </summary>
public class IcGetAward : MonoBehaviour
{
    private const int MAX_ICON_COUNT = 4;
    [SerializeField]
    private UILabel[] m_names = new UILabel[ MAX_ICON_COUNT ];

    /// <summary>
    /// Slot prefab; Awake loads it when it has not been assigned.
    /// </summary>
    private GameObject m_templateSlot;
    [SerializeField]
    private GameObject m_slotRoot;
    /// <summary>
    /// Filled in Awake, one slot per grid cell.
    /// </summary>
    private IcSlot[] m_slots = new IcSlot[ MAX_ICON_COUNT ];
    public static IcGetAward current;
    void Awake()
    {
        if (m_templateSlot == null)
        {
            m_templateSlot = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        }
        if (m_templateSlot != null && m_slotRoot != null)
        {
            // Grid position from the index: odd indices go in the right column (x 98) and even
            // ones in the left (x -127); indices 2 and 3 form the lower row (y -16.2), and 0 and 1
            // the upper row (y 43.5).
            for (int i = 0; i < MAX_ICON_COUNT; ++i)
            {
                GameObject go = CUtil.AddChild(m_slotRoot,m_templateSlot,false);
                if (null != go)
                {
                    float x = ( i % 2 == 1 ) ? 98.0f : -127.0f;
                    float y = ( (i / 2) == 1 ) ? -16.2f : 43.5f;
                    go.transform.localPosition = new Vector3(x, y, 0);
                    m_slots[i] = go.GetComponent<IcSlot>();
                    if (m_slots[i] != null)
                    {
                        m_slots[i].ShowNum(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 静态函数, 创建Instance.
    /// </summary>
    /// <returns></returns>
    public static IcGetAward CreateInstance()
    {
        if(current != null)
        {
            // The old popup's animation coroutine is stopped before its object is destroyed.
            current.StopAllCoroutines();
            CUtil.Destroy(current.gameObject);
        }

        UnityEngine.Object go = Resources.Load("ui/control/GetAwardPrefab");
        if (go == null)
        {
            return null;
        }
        GameObject instObj = CUtil.AddChild(IcCommonUIManager.Instance.gameObject, go,false);
        if (instObj == null)
        {
            return null;
        }
        instObj.name = "GetAwardInst";
        current = instObj.GetComponentInChildren<IcGetAward>();
        if (current != null)
        {
            current.Clear();
        }
        return current;
    }
    /// <summary>
    /// 清除所有.
    /// </summary>
    public void Clear()
    {
        // Type 0 with count 0 hides every entry whatever type 0 maps to, because it is either
        // eAward_None or fails each branch's count > 0 test.
        for (int i = 0; i < MAX_ICON_COUNT; ++i)
        {
            SetAward(i, 0, 0);
        }
    }
    /// <summary>
    /// 设置奖励.
    /// </summary>
    public void SetAward(int index, int type, int count)
    {
        // type encodes the reward: negative values are negated item ids, 0 to 16 are EAwardType
        // values, and 17 or above is rejected. A bad index or a missing slot or label only logs.
        // An unknown item, a rejected type, eAward_None, a count not above zero or an unhandled
        // award type hides both the slot and its label.
        if (index < 0 || index >= MAX_ICON_COUNT)
        {
            IcLog.LogError(string.Format("IcGetAward SetAward error: index = {0} is invalid.", index));
            return;
        }
        if (m_slots[index] == null || m_names[index] == null)
        {
            IcLog.LogError(string.Format("IcGetAward SetAward error: index = {0} has no icon or name label.", index));
            return;
        }
        // 默认
        m_slots[index].gameObject.SetActive(true);
        m_slots[index].SetScale(0.625f); //100% *0.625 = 62.5%
        // Defaults are applied before the type is examined, so a reused slot does not keep the
        // previous entry's name, number or scale.
        m_slots[index].Name = string.Empty;
        m_slots[index].Num = 0;
        m_names[index].gameObject.SetActive(true);

        // 物品.
        if (type < 0)
        {
            // -type recovers the item id; for example, type -1005 looks up item 1005.
            CIsItem item = CGameWorld.GetItemManager().Search(-type);
            if (item != null)
            {
                m_slots[index].ServedObj = item;
                m_slots[index].Num = count;

                string qualityStr = CItemDefine.GetColorFormatByQuality(item.m_eQLvl, string.Format("{0}", item.Name));
                // The label text is the quality-coloured name, then the characters backslash and
                // n, then x and the count.
                qualityStr = string.Format("{0}\\nx {1}", qualityStr, count);
                m_names[index].text = qualityStr;
            }
            else
            {
                IcLog.LogError(string.Format("IcGetAward SetAward error: itemId = {0} not found.", type));
                m_slots[index].gameObject.SetActive(false);
                m_names[index].gameObject.SetActive(false);
                return;
            }
            return;
        }
        // 其它
        if (type >= 17)
        {
            IcLog.LogError(string.Format("IcGetAward SetAward error: award type = {0} is invalid.", type));
            m_slots[index].gameObject.SetActive(false);
            m_names[index].gameObject.SetActive(false);
            return;
        }
        EAwardType eAwardType = (EAwardType)type;
        if (eAwardType == EAwardType.eAward_None)
        {
            m_slots[index].gameObject.SetActive(false);
            m_names[index].gameObject.SetActive(false);
            return;
        }
        // 英雄
        else if (eAwardType == EAwardType.eAward_Hero && count > 0)
        {
            // For heroes, count is the id passed to FindCreatureTP, not an amount. If no role is
            // found, the slot stays visible with its defaults and the label keeps its previous
            // text.
            IcRoleInfo role = CGameWorld.GetRoleManager().FindCreatureTP(count);
            if (role != null)
            {
                m_slots[index].ServedObj = role;
                m_slots[index].ShowEffect = true;
                // Overrides the 0.625 default with a smaller scale for heroes.
                m_slots[index].SetScale(0.5f);
                m_names[index].text = role.QualityName;
            }
        }
        // 金钱
        else if (eAwardType == EAwardType.eAward_Money && count > 0)
        {
            m_slots[index].SetAwardSlot(EAwardType.eAward_Money, count, false);
            string strIcon = Language.Get("Gold");
            strIcon = string.Format("{0}\\nx {1}", strIcon,count);
            m_names[index].text = strIcon;
        }
        // 钻石.
        else if (eAwardType == EAwardType.eAward_YuanBao && count > 0)
        {
            m_slots[index].SetAwardSlot(EAwardType.eAward_YuanBao, count, false);
            string strIcon = Language.Get("VIP_MONEY");
            strIcon = string.Format("{0}\\nx {1}", strIcon,count);
            m_names[index].text = strIcon;

            IcUIDataManager.CreateInstance();
        }
        // 体力
        else if (eAwardType == EAwardType.eAward_TiLi && count > 0)
        {
            m_slots[index].SetAwardSlot(EAwardType.eAward_TiLi, count, false);
            string strIcon = Language.Get("TILI");
            strIcon = string.Format("{0}\\nx {1}", strIcon,count);
            m_names[index].text = strIcon;
        }
        // 声望
        else if(eAwardType == EAwardType.eAward_ShengWang && count > 0)
        {
            m_slots[index].SetAwardSlot(EAwardType.eAward_ShengWang, count, false);
            string strIcon = Language.Get("ShengWang");
            strIcon = string.Format("{0}\\nx {1}", strIcon, count);
            m_names[index].text = strIcon;
        }
        else
        {
            m_slots[index].gameObject.SetActive(false);
            m_names[index].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// min and max are vertical positions given as fractions of a 640-unit span, where 0.5 is the
    /// centre.
    /// </summary>
    public void PlayAnimation(float min, float max, float delayTime, float shiftTime)
    {
        StartCoroutine(AnimCoroutine(min, max, delayTime, shiftTime));
    }
    private IEnumerator AnimCoroutine(float min, float max, float delayTime, float shiftTime)
    {
        // A fraction f maps to y = 640 * f - 320, so 0 gives -320, 0.5 gives 0 and 1 gives 320; z
        // stays at -300 throughout.
        float minY = 640 * min - 320f;
        Transform trans = this.transform;
        trans.localPosition = new Vector3(0, minY, -300);
        float acTime = 0f;
        while (acTime < shiftTime)
        {
            // Stops if the object was destroyed during the previous frame.
            if (trans == null)
            {
                yield break;
            }
            float Y = Mathf.Lerp(min, 0.5f, acTime / shiftTime) * 640;
            trans.localPosition = new Vector3(0, Y - 320f, -300);
            acTime += Time.deltaTime;
            yield return null;
        }
        if (trans == null)
        {
            yield break;
        }
        // Snaps to the centre after the first slide, because the last frame's interpolation stops
        // short of 1.
        trans.localPosition = new Vector3(0, 0f, -300);
        yield return new WaitForSeconds(delayTime);
        acTime = 0f;
        while (acTime < shiftTime)
        {
            if (trans == null)
            {
                yield break;
            }
            float Y = Mathf.Lerp(0.5f, max, acTime / shiftTime) * 640;
            trans.localPosition = new Vector3(0f, Y - 320f, -300);
            acTime += Time.deltaTime;
            yield return null;
        }
        // The popup removes itself once the slide-out finishes.
        CUtil.Destroy(this.gameObject);
    }
}
