/*
 * One guild building row: its icon, name and level, four resource requirements and an upgrade
 * button. GetInfo(ilvl, index) loads the next level's config and calls InitMaterial, which
 * compares guild attributes with the needs and sets m_bEnough and the button's look. UpBtnClick
 * checks permission, m_bEnough, the level cap of 10 and the hall-level limits, then asks for
 * confirmation; OK sends UpConstruction for m_index. Building index 0 acts as the hall, and its
 * level caps the others.
 */
using UnityEngine;

public class CconstructionInfo : MonoBehaviour 
{
    
    public IcGuildDataManage.CjzUpInfo m_pdate;
    [SerializeField]
    UITexture m_JzIcon;
    [SerializeField]
    UILabel m_JzName;
    [SerializeField]
    UISprite m_UpBtn;
    [SerializeField]
    UILabel m_UpLab;
    [SerializeField]
    UILabel[] m_NeedNum = new UILabel[4];
    [SerializeField]
    UILabel m_HiglestLab;
    [SerializeField]
    GameObject m_infos;

    /// <summary>
    /// Building index and current level, both -1 until GetInfo accepts its arguments.
    /// </summary>
    int m_index = -1;
    int m_ilvl = -1;
    /// <summary>
    /// Holds GetTmpPic's result; when it is false, OnDestroy unloads the icon texture itself.
    /// </summary>
    bool m_bloadingBgUpdate = false;
    /// <summary>
    /// Starts true, so the check passes until InitMaterial has run.
    /// </summary>
    bool m_bEnough = true;
	// Use this for initialization
	void Start () 
    {
        
        // The handler is added to the button's parent object, not to the sprite itself.
        UIEventListener.Get(m_UpBtn.transform.parent.gameObject).onClick += UpBtnClick;
	}
    void UpBtnClick(GameObject go)
    {
        if(go == null)
        {
            return ;
        }
        if (!CGameWorld.GetGuildDataManage().BcanUsePower(CGameWorld.MainRole().m_iGuildZhiWei, EGuildPower.Guild_Xiujian))
        {
            IcMessageQueue.PushMessage(Language.Get("Text_ZhiWeiIsNotEnough"));
            return;
        }

        if (!m_bEnough) {
            IcMessageQueue.PushMessage(Language.Get("ConditionsNotSatisfied"));
            return;
        }
        // Levels stop at 10; from level 10, the next level of 11 is refused.
        int nextLv = m_ilvl + 1;
        //上限判断
        if (nextLv >= 11)
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_19"));
            return;
        }

