/*
 * Makes this object's sprite blink by tweening its alpha between 1 and 0 with iTween, each leg
 * lasting m_twinkTime. Init(true) starts a fade from 1 to 0. Each completion starts the next leg
 * in the opposite direction. Init(false) stops the tweens and leaves alpha where it was.
 */
using UnityEngine;
using System.Collections;

public class IcToolsTwinkling : MonoBehaviour {

    public float m_twinkTime = 0.5f; // 闪烁时间

    private Color m_color;  // 颜色值
    private float m_alpha;
    private float m_val;
	public void Init(bool isShow) 
	{
        if (isShow)
        {
            SetTwinklingValue(1, 0);
        }
        else
        {
            // iTween.Stop(gameObject) stops only the tweens on this object.
            iTween.Stop(gameObject);
        }
	}
    // 颜色渐变
    private void SetTwinklingValue(float fro,float to)
    {
        Hashtable hasTable = new Hashtable();
        hasTable.Add("time", m_twinkTime);
        hasTable.Add("from",fro);
        hasTable.Add("to",to);        
        hasTable.Add("oncomplete", "ItweenColorFinished");
        hasTable.Add("onupdate", "OnUpdate");
        iTween.ValueTo(gameObject, hasTable);
    }
    void OnUpdate(float val)
    {
        m_color = new Color(1, 1, 1, val);
        GetComponent<UISprite>().color = m_color;
    }
    void ItweenColorFinished()
    {
        iTween.Stop(gameObject);
        m_alpha = 0;
        m_val = GetComponent<UISprite>().color.a;
        // Approximately treats an alpha that ended near 0 as 0, so the next leg turns upward to 1.
        if (Mathf.Approximately(m_alpha,m_val))  // float 比较
        {
            SetTwinklingValue(m_val, 1);
        }
        else
        {
            SetTwinklingValue(m_val,m_alpha);
        }
    }
}
