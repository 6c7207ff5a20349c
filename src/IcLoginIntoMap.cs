/*
 * Looks up an IcRoleSelected among the object's parents during Awake and keeps it, and exposes the
 * index set in the inspector through Index.
 */
using System;
using UnityEngine;

/// <summary>
/// 角色选择界面地图类
/// </summary>
public class IcLoginIntoMap : MonoBehaviour
{
    [SerializeField]
    private int m_index;

    private IcRoleSelected roleSelected;

    public IcLoginIntoMap()
    {
    }

    private void Awake()
    {
        Cancle();
    }

    void Cancle()
    {
        // Runs from Awake, so the lookup reflects the parent hierarchy at the moment the component
        // wakes.
        roleSelected = CUtil.FindInParents<IcRoleSelected>(gameObject);
    }


    public void SetNum(sbyte i)
    {
    }

    public int Index
    {
        get { return m_index; }
    }

    private void OnClick()
    {
    }
}
