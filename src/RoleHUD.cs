/*
 * Defines a small FollowEffect pair and IcRoleHud. IcRoleHud adds an IcHud component to the role's
 * GameObject the first time showing is requested, then forwards updates to it. Until the HUD
 * exists, the requested indicator is held in tempIndictor and applied at creation. UpdateHud
 * derives a health percentage, and the colour helpers compare the owner's camp with the fight
 * role's camp.
 */
using UnityEngine;

public struct FollowEffect
{
    public int     typeId;
    public long    effectId;
    
    public FollowEffect(int tId, long eId)
    {
        typeId   = tId;
        effectId = eId;
    }
    
    /// <summary>
    /// Equivalent to new FollowEffect(), so typeId and effectId are both 0.
    /// </summary>
    static public FollowEffect Default {
        get {
            return new FollowEffect();  
        }
    }
}

public class IcRoleHud 
{
    IcHud               m_hud;
    IcRole              m_owner;
    
    /// <summary>
    /// Indicator requested before the HUD existed; InitHud shows it when the component is added.
    /// </summary>
    eIndictor tempIndictor;
    
    public IcRoleHud(IcRole owner)
    {
        m_owner = owner;
    }

    public IcHud hud
    {
        get { return m_hud; }
    }

    /// <summary>
    /// With a HUD, this toggles its root and refreshes the elite display on show. Without a HUD,
    /// show creates it, and hide does nothing. If the HUD exists but its root is null, InitHud does
    /// nothing, because m_hud is already set.
    /// </summary>
    public void ShowHud(bool show)
    {
        if(m_hud != null && m_hud.root != null) {
            m_hud.root.SetActive(show);
            if (show)
            {
                m_hud.SetEliteTX();
            }
        }else {
            if(show) {
                InitHud();
            }
        }
    }

    public void ShowHealthBar(bool bShow)
    {
        if(m_hud != null) {
            m_hud.ShowHealthBar(true);
        }
    }

    public void ShowTitle(bool bShow)
    {
        if(m_hud != null)
        {
            m_hud.ShowTitle(true);
        }
    }

    public void UpdateSeeTitleAgain()
    {
        if(m_hud != null)
        {
            m_hud.UpdateSeeTitleAgain();
        }
    }

    public void AdjustHudHeight(bool value)
    {
        if(m_hud != null) 
        {
            m_hud.shouldAdjustHeight = true;
        }
    }

    /// <summary>
    /// Same as ShowHud except that it never refreshes the elite display.
    /// </summary>
    public void InitHud(bool show)
    {
        if(m_hud != null && m_hud.root != null) {
            m_hud.root.SetActive(show);
        }else {
            if(show) {
                InitHud();
            }
        }
    }

    public void InitHud()
    {
        if(m_owner == null) {
            return;
        }

        GameObject go = m_owner.GetGameObject();

        IcRoleShowData data = m_owner.GetRoleShowData();

        if(go == null) {
            return;
        }

        if(data == null) {
            return;
        }

        // The component is added only once; later calls with a HUD present do nothing.
        if(m_hud == null) {
            m_hud = go.AddComponent<IcHud>();
            
            if(m_hud != null) {
                m_hud.SetOwner(m_owner);

                UpdateHpColor();
                UpdateTitle();
                m_hud.ShowIndictor(tempIndictor);
                // Only roles other than the main role get an initial HP value here.
                if(m_owner != CGameWorld.MainRole())
                {
                    m_hud.SetHp(m_owner.GetValidAttr((int)ERoleAttr.ERA_HP));
                }
            }
        }
    }
    
    public void UpdateTitle()
    {
    }
    