        // A non-hall building cannot pass the hall level held in m_iJZInfo[0]; with the hall at 5,
        // a building at 5 cannot upgrade.
        if (m_index != 0)
        {
            if (nextLv > CGameWorld.GetGuildDataManage().GetMyGuildData().m_iJZInfo[0])
            {
                IcMessageQueue.PushMessage(Language.Get("BuildingLevelCannotExceedLevelOfAssemblyHall"));
                return;
            }
        }
        // The next level's own required hall level is checked as well.
        int neeLv = CGameWorld.GetGuildDataManage().GetGuildJzInfo(nextLv, m_index).m_NeedLvl;
        if (CGameWorld.GetGuildDataManage().GetMyGuildData().m_iJZInfo[0] <  neeLv)
        {
            string msg = string.Format( Language.Get("NeedLvlUpJianZhu"), neeLv );
            IcMessageQueue.PushMessage(msg);
            return;
        }        
        // UpConstruction is sent only through the OK callback, after the player confirms.
        IcMessageBox.ShowMessage(Language.Get("UpgradeToDetermineTheBuilding"), Language.Get("OK"), Language.Get("Cancel"), OK,null);
    }

    void OK( object[] arg )
    {
        CGameWorld.GetGuildDataManage().UpConstruction( m_index );
    }

    public void GetInfo(int ilvl, int index)
    {
        // Accepts building indices 0 to 7 and non-negative levels.
        if(index < 0 || index > 7 || ilvl < 0)
        {
            return ;
        }
        m_index = index;
        m_ilvl = ilvl;
        int nextLv = ilvl + 1;    
        //上限判断
        if (nextLv >= 11)
        {
            // At level 10 or above, the highest-level text is shown from the current level's
            // config and the requirements are hidden. Execution then goes on, and the display
            // stays like this only if no config exists for the next level.
            IcGuildDataManage.CjzUpInfo nexInfo1 = CGameWorld.GetGuildDataManage().GetGuildJzInfo(m_ilvl, index);
            if (nexInfo1 == null)
            {
                return;
            }          
            m_HiglestLab.text = Language.Get("BuildingHasReachedTheHighest");
            m_infos.SetActive(false);
            m_JzName.text = string.Format("{0} Lv.{1}", nexInfo1.m_strName, ilvl);
            string loadMat = string.Format("uipic/Guild/jz{0}", index);     //Image
            m_bloadingBgUpdate = MyTxtResources.GetTmpPic(loadMat, m_JzIcon);
        }

        IcGuildDataManage.CjzUpInfo nexInfo = CGameWorld.GetGuildDataManage().GetGuildJzInfo(nextLv, index);
        if (nexInfo == null)
        {
            return;
        }  
        // Shows the current level ilvl with the name from the next level's config.
        m_JzName.text = string.Format("{0} Lv.{1}", nexInfo.m_strName, ilvl);
        string loadMat1 = string.Format("uipic/Guild/jz{0}", index);     //Image
        m_bloadingBgUpdate = MyTxtResources.GetTmpPic(loadMat1, m_JzIcon);
        m_pdate = nexInfo; //保存一下当前升级的信息
        m_infos.SetActive(true);
        m_HiglestLab.text = string.Empty;
        InitMaterial();
    }

    void OnDestroy()
    {
        if (m_JzIcon != null)
        {
            if (!m_bloadingBgUpdate)
            {
                Resources.UnloadAsset(m_JzIcon.mainTexture);
            }
            m_JzIcon.mainTexture = null;
            m_JzIcon = null;
        }
    }
    void InitMaterial()
    {
        bool enough = true;
        // Requirement i compares guild attribute i + 3 with m_iNeed[i]; only requirement 0 is
        // shortened with unit formatting.
        for (int i = 0; i < 4; i++)
        {
            stMyGuildData guildData = CGameWorld.GetGuildDataManage().GetMyGuildData();
            if(guildData == null)
            {
                continue ;
            }

           int  cuVal = guildData.GetAttr(i + 3);
           int needNum = m_pdate.m_iNeed[i];

           // A need of 9999999 or more on requirements 1 to 3 marks the top level. The method
           // returns early, leaving m_bEnough and the button's look as they were.
           if (i != 0 && needNum >= 9999999)
           {
               //已经达到上限
               m_HiglestLab.text = Language.Get("BuildingHasReachedTheHighest");
               m_infos.SetActive(false);
               return;
           }

           // Met needs show the current value in green and unmet ones in red, using NGUI colour
           // tags; any unmet need makes enough false.
           if (cuVal >= needNum)
           {
               if (i == 0)
               {
                   m_NeedNum[i].text = string.Format("[00FF00]{0}[-]/{1}", CRoleDefine.GetNumBydUnit( cuVal), CRoleDefine.GetNumBydUnit( needNum));
               }
               else
               {
                   m_NeedNum[i].text = string.Format("[00FF00]{0}[-]/{1}", cuVal, needNum);
               }
               
           }
           else
           {
               if (i == 0)
               {
                   m_NeedNum[i].text = string.Format("[FF0000]{0}[-]/{1}", CRoleDefine.GetNumBydUnit( cuVal), CRoleDefine.GetNumBydUnit( needNum));
               }
               else 
               {
                   m_NeedNum[i].text = string.Format("[FF0000]{0}[-]/{1}", cuVal, needNum);
               }
               enough = false;
           }

        }
        m_bEnough = enough;
        // The button's sprite and label colour show whether every requirement is met.
        m_UpBtn.spriteName = enough ? "icon_017" : "icon_042";
        m_UpLab.color = enough ? Color.white : Color.gray;
    }
	// Update is called once per frame
	void Update () 
    {
	
	}
}
