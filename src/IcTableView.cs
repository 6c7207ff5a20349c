/*
 * A table that drives its own scroll view. On Start, when the panel clips, it fits the clip region
 * to the scroll view's content bounds. It then sizes the BoxCollider to that region, so press,
 * drag and scroll messages reach this object and are forwarded to the UIScrollView. LateUpdate
 * refits the collider whenever the clip region changes. Adding or removing a cell re-lays out the
 * table.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UIScrollView))]
[RequireComponent(typeof (SpringPanel))]
[RequireComponent(typeof (BoxCollider))]
public class IcTableView : UITable
{
    private UIScrollView mDragPanel;
    private UIPanel mUIPanel;
    private SpringPanel mSpringPanel;
    private BoxCollider mCollider;
    private Vector4 mCachedRange;

    protected override void Start()
    {
        base.Start();
        mDragPanel = gameObject.GetComponent<UIScrollView>();
        mUIPanel = gameObject.GetComponent<UIPanel>();
        mSpringPanel = gameObject.GetComponent<SpringPanel>();
        mCollider = gameObject.GetComponent<BoxCollider>();

        // The spring starts at the current position, so it holds the panel where it already is.
        mSpringPanel.target = transform.localPosition;
        var clipRange = mUIPanel.baseClipRegion;
        if ( mUIPanel.clipping != UIDrawCall.Clipping.None )
        {
            var depth = NGUITools.CalculateNextDepth( gameObject );
            var panelBound = mDragPanel.bounds;
            // Only x and y of pos reach the clip region, so the depth term does not change it.
            var pos = panelBound.center + Vector3.back * (depth * 0.25f);
            var clipSize = new Vector3(panelBound.size.x, panelBound.size.y, 0);
            clipRange.x = pos.x;
            clipRange.y = pos.y;
            clipRange.z = clipSize.x;
            clipRange.w = clipSize.y;
            mUIPanel.baseClipRegion = clipRange;
        }
        mCachedRange = clipRange;
        RepositionCollider( clipRange );
    }

    /// <summary>
    /// The collider takes its centre from x,y and its size from z,w of the clip vector, and keeps
    /// its own z values.
    /// </summary>
    private void RepositionCollider(Vector4 range )
    {
        mCollider.center = new Vector3( range.x, range.y, mCollider.center.z );
        mCollider.size = new Vector3( range.z, range.w, mCollider.size.z );
    }

    public void AddCell(GameObject cell)
    {
        if (cell == null || cell.transform == null)
            return;
        CUtil.AddChild( transform, cell.transform );
        Reposition();        
    }

    public void RemoveCell(GameObject cell)
    {
        if (cell == null || cell.transform == null)
            return;
        CUtil.Destroy( cell );
        Reposition();
    }

    void OnPress(bool press)
    {
        // Each input handler forwards only while this component is enabled, the object is active,
        // and Start has found the scroll view.
        if (enabled && NGUITools.GetActive(gameObject) && mDragPanel != null)
            mDragPanel.Press(press);
    }

    void OnDrag(Vector2 delta)
    {
        if (enabled && NGUITools.GetActive(gameObject) && mDragPanel != null)
            mDragPanel.Drag();
    }

    void OnScroll(float delta)
    {
        if (enabled && NGUITools.GetActive(gameObject) && mDragPanel != null)
            mDragPanel.Scroll(delta);
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
        // Vector4.Equals compares exactly, so any change to the clip region refits the collider in
        // this same late update.
        if ( !mCachedRange.Equals(mUIPanel.baseClipRegion) )
        {
            mCachedRange = mUIPanel.baseClipRegion;
            RepositionCollider( mCachedRange );
        }
    }
}
