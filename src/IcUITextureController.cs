/*
 * Crops a texture vertically through UITexture.uvRect so that a texture textureWidth wide fits a
 * m_widgetWidth by m_widgetHeight widget without stretching. It runs in edit mode too and sets the
 * crop once, in Start.
 */
using UnityEngine;

//用于修正AVG下，UITexture变形问题
[ExecuteInEditMode]
public class IcUITextureController : MonoBehaviour
{
	public UITexture m_uiTexture;
	public int m_widgetWidth = 1136;
	public int m_widgetHeight = 640;
	public int textureWidth = 1024;

	void Start()
	{
		if (m_uiTexture == null)
			m_uiTexture = GetComponent<UITexture> ();
		UpdateUITextureUVRect ();
	}

	void Update()
	{
	}

	void UpdateWidthHeight()
	{
		if (m_uiTexture != null) 
		{
			m_uiTexture.width = m_widgetWidth;
			m_uiTexture.height = m_widgetHeight;	
		}
	}

	void UpdateUITextureUVRect()
	{
		if (m_uiTexture != null)
		{
			// With the defaults, 640 × (1024 / 1136) ≈ 576.9, and (1024 − 576.9) / 2048 ≈ 0.218,
			// so V runs from 0.218 to 0.782.
			float offsetV = (textureWidth - m_widgetHeight * (textureWidth / (float)m_widgetWidth)) / (textureWidth * 2);
			Rect uvRect= new Rect(0,0,1,1);
			uvRect.yMin = offsetV;
			uvRect.yMax = 1-offsetV;
			m_uiTexture.uvRect = uvRect;
		}
	}
}
