/*
 * Shows floating combat text. IcUIText owns one label built from a prefab in Awake, places it in
 * UI space by projecting a world point or a followed transform through the game camera and then
 * the UI camera, and plays one animation coroutine that ends by despawning the object into the
 * "UIText" pool. Show restarts the animation on each call, and OnDespawned clears per-use state so
 * a pooled instance starts from defaults. GetDamageInfo is the static step before display: it
 * turns a damage type, a side and an amount into the text, font and effect that SetFont and Show
 * then take.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Each value's position indexes m_oFontList and DAMAGE_FONT_LIST, so both must keep this order.
/// </summary>
public enum EUITextFont
{
    fanshang,
    guaibao,
    guaishu,
    huifu,
    huifubao,
    renbao,
    renshu,
    mpadd,
	yonbin,
	jinyan
}

public class IcUIText : MonoBehaviour
{
    /// <summary>
    /// GetDamageInfo picks the font by this side: EMy, EYongBin or anything else.
    /// </summary>
    public enum EDamageType
    {
        ETar,   // 对目标造成的伤害
        EMy,
        EYongBin,
    }

    /// <summary>
    /// Cached in Awake, since every effect frame and the final despawn use it.
    /// </summary>
    public Transform cachedTrans
    {
        get;
        private set;
    }

    [SerializeField]
    private GameObject m_labelPrefab;
    /// <summary>
    /// Found under the prefab instance in Awake; when it is null, Show, SetColor, SetFont and
    /// SetLabelEffect do nothing.
    /// </summary>
    private UILabel m_label;
    private Transform m_target;
    /// <summary>
    /// World offset added to m_target's position before projection; used only for followed text.
    /// </summary>
    private Vector3 offset;

    /// <summary>
    /// World point from the world-coordinate Show; reprojected on LinearUp and LinearUp2 frames and
    /// used by InclinedUp as its start.
    /// </summary>
    private Vector3 initPos;
    private Coordinate coordinate;
    /// <summary>
    /// Local offset added to the label position by every effect.
    /// </summary>
    public Vector3 labelOffset;
    /// <summary>
    /// Set by SetActionDirection; only InclinedUp reads these, and without them it falls back to
    /// LinearUp.
    /// </summary>
    public bool m_bActionDirection = false;
    public Vector3 m_ActionDirection;

    [SerializeField]
    private UIFont[] m_oFontList = new UIFont[10];

    /// <summary>
    /// Resource names in EUITextFont order, which StartLoad uses to build a path.
    /// </summary>
    public static string[] DAMAGE_FONT_LIST =
    {
        "fanshang",
        "guaibao",
        "guaishu",
        "huifu",
        "huifubao",
        "renbao",
        "renshu",
        "mpadd",
		"yongbin",
		"jinyan"
    };

    public const string poolName = "UIText";

    /// <summary>
    /// The label is centered on its pivot so the scale effects grow around its middle.
    /// </summary>
    void Awake()
    {
        cachedTrans = transform;
        if (m_labelPrefab != null)
        {
            GameObject go = NGUITools.AddChild(this.gameObject, m_labelPrefab);

            if (go != null)
            {
                m_label = go.GetComponentInChildren<UILabel>();
                m_label.pivot = UIWidget.Pivot.Center;
            }
        }
    }

    /// <summary>
    /// Restores alpha, coordinate mode, start point, follow target and label offset so the next
    /// Show starts from defaults.
    /// </summary>
    void OnDespawned()
    {
        if (m_label != null)
            m_label.alpha = 1f;

        coordinate = Coordinate.Screen;
        initPos = Vector3.zero;

        m_target = null;

        labelOffset = Vector3.zero;
    }

    // 创建一个目标点飘行的文字
    public void Show(string text, Vector3 origalPos, UITextEffect effect = UITextEffect.LinearUp,
                     Coordinate coord = Coordinate.World)
    {
        // Stops any running effect first, so a reused instance never has two coroutines animating
        // and despawning it.
        StopAllCoroutines();

        if (m_label != null)
        {
            m_label.text = text;

            // World points are projected now and again on LinearUp frames through
            // CalcInitToScreen; other coordinates are taken as the local position and never
            // reprojected.
            if (coord == Coordinate.World)
            {
                coordinate = Coordinate.World;
                initPos = origalPos;
                CalcInitToScreen();
            }
            else
            {
                cachedTrans.localPosition = origalPos;
            }

            StartCoroutine(_EffectCoroutine(effect));
        }
    }

    // 创建一个跟随目标的飘行文字
    public void Show(string text, Transform target, Vector3 offset, UITextEffect effect = UITextEffect.LinearUp)
    {
        StopAllCoroutines();

        if (m_label != null)
        {
            m_label.text = text;

            m_target = target;
            this.offset = offset;

            // Projects the target point to screen pixels with the game camera, zeroes z so only x
            // and y carry over, then maps that screen point back through the UI camera to place
            // the label.
            Vector3 pos = CGameWorld.GetCameraManager().mainCamera.WorldToScreenPoint(m_target.position + offset);
            pos.z = 0;
            pos = UICamera.mainCamera.ScreenToWorldPoint(pos);

            cachedTrans.position = pos;

            StartCoroutine(_EffectCoroutine(effect));
        }
    }

    public void SetColor(Color upColor, Color downColor)
    {
        if (m_label != null)
        {
            m_label.gradientTop = upColor;
            m_label.gradientBottom = downColor;
        }
    }

    /// <summary>
    /// Uses the preloaded font in the enum's slot; when the slot is empty the StartLoad coroutine
    /// is started with the index instead, and this call leaves the label's font as it was.
    /// </summary>
    public void SetFont(EUITextFont type)
    {
        if (m_label != null)
        {
            if (m_oFontList[(int)type] != null)
                m_label.bitmapFont = m_oFontList[(int)type];
            else
                StartCoroutine(StartLoad((int)type));
        }
    }

    public void SetActionDirection(Vector3 v)
    {
        m_bActionDirection = true;
        m_ActionDirection = v;
    }

    IEnumerator StartLoad(int type)
    {
        string path = "font/ZH/" + DAMAGE_FONT_LIST[type];
        if( string.IsNullOrEmpty(path) )
        {
            yield break;
        }
    }

    public void SetLabelEffect(UILabel.Effect labelEffect)
    {
        if (m_label != null)
        {
            m_label.effectStyle = labelEffect;
        }
    }

    /// <summary>
    /// Reprojects only when the target's transform reports a change; a null target leaves the text
    /// in place.
    /// </summary>
    private void FollowTarget()
    {
        if (m_target != null && m_target.hasChanged)
        {
            Vector3 pos = m_target.position + offset;
            pos = CGameWorld.GetCameraManager().mainCamera.WorldToScreenPoint(pos);
            pos.z = 0;
            pos = UICamera.mainCamera.ScreenToWorldPoint(pos);
            cachedTrans.position = pos;
        }
    }

    /// <summary>
    /// Does nothing for screen coordinates; world points are projected with Camera.main here, while
    /// the followed-target path uses the camera manager's main camera.
    /// </summary>
    void CalcInitToScreen()
    {
        if (coordinate == Coordinate.World)
        {
            Vector3 pos = Camera.main.WorldToScreenPoint(initPos);
            pos.z = 0;
            pos = UICamera.mainCamera.ScreenToWorldPoint(pos);
            cachedTrans.position = pos;
        }
    }

    /// <summary>
    /// t accumulates Time.deltaTime and is applied before it advances, so the first frame shows t =
    /// 0.
    /// </summary>
    IEnumerator _EffectCoroutine(UITextEffect effect)
    {
        Transform _labelTrans = m_label.transform;
        float t = 0f;

        switch (effect)
        {
            case UITextEffect.LinearUp:
                {
                    Vector3 _scaleMin = 0.5f * Vector3.one;
                    Vector3 _scaleMid = 3.6f * Vector3.one;
                    Vector3 _scaleMax = 4.6f * Vector3.one;

                    Vector3 _min = new Vector3(0, 40f, 0);
                    Vector3 _mid = new Vector3(0, 62.5f, 0);
                    Vector3 _top = new Vector3(0, 100f, 0);

                    _labelTrans.localScale = Vector3.one;

                    // Timeline: 0 to 0.1 s scale 0.5 to 4.6 while rising 0 to 40; 0.1 to 0.2 s
                    // shrink to 3.6 while rising to 62.5; 0.2 to 0.6 s rise to 100 and, after 0.3
                    // s, fade from 1 toward 0.4. At t = 0.45 the label sits at 62.5 + 0.625 * 37.5
                    // = 85.9 with alpha 0.7.
                    while (true)
                    {
                        if (t < 0.1f)
                        {
                            float ratio = t / 0.1f;
                            _labelTrans.localScale = Vector3.Lerp(_scaleMin, _scaleMax, ratio);
                            _labelTrans.localPosition = Vector3.Lerp(Vector3.zero, _min, ratio) + labelOffset;
                        }
                        else if (t < 0.2f)
                        {
                            float ratio = (t - 0.1f) / 0.1f;
                            _labelTrans.localScale = Vector3.Lerp(_scaleMax, _scaleMid, ratio);
                            _labelTrans.localPosition = Vector3.Lerp(_min, _mid, ratio) + labelOffset;
                        }
                        else if (t < 0.6f)
                        {
                            float ratio = (t - 0.2f) / 0.4f;
                            _labelTrans.localPosition = Vector3.Lerp(_mid, _top, ratio) + labelOffset;
                            if (t > 0.3f)
                            {
                                ratio = (t - 0.3f) / 0.3f;
                                m_label.alpha = Mathf.Lerp(1f, 0.4f, ratio);
                            }
                        }
                        else
                        {
                            break;
                        }

                        // Followed or world-placed text is moved each frame so it stays over a
                        // moving target or under a moving camera; only LinearUp and LinearUp2 do
                        // this.
                        t += Time.deltaTime;
                        FollowTarget();
                        CalcInitToScreen();

                        yield return null;
                    }
                }
                break;
            case UITextEffect.LinearUp2:
                {
                    Vector3 _scaleMin = 0.5f * Vector3.one;
                    Vector3 _scaleMid = 2.8f * Vector3.one;
                    Vector3 _scaleMax = 4.6f * Vector3.one;

                    Vector3 _min = new Vector3(0, 40f, 0);
                    Vector3 _mid = new Vector3(0, 62.5f, 0);
                    Vector3 _top = new Vector3(0, 100f, 0);

                    _labelTrans.localScale = Vector3.one;

                    // Like LinearUp but holds at full scale from 0.1 to 0.3 s, shrinks to 2.8 by
                    // 0.4 s, rises to 100 by 0.8 s and drives alpha after 0.6 s.
                    while (true)
                    {
                        if (t < 0.1f)
                        {
                            float ratio = t / 0.1f;
                            _labelTrans.localScale = Vector3.Lerp(_scaleMin, _scaleMax, ratio);
                            _labelTrans.localPosition = Vector3.Lerp(Vector3.zero, _min, ratio) + labelOffset;
                        }                        
                        else if (t < 0.3f)
                        {}
						else if (t < 0.4f)
                        {
                            float ratio = (t - 0.3f) / 0.1f;
                            _labelTrans.localScale = Vector3.Lerp(_scaleMax, _scaleMid, ratio);
                            _labelTrans.localPosition = Vector3.Lerp(_min, _mid, ratio) + labelOffset;
                        }
                        else if (t < 0.8f)
                        {
                            float ratio = (t - 0.4f) / 0.4f;
                            _labelTrans.localPosition = Vector3.Lerp(_mid, _top, ratio) + labelOffset;
                            if (t > 0.6f)
                            {
                                ratio = (t - 0.3f) / 0.3f;
                                m_label.alpha = Mathf.Lerp(1f, 0.4f, ratio);
                            }
                        }
                        else
                        {
                            break;
                        }

                        t += Time.deltaTime;
                        FollowTarget();
                        CalcInitToScreen();

                        yield return null;
                    }
                }
                break;
            case UITextEffect.Parabolic:
                {
                    // Scale 2, and the follow target and world point are ignored, so the text
                    // stays where Show put it.
                    _labelTrans.localScale = 2 * Vector3.one;
                    float time_Total = 0.7f;
                    // The integer Range excludes its max, giving -10 to 9; Mathf.Sign returns 1
                    // for 0, so zero sends the text right like positive values.
                    var r = Random.Range(-10, 10);
                    while (t < time_Total)
                    {
                        // x drifts from 30 toward 0 on the chosen side over 0.7 s; y = |sin(0.7 *
                        // (0.7 - t) * 6) * 60| starts near 12 at t = 0, peaks at 60 near t = 0.33
                        // and reaches 0 at t = 0.7, making an arc.
                        float offsetX = 30 / time_Total * (time_Total - t) * Mathf.Sign(r);
                        float offsetY = Mathf.Abs(Mathf.Sin(time_Total * (time_Total - t) * 6) * 60);
                        _labelTrans.localPosition = new Vector3(offsetX, offsetY, 0) + labelOffset;

                        t += Time.deltaTime;
                        yield return null;
                    }
                }
                break;
            case UITextEffect.Amplification1:
                {
                    float time_Total = 0.7f;

                    while (t < time_Total)
                    {
                        // Scale falls from 3.2 * 1.49 = 4.77 at t = 0 to 3.2 at 0.7 s while y
                        // falls from 30 to 0.
                        float ratio = 1 + time_Total * (time_Total - t);
                        float offsetY = 30 / time_Total * (time_Total - t);
                        _labelTrans.localScale = Vector3.one * ratio * 3.2f;
                        _labelTrans.localPosition = Vector3.up * offsetY + labelOffset;

                        t += Time.deltaTime;
                        yield return null;
                    }
                }
                break;
            case UITextEffect.Amplification2:
                {
                    float time = 0.2f;//总的时间
                    float normal = 4f;
                    float increase = 0.5f;
                    _labelTrans.localPosition = labelOffset;
                    _labelTrans.localScale = Vector3.one * normal;
                    float delta = 0;
                    float fScale = 0;
                    while (delta < time)
                    {
                        yield return null;
                        delta += Time.deltaTime;
                        // PingPong(delta / 0.2, 0.5) climbs to 0.5 at half time and back to 0, so
                        // the scale pulses 4 to 6 to 4 over 0.2 s; the loop yields first, so the
                        // initial frame shows scale 4.
                        fScale = normal + normal * Mathf.PingPong(delta / time, increase);
                        _labelTrans.localScale = Vector3.one * fScale;
                    }
                    // Settles at the base scale, then holds 0.2 s before the despawn.
                    _labelTrans.localScale = Vector3.one * normal;
                    yield return new WaitForSeconds(0.2f);
                }
                break;
            case UITextEffect.InclinedUp:
                {
                    if (m_bActionDirection == false)
                    {
                        // The nested LinearUp coroutine despawns on its own, so this coroutine
                        // ends here without despawning.
                        StartCoroutine(_EffectCoroutine(UITextEffect.LinearUp));
                        yield break;
                    }
                    else
                    {
                        // The horizontal push comes from initPos minus m_ActionDirection, with its
                        // x clamped to -7..7.
                        Vector3 vv = initPos - m_ActionDirection;
                        IcLog.Log("uitest start " + cachedTrans.position + "  " + m_ActionDirection + "  " + vv);
                        float vx = vv.x;
                        if (Mathf.Abs(vx) > 7)
                        {
                            if (vx > 0)
                                vx = 7;
                            else
                                vx = -7;
                        }

                        _labelTrans.localScale = 2 * Vector3.one;
                        float time_Total = 0.7f;
                        float _y = 1;
                        while (t < time_Total)
                        {
                            // Only the first 0.3 s moves the label: x = 30 / 0.7 * t * 2 * vx, so
                            // vx = 7 at t = 0.2 gives 120, and y = 160 * _y with _y growing from
                            // 1, about 208 by 0.3 s; the label then stays put until 0.7 s.
                            if (t < 0.3f)
                            {
                                float offsetX = 30 / time_Total * (t) * (vx * 2);
                                float offsetY = 160 * _y;
                                _labelTrans.localPosition = new Vector3(offsetX, offsetY, 0) + labelOffset;
                            }

                            _y += Time.deltaTime;
                            t += Time.deltaTime;
                            yield return null;
                        }
                    }
                }
                break;
        }

        // Returns this text to the UIText pool once its effect ends.
        PathologicalGames.PoolManager.Pools[poolName].Despawn(cachedTrans);
    }



    /// <summary>
    /// Negative amounts are made positive first, and only shao_mp uses the sign. Defaults are
    /// guaishu and LinearUp; for example -250 with shao_mp gives "-250" in mpadd, and 120 with an
    /// unlisted type and ETar gives "-120" in guaishu with LinearUp2.
    /// </summary>
    public static string GetDamageInfo(eDamageType type,IcUIText.EDamageType bMy,int damage,
                                       out EUITextFont font,out UITextEffect effect)
    {
        font = EUITextFont.guaishu;
        effect = UITextEffect.LinearUp;
        string strText = string.Empty;
        bool isNegative = false;

        if (damage < 0)
        {
            damage = -damage;
            isNegative = true;
        }

        switch (type)
        {
            case eDamageType.vampire:
                strText = string.Format(Language.Get("FormatDmgVampire"), damage);
                font = EUITextFont.huifu;
                break;
            case eDamageType.dixiao:
                strText = string.Format(Language.Get("FormatDmgDixiao"), damage);
                if(bMy == IcUIText.EDamageType.EMy)
                { 
                    font = EUITextFont.renshu;
                }
                    
                else if (bMy == IcUIText.EDamageType.EYongBin)
                {
                    font = EUITextFont.yonbin;
                }
                else
                {
                    font = EUITextFont.guaishu;
                }
                
                break;
            case eDamageType.shao_mp:
                // The sign is restored here: "+" for zero or positive amounts, "-" for negative
                // ones.
                strText = (isNegative ? "-" : "+") + damage;
                font = EUITextFont.mpadd;
                break;
            case eDamageType.Parry:
            case eDamageType.Miss:
                // Parry shares the Miss text; the format gets no argument, so no amount is shown.
                strText = string.Format(Language.Get("FormatDmgMiss"));   
                if (bMy == IcUIText.EDamageType.EMy)
                {
                    font = EUITextFont.renshu;
                }
                    
                else if (bMy == IcUIText.EDamageType.EYongBin)
                {
                    font = EUITextFont.yonbin;
                }             
                else
                {
                    font = EUITextFont.guaishu;
                }
                break;
            case eDamageType.AddHp:
            case eDamageType.FightAddHp:
                strText = "+" + damage;
                font = EUITextFont.huifu;
                break;
            case eDamageType.FightAddHp_d:
                strText = string.Format(Language.Get("FormatDmgCriticalStrike"), damage);
                strText = "+" + strText;
                font = EUITextFont.huifubao;
                break;
            case eDamageType.CriticalStrike:
                strText = string.Format(Language.Get("FormatDmgCriticalStrike"), damage);
                effect = UITextEffect.Amplification2;
                if (bMy == IcUIText.EDamageType.EMy)
                {
                    font = EUITextFont.renbao;
                }
                else if(bMy == IcUIText.EDamageType.EYongBin)
                {
                    font = EUITextFont.yonbin;
                    // For EYongBin the localized critical format is replaced by a plain "M -"
                    // prefix.
                    strText = "M -" + damage;
                }
                else
                {
                    font = EUITextFont.guaibao;
                }
                break;
            case eDamageType.Refelect:
                strText = string.Format(Language.Get("FormatDmgReflect"), damage);
                font = EUITextFont.fanshang;
                break;
            // exp leaves the text empty, so the fallback below shows the enum name.
            case eDamageType.exp:
                break;
            default:
                strText = "-" + damage;
                if (bMy == IcUIText.EDamageType.EMy)
                {
                    font = EUITextFont.renshu;
                }
                else if (bMy == IcUIText.EDamageType.EYongBin)
                {
                    font = EUITextFont.yonbin;
                    strText = "M -" + damage;
                }
                else
                {
                    font = EUITextFont.guaishu;
                    effect = UITextEffect.LinearUp2;
                }
                break;
        }

        // Any case that produced no text shows the type's enum name instead.
        if (strText.Length < 1)
        {
            strText = type.ToString();
        }

        return strText;
    }
}
