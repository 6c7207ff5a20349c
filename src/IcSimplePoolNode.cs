/// <summary>
/// Base for pooled objects: the free-list link, plus Init and Free hooks run on take and return.
/// </summary>
public class IcSimplePoolNode
{
    public IcSimplePoolNode m_pNextPoolNode;
    public IcSimplePoolNode()
    {

    }
    public virtual void Init()
    {

    }
    public virtual void Free()
    {

    }

}
