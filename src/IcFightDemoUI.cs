/*
 * Holds an effect root transform and returns it through GetEffectRoot.
 */
using UnityEngine;

public class IcFightDemoUI : MonoBehaviour
{
    public Transform m_effectRoot;
	void Start () {
	}
	
	void Update () {
	}

    public Transform GetEffectRoot()
    {
        return m_effectRoot;
    }
}
