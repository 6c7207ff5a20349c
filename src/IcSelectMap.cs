/*
 * On click, switches the scene to the map in m_mapId and moves the app to the play status.
 */
using UnityEngine;

public class IcSelectMap : MonoBehaviour
{
    public int m_mapId;
    void OnClick()
    {
        CGameWorld.GetSceneManager().ChangeToMap(m_mapId, false, false);
        CGameWorld.GetApp().NextGameStatus = EGameStatusType.EGameStatusPlay;
    }
}
