/*
 * Shows an exchange activity panel: Awake loads the background and calls Open, which formats the
 * activity time from static start and end times and builds one IcExchangeList row per entry of the
 * static dataList. SetTiem updates the remaining-time label while isday is false, which Open sets
 * only when more than zero but at most one day remains.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One exchange entry: result item id and count, plus up to four material id and count pairs in
/// parallel arrays.
/// </summary>
public class ExchangeData
{
    public int m_iTiemNum;
    public int m_iTiemID;
    public int m_bForever;
    public int[] m_iMaterialTiemID = new int[4];
    public int[] m_iMaterialNum = new int[4];

}

public class IcExchange : MonoBehaviour
{
    public bool iskaifang=true;

    [SerializeField]
    private IcExchangeList m_ExchangPreset=null;

    [SerializeField]
    private UIGrid m_grid = null;

	
	[SerializeField]
    private UITexture m_texture = null;
	
	bool m_bloadingBgUpdate=false;

    [SerializeField]
    private UILabel[] m_labe = new UILabel[3];
	/// <summary>
	/// A value of -1 leaves the matching label empty in Open.
	/// </summary>
	public static int m_lJiZiTimeEnd=0;
	public static int m_lKaShiTimeEnd=0;
    public static List<ExchangeData> dataList = new List<ExchangeData>();
	
	private bool isday=true;

    private List<IcExchangeList> m_ExchangObj = new List<IcExchangeList>();

    private static IcExchange instance = null;
    public static IcExchange Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
		string FilePath5 = "uipic/Active/bg_024";
		m_bloadingBgUpdate =MyTxtResources.GetTmpPic(FilePath5, m_texture);

		transform.FindChild("bg/label 9").GetComponent<UILabel>().text = Language.Get("IcWelfare_Collection");

        Open();
		
    }
	
    public void Open()
    {
		if(m_lKaShiTimeEnd ==-1)
		{
			m_labe[1].text =string.Empty;
		}else
		{
			m_labe[1].text = string.Format("{0}:{1}--{2}",Language.Get("Text_ActivityTime"),CUtil.GetStringSystemTime(m_lKaShiTimeEnd),CUtil.GetStringSystemTime(m_lJiZiTimeEnd));
		}
		m_labe[2].text = Language.Get("EXCHANGE_RULE");

        // Seconds left; above one day they are shown as whole days, so 200000 seconds reads as 2.
        int tempTime = m_lJiZiTimeEnd - CGameWorld.GetApp().serverTime;


        if (tempTime > 60 * 60 * 24)
        {
            m_labe[0].text = string.Format(Language.Get("Tips_LastDay"), tempTime / 60 / 60 / 24);
            isday = true;
        }
        else
        {
	        if(m_lJiZiTimeEnd == -1)
	        {
		        m_labe[0].text =string.Empty;
		        isday =true;
	        }else
		    if (tempTime < 0)
		    {
			
			    // Once the end time has passed, iskaifang is cleared.
			    iskaifang = false;
                isday = true;
		    }
        
            else
            {
                isday = false;
            }
        }

        if (dataList == null)
            return;
		// Rows are reused and new ones added only when the list is longer than before.
		for (int i = 0; i < dataList.Count; i++)
		{
            if (i >= m_ExchangObj.Count)
            {
                m_ExchangObj.Add(AddIcon(m_grid.transform, m_ExchangPreset.gameObject).GetComponent<IcExchangeList>());
            }
            m_ExchangObj[i].Valuation(dataList[i], i);
		}

    }

	/// <summary>
	/// Counts down on each call and switches to the end message once no time is left.
	/// </summary>
	public void SetTiem()
	{
		if(isday==false)
		{
			int tempTime = m_lJiZiTimeEnd - CGameWorld.GetApp().serverTime;
			if(tempTime<=0)
			{
				 isday =true;
				 m_labe[0].text = Language.Get("Tips_ActivityEnd");
				 return;
			}
			m_labe[0].text = string.Format("{0}:{1}",Language.Get("StillRemain"), CUtil.GetFromTimeNum(tempTime, false));
		}
	}
	void OnDestroy()
	{
		if(m_texture!=null)
		{
			// Only a texture whose load flag is false is unloaded.
			if(m_bloadingBgUpdate==false)
			{
				Resources.UnloadAsset(m_texture.mainTexture);
			}
			m_texture.mainTexture = null;
			m_texture = null;
		}
	}

    /// <summary>
    /// The copy is parented, given unit scale and zero local position, and activated.
    /// </summary>
    private GameObject AddIcon(Transform paren, GameObject obj)
    {
        GameObject go = Instantiate(obj);
        go.transform.parent = paren.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);

        return go;
    }
}
