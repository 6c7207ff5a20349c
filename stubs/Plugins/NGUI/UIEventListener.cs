// Stand-in for NGUI's UIEventListener and EventDelegate: the listener keeps the delegates that
// the code sets on an object and calls them when the object gets OnClick, OnPress or OnDrag (a
// test calls those, or the delegates, directly); EventDelegate keeps a callback and runs it.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void VoidDelegateIndex(GameObject go, int index);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void VectorDragDelegate(Vector2 delta);

    /// <summary>Gets every drag on any listener, while something has set it.</summary>
    public static VectorDragDelegate onDragEvent;

    /// <summary>The index given to Get, handed to onClickIndex.</summary>
    public int index = -1;

    public VoidDelegate onClick;
    public VoidDelegateIndex onClickIndex;
    public BoolDelegate onPress;
    public VectorDelegate onDrag;

    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
        if (onClickIndex != null) onClickIndex(gameObject, index);
    }

    void OnPress(bool isPressed)
    {
        if (onPress != null) onPress(gameObject, isPressed);
    }

    void OnDrag(Vector2 delta)
    {
        if (onDrag != null) onDrag(gameObject, delta);
        if (onDragEvent != null) onDragEvent(delta);
    }

    /// <summary>The object's listener, added when it has none.</summary>
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }

    /// <summary>The object's listener, which from now on hands this index to onClickIndex.</summary>
    public static UIEventListener Get(GameObject go, int index)
    {
        UIEventListener listener = Get(go);
        listener.index = index;
        return listener;
    }
}

public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;
    MonoBehaviour mTarget;
    string mMethodName;

    public EventDelegate(Callback call) { mCallback = call; }

    /// <summary>Calls the target's parameterless method of that name.</summary>
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    public bool Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
        MethodInfo method = mTarget.GetType().GetMethod(mMethodName,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
        if (method == null) return false;
        method.Invoke(mTarget, null);
        return true;
    }

    public override bool Equals(object obj)
    {
        EventDelegate other = obj as EventDelegate;
        if (other == null) return false;
        if (mCallback != null) return mCallback.Equals(other.mCallback);
        return other.mCallback == null && mTarget == other.mTarget && mMethodName == other.mMethodName;
    }

    public override int GetHashCode()
    {
        return mCallback != null ? mCallback.GetHashCode() : (mMethodName == null ? 0 : mMethodName.GetHashCode());
    }

    /// <summary>Runs every delegate of the list in order.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray())
            if (del != null) del.Execute();
    }

    /// <summary>Adds the callback unless the list has it already.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate del = new EventDelegate(callback);
        Add(list, del);
        return del;
    }

    public static void Add(List<EventDelegate> list, EventDelegate del)
    {
        if (list != null && del != null && !list.Contains(del)) list.Add(del);
    }

    /// <summary>Makes the callback the list's only delegate.</summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        return Add(list, callback);
    }
}
