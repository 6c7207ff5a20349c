/*
 * Shows the guild battle rules as four pages of type BtnShijian, picked by four tab buttons or by
 * two arrow buttons that step through the pages and wrap around. ShowLab fills the title and
 * localized body text and swaps each tab's sprite to mark the selected page. Awake hooks the
 * listeners, and Start then opens the first tab.
 */
using UnityEngine;

public class IcGuildRegulation : MonoBehaviour {
	public const int MAX_BTNSHIJIAN = 4;
	[SerializeField]
	private GameObject m_oCloseBtn;
	[SerializeField]
	private UnityEngine.GameObject[] m_mainBtn = new GameObject[MAX_BTNSHIJIAN];
	[SerializeField]
	private UnityEngine.GameObject[] m_changeBtn = new GameObject[2];
	//左右两边箭头

	[SerializeField]
	private UILabel m_titleLab;
	[SerializeField]
	private UILabel m_neirongLab;

	public BtnShijian NowBtn = BtnShijian.NONE;
	// Use this for initialization
	void Awake () 
	{
		for(int i = 0;i < MAX_BTNSHIJIAN;++i)
		{
			UIEventListener.Get(m_mainBtn[i],i).onClickIndex += MainClick;
		}
		for(int j = 0;j < 2;++j)
		{
			UIEventListener.Get(m_changeBtn[j],j).onClickIndex += ChangeBtnClick;
		}
		UIEventListener.Get(m_oCloseBtn,-1).onClick += closeClick;
	}

	void MainClick(GameObject go,int index)
	{
		if(go == null)
			return;
		if(index < 0)
		   	return; 

		BtnShijian tindex = (BtnShijian)(index);
		// Clicking the tab that is already shown does nothing, so ShowLab runs only when the page
		// actually changes.
		if(NowBtn == tindex)
		{
			return;
		}
		NowBtn = tindex;
		ShowLab(NowBtn);
	}
	
	void ChangeBtnClick(GameObject go,int index)
	{
		if(go == null)
			return;
		if(index < 0)
			return;
		if(index == 0)
		{
			// Index 0 is the left arrow and steps back, and any other index steps forward; the two
			// checks below wrap the page around, so stepping forward from ZHANDOUJIESU lands on
			// GAIKUANG.
			NowBtn -=1;
		}
		else
		{
			NowBtn +=1;
		}

		if(NowBtn >= BtnShijian.ZHANDOUJIESU + 1)
		{
			NowBtn = BtnShijian.GAIKUANG;
		}
		if((int)NowBtn < 0)
		{
			NowBtn = BtnShijian.ZHANDOUJIESU;
		}
		ShowLab(NowBtn);
	}

	void closeClick(GameObject go)
	{
		if(go == null)
			return;

		if (IcGuildFight.Instance != null)
			IcGuildFight.Instance.ClearClassifyPanel();
	}

	void ShowLab(BtnShijian btnshijian)
	{
		string titlestr = string.Empty;
		string neirongstr = string.Empty;
		switch(btnshijian)
		{
			case BtnShijian.GAIKUANG:
			titlestr = "概况";
				break;
			case BtnShijian.ZHUNBEIRI:
			titlestr = "准备日";
				break;
			case BtnShijian.ZHANDOURI:
			titlestr = "战斗日";
				break;
			case BtnShijian.ZHANDOUJIESU:
			titlestr = "战斗结束";
				break;
			default:
				break;
		}
		m_titleLab.text = titlestr;
		int taindex = (int)btnshijian + 1;
		// The key number is the enum value plus one, so a page whose value is 2 reads
		// GUILDFIGHT_RULE_3.
		neirongstr = Language.Get("GUILDFIGHT_RULE_" + taindex.ToString());
		m_neirongLab.text = neirongstr;

		for(int i = 0;i < MAX_BTNSHIJIAN;++i)
		{
			if(i == (int)btnshijian)
			{
				// The selected tab uses a sprite named by its one-based number, such as "1", and
				// the others use the same number with a trailing dash, such as "1-".
				string str = string.Format("{0}",(i + 1));
	             
				m_mainBtn[i].GetComponent<UISprite>().spriteName = str;
			}
			else
			{
				string str = string.Format("{0}-",(i + 1));
				m_mainBtn[i].GetComponent<UISprite>().spriteName = str;
			}

		}
	}

	// Use this for initialization
	void Start () 
	{
		MainClick(m_mainBtn[0],0);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
