/*
 * Shows one of three ride tiers, fixed at levels 0, 10 and 15, as a 3D model in one of three
 * slots, where slot 1 is the center and an item moved to slot 2 is hidden. UpdateInfo must run
 * first: it stores the object and slot transforms, works out this item's slot from the object's
 * EvoLvl attribute in SetPosId, then builds the model in SetCurrentModel, which relies on the tier
 * and slot just computed. Once its show refreshes, the item of the current tier starts tiny and
 * runs into the center on a 0.5 s position tween, and the tween's finish callback switches it to
 * swait. ViewModel and QiangHuaRefreshModelPos later rotate the slots, and OnDestroy hands the
 * show back to the show manager.
 */
using UnityEngine;
using System.Collections;

// 展示骑乘的item
public class IcRiderViewItem : MonoBehaviour
{
    #region Fields
    [SerializeField]
    private TweenPosition m_tweenPos;
    private Transform m_transform;
    /// <summary>
    /// Tier index of this item, 0 to 2, which also indexes m_iLevelArry; it is -1 until UpdateInfo
    /// runs.
    /// </summary>
    private int m_iJieNum = -1;
    [SerializeField]
    private IcModelView m_modelView;
    private CIsObject m_pObj;
    private int m_iLevel;
    /// <summary>
    /// Tier of the player's current ride, 0 to 2, bucketed from EvoLvl by SetPosId and
    /// UpdateRideJie; it is -1 until then.
    /// </summary>
    private int m_iNowRideJie = -1;
    // 10级和15级展示的物品已经固定
    private int[] m_iLevelArry = new int[] { 0, 10, 15};
    /// <summary>
    /// Slot transforms are held by reference from the caller; index 1 is the center slot.
    /// </summary>
    private Transform[] m_threePos;
    [SerializeField]
    private UISprite m_nameSpr;
    [SerializeField]
    private UISprite[] m_lvlSpriteArry;
    [SerializeField]
    private Transform m_lvlTrs;
    private Vector3 m_namePos = Vector3.zero;
    [SerializeField]
    private TweenAlpha m_lvlAndNameTweenAlpha;
    // 当前是否需要更新当前骑乘的特效
    private bool m_bNeedUpdateEffectScale;
    // 播放swait动作
    private bool m_bPlaySWait;
    // 四个模型播放animator state时间
    private float[] m_playAnimatorStateTime = new float[] {1.05f,3.34f,0.58f,6.51f};
    // 骑乘展示
    private IcRoleShow m_rideShow;
    /// <summary>
    /// Set true when SetPosId or UpdateRideJie finds this item's tier equal to the ride's tier;
    /// only UpdateRideJie sets it false again.
    /// </summary>
    private bool m_bCurrentModelLevel;
    /// <summary>
    /// Slot this item occupies, 0 to 2, used as an index into m_threePos.
    /// </summary>
    private int m_iPosId;
    // 物品坐标y修改幅度
    private int m_iPosYSpace = 60;
    private Vector3 m_modelInitPos = Vector3.zero;
    // 骑乘级别低的缩放倍数
    private float m_minRideModelNum = 0.4f;
    #endregion
    #region UnityCallBack
    /// <summary>
    /// The tween starts disabled so it plays only on PlayForward. worldSpace is on because from and
    /// to are filled from Transform.position, and FinishTweenPos is hooked as the finish callback
    /// for every position tween.
    /// </summary>
    void Awake()
    {
        m_transform = transform;
        if (null != m_tweenPos)
        {
            m_tweenPos.enabled = false;
            m_tweenPos.worldSpace = true;
            m_tweenPos.SetOnFinished(FinishTweenPos);
        }
        if (null != m_lvlAndNameTweenAlpha)
        {
            m_lvlAndNameTweenAlpha.enabled = false;
        }
    }
    #endregion
    #region Method
    // 数据更新
    public void UpdateInfo(CIsObject pObj, int iIndex, Transform[] initPos, Vector3 namePos)
    {
        // iIndex must be 0, 1 or 2 because it indexes the three-entry level table; a null object
        // leaves all earlier state untouched.
        if (pObj == null) { return; }
        m_pObj = pObj;
        m_namePos = namePos;
        m_threePos = initPos;
        ResetPosByItemId();
        m_iLevel = m_iLevelArry[iIndex];
        m_iJieNum = iIndex;
        // Every item is hidden here; SetCurrentModel reactivates only the item whose tier matches
        // the ride's, and the rest stay hidden until a later slot change.
        gameObject.SetActive(false);
        
        // SetPosId must run before SetCurrentModel, which reads m_iNowRideJie and m_iPosId.
        SetPosId();
        SetNamePos();
        SetCurrentModel();
        // This overwrites the start position SetCurrentModel set, but the tween's from value was
        // already captured there, so the current-tier item still runs in from its starting point.
        if (null != m_threePos[m_iPosId])
        {
            transform.position = m_threePos[m_iPosId].position;
        }
        SetNameInfo();
        if(m_iPosId == 1)
        {
            // 设置tips
            SetViewNextJieTip();
        }

    }

