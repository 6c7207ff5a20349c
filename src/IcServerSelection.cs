/*
 * Builds a column of server buttons at startup. Start loads the server list from PathPointFile
 * through a new AccountManager, and only if that succeeds adds one button per AccountData in list
 * order. Each button is a child GameObject with a sliced background sprite and, when mFont is set,
 * a black label. It also gets a box collider sized from the background scale and NGUI button,
 * scale, offset and sound components.
 */
using UnityEngine;

public class IcServerSelection : MonoBehaviour {
	
	public static string PathPointFile = "otherdata/config/serverlist";
	
	public UIFont mFont;
	
	public string mSriteName;
	
	void Start()
	{
		AccountManager accountMgr = new AccountManager();
		
		if(accountMgr.InitServerList(PathPointFile))
		{
			
			CreateAllServerButton(accountMgr.m_account);
		}
	}
	
	
	public void CreateAllServerButton(System.Collections.Generic.List<AccountData> data)
	{
		for(int i=0;i<data.Count;++i)
		{
			CreateServerButton(data[i].servername, i,data[i]);
		}
	}
	
	private void CreateServerButton(string name,int index,AccountData data)
	{
		GameObject obj = NGUITools.AddChild(this.gameObject);
		obj.name = name;
		
		UISprite background = NGUITools.AddWidget<UISprite>(obj);
		background.type = UIBasicSprite.Type.Sliced;
		background.name = "Background";
		UIAtlas atlas = CGameWorld.GetResources().GetAtlas("picData/fightUI/fightUI Atlas");
		background.atlas = atlas;
		background.transform.localScale = new Vector3(200, 40, 1);
		background.MakePixelPerfect();
		
		if(mFont != null)
		{
			UILabel beginLabel = NGUITools.AddWidget<UILabel>(obj);
			beginLabel.bitmapFont = mFont;
			beginLabel.text = name;
			beginLabel.transform.localScale = new Vector3(22, 22, 1);
			beginLabel.transform.localPosition = new Vector3(0, 0, -1);
			beginLabel.color = Color.black;
			beginLabel.MakePixelPerfect();
		}
		
		BoxCollider boxCollider = obj.AddComponent<BoxCollider>();
		boxCollider.center = new Vector3(0,0,-1);
		boxCollider.size = new Vector3(background.transform.localScale.x, background.transform.localScale.y, 0);
		
		obj.AddComponent<UIButton>().tweenTarget = background.gameObject;
		obj.AddComponent<UIButtonScale>();
		obj.AddComponent<UIButtonOffset>();
		// 添加一个按钮点击音效
		obj.AddComponent<UIPlaySound>();
		
		// Rows step down by the collider height h, with index 1 at y 120. If h is 40, index 0 sits
		// at 160, index 1 at 120 and index 2 at 80.
		obj.transform.localPosition = new Vector3(0, 120 - (index - 1) * (obj.GetComponentInChildren<BoxCollider>()).size.y, 0);
	}
}
