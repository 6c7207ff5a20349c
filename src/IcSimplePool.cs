/// <summary>
/// Free-list pool linked through each node's m_pNextPoolNode. InitPool pushes the given number of
/// new nodes, GetNewNode pops one (creating it when the list is empty) and calls Init, and
/// DeleteNode calls Free and pushes the node back.
/// </summary>
public class IcSimplePool<T> where T : IcSimplePoolNode, new()
{
    private T    m_pHead;
    public IcSimplePool()
    {
    }

    public void InitPool(int capacity)
    {
        for (int i = 0; i < capacity; i++)
        {
            T node = new T();
            node.m_pNextPoolNode = m_pHead;
            m_pHead = node;
        }
    }

    public T GetNewNode()
    {
        if (m_pHead == null)
        {
            m_pHead = new T();
        }

        var curNode = m_pHead;
        m_pHead = m_pHead.m_pNextPoolNode as T;
        curNode.Init();
        return curNode;
    }

    public void DeleteNode(T node, int capacity = 0)
    {
        if (node == null)
            return;
        node.Free();
        node.m_pNextPoolNode = m_pHead;
        m_pHead = node;
    }
}
