/*
 * Keeps a list of IcRoleShow objects and ticks each one from Update. CreateRoleShow builds and
 * initializes a show, and tracks it only when Init succeeds. SetShowType forwards display settings
 * to every tracked show whose reference role matches. DestroyRoleShow takes a show out of the list
 * before destroying it.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcShowManager
{
    List<IcRoleShow> m_roleShows = new List<IcRoleShow>();

    public IcShowManager()
    {}

    public void Update()
    {
        for (int i = 0; i < m_roleShows.Count; ++i )
        {
            IcRoleShow pShow = m_roleShows[i];
            if (pShow != null)
                pShow.Update();
        }
    }

    /// <summary>
    /// iInitType is assigned before Init runs; if Init fails the method returns null and the show
    /// is never added to the list.
    /// </summary>
    public IcRoleShow CreateRoleShow(int iRoleType, IcRole referenceRole = null, int iInitType = 1)
    {
        IcRoleShow pShow = new IcRoleShow();
        pShow.m_iInitType = iInitType;
        if (pShow.Init( iRoleType, referenceRole ))
        {
            m_roleShows.Add(pShow);
            return pShow;
        }

        return null;
    }

    public void DestroyRoleShow(IcRoleShow roleShow)
    {
        if (roleShow == null)
            return;

        // The show is removed from the list first, so Update stops ticking it once it is
        // destroyed; a null argument is ignored.
        m_roleShows.Remove(roleShow);
        roleShow.Destroy();
    }

    public void SetShowType(IcRole referenceRole, int iIndex, int iShowType = 0, int iEffectIndex = 0)
    {
        for (int i = 0; i < m_roleShows.Count; ++i)
        {
            IcRoleShow pShow = m_roleShows[i];
            // Roles are matched by reference, and every matching show gets the same index, show
            // type and effect index.
            if (pShow != null && pShow.GetReferenceRole() == referenceRole)
            {
                pShow.SetShowType(iIndex, iShowType, iEffectIndex);
            }
        }
        
    }
}
