/*
 * Lists every guild dungeon as a row built from a prefab, with one IcGuildFuBenItemUI per dungeon
 * index, and hooks up the close and rule buttons. Start wires the buttons, fills the rows and
 * hides the boss-info panel. Clicking fight on a row reaches that panel through the guild panel
 * manager. OnDestroy removes the handlers that InitButtons added.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcGuildFuBenUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_closeButton;
    [SerializeField]
    private GameObject m_ruleBtn;
    [SerializeField]
    private GameObject m_fuBenParent;
    [SerializeField]
    private GameObject m_fubenPrefab;
    [SerializeField]
    private UIGrid m_grid;

    public List<stGuildFuBenData> m_allGuildFuBen = new List<stGuildFuBenData>();//公会副本列表

    private List<IcGuildFuBenItemUI> m_allIcGuildItem = new List<IcGuildFuBenItemUI>();

	public  CInterFubenBossInfo  m_InterFubenBossInfo;

    private void Start()
    {
        InitButtons();
        InitInfo();
		// The boss-info panel is hidden at start without a null check, so it has to be assigned.
		m_InterFubenBossInfo.gameObject.SetActive(false);
    }

    //特别注意，释放UI必须清理掉hash表里面的值
    private void OnDestroy()
    {
        if (m_closeButton != null)
        {
            // Removes exactly the handlers added in InitButtons, using the same null guards.
            UIEventListener.Get(m_closeButton).onClick -= TriggerCloseButton;
        }
        if (m_ruleBtn != null)
        {
            UIEventListener.Get(m_ruleBtn).onClick -= TriggerRuleButton;
        }
        m_allGuildFuBen = null;
        m_allIcGuildItem = null;
    }

    private void InitButtons()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick += TriggerCloseButton;
        }
        if (m_ruleBtn != null)
        {
            UIEventListener.Get(m_ruleBtn).onClick += TriggerRuleButton;
        }
    }

    private void TriggerCloseButton(GameObject go)
    {
        // The panel destroys itself first and then clears the mask through the guild panel
        // manager.
        CUtil.Destroy(gameObject);
		if(IcCommonUIManager.Instance.MyGuildPanelManage != null)
		{
			IcCommonUIManager.Instance.MyGuildPanelManage.SetZheZhao(false);
		}	

    }

    private void TriggerRuleButton(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        string strPath = string.Format("otherdata/lua/rule/{0}", 26);
        IcLuaEngine.ExecLuaFile(strPath);
    }

    //初始化信息
    public void InitInfo()
    {
        if (m_fuBenParent == null || m_fubenPrefab == null)
        {
            return;
        }
        // The dungeon list is fetched again on every call, and its count decides whether rows are
        // reused or created.
        m_allGuildFuBen = CGameWorld.GetGuildDataManage().GetAllGuildFuBen();
        int iItemCount = m_allIcGuildItem.Count;
        int iFubenCount = m_allGuildFuBen.Count;
        if (iItemCount < 0 || iFubenCount < 0)
        {
            return;
        }
        // When there are at least as many rows as dungeons, existing rows are refilled in place
        // and any extra rows keep their old content. Otherwise a new row is created for each
        // dungeon and appended. Row position i is the dungeon index given to SetInfo.
        if (iItemCount >= iFubenCount)
        {
            for (int i = 0; i < m_allGuildFuBen.Count; i++)
            {
                m_allIcGuildItem[i].SetInfo(i);
            }
        }
        else
        {
            for (int i = 0; i < m_allGuildFuBen.Count; i++)
            {
                GameObject go = CUtil.AddChild(m_fuBenParent, m_fubenPrefab);
                IcGuildFuBenItemUI item = go.GetComponent<IcGuildFuBenItemUI>();
                if (item != null)
                {
                    item.SetInfo(i);
                }
                m_allIcGuildItem.Add(item);
            }
        }
        if (m_grid != null)
        {
            m_grid.enabled = true;
        }
    }
}
