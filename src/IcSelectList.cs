/*
 * Builds a list of map buttons at startup, one for each map the scene manager returns. Each button
 * is assembled in code from a sliced background sprite, an optional label, a collider and NGUI
 * button components. It also gets an IcSelectMap holding the map id, so clicking it switches to
 * that map. Buttons are stacked vertically in the dictionary's enumeration order.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcSelectList : MonoBehaviour
{
	public UIAtlas mAtlas;
	public UIFont mFont;
	public string mSriteName;

	// Use this for initialization
	void Start ()
	{
        CreateAllServerButton();
    }

    private void CreateAllServerButton()
    {
        IcSceneManager sceneMng = CGameWorld.GetSceneManager();
        if (sceneMng == null)
        {
            return;
        }

        Dictionary<int, IcMapSetting> mapInfo = sceneMng.GetAllMap();
        if(mapInfo == null)
        {
            return;
        }

        // Position comes from enumeration order, not from the map id, so the dictionary's
        // iteration order sets the list order.
        int indexCount = 0;
        foreach(IcMapSetting map in mapInfo.Values)
        {
            // Both the button name and its label are the map name followed by its id; for example,
            // Town and 3 give Town3.
            CreateServerButton(map.name + map.id,indexCount ,map.id);
            ++indexCount;
        }

    }

    private void CreateServerButton(string name, int index, int id)
    {
        GameObject button = NGUITools.AddChild(gameObject);
        button.name = name;
        
        UISprite bg = NGUITools.AddWidget<UISprite>(button);
        bg.type = UIBasicSprite.Type.Sliced;
        bg.name = "Background";
        bg.atlas = mAtlas;
        bg.spriteName = mSriteName;
        bg.width = 300;
        bg.height = 40;
        bg.MakePixelPerfect();
        
        #region  
        if (mFont != null)
        {            
            UILabel lbl = NGUITools.AddWidget<UILabel>(button);
            lbl.bitmapFont = mFont;
            lbl.text = name;
            lbl.transform.localPosition = new Vector3(0.0f, 0.0f, -1);
            lbl.color = Color.white;
            lbl.overflowMethod = UILabel.Overflow.ResizeFreely;
        }
        #endregion

        BoxCollider col = button.AddComponent<BoxCollider>();
        col.center = new Vector3(0.0f, 0.0f, -1);
        // The collider takes the background's final size, so the whole sprite is clickable.
        col.size = new Vector3(bg.width,bg.height, 0);        
        
        
        button.AddComponent<UIButton>().tweenTarget = bg.gameObject;
        button.AddComponent<UIButtonScale>();
        button.AddComponent<UIButtonOffset>();
        button.AddComponent<UIPlaySound>();
        button.AddComponent<IcSelectMap>();
        button.AddComponent<UIDragScrollView>();

        // The vertical offset is 240 minus (index - 1) times the collider height; with a 40-high
        // collider, index 0 sits at 280, index 1 at 240 and index 2 at 200.
        button.transform.localPosition = new Vector3(0.0f, (240.0f - (index - 1) * button.GetComponentInChildren<BoxCollider>().size.y), 0.0f);
        
        IcSelectMap map = button.GetComponentInChildren<IcSelectMap>();
        if(map != null)
        {
            // The map id is set right after the component is added, so it is in place before any
            // click can reach OnClick.
            map.m_mapId = id;
        }
    }
}
