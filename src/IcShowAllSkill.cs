/*
 * Builds one skill button for each skill in the main role's skill container and lays them out in a
 * row under this object. Start builds the first row, and UpdateInfo destroys the tracked buttons
 * before building again. Awake sets the static Instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcShowAllSkill : MonoBehaviour {

    private static IcShowAllSkill instance = null;

    void Awake()
    {
        instance = this;
    }
    public static IcShowAllSkill Instance
    {
        get
        {
            return instance;
        }
    }
    void Start()
    {
        ShowAllSkillButton();
    }
	void Update () 
    {
	
	}

    public void UpdateInfo()
    {
        Clear();
        ShowAllSkillButton();
    }

    public GameObject  m_skillButton;

    List<IcFightSkillUI> m_buttons = new List<IcFightSkillUI>();
    /// <summary>
    /// The first button sits 480 units left of the prefab's own local x, and each later one is 100
    /// further right, so the third is at -280. The order follows the dictionary's enumeration.
    /// </summary>
    private void ShowAllSkillButton()
    {
        float offsetx =-480;
        IcRole icRole = CGameWorld.MainRole();

        Transform parent = this.gameObject.transform;

        CSkillContainer cskill = icRole.GetPSkill();
        Dictionary<int, CBaseSkill> dic = cskill.GetAllSkill();
        foreach (CBaseSkill value in dic.Values)
        {  
            GameObject sg = GameObject.Instantiate(m_skillButton);
            CUtil.AddChild(parent, sg.transform);
            IcFightSkillUI component = sg.GetComponent<IcFightSkillUI>();
            component.UpdateInfo(value, 0);
            Vector3 v3 = sg.transform.localPosition;
            v3.x += offsetx;
            sg.transform.localPosition = v3;
            offsetx += 100;
            m_buttons.Add(component);
        }
    }

    
    /// <summary>
    /// Empties the list after destroying every button, so later rebuilds track only the new
    /// buttons.
    /// </summary>
    private void Clear()
    {
        for(int i=m_buttons.Count-1;i>=0;i--)
        {
            IcFightSkillUI icFightSkillUI = m_buttons[i];
            CUtil.Destroy(icFightSkillUI.gameObject);
        }
        m_buttons.Clear();
    }
}
