/*
 * Clears every child under the assigned parent object when the component starts. It registers
 * itself with the shared UI manager from Start until OnDestroy resets that reference to null.
 */
using UnityEngine;

public class IcCollExchangeManager : MonoBehaviour
{
    [SerializeField] private GameObject m_colExchangeParent;
    [SerializeField] private GameObject m_colExchangePrefab;

    void Start()
    {
        ShowCollExchangeItems();
        IcCommonUIManager.Instance.collExchangeManager = this;
    }

    public void OnDestroy()
    {
       IcCommonUIManager.Instance.collExchangeManager = null;
    }

    public void OnEnable()
    {
    }


  public void ShowCollExchangeItems()
    {
        if(m_colExchangeParent == null || m_colExchangePrefab == null)
            return;

        CUtil.DeleteAllChildren(m_colExchangeParent);

    }


  
}
