/*
 * Animates a reel: the objects in m_resultList0 scroll upward on a 0.01 s repeating invoke. Each
 * object that reaches m_maxPosY wraps to the bottom and is refilled with the next role or number
 * through its IcScrollResultItem. UpdateInfo resets positions and counters and works out how many
 * wraps happen before stopping. SetData fills each wrapped item, counts toward that total and
 * slows the reel near the end. When the count is reached the timer stops, and if requested the bet
 * UI manager and m_shangGuoUIManager are told.
 */
using UnityEngine;

public class IcWrapContent : MonoBehaviour
{
    /// <summary>
    /// Total number of wraps before stopping, set by UpdateInfo.
    /// </summary>
    private int m_moveNum = 0;
    private int m_iLoopLength = 0;
    /// <summary>
    /// A positive value means the UI managers are notified when scrolling ends.
    /// </summary>
    private int m_bEndScroll = 0;
    /// <summary>
    /// When set, the stopped reel shows the cleared role sprite instead of a role.
    /// </summary>
    private bool m_bNull = false;
    [SerializeField]
    private GameObject[] m_resultList0  = null;
    // 0  界面滚动的速度
    private float speed = 0f;
    // 0  界面移动的计数
    private int m_resultCurrentIndex0 = 0;
    private bool m_bStopLoop = false;
    private int m_iObjIndex = 0;
    public float m_maxPosY = 95f;
    private bool m_bRole = true;
    /// <summary>
    /// Role indices passed to UpdateRoleInfo; their count decides which roleID values are out of
    /// range.
    /// </summary>
    private int[] data = new int[4]{0,1,2,3};

    void Awake()
    {
        SetScrollItemState(false);
    }

    private void SetScrollItemState(bool bShow)
    {
        for (int i =0; i < m_resultList0.Length; ++i)
        {
            m_resultList0[i].SetActive(bShow);
        }
    }

    public void UpdateInfo(int roleID,int loopNum,int bEndScroll, bool bRole  = true)
    {
        if (roleID < 0)
        {
            return ;
        }
        // Cancelling first keeps a restart from running two timers at once.
        CancelInvoke("StartScroll");
        Clear();
        m_bStopLoop = false;
        m_resultCurrentIndex0 = 0;
        m_bRole = bRole;
        m_bEndScroll = bEndScroll;
        // For example, roleID 4 in role mode is past the four entries, so the reel ends on the
        // cleared sprite.
        if (roleID >= data.Length && bRole)
        {
            m_bNull = true;
        }
        else
        {
            m_bNull = false;
        }
        if (m_bRole)
        {
            m_iLoopLength = 4;
        }
        else
        {
            m_iLoopLength = 10;
        }
        speed = 240f;
        SetScrollItemState(true);
        // For example, roleID 2 in role mode (loop length 4) with loopNum 3 gives 2 + 12 + 1 = 15
        // wraps before stopping.
        m_moveNum = roleID+ m_iLoopLength*loopNum+1;
        InvokeRepeating("StartScroll",0.01f,0.01f);
    }

    // 设置motion的数据，当出现item超出obj大小之后组装不同的数据
    private void SetData(GameObject go,int objIndex, int dataIndex)
    {
        // 角色的时候是选择相应的图片
        // 数据的时候是相应数字的图片
        IcScrollResultItem item =go.GetComponent<IcScrollResultItem>();
        if(null != item)
        {
            if (m_bRole)
            {
                // The shown entry cycles through the loop length; for example, count 6 with length
                // 4 shows entry 2.
                dataIndex = m_resultCurrentIndex0%m_iLoopLength;
                item.UpdateRoleInfo(data[dataIndex]);
            }
            else
            {
                dataIndex = m_resultCurrentIndex0%m_iLoopLength;
                item.UpdateNumInfo(dataIndex);
            }
        }
        // Snaps the other reel object to the centre, so after the wrap the pair sits exactly
        // m_maxPosY apart.
        m_resultList0[objIndex].transform.localPosition = Vector3.zero;
        if (m_resultCurrentIndex0 != m_moveNum)
        {
            ++m_resultCurrentIndex0;
        }
        else
        {
            //设置最后停止状态
            m_bStopLoop = true;
            for (int i = 0; i < 2;++i)
            {
                IcScrollResultItem itemReslut = m_resultList0[i].GetComponent<IcScrollResultItem>();
                if (m_bNull)
                {
                    // m_iLoopLength (4 in role mode) is outside 0 to 3, so UpdateRoleInfo clears
                    // the sprite on the first two items.
                    itemReslut.UpdateRoleInfo(m_iLoopLength);
                }
            }
            CancelInvoke("StartScroll");
            m_resultCurrentIndex0 = 0;
            if (0 < m_bEndScroll)
            {
                if (null != IcCommonUIManager.Instance.m_fuMoPKBetUIManager)
                {
                    IcCommonUIManager.Instance.m_fuMoPKBetUIManager.EndScrollResult(m_bRole);
                }

                if (null != IcCommonUIManager.Instance.m_shangGuoUIManager)
                {
                    IcCommonUIManager.Instance.m_shangGuoUIManager.ShowEndScrollEffect(m_bRole);
                }
            }
        }
        // Wraps still to go, used to slow the reel near the end.
        int iContentNum = m_moveNum-m_resultCurrentIndex0;
        if (m_bRole)
        {
            // Role mode cuts speed by 7 percent per wrap, floored at 100 while three to eight
            // wraps remain and at 20 for the last two.
            speed = speed*0.93f;
            if ( 8 >= iContentNum && 2 < iContentNum)
            {
                if (100 >= speed)
                {
                    speed = 100;
                }
            }
            else if( 2 >=  iContentNum)
            {
                if (20 >= speed)
                {
                    speed = 20;
                }
            }

        }
        else
        {
            if ( 8 >= iContentNum && 2 < iContentNum)
            {
                // Number mode scales speed by a tenth of the remaining count; for example, 240
                // with 5 left becomes 120. The floor is 100 here and 40 in the final wraps.
                speed = speed*iContentNum*0.1f ;
                if (100 >= speed)
                {
                    speed = 100;
                }
            }
            else if( 2 >=  iContentNum)
            {
                speed = speed*iContentNum*0.1f ;
                if (40 >= speed)
                {
                    speed = 40;
                }
            }
        }
    }

    private void StartScroll()
    {
        if(!m_bStopLoop)
        {
            for(int i= 0;i < m_resultList0.Length;++i)
            {
                if (null != m_resultList0[i])
                {
                    Vector3 newPos = m_resultList0[i].transform.localPosition;
                    // Each tick moves the object by speed times Time.deltaTime.
                    newPos.y += Time.deltaTime*speed;
                    if (newPos.y >= m_maxPosY)
                    {
                        newPos.y =  -m_maxPosY;
                        // With two objects, the one that is not wrapping is the other index. The
                        // break stops any further objects from moving on this tick.
                        m_iObjIndex = (0 == i)?1:0;
                        m_resultList0[i].transform.localPosition = newPos;
                        SetData(m_resultList0[i],m_iObjIndex,0);
                        break;
                    }
                    m_resultList0[i].transform.localPosition = newPos;
                }
            }
        }
    }

    private void Clear()
    {
        for (int i = 0; i < m_resultList0.Length;++i)
        {
            if (null != m_resultList0[i])
            {
                Vector3 newPos = m_resultList0[i].transform.localPosition;
                // Items are stacked m_maxPosY apart going down; for example, with 95 the second
                // item starts at -95.
                newPos.y = -m_maxPosY*i;
                m_resultList0[i].transform.localPosition = newPos;
            }
        }
    }
}