    public void UpdateHud()
    {
        if(m_hud != null && m_owner != null)
        {
            //血量、怒气
            if(m_hud.healthBar != null) 
            {
                // A maximum below 1 is clamped to 1 so the division cannot be by zero.
                int hpmax = m_owner.GetValidAttr((int)ERoleAttr.ERA_MAX_HP);
                if (hpmax < 1)
                {
                    hpmax = 1;
                }
                int hp = 0;
                // Small maxima multiply first for precision: 500 of 2000 gives 25. Large maxima
                // divide the maximum first, so hp*100 cannot overflow int: 3,000,000 of 4,000,000
                // gives 3,000,000 / 40,000 = 75.
                if (hpmax < 1000000)
                {
                    hp = m_owner.GetAttr((int)ERoleAttr.ERA_HP) * 100 / hpmax;
                }
                else
                {
                    hp = m_owner.GetAttr((int)ERoleAttr.ERA_HP) / (hpmax / 100);
                }
                m_hud.hpValue = hp;              
            }
            if(m_owner != CGameWorld.MainRole())
            {
                m_hud.UpdateShowBar(m_owner.GetAttr((int)ERoleAttr.ERA_HP));
            }
            m_hud.UpdateTextColor(m_owner);
            m_hud.UpdateChenHao();
        }
    }

    public void GetGuildName(bool bshow)
    {
        m_hud.GetGuildName(bshow);
    }
    
    public void UpdateHudDialog(int iDataId, string msg)
    {
        if(m_hud != null && m_owner != null)
        {        
            m_hud.UpdateZhouWeiChat(iDataId, msg);
        }
    }

    public bool IsDailogShow()
    {
        if(m_hud != null && m_owner != null)
        {        
            return m_hud.IsDailogShow();     
        }
        return false;
    }
    #region helper
    
    public void UpdateHpColor()
    {
        // Another camp gets red2 and the same camp gets green; the colour is written only when it
        // changes.
        Color c = IsEnemyColor() ? IcColorDB.red2 : IcColorDB.green;

        if(m_hud != null && m_hud.hpColor != c) {
            m_hud.hpColor = c;
        }
    }

    /// <summary>
    /// Enemy players or servants are red. Other enemies are red when more than 5 levels above the
    /// main role and orange otherwise: a difference of 6 gives red, and 5 gives orange. Non-enemies
    /// on a map are blue, and the rest are white.
    /// </summary>
    int GetNameColor()
    {
        int color = IcColorDB.WHITE;

        if(m_owner != null) 
        {
            bool enemy = IsEnemyColor();
            bool npc = m_owner.GetPlayerType() == ERoleType.EROLE_NPC;

            if(enemy) {
                if(m_owner.IsPlayerOrServant())
                {
                    color = IcColorDB.RED;
                }
                else
                {
                    int _diff = m_owner.GetAttr((int)ERoleAttr.ERA_LEVEL)-CGameWorld.MainRole().GetLevel();
                    if( _diff > 5)
                        color = IcColorDB.RED;
                    else
                        color = IcColorDB.ORANGE;
                }
                
            }else  {
                CBaseMap map = m_owner.GetMap();
                if(map != null)
                {
                    color = IcColorDB.BLUE;
                }
                else
                {
                    color = npc ? IcColorDB.WHITE : IcColorDB.WHITE;
                }
            }
        }

        return color;
    }
    
    
    bool IsEnemyColor()
    {
        // The camp is compared with the fight role's camp, not the owner's own; with no owner the
        // result is false.
        int m_iMyTeam = CGameWorld.FightRole().GetAttr((int)ERoleAttr.ERA_CAMP);
        bool enemy = false;
        if (m_owner != null)
        {
            enemy = ((m_owner.GetAttr((int)ERoleAttr.ERA_CAMP)) != m_iMyTeam);
        }
        return enemy;
    }


    public eIndictor indictor
    {
        get {

            return tempIndictor;
        }

        // With a HUD present, the value is pushed only when it changes. Without one, it is stored
        // for InitHud to apply.
        set {
            
            if(m_hud != null) 
            {
                if(tempIndictor != value)
                {
                    m_hud.ShowIndictor(value);
                    tempIndictor = value;
                }
            }else {
                tempIndictor = value;
            }
        }
    }

    public void ResetName()
    {
    }

    string GetOwnerName()
    {
        if(m_owner != null) {
            return m_owner.GetName();
        }

        return null;
    }

    #endregion
}
