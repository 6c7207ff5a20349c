/*
 * Spawns flying reward icons from the main role toward a HUD target on the main city panel.
 * AddItemUiMove checks the panel and the hint flag, works out start, end and icon count, then
 * starts one coroutine per icon on IcCommonUIManager. Each coroutine checks the panel again,
 * converts the start into UI space, creates an IcItemUiMove and records it in m_oList. The list is
 * then pruned of icons that have already destroyed themselves.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public enum EItemUiMove
{
    EItem_Money,
    EItem_Exp,
    EItem_ZhanLi,
    EItem_Item
}

public class IcItemUiMoveManage
{
    //public
    public List<IcItemUiMove> m_oList = new List<IcItemUiMove>();

    /// <summary>
    /// Icon count: ZhanLi spawns 20; Money and Exp return if iNum is below 1, otherwise clamp it to
    /// 10 (3 gives 3, 25 gives 10); every other type spawns 1.
    /// </summary>
    public void AddItemUiMove(EItemUiMove eType, CIsObject obj = null, int iNum = 0, float time = 2)
    {
        IcWindow window = CGameWorld.GetUIManager().GetWindow("maincityPanel");
        if (window == null
            ||!window.gameObject.activeSelf
            || IcCommonUIManager.Instance.MainCityManage==null)
        {
            return;
        }
        if(!IcCommonUIManager.Instance.m_bGetItemTishi)
        {
            return;
        }

        Vector3 start = CGameWorld.MainRole().actorTransform.position;
        start.y += 1;

        Vector3 end = GetEndMove(eType);

        int iNumAdd = 1;
        if (eType == EItemUiMove.EItem_ZhanLi)
        {
            iNumAdd = 20;
        }
        if (eType == EItemUiMove.EItem_Money)
        {
            if (iNum<1)
            {
                return;
            }

            if (iNum>10)
            {
                iNumAdd = 10;
            }
            else
            {
                iNumAdd = iNum;
            }
        }
        if (eType == EItemUiMove.EItem_Exp)
        {
            if (iNum<1)
            {
                return;
            }

            if (iNum > 10)
            {
                iNumAdd = 10;
            }
            else
            {
                iNumAdd = iNum;
            }
        }
        for (int i = 0; i < iNumAdd; i++)
        {
            // bAdd is true only for a single icon, which appears at once; several icons are
            // staggered by random delays up to 0.5 s.
            IcCommonUIManager.Instance.StartCoroutine(IAddItemUiMove(iNumAdd<2, eType, start, end, obj, time));
        }

        iNumAdd = m_oList.Count;
        // Destroyed icons compare equal to null in Unity. The index advances only when an entry is
        // kept, so no element is skipped after a RemoveAt.
        for (int i = 0; i < m_oList.Count; )
        {
            if (m_oList[i]==null)
            {
                m_oList.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }

    IEnumerator IAddItemUiMove(bool bAdd, EItemUiMove eType, Vector3 start, Vector3 end, CIsObject obj = null, float time = 0)
    {
        // Money stops spawning once the list holds more than 50 entries; this is checked before
        // the delay.
        if (eType == EItemUiMove.EItem_Money&&m_oList.Count>50)
        {
            yield break;
        }

        if (!bAdd)
        {
            yield return new WaitForSeconds(Random.Range(0, 0.5f));
        }

        // Checked again because the panel may close during the delay.
        if (!CGameWorld.GetUIManager().IsHasWindow("maincityPanel")
            ||IcCommonUIManager.Instance.MainCityManage==null
            || !IcCommonUIManager.Instance.MainCityManage.gameObject.activeSelf)
        {
            yield break;
        }

        GameObject newobj = new GameObject("ItemUiMove");
        newobj.transform.parent = IcCommonUIManager.Instance.transform;

        // Projects the world start to the screen with the main camera, then back into the UI
        // camera's space, flattened to z = 0.
        Vector3 startnew = CGameWorld.GetCameraManager().mainCamera.WorldToScreenPoint(start);
        startnew = CGameWorld.GetCameraManager().uiCamera.ScreenToWorldPoint(startnew);
        startnew.z = 0;

        IcItemUiMove move = newobj.AddComponent<IcItemUiMove>();
        if (obj != null)
        {
            // The animation time is fixed at 1 here whatever time was passed in.
            move.Init(startnew, end, obj, 1);
        }
        else
        {
            move.Init(startnew, end, eType, 1);
        }

        m_oList.Add(move);
    }

    //private
    Vector3 GetEndMove(EItemUiMove eType)
    {
        // The Exp target is the slider moved right by 3 × RoleExp, for example +1.5 for RoleExp
        // 0.5; Money, Item and other types fly to the BeiBao button.
        if (eType == EItemUiMove.EItem_ZhanLi)
        {
            return IcCommonUIManager.Instance.MainCityManage.GetZhanLiShow().position;
        }
        else if (eType == EItemUiMove.EItem_Exp)
        {
            Vector3 vec = IcCommonUIManager.Instance.MainCityManage.GetExpSlider().position;
            float f = 3 * IcCommonUIManager.Instance.MainCityManage.RoleExp;
            vec.x += f;
            return vec;
        }

        return IcCommonUIManager.Instance.MainCityManage.GetAllbdtButtom(IcMainCityManage.Button_Down_Type.BDT_BeiBao).transform.position;
    }

}