    // 如果是乘云帆添加坐标修正
    private void ResetPosByItemId()
    { 
        // For item id 17001 the slot transforms themselves are moved, since they are references:
        // the center slot drops 0.1 and the side slots drop 0.05 in world units.
        CIsData pData = m_pObj.QueryData();
        CIsItem pItem = m_pObj.QueryItem();
        if (pData == null || pItem == null) { return; }
        if(pItem.m_iItemID == 17001)
        {
            // 修正坐标
            for (int i = 0; i < 3; ++i)
            {
                if(null != m_threePos[i])
                {
                    Vector3 pos = m_threePos[i].position;
                    if(i == 1)
                    {
                        pos.y -= 0.1f;
                    }else
                    {
                        pos.y -= 0.05f;
                    }
                    m_threePos[i].position = pos;
                }
            }
        }
    }

    /// <summary>
    /// Write-only; assigning does nothing when no name sprite is set.
    /// </summary>
    private string Name
    {
        set
        {
            if(null != m_nameSpr)
            {
                m_nameSpr.spriteName = value;
            }
        }
    }

    private void SetNameInfo()
    {        
        if (m_pObj == null) { return; }
        CIsData pData = m_pObj.QueryData();
        CIsItem pItem = m_pObj.QueryItem();
        if (pData == null || pItem == null) { return; }
        // Uses the live EvoLvl for the current tier and the tier's fixed level otherwise, e.g. 12
        // for a ride at EvoLvl 12 versus 15 for tier 2.
        int currentJie = m_iJieNum == m_iNowRideJie ? pData.GetAttr((int)EAttrType.EAT_EvoLvl) : m_iLevel;
    }

    private void SetNameType(int iNameIndex, int iLvl)
    {
        // Only the last digit of iNameIndex is kept, so 13 gives name_03.
        iNameIndex = iNameIndex % 10;
        Name = string.Format("name_0{0}", iNameIndex);
        // Above 9, sprite 0 shows the tens digit and every other sprite the ones digit, e.g. 15
        // gives icon_01 and icon_05 with the group at x 22; for 0 to 9 only sprite 1 shows the
        // digit and the group moves to x 16.
        if (iLvl > 9)
        {
            for (int i = 0; i < m_lvlSpriteArry.Length; ++i)
            {
                if (null != m_lvlSpriteArry[i])
                {
                    m_lvlSpriteArry[i].gameObject.SetActive(true);
                    m_lvlSpriteArry[i].spriteName = string.Format("icon_0{0}", i == 0 ? (iLvl / 10) : (iLvl % 10));
                }
            }
            Vector3 pos = m_lvlTrs.localPosition;
            pos.x = 22;
            m_lvlTrs.localPosition = pos;
        }
        else
        {
            for (int i = 0; i < m_lvlSpriteArry.Length; ++i)
            {
                if (null != m_lvlSpriteArry[i])
                {
                    if(i == 1)
                    {
                        m_lvlSpriteArry[i].gameObject.SetActive(true);
                        m_lvlSpriteArry[i].spriteName = string.Format("icon_0{0}", iLvl);
                    }else
                    {
                        m_lvlSpriteArry[i].gameObject.SetActive(false);
                    }
                }
            }
            Vector3 pos = m_lvlTrs.localPosition;
            pos.x = 16;
            m_lvlTrs.localPosition = pos;
        }
    }
    // 设置名字的坐标
    private void SetNamePos()
    {
        // Only the y of the name and level group's world position changes, through the float
        // overload below.
        Vector3 mPos = m_lvlAndNameTweenAlpha.transform.position;
        mPos.y = SetNamePos(mPos.y);
        m_lvlAndNameTweenAlpha.transform.position = mPos;
    }

