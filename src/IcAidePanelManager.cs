/*
 * Runs a panel of up to four aide buttons and a close button. Each aide button reports its array
 * index to TriggerButtons, and that index is cast to EAideType. A valid click moves a shared
 * highlight sprite onto the clicked button and clears the category container before reading that
 * index's list from the item manager. Start wires the listeners first and then selects slot 0.
 * Closing removes the panel and turns the map window back on.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcAidePanelManager : MonoBehaviour
{
	/// <summary>
	/// Bounds the m_allAides slots and the indices that SetCategoryInfo accepts.
	/// </summary>
	private const int MAX_AIDE_NUM = 4;

	[SerializeField]
	private GameObject m_closeButton;

	[SerializeField]
	private UISprite m_buttonEffect;

	[SerializeField]
	private GameObject m_categoryParent;

	[SerializeField]
	private GameObject m_aidePrefab;

	[SerializeField]
	private UIGrid m_grid;

	[SerializeField]
	private GameObject[] m_allAides = new GameObject[MAX_AIDE_NUM];

	private void Start()
	{
		InitButtons();
		// Slot 0 is selected by default once listeners exist; an empty slot 0 leaves nothing
		// selected.
		GameObject gameObject = m_allAides[0];
		if (gameObject != null)
		{
			TriggerButtons(gameObject, 0);
		}
	}

	private void InitButtons()
	{
		for (int i = 0; i < MAX_AIDE_NUM; i++)
		{
			if (m_allAides[i] != null)
			{
				// The slot index is registered as the click index, so slot order must line up with
				// the EAideType values cast in TriggerButtons.
				UIEventListener.Get(m_allAides[i], i).onClickIndex += TriggerButtons;
			}
		}
		if (m_closeButton != null)
		{
			// Plain assignment replaces any earlier onClick handler on the close button, unlike
			// the += used for the aide slots.
			UIEventListener.Get(m_closeButton, -1).onClick = TriggerCloseButton;
		}
	}

	private void OnDestroy()
	{
		for (int i = 0; i < MAX_AIDE_NUM; i++)
		{
			if (m_allAides[i] != null)
			{
				UIEventListener.Get(m_allAides[i], i).onClickIndex -= TriggerButtons;
			}
		}
	}

	private void TriggerButtons(GameObject go, int iIndex)
	{
		EAideType eAideType = (EAideType)iIndex;
		// Indices outside the four listed enum values fall through and change nothing.
		switch (eAideType)
		{
		case EAideType.EAT_ViaExp:
		case EAideType.EAT_ViaFight:
		case EAideType.EAT_ViaGold:
		case EAideType.EAT_ViaEquip:
			SetEffect(iIndex);
			SetCategoryInfo(iIndex);
			break;
		}
	}

	private void SetEffect(int iIndex)
	{
		GameObject gameObject = m_allAides[iIndex];
		if (gameObject != null && m_buttonEffect != null)
		{
			// Reparenting makes the highlight follow the clicked button, and the local position
			// below is measured from that button.
			m_buttonEffect.cachedTransform.parent = gameObject.transform;
			m_buttonEffect.cachedTransform.localPosition = new Vector3(59f, 0f, 0f);
		}
	}

	private void SetCategoryInfo(int iIndex)
	{
		if (m_categoryParent == null || m_aidePrefab == null)
		{
			return;
		}
		if (iIndex < 0 || iIndex >= MAX_AIDE_NUM)
		{
			return;
		}
		// Children from the previously shown category are removed before the new list is read.
		CUtil.DeleteAllChildren(m_categoryParent);
		List<stAideInfo> categoryAides = CGameWorld.GetItemManager().GetCategoryAides(iIndex);
		int i = 0;
		for (int count = categoryAides.Count; i < count; i++)
		{
		}
		if (m_grid != null)
		{
			m_grid.enabled = true;
		}
	}

	private void TriggerCloseButton(GameObject go)
	{
		IcCommonUIManager.Instance.DeleteWindow("aidepanel", true);
		// Restores the current map-type window after this panel's window is deleted.
		IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), bState: true);
	}
}
