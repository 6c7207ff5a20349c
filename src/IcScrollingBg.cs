using UnityEngine;

public class IcScrollingBg : MonoBehaviour
{
	UITexture m_texture;
	public float m_speed = 0.02f;
  
	// Use this for initialization
	void Start ()
	{
		m_texture = GetComponent<UITexture>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The offset grows with time: at 0.02 it moves one full texture width every 50 seconds.
		m_texture.uvRect = new Rect(m_speed * Time.time, 0, 1.0f, 1.0f);
	}
}
