/*
 * Base for the client's TCP connections: it owns one reusable outgoing packet, a table from
 * command id to handler delegate, and a small connection state. Incoming packets are dispatched by
 * their leading short id through DoCmd. A successful connect triggers the subclass's Login, and
 * the server's acceptance or rejection arrives through OnLogin and OnRejectLogin.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;

using UnityEngine;


public abstract class CNet : CG_TCPSession
{
    protected enum STATE
    {
        UN_CONNECT = 0,
        ALREADY_CONNECT,
        LOGIN_NAME,
        LOGIN_PASSWORD,
        ALREADY_LOGIN
    };

    /// <summary>
    /// Holds -1 while logged in, and otherwise the Unity time of the last disconnect, close or
    /// failed connect.
    /// </summary>
    public float m_fDisconnectLogin = -1f;
    public abstract void Login(string strUsername, string strPassword, sbyte iStyle = 1);
    protected CG_CmdPacket mSendCommand;
    protected STATE mState;

    protected Dictionary<short, NETCMD_FUN> m_Bind;
    public CNet():base()
    {
        // One buffer of 0x4000, that is 16384, is shared by every send, so each packet has to be
        // sent before the next BeginWrite starts writing into the same buffer.
        mSendCommand = new CG_CmdPacket();
        mSendCommand.SetSize(0x4000);
        m_Bind = new Dictionary<short, NETCMD_FUN>();
    }
    public override bool Connect(string strHostIP, int iPort)
    {
        // A connect is attempted only from UN_CONNECT, so a second Connect while connected or
        // logged in returns false.
        if (mState == STATE.UN_CONNECT)
        {
            if (strHostIP == null) return false;
            if (base.Connect(strHostIP, iPort) == true) return true;
        }
        return false;
    }
    public CG_CmdPacket BeginWrite()
    {
        mSendCommand.BeginWrite();
        return mSendCommand;
    }
    public bool SendNew(CG_CmdPacket pPacket, EWaitType eType = EWaitType.EWaitTypeNone)
    {
        if (Send(pPacket))
        {
            // The wait of type eType starts only after a successful send.
            CGameWorld.GetApp().WaitStart(eType, null);
            return true;
        }

        return false;
    }
    public bool Send(CG_CmdPacket pPacket) 
    {
        return SendPacket(pPacket);
    }
    public void BindCmd(short cmdID, NETCMD_FUN pFun)
    {
        m_Bind[cmdID] = pFun;
    }
    // 继承函数
    public virtual void OnLogin()
    {
        mState = STATE.ALREADY_LOGIN;
        m_fDisconnectLogin = -1;
    }
    public virtual void OnRejectLogin()
    {
        mState = STATE.ALREADY_CONNECT;
    }
    public virtual void OnClose() { OnClose(true); }

    public virtual void OnClose(bool bMessage) 
    {
        Close();
        mState = STATE.UN_CONNECT;
        m_fDisconnectLogin = Time.time;
    }
    protected override void OnReceive(CG_CmdPacket packet) 
    {
        // The first short is the command id; the handler receives the same packet with its read
        // position just after that id.
        Int16 cmdID = packet.ReadShort();
        DoCmd(cmdID, packet);
    }
    protected override void OnDisconnect() 
    {
        mState = STATE.UN_CONNECT;
        m_fDisconnectLogin = Time.time;
    }
    protected override void OnConnect(bool ret) 
    {
        if (ret == true)
        {
            mState = STATE.ALREADY_CONNECT;
            // 连接成功后，发送登陆信息。
            Login(CGameWorld.GetApp().UserName, CGameWorld.GetApp().UserPwd);
        }
        else
        {
            m_fDisconnectLogin = Time.time;
        }
    }
    protected bool DoCmd(Int16 cmdID, CG_CmdPacket pPacket)
    {
        if (m_Bind.ContainsKey(cmdID))
        {
            try
            {
                // 执行绑定处理函数
                NETCMD_FUN fun = m_Bind[cmdID];
                if (fun == null)
                {
                    IcLog.LogWarning(string.Format("delegate for cmdId={0} is null.", cmdID.ToString()));
                    return false;
                }

                return fun(cmdID, pPacket);
            }
            catch (Exception ex)
            {
                // A throwing handler is logged and the call falls through to return false, so one
                // bad packet does not escape OnReceive.
                IcLog.LogError(ex);
            }
        }

        return false;
    }
}
