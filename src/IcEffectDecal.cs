/*
 * Projects a material onto the terrain as a mesh rebuilt around a followed target. Init attaches a
 * MeshFilter and a renderer using the material. Each LateUpdate moves the holder to the target
 * and, when it moved or the direction changed, asks the height map for a grid of nearby vertices
 * and rebuilds the mesh from it. Fixed-direction decals get UVs from the grid's local x/z extent
 * and refresh at most once every refreshInterval seconds. Free-direction ones recompute UVs from
 * distances along grid rows and columns and rotate their forward by rotateSpeed on each rebuild.
 * The decal lives for duration seconds from play.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 投影（贴图）
/// </summary>
public class IcEffectDecal : IcEffectBase
{
    /// <summary>
    /// 持续时间
    /// </summary>
    public float duration = 5f;
    /// <summary>
    /// Passed to the height map query as the size of the sampled area.
    /// </summary>
    public float width = 1f, height = 1f;
    /// <summary>
    /// Without it UpdatePosition does nothing, so the mesh is never built.
    /// </summary>
    public IFollowTarget target;
    public Material material;
    private GameObject mTarget;
    /// <summary>
    /// 刷新间隔
    /// </summary>
    public float refreshInterval = .1f;
    /// <summary>
    /// Reset to 0 in PrePlayEffect so the first rebuild is not throttled.
    /// </summary>
    private float mLastRefreshTime;

    /// <summary>
    /// 是否不按照初始指定方向（创建时是按照初始指定方向而创建，要改变方向的话freeDirection=true设置新的forward方向）
    /// </summary>
    public bool freeDirection = false;
    /// <summary>
    /// 自由方向时是否重新计算UV
    /// </summary>
    public bool updateUV = true;
    /// <summary>
    /// 旋转速度
    /// </summary>
    public float rotateSpeed;

    /// <summary>
    /// 特效方向
    /// </summary>
    private Vector3 mForward = new Vector3(1, 0, 0);
    /// <summary>
    /// Setting a different value flags mChangeDir, which makes the next UpdatePosition rebuild with
    /// this direction even if the target has not moved; the flag is cleared after that rebuild.
    /// </summary>
    public Vector3 forward
    {
        get { return mForward; }
        set
        {
            if (mForward != value)
            {
                mChangeDir = true;
                mForward = value;
            }
        }
    }
    /// <summary>
    /// 判断是否修改过特效方向
    /// </summary>
    private bool mChangeDir = false;

    /// <summary>
    /// Runs from Loaded; the loaded asset becomes the material only when none was assigned.
    /// </summary>
    protected override void Init()
    {
        // inspector 拥有material贴图,则 优先材质赋值
        if (material == null) material = mAsset as Material;
        if (material != null)
        {
            MeshFilter mf = m_gameObject.GetComponent<MeshFilter>();
            if (mf == null) mf = m_gameObject.AddComponent<MeshFilter>();
            // MeshFilter.mesh gives this filter its own mesh instance, which RecreateMesh
            // overwrites in place.
            mesh = mf.mesh;
            mRenderer = m_gameObject.GetComponent<Renderer>();
            if (mRenderer == null)
            {
                mRenderer = m_gameObject.AddComponent<MeshRenderer>();
            }
            mRenderer.sharedMaterial = material;
        }
    }

    public override bool IsAlive()
    {
        float d = Time.time - mStartTime;
        return d < duration;
    }

    private IcHeightMapData GetheightMap()
    {
        IcHeightMapData heightmap = null;
        CBaseMap map = CGameWorld.GetMap();
        if (map != null)
        {
            heightmap = map.GetHeightMap();
        }
        return heightmap;
    }

    private Mesh mesh;
    private Vector3 lastPosition;
    /// <summary>
    /// Reused across rebuilds; the height map fills mVerts.
    /// </summary>
    private List<Vector3> mVerts = new List<Vector3>(16);
    private List<Vector3> mNorms = new List<Vector3>(16);
    private List<int> mTris = new List<int>(18);
    private List<Vector2> mUvs = new List<Vector2>(16);
    private Renderer mRenderer;
    void RecreateMesh()
    {
        // There is no mesh until Init found a material.
        if (mesh == null) return;
        float d = Time.time - mLastRefreshTime;
        // Fixed-direction rebuilds are throttled; with the default 0.1 interval and a target
        // moving every frame at 60 fps, a rebuild happens about every sixth frame.
        if (!freeDirection && !mChangeDir && d < refreshInterval) return;
        mLastRefreshTime = Time.time;
        IcHeightMapData heightmap = GetheightMap();
        if (heightmap != null && target != null)
        {
            int cnt, cnt2;
            Vector3 pos = target.GetPosition();
            // The code reads cnt and cnt2 as the grid's column and row counts, with mVerts in
            // world space, row by row, at index y*cnt+x.
            if (freeDirection || mChangeDir)
            { 
                heightmap.GetNeighborVerts(pos, mForward, width, height, out cnt, out cnt2, mVerts);
            }
            else
            {
                heightmap.GetNeighborVerts(pos, width, height, out cnt, out cnt2, mVerts);
            }
            // Vertices go into the holder's local space because the mesh is drawn under
            // mCachedTransform, which UpdatePosition has just moved to the target.
            Matrix4x4 shadowTransform = mCachedTransform.worldToLocalMatrix;
            if (mVerts.Count > 0)
            {
                Vector3[] verts = mVerts.ToArray();
                // Starts as the previous UVs, which are reused when a free-direction rebuild skips
                // updateUV.
                Vector2[] uvs = mUvs.ToArray();
                if ((!freeDirection) && !mChangeDir)
                {
                    mUvs.Clear();
                    mNorms.Clear();
                    // The u span is the local x distance across the first row, and the v span is
                    // the local z distance from the first to the last vertex; both are clamped to
                    // 0.01 so a degenerate grid does not divide by zero.
                    float u0 = shadowTransform.MultiplyPoint(verts[cnt - 1]).x - shadowTransform.MultiplyPoint(verts[0]).x;
                    float v0 = shadowTransform.MultiplyPoint(verts[cnt * cnt2 - 1]).z - shadowTransform.MultiplyPoint(verts[0]).z;
                    if (u0 < 0.01f) u0 = 0.01f;
                    if (v0 < 0.01f) v0 = 0.01f;
                    for (int y = 0; y < cnt2; ++y)
                    {
                        for (int x = 0; x < cnt; ++x)
                        {//world points to local space
                            // verts[0] is converted first, so later vertices measure from a local
                            // point; offset shifts every vertex equally and leaves the UVs
                            // unchanged. For example, with u0 = 2, a vertex 1.5 right of verts[0]
                            // gets u = 0.75.
                            Vector3 vert = shadowTransform.MultiplyPoint(verts[y * cnt + x] + offset);
                            verts[y * cnt + x] = vert;
                            float impaired = (verts[y * cnt + x].x - verts[0].x) / u0;
                            float impaired2 = (verts[y * cnt + x].z - verts[0].z) / v0;
                            mUvs.Add(new Vector2(impaired, impaired2));
                            mNorms.Add(Vector3.up);
                        }
                    }
                    uvs = mUvs.ToArray();
                }
                else
                {
                    mNorms.Clear();
                    for (int y = 0; y < cnt2; ++y)
                    {
                        for (int x = 0; x < cnt; ++x)
                        {
                            //计算坐标系
                            Vector3 vert = shadowTransform.MultiplyPoint(verts[y * cnt + x] + offset);
                            verts[y * cnt + x] = vert;
                            mNorms.Add(Vector3.up);
                        }
                    }
                    if (updateUV)
                    {
                        mUvs.Clear();
                        // The u span covers the first row and the v span runs from the end of the
                        // first row to the last vertex, both flattened to x/z; each vertex's u is
                        // its flat distance from its row's first vertex, so a row span of 4 with a
                        // vertex 1 along gives u = 0.25.
                        Vector3 u0 =  verts[cnt - 1] - verts[0];
                        u0.y = 0;
                        float vui0 = u0.magnitude;
                        if (vui0 < 0.01f) vui0 = 0.01f;
                        Vector3 u1 =  verts[cnt * cnt2 - 1] - verts[cnt -1];
                        u1.y = 0;
                        float vui1 = u1.magnitude;
                        if (vui1 < 0.01f) vui1 = 0.01f;
                        for (int y = 0; y < cnt2; ++y)
                        {
                            for (int x = 0; x < cnt; ++x)
                            {
                                Vector3 u01 = verts[y * cnt + x] - verts[y * cnt];
                                u01.y = 0;
                                float vui = u01.magnitude / vui0;
                                // v is measured from the vertex in the same column of the first
                                // row.
                                Vector3 u11 = verts[y * cnt + x] - verts[x];
                                u11.y = 0;
                                float vui2 = u11.magnitude / vui1;
                                mUvs.Add(new Vector2(vui, vui2));
                            }
                        }
                        uvs = mUvs.ToArray();
                    }
                    // Turns mForward by rotateSpeed degrees per second times this frame's delta;
                    // free-direction decals rebuild on every call, so the next query uses the
                    // turned direction.
                    Rotate();
                }
                mTris.Clear();
                int index = 0;
                // Two triangles per grid cell, e.g. a 3 by 3 grid has 4 cells and 24 indices.
                for (int y = 0; y < cnt2 - 1; ++y)
                {
                    for (int x = 0; x < cnt - 1; ++x)
                    {
                        index = y * cnt + x;
                        mTris.Add(index);
                        mTris.Add(index + cnt);
                        mTris.Add(index + 1);
                        mTris.Add(index + 1);
                        mTris.Add(index + cnt);
                        mTris.Add(index + cnt + 1);
                    }
                }
                // Clearing before assigning keeps a smaller grid from leaving old triangles that
                // index past the new vertex array.
                mesh.Clear();
                mesh.vertices = verts;
                mesh.triangles = mTris.ToArray();
                mesh.uv = uvs;
                mesh.normals = mNorms.ToArray();
            }
        }
    }

    /// <summary>
    /// 以Y坐标轴为轴进行旋转
    /// </summary>
    void Rotate()
    {
        mForward = Quaternion.Euler(0, rotateSpeed*Time.deltaTime, 0) * mForward;
    }

    protected override void UpdatePosition()
    {
        if (target != null)
        {
            Vector3 v = target.GetPosition();
            // Fixed-direction decals skip all work while the target has not moved in x/z;
            // height-only moves are ignored.
            if (!freeDirection && !mChangeDir)
            {
                if (IcMathUtil.EqualXZ(lastPosition, v))
                {
                    return;
                }
            }
            mCachedTransform.position = v;
            lastPosition = mCachedTransform.position;
            RecreateMesh();
            // Cleared only after a rebuild has used the new direction.
            mChangeDir = false;
        }
    }


    public override void DestroyEffect()
    {
        base.DestroyEffect();
        mesh = null;
    }

    protected override void PrePlayEffect()
    {
        // A zero refresh time lets the first rebuild pass the interval check, so the mesh can be
        // built before the first frame is drawn.
        mLastRefreshTime = 0f;
        UpdatePosition();
    }

    protected override void StopEffect()
    {
        base.StopEffect();
        if (mesh != null)
        {
            // Emptying the mesh hides the decal while a cached instance waits for reuse.
            mesh.Clear();
        }
    }
}
