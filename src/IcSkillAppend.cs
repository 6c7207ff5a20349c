/*
 * Declares an empty component and two data holders: one for a skill with book, page and display
 * fields, and one for a compound recipe with lists of material ids and counts.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcSkillAppend : MonoBehaviour {

}

					

public class vocationalSkills
{
    public int m_skillid = 0;
    public int m_keng = 0;
    public int m_bookid = 0;
    public int m_page = 0;
    public int m_UIshow = -1;
}

public class Compound
{
    public int m_number = 0;
    public int m_propid = 0;
    public List<int> m_materialId = new List<int>();
    public List<int> m_materialCount = new List<int>();
    public int m_premiseSkillId = 0;
    public int m_premiseSkillLvl = 0;
    public int m_count = 0;
    public int m_panel = 0;
    public int m_quality = 0;
}
