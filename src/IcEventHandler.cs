using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 事件處理帶口
/// </summary>
public class IcEventHandler : MonoBehaviour
{
    //每套同一類型事件處理
    List<Handler>[] mHandlers = new List<Handler>[(int)Trigger.TriggerMax] 
    { 
        new List<Handler>(),
        new List<Handler>(),
        new List<Handler>(),
        new List<Handler>(),
    };

    /// <summary>
    /// 觸發類型
    /// </summary>
    public enum Trigger
    {
        /// <summary>
        /// 單擊
        /// </summary>
        OnClick,
        /// <summary>
        /// 移動到上方
        /// </summary>
        OnHover,
        /// <summary>
        /// 按下或者彈起
        /// </summary>
        OnPress,
        /// <summary>
        /// 雙擊
        /// </summary>
        OnDoubleClick,

        /// <summary>
        /// 事件類型數目
        /// </summary>
        TriggerMax,
    };

    /// <summary>
    /// Handlers receive no arguments, so hover and press handlers cannot tell entering from leaving
    /// or press from release.
    /// </summary>
    public delegate void Handler();

    /// <summary>
    /// addEvent
    /// </summary>
    /// <param name="trigger"></param>
    /// <param name="handler"></param>
    public void AddEvent(Trigger trigger, Handler handler)
    {
        // A handler already registered for a trigger is not added twice, so it runs once per
        // event. Lists are indexed by the Trigger value, and each value below TriggerMax needs its
        // own list in mHandlers.
        List<Handler> temp = mHandlers[(int)trigger];
        if (!temp.Contains(handler))
        {
            temp.Add(handler);
        }
    }
    

    #region COMMON HANDLERS
    /// <summary>
    /// Invoke the registered handlers when OnClick is used.
    /// </summary>
    void OnClick()
    {
        // While the component is disabled, events arrive but no handlers run.
        if (enabled)
        {
            List<Handler> temp = mHandlers[(int)Trigger.OnClick];
            // A handler that calls AddEvent for the same trigger during this loop changes the list
            // and makes the foreach throw.
            foreach (Handler fn in temp)
            {
                if (fn != null)
                    fn();
            }
        }
    }

    /// <summary>
    /// Invoke the registered handlers when OnHover is used.
    /// </summary>
    void OnHover()
    {
        if (enabled)
        {
            List<Handler> temp = mHandlers[(int)Trigger.OnHover];
            foreach (Handler fn in temp)
            {
                if (fn != null)
                    fn();
            }
        }
    }

    /// <summary>
    /// Invoke the registered handlers when OnPress is used.
    /// </summary>
    void OnPress()
    {
        if (enabled)
        {
            List<Handler> temp = mHandlers[(int)Trigger.OnPress];
            foreach (Handler fn in temp)
            {
                if (fn != null)
                    fn();
            }
        }
    }

    /// <summary>
    /// Invoke the registered handlers when OnDoubleClick is used.
    /// </summary>
    void OnDoubleClick()
    {
        if (enabled)
        {
            List<Handler> temp = mHandlers[(int)Trigger.OnDoubleClick];
            foreach (Handler fn in temp)
            {
                if (fn != null)
                    fn();
            }
        }
    }
    #endregion
}
