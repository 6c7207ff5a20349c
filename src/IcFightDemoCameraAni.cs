/*
 * Runs per-side camera path animations for the fight replay. Start turns off play-on-start on each
 * animator and records the main camera's position, rotation and field of view. Play runs the
 * animator at an index for a given path duration. Reset stops every animator and restores the
 * recorded camera state.
 */
using UnityEngine;

public class IcFightDemoCameraAni : MonoBehaviour
{
    public CameraPathBezier[] m_path;
    public CameraPathBezierAnimator[] m_ani;
    public Camera m_mainCamera;

    private stCameraData m_original;

    void Start()
    {
        // Iterates by m_path length while indexing m_ani, so m_ani needs at least as many entries
        // as m_path.
        for (int i = 0; i < m_path.Length; ++i)
        {
            if (m_ani[i] != null)
            {
                m_ani[i].playOnStart = false;
            }
        }

        if (m_mainCamera != null)
        {
            m_original.position = m_mainCamera.transform.position;
            m_original.rotation = m_mainCamera.transform.rotation;
            m_original.fov = m_mainCamera.fieldOfView;
        }
    }

    public void Reset()
    {
        for (int i = 0; i < m_path.Length; ++i)
        {
            if (m_ani[i] != null)
            {
                m_ani[i].Stop();
            }
        }

        if (m_mainCamera != null)
        {
            m_mainCamera.transform.position = m_original.position;
            m_mainCamera.transform.rotation = m_original.rotation;
            m_mainCamera.fieldOfView = m_original.fov;
        }
    }

    public void Play(int idx, float time)
    {
        // Out-of-range indexes and empty slots are ignored, so a side without a path plays no
        // camera move.
        if (idx < 0 || idx >= m_path.Length || idx >= m_ani.Length)
        {
            return;
        }

        if (m_path[idx] == null || m_ani[idx] == null)
        {
            return;
        }

        // The path duration is set before Play; IcFightDemo passes the winner's pose length.
        m_ani[idx].pathTime = time;
        m_ani[idx].Play();
    }
}
