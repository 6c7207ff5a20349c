using UnityEngine;

/// <summary>
/// Destroys its object lifeTime seconds after it starts.
/// </summary>
public class IcDestroySelf : MonoBehaviour
{
    public float lifeTime = 1.0f;

    void Start()
    {
        Destroy(gameObject, lifeTime);
    }
}
