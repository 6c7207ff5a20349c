/*
 * Plays short-lived feedback effects under its own object: a level-up effect, floating text lines
 * over one of two backdrop prefabs, resource-full and top-up prompts, a not-enough message box and
 * a positioned coin tip bubble. It registers itself as
 * IcCommonUIManager.Instance.TextEffectUIManage on Start and clears that on destroy, so other code
 * reaches it through the manager. The level-up and floating-text effects share m_clone. Starting
 * either one first destroys the previous clone and stops running coroutines, so only the latest
 * effect stays on screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcTextEffectUI : MonoBehaviour {

    [SerializeField]
    UIFont m_font;

    /// <summary>
    /// 铜币效果
    /// </summary>
    [SerializeField]
    GameObject effectPrefab;
    /// <summary>
    /// 元宝效果
    /// </summary>
    [SerializeField]
    GameObject effectPrefab2;
    /// <summary>
    /// 升级效果
    /// </summary>
    [SerializeField]
    GameObject effectPrefab3;
    /// <summary>
    /// 克隆出来的效果
    /// </summary>
    GameObject m_clone;
    /// <summary>
    /// 显示资源“已满”提示的预制
    /// </summary>
    [SerializeField]
    GameObject m_itemOrJiangPrefab;
    /// <summary>
    /// 显示【充值】元宝富农预制
    /// </summary>
    [SerializeField]
    GameObject m_addStuffPrefab;

    [SerializeField]
    float m_moveYDistance = 100;
    [SerializeField]
    float m_moveTime = 1.5f;
    [SerializeField]
    float m_perTime = 0.5f;
    /// <summary>
    /// 效果销毁的时间 两倍的m_moveTime
    /// </summary>
    public float m_effectDestoryTime = 3f;

    [SerializeField]
    GameObject m_coinTip;

    UILabel m_textTip;
    UISprite m_coinBg;
    GameObject m_coinObj;

    void Start()
    {
        IcCommonUIManager.Instance.TextEffectUIManage = this;
    }

    void OnDestroy()
    {
        IcCommonUIManager.Instance.TextEffectUIManage = null;
    }

    /// <summary>
    /// 效果类型1：升级
    /// </summary>
    /// <param name="index"></param>
    public void SetEffect(int index)
    {
        // The index argument is ignored. The old clone is removed and any text coroutine is
        // stopped, so that coroutine's delayed destroy cannot remove the new clone.
        if (m_clone != null)
        {
            CUtil.Destroy(m_clone);
            StopAllCoroutines();
        }
        if (effectPrefab3 != null)
        {
            m_clone = CUtil.AddChild(gameObject, effectPrefab3);
            //升级声效
            IcAudioSystem.Instance.PlaySound("levelup.wav", 1f, false);
        }
    }

    /// <summary>
    /// 效果类型2：铜币元宝获取
    /// </summary>
    public void SetEffect(List<string> list, int index = 0)
    {
        // Both branches start the same coroutine; they differ only in the cleanup before it.
        if (m_clone != null)
        {
            CUtil.Destroy(m_clone);
            StopAllCoroutines();
            StartCoroutine(SetTextEffect(list, index));
        }
        else
        {
            StartCoroutine(SetTextEffect(list, index));
        }
    }

    public IEnumerator SetTextEffect(List<string> list, int index)
    {
        // An empty list spawns nothing, not even the backdrop.
        if (list.Count == 0)
        {
            yield break;
        }
        // The backdrop appears only when both prefabs are assigned: index 0 picks the first prefab
        // and any other value picks the second.
        if (effectPrefab != null && effectPrefab2 != null)
        {
            if (index == 0)
            {
                m_clone = CUtil.AddChild(gameObject, effectPrefab);
            }
            else 
            {
                m_clone = CUtil.AddChild(gameObject, effectPrefab2);
            }
            m_clone.transform.localPosition = new Vector3(0, 0, -500);
        }
        // A new label starts every m_perTime seconds and rises m_moveYDistance in m_moveTime, and
        // OnComplete destroys it. With three lines and the default values, the last label starts
        // at 1.0 s, the loop ends at 1.5 s and the backdrop is removed at 4.5 s.
        for (int i = 0; i < list.Count; i++)
        {
            UILabel lbl = CreateLable();
            lbl.text = list[i];
            iTween.MoveTo(lbl.gameObject, iTween.Hash(
                "y", m_moveYDistance,
                "time", m_moveTime,
                "islocal", true,
                "easetype", iTween.EaseType.linear,
                "oncomplete", "OnComplete",
                "oncompletetarget", gameObject,
                "oncompleteparams", lbl
            ));
            iTween.ColorTo(lbl.gameObject, iTween.Hash(
                "color", new Color(1, 1, 1, 0),
                "time", m_moveTime / 2,
                "delay", m_moveTime / 2,
                "easetype", iTween.EaseType.easeInQuad,
                "onupdate", "OnAlphaUpdate",
                "onupdatetarget", gameObject,
                "onupdateparams", lbl
            ));
            yield return new WaitForSeconds(m_perTime);
        }
        // Abs turns a negative inspector value into a positive wait, so -3 still waits 3 seconds.
        yield return new WaitForSeconds(Mathf.Abs(m_effectDestoryTime));
        if (m_clone != null)
        {
            CUtil.Destroy(m_clone);
        }
    }

    void OnComplete(UILabel lbl)
    {
        CUtil.Destroy(lbl.gameObject);
    }

    void OnAlphaUpdate(UILabel lbl)
    {
        // Alpha falls linearly with the label's local height, so halfway up m_moveYDistance it is
        // 0.5. Labels start at y 0 in CreateLable, so the ratio runs from 0 to 1.
        lbl.alpha = Mathf.Lerp(1, 0, lbl.cachedTransform.localPosition.y / m_moveYDistance);
    }

    UILabel CreateLable()
    {
        UILabel lbl = NGUITools.AddWidget<UILabel>(gameObject);
		lbl.bitmapFont = m_font;
		lbl.cachedTransform.localScale = new Vector3(40, 40, 1);
		lbl.cachedTransform.localPosition = new Vector3(0, 0, -300);
        lbl.pivot = UIWidget.Pivot.Top;
        lbl.effectStyle = UILabel.Effect.Outline;
        return lbl;
    }

    /// <summary>
    /// 创建资源已满的提示效果
    /// </summary>
    /// <param name="msg">提示信息</param>
    /// <param name="currentPanel">当前处于哪个界面？</param>
    /// <param name="emd">光的效果图，为了与衣服，技能光效区分开 </param>
    public void SetItemOrJiangFull(string msg, string currentPanel, EMaterialDefault emd)
    {
        if (m_itemOrJiangPrefab != null)
        {
            // Each call adds a new prompt object and keeps no reference to it. When the object has
            // an IcGradeGuildUI, that component is told to destroy itself after its animation.
            GameObject itemOrJiangObject = CUtil.AddChild(gameObject, m_itemOrJiangPrefab);
            itemOrJiangObject.transform.localPosition = new Vector3(0, 0, -500);
            //获取组件
            IcGradeGuildUI itemOrJiang = itemOrJiangObject.GetComponent<IcGradeGuildUI>();
            if (itemOrJiang != null)
            {
                //动画结束销毁
                itemOrJiang.isNeedDestroy = true;
                //设置提示信息 当前UI名称 效果图
                itemOrJiang.SetTipInfo(msg, currentPanel, emd);
            }
        }
    }


	 /// <summary>
    /// 创建铜币已满的提示效果该效果没有动画
    /// </summary>
    /// <param name="iShopIndex"></param>
    public void SetAddStuff(int iShopIndex)
    {
        if (m_addStuffPrefab != null)
        {
            GameObject itemOrJiangObject = CUtil.AddChild(gameObject, m_addStuffPrefab);
            itemOrJiangObject.transform.localPosition = new Vector3(0, 0, -500);
        }
    }

    /// <summary>
    /// 资源不够，弹出提示框
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="iItemId"></param>
    public void AutoNoneEnoughTip(string msg, int iItemId)
    {
        // The item id is handed to the message box after the callbacks, and AutoTipSure reads it
        // back as arg[0]; Cancel has no handler.
        IcMessageBox.ShowMessage(msg, Language.Get("OK"), Language.Get("Cancel"), AutoTipSure, null, iItemId);
    }

    void AutoTipSure(object[] arg)
    {
        int iItemId = (int)arg[0];
    }

    public void UpdateAddStuff()
    {
    }

    /// <summary>
    /// 设置luckyman 气泡的提示
    /// </summary>
    /// <param name="vPos">luckyman 的坐标</param>
    /// <param name="eType">提示的内容</param>
    /// <param name="bShow">是否显示</param>
    public void SetCoinTip(Vector3 vPos, ECoinType eType, bool bShow)
    {
        if (m_coinTip == null)
        {
            return ;
        }

        // The bubble is created once and reused. Its label and sprite are looked up lazily, and if
        // either cannot be found the call does nothing.
        if (m_coinObj == null)
        {
            m_coinObj = CUtil.AddChild(gameObject, m_coinTip);
        }

        if (m_coinObj==null)
        {
             return ;
        }

        if (m_textTip == null)
        {
            m_textTip = m_coinObj.GetComponentInChildren<UILabel>();
        }
        if (m_coinBg == null)
        {
            m_coinBg = m_coinObj.GetComponentInChildren<UISprite>();
        }

        if (m_textTip == null || m_coinBg == null)
        {
            return;
        }

        // Hiding only deactivates the cached bubble, so its text and size stay as they were.
        if (!bShow)
        {
            m_coinObj.SetActive(bShow);
            return;
        }

        m_coinObj.SetActive(bShow);
        // Placed 40 units below the given point, at z -500.
        m_coinObj.transform.localPosition = new Vector3(vPos.x, vPos.y - 40, -500);
        // The text key is built from the enum's integer value.
        m_textTip.text = Language.Get("FormatIconTip_" + (int)eType);
        float fLength = m_textTip.relativeSize.x;
        // The background width follows the text: rendered width times the label's x scale, plus 20
        // padding. For example, 5 × 20 + 20 gives 120, with a fixed height of 30.
        m_coinBg.cachedTransform.localScale = new Vector3(fLength*m_textTip.cachedTransform.localScale.x + 20, 30, 1);
    }
}
