/*
 * Delivers numbered messages between roles looked up by ID through the game world's role manager.
 * A message with no delay reaches the receiver's HandleMessage at once. A delayed one is stamped
 * with Time.time plus the delay and kept in a list ordered by dispatch time.
 * DispatchDelayedMessages has to be called repeatedly, once per update, for delayed messages to be
 * delivered, and the receiver is looked up again at delivery time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class IcMessageDispatcher
{
    public const float SEND_MSG_IMMEDIATELY = 0.0f;
    public const int NO_ADDITIONAL_INFO = 0;
    public const int SENDER_ID_IRRELEVANT = -1;

    /// <summary>
    /// Pending telegrams in ascending DispatchTime order. CacheMsg keeps them that way, so the
    /// delivery loop only needs to look at the head.
    /// </summary>
    private LinkedList<IcTelegram> m_PriorityQ = new LinkedList<IcTelegram>();

    public IcMessageDispatcher()
    {
    }

    public void DispatchMsg(float delay, int sender, int receiver, int msg, UnityEngine.Object extraInfo)
    {
        // The receiver must exist when the message is posted; an unknown ID is logged and the
        // message is dropped, whether delayed or not.
        IcRole role = CGameWorld.GetRoleManager().GetRole(receiver);
        if (role == null)
        {
            IcLog.LogWarning(string.Format("No Receiver with ID of {0} found", receiver));
            return;
        }

        IcTelegram telegram = new IcTelegram(0, sender, receiver, msg, extraInfo);
        // A zero or negative delay delivers synchronously, so the receiver handles the message
        // before DispatchMsg returns.
        if (delay <= 0.0)
        {
            this.Discharge(role, telegram);
        }
        else
        {
            float CurrentTime = Time.time;
            telegram.DispatchTime = CurrentTime + delay;

            CacheMsg(telegram);
        }
    }

    public void DispatchDelayedMessages()
    {
        while (true)
        {
            LinkedListNode<IcTelegram> node = m_PriorityQ.First;
            if (node == null)
            {
                break;
            }

            IcTelegram telegram = node.Value;
            if (telegram != null)
            {
                // The list is sorted, so once the first entry is not yet due, none after it are
                // either. Example: with entries due at 3.0 and 5.0 and Time.time at 4.0, the first
                // is delivered and the loop stops at the second.
                if (telegram.DispatchTime > Time.time)
                {
                    break;
                }

                // The role is looked up again because it may have been removed since posting;
                // Discharge skips a null receiver, so such a message is dropped without delivery.
                IcRole receiver = CGameWorld.GetRoleManager().GetRole(telegram.Receiver);
                this.Discharge(receiver, telegram);
            }

            m_PriorityQ.RemoveFirst();
        }
    }

    private void Discharge(IcRole pReceiver, IcTelegram msg)
    {
        if (pReceiver == null)
        {
            return;
        }

        if (!pReceiver.HandleMessage(msg))
        {
            //telegram could not be handled
        }
    }

    private void CacheMsg(IcTelegram telegram)
    {
        if (telegram == null)
            return;

        LinkedListNode<IcTelegram> node = m_PriorityQ.First;
        while (true)
        {
            // Reaching the end (or an empty list) means no pending message is later, so the new
            // one goes last.
            if (node == null)
            {
                m_PriorityQ.AddLast(telegram);
                return;
            }

            IcTelegram t = node.Value;
            if (t != null)
            {
                // Strictly greater keeps messages with equal times in posting order. Example:
                // inserting 2.0 into 1.0, 2.0, 3.0 puts it after the existing 2.0 and before 3.0.
                if (t.DispatchTime > telegram.DispatchTime)
                {
                    m_PriorityQ.AddBefore(node, telegram);
                    return;
                }
            }

            node = node.Next;
        }
    }
}
