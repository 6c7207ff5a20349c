using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcShowFpsUI : MonoBehaviour
{
	/// <summary>
	/// Start text position.
	/// </summary>
	public Rect startRect = new Rect(10, 10, 75, 50); 	// The rect the window is initially displayed at.

	/// <summary>
	/// Whether the FPS should be color coded or not.
	/// </summary>
	public bool updateColor = true;
	/// <summary>
	/// Allow the position to be dragged.
	/// </summary>
	public bool allowDrag = true;

	/// <summary>
	/// How often should the FPS update be ideally?
	/// </summary>
	public float frequency = 0.5f;

	/// <summary>
	/// Number of decimal places shown in the FPS.
	/// </summary>
	public int nbDecimal = 1;
	
	/// <summary>
	/// Sums instantaneous fps values (timeScale/deltaTime), which are averaged when the coroutine
	/// runs.
	/// </summary>
	private float accum = 0; 				// FPS accumulated over the interval
	private int frames = 0; 					// Frames drawn over the interval
	private Color color = Color.white; 		// The color of the GUI, depending of the FPS ( R < 15, Y < 25, G >= 25 )
	private string sFPS = string.Empty;			// The fps formatted into a string.
	private GUIStyle style;					// The style the text will be displayed at, based en startRect.

 	public UILabel m_labfps;
	public UILabel m_lableicun;

	public void Start()
	{
        if (m_labfps == null)
        {
            return;
        }


	   // The coroutine starts only when a label is set, so it can write to m_labfps without a null
	   // check.
	   StartCoroutine(FPS());
	}
	
	public void Update()
	{
		accum += Time.timeScale/Time.deltaTime;
		++frames;
	}

	IEnumerator FPS() 
	{
	    for(;;)
	    {
		    // Update the FPS
		    float fps = accum/frames;
		    sFPS = fps.ToString("f"+Mathf.Clamp(nbDecimal, 0, 10));

		    //Update the color
		    color = (fps >= 25)?Color.green:((fps >= 15)?Color.yellow:Color.red);
            color.a = .5f;

		    accum = 0.0f;
		    frames = 0;

		    m_labfps.text= this.sFPS + " FPS";
			m_labfps.color = color;

			// Refreshes every frequency seconds; both counters were cleared above, so each reading
			// covers only the last interval.
			yield return new WaitForSeconds(frequency);
		}
	}
}
