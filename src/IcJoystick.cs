/*
 * CirleBoundary tests whether a point lies in a circle and pulls outside points onto its rim, and
 * IcJoystick uses it every frame to confine a thumb sprite and derive a unit direction from
 * touches. The single registered IcJoystick records the sprites' rest positions and alphas in
 * Start so that ResetJoystick can restore them. Update works as a two-state machine. While idle it
 * waits for a touch that begins inside triggerZone and is not over the masked UI or player layers,
 * then sets up the circle and captures that finger. While triggered it follows only that finger,
 * moving the thumb and updating direction, and a frame with no matching touch resets the stick.
 */
using System;
using UnityEngine;

[Serializable]
public class CirleBoundary
{
    /// <summary>
    /// 中心坐标点.
    /// </summary>
    public Vector2  center;
    /// <summary>
    /// 半径.
    /// </summary>
    public float    radius;

    /// <summary>
    /// 判断点是否在边界内. 
    /// </summary>
    public bool Contains(Vector2 point)
    {
        // Squared distance is compared with the squared radius, so no square root is needed and
        // points exactly on the rim count as inside; with center (0,0), radius 100 and point
        // (60,80), 10000 <= 10000 gives true.
        float dest = (this.center - point).sqrMagnitude;
        bool ret = dest <= (radius * radius);

        return ret;
    }

    /// <summary>
    /// 钳制数据到圆之内.
    /// </summary>
    public Vector2 Clamp(Vector2 point)
    {
        if (Contains(point))
            return point;

        // An outside point is projected along the ray from the center: with center (0,0), radius
        // 100 and point (300,400), the offset normalizes to (0.6,0.8) and the result is (60,80).
        Vector2 tmp = point - center;
        tmp = center + (tmp.normalized * radius);

        return tmp;
    }
}

/// <summary>
/// 一个用于虚拟摇杆的基类.
/// </summary>
public class IcJoystick : MonoBehaviour
{
    public Vector2 targetResolution = new Vector2(960f, 640f);
    /// <summary>
    /// The zone is in screen pixels, because Update tests raw touch positions against it, and it is
    /// only consulted while the stick is idle.
    /// </summary>
    public Rect triggerZone;
    /// <summary>
    /// Used as the boundary radius only when there is no background sprite.
    /// </summary>
    public float clampRadius = 100f;
    /// <summary>
    /// 是否开启.
    /// </summary>
    public bool enable = true;
    /// <summary>
    /// Center and radius are in the joystick transform's local space and are recomputed each time a
    /// new touch activates the stick.
    /// </summary>
    public CirleBoundary boundary = new CirleBoundary();

    /// <summary>
    /// 摇杆的背景.
    /// </summary>
    public UISprite background;
    /// <summary>
    /// 摇杆自身.
    /// </summary>
    public UISprite thumb;

    /// <summary>
    /// 锁定按下的位置不变（建议选项）.
    /// </summary>
    public bool lockPosition = true;
    /// <summary>
    /// 摇杆样式.
    /// </summary>
    public eJoyStickStyle style = eJoyStickStyle.Intersect;

    /// <summary>
    /// 支持手指手势.
    /// </summary>
    public bool supportFingerGesture;

    // 这些值是需要用到的
    // 手指，位置，背景位置，方向，触发器，轨道，轨道偏移，映像
    private int lastFingerId = -1;
    /// <summary>
    /// The first instance to wake claims this, and later instances are destroyed.
    /// </summary>
    private static IcJoystick _instance;
    /// <summary>
    /// The thumb and background rest positions are captured in Start and written back by
    /// ResetJoystick.
    /// </summary>
    private Vector3 thumbPosition;
    private Vector3 backgroundPosition;
    private Transform thumbTrans;
    private Transform backTrans;
    private Transform trans;

    Vector2 _prevDirection = Vector2.zero;
    private Vector2 _direction = Vector2.zero;
    /// <summary>
    /// The authored alphas are multiplied in by SetAlpha, so passing 1 reproduces the sprites as
    /// they were set up.
    /// </summary>
    private float tOrginalAlpha = 1f;
    private float bOrginalAlpha = 1f;
    /// <summary>
    /// True from activation until reset, and it selects which branch Update takes for each touch.
    /// </summary>
    private bool trigger;
    private Camera uiCamera;
    /// <summary>
    /// Makes ResetJoystick run its work once per release; activation clears it again.
    /// </summary>
    private bool reset;

