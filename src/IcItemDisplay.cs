/*
 * Shows a gift item with its icon, how many the main role holds and how much favour it adds. When
 * clicked, it reports the item through callFunc.
 */
using System;
using UnityEngine;

public class IcItemDisplay : MonoBehaviour
{
    [SerializeField]
    private UISprite m_itemIcon = null;
    [SerializeField]
    private UILabel m_description = null;
    [SerializeField]
    private UILabel m_count = null;

    public delegate void RequestAddFavor(CIsObject pItem);
    public RequestAddFavor callFunc;

    private CIsObject m_item = null;

    private System.Text.StringBuilder sb = new System.Text.StringBuilder(32);

    public void SetItem(CIsObject pItem)
    {
        // Passing the same object again skips the refresh, so the count is not re-read from the
        // backpack.
        if (pItem != null && pItem != m_item)
        {
            CIsItem itemInfo = pItem.QueryItem();
            if (itemInfo != null)
            {
                SetIcon(itemInfo.GetDisplayPic());
                SetCount(CGameWorld.MainRole().GetBackPack().Count(itemInfo.m_iItemID));
                // 计算送花加的好感度
                SetDescription(itemInfo.m_iVNum0);
            }
            // Stored even when the item has no definition, so a click still passes the object on.
            m_item = pItem;
        }
    }

    private void SetIcon(string spriteName)
    {
        if (m_itemIcon != null)
        {
            m_itemIcon.spriteName = spriteName;
        }
    }

    private void SetCount(int iCount)
    {
        if (m_count != null)
        {
            m_count.text = iCount.ToString();
        }
    }

    private void SetDescription(int iAddNum)
    {
        if (m_description != null)
        {
            // Reuses one builder. For example, iAddNum 5 gives the localized FavorNum text, then
            // the bracketed colour tag, then "+5".
            sb.Length = 0;
            sb.Append(Language.Get("FavorNum")).Append("[00FF00]+").Append(iAddNum);
            m_description.text = sb.ToString();
        }
    }

    /// <summary>
    /// Passes the last object given to SetItem, which is null before the first SetItem call.
    /// </summary>
    private void OnClick()
    {

        if (callFunc != null)
        {
            callFunc(m_item);
        }
    }
}