    // 显示当前骑乘模型
    public void SetCurrentModel()
    {
        if (m_pObj == null) { return; }
        CIsItem pItem = m_pObj.QueryItem();
        CIsData pData = m_pObj.QueryData();
        if (pItem == null || pData == null) { return; }
        int iUiAniIndex = 0;
        int iShowType = pItem.m_iShowType;
       
        // The show is created once and reused by later calls, and tier 2 (level 15) adds 10 to the
        // show type only at creation.
        if(m_rideShow == null)
        {
            if(m_iLevel > 14)
            {
                iShowType = iShowType + 10;
            }
            m_rideShow = CGameWorld.GetShowManager().CreateRoleShow(iShowType, null, 2);
        }
        
        // The current tier sits at x 0 with slot 0's y and z at 0.01 scale, so it grows to full
        // size while tweening in; m_bPlaySWait lets FinishTweenPos switch it to swait once.
        if(m_iJieNum == m_iNowRideJie)
        {
            // 如果是当前骑乘
            m_transform.position = new Vector3(0, m_threePos[0].position.y, m_threePos[0].position.z);
            m_transform.localScale = Vector3.one * 0.01f;
            gameObject.SetActive(true);
            m_bPlaySWait = true;
        }else
        {
            // 将特效隐藏
            m_rideShow.SetRideEffect(false);
            m_transform.localScale = Vector3.one * m_minRideModelNum;
        }
        // 当前骑乘级别播放跑动
        if (m_iJieNum == m_iNowRideJie)
        {
            // Only the current tier registers the refresh callback that starts its run-in.
            m_rideShow.AddRefreshViewCB(new IcRoleShow.RefreshView(PreModelViewRefresh));
        }
        m_modelView.RefreshView(m_rideShow);
        if (null != m_rideShow)
        {
            m_rideShow.CreateRole();
        }


        // UI animation index is 3 for levels 10 and 15 and 1 for level 0.
        if (m_iLevel > 9)
        {
            iUiAniIndex = 3;
        }
        else
        {
            iUiAniIndex = 1;
        }
        
        m_rideShow.ShowRideEffectOnRideInfoUI(iShowType, iUiAniIndex);

        // 3d坐标缩放,位置修正
        if (m_iPosId == 2)
        {
            m_transform.localPosition = new Vector3(-53, 70, -150);
        }
        // Captured now so the first tween starts here, even after UpdateInfo moves the transform
        // to its slot.
        m_tweenPos.from = m_transform.position;
    }

    // 满足当前第一级别的骑乘特效
 
    void PreModelViewRefresh(IcRoleShow roleShow)
    {
        if (roleShow == null) { return; }
        if (m_pObj == null) { return; }
        CIsItem pItem = m_pObj.QueryItem();
        if (pItem == null) { return; }
        // After a refresh, FirstView starts the run and the 0.5 s tween at 0.02 s, FinishTweenPos
        // sets swait when the tween ends, and await follows once the chosen animation time has
        // passed.
        StartCoroutine(FirstView(0.02f));

        // This takes an index into the four entries by item id modulo 5, minus 1, wrapped to the
        // array length. An id ending in 0 or 5 wraps to 3, as does one ending in 4 or 9. The id
        // decides which of the four times is used.
        int iAnimIndex = (pItem.m_iItemID % 5 - 1 + m_playAnimatorStateTime.Length) % m_playAnimatorStateTime.Length;
        float currentTime = m_playAnimatorStateTime[iAnimIndex];

        // 0.02 is FirstView's delay and 0.5 the tween's duration; for item id 17001, index 0 gives
        // 1.05 + 0.02 + 0.5 = 1.57 s before await.
        float mwaitTime = currentTime + 0.02f + 0.5f;

        StartCoroutine(WaitForPlayAnimat(mwaitTime));
    }

    IEnumerator FirstView(float time)
    {
        yield return new WaitForSeconds(time);
        // Stays true from the start of the run-in until FinishTweenPos clears it.
        m_bNeedUpdateEffectScale = true;
        m_rideShow.GetRole().ChangeAnimatorState(eAnimatorState.arun, null);
        m_tweenPos.to = m_threePos[1].position;
        m_tweenPos.duration = 0.5f;
        m_tweenPos.PlayForward();
        TweenScale.Begin(gameObject, 0.5f, Vector3.one);
    }

