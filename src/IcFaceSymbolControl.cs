/*
 * Clicking this object opens a panel of face symbols built from the sprites of m_atlas, one button
 * per two-character key found after the first 'f' in a sprite name. The grid is built only once.
 * _list is set after the first build, so later clicks just show faceParent again. CloseFaceSymbol
 * hides the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 表情符号界面控制
/// </summary>
public class IcFaceSymbolControl : MonoBehaviour
{
    public IcRichText richText = null;//富文本背包中表情符号
    public GameObject faceParent = null;

    [SerializeField]
    private UIAtlas m_atlas = null;

    List<UISpriteData> _list = null;

    void OnClick()
    {
        if (m_atlas != null)
        {
            ShowFaceSymple(m_atlas);
        }
    }

    void ShowFaceSymple(UIAtlas faceAtlas)
    {
        if (faceParent != null)
            NGUITools.SetActive(faceParent,true);

        // Once set, _list stops a rebuild, so sprites added on the first click are reused rather
        // than duplicated.
        if (_list != null)
            return;

        Dictionary<string, string> group = new Dictionary<string, string>();
        List<UISpriteData> list = faceAtlas.spriteList;
        foreach (UISpriteData data in list)
        {
            // The key is the two characters after the first 'f': "f01_2" gives index 0 and key
            // "01", and only the first sprite met for each key is kept. A name without 'f' uses
            // its first two characters. A name too short for index+3 characters makes Substring
            // throw.
            int index = data.name.IndexOf('f');
            string key = data.name.Substring(index + 1, 2);

            if (group.ContainsKey(key) == false)
                group.Add(key, data.name);
        }

        _list = list;

        int count = 0;
        foreach (string name in group.Values)
        {
            if (faceParent == null)
                break;

            if (name == "f16")
                continue;

            UISprite sprite = NGUITools.AddSprite(faceParent, faceAtlas, name);
            sprite.MakePixelPerfect();
            sprite.pivot = UIWidget.Pivot.TopLeft;
            // Five icons per row, 50 units apart: count 7 gives x = 100, y = -50.
            sprite.transform.localPosition = new Vector3(50 * (count % 5), -50 * (count / 5), -1);
            sprite.gameObject.AddComponent<UIButtonColor>();
            sprite.gameObject.AddComponent<UIDragScrollView>();
            sprite.gameObject.AddComponent<IcInsertFaceSymbol>();
            sprite.name = name;

            BoxCollider bc = sprite.gameObject.AddComponent<BoxCollider>();
            // Dividing by the sprite's local scale keeps each collider a 50×50 square in parent
            // space. The center shifts it right and down so it covers the icon from its top-left
            // pivot.
            bc.size = new Vector3(50f / sprite.transform.localScale.x, 50f / sprite.transform.localScale.y, 0f);
            bc.center = new Vector3(bc.size.x * 0.5f, -bc.size.y * 0.5f,-5);
            count++;
        }
    }

    public void CloseFaceSymbol()
    {
        if (faceParent != null)
            NGUITools.SetActive(faceParent, false);
    }

	void SetFaceMessage(GameObject go)
	{
		CloseFaceSymbol();
	}

}
