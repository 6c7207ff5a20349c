using UnityEngine;

/// <summary>
/// A struct, so copies keep their own timing fields and their own handler list.
/// </summary>
public struct IcDelayEvent  
{
    public delegate bool DelayFunc(Vector3 vValue);

    public eDelayEventType eEventType;
    public float iStartTime;
    public float iDelayTime;

    public long iValue;
    public long iExtraValue;
    public Vector3 position;
    public string strValue;

    public CBaseSkill skill;

    public eDelayFuncType eFuncType;
    public event DelayFunc delayFunc;
    /// <summary>
    /// Throws if no handler is subscribed. With several handlers, only the last one's return value
    /// is used, and it is discarded here.
    /// </summary>
    public void CallDelayFunc()
    {
        delayFunc(position);
    }
}
