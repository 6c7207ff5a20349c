/*
 * Flies one icon along a curved three-point path from a start to an end position while shrinking
 * it, then destroys its own game object. Either Init overload adds a UITexture, loads a picture
 * into it, places the object and starts a move tween and a scale tween of equal length. The move
 * tween's completion calls OnMoveEnd.
 */
using UnityEngine;

public class IcItemUiMove : MonoBehaviour
{
    //private
    private UITexture m_itemIcon;



    //monoBehavior
    void Start()
    {
   
    }

    void Update()
    {
        
    }


    public void Init(Vector3 start, Vector3 end, CIsObject obj, float time = 1)
    {
        // With a null obj nothing is added, placed or animated.
        if (obj==null)
        {
            return;
        }
        //icon
        m_itemIcon = gameObject.AddComponent<UITexture>();
        if (m_itemIcon!=null)
        {
            // Money items show the fixed money icon rather than the item's own picture.
            if (obj.m_pItem.m_eType == EIsType.EIS_Money)
            {
                MyTxtResources.GetTmpPicCopy(GetTyepPic(EItemUiMove.EItem_Money), m_itemIcon);
            }
            else
            {
                MyTxtResources.GetTmpPicCopy(obj.GetDisplayPic(), m_itemIcon);
            }
            
            m_itemIcon.depth = 20;
        }
        //icon
        transform.position = start;
        transform.localScale = Vector3.one;
        //move
        float x = Random.Range(-0.5f, 0.2f);
        // The middle point is shifted sideways by a random amount between -0.5 and 0.2 with y and
        // z unchanged; for example, x = -0.3 bends the path to the left of the start.
        Vector3 mid = new Vector3(start.x + x, start.y, start.z);
        // iTween sends OnMoveEnd to this object when the path ends. The scale tween below uses the
        // same time, so the icon reaches 0.2 scale as it arrives.
        iTween.MoveTo(gameObject, iTween.Hash("time", time, "path", new Vector3[] { start, mid, end }, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "OnMoveEnd"));
        //move
        //scale
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0.2f, 0.2f, 0.2f), "time", time, "easetype", iTween.EaseType.linear));
    }

    public void Init(Vector3 start, Vector3 end, EItemUiMove eType, float time = 1)
    {
        //icon
        m_itemIcon = gameObject.AddComponent<UITexture>();
        if (m_itemIcon != null)
        {
            MyTxtResources.GetTmpPicCopy(GetTyepPic(eType), m_itemIcon);
            m_itemIcon.depth = 20;
        }
        //icon
        transform.position = start;
        // This overload starts at 0.7 scale, while the item overload starts at 1.
        transform.localScale = new Vector3(0.7f,0.7f,0.7f);
        //move
        float x = Random.Range(-0.5f, 0.2f);
        Vector3 mid = new Vector3(start.x + x, start.y, start.z);
        iTween.MoveTo(gameObject, iTween.Hash("time", time, "path", new Vector3[] { start, mid, end }, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "OnMoveEnd"));
        //move
        //scale
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0.2f, 0.2f, 0.2f), "time", time, "easetype", iTween.EaseType.linear));
    }

    string GetTyepPic(EItemUiMove eType)
    {
        // strPicPath is returned only for EItem_Item or any unlisted value, giving an empty path.
        string strPicPath = string.Empty;
        switch (eType)
        {
            case EItemUiMove.EItem_Money:
                return "uipic/item/-1";
            case EItemUiMove.EItem_Exp:
                return "uipic/item/-2";
            case EItemUiMove.EItem_ZhanLi:
                return "uipic/item/-3";
            default:
                break;
        }

        return strPicPath;
    }

    void OnMoveEnd()
    {
        // Removes the whole spawned object, not just this component.
        Destroy(gameObject);
    }

}
