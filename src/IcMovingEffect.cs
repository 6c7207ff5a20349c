/*
 * Flies a prefab copy from one transform to another along a three-node iTween path bent at a
 * randomized midpoint, then destroys it once the one-second move is over. The last three classes
 * are plain containers: NPCVector holds a list of PDate, and each PDate maps string keys to lists
 * of positions with ids.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class IcMovingEffect : MonoBehaviour
{    
    public GameObject m_prefab;
    private Transform m_parent;
    public UIAtlas m_fightUIAtlas;

	void Start()
	{
        m_parent = transform;
	}
  
    /// <summary>
    /// m_parent is set in Start, so this must not be called before Start has run. The copy takes
    /// the source's name.
    /// </summary>
    public void AddMovingEffect(Transform t0, Transform t1)
    {
        GameObject go = CUtil.AddChild(m_parent.gameObject, m_prefab);
        go.transform.position = t0.position;
        go.name = t0.name;
        iTweenPath tweenPath = ResetPoint(go, t0, t1);
        MovePath(go, tweenPath);
    }

    void AddSprite(GameObject go)
    {
        UISpriteData data = m_fightUIAtlas.GetSprite("city_icon_gold");
        UISprite logo = NGUITools.AddWidget<UISprite>(go);
        logo.type = UIBasicSprite.Type.Sliced;
        logo.name = "Background";
        logo.atlas = m_fightUIAtlas;
        logo.spriteName = "city_icon_gold";
        logo.transform.localScale = new Vector3(data.width, data.height, 1f);
        logo.MakePixelPerfect();
    }

    /// <summary>
    /// The middle node is the midpoint shifted randomly by up to a quarter of the difference of the
    /// absolute coordinates. For example, x0 = -4 and x1 = 2 give midpoint -1 and an offset in
    /// [-0.5, 0.5], while -4 and 4 give no offset. All three nodes keep the start z.
    /// </summary>
    iTweenPath ResetPoint(GameObject go, Transform t0, Transform t1)
    {
        iTweenPath tweenPath = go.AddComponent<iTweenPath>();
        if (tweenPath == null)
        {
            return null;
        }                
        tweenPath.nodes.Clear(); 

        float x0 = t0.position.x;
        float y0 = t0.position.y;
        float z0 = t0.position.z;

        float x1 = (x0 + t1.position.x) / 2.0f + Random.Range(-Mathf.Abs((Mathf.Abs(x0) - Mathf.Abs(t1.position.x)) / 4.0f), Mathf.Abs((Mathf.Abs(x0) - Mathf.Abs(t1.position.x)) / 4.0f));
        float y1 = (y0 + t1.position.y) / 2.0f + Random.Range(-Mathf.Abs((Mathf.Abs(y0) - Mathf.Abs(t1.position.y)) / 4.0f), Mathf.Abs((Mathf.Abs(y0) - Mathf.Abs(t1.position.y)) / 4.0f));

        tweenPath.nodes.Add(new Vector3(x0,y0,z0));
        tweenPath.nodes.Add(new Vector3(x1, y1, z0));
        tweenPath.nodes.Add(new Vector3(t1.transform.position.x, t1.transform.position.y, z0));

        return tweenPath;
    }

    void MovePath(GameObject go, iTweenPath tweenPath)
    {
        Hashtable args = new Hashtable();
        args.Add("path", tweenPath.nodes.ToArray());
        args.Add("time", 1f);
        iTween.MoveTo(go, args);
        // The coroutine's one-second wait matches the tween "time", so the copy is destroyed when
        // it arrives.
        StartCoroutine("DelayScale", go);     
    }

    IEnumerator DelayScale(GameObject go)
    {
        yield return new WaitForSeconds(1.0f);
        CUtil.Destroy(go);
    }
}


public class NPCVector
{
    public List<PDate> vector = new List<PDate>();
}
public class PDate
{
    public Dictionary<string, List<PointDate>> point = new Dictionary<string, List<PointDate>>();
}
public class PointDate
{
    public Vector3 pointV3;
    public int pointId;
}
