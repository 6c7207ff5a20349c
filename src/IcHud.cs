/*
 * Builds and places the overhead display for one role: a health bar, a name title, a guild title
 * and an indicator, each created under hudTrans, which SetOwner points at a new root object
 * beneath the scene's HUD root. SetOwner must run before Start. Start returns at once without an
 * owner, and it adds a UIPanel to root. Start then sets the vertical offset, attaches to the
 * owner's center node, creates the requested widgets and registers with IcHudRoot. Widgets are
 * created on first show and only toggled after that. Each reposition cascades so the title sits
 * above the bar, the guild title above the title, and the indicator above those. IcHudRoot then
 * calls UpdatePosition from its late update whenever the camera rotated, the target moved or a
 * height adjustment was asked for.
 */
using UnityEngine;

public class IcHud : MonoBehaviour
{
    /// <summary>
    /// Shared colour palette. Of these, only color_playerHe is read in this class, as the guild
    /// title text colour.
    /// </summary>
    public static Color color_lanMy = new Color(0.019607844f, 0.62352943f, 0.9607843f);
    public static Color color_lanMyPhy = new Color(0f, 1f, 1f);
    public static Color color_ShenHong = new Color(0.9764706f, 0.09411765f, 0.07058824f);
    public static Color color_MonstHuang = new Color(1f, 0.9882353f, 0f);
    public static Color color_MonstCha = new Color(0.63529414f, 0.59607846f, 0.3882353f);
    public static Color color_NPClv = new Color(0.13333334f, 0.9098039f, 0.09803922f);
    public static Color color_playerHe = new Color(0.89411765f, 0.41568628f, 0.11372549f);
    public static Color color_fen = new Color(1f, 0.54901963f, 0.78431374f);
    public static Color color_cheng = new Color(1f, 0.47058824f, 0f);
    public static Color color_zi = new Color(0.8039216f, 0.29411766f, 1f);
    public static Color color_hong = new Color(1f, 0f, 0f);
    public static Color color_ancheng = new Color(0.78431374f, 0.33333334f, 0.078431375f);
    public static Color color_lan = new Color(0f, 0.6117647f, 1f);
    public static Color color_jin = new Color(1f, 0.9411765f, 0.09803922f);

    public GameObject target;
    public IcHealthBar healthBar;
    public IcTitle title;
    public IcTitle guildTitle;
    public IcIndictor indictor;
    public Vector3 offset;
    public GameObject root { get; private set; }
    public bool showTitle = true;
    public bool showHP = true;
    /// <summary>
    /// Fill ratio and colour received while no health bar exists; ShowHealthBar copies both into
    /// the bar when it creates it.
    /// </summary>
    private float hpRatio = 1f;
    private Color hpCol = IcColorDB.green;

    private Transform mTrans;
    private Transform mTarTrans;

    private Vector3 mLastTargetPos;
    private IcRole mOwner;
    private UIPanel panel;
    private IcEffectBase m_selectEffect;
    /// <summary>
    /// Seconds left in the window during which UpdateShowBar keeps the bar revealed; it is counted
    /// down by Time.deltaTime.
    /// </summary>
    private float m_iShowTime;
    /// <summary>
    /// Last hp value passed to SetHp or UpdateShowBar; a different value restarts the five-second
    /// window.
    /// </summary>
    private int m_iOldHp;
    /// <summary>
    /// True while UpdateShowBar has the bar revealed. While it is false, bars created for roles
    /// other than the main role start inactive.
    /// </summary>
    private bool m_bShowHp;
    /// <summary>
    /// Attribute 43 as last applied to the title, so UpdateChenHao rebuilds the chenhao sprites
    /// only when the attribute changes.
    /// </summary>
    public int m_iTmpChenHaoStar;

    public Transform cachedTrans
    {
        get
        {
            if (mTrans == null)
            {
                mTrans = transform;
            }
            return mTrans;
        }
    }

    public Transform hudTrans { get; set; }