    /// <summary>
    /// Update copies this into isVisble on every enabled frame, so the stick rests at half alpha
    /// when true and hidden when false, until a tracked finger raises it to full alpha.
    /// </summary>
    public bool bIsShow;

    public static IcJoystick instance { get { return _instance; } }

    private void OnDisable()
    {
        // Returning the sprites to rest and dropping the captured finger here means re-enabling
        // starts from the idle state.
        ResetJoystick();
    }

    private void Awake()
    {
        if (_instance != null)
            CUtil.Destroy(this);
        else
        {
            trans = transform;
            _instance = this;
        }
    }

    private void Start()
    {
        // 开始找到原始位置，以便进行重置操作
        if (thumb != null)
        {
            // A centered pivot makes localPosition the sprite's middle, which matches the boundary
            // center used for clamping.
            thumb.pivot = UIWidget.Pivot.Center;
            thumbTrans = thumb.transform;
            thumbPosition = thumbTrans.localPosition;
            tOrginalAlpha = thumb.alpha;
        }
        else
        {
            IcLog.LogError("Joystick needs a thumb sprite at least!");
            // Without a thumb the component disables itself, so Update never runs.
            enabled = false;
            return;
        }

        if (background != null)
        {
            background.pivot = UIWidget.Pivot.Center;
            backTrans = background.transform;
            backgroundPosition = backTrans.localPosition;
            bOrginalAlpha = background.alpha;
        }

        // This camera converts touch positions into world space and casts the rays that decide
        // whether a touch is over UI.
        uiCamera = CGameWorld.GetCameraManager().uiCamera;
    }

    /// <summary>
    /// Returns false during a drama or when the ray from the touch hits anything on the UI or
    /// player layers, so such touches cannot grab the stick; with no camera every touch passes.
    /// </summary>
    private bool ShouldProcessTouch(Vector2 position)
    {
        //cut scene Not handle touch
        if (CGameWorld.GetApp() != null && CGameWorld.GetApp().IsDrama())
            return false;
        if (uiCamera != null)
        {
            Ray ray = uiCamera.ScreenPointToRay(position);
            bool bHit = Physics.Raycast(ray, Mathf.Infinity, CUtil.UILayer | CUtil.PlayerLayer);
            return !bHit;
        }

        return true;
    }

    public bool isVisble
    {
        get { return thumb.alpha > 0f; }
        set
        {
            // True maps to half alpha before SetAlpha scales by the authored alpha; an authored
            // 0.8 gives 0.4.
            float alpha = value ? 0.5f : 0f;
            SetAlpha(alpha);
        }
    }

    private void SetAlpha(float alpha)
    {
        alpha = Mathf.Clamp01(alpha);
        if (thumb.alpha != alpha)
            thumb.alpha = alpha * tOrginalAlpha;
        if (background != null && background.alpha != alpha)
            background.alpha = alpha * bOrginalAlpha;
    }


    public Vector2 direction
    {
        get { return _direction; }
    }

    private void ResetJoystick()
    {
        if (!reset)
        {
            thumbTrans.localPosition = thumbPosition;
            if (background != null)
                backTrans.localPosition = backgroundPosition;
            isVisble = false;
            trigger = false;
            lastFingerId = -1;
            _direction = Vector2.zero;
            _prevDirection = Vector2.zero;
            reset = true;
        }
    }

