/*
 * One cell of a scrolling result reel. It shows either a role sprite taken from the PK data
 * manager's boss texture IDs or a number sprite, as set by IcWrapContent.
 */
using UnityEngine;

public class IcScrollResultItem : MonoBehaviour
{
    [SerializeField]
    private UISprite m_roleIcon;
    private int[] m_iBossID;
    [SerializeField]
    private UISprite m_numSprite;

    void Start()
    {
        m_iBossID = CGameWorld.GetFuMoPKDataManager().m_iBossTextureID;
    }

    public void UpdateRoleInfo(int index)
    {
        // Only indices 0 to 3 pick a sprite; for example, index 2 with ID 7 gives fumo_07. Any
        // other index clears the sprite.
        if ( 0 <= index && 4 > index)
        {
            m_roleIcon.spriteName = "fumo_"+string.Format("{0:D2}",m_iBossID[index]);
        }
        else
        {
            m_roleIcon.spriteName = null;
        }
    }

    private string GoldNumSprite
    {
        set
        {
            if (null != m_numSprite)
            {
                m_numSprite.spriteName = value;
            }
        }
    }

    public void UpdateNumInfo(int index, bool bGold = true)
    {
       // The index is zero-padded to two digits; for example, 3 gives vip_03.
       GoldNumSprite = "vip_"+string.Format("{0:D2}",index); 
    }


}
