/*
 * Shows a row of up to seven star objects by activating the first iStar entries of m_oStars and
 * hiding the rest, then has the optional UIGrid lay out the visible ones again.
 */
using UnityEngine;

public class Cstars : MonoBehaviour {

    public const int MAX_STAR_NUM = 7;
	public const int MAX_WIDTH = 20;
	public UIGrid m_grid;
    public GameObject[] m_oStars = new GameObject[7];
	// Use this for initialization
	void Start () 
    {
	
	}

    public void ShowStars(int iStar)
    {
        // Only slot 0 is checked for null, but the loop below calls SetActive on all seven slots,
        // so every slot must be assigned; a count outside 0..7 changes nothing.
        if (m_oStars[0] == null)
        {
            return;
        }
        if (iStar < 0 || iStar > MAX_STAR_NUM)
        {
            return;
        }
        for (int i = 0; i < MAX_STAR_NUM; i++)
        {
            if (i < iStar)
            {
                m_oStars[i].SetActive(true);
            }
            else
            {
                m_oStars[i].SetActive(false);
            }
        }
        if (m_grid != null)
        {
            m_grid.enabled = true;
            m_grid.Reposition();
        }
    }

	public void ShowStarsChangeGrid(int iStar)
	{
		if (m_oStars[0] == null)
		{
			return;
		}
		if (iStar < 0 || iStar > MAX_STAR_NUM)
		{
			return;
		}
		for (int i = 0; i < MAX_STAR_NUM; i++)
		{
			if (i < iStar)
			{
				m_oStars[i].SetActive(true);
			}
			else
			{
				m_oStars[i].SetActive(false);
			}
		}
		if (m_grid != null)
		{
			int iTemp = iStar;
			if(iTemp == 0)
			{
				iTemp = 1;
			}
			// Cells narrow by 2 for each star past the first: 1 star gives 20, 4 gives 14 and 7
			// gives 8. A count of zero is treated as one, so the width stays 20.
			m_grid.cellWidth = MAX_WIDTH - (iTemp-1)*2;
			m_grid.enabled = true;
			m_grid.Reposition();
		}
	}

	// Update is called once per frame
	void Update () 
    {
	    
	}
}