    /// <summary>
    /// While the owner's ride is loaded, the HUD follows the owner's moveTransform, and that result
    /// is not cached. Otherwise the target's transform is cached on the first read that finds a
    /// target. Start sets target before its first UpdatePosition so the cache picks up the center
    /// node.
    /// </summary>
    public Transform targetTrans
    {
        get
        {
            if (mOwner != null && mOwner.GetRide() != null && mOwner.GetRide().loaded)
            {
                return mOwner.moveTransform;
            }
            if (mTarTrans == null)
            {
                mTarTrans = (target != null) ? target.transform : null;
            }
            return mTarTrans;
        }
    }

    /// <summary>
    /// Reading this has a side effect: it stores the current position, so a second read in the same
    /// frame returns false. It requires targetTrans to be non-null.
    /// </summary>
    public bool targetMoved
    {
        get
        {
            if (mLastTargetPos != targetTrans.position)
            {
                mLastTargetPos = targetTrans.position;
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Unregisters first so IcHudRoot stops iterating this HUD, then destroys root, which also
    /// takes every widget parented under hudTrans.
    /// </summary>
    private void OnDestroy()
    {
        IcHudRoot instance = IcHudRoot.GetInstance();
        if (instance != null)
        {
            instance.RemoveHud(this);
        }
        CUtil.Destroy(root);
    }

    /// <summary>
    /// The offset is the role height plus the role's name offset; for example, a height of 1.8 and
    /// a name offset of 0.2 give (0, 2.0, 0). The panel starts with widgetsAreStatic set. If the
    /// owner has no center node, no panel or widgets are made and the HUD is never registered, so
    /// IcHudRoot never moves it.
    /// </summary>
    private void Start()
    {
        if (mOwner == null)
            return;

        float offsetY = 0f;
        if (mOwner.GetRoleInfo() != null)
        {
            offsetY = mOwner.GetRoleInfo().GetShowNameOffset();
        }

        float height = mOwner.GetRoleHeight();
        offset = new Vector3(0f, height + offsetY, 0f);

        mTrans = transform;

        GameObject gameObject = mOwner.GetNode(eActorNode.center, true);
        if (gameObject != null)
        {
            target = gameObject;

            panel = root.AddComponent<UIPanel>();
            panel.widgetsAreStatic = true;

            UpdatePosition(true);

            ShowHealthBar(showHP);
            ShowTitle(showTitle);

            UpdateIndictorPosition();

            IcHudRoot instance = IcHudRoot.GetInstance();
            instance.AddHud(this);
        }
    }

    /// <summary>
    /// Takes a percentage and maps it to a 0–1 fill; for example, 75 becomes 0.75, and dividing by
    /// 100f keeps the fraction. The bar is written only when the value differs from its current
    /// number. Without a bar, the ratio is buffered for later creation.
    /// </summary>
    public int hpValue
    {
        set
        {
            if (healthBar != null)
            {
                if (healthBar.m_iNowNum != value)
                {
                    healthBar.m_iNowNum = value;
                    healthBar.fillRate = value / 100f;
                }
            }
            else
            {
                hpRatio = value / 100f;
            }
        }
    }

    public string hpNum
    {
        set
        {
            if (healthBar != null && healthBar.numLabel != null)
            {
                healthBar.numLabel.text = value;
            }
        }
    }

    /// <summary>
    /// Accepted and discarded; mpValue reads as 0 and ignores writes.
    /// </summary>
    public string mpNum
    {
        set
        {
        }
    }

    public float mpValue
    {
        get { return 0f; }
        set { }
    }

    /// <summary>
    /// Reads and writes go to the bar when it exists; otherwise they use the buffered colour that
    /// ShowHealthBar applies on creation.
    /// </summary>
    public Color hpColor
    {
        get
        {
            return (healthBar != null) ? healthBar.hpColor : hpCol;
        }
        set
        {
            if (healthBar != null)
            {
                healthBar.hpColor = value;
            }
            else
            {
                hpCol = value;
            }
        }
    }

    public string titleContent
    {
        get { return (title != null) ? title.text : string.Empty; }
        set { if (title != null) title.text = value; }
    }

    public string guildTitleContent
    {
        get { return (guildTitle != null) ? guildTitle.text : string.Empty; }
        set { if (guildTitle != null) guildTitle.text = value; }
    }

    /// <summary>
    /// Checks activeSelf, so this reports the bar's own flag, not whether its parents are active.
    /// </summary>
    public bool IsHpVisable()
    {
        return healthBar != null && healthBar.gameObject.activeSelf;
    }

    public bool IsTitleVisible()
    {
        return title != null && title.gameObject.activeSelf;
    }

    /// <summary>
    /// The first show creates the bar and returns early, so a bar created hidden for a role other
    /// than the main role (while m_bShowHp is false) is not re-enabled by the toggle below. Later
    /// calls only switch activeSelf and reposition when the state actually changes. Hiding with no
    /// bar does nothing.
    /// </summary>
    public void ShowHealthBar(bool bShow)
    {
        if (bShow)
        {
            if (healthBar == null)
            {
                GameObject hp = new GameObject("hpBar");
                CUtil.AddChild(hudTrans, hp.transform);
                hp.layer = root.layer;

                healthBar = hp.AddComponent<IcHealthBar>();
                healthBar.assetPath = "ui/HpBar.prefab";
                healthBar.fillRate = hpRatio;
                healthBar.hpColor = hpCol;

                if (mOwner != null && mOwner != CGameWorld.MainRole() && !m_bShowHp)
                {
                    healthBar.gameObject.SetActive(false);
                }
                UpdateHealthBarPosition();
                return;
            }
        }
        else
        {
            if (healthBar == null)
                return;
        }

        GameObject hb = healthBar.gameObject;
        if (hb.activeSelf != bShow)
        {
            hb.SetActive(bShow);
            UpdateHealthBarPosition();
        }
    }

    /// <summary>
    /// Refreshes an existing title in place and does nothing when there is no title. It stops early
    /// when the owner's role info says the name is hidden. The name comes from GetPhyleName when
    /// the owner's attribute 24 is not 3 and differs from the main role's, and from GetName
    /// otherwise. Pets with a type id above 2000 get a level prefix formatted from attribute 22.
    /// </summary>
    public void UpdateSeeTitleAgain()
    {
        if( title != null)
        {
            if (mOwner != null && !mOwner.GetRoleInfo().GetShowName())
                return;

            string s = "";
            if (mOwner != null)
            {
                if (mOwner.GetAttr(24) != 3 && mOwner.GetAttr(24) != CGameWorld.MainRole().GetAttr(24))
                    s = mOwner.GetPhyleName();
                else
                    s = mOwner.GetName();
                if (mOwner.GetPlayerType() == ERoleType.EROLE_PET && mOwner.GetTypeId() > 2000)
                    s = string.Format(Language.Get("FormatLvl"), mOwner.GetAttr(22)) +s;

                title.m_roleId = mOwner.GetTypeId();

                // NPCs whose attribute 24 is 1 or 2 and differs from the main role's get a
                // bracketed localised prefix: TextImperialCourt for 1 and TextKingdom for 2.
                if (mOwner.GetRoleInfo().GetPlayerType() == ERoleType.EROLE_NPC
                    && mOwner.GetAttr(24) > 0 && mOwner.GetAttr(24) < 3
                    && CGameWorld.MainRole().GetAttr(24) != mOwner.GetAttr(24))
                {
                    title.text = "["+ Language.Get(mOwner.GetAttr(24) == 1 ? "TextImperialCourt":"TextKingdom" ) +"]" + s;
                }
                else
                {
                    title.text = s;
                }

                // s is reused for the guild name; at the end it decides whether the guild title is
                // shown or hidden.
                s = mOwner.guildName;
                m_iTmpChenHaoStar = mOwner.GetAttr(43);

                // When the owner is a player whose guild matches the XinYang city guild, the title
                // shows the city badge (the first argument is true when m_iGuildZhiWei is 4) and
                // the chenhao sprites are left as they are. Otherwise, they are set when attribute
                // 43 is above 1 and cleared when it is not.
                bool bCity = false;
                if (mOwner.GetPlayerType() == ERoleType.EROLE_PLAYER && mOwner.m_iGuildId > 0)
                {
                    stGuildXinYangCityInfo cityInfo = CGameWorld.GetGuildDataManage().XinYangCityInfo;
                    if (cityInfo != null && cityInfo.m_iXinYangGuildId > 0 && cityInfo.m_iXinYangGuildId == mOwner.m_iGuildId)
                    {
                        title.ShowGuildCity( mOwner.m_iGuildZhiWei == 4, true);
                        bCity = true;
                    }
                }
                if (!bCity)
                {
                    if (mOwner.GetAttr(43) > 1)
                    {
                        title.chenhao = mOwner.GetChenHaoSpriteName();
                        title.chenhaoDi = mOwner.GetChengHaoSpriteDi();
                    }
                    else
                    {
                        title.chenhao = string.Empty;
                        title.chenhaoDi = string.Empty;
                    }
                }

                title.junxian = mOwner.m_iJunXianId;
            }

            title.topmost = true;


            // For roles other than the main role whose bar is hidden by the show-bar timer, the
            // title is moved to the bar's world position. UpdateTitlePosition below then
            // overwrites its local position if the title is active.
            if (mOwner != null && mOwner != CGameWorld.MainRole() && !m_bShowHp && healthBar != null)
            {
                title.transform.position = healthBar.transform.position;
            }

            UpdateTitlePosition();

            if (!string.IsNullOrEmpty(s))
            {
                ShowGuildTitle(true);
            }
            else
            {
                ShowGuildTitle(false);
            }
        }
    }

    /// <summary>
    /// On the first show, this builds the title with the same naming rules as UpdateSeeTitleAgain,
    /// with two differences: NPCs with type id 2000 get a bracketed code prefix, and chenhao
    /// sprites are only set, never cleared. If role info hides the name, nothing is created, so a
    /// later show call tries again. After creation, calls only toggle activeSelf.
    /// </summary>
    public void ShowTitle(bool bShow)
    {
        if (bShow)
        {
            if (title == null)
            {
                if (mOwner != null && !mOwner.GetRoleInfo().GetShowName())
                    return;

                GameObject go = new GameObject("title");
                CUtil.AddChild(hudTrans, go.transform);
                go.layer = root.layer;

                title = go.AddComponent<IcTitle>();
                title.assetPath = "ui/hudTitle.prefab";

                string s = "";
                if (mOwner != null)
                {
                    if (mOwner.GetAttr(24) != 3 && mOwner.GetAttr(24) != CGameWorld.MainRole().GetAttr(24))
                        s = mOwner.GetPhyleName();
                    else
                        s = mOwner.GetName();
                    if (mOwner.GetPlayerType() == ERoleType.EROLE_PET && mOwner.GetTypeId() > 2000)
                        s = string.Format(Language.Get("FormatLvl"), mOwner.GetAttr(22)) + s;
                    if (mOwner.GetPlayerType() == ERoleType.EROLE_NPC && mOwner.GetTypeId() == 2000)
                        s = string.Format("[{0}]{1}", "CD7F32", s);

                    title.m_roleId = mOwner.GetTypeId();

                    if( mOwner.GetRoleInfo().GetPlayerType() == ERoleType.EROLE_NPC
                        && mOwner.GetAttr(24) > 0 && mOwner.GetAttr(24) < 3
                        && CGameWorld.MainRole().GetAttr(24) != mOwner.GetAttr(24))
                    {
                        title.text = "[" + Language.Get(mOwner.GetAttr(24) == 1 ? "TextImperialCourt" : "TextKingdom") + "]" + s;
                    }
                    else
                    {
                        title.text = s;
                    }
                    s = mOwner.guildName;
                    m_iTmpChenHaoStar = mOwner.GetAttr(43);
                    bool bCity = false;
                    if (mOwner.GetPlayerType() == ERoleType.EROLE_PLAYER && mOwner.m_iGuildId > 0)
                    {
                        stGuildXinYangCityInfo cityInfo = CGameWorld.GetGuildDataManage().XinYangCityInfo;
                        if (cityInfo != null && cityInfo.m_iXinYangGuildId > 0 && cityInfo.m_iXinYangGuildId == mOwner.m_iGuildId)
                        {
                            title.ShowGuildCity(mOwner.m_iGuildZhiWei == 4, true);
                            bCity = true;
                        }
                    }
                    if (!bCity && mOwner.GetAttr(43) > 1)
                    {
                        title.chenhao = mOwner.GetChenHaoSpriteName();
                        title.chenhaoDi = mOwner.GetChengHaoSpriteDi();
                    }

                    title.junxian = mOwner.m_iJunXianId;
                }

                title.topmost = true;


                if (mOwner != null && mOwner != CGameWorld.MainRole() && !m_bShowHp && healthBar != null)
                {
                    title.transform.position = healthBar.transform.position;
                }

                UpdateTitlePosition();

                // On creation, the guild title is shown only for a non-empty guild name and is
                // never explicitly hidden here.
                if (!string.IsNullOrEmpty(s))
                {
                    ShowGuildTitle(true);
                }
                return;
            }
        }
        else
        {
            if (title == null)
                return;
        }

        GameObject tt = title.gameObject;
        if (tt.activeSelf != bShow)
        {
            tt.SetActive(bShow);
            UpdateTitlePosition();
        }
    }

    /// <summary>
    /// Shows the guild title only when the owner has a guild name, but always allows hiding. Hiding
    /// also refreshes the chenhao through UpdateChenHao, since UpdateGuildTitlePosition moves the
    /// chenhao only while a guild title is active. It requires mOwner to be set.
    /// </summary>
    public void GetGuildName(bool bshow)
    {
        string s = string.Empty;
        s = mOwner.guildName;
        if(!string.IsNullOrEmpty(s)||!bshow)
        {
            ShowGuildTitle(bshow);
            if(!bshow)
                UpdateChenHao();
        }
    }

    /// <summary>
    /// Creates the guild title in color_playerHe with the owner's guild name. If it already exists,
    /// each show call copies the current guild name into it before the toggle. Creation returns
    /// early, so a new guild title is already active and positioned.
    /// </summary>
    public void ShowGuildTitle(bool bShow)
    {
        if (bShow)
        {
            if (guildTitle == null)
            {
                if (mOwner != null && !mOwner.GetRoleInfo().GetShowName())
                    return;

                GameObject go = new GameObject("guildTitle");
                CUtil.AddChild(hudTrans, go.transform);
                go.layer = root.layer;

                guildTitle = go.AddComponent<IcTitle>();
                guildTitle.assetPath = "ui/hudTitle.prefab";

                if (mOwner != null)
                {
                    guildTitle.TextColor = color_playerHe;
                    if (mOwner.GetTypeId() > 1200 && mOwner.GetTypeId() < 1400)
                        guildTitle.TextColor = color_playerHe; 
                    guildTitle.text = mOwner.guildName;
                }

                guildTitle.topmost = true;

                if (mOwner != null && mOwner != CGameWorld.MainRole() && !m_bShowHp && healthBar != null)
                {
                    guildTitle.transform.position = healthBar.transform.position;
                }

                UpdateGuildTitlePosition();
                return;
            }
            else
            {
                guildTitle.text = mOwner.guildName;
            }
        }
        else
        {
            if (guildTitle == null)
                return;
        }

        GameObject go2 = guildTitle.gameObject;
        if (go2.activeSelf != bShow)
        {
            go2.SetActive(bShow);
            UpdateGuildTitlePosition();
        }
    }

    /// <summary>
    /// Moves hudTrans only when the offset actually changes and a target is set. UpdatePosition
    /// recomputes offset in every branch except riding with a head node and updateY false, so a
    /// value set here lasts only until the next update that recomputes it.
    /// </summary>
    public void SetOffset(Vector3 newOffset)
    {
        if (newOffset != offset)
        {
            offset = newOffset;

            if (target != null)
            {
                hudTrans.position = targetTrans.position + offset;
                UpdateHealthBarPosition();
            }
        }
    }

    /// <summary>
    /// Set from outside to force IcHudRoot to reposition this HUD and recompute the riding offset.
    /// UpdatePosition clears it only when its update branch runs, so it stays set while the owner
    /// is dead or the transforms are missing.
    /// </summary>
    public bool shouldAdjustHeight { get; set; }

    /// <summary>
    /// Skipped entirely once the owner's animator state is die, which freezes the HUD where it last
    /// was. When riding with a head node, only the height is taken from the head, plus 0.3 and the
    /// name offset, and x and z follow the target. For example, a target at y 0 with the head at y
    /// 2.4 and a name offset of 0.1 puts the HUD at y 2.8. With updateY false, the previous
    /// offset.y is reused.
    /// </summary>
    public void UpdatePosition(bool updateY = true)
    {
        if (hudTrans != null && targetTrans != null && mOwner != null && mOwner.GetAnimatorState() != eAnimatorState.die)
        {
            bool ride = mOwner.GetRide() != null && mOwner.GetRide().loaded;
            float offsetY = 0f;
            if (mOwner.GetRoleInfo() != null)
            {
                offsetY = mOwner.GetRoleInfo().GetShowNameOffset();
            }
            if (ride)
            {
                Transform head = mOwner.GetNodeTransform(eActorNode.head, true);
                if (head == null)
                {
                    float height = mOwner.GetRoleHeight();
                    offset = new Vector3(0f, height + offsetY, 0f);
                    hudTrans.position = targetTrans.position + offset;
                }
                else
                {
                    Vector3 position = targetTrans.position;
                    if (updateY)
                    {
                        offset = head.position - position;
                        offset.y += 0.3f + offsetY;
                        offset.x = 0f;
                        offset.z = 0f;
                    }
                    position.y += offset.y;
                    hudTrans.position = position;
                }
            }
            else
            {
                float height = mOwner.GetRoleHeight();
                offset = new Vector3(0f, height + offsetY, 0f);
                hudTrans.position = targetTrans.position + offset;
            }


            shouldAdjustHeight = false;
        }
    }

    private void UpdateMpBarPosition()
    {
    }

    private void UpdateHealthBarPosition()
    {
    }

    /// <summary>
    /// Works in hudTrans-local space. The title sits 1.5 times the bar height plus 0.15 above an
    /// active bar, or at the origin otherwise; for example, a bar at y 0 with height 0.1 puts the
    /// title at y 0.3. The dialog height is one of four values, chosen by whether a guild title is
    /// active and whether attribute 43 exceeds 1. It requires mOwner to be set.
    /// </summary>
    private void UpdateTitlePosition()
    {
        if (title == null || target == null)
        {
            return;
        }

        if (title.gameObject.activeSelf)
        {
            Vector3 zero = Vector3.zero;
            if (healthBar != null && healthBar.gameObject.activeSelf)
            {
                zero = healthBar.cachedTransform.localPosition;
                zero += new Vector3(0f, healthBar.height * 1.5f + 0.15f, 0f);
            }
            title.cachedTransform.localPosition = zero;
            // This is the default chenhao position; UpdateGuildTitlePosition raises it to 95 when
            // an active guild title sits between the title and the chenhao.
            title.SetChenHaoPos(new Vector3(0, 44, 0));

            bool bHasGuild = guildTitle != null && guildTitle.gameObject.activeSelf;
            bool bHasChenHao = mOwner.GetAttr(43) > 1;

            if (bHasGuild)
            {
                if (bHasChenHao)
                    title.SetHudDialogPos(new Vector3(0, 245, 0));
                else
                    title.SetHudDialogPos(new Vector3(0, 143, 0));
            }
            else
            {
                if (bHasChenHao)
                    title.SetHudDialogPos(new Vector3(0, 200, 0));
                else
                    title.SetHudDialogPos(new Vector3(0, 110, 0));
            }
        }
        // Runs even when the title is inactive, so the guild title and indicator still follow.
        UpdateGuildTitlePosition();
        UpdateIndictorPosition();
    }

    /// <summary>
    /// Places the guild title 0.35 above the title's local position, or at the origin when there is
    /// no title.
    /// </summary>
    public void UpdateGuildTitlePosition()
    {
        if (guildTitle == null || target == null)
        {
            return;
        }
        if (guildTitle.gameObject.activeSelf)
        {
            Vector3 zero = Vector3.zero;
            if (title != null)
            {
                zero = title.cachedTransform.localPosition;
                zero += new Vector3(0f, 0.35f, 0f);
                title.SetChenHaoPos(new Vector3(0, 95, 0));
            }
            guildTitle.cachedTransform.localPosition = zero;
        }
    }

    /// <summary>
    /// None destroys the indicator. An existing indicator only changes its type, and otherwise a
    /// new one is created and positioned. Its layer is copied only when root exists.
    /// </summary>
    public void ShowIndictor(eIndictor eType)
    {
        if (eType == eIndictor.None)
        {
            if (indictor != null)
                CUtil.Destroy(indictor.gameObject);
            return ;
        }

        if (indictor != null)
        {
            indictor.type = eType;
            return;
        }
        GameObject indictorGo = new GameObject("inGo");
        CUtil.AddChild(hudTrans, indictorGo.transform);
        if (root != null)
        {
            indictorGo.layer = root.layer;
        }
        indictor = indictorGo.AddComponent<IcIndictor>();
        indictor.assetPath = "ui/indictor.prefab";
        indictor.type = eType;
        UpdateIndictorPosition();
    }

    /// <summary>
    /// Every title reposition reaches here, so the panel coroutine starts even without an
    /// indicator. It lifts the static-widget flag for one frame so the panel picks up moved
    /// widgets. The indicator sits 1.5 times the title's fontScale above the title, else 1.5 times
    /// the bar height above the bar, else at the origin.
    /// </summary>
    private void UpdateIndictorPosition()
    {
        StartCoroutine(PanelCoroutine());

        if (indictor == null)
        {
            return;
        }
        Vector3 zero = Vector3.zero;
        if (title != null)
        {
            zero = title.cachedTransform.localPosition;
            zero += new Vector3(0f, title.fontScale * 1.5f, 0f);
        }
        else if (healthBar != null)
        {
            zero = healthBar.cachedTransform.localPosition;
            zero += new Vector3(0f, healthBar.height * 1.5f, 0f);
        }
        indictor.cachedTransform.localPosition = zero;
    }

    /// <summary>
    /// Must run before Start, which needs mOwner and root. Without a scene HUD root, root and
    /// hudTrans stay unset. The root object is named from the owner's log name and takes the HUD
    /// root's layer.
    /// </summary>
    public void SetOwner(IcRole role)
    {
        mOwner = role;

        SetEliteTX();
        Transform hudRoot = CGameWorld.GetSceneManager().GetHudRoot();
        if (hudRoot != null)
        {
            string s = mOwner.GetLogName();
            root = new GameObject(s);
            hudTrans = root.transform;
            CUtil.AddChild(hudRoot, hudTrans);
            root.layer = hudRoot.gameObject.layer;
        }
    }

    /// <summary>
    /// Applies only to elite monsters that have no effect yet. Effect 61 follows the owner and is
    /// scaled on x and z to twice the bounding radius, with a minimum of 1; for example, a radius
    /// of 0.3 gives 0.6, raised to 1, and a radius of 1.5 gives 3.
    /// </summary>
    public void SetEliteTX()
    {
        if (mOwner.GetPlayerType() != ERoleType.EROLE_MONSTER_ELITE || m_selectEffect != null)
            return;

        m_selectEffect = CGameWorld.GetEffectManager().AddEffectFollow( 61 , mOwner , 0f , false ) ;
        if (m_selectEffect != null)
        {
            float zoom = mOwner.GetBRadius()*2;
            if (zoom < 1.0f)
                zoom = 1f;
            m_selectEffect.SetScale( new Vector3(zoom , 1.0f , zoom) );
            m_selectEffect.CreateEffect();
            m_selectEffect.PlayEffect();
        }
        else if (m_selectEffect != null)
        {
            m_selectEffect.PlayEffect();
        }
    }


    /// <summary>
    /// Clears widgetsAreStatic, waits one frame, then sets it again. Each call starts its own
    /// coroutine.
    /// </summary>
    private System.Collections.IEnumerator PanelCoroutine()
    {
        if (panel != null)
        {
            panel.widgetsAreStatic = false;
        }
        yield return null;

        if (panel != null)
        {
            panel.widgetsAreStatic = true;
        }
    }

    /// <summary>
    /// Records the baseline hp for UpdateShowBar and starts with the bar hidden, placing the title
    /// at the bar's world position.
    /// </summary>
    public void SetHp(int hp)
    {
        m_iOldHp = hp;
        m_bShowHp = false;

        if (healthBar != null)
        {
            healthBar.gameObject.SetActive(false);

            if (title != null)
            {
                title.transform.position = healthBar.transform.position;
            }
        }

    }

    /// <summary>
    /// Meant to be called every frame with the current hp. Any change from the last value opens a
    /// five-second window. The first frame of that window shows the bar and lifts the title 0.2 in
    /// world space. Once the time left drops below 0.01, the bar hides and the title snaps back to
    /// the bar's position. Each further change restarts the window at 5.
    /// </summary>
    public void UpdateShowBar(int hp)
    {
        if (m_iOldHp != hp)
        {
            m_iShowTime = 5f;
        }

        if (m_iShowTime < 0.01f)
        {
            if (m_bShowHp && healthBar != null)
            {
                healthBar.gameObject.SetActive(false);

                title.transform.position = healthBar.transform.position;

                m_iShowTime = 0f;
                m_bShowHp = false;
            }
            return;
        }

        if (!m_bShowHp && healthBar != null && title != null)
        {
            healthBar.gameObject.SetActive(true);
            title.transform.position = title.transform.position + new Vector3(0, 0.2f, 0);
            m_bShowHp = true;
        }


        m_iOldHp = hp;
        m_iShowTime -= Time.deltaTime;
    }
    /// <summary>
    /// Returns without touching the guild title when there is no title.
    /// </summary>
    public void UpdateTextColor(IcRole role)
    {
        if (role == null || title == null)
            return;
        if (title != null)
            title.TextColor = role.ShowtitleColor();
        if (guildTitle != null)
            guildTitle.TextColor = role.ShowGuildTitleColor();
    }

    /// <summary>
    /// For players, the city badge is shown or cleared on every call, whenever city info exists.
    /// The chenhao sprites are rebuilt only when attribute 43 differs from the cached value and no
    /// badge is shown. The cache is not updated while the badge shows, so a change made then is
    /// applied once the badge goes away.
    /// </summary>
    public void UpdateChenHao()
    {
        if (mOwner == null || title == null)
            return;

        bool bShowCity = false;
        if (mOwner.GetPlayerType() == ERoleType.EROLE_PLAYER)
        {
            stGuildXinYangCityInfo cityInfo = CGameWorld.GetGuildDataManage().XinYangCityInfo;
            if (cityInfo != null)
            {
                if (cityInfo.m_iXinYangGuildId > 0 && cityInfo.m_iXinYangGuildId == mOwner.m_iGuildId)
                {
                    title.ShowGuildCity(mOwner.m_iGuildZhiWei == 4, true);
                    bShowCity = true;
                }
                else
                {
                    title.ShowGuildCity(false, false);
                }
            }
        }

        if (!bShowCity && m_iTmpChenHaoStar != mOwner.GetAttr(43))
        {
            m_iTmpChenHaoStar = mOwner.GetAttr(43);

            if (mOwner.GetAttr(43) > 1)
            {
                title.chenhao = mOwner.GetChenHaoSpriteName();
                title.chenhaoDi = mOwner.GetChengHaoSpriteDi();
            }

            UpdateTitlePosition();
        }

        if (mOwner.m_iJunXianId != title.junxian)
        {
            title.junxian = mOwner.m_iJunXianId;
        }

    }

    /// <summary>
    /// An iDataId of 0 applies the message to any HUD it is sent to; otherwise, only the owner with
    /// that data id takes it. The title is repositioned because the dialog height depends on it.
    /// </summary>
    public void UpdateZhouWeiChat(int iDataId, string strMsg)
    {
        if (mOwner == null)
            return;

        if( title != null && (mOwner.m_iDataId == iDataId || iDataId == 0))
        {
            title.ZhouWeiDialog = strMsg;
            UpdateTitlePosition();
        }
    }

    public bool IsDailogShow()
    {
        if( title != null)
        {
            return title.IsDailogShow();
        }
        return false;
    }

}
