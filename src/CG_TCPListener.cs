/*
 * Opens a TCP listening socket with address reuse and turns each pending connection into a
 * CG_TCPSession that is sent a seed straight away. StartListen must run before AcceptNewSession,
 * and the encrypt flag it stores decides whether ComputeSeed returns 0 or a random value.
 */
using System.Net.Sockets;
public class CG_TCPListener
{
    private bool m_bEncrypt;
    private CG_NetSocket m_socket;
    private CG_TCPListener()
    {
        m_socket = new CG_NetSocket();
    }
    private void Close()
    {
        m_socket.Close();
    }
    private bool StartListen(string strIp, int port)
    {
        return StartListen(strIp, port, true);
    }
    private bool StartListen(string strIp, int port, bool encrypt)
    {
        m_socket.Initialize(ProtocolType.Tcp);
        m_socket.SetReuseAddr(true);
        if (!m_socket.BindAddr(strIp, port))
        {
            return false;
        }
        m_bEncrypt = encrypt;
        return m_socket.Listen();
    }
    private CG_TCPSession AcceptNewSession()
    {
        if (!m_socket.CanRead())
        {
            return null;
        }

        Socket socket = m_socket.Accept();
        if (socket == null)
        {
            return null;
        }

        CG_TCPSession session = new CG_TCPSession();
        session.Attach(socket);
        session.SendSeed(ComputeSeed());
        return session;
    }
    private int ComputeSeed()
    {
        int seed = 0;
        if (!m_bEncrypt)
        {
            return seed;
        }
        // Random.Range with int bounds excludes 32767, so each half is 0..32766 and the high half
        // leaves the sign bit clear; for example, halves 3 and 5 give (3<<16)|5 = 196613.
        seed |= UnityEngine.Random.Range(0, 32767) << 16;
        seed |= UnityEngine.Random.Range(0, 32767);
        return seed;
    }
};