    // tween完成的回调函数
    void FinishTweenPos()
    {
        // Runs after every position tween of this item, but refreshes the effect scale only when
        // the item ended in the center.
        m_bNeedUpdateEffectScale = false;
        if(m_rideShow != null && m_iPosId == 1)
        {
            m_rideShow.UpdateRiderEffectScale();
        }
        // Only the first tween of the current-tier item gets here, since SetCurrentModel alone
        // sets this flag.
        if(m_bPlaySWait)
        {
            m_bPlaySWait = false;
            m_rideShow.GetRole().ChangeAnimatorState(eAnimatorState.swait, null);
            // 设置按钮
            if(null != IcCommonUIManager.Instance.m_riderInfoManager)
            {
                IcCommonUIManager.Instance.m_riderInfoManager.SetViewButtonState();
            }
        }
    }
    
    // namePos传入的是一个世界坐标
    private float SetNamePos(float posY )
    {       
        // 设置名字的坐标
        CIsData pData = m_pObj.QueryData();
        CIsItem pItem = m_pObj.QueryItem();
        // Only item id 17001 is shifted up, by 0.3 for tiers 0 and 2 and by 0.305 for tier 1;
        // other items keep posY.
        if (pData == null || pItem == null) { return posY; }
        
        // 如果是乘云帆坐标修正
        if(pItem.m_iItemID == 17001)
        {
            if (m_iJieNum == 0 || m_iJieNum == 2)
                posY += 0.3f;
            else if (m_iJieNum == 1)
                posY += 0.305f;
        }
        
        return posY;
    }

    private System.Collections.IEnumerator WaitForPlayAnimat(float time)
    {
        yield return new WaitForSeconds(time);
        m_rideShow.GetRole().ChangeAnimatorState(eAnimatorState.@await, null);
    }

    private void SetPosId()
    {
        if (m_pObj == null) { return; }
        CIsData pData = m_pObj.QueryData();
        if (pData == null) { return; }
        // EvoLvl is bucketed into tiers: 15 and above is 2, 10 to 14 is 1, anything lower is 0.
        m_iNowRideJie = pData.GetAttr((int)EAttrType.EAT_EvoLvl);
        // 获得当前阶
        if (m_iNowRideJie > 14)
        {
            m_iNowRideJie = 2;
        }
        else if(m_iNowRideJie > 9)
        {
            m_iNowRideJie = 1;
        }else
        {
            m_iNowRideJie = 0;
        }
        // The slot is this tier's offset from the current tier, wrapped mod 3 around center 1: at
        // EvoLvl 12 (tier 1), tier 2 gets (1 + 1) % 3 = 2 and tier 0 gets (1 - 1 + 3) % 3 = 0; at
        // EvoLvl 3, tier 2 gets (1 + 2) % 3 = 0.
        if(m_iNowRideJie == m_iJieNum)
        {
            m_iPosId = 1;
            m_bCurrentModelLevel = true;
        }else if(m_iJieNum > m_iNowRideJie)
        {
            m_iPosId = (1 + (m_iJieNum - m_iNowRideJie)) % 3;
        }
        else
        {
            m_iPosId = (1 - (m_iNowRideJie - m_iJieNum) + 3) % 3;
        }
    }
    // 查看骑乘模型
    public void ViewModel()
    {
        // Rotates one slot back: 1 to 0, 0 to 2, 2 to 1.
        m_iPosId = (m_iPosId - 1 + 3) % 3;
        SetPositionByPosId();
    }
    // 强化成功/失败,根据当前的位置来更新当前的阶数
    public int GetCurrentJiePos(bool bQiangHuaSuccess)
    {
        // On success the tier is recomputed first, so the answer reflects the new EvoLvl; only the
        // current tier's item reports its slot, and the others return -1.
        if(bQiangHuaSuccess)
        {
            UpdateRideJie();
        }
        // 如果是当前模型在展示界面中心
        if(m_iNowRideJie == m_iJieNum)
        {
            return m_iPosId;
        }
        // 如果是隐藏界面
        return -1;
    }

