/*
 * Plain data holders for UI guide steps: a callback with its argument array, the target object,
 * size, step type and finger id of a guide step, and two structs whose Default properties return
 * preset values.
 */
using UnityEngine;

public class CallBackDelegate
{
    public IcUIDataManager.Callback mCallback;
    public object[] mArgs;
}

public class GradeGuideData
{
    public GameObject go;
    public Vector3 size;
    public Grade_Type stepType;
    public int fingerId;
}

public struct stMaterialStruct
{
    public string strDesPanel;
    public string strClosePanel;

    public static stMaterialStruct Default
    {
        get
        {
            // Default gives empty strings rather than null.
            return new stMaterialStruct() { strDesPanel = string.Empty, strClosePanel = string.Empty };
        }
    }
}

public struct StNewGuideChange
{
    public bool bChangePos;
    public EGuideStep egs;

    public static StNewGuideChange Default
    {
        get
        {
            StNewGuideChange change = new StNewGuideChange();
            change.bChangePos = false;
            // EGS_NONE is assigned explicitly rather than left to the enum's zero value.
            change.egs = EGuideStep.EGS_NONE;
            return change;
        }
    }
}
