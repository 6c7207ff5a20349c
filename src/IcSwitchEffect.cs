/*
 * Moves one shared highlight sprite under whichever tab is selected and turns that tab's label
 * orange; InitializeTransform must run first, since SetSpriteParent does nothing until the sprite
 * is set.
 */
using UnityEngine;

/// <summary>
/// 切换标签换高亮脚本
/// </summary>
public class IcSwitchEffect : MonoBehaviour
{
	private Vector3 buttonDownPosition;
	private Vector3 buttonDownScale;
	private UISprite _buttonDownSprite;
	
	public void InitializeTransform(UISprite buttonDown)
	{
		_buttonDownSprite = buttonDown;
		buttonDownPosition = _buttonDownSprite.transform.localPosition;
		buttonDownScale = _buttonDownSprite.transform.localScale;
	}
	
	//设置选中标签
	public void SetSpriteParent(Transform tr)
	{
		if (_buttonDownSprite == null)
		{
			return;
		}
		// The recorded local position and scale are applied again after reparenting, so the sprite
		// sits the same way on every tab.
		_buttonDownSprite.transform.parent = tr;
		_buttonDownSprite.transform.localPosition = buttonDownPosition;
		_buttonDownSprite.transform.localScale = buttonDownScale;
		var label = tr.GetComponentInChildren<UILabel>();
		if (label != null)
			label.color = new Color32(251, 163, 0, 255);		//选中标签字体颜色为橙色
	}
}
