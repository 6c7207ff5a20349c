/*
 * Result panel that shows one merit award slot, using the count held by the UI data manager. Start
 * first wires the return button and then builds the slot. Return goes back to the city, sets the
 * manager's FightDeadChoose to "myguildpanel" and resets the count to zero.
 */
using UnityEngine;

public class IcSingleSettlePanelUI : MonoBehaviour {
    [SerializeField]
    GameObject      m_returnButton      = null;         // 返回按钮
    [SerializeField]
    GameObject      m_slotParent        = null;         // Slot 的父结点
    [SerializeField]
    GameObject      m_slotPrefab        = null;         // slot预设
	void Start () {
        InitButtons();
        InitInfos();
	}

    /// <summary>
    /// 初始化按钮
    /// </summary>
    void InitButtons() {
        if (m_returnButton != null) {
            // Added with += and removed with -= in OnDestroy, so the handler does not outlive the
            // panel.
            UIEventListener.Get(m_returnButton).onClick += TriggerRetrunButton;
        }
    }



    /// <summary>
    /// 移除按钮事件
    /// </summary>
    void OnDestroy() {
        if (m_returnButton != null) {
            UIEventListener.Get(m_returnButton).onClick -= TriggerRetrunButton;
        }
    }

    /// <summary>
    /// 触发返回按钮操作
    /// </summary>
    /// <param name="go"></param>
    void TriggerRetrunButton(GameObject go) {
        CGameWorld.GetSceneManager().ReturnToCity();
        
        IcCommonUIManager.Instance.FightDeadChoose = "myguildpanel";

        // The count is reset only after InitInfos has already displayed it, so the next panel
        // shows zero unless the count is set again first.
        CGameWorld.GetUIDataManager().LuanZhangGongXianNum = 0;
    }

    void InitInfos() {
        if (m_slotParent == null || m_slotPrefab == null) {
            return;
        }

        GameObject pNewGo = CUtil.AddChild(m_slotParent, m_slotPrefab, false);
        IcSlot pSlot = pNewGo.GetComponent<IcSlot>();
        if (pSlot != null) {
            // The slot is built once in Start; later changes to the count are not reflected in
            // this slot.
            pSlot.SetAwardSlot(EAwardType.eAward_GongXian, CGameWorld.GetUIDataManager().LuanZhangGongXianNum, true);
            pSlot.IsEnable = false;
        }
    }
}
