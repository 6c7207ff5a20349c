/*
 * Holds one user's values in public fields; numbers start at zero, strings at null.
 */
using UnityEngine;

public class stUserInfo {
    public int iAreaId = 0;				//«¯∑˛ID
    public int iTypeId = 0;             //÷∞“µID
    public int iRoleLvl = 0;            //Ω«…´µ»º∂
    public string strAccount;           //—Ø¬Î
    public string strName;              //Ω«…´√˚◊÷
}
