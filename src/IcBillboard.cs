/*
 * Runs two scrolling announcement lanes through a static instance. PushMessage queues a message on
 * lane 0 (System, VipPlayer or YaoYan) or on lane 1 (Player). Each frame, Update scrolls each
 * lane's displayed texts left and may then start that lane's next message. A message taken from
 * the pending list goes on screen and is appended to the lane's replay list, which is cycled once
 * nothing is pending. A text that leaves the left edge loses one repeat; at zero, it is removed
 * and its rich text is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[RequireComponent(typeof(UIPanel))]
[ExecuteInEditMode]
/// <summary>
/// 公告標籤
/// </summary>
public class IcBillboard : MonoBehaviour
{
    static IcBillboard mInstance;
    //匹配螢幕寬度設置
    public bool matchScreenWidth = true;
    //佔畫布寬度比例(相對於750)
    public float widthRatio = 0.85f;
    //動態調整布局時的參考設計解析度
    public Vector2 designResolution = new Vector2(960, 640);


    public UISprite background;
    public UISprite VipBackground;

    public GameObject richTextPrefab;
    //文字大小
    [SerializeField]
    int mFontSize = 32;
    //內容和左右邊緣間距
    [SerializeField]
    float mPadding = 20.0f;
    //相對於750 畫布的移動速度
    [SerializeField]
    float mMoveSpeed = 5.0f;

    
    /// <summary>
    /// Half the clip width: texts enter at +halfWidth and leave past -halfWidth. This value and
    /// mSize are shared by both lanes and hold whatever the latest SetBackGround computed.
    /// </summary>
    float halfWidth = 0.0f;
    Vector2 mSize;

    float [] ParentsY=new float[2];
    /// <summary>
    /// 文字大小
    /// </summary>
    public int fontSize
    {
        get
        {
            return mFontSize;
        }
        set
        {
            if (value != mFontSize)
            {
                // Clamped after the inequality check, so a negative value stores 0.
                mFontSize = Mathf.Max(0, value);
            }
        }
    }

    public static void Hide(bool hide)
    {
        if (mInstance != null)
        {
        }
    }
    /// <summary>
    /// 內容左右間距
    /// </summary>
    public float padding
    {
        get
        {
            return mPadding;
        }
        set
        {
            if (value != mPadding)
            {
                mPadding = Mathf.Max(0.0f, value);
            }
        }
    }

    /// <summary>
    /// 移動速度
    /// </summary>
    public float moveSpeed
    {
        get
        {
            return mMoveSpeed;
        }
        set
        {
            if (value != mMoveSpeed)
            {
                // The 0.1 floor keeps the division in UpdatePosition away from zero.
                mMoveSpeed = Mathf.Max(0.1f, value);
                if (Application.isEditor)
                {
                }
            }
        }
    }

    void Awake()
    {
        mInstance = this;
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    void Start()
    {
    }

    void SetBackGround(UISprite sprBg)
    {
        //動態設定背景和richtext
        float screenWidth = Screen.width;
        // The width basis is the larger of the screen width and the design width. A 1280-pixel
        // screen with ratio 0.85 gives 1088; a 700-pixel screen gives 960 × 0.85 = 816.
        float scaleX = screenWidth > designResolution.x ? screenWidth : designResolution.x;

        // Height starts at font size plus 8 (40 for size 32) but becomes the sprite height plus 60
        // when a sprite is given.
        mSize = new Vector2(scaleX * widthRatio, mFontSize + 8);
       




        if (sprBg != null)
        {
            sprBg.pivot = UIWidget.Pivot.Center;
            Transform t = sprBg.cachedTransform;

            Vector3 pos = t.localPosition;
            t.localPosition = pos;
            if (matchScreenWidth)
            {
                Vector3 scale = t.localScale;
                scale.x = 1.0f;
                t.localScale = scale;
                sprBg.width = Mathf.RoundToInt(mSize.x);
            }
            else
            {
                mSize.x = sprBg.width;
            }
            mSize.y = sprBg.height + 60;
        }

        if (richTextPrefab == null)
        {
            IcLog.LogError("richtext prefab of IcBillboard must be asigned.");
        }

        if (m_NowPanel != null)
        {
            // A soft clip rectangle centred on the panel origin hides text outside the lane.
            m_NowPanel.clipping = UIDrawCall.Clipping.SoftClip;
            m_NowPanel.baseClipRegion = new Vector4(0, 0, mSize.x, mSize.y);
        }
        halfWidth = mSize.x * 0.5f;
    }

    void Update()
    {
        // Priority.Max / 3 is 2, so only lanes 0 (System) and 1 (VipPlayer) run. Each is scrolled
        // before it is scheduled.
        for (int i = 0; i < (int)Priority.Max / 3; i++)
        {
            UpdatePosition((Priority)i);

            ScheduleNextMessage((Priority)i);
        }
    }

    public enum Priority:int
    {
        System=0,//系統
        VipPlayer=1,//玩家集合
        YaoYan=2,//娛樂位置顯示
        Player=3,
        DisplayedSys=4,
        DisplayedvIP=5,
        Max=6,
    }

    UISprite m_NowSprite;
    UIPanel m_NowPanel;
    /// <summary>
    /// Indexed by lane like mDisplayList; new rich texts are reparented under their lane's panel.
    /// </summary>
    public UIPanel[] m_AllPanels=new UIPanel[2];

    Priority m_NowPri;
    class MessageNode
    {
        public string text;
        //顯示次數
        public int repeatCount;
        //優先級別
        public Priority prior;

        public IcRichText richtext;
    };

    /// <summary>
    /// One list per Priority value, indexed by its int. System and VipPlayer hold pending messages.
    /// DisplayedSys and DisplayedvIP hold messages already shown whose repeats are not used up.
    /// </summary>
    LinkedList<MessageNode>[] mMessageList = new LinkedList<MessageNode>[]
    {
       new LinkedList<MessageNode>(),
       new LinkedList<MessageNode>(),
        new LinkedList<MessageNode>(),
        new LinkedList<MessageNode>(),
        new LinkedList<MessageNode>(),
         new LinkedList<MessageNode>(),

    };

    /// <summary>
    /// Texts on screen, one list per lane, in the order they entered from the right.
    /// </summary>
    LinkedList<MessageNode>[] mDisplayList = new LinkedList<MessageNode>[]
    {
       new LinkedList<MessageNode>(),
       new LinkedList<MessageNode>()
    };

    LinkedList<MessageNode> GetMessageList(Priority prior)
    {
        int index = (int)prior;       
        return mMessageList[index];
    }

    List<MessageNode> shouldRemove = new List<MessageNode>(8);

    /// <summary>
    /// 增加一條滾動文字
    /// </summary>
    /// <param name="text"></param>
    /// <param name="prior"></param>
    public void AddMessage(string text, Priority prior, int repeatCount)
    {
        if (repeatCount <= 0||string.IsNullOrEmpty(text))
        {
            return;
        }
        // DisplayedSys, DisplayedvIP and Max cannot be queued directly.
        if (prior < 0 || prior > Priority.Player)
        {
            return;
        }
        MessageNode node = new MessageNode();
        if (prior == Priority.System)
        {
            // System messages get an NGUI color tag and a localized prefix before the text.
            text = string.Format("[FFFF00]{0}：{1}", Language.Get("TextSystemGongGao"), text);
        }
        node.text = text;
        node.prior = prior;
        node.repeatCount = repeatCount;
        m_NowPri = prior;
        // System, VipPlayer and YaoYan go to the lane 0 pending list, and Player goes to lane 1.
        // The lane background and clip are recomputed on every add, while node.prior keeps the
        // caller's value until shown.
        if (prior < Priority.Player)
        {
            m_NowPanel = m_AllPanels[0];
            SetBackGround(background);
            m_NowSprite = background;
            prior = Priority.System;
            ParentsY[0] = m_AllPanels[0].transform.localPosition.y;
        }
        else if (prior == Priority.Player)
        {
            m_NowPanel = m_AllPanels[1];
            SetBackGround(VipBackground);
            m_NowSprite = VipBackground;
            prior = Priority.VipPlayer;
            ParentsY[1] = m_AllPanels[1].transform.localPosition.y;
        }
        LinkedList<MessageNode> list = GetMessageList(prior);
        //默認情況 繫結臨時節點 當節點真正開始顯示時再創建RichText繫結 節省資源
        list.AddLast(node);
    }

    public static void PushMessage(string text, Priority prior, int repeatCount = 1)
    {
        if (mInstance != null)
        {
            // Newlines become commas so the text stays on one scrolling line.
            text = text.Replace("\n", ",");
            mInstance.AddMessage(text, prior, repeatCount);
        }
    }

    bool IsInDisplay(MessageNode node, Priority prior)
    {
        LinkedList<MessageNode> list = mDisplayList[(int)prior];
        LinkedListNode<MessageNode> n = list.Find(node);
        return n != null;
    }

    void UpdatePosition(Priority prior)
    {
        if (mDisplayList[(int)prior].Count > 0)
        {
            if (prior == Priority.System)
            {
                // Lane 0 crosses the clip width in 5 seconds and lane 1 in 10.
                moveSpeed = 5;
            }
            else if (prior == Priority.VipPlayer)
            {
                moveSpeed = 10; 
            }
           
            // Speed is clip width over moveSpeed: with width 816 and speed 5, a text moves 163.2
            // units a second.
            float delta = Time.deltaTime * (mSize.x / mMoveSpeed);
            //公告文字往左邊去了
            LinkedListNode<MessageNode> p = mDisplayList[(int)prior].First;
            while (p != null)
            {

                MessageNode node = p.Value;
                IcRichText render = node.richtext;
                if (render != null)
                {           
                    UILabel l = render.label;
                    if (l != null)
                    {
                        Transform t = l.cachedTransform;
                        // Scale, overflow and depth are reapplied every frame. Depth sits one
                        // above the background that AddMessage chose last.
                        t.localScale = Vector3.one;
                        l.overflowMethod = UILabel.Overflow.ResizeFreely;
                        if (m_NowSprite != null)
                        {
                            l.depth = m_NowSprite.depth + 1;
                        }
                    }
                    Transform tr = render.cachedTransform;
                    Vector3 pos = tr.localPosition;
                    pos.x -= delta;
                    tr.localPosition = pos;

                    //超出了左邊界，刪除該節點
                    Vector2 size = render.size;
                    // A text is off screen only once its right edge passes the left clip edge.
                    // With halfWidth 408 and a 200-wide text, that happens when x drops below
                    // -608.
                    if (pos.x < (-halfWidth - size.x))
                    {
                        shouldRemove.Add(node);
                        node.repeatCount--;
                        // With repeats left, the node stays in its replay list and keeps its rich
                        // text for the next pass.
                        if (node.repeatCount == 0)
                        {

                            LinkedList<MessageNode> m_Nodes = GetMessageList(node.prior);
                            // By now node.prior is the displayed-list value that
                            // ScheduleNextMessage set when it showed the node.
                            m_Nodes.Remove(node);
                            CUtil.Destroy(node.richtext.gameObject);
                        }
                        
                    }
                }
                else
                {
                    // Nodes without a rich text leave the display without losing a repeat.
                    shouldRemove.Add(node);
                }

                p = p.Next;
            }//情况公告區域
           

            // Removal waits until the walk ends, because removing a node clears its Next link.
            for (int i = 0, imax = shouldRemove.Count; i < imax; ++i)
            {
                MessageNode node = shouldRemove[i];
                mDisplayList[(int)prior].Remove(node);
            }
            shouldRemove.Clear();
        }
    }

    void ScheduleNextMessage(Priority prior)
    {
        LinkedListNode<MessageNode> p = null;

        LinkedList<MessageNode> list = GetMessageList(prior);
        if (list.Count > 0)
        {
            p = list.First;
        }
        else if (prior == Priority.System)
        {
            // With nothing pending, the replay list is cycled, and the lane background is visible
            // only while that list has a node.
            list = GetMessageList(Priority.DisplayedSys);
            if (list.Count > 0)
            {
                p = list.First;
            }
            if (background != null)
            {
                background.gameObject.SetActive(p != null);
            }
        }
        else if (prior == Priority.VipPlayer)
        {
            list = GetMessageList(Priority.DisplayedvIP);
            if (list.Count > 0)
            {
                p = list.First;
            }
            if (VipBackground!=null)
            {
                VipBackground.gameObject.SetActive(p != null);
            }
            
        }
      

        if (p != null)
        {
            MessageNode node = p.Value;
            // Each node is shown once at a time: a replay still scrolling is not started again.
            if (IsInDisplay(node, prior))
            {
                return;
            }
            bool shouldshow = false;
            p = mDisplayList[(int)prior].Last;
            if (p == null)
            {
                shouldshow = true;
            }
            else
            {
                 MessageNode lastNode = p.Value;
                IcRichText render = lastNode.richtext;
                if (render != null)
                {
                    Transform t = render.cachedTransform;
                    Vector3 pos = t.localPosition;
                    Vector2 size = render.size;
                    // A new text starts only after the last one is padding units clear of the
                    // right edge. With halfWidth 408 and padding 20, a 300-wide text must reach x
                    // below 88.
                    if (pos.x + size.x < halfWidth - padding)
                    {
                        shouldshow = true;
                    }
                }
                else
                {
                    // A last node with no rich text is dropped, and the new text waits for the
                    // next frame.
                    mDisplayList[(int)prior].Remove(lastNode);
                }
            }
            if (shouldshow)
            {
                Transform t = null;
                if (node.richtext != null)
                {
                    t = node.richtext.cachedTransform;
                }
                else
                {
                  
                    // The rich text is created only now, from the prefab, and left-pivoted so its
                    // x is its left edge.
                    GameObject go = CUtil.AddChild(gameObject, richTextPrefab);
                    if (go != null)
                    {
                        IcRichText render = go.GetComponent<IcRichText>();
                        if (render != null)
                        {
                            render.pivot = UIWidget.Pivot.Left;
                            render.text = node.text;
                            node.richtext = render;
                            t = go.transform;
                        }
                    }
                }
                if (t != null)
                {
                    Vector3 pos = t.localPosition;
                    // Starts at the right clip edge, vertically centred in the lane panel.
                    pos.x = halfWidth;
                    t.parent = m_AllPanels[(int)prior].transform;
                    pos.y = 0;
                    t.localPosition = pos;
                    mDisplayList[(int)prior].AddLast(node);
                    // Removed from whichever list it came from. Appending to the replay list moves
                    // a replayed node from its front to its back, so replays go in round-robin
                    // order.
                    list.Remove(node);
                    if (prior == Priority.System)
                    {
                        list = GetMessageList(Priority.DisplayedSys);
                        node.prior = Priority.DisplayedSys;
                        list.AddLast(node);
                    }
                    else if (prior == Priority.VipPlayer)
                    {
                       list = GetMessageList(Priority.DisplayedvIP);
                        node.prior = Priority.DisplayedvIP;
                        list.AddLast(node);
                    }
                  

                }
                else
                {
                    // If no rich text could be made, the message is discarded.
                    list.Remove(node);
                }
            }
        }
    }
   
}
