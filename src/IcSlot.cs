/*
 * Drives one NGUI inventory slot. It shows an item or award icon with frame, background, count,
 * name, level label, badges and a cooldown fill, and responds to clicks. Assigning ServedObj, or
 * calling SetAwardSlot or SetMailSlot, first resets every visual through ClearInfo and then fills
 * them from the item's data or from the award type. The award type and amount that SetAwardSlot
 * records drive OnClick, GettypeName and GettypeNumber. The served object drives the per-frame
 * cooldown in Update and the click path through OnClickEvent and SetItemInfo, which reuse or
 * create info panels and store them back on the shared UI manager.
 */
using UnityEngine;

/// <summary>
/// With this attribute Update also runs in edit mode. It returns early while BShowCoolDown is false
/// or nothing is served.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("NGUI/Extention/IcSlot")]
[RequireComponent(typeof(BoxCollider))]
public class IcSlot :MonoBehaviour
{
    /// <summary>
    /// Icon texture: GetTmpPicCopy loads pictures into it, and ClearInfo empties it again.
    /// </summary>
    [SerializeField] private UITexture m_mainTexture;
    [SerializeField] private UITexture m_mainTextureSetvant; 
    [SerializeField] private UILabel m_slotName;
    /// <summary>
    /// Count label, written by Num, NumZero, NumStr and UpdateIsObject; each applies its own
    /// formatting.
    /// </summary>
    [SerializeField] private UILabel m_slotNum;
    /// <summary>
    /// Shared by three setters: BZhanLiCompare toggles its object, StrZhanLiCompare picks its
    /// sprite, and BUserSpriteAnimation toggles its animation.
    /// </summary>
    [SerializeField]private UISprite m_AddOrPlusSpr;
    [SerializeField] private Transform scaleRoot;
    [SerializeField] private BoxCollider m_box;
    /// <summary>
    /// m_vacancy and m_count are only driven by SetTrace, which shows the vacancy object when the
    /// bag holds too few.
    /// </summary>
    [SerializeField] private GameObject m_vacancy;
    [SerializeField] private UILabel m_count;
    /// <summary>
    /// Write-only. It shows or hides the whole m_AddOrPlusSpr object and does nothing when that
    /// reference is null.
    /// </summary>
    public bool BZhanLiCompare
    {
        set
        {
            if (m_AddOrPlusSpr != null)
                m_AddOrPlusSpr.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// Enables or disables a UISpriteAnimation on the same sprite, if one is attached, so the
    /// sprite either cycles frames or stays on its current frame.
    /// </summary>
    public bool BUserSpriteAnimation
    {
        set
        {
            if (m_AddOrPlusSpr == null)
                return;
            UISpriteAnimation jtAnimation = m_AddOrPlusSpr.GetComponent<UISpriteAnimation>();
            if (jtAnimation != null)
                jtAnimation.enabled = value;
        }
    }

    public string StrZhanLiCompare
    {
        set
        {
            if (m_AddOrPlusSpr != null)
                m_AddOrPlusSpr.spriteName = value;

            // Only this exact sprite name starts the animation. Any other name turns it off, so
            // switching the sprite name also settles the animation state.
            if (value == "JTGreen01_01")
                BUserSpriteAnimation = true;
            else
                BUserSpriteAnimation = false;
        }
    }

    /// <summary>
    /// Item id of the served object, set in the ServedObj setter. SetTrace counts this id in the
    /// backpack, and ClearInfo does not reset it.
    /// </summary>
    public int m_propId = 0;
    /// <summary>
    /// Passed to the item info panel's AfterEffects at the end of SetItemInfo.
    /// </summary>
    public bool m_isFunction = false;
    /// <summary>
    /// Disabling also hides the new flag. Enabling again does not bring the flag back.
    /// </summary>
    public bool IsEnable
    {
        set
        {
            m_box.enabled = value;
            if (!value)
            {
                BNewFlag = false;
            }
        }
    }

    private bool m_bOnInfo = true;
    public bool IsOnInfo
    {
        get
        {
            return m_bOnInfo;
        }
        set
        {
            m_bOnInfo = value;
        }
    }
    private Transform mCachedTrans;
    [SerializeField] private GameObject m_JinSeSpr;
    public bool m_BhaveSetTween = false;
    [SerializeField] private GameObject m_ItemObj;
    [SerializeField] private UILabel m_StrengthLvl;
    [SerializeField] private UISprite m_isSuiPian;
    [SerializeField] private GameObject m_staticObj;
    [SerializeField] private UILabel m_staticLable;
    [SerializeField] private UISprite m_staticPic;
    [SerializeField] private GameObject m_liuGuangObj;
    [SerializeField] private UISprite m_slotFrame;
    [SerializeField] private UISprite m_slotBg;
    /// <summary>
    /// Reads transform once and returns the stored reference on every later access.
    /// </summary>
    public Transform cachedTransform { get { if (mCachedTrans == null) mCachedTrans = transform; return mCachedTrans; } }
 
    void Awake()
    {

    }

    /// <summary>
    /// Targets a UIWidget on this same GameObject, not the icon texture. Without such a widget the
    /// call does nothing.
    /// </summary>
    public void SetALpha(float a)
    {
        UIWidget temp = GetComponent<UIWidget>();
        if (temp == null)
            return;
        temp.alpha = a;
    }
    /// <summary>
    /// The object is activated before the tween lookup, so it shows even with no TweenAlpha
    /// attached. ResetToBeginning followed by PlayForward restarts the fade from its start value on
    /// each call.
    /// </summary>
    public void JinSeTweenGo()
    {
        m_JinSeSpr.SetActive(true);
        TweenAlpha jinseAlpha = m_JinSeSpr.GetComponent<TweenAlpha>();
        if (jinseAlpha == null)
            return;
        jinseAlpha.ResetToBeginning();
        jinseAlpha.PlayForward();
    }
    public void BHaveOpenSetTween(bool bSet)
    {
        m_BhaveSetTween = bSet;
    }

    /// <summary>
    /// Configures this GameObject's TweenPosition. iStyle 0 means Once, 1 Loop, 2 PingPong, and any
    /// other value falls back to Once. For example, iStyle 2 with duration 0.5 moves back and forth
    /// between the two points every half second. The reset before PlayForward makes a repeated call
    /// restart from StartPos instead of continuing from where the tween stopped.
    /// </summary>
    public void SetTweenPos(Vector3 StartPos, Vector3 EndPos, int iStyle, float iDuraTime, float idelay)
    {
        TweenPosition  AoJyeffectChange = GetComponent<TweenPosition>();
        if (AoJyeffectChange == null)
            return;
        AoJyeffectChange.from = StartPos;
        AoJyeffectChange.to = EndPos;
        switch (iStyle)
        {
            case 0:
                AoJyeffectChange.style = UITweener.Style.Once;
                break;
            case 1:
                AoJyeffectChange.style = UITweener.Style.Loop;
                break;
            case 2:
                AoJyeffectChange.style = UITweener.Style.PingPong;
                break;
            default:
                AoJyeffectChange.style = UITweener.Style.Once;
                break;       
         
        }
        AoJyeffectChange.duration = iDuraTime;
        AoJyeffectChange.delay = idelay;
        AoJyeffectChange.ResetToBeginning();
        AoJyeffectChange.PlayForward();

    }
    /// <summary>
    /// Same pattern as SetTweenPos, applied to this GameObject's TweenAlpha with float start and
    /// end values.
    /// </summary>
    public void SetTweenAlpha(float Startalpha, float Endfloat, int iStyle, float iDuraTime, float idelay)
    {
        TweenAlpha AoJyeffectChange = GetComponent<TweenAlpha>();
        if (AoJyeffectChange == null)
            return;
        AoJyeffectChange.from = Startalpha;
        AoJyeffectChange.to = Endfloat;
        switch (iStyle)
        {
            case 0:
                AoJyeffectChange.style = UITweener.Style.Once;
                break;
            case 1:
                AoJyeffectChange.style = UITweener.Style.Loop;
                break;
            case 2:
                AoJyeffectChange.style = UITweener.Style.PingPong;
                break;
            default:
                AoJyeffectChange.style = UITweener.Style.Once;
                break;

        }
        AoJyeffectChange.duration = iDuraTime;
        AoJyeffectChange.delay = idelay;
        AoJyeffectChange.ResetToBeginning();
        AoJyeffectChange.PlayForward();

    }

    /// <summary>
    /// Same pattern as SetTweenPos, applied to this GameObject's TweenScale.
    /// </summary>
    public void SetTweenScale(Vector3 StartScale, Vector3 EndScale, int iStyle, float iDuraTime, float idelay)
    {
        TweenScale AoJyeffectChange = GetComponent<TweenScale>();
        if (AoJyeffectChange == null)
            return;
        AoJyeffectChange.from = StartScale;
        AoJyeffectChange.to = EndScale;
        switch (iStyle)
        {
            case 0:
                AoJyeffectChange.style = UITweener.Style.Once;
                break;
            case 1:
                AoJyeffectChange.style = UITweener.Style.Loop;
                break;
            case 2:
                AoJyeffectChange.style = UITweener.Style.PingPong;
                break;
            default:
                AoJyeffectChange.style = UITweener.Style.Once;
                break;

        }
        AoJyeffectChange.duration = iDuraTime;
        AoJyeffectChange.delay = idelay;
        AoJyeffectChange.ResetToBeginning();
        AoJyeffectChange.PlayForward();
    }
    /// <summary>
    /// 3 becomes "+3", while 0 or any negative value blanks the label. ClearInfo relies on 0 to
    /// clear it.
    /// </summary>
    public int StrengthLvl { set { if (value > 0)m_StrengthLvl.text = string.Format("+{0}", value);else m_StrengthLvl.text = string.Empty; } }
    public bool IsSuiPian
    {
        set
        {
            if (m_isSuiPian != null)
                m_isSuiPian.enabled = value;
        }
    }

    public string staticLable
    {
        set
        {
            if (null != m_staticLable)
            {
                m_staticLable.text = value;
            }
        }
    }
    /// <summary>
    /// Builds the sprite name from the index, so 9 gives "equip_9", and index 9 also shows the lock
    /// object. Other indexes leave the lock in whatever state it already had.
    /// </summary>
    public void SetStaticPic(int iIndex)
    {
        if (iIndex == 9)
        {
            ShowSuo(true);
        }
        string addStr = string.Format("equip_{0}", iIndex);
        SetStaticPic(addStr);
    }
    /// <summary>
    /// Turns the static picture on; ClearInfo turns it off again on the next reset.
    /// </summary>
    public void SetStaticPic(string strName)
    {
        if (m_staticPic != null)
        {
            m_staticPic.enabled = true;
            m_staticPic.spriteName = strName;
        }
    }
    private IcSlotObject mObjServed;
    /// <summary>
    /// The setter runs ClearInfo first, which also nulls mObjServed, then stores the new value and
    /// resets the award type to None. SetAwardSlot's item path goes through here too, so the award
    /// type it recorded ends up None. A non-null value hides the static placeholder, but only
    /// eSlotType.IsObject gets its visuals filled. A null value hides the background that ClearInfo
    /// had just enabled.
    /// </summary>
    public virtual IcSlotObject ServedObj
    {
        get
        {
            return mObjServed;
        }

        set
        {
            ClearInfo();
            mObjServed = value;
            m_iType = EAwardType.eAward_None;
            if (value != null)
            {
                m_staticObj.SetActive(false);

                switch (mObjServed.Type)
                {
                    case eSlotType.IsObject:
                        {
                            CIsObject isObj = ServedObj as CIsObject;
                            if (isObj != null)
                            {
                                UpdateIsObject(isObj);
                                // Set only after UpdateIsObject; ClearInfo does not touch it.
                                m_propId = isObj.m_oData.m_iID;
                            }
                        }
                        break;
                    default:
                        {

                        }
                        break;
                }
            }
            else if (m_slotBg != null)
            {
                m_slotBg.enabled = false;
            }
        }
    } 
	/// <summary>
	/// Values above 1 are formatted by CRoleDefine.GetNumBydUnit, and negative values are shown
	/// raw, so -5 shows "-5". A value of 0 or 1 blanks the label.
	/// </summary>
	public int Num
    {
        set {if (value > 1)m_slotNum.text = CRoleDefine.GetNumBydUnit(value);else if (value < 0) m_slotNum.text = value.ToString();else m_slotNum.text =string.Empty; }
    }

    public int Alpha
    {
        set {
            m_mainTexture.alpha = value;
        }
    }

    /// <summary>
    /// Red when below 1, green otherwise. "#,###" turns 1234567 into "1,234,567" (the separator
    /// depends on culture) but turns 0 into an empty string, which is why 0 is written again with
    /// plain ToString. -5 shows "-5" in red.
    /// </summary>
    public int NumZero
    {
        set
        {
            m_slotNum.color = (value < 1) ?Color.red : Color.green;
            m_slotNum.text = value.ToString("#,###");
            if (value == 0)
            {
                m_slotNum.text = value.ToString();
            }
        }
    }
    public string NumStr
    {
        set
        {
            if (m_slotNum != null)
            {
                m_slotNum.text = value.ToString();
            }
        }
    }

    public void ShowNum(bool show)
    {
        if (m_slotNum != null)
            m_slotNum.enabled = show;
    }

    public string Name
    {
        get
        {
            return m_slotName.text;

        }
        set
        {
            m_slotName.text = value;
        }
    }

    public void ShowName(bool show)
    {
        if (m_slotName != null) 
            m_slotName.enabled = show;
    }

    /// <summary>
    /// When max is below 1 it returns true without touching any label. Otherwise it counts m_propId
    /// in the main role's backpack. A negative count returns false and leaves the labels unchanged.
    /// With 3 held and max 5, the label shows "3/5" in red, the vacancy object appears and it
    /// returns false. With 5 of 5 the label is green and it returns true. isShow only decides
    /// whether the count label stays visible.
    /// </summary>
    public bool SetTrace(int max,bool isShow =true)
    {
        if (max < 1)
            return true;
        CIsContainer cObj = CGameWorld.MainRole().GetBackPack();
        int iNum = cObj.Count(m_propId);

        if (iNum < 0)
            return false;

        if (!m_count.gameObject.activeSelf)
            m_count.gameObject.SetActive(true);

        m_count.text = string.Format("{0}/{1}", iNum, max);
        if (iNum >= max)
        {
            m_vacancy.SetActive(false);
            m_count.color = Color.green;
            m_IsEnoughInBag = true;
        }
        else
        {
            m_vacancy.SetActive(true);
            m_count.color = Color.red;
            m_IsEnoughInBag = false;
        }
        m_count.gameObject.SetActive(isShow);

        return m_IsEnoughInBag;
    }

    /// <summary>
    /// Result of the last SetTrace, true by default. OnClickEvent copies it onto the served object
    /// before opening its info panel.
    /// </summary>
    public bool m_IsEnoughInBag = true;
    /// <summary>
    /// Scales x and y uniformly and keeps z at 1.
    /// </summary>
    public void SetScale(float scaleXY)
    {
        if (scaleRoot != null)
            scaleRoot.localScale = new Vector3(scaleXY, scaleXY, 1);
    }
    
    public void SetFont(float scale, UILabel.Effect effect)
    {
        if (m_slotName != null)
        {
            m_slotName.effectStyle = effect;
            
        }
    }
     
    /// <summary>
    /// Returns every visual to the empty state: placeholder shown, item object hidden, background
    /// on, labels blank, cooldown fill hidden and reset to full. It leaves m_iType, m_num and
    /// m_propId untouched.
    /// </summary>
    private void ClearInfo()
    {
      
        BSlotFrameEnable = false;
        BNewFlag = false;
        StrengthLvl = 0;
        Num = 0;
        Name = string.Empty;
        Index = 0;
        m_staticObj.SetActive(true);
        m_ItemObj.SetActive(false);
        ShowEffect =  false;
        IsSuiPian = false;
        mObjServed = null;
        if (m_slotBg != null)
        {
            m_slotBg.enabled = true;
        }
        if (m_staticPic != null)
        {
            m_staticPic.enabled = false;
        }
        if (m_mainTexture != null)
            m_mainTexture.mainTexture = null;

        // 0 against -1 differ on purpose, so Update reads the cooldown index again from the next
        // served object.
        m_iCoolIndex = 0;
        m_iCompareCoolIndex = -1;
        if (m_cooldownSprite != null)
        {
            m_cooldownSprite.enabled = false;
            m_cooldownSprite.fillAmount = 1;
        }
    }

    public bool ShowEffect
    {
        set { if (m_liuGuangObj != null) m_liuGuangObj.SetActive(value); }
    }


    /// <summary>
    /// Needs both the item template and the attribute data. UpdateItem draws the frame, icon and
    /// effect, and the code below adds count, level and flag. The count label is written only when
    /// the count is above 1; otherwise it stays as ClearInfo blanked it.
    /// </summary>
    private void UpdateIsObject(CIsObject cObj)
    {
        if (cObj == null) return;

        CIsItem cItem = cObj.QueryItem();
        if (cItem == null) return;

        UpdateItem(cObj);

        CIsData dataAttr = cObj.QueryData();
        if (dataAttr == null) return;

        if (null != m_slotNum)
        {
            int count = dataAttr.GetAttr((int)EAttrType.EAT_Num);

            if (cItem.m_eType == EIsType.EIS_Weapon)
                count = 1;        // Weapon number is same as ice item number, don't output 

            if (count > 1)
            {
                m_slotNum.text = count.ToString();

            }
        }

        // Items of this type always get a blank count label, whatever the count attribute holds.
        if (cItem.m_eType == EIsType.EIS_USE_ADDWEAPONEXP)
        {
            m_slotNum.text = string.Empty;
        }

        // The same level attribute also turns on the effect object inside UpdateItem.
        StrengthLvl = dataAttr.GetAttr((int)EAttrType.EAT_Lvl);

        BNewFlag = cObj.m_bNewFlag;
    }
    /// <summary>
    /// Type and amount are stored before ClearInfo, which keeps them. Types above 17 are treated as
    /// item ids; 20 looks up item 20, while 17 takes the award branch. An unknown id returns false
    /// and leaves the slot cleared. In the award branch, heroes use num as a creature template id
    /// for the portrait. Other types load an icon named by the numeric type and show num as the
    /// count. Money and Exp get one frame and background pair without the effect, and every other
    /// type gets another pair with it.
    /// </summary>
    public bool SetAwardSlot(EAwardType iType,int num,bool bShowName = false)
    {
        m_iType = iType;
        m_num = num;

        ClearInfo();
        
        if ((int)iType > 17)         // 物品
        {
            CIsItem cItem = CGameWorld.GetItemManager().Search((int)iType);

            if (cItem == null)
                return false;

            CIsObject pObj = new CIsObject();
            // The object is created with count 1, and Num then shows the real amount. If creation
            // fails the slot stays cleared and the method still returns true.
            if (pObj.BCreateCIsObject(cItem, 1))
            {
                ServedObj = pObj;
                Num = num;
                if (bShowName)
                    Name = cItem.QualityName;
                // Award slots stop cooldown polling. ClearInfo does not turn it back on, so it
                // stays off for this slot afterward.
                BShowCoolDown = false;
            }
        }
        else
        {
            m_staticObj.SetActive(false);
            string picName = string.Empty;
            if (iType == EAwardType.eAward_Hero)
            {
                IcRoleInfo legatus = CGameWorld.GetRoleManager().FindCreatureTP(num);
                if (legatus != null)
                {
                    picName = string.Format("uipic/Servant/{0}",legatus.IconSprite);
                    MyTxtResources.GetTmpPicCopy(picName, m_mainTexture);
                }
                this.SlotBgSprName = "icon_011";
            }
            else
            {
                picName = string.Format("uipic/item/{0}", (int)iType);       // package icon pic name
                Num = num;
                MyTxtResources.GetTmpPicCopy(picName, m_mainTexture);
            }

            if (iType == EAwardType.eAward_Money || iType == EAwardType.eAward_Exp)
            {
                this.ShowEffect =  false;
                this.BSlotFrameEnable = true;
                SlotFrameSprName = "icon_003";
                SlotBgSprName = "icon_033";
            }
            else
            {
                this.ShowEffect = true;
                this.BSlotFrameEnable = true;
                SlotFrameSprName = "icon_006";
                SlotBgSprName = "icon_066";
            }
            if (bShowName)
                Name = GetAwardName(iType);
        }
        return true;
    }

    /// <summary>
    /// Negative id or amount, or id 0, returns false; every other path returns true. Fixed ids map
    /// to award types, and the name label then overrides whatever SetAwardSlot wrote with "name x
    /// amount". For example, (10002, 5000) shows the Money icon, with the name built from
    /// GetAwardName and the amount formatted by GetNumBySeparator. Any other id is looked up as an
    /// item, and unknown ids fall back to the mail award icon.
    /// </summary>
    public bool SetMailSlot(int iItemId, int iItemNum)
    {
        if (iItemId < 0 || iItemNum < 0)
            return false;

        switch (iItemId)
        {
            case 0:
                return false;


            case 10001:     // 元宝
                SetAwardSlot(EAwardType.eAward_YuanBao, iItemNum);
                // The bracketed hex prefix is an NGUI color tag. This case also shows the raw
                // amount instead of the separator format.
                Name = string.Format("[6f3001]{0}x{1}", GetAwardName(EAwardType.eAward_YuanBao), iItemNum);
                break;

            case 10000:
                // Shows an empty slot with no placeholder and only the localized notice text as
                // its name.
                ClearInfo();
                m_staticObj.SetActive(false);
                Name = Language.Get("TextSystemGongGao");
                break;

            case 10002:     //金币
                SetAwardSlot(EAwardType.eAward_Money, iItemNum);
                Name = string.Format("{0}x{1}", GetAwardName(EAwardType.eAward_Money), CRoleDefine.GetNumBySeparator(iItemNum));
                break;

            case 10003:     //体力
                SetAwardSlot(EAwardType.eAward_TiLi, iItemNum);
                Name = string.Format("{0}x{1}", GetAwardName(EAwardType.eAward_TiLi), CRoleDefine.GetNumBySeparator(iItemNum));
                break;

            case 10010:     //荣誉
                SetAwardSlot(EAwardType.eAward_RongYu, iItemNum);
                Name = string.Format("{0}x{1}", GetAwardName(EAwardType.eAward_RongYu), CRoleDefine.GetNumBySeparator(iItemNum));
                break;

            case 10004:     //贡献
                SetAwardSlot(EAwardType.eAward_GongXian, iItemNum);
                Name = string.Format("{0}x{1}", GetAwardName(EAwardType.eAward_GongXian), CRoleDefine.GetNumBySeparator(iItemNum));
                break;

            case 10005:     // 声望
                SetAwardSlot(EAwardType.eAward_ShengWang, iItemNum);
                Name = string.Format("{0}x{1}", GetAwardName(EAwardType.eAward_ShengWang), CRoleDefine.GetNumBySeparator(iItemNum));
                break;

            case 10008:     //战勋
                SetAwardSlot(EAwardType.eAward_ZhanXun, iItemNum);
                Name = string.Format("{0}x{1}", GetAwardName(EAwardType.eAward_ZhanXun), CRoleDefine.GetNumBySeparator(iItemNum));
                break;

            case 10009:     // 结晶
                SetAwardSlot(EAwardType.eAward_Feng_Stone, iItemNum);
                Name = string.Format("{0}x{1}", GetAwardName(EAwardType.eAward_Feng_Stone), CRoleDefine.GetNumBySeparator(iItemNum));
                break;

            default:
                {
                    CIsItem cItem = CGameWorld.GetItemManager().Search(iItemId);


                    if (cItem != null)
                    {
                        CIsObject pObj = new CIsObject();
                        if (pObj.BCreateCIsObject(cItem, 1))
                        {
                            ServedObj = pObj;
                            Num = iItemNum;
                        }
                        // The quality name is set even when object creation failed.
                        Name = cItem.QualityName;

                    }
                    else
                        SetAwardSlot(EAwardType.eAward_Mail, iItemNum);
                    break;
                }
        }

        return true;
    }
    
    /// <summary>
    /// Shows the item object, sets the quality frame, loads the icon from the item's display
    /// picture, then decides the effect.
    /// </summary>
    private void UpdateItem(CIsObject cObj)
    {
        if (cObj == null)
            return;
        CIsItem cItem = cObj.QueryItem();
        if (cItem == null)
            return;
        CIsData dataAttr = cObj.QueryData();
        if (dataAttr == null)
            return;
        
        m_ItemObj.SetActive(true); 

        SetItemFrame(cObj);                 // 品质颜色

        MyTxtResources.GetTmpPicCopy(cItem.GetDisplayPic(), m_mainTexture);  // icon

        // Any positive level, or an item whose IsShowLiuGuang returns true, turns the effect
        // object on.
        int exp = dataAttr.GetAttr((int)EAttrType.EAT_Lvl);
        if (exp > 0 || cItem.IsShowLiuGuang())
            this.ShowEffect = true;
        else
            ShowEffect = false;

        OnEquipEffect();
    }

    private bool BSlotFrameEnable { set { if (m_slotFrame != null)m_slotFrame.enabled = value; } }
    private string SlotFrameSprName { set { if (m_slotFrame != null)m_slotFrame.spriteName = value; } }
    private string SlotBgSprName { set { if (m_slotBg != null)m_slotBg.spriteName = value; } }
	/// <summary>
	/// The star attribute is clamped into the EIS_Normal to EIS_Legend range first. EIS_Normal
	/// hides the frame. For an enum value of 3, the frame becomes "icon_003" and the background
	/// "icon_033", because the digit is written once for the frame and twice for the background.
	/// </summary>
	private void SetItemFrame(CIsObject cObj )
    {
        if (cObj == null)
            return;
        CIsData dataAttr = cObj.QueryData();
        if (dataAttr == null)
            return;
        EIsQuality eIsQuality = (EIsQuality)dataAttr.GetAttr((int)EAttrType.EAT_Star);
        if ((int)eIsQuality < (int)EIsQuality.EIS_Normal)
            eIsQuality = EIsQuality.EIS_Normal;

        if ((int)eIsQuality > (int)EIsQuality.EIS_Legend)
            eIsQuality = EIsQuality.EIS_Legend;

        if (eIsQuality == EIsQuality.EIS_Normal)
            BSlotFrameEnable = false;
        else 
        {
            BSlotFrameEnable = true;
            SlotFrameSprName = string.Format("icon_00{0}", (int)eIsQuality);
        }
        SlotBgSprName = string.Format("icon_0{0}{1}", (int)eIsQuality, (int)eIsQuality);
    }

    /// <summary>
    /// Reset to 0 by ClearInfo; nothing else in this class reads it.
    /// </summary>
    public int Index
    {
        get;  set;
    }
    void OnEquipEffect()
    {

    }

      private bool m_bShowClickEvent = true;
    /// <summary>
    /// True shrinks the slot to 0.8, moves the name label down 13 units and adds 2 to its scale.
    /// Setting true again moves and grows the label again. False restores only the slot scale and
    /// leaves the label as it is.
    /// </summary>
    public bool SlotScale
    {
        set
        {
            transform.localScale = value ? new Vector3(0.8f, 0.8f, 1) : Vector3.one;
            if (value && m_slotName != null)
            {
                Vector3 chConstLPos = m_slotName.cachedTransform.localPosition;
                Vector3 chConstLScalo = m_slotName.cachedTransform.localScale;
                m_slotName.cachedTransform.localPosition = new Vector3(chConstLPos.x, chConstLPos.y - 13, chConstLPos.z);
                m_slotName.cachedTransform.localScale = new Vector3(chConstLScalo.x + 2, chConstLScalo.y + 2, 1);
            }
        }
    }

    /// <summary>
    /// OnClick opens the item info panel only while this is true.
    /// </summary>
    public bool BShowClickEvent
    {
        get
        {
            return m_bShowClickEvent;
        }
        set
        {
            m_bShowClickEvent = value;
        }
    }

    /// <summary>
    /// Recorded by SetAwardSlot and reset to None by the ServedObj setter. OnClick, GettypeName and
    /// GettypeNumber read them.
    /// </summary>
    private EAwardType m_iType;
    private int m_num = 0;
    /// <summary>
    /// NGUI click message. It clears the new flag on both the slot and the object. A hero award
    /// opens the role window, using m_num as the role id.
    /// </summary>
    void OnClick()
    {
        BNewFlag = false;
        CIsObject pObj = ServedObj as CIsObject;
        if (pObj != null)
        {
            pObj.m_bNewFlag = false;
        }
        if (m_iType == EAwardType.eAward_Hero)
        {
            IcLegatusIconUI.m_roleID = m_num;

            IcCommonUIManager.Instance.OpenWindow("LegatusIconUI", false, true);
        }

        else if ((0 < (int)m_iType) && ((int)m_iType < 17))
        {
            // Reached for award types 1 through 16. The tips window reads these static fields, so
            // they are set before it is opened or reopened. Type 5, for example, looks up the
            // description key "ICON_DESCRIBE_5".
            IcTops.m_typeId = 0;
            IcTops.m_strName = GetAwardName(m_iType);
            IcTops.m_strMiaosu = Language.Get("ICON_DESCRIBE_" + ((int)m_iType).ToString());

            if (!IcTops.Instance)
                IcCommonUIManager.Instance.OpenWindow("TopsUI", false, true);
            else
                IcTops.Instance.Open();
        }

        // Award-only slots stop here. Served objects go on to notify the selection callback.
        if (mObjServed == null)
            return;


        //查看物品的代码
        if (IcCommonUIManager.Instance.OnSlotSelected != null)
            IcCommonUIManager.Instance.OnSlotSelected(gameObject, ServedObj);

        // The info panel opens only when click events are allowed, neither named window is showing
        // and IcConsignmentline.isOpentips is true.
        if (BShowClickEvent && !CGameWorld.GetUIManager().IsWindowShow("backpackpanel") && !CGameWorld.GetUIManager().IsWindowShow("paoshangSellpanel") && IcConsignmentline.isOpentips) 
            OnClickEvent();
    }

    /// <summary>
    /// Set by OnClickEvent; SetItemInfo reads it, so OnClickEvent must run first.
    /// </summary>
    private CIsObject m_cObj;
    private GameObject m_itemInfoParent;


    /// <summary>
    /// Checks whether the info role already equips this kind of item; pEquip receives the equipped
    /// object. An equipped ride that is this very object opens the rider panel and removes the role
    /// panel. Every other case goes to SetItemInfo.
    /// </summary>
    public void OnClickEvent()
    {
        m_cObj = mObjServed as CIsObject;
        if (m_cObj == null)
            return;

        CIsItem cItem = m_cObj.QueryItem();
        if (cItem == null)
            return;
 
        m_cObj.m_IsEnoughInBag = m_IsEnoughInBag;
        IcRole pRole = IcCommonUIManager.Instance.m_itemInfoRole;
        // 根据物品类型设置信息面板
        CIsObject pEquip;
        // 查看物体是否已经装备
        bool bEquip = cItem.IsEquipOwn(pRole, out pEquip);

    if (m_cObj.m_pItem.m_eType == EIsType.EIS_Ride)
    {
        if (bEquip && pEquip == m_cObj)
        {
            IcCommonUIManager.Instance.m_riderObj = m_cObj;
            IcCommonUIManager.Instance.OpenWindow("riderinfopanel", false, true);
            IcCommonUIManager.Instance.DeleteWindow("rolepanel 1", false);
        }
        else
        {
            SetItemInfo(bEquip, pEquip, pRole);
        }
    }
    else
        SetItemInfo(bEquip, pEquip, pRole);
    }


    /// <summary>
    /// Closes any open info first, then reuses the manager's two panels or instantiates them from
    /// the prefab. If the same object is equipped, one centered panel shows it as equipped. If a
    /// different object is equipped, the selected item goes to x=235 and the equipped one to
    /// x=-235, one depth above. If nothing is equipped, the panel state is NoRole when the role is
    /// null or is neither the main role nor one of its servants, and None otherwise.
    /// </summary>
    private void SetItemInfo(bool bEquip, CIsObject cEquip, IcRole pRole)
    {
        GameObject itemInfoPrefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/item_info.prefab");
        m_itemInfoParent = IcCommonUIManager.Instance.gameObject;

        if (m_itemInfoParent == null || itemInfoPrefab == null)
            return;
        if (m_cObj == null)
            return;

        IcCommonUIManager.Instance.CloseItemInfo();

        IcItemInfoUI itemInfo = IcCommonUIManager.Instance.m_itemInfo;

        IcItemInfoUI compareItemInfo = IcCommonUIManager.Instance.m_compareItemInfo;

        if (bEquip)
        {
            if (cEquip == null)
                return;
            // Matches by m_oId, not by reference.
            if (cEquip.m_oId == m_cObj.m_oId)
            {
                if (itemInfo == null)
                {
                    GameObject infoObj = CUtil.AddChild(m_itemInfoParent, itemInfoPrefab, false);
                    if (infoObj != null)
                    {
                        itemInfo = infoObj.GetComponent<IcItemInfoUI>();
                    }
                }
                if (itemInfo != null)
                {
                    itemInfo.gameObject.transform.localPosition = new Vector3(0, 0, -500);
                    itemInfo.gameObject.SetActive(true);
                    itemInfo.UpdateItemInfo(cEquip, true, EItemState.EIS_AlreadyEquip, true);
                }
            }
            else
            {

                // Stays 0 if the panel has no UIPanel, so the comparison panel then gets depth 1.
                int selfDepth = 0;
                if (itemInfo == null)
                {
                    GameObject infoObj = CUtil.AddChild(m_itemInfoParent, itemInfoPrefab, false);
                    if (infoObj != null)
                    {
                        itemInfo = infoObj.GetComponent<IcItemInfoUI>();
                    }
                }
                if (itemInfo != null)
                {
                    UIPanel currentPanel = itemInfo.gameObject.GetComponent<UIPanel>();
                    if (currentPanel != null)
                    {
                        selfDepth = currentPanel.depth;
                    }
                    itemInfo.gameObject.transform.localPosition = new Vector3(235, 0, -500);
                    itemInfo.gameObject.SetActive(true);
                    itemInfo.UpdateItemInfo(m_cObj, true,EItemState.EIS_None, true);
                }

                if (compareItemInfo == null)
                {
                    GameObject compareInfoObj = CUtil.AddChild(m_itemInfoParent, itemInfoPrefab, false);
                    if (compareInfoObj != null)
                    {
                        compareItemInfo = compareInfoObj.GetComponent<IcItemInfoUI>();
                    }
                }
                if (compareItemInfo != null)
                {
                    UIPanel currentPanel = compareItemInfo.gameObject.GetComponent<UIPanel>();
                    if (currentPanel != null)
                    {
                        currentPanel.depth = selfDepth + 1;
                    }
                    compareItemInfo.SetInfoMaskBg(false);
                    compareItemInfo.gameObject.transform.localPosition = new Vector3(-235, 0, -500);
                    compareItemInfo.gameObject.SetActive(true);
                    compareItemInfo.UpdateItemInfo(cEquip, true, EItemState.EIS_AlreadyEquip, true);
                }
            }
        }
        else if (pRole == null || (pRole != CGameWorld.MainRole() && CGameWorld.MainRole().FindServantByTypeId(pRole.GetTypeId()) == null))
        {
            // A panel created here is first updated with EIS_None and then right after with
            // EIS_NoRole below.
            if (itemInfo == null)
            {
                GameObject infoObj = CUtil.AddChild(m_itemInfoParent, itemInfoPrefab, false);
                if (infoObj != null)
                {
                    itemInfo = infoObj.GetComponent<IcItemInfoUI>();
                    if (itemInfo != null)
                    {
                        itemInfo.UpdateItemInfo(m_cObj, true, EItemState.EIS_None, true);
                    }
                }
            }
            if (itemInfo != null)
            {
                itemInfo.gameObject.transform.localPosition = new Vector3(0, 0, -500);
                itemInfo.gameObject.SetActive(true);
                itemInfo.UpdateItemInfo(m_cObj, true, EItemState.EIS_NoRole, true);
            }
        }
        else
        {
            if (itemInfo == null)
            {
                GameObject infoObj = CUtil.AddChild(m_itemInfoParent, itemInfoPrefab, false);
                if (infoObj != null)
                {
                    itemInfo = infoObj.GetComponent<IcItemInfoUI>();
                    if (itemInfo != null)
                    {
                        itemInfo.UpdateItemInfo(m_cObj, true, EItemState.EIS_None, true);
                    }
                }
            }
            if (itemInfo != null)
            {
                itemInfo.gameObject.transform.localPosition = new Vector3(0, 0, -500);
                itemInfo.gameObject.SetActive(true);
                itemInfo.UpdateItemInfo(m_cObj, true, EItemState.EIS_None, true);
            }
        }
        itemInfo.AfterEffects(m_isFunction);
        // Storing both panels back lets the next click reuse them instead of creating new ones.
        IcCommonUIManager.Instance.m_compareItemInfo = compareItemInfo;
        IcCommonUIManager.Instance.m_itemInfo = itemInfo;
    }

    /// <summary>
    /// Static lookup of localized names by award type. ZuiEZhi returns a literal string, and
    /// unlisted types such as Hero return an empty string.
    /// </summary>
    public static string GetAwardName(EAwardType iType)
    {
        string strName = string.Empty;
        switch (iType)
        {
            case EAwardType.eAward_Money:
                strName = Language.Get("Gold");
                break;

            case EAwardType.eAward_Exp:
                strName = Language.Get("Exp");
                break;

            case EAwardType.eAward_YuanBao:
                strName = Language.Get("VIP_MONEY");
                break;

            case EAwardType.eAward_TiLi:
                strName = Language.Get("TILI");
                break;

            case EAwardType.eAward_Feng_Stone:
                strName = Language.Get("FengMoShi");
                break;

            case EAwardType.eAward_ShengWang:
                strName = Language.Get("ShengWang");
                break;

            case EAwardType.eAward_Star:
                strName = Language.Get("FbStar");
                break;

            case EAwardType.eAward_RongYu:
                strName = Language.Get("RongYu");
                break;

            case EAwardType.eAward_ZhanXun:
                strName = Language.Get("ZhanXun");
                break;

            case EAwardType.eAward_NaiLi:
                strName = Language.Get("NAILI");
                break;

            case EAwardType.eAward_SkillPoint:
                strName = Language.Get("SkillPoint");
                break;

            case EAwardType.eAward_Bag:
                strName = Language.Get("MaxBag");
                break;

            case EAwardType.eAward_GongXian:
                strName = Language.Get("GongXian");
                break;
               
            case EAwardType.eAward_ZuiEZhi:
                strName = "罪恶值";
                    break;
            default:
                strName = string.Empty;
                break;
        }

        return strName;
    }
    /// <summary>
    /// Handles Money and Hero only. Hero looks up the creature template stored in m_num, and an
    /// unknown one yields an empty string.
    /// </summary>
    public string GettypeName()
    {
        string strName = string.Empty;
        switch (m_iType)
        {
            case EAwardType.eAward_Money:
                strName = Language.Get("Gold");
                break;
            case EAwardType.eAward_Hero:
            {
                IcRoleInfo legatus = CGameWorld.GetRoleManager().FindCreatureTP(m_num);
                if (legatus != null)
                    strName = legatus.GetName();
                break;
            }
                 
            default:
                break;
        }
        return strName;
    }

    /// <summary>
    /// Money returns the stored amount; every other type, Hero included, returns 1.
    /// </summary>
    public int GettypeNumber()
    {
        int number = 1;
        switch (m_iType)
        {
            case EAwardType.eAward_Money:
                number = m_num;
                break;
            case EAwardType.eAward_Hero:
                number = 1;
                break;

            default:
                break;
        }
        return number;
    }

    /// <summary>
    /// m_iCoolIndex and m_iCompareCoolIndex differing means the cooldown index must be read again;
    /// -1 means none is known.
    /// </summary>
    private bool m_bShowCoolDown = true;
    private int m_iCoolIndex = 0;
    private int m_iCompareCoolIndex = -1;
    public bool BShowCoolDown
    {
        get
        {
            return m_bShowCoolDown;
        }
        set
        {
            m_bShowCoolDown = value;
        }
    }

    /// <summary>
    /// Once the two indexes match, the item is not queried again until ClearInfo resets them. Items
    /// outside the cooldown type range return before that point, so they are checked again every
    /// frame and the fill stays as ClearInfo left it. A rate of 0.25 shows the sprite a quarter
    /// filled, and 0 or less hides it.
    /// </summary>
    void Update()
    {
        if (!BShowCoolDown)
            return;

        if (m_cooldownSprite == null)
            return;

        if (mObjServed == null)
        {
            m_cooldownSprite.enabled = false;
            return;
        }

        if (m_iCompareCoolIndex != m_iCoolIndex)
        {
            CIsObject isObj = mObjServed as CIsObject;
            if (isObj == null)
                return;
            CIsItem cItem = isObj.QueryItem();
            if (cItem == null)
                return;

            EIsType type = cItem.m_eType;
            if (type < EIsType.EIS_ITEM_CD_TYPE_MIN || type > EIsType.EIS_ITEM_CD_TYPE_MAX)
                return;
            // The item's m_iVNum2 serves as the index passed to GetCdRate.
            m_iCoolIndex = cItem.m_iVNum2;
            m_iCompareCoolIndex = m_iCoolIndex;
        }

        // A negative index from the item skips the cooldown query.
        if (m_iCompareCoolIndex < 0)
            return;

        float cdVal = CGameWorld.GetGameHandler().GetCdRate(m_iCompareCoolIndex);

        if (cdVal > 0)
        {
            m_cooldownSprite.enabled = true;
            m_cooldownSprite.fillAmount = cdVal;
        }
        else
        {
            m_cooldownSprite.enabled = false;
        }
    }

    #region IcSlot

    [SerializeField]
    private UISprite m_cooldownSprite;
    /// <summary>
    /// Called with no argument, it hides the lock object.
    /// </summary>
    public void ShowSuo(bool bShow = false)
    {
        if (m_suoObj != null)
            m_suoObj.SetActive(bShow);
    }
    [SerializeField]
    private GameObject m_suoObj;
    [SerializeField]
    private UISprite m_newFlag;
    /// <summary>
    /// Write-only toggle for the new flag sprite, used by ClearInfo, IsEnable, UpdateIsObject and
    /// OnClick.
    /// </summary>
    private bool BNewFlag
    {
        set
        {
            if (m_newFlag != null)
                m_newFlag.enabled = value;
        }
    }
    #endregion
    /// <summary>
    /// Fixes the name label's width and lets its height grow to wrap up to labelCount lines.
    /// </summary>
    public void SetNameLabelLockWidth(int width, int labelCount)
    {
        m_slotName.overflowMethod = UILabel.Overflow.ResizeHeight;
        m_slotName.width = width;
        m_slotName.maxLineCount = labelCount;
    }
}
