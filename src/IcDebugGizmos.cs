using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// A list of points and a colour for one polyline, stored by packed id in m_lines.
/// </summary>
struct stGLline
{
    public Vector3[] points;
    public Color color;

    public stGLline(Vector3[] p, Color c)
    {
        points = p;
        color = c;
    }
}

public class IcDebugGizmos : MonoBehaviour
{
    #region 事件
    [NonSerialized]
    public bool m_drawAssist = false;
    [NonSerialized]
	public bool m_drawDebug = false;
	[NonSerialized]
	public bool m_drawSkill = false;
	[NonSerialized]
	public bool m_drawBuf = false;
	[NonSerialized]
	public bool m_drawAtarPath = false;
    [NonSerialized]
    public bool m_drawFight = false;

	[NonSerialized]
	public int m_iCubeWidth = 200;
	[NonSerialized]
	public int m_iCubeHeight = 50;
    [NonSerialized]
    public bool m_drawCube = false;

	LayerMask mask;
	Bounds bound;
	Material lineMaterial;

	static public Color UnwalkableNode = new Color (1f, 0f, 0f, 0.5f);
	static public Color WalkableNode = new Color (0f, 1f, 0f, 0.5f);
    List<Transform> m_titleTrans = new List<Transform>();
	int m_iCubeLength = 200;

	void OnDrawGizmos ()
	{
        // Runs only in play mode and only once both roles exist, because DrawAssist needs game
        // state.
        if (!Application.isPlaying)
        {
            return;
        }
        if (CGameWorld.MainRole() == null || CGameWorld.FightRole()==null)
        {
            return;
        }

		if (m_drawAssist) {
			CGameWorld.GetRoleManager().DrawAssist();
		}
	}

	void DrawMapWireCube (int iHeight)
	{
		Gizmos.color = Color.green;
		Gizmos.DrawLine (new Vector3 (0, iHeight, 0), new Vector3 (m_iCubeWidth, iHeight, 0));
		Gizmos.DrawLine (new Vector3 (m_iCubeWidth, iHeight, 0), new Vector3 (m_iCubeWidth, iHeight, m_iCubeLength));
		Gizmos.DrawLine (new Vector3 (m_iCubeWidth, iHeight, m_iCubeLength), new Vector3 (0, iHeight, m_iCubeLength));
		Gizmos.DrawLine (new Vector3 (0, iHeight, m_iCubeLength), new Vector3 (0, iHeight, 0));

		// The outline is drawn at the given height, then verticals run from +|h| to -|h| at each
		// corner, whatever the sign of h.
		iHeight = Mathf.Abs (iHeight);
		Gizmos.DrawLine (new Vector3 (0, iHeight, 0), new Vector3 (0, -iHeight, 0));
		Gizmos.DrawLine (new Vector3 (m_iCubeWidth, iHeight, 0), new Vector3 (m_iCubeWidth, -iHeight, 0));
		Gizmos.DrawLine (new Vector3 (m_iCubeWidth, iHeight, m_iCubeLength), new Vector3 (m_iCubeWidth, -iHeight, m_iCubeLength));
		Gizmos.DrawLine (new Vector3 (0, iHeight, m_iCubeLength), new Vector3 (0, -iHeight, m_iCubeLength));
	}

    public void DrawSphere(eDebugGizmosType eType, long id, Vector3 position, float radius, Color color)
    {
        GameObject go = GetDebugGo(eType, id, eDebugGizmosGoType.sphere);
        if (go != null)
        {
            go.transform.position = position;
            go.transform.localScale = new Vector3(radius, radius, radius);
            SetDebugGoColor(go, color);
        }
    }

    public void AddTitle(GameObject go, string text, Vector3 offset)
    {
        if (go == null || string.IsNullOrEmpty(text))			 
        {
            return;
        }

        GameObject child=new GameObject("title");
        Transform parent = go.transform;
        Transform tChild = child.transform;
        CUtil.AddChild(parent, tChild, false, false);
        child.layer = go.layer;
        IcTitle title = child.AddComponent<IcTitle>();
        title.assetPath = "ui/hudTitle.prefab";
        title.text = text;

       
        // The offset is added in world space after parenting, so it does not follow the parent's
        // rotation or scale.
        Vector3 vP = parent.position + offset;
        tChild.position = vP;

        // Every title transform is appended here; this class never removes one from the list.
        m_titleTrans.Add(tChild);
    }

