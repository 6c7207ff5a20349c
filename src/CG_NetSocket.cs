/*
 * Wraps one System.Net.Sockets.Socket held in m_socket and turns its exception-throwing calls into
 * bool or int results, logging each caught exception through IcLog. A caller first creates the
 * socket with Initialize, which uses the family in m_IpType, or hands one in through Attach. It
 * then configures, binds, listens or connects, and moves data with Recv/Send for streams or
 * RecvFrom/SendTo for datagrams. Those four methods and Accept first poll with a zero timeout and
 * return 0 or null at once when the socket is not ready. Close shuts down and releases the socket
 * and clears the reference, and the finalizer also calls it.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
public class CG_NetSocket
{
    /// <summary>
    /// Passed to Socket.Listen as the backlog, the number of pending connections the OS may queue
    /// before Accept takes them.
    /// </summary>
    private const int MAX_LISTEN_BACKLOG = 5;
    /// <summary>
    /// BindAddr compares against this with an exact, case-sensitive string match; only that exact
    /// value binds to IPAddress.Any instead of going through DNS.
    /// </summary>
    private const string LOCALHOST = "localhost";
    /// <summary>
    /// Null means no socket. Only Close, CanRead, CanWrite and SetNonBlocking check for null, so
    /// Initialize or Attach must run before the other calls; otherwise they fail through their
    /// general catch.
    /// </summary>
    private Socket m_socket = null;
    /// <summary>
    /// Raw string returned by the SDK's GetIPv6, which getIpType splits on "&amp;&amp;".
    /// </summary>
    private string IPv6ServerIp = string.Empty;
    /// <summary>
    /// Initialize creates the socket with this family, so getIpType, which can switch it to
    /// InterNetworkV6, must run before Initialize to take effect.
    /// </summary>
    public AddressFamily m_IpType = AddressFamily.InterNetwork;
    /// <summary>
    /// Address chosen by getIpType: the server address as given, or the first part of the SDK
    /// result when that result is marked "ipv6".
    /// </summary>
    public string m_NerServerIp = string.Empty;
    public CG_NetSocket()
    {
        Reset();
    }
    ~CG_NetSocket()
    {
        Close();
    }
    /// <summary>
    /// Adopts an existing socket, such as one returned by Accept, and makes it non-blocking. The
    /// socket stays attached even when SetNonBlocking fails and this returns false.
    /// </summary>
    public bool Attach(Socket socket)
    {
        m_socket = socket;
        return SetNonBlocking();
    }
    public bool Close()
    {
        try
        {
            if (m_socket == null)
            {
                return false;
            }
            // Shutdown throws on a socket that is not connected, so listening or unconnected
            // sockets go straight to Close.
            if (m_socket.Connected)
            {
                m_socket.Shutdown(SocketShutdown.Both);
            }
            m_socket.Close();
            // The reference is cleared only after Close succeeds; if an exception is caught,
            // m_socket is kept and false is returned.
            Reset();
        }
        catch (SocketException n)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", n.ErrorCode));
            IcLog.LogError(n);
            return false;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }
        return true;
    }
    /// <summary>
    /// On a non-blocking socket the connect usually cannot finish at once and throws with
    /// WouldBlock or InProgress. That case falls through and returns true, so the caller must later
    /// check completion, for example with CanWrite.
    /// </summary>
    public bool Connect(string strAddr, int port)
    {
        try
        {
            m_socket.Connect(strAddr, port);
        }
        catch (SocketException e)
        {
            SocketError error = (SocketError)e.ErrorCode;
            if (error != SocketError.InProgress && error != SocketError.WouldBlock)
            {
                IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", e.ErrorCode));
                IcLog.LogError(e);
                return false;
            }
        }
        catch (System.Security.SecurityException e)
        {
            IcLog.LogWarning("Check your internet connection.");
            IcLog.LogException(e);
            return false;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }
        return true;
    }
    public bool Listen()
    {
        try
        {
            m_socket.Listen(MAX_LISTEN_BACKLOG);
        }
        catch (SocketException e)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", e.ErrorCode));
            IcLog.LogError(e);
            return false;
        }
        catch (ObjectDisposedException e)
        {
            IcLog.LogError(e);
            return false;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }
        return true;
    }
    public bool Initialize(ProtocolType protocolType)
    {
        try
        {
            // Only Udp selects a datagram socket; every other ProtocolType value produces a TCP
            // stream socket.
            if (protocolType == ProtocolType.Udp)
            {
                m_socket = new Socket(m_IpType, SocketType.Dgram, ProtocolType.Udp);
            }
            else
            {
                m_socket = new Socket(m_IpType, SocketType.Stream, ProtocolType.Tcp);
            }
        }
        catch (SocketException e)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", e.ErrorCode));
            IcLog.LogError(e);
            return false;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }
        return true;
    }
    /// <summary>
    /// Returns the byte count, 0 when nothing is readable or the read would block, and -1 when the
    /// peer closed or an error occurred. For example, after a graceful close the poll reports
    /// readable, Receive returns 0, and Recv returns -1.
    /// </summary>
    public int Recv(byte[] buf, int offset, int len)
    {
        if (!CanRead())
        {
            return 0;
        }
        int recvLen = 0;
        try
        {
            recvLen = m_socket.Receive(buf, offset, len, SocketFlags.None);
            if (recvLen == 0)
            {
                return -1;
            }
        }
        catch (SocketException e)
        {
            SocketError error = (SocketError)e.ErrorCode;
            // WouldBlock leaves recvLen at 0, so the caller treats it as "no data yet" rather than
            // a failure.
            if (error != SocketError.WouldBlock)
            {
                IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", e.ErrorCode));
                IcLog.LogError(e);

                recvLen = -1;
            }
        }
        catch (ObjectDisposedException e)
        {
            IcLog.LogError(e);
            recvLen = -1;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            recvLen = -1;
        }
        return recvLen;
    }

    /// <summary>
    /// Asks the SDK for an IPv6 form of the server address. A result such as "A&amp;&amp;ipv6" sets
    /// m_NerServerIp to "A" and the family to InterNetworkV6. Any other second part keeps the given
    /// address and IPv4. Caught exceptions are only logged, leaving the defaults set at the start
    /// of the try block.
    /// </summary>
    private void getIpType(string serverIp, string serverPort)
    {
        try
        {
            m_IpType = AddressFamily.InterNetwork;
            m_NerServerIp = serverIp;
            IPv6ServerIp = CGameWorld.GetSDKManager().GetIPv6(serverIp, serverPort);
            if (!string.IsNullOrEmpty(IPv6ServerIp))
            {
                // '&' has no special meaning in a regular expression, so this splits on the
                // literal "&&".
                string[] ips = Regex.Split(IPv6ServerIp, "&&");
                if (ips != null && ips.Length >= 2)
                {
                    string ipv = ips[1];
                    if (ipv == "ipv6")
                    {
                        m_NerServerIp = ips[0];
                        m_IpType = AddressFamily.InterNetworkV6;
                    }

                    // The app's ServerIp takes the first part whenever there are at least two
                    // parts, whatever the family tag says.
                    CGameWorld.GetApp().ServerIp = ips[0];
                }
            }
        }
        catch (Exception e)
        {
            IcLog.Log("GetIpv6 error:" + e);
        }
    }

    /// <summary>
    /// Returns bytes sent, 0 when not writable or the send would block, and -1 on error. A
    /// non-blocking send may accept fewer than len bytes, so the caller must resend the rest from
    /// offset plus the result.
    /// </summary>
    public int Send(byte[] buf, int offset, int len)
    {
        if (!CanWrite())
        {
            return 0;
        }
        int sendLen = 0;
        try
        {
            sendLen = m_socket.Send(buf, offset, len, SocketFlags.None);
        }
        catch (SocketException e)
        {
            SocketError error = (SocketError)e.ErrorCode;
            if (error != SocketError.WouldBlock)
            {
                IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", e.ErrorCode));
                IcLog.LogError(e);

                sendLen = -1;
            }
        }
        catch (ObjectDisposedException e)
        {
            IcLog.LogError(e);
            sendLen = -1;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            sendLen = -1;
        }
        return sendLen;
    }
    /// <summary>
    /// Unlike Recv, a 0 from ReceiveFrom is returned as 0, so an empty datagram looks the same as
    /// "nothing ready". remoteEP receives the sender's endpoint.
    /// </summary>
    public int RecvFrom(byte[] buf, int offset, int len, ref EndPoint remoteEP)
    {
        if (!CanRead())
        {
            return 0;
        }
        int recvLen = 0;
        try
        {
            recvLen = m_socket.ReceiveFrom(buf, offset, len, SocketFlags.None, ref remoteEP);
        }
        catch (SocketException e)
        {
            SocketError error = (SocketError)e.ErrorCode;
            if (error != SocketError.WouldBlock)
            {
                IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", e.ErrorCode));
                IcLog.LogError(e);
                recvLen = -1;
            }
        }
        catch (ObjectDisposedException e)
        {
            IcLog.LogError(e);
            recvLen = -1;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            recvLen = -1;
        }
        return recvLen;
    }
    /// <summary>
    /// Same return convention as Send, but each call addresses remoteEP, for datagram sockets.
    /// </summary>
    public int SendTo(byte[] buf, int offset, int len, EndPoint remoteEP)
    {
        if (!CanWrite())
        {
            return 0;
        }
        int sendLen = 0;
        try
        {
            sendLen = m_socket.SendTo(buf, offset, len, SocketFlags.None, remoteEP);
        }
        catch (SocketException e)
        {
            SocketError error = (SocketError)e.ErrorCode;
            if (error != SocketError.WouldBlock)
            {
                IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", e.ErrorCode));
                IcLog.LogError(e);
                sendLen = -1;
            }
        }
        catch (ObjectDisposedException e)
        {
            IcLog.LogError(e);
            sendLen = -1;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            sendLen = -1;
        }
        return sendLen;
    }
    /// <summary>
    /// Poll with 0 microseconds returns immediately. SelectWrite becomes true once a non-blocking
    /// connect completes and while there is send buffer space.
    /// </summary>
    public bool CanWrite()
    {
        if (m_socket == null)
        {
            return false;
        }
        try
        {
            return m_socket.Poll(0, SelectMode.SelectWrite);
        }
        catch (SocketException e)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", e.ErrorCode));
            IcLog.LogError(e);
            return false;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }
    }
    /// <summary>
    /// SelectRead is also true when a listening socket has a pending connection and when the peer
    /// has closed. That is why Accept relies on it and why Recv can see a 0-byte read.
    /// </summary>
    public bool CanRead()
    {
        if (m_socket == null)
        {
			return false;
        }

		try
        {
            return m_socket.Poll(0, SelectMode.SelectRead);
		}
		catch (SocketException e)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", e.ErrorCode));
            IcLog.LogError(e);
			return false;
		}
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }
    }
    public bool SetNonBlocking()
    {
        if (m_socket == null)
        {
			return false;
        }

		try
        {
            m_socket.Blocking = false;
		}
		catch (SocketException e)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", e.ErrorCode));
            IcLog.LogError(e);
			return false;
		}
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }

        return true;
    }
    /// <summary>
    /// Any other string is resolved through DNS, and the first address returned is used. That
    /// address must match the socket's family or Bind throws and false is returned. An empty list
    /// is also caught and gives false.
    /// </summary>
    public bool BindAddr(string strIp, int port)
    {
        try
        {
            EndPoint localEP = null;
            if (strIp != LOCALHOST)
            {
                IPHostEntry ipHe = Dns.GetHostEntry(strIp);
                IPAddress ip = ipHe.AddressList[0];
                localEP = new IPEndPoint(ip, port);
            }
            else
            {
                localEP = new IPEndPoint(IPAddress.Any, port);
            }
            m_socket.Bind(localEP);
        }
        catch (SocketException e)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", e.ErrorCode));
            IcLog.LogError(e);
            return false;
        }
        catch (ObjectDisposedException e)
        {
            IcLog.LogError(e);
            return false;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }

        return true;
    }
    /// <summary>
    /// len is the requested buffer size in bytes; the OS may round or cap it.
    /// </summary>
    public bool SetSendBufferSize(int len)
    {
        try
        {
            m_socket.SetSocketOption(
                SocketOptionLevel.Socket,
                SocketOptionName.SendBuffer,
                len);
        }
        catch (SocketException e)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", e.ErrorCode));
            IcLog.LogError(e);
            return false;
        }
        catch (ObjectDisposedException e)
        {
            IcLog.LogError(e);
            return false;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }

        return true;
    }
    public bool SetRecvBufferSize(int len)
    {
        try
        {
            m_socket.SetSocketOption(
                SocketOptionLevel.Socket,
                SocketOptionName.ReceiveBuffer,
                len);
        }
        catch (SocketException e)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", e.ErrorCode));
            IcLog.LogError(e);
            return false;
        }
        catch (ObjectDisposedException e)
        {
            IcLog.LogError(e);
            return false;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }

        return true;
    }
    /// <summary>
    /// LocalEndPoint is null before binding or connecting; the cast then fails, false is returned,
    /// and the ref arguments are left unchanged.
    /// </summary>
    public bool GetLocalAddr(ref string strIP, ref int port)
    {
        try
        {
            IPEndPoint iep = (IPEndPoint)m_socket.LocalEndPoint;
            strIP = iep.Address.ToString();
            port = iep.Port;
        }
        catch (SocketException e)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", e.ErrorCode));
            IcLog.LogError(e);
            return false;
        }
        catch (ObjectDisposedException e)
        {
            IcLog.LogError(e);
            return false;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }

        return true;
    }
    /// <summary>
    /// RemoteEndPoint is null on an unconnected socket, giving false with the ref arguments
    /// unchanged.
    /// </summary>
    public bool GetRemoteAddr(ref string strIP, ref int port)
    {
        try
        {
            IPEndPoint iep = (IPEndPoint)m_socket.RemoteEndPoint;
            strIP = iep.Address.ToString();
            port = iep.Port;
        }
        catch (SocketException e)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", e.ErrorCode));
            IcLog.LogError(e);
            return false;
        }
        catch (ObjectDisposedException e)
        {
            IcLog.LogError(e);
            return false;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }

        return true;
    }
    /// <summary>
    /// Drops only the reference and does not close the socket; Close calls this after releasing it.
    /// </summary>
    public void Reset()
    {
        m_socket = null;
    }
    /// <summary>
    /// Returns null when no connection is pending or on error. Pass the result to Attach on another
    /// instance to get a non-blocking wrapper.
    /// </summary>
    public Socket Accept()
    {
        if (!CanRead())
        {
            return null;
        }
        Socket acceptSocket = null;
        try
        {
            acceptSocket = m_socket.Accept();
        }
        catch (SocketException e)
        {
            IcLog.LogError(string.Format("SocketException:  ErrorCode={0}", e.ErrorCode));
            IcLog.LogError(e);
        }
        catch (ObjectDisposedException e)
        {
            IcLog.LogError(e);
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
        }
        return acceptSocket;
    }
    public bool SetReuseAddr(bool reuse)
    {
        return true;
    }

    /// <summary>
    /// Switches the socket back to blocking before starting the asynchronous connect and passes the
    /// socket as the AsyncState, so the callback can call EndConnect on it. Connection errors
    /// surface there, not here, and SetNonBlocking must be called again afterwards if non-blocking
    /// I/O is wanted.
    /// </summary>
    public bool BeginConnect(string strAddr, int port, AsyncCallback callback)
    {
        try
        {
            m_socket.Blocking = true;
            m_socket.BeginConnect(strAddr, port, callback, m_socket);
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }
        return true;
    }
};
