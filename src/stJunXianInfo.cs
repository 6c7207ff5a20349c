using UnityEngine;

public class stJunXianInfo {
    public int iId = 0;					//µ»º∂
    public int iNeedShengWang = 0;		//◊Ó∏ﬂ…˙Õ˚
    /// <summary>
    /// strName and strInfo start null, unlike the int fields, which start at zero.
    /// </summary>
    public string strName;              //µ»º∂√˚
    public int iSkillId = 0;			//ºº ˜
    public string strInfo;				//√Ë ˆ
}