    // 刷新模型的位置
    public void QiangHuaRefreshModelPos(int iCurrentRidePos)
    {
        // Nothing moves when the current tier's item is already centered.
        if (iCurrentRidePos == 1) { return; }
       
        // The item now matching the ride's tier is shown and tweened from wherever it is to the
        // center at full scale.
        if(m_bCurrentModelLevel)
        {
            m_iPosId = 1;
            // 下移出现
            gameObject.SetActive(true);
            m_rideShow.SetRideEffect(true);
            m_tweenPos.from = m_transform.position;
            m_tweenPos.to = m_threePos[m_iPosId].position;
            m_tweenPos.duration = 0.5f;
            m_tweenPos.ResetToBeginning();
            m_tweenPos.PlayForward();
            TweenScale.Begin(gameObject, 0.3f, Vector3.one);
            SetViewNextJieTip();
        }else
        {
            // 2 3的时候位置
            if(iCurrentRidePos > 1)
            {
                m_iPosId = (m_iPosId - 1 + 3) % 3;
            }
            else
            {
                m_iPosId = (m_iPosId + 1) % 3;
            }
            // 位置发生了改变
            SetPositionByPosId();
        }
        UpdateHideRideModel();
    }
    // 更新隐藏的骑乘模型
    private void UpdateHideRideModel()
    {
        // At the top tier, any item that is not the current tier is hidden after moving.
        if(m_iNowRideJie == 2 && !m_bCurrentModelLevel)
        {
            gameObject.SetActive(false);
        }
    }
    // 根据当前的位置来设置tween坐标
    private void SetPositionByPosId()
    {
        // An item sent to slot 2 is hidden, jumps there at once at 0.4 scale and has its effect
        // off. Slots 0 and 1 tween over 0.5 s and scale over 0.3 s, to 1 in the center or 0.4 at
        // the side, and only the center turns the effect on and updates the level tip.
        if (m_iPosId == 2)
        {
            gameObject.SetActive(false);
            m_rideShow.SetRideEffect(false);
            m_transform.position = m_threePos[m_iPosId].position;
            m_transform.localScale = Vector3.one * m_minRideModelNum;
        }else
        {
            gameObject.SetActive(true);
            m_tweenPos.from = m_transform.position;
            m_tweenPos.to = m_threePos[m_iPosId].position;
            m_tweenPos.duration = 0.5f;
            m_tweenPos.ResetToBeginning();
            m_tweenPos.PlayForward();
            Vector3 tweenScale = m_iPosId == 1 ? Vector3.one : Vector3.one * m_minRideModelNum;
            TweenScale.Begin(gameObject, 0.3f, tweenScale);
            if(m_iPosId == 1)
            {
                SetViewNextJieTip();
                if(m_rideShow != null)
                {
                    m_rideShow.SetRideEffect(true);
                }
            }else if(m_iPosId == 0 && m_rideShow != null)
            {
                m_rideShow.SetRideEffect(false);
            }
        }
    }
    // 设置显示物品的等级
    private void SetViewNextJieTip()
    {
        if (m_pObj == null) { return; }
        CIsData pData = m_pObj.QueryData();
        if (pData == null) { return; }
        if(null != IcCommonUIManager.Instance.m_riderInfoManager)
        {
            // Passes this item's fixed tier level, not the live EvoLvl.
            IcCommonUIManager.Instance.m_riderInfoManager.UpdateViewModelLevelLabelText(m_iLevel);
        }
    }
    // 更新当前骑乘的阶数
    private void UpdateRideJie()
    {
        if (m_pObj == null) { return; }
        CIsData pData = m_pObj.QueryData();
        if (pData == null) { return; }
        // Uses the same bucketing as SetPosId but leaves the slot unchanged; only the current-tier
        // flag and the name info follow the new tier.
        m_iNowRideJie = pData.GetAttr((int)EAttrType.EAT_EvoLvl);
        // 获得当前阶
        if (m_iNowRideJie > 14)
        {
            m_iNowRideJie = 2;
        }
        else if (m_iNowRideJie > 9)
        {
            m_iNowRideJie = 1;
        }else
        {
            m_iNowRideJie = 0;
        }
        if(m_iNowRideJie == m_iJieNum)
        {
            m_bCurrentModelLevel = true;
            SetNameInfo();
        }else
        {
            m_bCurrentModelLevel = false;
            SetNameInfo();
        }
    }
     
    // 数据清空
    private void ClearRideShow()
    {
        // Released through the show manager and nulled, so a second call does nothing.
        if(m_rideShow != null)
        {
            CGameWorld.GetShowManager().DestroyRoleShow(m_rideShow);
            m_rideShow = null;
        }
    }

    /// <summary>
    /// Only turns the effect off; the show itself is released in OnDestroy.
    /// </summary>
    public void OnDestroyInfo()
    {
        if(m_rideShow != null)
        {
            m_rideShow.SetRideEffect(false);
        }
    }

    void OnDestroy()
    {
        ClearRideShow();
    }
    #endregion
}
