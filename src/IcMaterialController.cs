/*
 * Tints one renderer through its _TintColor property, creating the material copy on first use and
 * destroying it when this component is destroyed.
 */
using UnityEngine;

public class IcMaterialController : MonoBehaviour
{
    public Renderer m_renderer;
    private Material m_clonedMaterial;

    void OnDestroy()
    {
        if (m_clonedMaterial != null)
        {
            CUtil.Destroy(m_clonedMaterial);
            m_clonedMaterial = null;
        }
        m_renderer = null;
    }
   
	public void SetColor(Color color)
	{
        if (m_clonedMaterial == null && m_renderer != null) { 
                // Reading Renderer.material makes Unity clone the shared material for this
                // renderer, so the tint changes only this object.
                m_clonedMaterial = m_renderer.material; 
        }

        if (m_clonedMaterial != null)
        {
            m_clonedMaterial.SetColor("_TintColor", color);
        }
	}
}
