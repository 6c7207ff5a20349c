/*
 * Wires four buttons to slots of a map item table. When the clicked slot holds an item, it
 * instantiates the item panel prefab as a child at z -10. Each button handler only records its
 * slot index and then runs the shared display check, so m_index holds the last button clicked.
 */
using UnityEngine;

public class IcShowItemUI : MonoBehaviour {
    /// <summary>
    /// 属性点击显示的面板
    /// </summary>
    [SerializeField]
    GameObject m_itemShowPanel;
    /// <summary>
    /// 地图对应物品属性
    /// </summary>
	CIsItem[] m_mapItems = new CIsItem[4];

    /// <summary>
    /// 按钮对应不同属性
    /// </summary>
    [SerializeField]
    GameObject[] m_itemButtons = new GameObject[4];

    /// <summary>
    /// Stays -1 until a button is clicked; TriggerItemButton returns early for negative values.
    /// </summary>
    int m_index = -1;

    // Use this for initialization
    void Start() {
    	InitButtons();
    }

    /// <summary>
    /// 更新地图物品信息
    /// </summary>
    public void UpdateCurrentMapInfo(IcMapSetting mapSetting) { }

    /// <summary>
    /// 初始化buttons
    /// </summary>
    void InitButtons() {
        // If any of the four button references is unassigned, none of the buttons gets a listener.
        for (int i = 0; i < 4; ++i) {
            if (m_itemButtons[i] == null) {
                return;
            }
        }
        // Each of the four buttons gets its own handler.
        UIEventListener.Get(m_itemButtons[0]).onClick = TriggerItemButton01;
        UIEventListener.Get(m_itemButtons[1]).onClick = TriggerItemButton02;
        UIEventListener.Get(m_itemButtons[2]).onClick = TriggerItemButton03;
        UIEventListener.Get(m_itemButtons[3]).onClick = TriggerItemButton04;
    }

    void TriggerItemButton01(GameObject go) {
        m_index = 0;
        TriggerItemButton();
    }
    void TriggerItemButton02(GameObject go) {
        m_index = 1;
        TriggerItemButton();
    }
    void TriggerItemButton03(GameObject go) {
        m_index = 2;
        TriggerItemButton();
    }
    void TriggerItemButton04(GameObject go) {
        m_index = 3;
        TriggerItemButton();
    }

    /// <summary>
    /// 显示当前地图物品的属性面板
    /// </summary>
    void TriggerItemButton() {
        if (m_index < 0 || m_index > 4) {
            return;
        }
        // A slot left null in m_mapItems makes its button click do nothing.
        if (m_mapItems[m_index] != null) {
            if (m_itemShowPanel != null) {
                GameObject itemShowObj = CUtil.AddChild(gameObject, m_itemShowPanel);
                itemShowObj.transform.localPosition = new Vector3(0, 0, -10);
            }
        }
    }
}
