/*
 * A slot container that holds its slots in a linked list and reaches them by zero-based position.
 * GetObject and Replace both go through GetSlot, which walks the list from the front. Replace only
 * accepts skill objects and swaps them into an existing slot.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Extention/IcBuffZone")]
public class IcBuffZone : IcSlotContainer
{
    public CBaseCreature observed { get; set; }

    private LinkedList<IcSlot> mSlots = new LinkedList<IcSlot>();

    public override void InitElements()
    {
        // Capacity is the grid size; for example, 3 rows by 4 columns gives 12.
        maxCount = maxRows * maxColumns;
    }

    /// <summary>
    /// Returns the slot at position iSlot, or null when iSlot is at or past the count. A negative
    /// index also gives null, because no position matches it.
    /// </summary>
    private IcSlot GetSlot( int iSlot )
    {
        IcSlot ret = null;
        if ( iSlot < mSlots.Count )
        {
            int i = 0;
            foreach ( IcSlot e in mSlots )
            {
                if ( i == iSlot )
                {
                    ret = e;
                    break;
                }
                ++i;
            }
        }
        return ret;
    }            
        
    public override IcSlotObject GetObject(int iSlot)
    {
        IcSlot target = GetSlot(iSlot);
        if ( target != null )
        {
            return target.ServedObj;
        }        
        return null;
    }

    /// <summary>
    /// On a swap, the previous occupant is returned, which may be null. A non-skill object or a
    /// missing slot returns the passed object unchanged.
    /// </summary>
    public override IcSlotObject Replace(int iSlot, IcSlotObject obj)
    {
        if ( obj is CBaseSkill )
        {
            IcSlot target = GetSlot(iSlot);
            if ( target != null )
            {
                IcSlotObject ServedObj = target.ServedObj;
                target.ServedObj = obj;
                return ServedObj;
            }
        }
        return obj;
    }

    void Update()
    {
    }
}