    public void AddTitle(GameObject go, string text)
    {
        if (go == null || string.IsNullOrEmpty(text))
        {
            return;
        }

        GameObject child = new GameObject("title");
        Transform parent = go.transform;
        Transform tChild = child.transform;
        CUtil.AddChild(parent, tChild, false, false);
        child.layer = go.layer;
        IcTitle title = child.AddComponent<IcTitle>();
        title.assetPath = "ui/hudTitle.prefab";
        title.text = text;

        Vector3 vP = parent.position + Vector3.up;
        Bounds bounds = CUtil.CaculateBounds(go);
        // A zero centre or zero size is taken as no usable bounds, and the title falls back to one
        // unit above the parent.
        if (bounds.center != Vector3.zero && bounds.size!=Vector3.zero)
        {
            // Places the title one unit above the top of the bounds: half the height up from the
            // centre, plus one.
            vP=bounds.center+(bounds.size.y*0.5f+1)*Vector3.up;           
        }

        tChild.position = vP;

        m_titleTrans.Add(tChild);
    }
    #endregion
    
    #region 画物体  画立方体 球体  画线
    public void DrawCube(eDebugGizmosType eType, long id, Vector3 position, Vector3 size, Color color)
    {
        GameObject go = GetDebugGo(eType, id, eDebugGizmosGoType.cube);
        if (go != null)
        {
            go.transform.position = position;
            go.transform.localScale = size;
            SetDebugGoColor(go, color);
        }
    }

    public void DrawLines(eDebugGizmosType eType, long id, Vector3[] points, Color color)
    {
        if (points == null || points.Length < 2) {
			return;
		}

        long goid = GetDebugGoId(eType, id, eDebugGizmosGoType.line);      

        AddLine(goid, points, color);
        // Unlike GetDebugGo, this adds the id to the role list on every call, so repeated draws
        // with one id leave duplicate entries in that list.
        AddToRoleGo(eType, id, goid);

    }
    #endregion

    #region 方法
    void AddLine(long goId,Vector3[] points, Color color)
    {
        stGLline line = new stGLline(points, color);
        // Removing first lets a repeated id replace its line, since Dictionary.Add throws on an
        // existing key.
        m_lines.Remove(goId);
        m_lines.Add(goId, line);

    }    
   
    static public void DrawLines(List<Vector3> points, Color color, float lifeTime)
    {
        if (points == null || points.Count < 2)
        {
            return;
        }
        // The object carries IcDestroySelf with the given lifetime, and it is not tracked in
        // m_debugGos, so ClearAll does not reach it.
        GameObject go = CUtil.CreateDebugGameObject();
        go.name = string.Format("line_{0}", lifeTime);
        if (go != null)
        {
            IcDestroySelf destroySelf = go.AddComponent<IcDestroySelf>();
            destroySelf.lifeTime = lifeTime;
            LineRenderer LR = go.AddComponent<LineRenderer>();
            LR.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            LR.receiveShadows = false;
            LR.material = new Material(Shader.Find("Custom/Line"));

            LR.SetWidth(0.03f, 0.03f);
            LR.useWorldSpace = true;
            // The vertex count has to be set before SetPosition, or the indices fall outside the
            // renderer's range.
            LR.SetVertexCount(points.Count);
            for (int i = 0; i < points.Count; ++i)
            {
                LR.SetPosition(i, points[i]);
            }
            SetDebugGoColor(go, color);
        }
    }

    static public void DrawCircle(Vector3 center, float radius)
    {        
        DrawCircle(center, radius, IcColorDB.purple, 0.5f, 1.0f);        
    }
    static public void DrawCircle(Vector3 center, float radius, Color color, float lifeTime, float lineWidth)
    {
        // The buffer holds 100 points for MakeCircle to fill.
        Vectrosity.VectorLine line = new Vectrosity.VectorLine("line", new Vector3[100], color, null, lineWidth);
        line.MakeCircle(center, Vector3.up, radius);
        line.Draw3DAuto(lifeTime);
    }

    static public void DrawArc(Vector3 center, Vector3 forward, float radius, float angle)
    {
        List<Vector3> points = new List<Vector3>();  
        // Rotates the start direction back by half the angle around Y, so the arc is centred on
        // forward.
        Vector3 tempForward = Quaternion.Euler (0, -angle / 2, 0) * forward;
        points.Add(center);
        points.Add(center + tempForward.normalized * radius);
        // One point per whole degree, plus the start point, so a 90 degree angle gives 91 edge
        // points closed back to the centre.
        for (float i = 0; i < angle; i++)
        {
            Vector3 tempNewVect= Quaternion.Euler(0, i + 1, 0) * tempForward;
            points.Add(center + tempNewVect.normalized * radius);
        }
        points.Add(center);
        DrawLines(points, IcColorDB.purple, 1f);
    }

    public void ClearAll()
    {
        // Only objects in m_debugGos are destroyed; m_roleGOs and m_lines keep their entries.
        foreach (GameObject go in m_debugGos.Values)
        {
            CUtil.Destroy(go);
        }
        m_debugGos.Clear();
    }

