/*
 * Clears every child under the assigned parent object when the component starts, as long as both
 * the parent and the prefab references are assigned.
 */
using UnityEngine;

public class CollExchangeManager : MonoBehaviour
{
    [SerializeField] private GameObject m_colExchangeParent;
    [SerializeField] private GameObject m_colExchangePrefab;

    void Start()
    {
        ShowCollExchangeItems();
    }

    public void ShowCollExchangeItems()
    {
        if(m_colExchangeParent == null || m_colExchangePrefab == null)
            return;
        CUtil.DeleteAllChildren(m_colExchangeParent);

    }


  
}
