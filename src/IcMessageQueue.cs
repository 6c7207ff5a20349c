/*
 * Shows queued text messages as a stack of pooled node objects that rise, fade and are recycled.
 * AddMessage, or the static PushMessage, only enqueues strings. Each Update ages the visible nodes
 * and recycles any that are older than delayTime + alphaTime. While messages are waiting, Update
 * shifts every visible node up by the top node's height plus padding, then adds a new node at the
 * bottom. The shiftUp and lastShiftUp flags pass control between Update and ShiftCoroutine, so at
 * most one new message is placed per completed shift, and GenerateNode takes recycled nodes from
 * mNodeBase before it instantiates new ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class IcMessageQueue : MonoBehaviour
{
    public GameObject nodeTemplate = null;

    /// <summary>
    /// True while ShiftCoroutine is running; during that time Update starts no shift and places no
    /// message.
    /// </summary>
    private bool shiftUp = false;
    /// <summary>
    /// Set when a shift finishes and cleared once the next message has been handled, so each
    /// finished shift lets at most one message in.
    /// </summary>
    private bool lastShiftUp = false;
    /// <summary>
    /// Largest number of visible nodes; when the list holds exactly this many, the oldest is
    /// recycled before the next shift.
    /// </summary>
    public uint capacity = 5;
    public float delayTime = 2.0f;
    public float alphaTime = 0.5f;
    public float padding = 5.0f;
    public float fontSize = 30.0f;

    /// <summary>
    /// Pending strings that are not yet on screen, in arrival order.
    /// </summary>
    private Queue<string> mMessageQueue = new Queue<string>();
    /// <summary>
    /// Hidden nodes kept for reuse by GenerateNode.
    /// </summary>
    private Queue<IcMessageQueueNode> mNodeBase = new Queue<IcMessageQueueNode>();
    /// <summary>
    /// Visible nodes, oldest first: First is the top of the stack and new nodes are appended at the
    /// end.
    /// </summary>
    private LinkedList<IcMessageQueueNode> mMessageQueueNode = new LinkedList<IcMessageQueueNode>();
    private void Start()
    {
        if (nodeTemplate == null)
        {
            IcLog.LogError("message queue node template not found." + gameObject.transform.name);
        }
        // Registers this instance so that the static PushMessage and Purge can reach it through
        // the UI manager.
        CGameWorld.GetUIManager().SetMessageQueue(this);
    }

    /// <summary>
    /// Reuses a pooled node when one exists and shows it at alpha 0.8; otherwise instantiates
    /// nodeTemplate as a child and initialises it with fontSize. Returns null if the child or its
    /// component cannot be obtained.
    /// </summary>
    private IcMessageQueueNode GenerateNode()
    {
        IcMessageQueueNode node = null;
        if (mNodeBase.Count > 0)
        {
            node = mNodeBase.Dequeue();
            node.visible = true;
			node.alpha = 0.8f;
		}
		else
		{
			GameObject o = CUtil.AddChild(this.gameObject, nodeTemplate);
			if(o != null)
			{
				node = o.GetComponent<IcMessageQueueNode>();
				if(node != null)
					node.Initialize(fontSize);
			}
        }
        return node;
    }

    /// <summary>
    /// Hides the node, resets its age and moves it to the local origin, then transfers it from the
    /// visible list to the pool; coroutines are stopped first so that a running Move cannot push it
    /// away from the origin afterwards.
    /// </summary>
    void CollectNode(IcMessageQueueNode node)
    {
        if (node != null)
        {
            // 完全回收该节点，并且不允许节点上的任何协程动作
            node.StopAllCoroutines();
            node.lifeTime = 0.0f;
            node.cachedTrans.localPosition = Vector3.zero;
            node.visible = false;

            mMessageQueueNode.Remove(node);
            mNodeBase.Enqueue(node);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Total life of a node: delayTime at full alpha, followed by alphaTime of fading.
        float showtime = delayTime + alphaTime;
        LinkedListNode<IcMessageQueueNode> tmpNode = mMessageQueueNode.First;

        // 节点存活判断，如果时间超过，死亡
        while (tmpNode != null)
        {
            // Next is read before CollectNode can unlink the current entry.
            LinkedListNode<IcMessageQueueNode> nextNode = tmpNode.Next;
            IcMessageQueueNode node = tmpNode.Value;
            node.lifeTime += Time.deltaTime;
            if (node.lifeTime >= showtime)
            {
                CollectNode(node);
            }
            else
            {
                // During the delay t is negative, and Lerp clamps it, so alpha stays at 0.8; with
                // delayTime 2 and alphaTime 0.5, a lifeTime of 2.25 gives t 0.5 and alpha 0.4.
                float t = (node.lifeTime - delayTime) / alphaTime;
                float alpha = Mathf.Lerp(0.8f, 0.0f, t);

				node.alpha = alpha;
            }
            tmpNode = nextNode;
        }

        // 在当前消息队列不为空时，显示下一条消息
        if (!shiftUp && mMessageQueue.Count > 0)
        {
            // 如果显示的数量或者时间达到峰值，则信息框上移。显示以从上到下为顺序
            if (mMessageQueueNode.Count > 0)
            {
                // The oldest node; its text height sets how far the stack moves.
                IcMessageQueueNode topnode = mMessageQueueNode.First.Value;

                // 如果活动结点已经达到最大数量，回收第一个
                if ((uint)mMessageQueueNode.Count == capacity)
                {
                    CollectNode(topnode);
                }

                // 在活动节点上移完成之前，都不生成新的信息
                if (!lastShiftUp)
                {
                    // Moves every visible node up over 0.1 seconds, which frees the bottom
                    // position at the local origin where the new node appears.
                    ShiftUp(topnode.richtext.size.y + padding, 0.1f);
                }
            }

            // 当上一节点上移完成或者初次显示的情况下显示新的节点
            if (lastShiftUp || mMessageQueueNode.Count == 0)
            {
                IcMessageQueueNode node = GenerateNode();
                if (node != null)
                {
                    // 从消息队列头部取出一条消息，展示在下一个空闲节点
                    node.content = mMessageQueue.Dequeue();

                    // Appended at the end so it counts as the newest entry and is the last to
                    // reach the top.
                    mMessageQueueNode.AddLast(node);
                }

                lastShiftUp = false;
            }
        }
    }

    private void ShiftUp(float shift, float time)
    {
        StartCoroutine(ShiftCoroutine(shift, time));
    }

    private IEnumerator ShiftCoroutine(float shift, float time)
    {
        // Set at once so that Update leaves the queue alone until the wait below ends.
        shiftUp = true;
        LinkedListNode<IcMessageQueueNode> linkNode = mMessageQueueNode.First;
        while (linkNode != null)
        {
            IcMessageQueueNode node = linkNode.Value;
            node.Move(Vector3.up * shift, time);
            linkNode = linkNode.Next;
        };
        // Waits for the same duration the nodes were given, so lastShiftUp is only set after the
        // move has finished.
        yield return new WaitForSeconds(time);
        shiftUp = false;
        lastShiftUp = true;
    }

    /// <summary>
    /// 添加一条消息
    /// </summary>
    /// <param name="text"></param>
    public void AddMessage(string text)
    {
        // Null and empty strings are ignored and never take a node.
        if (string.IsNullOrEmpty(text)) return;
        mMessageQueue.Enqueue(text);
    }

    /// <summary>
    /// 获取当前消息数量
    /// </summary>
    /// <returns></returns>
    public int GetMessageCount()
    {
        return mMessageQueue.Count;
    }

    /// <summary>
    /// 清空消息队列
    /// </summary>
    public void Clear()
    {
        // Visible nodes are removed from the list without returning to the pool, and queued
        // messages that have not appeared yet are dropped.
        for (LinkedListNode<IcMessageQueueNode> node = mMessageQueueNode.First; node != null; node = node.Next)
        {
            var mqnode = node.Value;
            IcRichText text = mqnode.richtext;
            // Destroys the text's GameObject, not the node component's own object.
            CUtil.Destroy(text.gameObject);
        }
        mMessageQueueNode.Clear();
        mMessageQueue.Clear();
    }

    public static void PushMessage(string text)
    {
        // Does nothing while no queue has registered with the UI manager.
        IcMessageQueue mq = CGameWorld.GetUIManager().MessageQueue;
        if (null != mq)
        {
            mq.AddMessage(text);
        }
    }
    // 清空所有消息
    public static void Purge()
    {
        IcMessageQueue mq = CGameWorld.GetUIManager().MessageQueue;
        if (null != mq)
        {
            mq.Clear();
        }
    }
}