    public void ClearByRole(long roleId)
    {
        List<long> goIds;
        m_roleGOs.TryGetValue(roleId, out goIds);
        if (goIds!=null && goIds.Count > 0)
        {
            foreach (long goId in goIds)
            {
                GameObject go=null;
                if (m_debugGos.TryGetValue(goId, out go))
                {
                    CUtil.Destroy(go);
                }

                // Removal runs even when no object was found, so line-only ids, which never enter
                // m_debugGos, are still dropped from m_lines.
                m_debugGos.Remove(goId);
                m_lines.Remove(goId);
            }
        }

        // The role entry goes in every case, so a later draw for this role starts a fresh id list.
        m_roleGOs.Remove(roleId);
    }

    public void ClearByRole(long roleId, eDebugGizmosType eGizmosType)
    {
        List<long> goIds;
        m_roleGOs.TryGetValue(roleId, out goIds);
        if (goIds != null && goIds.Count > 0)
        {
            List<long> tList = new List<long>();
            foreach (long goId in goIds)
            {
                if (GetGizmosType(goId) == (int)eGizmosType)
                {
                    tList.Add(goId);
                }
            }

            foreach (long goId in tList)
            {
                GameObject go = null;
                if (m_debugGos.TryGetValue(goId, out go))
                {
                    CUtil.Destroy(go);
                }
                // Only the object map is cleared here; the matching ids stay in the role list and
                // in m_lines.
                m_debugGos.Remove(goId);
            }
        }
    }

    long GetGizmosType(long goId)
    {
        // Recovers the type digits from a packed id: 7032 % 1000 = 32, and 32 / 10 = 3.
        long eType = goId % 1000 / 10;
        return eType;
    }



    long GetDebugGoId(eDebugGizmosType eType, long id, eDebugGizmosGoType eGoType)
    {
        // Ids pack as id*1000 + type*10 + shape, so id 7, type 3, shape 2 gives 7032. Type must
        // stay below 100 and shape below 10 or ids from different roles collide.
        long goId = id * 1000;
        long type= (long)eType * 10;
        long eGo = (long)(eGoType);
        goId = goId + type + eGo;

        return goId;        
    }
    public GameObject GetDebugGo(eDebugGizmosType eType, long id, eDebugGizmosGoType eGoType)
    {
        long goId = GetDebugGoId(eType, id, eGoType);

        GameObject go = null;
        // An object is created once per packed id and reused after that, so later calls only move,
        // scale and recolour it.
        if (!m_debugGos.TryGetValue(goId, out go))
        { 
            if (eGoType == eDebugGizmosGoType.sphere)
            {
                go = CUtil.CreateSphere();
            }
            else if (eGoType == eDebugGizmosGoType.cube)
            {
                go = CUtil.CreateCube();
            }
            else
            {
                go = CUtil.CreateDebugGameObject();

            }

            if (go != null)
            {
                // Removes the collider from the new object before it is named and stored.
                CUtil.Destroy (go.GetComponent<Collider> ());
                go.name = string.Format ("{0}_{1}_{2}", eGoType, eType, id);
                m_debugGos.Add(goId, go);
                AddToRoleGo(eType, id, goId);
            }
        }

        return go;
    }

    void AddToRoleGo(eDebugGizmosType eType, long id, long goId)
    {
        // Only these per-role types are tracked by role id, so ClearByRole never reaches objects
        // of other types.
        if (eType == eDebugGizmosType.role || eType == eDebugGizmosType.serverRolePosition || eType == eDebugGizmosType.clientRolePosition || eType == eDebugGizmosType.sendRolePosition || eType == eDebugGizmosType.rolePath)
        {
            List<long> goIds;
            if (!m_roleGOs.TryGetValue(id, out goIds))
            {
                goIds = new List<long>();
                m_roleGOs.Add(id, goIds);
            }

            goIds.Add(goId);
        }
    }
  

   

 
    static void SetDebugGoColor(GameObject go, Color color)
    {
        if (go != null)
        {
            Renderer renderer = go.GetComponent<Renderer>();
            if (renderer != null )
            {
                // Reading renderer.material gives this object its own material instance, so each
                // colour change affects only that object.
                renderer.material.color = color;
            }
        }
    }

    public bool ShouldLogAssist()
    {
        if (m_drawAssist)
        {
            return true;
        }
        return false;
    }
    #endregion

    #region 变量

    Dictionary<long, GameObject> m_debugGos = new Dictionary<long, GameObject>();
    Dictionary<long, List<long>> m_roleGOs = new Dictionary<long, List<long>>();
    Dictionary<long, stGLline> m_lines = new Dictionary<long, stGLline>();
    #endregion
}
