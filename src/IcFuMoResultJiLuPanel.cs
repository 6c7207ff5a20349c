/*
 * Shows the result history as a grid of IcFuMoPkJiLuItem children built from the PK data manager's
 * list, plus a rule text that two tab buttons toggle against that grid. Awake wires each assigned
 * button to OnTriggerBtnEvent with its Btn_Type index and runs a Lua rule file. SetRuleConent sets
 * the rule text. UpdateInfo rebuilds the grid on every call and then selects the first tab. The
 * close and background buttons hide the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcFuMoResultJiLuPanel : MonoBehaviour
{
    private enum Btn_Type
    {
        Btn_ZouShi=0,
        Btn_Rule,
        Btn_Close,
        Btn_blackBg,
        Btn_Max,
    };

    /// <summary>
    /// Grid cell spacing; UpdateInfo lays items out five per row, with rows going downward.
    /// </summary>
    private const int SPACE_POS_X = 150;
    private const int SPACE_POS_Y = 60;

    [SerializeField]
    private UILabel m_ruleContentLabel;
    [SerializeField]
    private GameObject m_jiLuListParent;
    [SerializeField]
    private GameObject m_jiLuListChild;
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[(int)Btn_Type.Btn_Max];

    private string RuleContent
    {
        set
        {
            if(null != m_ruleContentLabel)
            {
                m_ruleContentLabel.text = value;
            }
        }
    }

    private bool RuleContentActive
    {
        set
        {
            if(null != m_ruleContentLabel)
            {
                m_ruleContentLabel.enabled = value;
            }
        }
    }

    void Awake()
    {
        for(int i = 0; i < (int)Btn_Type.Btn_Max; ++i)
        {
            if(null != m_allButtons[i])
            {
                // The slot index is registered with the listener so the shared handler can tell
                // which button fired.
                UIEventListener.Get(m_allButtons[i],i).onClickIndex += OnTriggerBtnEvent;
            }
        }

        string fileName = string.Format("otherdata/lua/rule/{0}",(int)ERuleType.ERT_FuMoPao);
        IcLuaEngine.ExecLuaFile(fileName);
    }

    public void SetRuleConent(string strContent)
    {
        RuleContent = strContent;
    }

    public void UpdateInfo()
    {
        gameObject.SetActive(true);
        List<IcFuMoPkReslutJiLuData> resultJilulist =  CGameWorld.GetFuMoPKDataManager().m_listPKResultJiLu;
        // Existing children are removed first, so repeated calls do not stack duplicate entries.
        CUtil.DeleteAllChildren(m_jiLuListParent);
        for(int i = 0; i < resultJilulist.Count; ++i)
        {
            if (resultJilulist[i] == null)
            {
                // A null record ends the list; records after it are not shown.
                break;
            }
            GameObject obj = CUtil.AddChild(m_jiLuListParent,m_jiLuListChild);
            // Only the last record in the list is flagged as new.
            obj.GetComponent<IcFuMoPkJiLuItem>().UpdateInfo(resultJilulist[i],i == resultJilulist.Count-1);
            // Column is i % 5 and row is i / 5; for example, i = 7 gives column 2, row 1, so the
            // position is (300, -60, 0).
            obj.transform.localPosition = new Vector3(SPACE_POS_X * (i % 5),-SPACE_POS_Y*(i /5),0.0f);
        }
        // Selects the first tab, so after each refresh the grid is visible and the rule text is
        // hidden.
        OnTriggerBtnEvent(null,0);
    }

    private void OnTriggerBtnEvent(GameObject btn, int iIndex)
    {
        Btn_Type btnType = (Btn_Type)iIndex;
        switch(btnType)
        {
            case Btn_Type.Btn_ZouShi:
                {
                    m_jiLuListParent.SetActive(true);
                    RuleContentActive = false;
                    SetBtnEffect(iIndex);
                }
                break;
            case Btn_Type.Btn_Rule:
                {
                    RuleContentActive = true;
                    m_jiLuListParent.SetActive(false);
                    SetBtnEffect(iIndex);
                }
                 break;
            case Btn_Type.Btn_Close:
            case Btn_Type.Btn_blackBg:
                {
                    gameObject.SetActive(false);
                } 
                break;
        }
    }

    private void SetBtnEffect(int index)
    {
        // Only the first two buttons, the two tabs, get the selected or unselected sprite.
        for(int i = 0; i < 2; ++i)
        {
            if (m_allButtons[i] != null )
            {
                m_allButtons[i].GetComponent<UISprite>().spriteName = (index == i)?"icon_004":"icon_005";
            }
        }
    }
}
