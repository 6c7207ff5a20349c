/*
 * A draggable button that follows the pointer while dragged, opens the WebpageUI window when
 * clicked, and hides itself at start when the NoticeBoard activity is not running.
 */
using UnityEngine;

public class IcStrategy : MonoBehaviour
{
	private void Start()
	{
		UIEventListener.Get(base.gameObject, -1).onDrag = Drags;
		UIEventListener.Get(base.gameObject, -1).onClickIndex += ButtonClick;
		if (!IcOpActivityData.HasActivity(eOperatingActivity.NoticeBoard))
		{
			base.gameObject.SetActive(false);
		}
	}

	private void Drags(GameObject go, Vector2 delta)
	{
		// The drag delta is ignored; the mouse position is mapped through the UI camera, so the
		// button centres on the pointer.
		Vector3 position = CGameWorld.GetSceneManager().GetUICamera().ScreenToWorldPoint(Input.mousePosition);
		base.gameObject.transform.position = position;
	}

	private void ButtonClick(GameObject go, int iIndex)
	{
		IcCommonUIManager.Instance.OpenWindow("WebpageUI", false, true);
	}
}
