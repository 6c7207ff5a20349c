/*
 * Fills up to three award slots from a ZajinhuaAwarddate record and shows or hides each slot's
 * icon object. Each slot is built once from the item slot prefab under its icon object and is
 * reused on later calls. An award value of 0 hides the slot, values 1 to 9 are shown as award
 * types, and other values are looked up as items. After filling, the parent UIGrid is enabled 0.1
 * seconds later.
 */
using UnityEngine;

/// <summary>
/// 奖励信息界面
/// </summary>
public class CAwardDate : MonoBehaviour
{
    public const int MAX_AWARD = 3;
    /// <summary>
    /// Awake sets this, so it holds the most recently awoken component.
    /// </summary>
    public static CAwardDate Instance = null;
    private void Awake()
    {
        CAwardDate.Instance = this;
    }

    public UILabel m_AwardName = null;
    public GameObject m_ZeZhao;
    public int m_AwardID;
	[SerializeField] private GameObject[] m_AwardIcon = new GameObject[MAX_AWARD];
	[SerializeField] private UILabel[] m_AwardNum = new UILabel[MAX_AWARD];
	[SerializeField] private GameObject m_parent;
    private IcSlot[] Award = new IcSlot[MAX_AWARD];
    public IcGuildDataManage.ZajinhuaAwarddate m_pdate;

    private GameObject m_AwardPrefab;

    void Start()
    {
    }

    public void getAwardInfo(IcGuildDataManage.ZajinhuaAwarddate pdate)
    {
        if (pdate == null)
        {
            return;
        }
        if (m_AwardPrefab == null)
        {
            // The prefab is fetched once and kept for all later calls.
            m_AwardPrefab = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        }

        m_pdate = pdate;
        m_AwardID = pdate.m_iId;
        // The record's icon and count arrays are read at indices 0 to MAX_AWARD-1, so each needs
        // at least three entries.
        for (int i = 0; i < MAX_AWARD; i++)
        {
            if (Award[i] == null)
            {
				GameObject slotobj = CUtil.AddChild(m_AwardIcon[i], m_AwardPrefab);
                Award[i] = slotobj.GetComponent<IcSlot>();
            }
			
			if (pdate.m_AwardItemIcon[i] == 0)
            {
				m_AwardIcon[i].SetActive(false);
            }
            else
            {
				m_AwardIcon[i].SetActive(true);
                // For example, a value of 3 is cast to EAwardType 3 and shown with its count, and
                // continue skips the label reset below.
                if (pdate.m_AwardItemIcon[i] > 0 && pdate.m_AwardItemIcon[i] < 10)
                {
                    Award[i].SetAwardSlot((EAwardType)pdate.m_AwardItemIcon[i], pdate.m_AwardItemNum[i]);
                    continue;
                }

                // Negative values and values of 10 or more come here. If no item is found or
                // creation fails, the slot keeps whatever it showed before.
                CIsItem item = CGameWorld.GetItemManager().Search(pdate.m_AwardItemIcon[i]);
                if (item != null)
                {
                    CIsObject pInfo = new CIsObject();
                    if (pInfo.BCreateCIsObject(item, 1))
                    {
                        Award[i].ServedObj = pInfo;
                        Award[i].Num = pdate.m_AwardItemNum[i];
                    }
                }
                m_AwardNum[i].text = string.Empty;
            }
            
        }

        // SetGrid is invoked by its name string, so renaming that method stops the grid from being
        // enabled.
        Invoke("SetGrid", 0.1f);
		
    }

	private void SetGrid()
	{
		m_parent.GetComponent<UIGrid>().enabled = true;
	}

    void Update()
    {

    }
}
