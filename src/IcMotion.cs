using UnityEngine;

/// <summary>
/// Moves its object from where it stands to destination in time seconds; on arrival it plays the
/// target effect there, removes the flying effect and, with autoDestory, the object itself.
/// </summary>
public class IcMotion : MonoBehaviour
{
    public float time = 1.0f;
    public Vector3 destination;
    public bool autoDestory = true;
    public int targetEffect = 0;
    public IcEffectBase flyEffect = null;

    protected Vector3 m_start;
    protected float m_elapsed = 0.0f;

    protected virtual void Start()
    {
        m_start = transform.position;
    }

    protected virtual float GetDuration()
    {
        return time;
    }

    protected virtual Vector3 Evaluate(float t)
    {
        return Vector3.Lerp(m_start, destination, t);
    }

    void Update()
    {
        m_elapsed += Time.deltaTime;
        float duration = GetDuration();
        float t = duration > 0.0f ? Mathf.Clamp01(m_elapsed / duration) : 1.0f;
        transform.position = Evaluate(t);
        if (t >= 1.0f)
            Arrive();
    }

    private void Arrive()
    {
        enabled = false;
        if (targetEffect > 0 && CGameWorld.GetEffectManager() != null)
            CGameWorld.GetEffectManager().AddEffectPosition(targetEffect, destination);
        if (flyEffect != null)
        {
            flyEffect.Delete();
            flyEffect = null;
        }
        if (autoDestory)
            CUtil.Destroy(gameObject);
    }
}