    private void Update()
    {
        // Nothing is done until the app reports it has initialized.
        if (!CGameWorld.GetApp().init)
        {
            return;
        }
        if (!enable || CGameWorld.GetApp().IsDrama())
        {
            ResetJoystick();
            isVisble = false;
            return;
        }
        isVisble = bIsShow;

        // The count comes from FingerGestures when supportFingerGesture is set, otherwise from
        // Input.touchCount.
        int count = supportFingerGesture ? FingerGestures.Touches.Count : Input.touchCount;
        bool bTouchFind = false;

        // 检查触摸次数，如果触摸次数是0进行重置
        if (count == 0)
        {
            ResetJoystick();
            return;
        }

        for (int i = 0; i < count; ++i)
        {
            Touch touch = Input.GetTouch(i);
            // While idle only touches in the Began phase are considered, so a finger already down
            // cannot take the stick without lifting first.
            if (!trigger && touch.phase != TouchPhase.Began)
                continue;

            Vector2 touchPosition = Input.GetTouch(i).position;
            int fingerId = touch.fingerId;

            //计算相对位置
            Vector3 relativepos = Vector3.zero;
            // Screen to world through the UI camera, then into this transform's local space, the
            // same space as the boundary and the sprites' localPosition.
            Vector3 screenPos = uiCamera.ScreenToWorldPoint(touchPosition);
            relativepos = trans.InverseTransformPoint(screenPos);

            //摇杆未激活且触摸点不在触摸区域，返回触摸区域信息
            if (!trigger && !triggerZone.Contains(touchPosition))
                continue;

            // This runs before the drama, raycast and distance checks, so a touch in the zone that
            // is later rejected still turns off auto fight.
            if (CGameWorld.MainRole().IsControlledByAI())
            {
                CGameWorld.MainRole().SetAutoFight(false);
            }
            //处理触摸上下文
            if (!trigger)//摇杆未激活
            {
                //判断是否进入摇杆区域
                if (!ShouldProcessTouch(touchPosition))
                    continue;

                if (backTrans != null)
                {
                    if (!lockPosition)
                        backTrans.localPosition = relativepos;
                    boundary.center = backTrans.localPosition;
                    // Intersect lets the thumb centre reach the background edge. Inscribe keeps the
                    // thumb inside, and any other style lets it stick out beyond the edge. For
                    // example, a 200 px background with an 80 px thumb gives radius 100, 60 or
                    // 140.
                    if (style == eJoyStickStyle.Intersect)
                        boundary.radius = background.width * 0.5f;
                    else if (style == eJoyStickStyle.Inscribe)
                        boundary.radius = (background.width - thumb.width) * 0.5f;
                    else
                        boundary.radius = (background.width + thumb.width) * 0.5f;
                }
                else
                {
                    if (!lockPosition)
                        thumbTrans.localPosition = relativepos;
                    boundary.center = thumbTrans.localPosition;
                    boundary.radius = clampRadius;
                }

                if (lockPosition)
                {
                    // The value is the radius plus 50, squared; with radius 100 a touch must land
                    // within 150 local units of the center, otherwise the next touch is tried.
                    float sqrR = boundary.radius + 50f;
                    sqrR = sqrR * sqrR;
                    Vector2 pos = relativepos;
                    if (Vector2.SqrMagnitude(pos - boundary.center) > sqrR)
                        continue;
                }

                //激活摇杆，记录摇杆状态信息
                trigger = true;
                reset = false;
                lastFingerId = fingerId;

                bTouchFind = true;
                break;
            }
            else
            {
                //触摸手指id与摇杆激活手指id不一致，或者摇杆激活手指id未记录（未激活）,不做响应
                if (fingerId != lastFingerId || lastFingerId == -1)
                    continue;

                _prevDirection = _direction;
                // With center (0,0), radius 100 and a touch at (0,250), the thumb is placed at
                // (0,100) and the direction becomes (0,1).
                Vector2 clamp = boundary.Clamp(relativepos);

                thumbTrans.localPosition = clamp;
                _direction = clamp - boundary.center;
                // Unity's Normalize yields zero for a near-zero vector, so a finger resting on the
                // center keeps the previous direction.
                _direction.Normalize();
                // Detect two little direction offset fixed
                if (_direction == Vector2.zero)
                    _direction = _prevDirection;
                // Full alpha while tracking overrides the half alpha set from bIsShow earlier in
                // the frame.
                SetAlpha(1f);

                bTouchFind = true;
                break;
            }
        }

        // 如果未找到有效触摸重置摇杆
		if (!bTouchFind)
        {
            // Touches were present but none started or continued the stick this frame.
            ResetJoystick();
        }
    }

    /// <summary>
    /// Local Y positions for the stick on the main city map and on every other map.
    /// </summary>
    private const int FIGHT_JOYSTICK_Y = 123;
    private const int CITY_JOYSTICK_Y  = 178;

    //进场景前设定一下摇杆位置
    public void SetJoystickPos()
    {
        // Only Y changes; X and Z keep their current local values.
        Vector3 tempPos = trans.localPosition;
        if (CGameWorld.GetMap().IsMainCityMap())
        {
            base.transform.localPosition = new Vector3(tempPos.x, CITY_JOYSTICK_Y, tempPos.z);
        }
        else
        {
            base.transform.localPosition = new Vector3(tempPos.x, FIGHT_JOYSTICK_Y, tempPos.z);
        }
    }

    //指引加控制点击区域
    public void AddJoystickData()
    {
        // Registers the background's width and height as the guide's click area, so a background
        // sprite must be assigned.
        Vector3 vSize = new Vector3(background.width,background.height,1);
        CGameWorld.GetUIDataManager().AddGuideData(gameObject, vSize,0,1);
    }
}
