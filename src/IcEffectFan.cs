/*
 * Draws a flat fan-shaped mesh on the holder. Init attaches a MeshFilter and a renderer that
 * neither casts nor receives shadows, using the material. PrePlayEffect rebuilds the mesh from a
 * centre vertex plus 19 arc vertices whenever position, rotation, radius or angle differ from the
 * values used by the last build. The fan lives for duration seconds from play.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 扇形投影
/// </summary>
public class IcEffectFan : IcEffectBase
{
    /// <summary>
    /// 影响时间
    /// </summary>
    public float duration = 5f;
    /// <summary>
    /// 影响半径
    /// </summary>
    public float radius = 1f;
    /// <summary>
    /// 影响角度
    /// </summary>
    public float angle = 90f;
    /// <summary>
    /// 中心点
    /// </summary>
    public Vector3 position;
    /// <summary>
    /// 扇形朝向
    /// </summary>
    public Quaternion rotation;

    /// <summary>
    /// 材质
    /// </summary>
    public Material material;

    /// <summary>
    /// Snapshot of the last built values compared by NeedRecreateMesh; it starts equal to the
    /// public defaults.
    /// </summary>
    private float radiusOld = 1f;
    private float angleOld = 90f;
    /// <summary>
    /// mesh
    /// </summary>
    private Mesh mesh;

    /// <summary>
    /// 跟踪目标
    /// </summary>
    private Transform targetTrans;
    /// <summary>
    /// 小扇形
    /// </summary>
    private Transform quadTrans;
    private Vector3 lastPosition;

    private Vector3 positionOld;
    private Quaternion rotationOld;

    protected override void Init()
    {
        // Runs from Loaded; the loaded asset becomes the material only when none was assigned.
        if (material == null) material = mAsset as Material;
        if (material != null)
        {
            MeshFilter mf = m_gameObject.GetComponent<MeshFilter>();
            if (mf == null) mf = m_gameObject.AddComponent<MeshFilter>();
            mesh = mf.mesh;
            Renderer r = m_gameObject.GetComponent<Renderer>();
            if (r == null)
            {
                r = m_gameObject.AddComponent<MeshRenderer>();
            }
            r.sharedMaterial = material;
            r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off; //throw shadow off
            r.receiveShadows = false;// recieve shadow off
        }
    }

    public override bool IsAlive()
    {
        float d = Time.time - mStartTime;
        return d < duration;
    }

    /// <summary>
    /// 创建mesh
    /// </summary>
    void CreateMesh()
    {
        if (mesh == null) return;
        List<Vector3> vertList = new List<Vector3>();
        List<Vector3> normList = new List<Vector3>();
        List<Vector2> uvList = new List<Vector2>();
        List<int> triList = new List<int>();
        // Centre vertex at position, in the holder's local space like every mesh vertex.
        vertList.Add(position);
        normList.Add(Vector3.up);
        uvList.Add(new Vector2(0.5f, 0f));

        // 18 segments, so a 90 degree fan steps 5 degrees per segment.
        int cnt = 18;
        float halfAngle = angle / 2;
        float deltaAngle = angle / cnt;
        // First edge: rotation is applied to forward scaled by radius, then turned back by half
        // the angle about Y so the fan is centred on the rotated forward.
        Vector3 forward = Quaternion.Euler(0, halfAngle * -1, 0) * rotation * (Vector3.forward * radius);
        for (int i = 0; i <= cnt; i++)
        {
            Vector3 v = forward;
            if (i != 0)
            {
                v = Quaternion.Euler(0, deltaAngle * i, 0) * forward;
            }
            vertList.Add(position + v);
            normList.Add(Vector3.up);
            float uvi = (float)i / cnt;
            // u runs from 0 to 1 along the arc at v = 1, while the centre sits at (0.5, 0).
            uvList.Add(new Vector2(uvi, 1));
            if (i > 0)
            {
                // The centre takes index 0, so arc point i sits at index i+1, and this adds
                // triangles 0, i, i+1 for i from 1 to 18.
                triList.Add(0);
                triList.Add(i);
                triList.Add(i + 1);
            }
        }
        mesh.Clear();
        mesh.vertices = vertList.ToArray();
        mesh.triangles = triList.ToArray();
        mesh.uv = uvList.ToArray();
        mesh.normals = normList.ToArray();
        // Recorded so the next play rebuilds only if one of these has changed.
        positionOld = position;
        rotationOld = rotation;
        radiusOld = radius;
        angleOld = angle;
    }

    public override void DestroyEffect()
    {
        base.DestroyEffect();
        mesh = null;
    }

    protected override void PrePlayEffect()
    {
        if (NeedRecreateMesh())
        {
            CreateMesh();
        }
    }

    private bool NeedRecreateMesh()
    {
        if (position != positionOld || rotation != rotationOld
                || radius != radiusOld || angle != angleOld)
        {
            return true;
        }
        return false;
    }
}
