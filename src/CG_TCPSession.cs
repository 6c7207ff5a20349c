/*
 * Runs one nonblocking TCP connection as a polled state machine. The client side goes to
 * CONNECTING, then to WAITING_SEED in the connect callback, then to CONNECTED when the peer's seed
 * system packet arrives; the server side enters CONNECTED in Attach and sends its own seed.
 * Process must be called repeatedly: its DefProc step sends keep-alives, checks timeouts, flushes
 * the ring-shaped write buffer and fills the linear read buffer, and then packets are parsed
 * according to the state. Outgoing packets get a sequence number and are compressed and then
 * encrypted, and incoming ones are decrypted, sequence-checked and uncompressed. A DEAD or ERROR
 * state leads to OnDisconnect and a Reset.
 */
using System.Net.Sockets;
using System;
/// <summary>
/// TCP网络会话.
/// </summary>
public class CG_TCPSession
{
    public const int MAX_BUFFER_SIZE = 16389;   // 16k+5, should be larger than one packet
    public const int MAX_NET_SEED_SIZE = 16;    // 网络加密种子大小
    private const int NET_CONNECT_TIMEOUT = 15000;  // 连接超时, 15s
    private const int NET_KEEP_ALIVE_INTERVAL = 5000;  // 保活消息发送间隔，5s
    private const int NET_TIMEOUT = 900000;  // 网络超时，15min

    public const float MAX_NET_CONNECT_WAIT_TIME = 10f;  // 网络连接最长等待时间

    private CG_NetSocket m_socket;
    private CG_CmdPacket m_sendCmdPkt;
    private CG_CmdPacket m_recvCmdPkt;
    private CG_NetPacket m_sendNetPkt;
    private CG_NetPacket m_recvNetPkt;

    private ENetState m_state;
    private DateTime m_startTime;                 // session start time
    private DateTime m_lastRecvTime;              // last recv time
    private DateTime m_lastSendTime;              // last send time
    private DateTime m_connTime;                  // connect time
	
    // buffer
    private byte[] m_readBuf;
    /// <summary>
    /// The read buffer holds raw received bytes: m_readPos is the start of unparsed data and
    /// m_readLen its length, and ReadData moves that data back to index 0 before each receive.
    /// </summary>
    private int m_readBufSize;
    private int m_readPos;        // read offset
    private int m_readLen;        // read len

    /// <summary>
    /// The write buffer is a ring: m_writeBeg is the oldest unsent byte, m_writeEnd the next free
    /// slot, and m_writeLen the count between them, with both indices wrapping to 0 at
    /// m_writeBufSize.
    /// </summary>
    private byte[] m_writeBuf;
    private int m_writeBufSize;
    private int m_writeLen;
    private int m_writeBeg;
    private int m_writeEnd;

    // encrypt
    private byte[] m_seed;
    /// <summary>
    /// Upper limit for write-buffer growth in ResizeBuf; Reset sets it to 17000 through
    /// SetBufSize(17).
    /// </summary>
    private int m_maxBufSize;
    private bool m_bEncrypt;          // 是否加密
    private bool m_bCompress;         // 是否压缩

    /// <summary>
    /// Both counters run 0, 1, ..., 65000 and then wrap to 1, so the send and receive sides stay in
    /// step, and any mismatch puts the receiving session into ERROR.
    /// </summary>
    private ushort m_sendSeq;
    private ushort m_recvSeq;

    private int m_sendBytes;          // 按网络的协议发送字节数
    private int m_recvBytes;          // 按网络协议接收字节数
    public CG_TCPSession()
    {
        m_socket = new CG_NetSocket();
        m_sendCmdPkt = new CG_CmdPacket();
        m_recvCmdPkt = new CG_CmdPacket();
        m_sendNetPkt = new CG_NetPacket();
        m_recvNetPkt = new CG_NetPacket();

        m_seed = new byte[MAX_NET_SEED_SIZE];
        m_sendCmdPkt.SetSize(16384);
        m_recvCmdPkt.SetSize(16384);

        m_bEncrypt = false;
        m_bCompress = false;
        m_readBuf = m_writeBuf = null;

        // The packet objects are created once here, while Reset allocates the buffers and sets
        // NET_STATE_ZERO.
        Reset();
    }

    /// <summary>
    /// 加入会话.
    /// </summary>
    /// <param name="socket">Socket.</param>
    public void Attach(Socket socket)
    {
        // On the server side an accepted socket counts as connected at once, and the timestamps
        // restart so that the keep-alive and the 15-minute timeout count from now.
        m_socket.Attach(socket);
        m_state = ENetState.NET_STATE_CONNECTED;
        m_startTime = DateTime.Now;
        m_lastRecvTime = m_startTime;
        m_lastSendTime = m_startTime;
    }
	
    /// <summary>
    /// 里面获取数据.
    /// </summary>
    /// <returns><c>true</c>, 成功得到网络封包中的数据 <c>false</c> 失败或这网络消息</returns>
    /// <param name="packet">Packet.</param>
    public bool GetPacket(CG_CmdPacket packet)
    {
        // System packets (keep-alive, seed) are handled and skipped, and the first ordinary packet
        // is left in the caller's packet with a true result; false means no full ordinary packet
        // is buffered, or RecvPacket hit an error.
        while (RecvPacket(m_recvNetPkt))
        {
            m_recvNetPkt.AttachCmdPacket(packet);
            if (m_recvNetPkt.IsSysPacket())
            {
                HandleSysPacket(packet);
            }
            else
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 是否已死亡.
    /// </summary>
    /// <returns><c>true</c> 死了(网络掉线,出错) <c>false</c> 没死.</returns>
    public bool IsDead()
    {
        return m_state == ENetState.NET_STATE_DEAD || m_state == ENetState.NET_STATE_ERROR;
    }
	
    /// <summary>
    /// 连接.
    /// </summary>
    /// <param name="strRemote">StrRemote.</param>
    /// <param name="port">Port.</param>
    public virtual bool Connect(string strRemote, int port)
    {
        if (!m_socket.Initialize(ProtocolType.Tcp))
        {
            return false;
        }
        // ConnectCallback can run on another thread before BeginConnect returns, so the state
        // is set first and the callback's state is not overwritten.
        m_state = ENetState.NET_STATE_CONNECTING;
        m_connTime = DateTime.Now;
        if (m_socket.BeginConnect(strRemote, port, new AsyncCallback(ConnectCallback)))
        {
            return true;
        }

        m_state = ENetState.NET_STATE_ZERO;
        return false;
    }
    public bool SendPacket(CG_CmdPacket packet)
    {
        return SendPacket(packet, true, false);
    }
    public bool SendPacket(CG_CmdPacket packet, bool flush, bool sys)
    {
        if (m_state != ENetState.NET_STATE_CONNECTED)
        {
            IcLog.LogError(string.Format("SendPacket:(m_state={0})", m_state));
            return false;
        }

        // The packet takes the current sequence number, and the counter only advances after
        // PushData succeeds, so a dropped packet leaves no gap.
        m_sendNetPkt.AddCmdPacket(packet);
        m_sendNetPkt.Seq = m_sendSeq;

        // System packets skip compression and encryption, so the seed packet itself always travels
        // unencrypted.
        if (sys)
        {
            m_sendNetPkt.SetSysPacket();
        }
        else
        {
            // 对发送的消息先压缩后加密
            if (m_bCompress)
            {
                m_sendNetPkt.Compress();
            }
            if (m_bEncrypt)
            {
                m_sendNetPkt.Encrypt(m_seed);
            }
        }

        if (!PushData(m_sendNetPkt.GetBuffer(), 0, m_sendNetPkt.GetTotalSize()))
        {
            return false;
        }

        m_sendSeq++;
        // For example, after 65000 the counter reaches 65001 and is set to 1, so 0 is used only
        // for the first packet after Reset.
        if (m_sendSeq > 65000)
        {
            m_sendSeq = 1;
        }

        if (flush)
        {
            FlushData();
        }
        return true;
    }
    public ENetState GetState()
    {
        return m_state;
    }

    /// <summary>
    /// 获得tcp当前状态.
    /// </summary>
    /// <returns>The tcp state.</returns>
    public ENetState GetTcpState()
    {
        return m_state;
    }

    public int GetTcpRecvDelay()
    {
        return CUtil.TimeSpanInMilliseconds(DateTime.Now, m_lastRecvTime);
    }

    /// <summary>
    /// 默认过程.
    /// </summary>
    public void DefProc()
    {
        // Only CONNECTED and WAITING_SEED do I/O, and WAITING_SEED only reads, so the peer's seed
        // can arrive.
        if (m_state != ENetState.NET_STATE_CONNECTED && m_state != ENetState.NET_STATE_WAITING_SEED)
        {
            return;
        }

        if (m_state == ENetState.NET_STATE_CONNECTED)
        {
            // keep alive
            if (CUtil.TimeSpanInMilliseconds(DateTime.Now, m_lastSendTime) > NET_KEEP_ALIVE_INTERVAL)
            {
                KeepAlive(CUtil.UnixTime());
                m_lastSendTime = DateTime.Now;
            }

            // check dead
            if (CUtil.TimeSpanInMilliseconds(DateTime.Now, m_lastRecvTime) > NET_TIMEOUT)
            {
                m_state = ENetState.NET_STATE_DEAD;
                return;
            }                
            // write buf to port
            FlushData();
        }
        // read port to buf
        ReadData();
    }

    public void Reset()
    {
        // New buffers of MAX_BUFFER_SIZE replace any grown write buffer, and SetBufSize(17) at the
        // end overrides m_maxBufSize with 17000.
        m_readBuf = new byte[MAX_BUFFER_SIZE];
        m_readBufSize = MAX_BUFFER_SIZE;
        m_writeBuf = new byte[MAX_BUFFER_SIZE];
        m_writeBufSize = MAX_BUFFER_SIZE;
        m_maxBufSize = MAX_BUFFER_SIZE;

        m_socket.Close();
        m_sendSeq = 0;
        m_recvSeq = 0;
        m_sendBytes = 0;
        m_recvBytes = 0;

        m_state = ENetState.NET_STATE_ZERO;
        m_writeLen = m_writeBeg = m_writeEnd = 0;
        m_readLen = m_readPos = 0;
        SetBufSize(17);
    }

    /// <summary>
    /// 关闭.
    /// </summary>
    public void Close()
    {
        Reset();
    }

    /// <summary>
    /// 脚本接口的静态处理过程函数.
    /// </summary>
    public void Process()
    {
        DefProc();

        // The state is read after DefProc, so a DEAD state set there by a timeout or a failed send
        // or receive is handled in this same call.
        switch (m_state)
        {
            case ENetState.NET_STATE_CONNECTED:
                while (GetPacket(m_recvCmdPkt))
                {
                    OnReceive(m_recvCmdPkt);
                }
                break;
            case ENetState.NET_STATE_DEAD:
            case ENetState.NET_STATE_ERROR:
                OnDisconnect();
                Close();
                break;
            case ENetState.NET_STATE_WAITING_SEED:
                // Only one packet is examined per call here, and a non-system packet that arrives
                // before the seed is consumed and dropped.
                if (RecvPacket(m_recvNetPkt))
                {
                    m_recvNetPkt.AttachCmdPacket(m_recvCmdPkt);
                    if (m_recvNetPkt.IsSysPacket())
                        HandleSysPacket(m_recvCmdPkt);
                }
                break;
            case ENetState.NET_STATE_CONNECTING:
                // If ConnectCallback has not moved the state on within 15 seconds, the session is
                // closed and OnConnect(false) reports the failure.
                if (CUtil.TimeSpanInMilliseconds(DateTime.Now, m_connTime) > NET_CONNECT_TIMEOUT)
                {
                    Close();
                    OnConnect(false);
                }
                break;
        }
    }
    
    /// <summary>
    /// 收发缓冲区的大小.
    /// </summary>
    /// <param name="kb">Kb.</param>
    public void SetBufSize(int kb)
    {
        // Kilobytes are converted with a factor of 1000, so 17 gives 17000 bytes.
        m_maxBufSize = kb * 1000;
    }
    public void SendSeed(int seed)
    {
        // The seed goes out as a system packet (command, then int), and SetSeed afterwards gives
        // this side the same key the peer derives from that int; a seed of 0 leaves encryption
        // off.
        m_sendCmdPkt.BeginWrite();
        m_sendCmdPkt.WriteShort((short)ENetCmd.SYS_CMD_SEED);//1表示加密
        m_sendCmdPkt.WriteInt(seed);
        SendPacket(m_sendCmdPkt, true, true);
        SetSeed(seed);
    }

    protected virtual void OnReceive(CG_CmdPacket packet)
    {
    }
	
    protected virtual void OnDisconnect()
    {
    }

    protected virtual void OnConnect(bool ret)
    {
    }


    /// <summary>
    /// 保活.
    /// </summary>
    /// <param name="now"> Now.</param>
    public void KeepAlive(int now)
    {
        // The payload is the command, the caller's Unix time and a byte 1, and the peer echoes the
        // time back in SYS_CMD_KEEP_ALIVE_RSP.
        m_sendCmdPkt.BeginWrite();
        m_sendCmdPkt.WriteShort((short)ENetCmd.SYS_CMD_KEEP_ALIVE);
        m_sendCmdPkt.WriteInt(now);
        m_sendCmdPkt.WriteByte(1);
        SendPacket(m_sendCmdPkt, true, true);
    }

    public bool GetLocalAddr(ref string strIP, ref int port)
    {
        return m_socket.GetLocalAddr(ref strIP, ref port);
    }

    public bool GetRemoteAddr(ref string strIP, ref int port)
    {
        return m_socket.GetRemoteAddr(ref strIP, ref port);
    }

    private int HandleSysPacket(CG_CmdPacket packet)
    {//cmd为网络封包命令
        // Every system packet starts with a short command and an int, which is a timestamp for
        // keep-alive and the seed for SYS_CMD_SEED.
        short cmd = packet.ReadShort();
        int now = packet.ReadInt();
        switch (cmd)
        {
            case (short)ENetCmd.SYS_CMD_KEEP_ALIVE:
                m_sendCmdPkt.BeginWrite();
                m_sendCmdPkt.WriteShort((short)ENetCmd.SYS_CMD_KEEP_ALIVE_RSP);
                m_sendCmdPkt.WriteInt(now);
                m_sendCmdPkt.WriteByte(1);
                SendPacket(m_sendCmdPkt, true, true);
                break;
            case (short)ENetCmd.SYS_CMD_KEEP_ALIVE_RSP:
                break;
            // Receiving the seed completes a client connection: the key is set before CONNECTED so
            // the following packets can be decrypted, and then OnConnect(true) runs.
            case (short)ENetCmd.SYS_CMD_SEED:
                SetSeed(now);
                m_state = ENetState.NET_STATE_CONNECTED;
                OnConnect(true);
                break;
            default:
                return 0;
        }
        return cmd;
    }

    private bool RecvPacket(CG_NetPacket packet)
    {
        // BeginRead returns the bytes of one full packet taken from the read buffer, 0 when the
        // buffered bytes do not yet form a packet, and a negative value on failure, which sets
        // ERROR.
        int len = packet.BeginRead(m_readBuf, m_readPos, m_readLen);
        if (len > 0)
        {
            m_readLen -= len;
            m_readPos += len;
            // Decryption comes before the sequence check and decompression, the reverse of the
            // compress-then-encrypt order in SendPacket.
            if (packet.IsEncrypt())
            {
                packet.Decrypt(m_seed);
            }
            if (m_recvSeq != packet.Seq)
            {
                IcLog.LogError(string.Format("Error seq = {0},expect = {1},close session", packet.Seq, m_recvSeq));
                m_state = ENetState.NET_STATE_ERROR;
                return false;
            }
            m_recvSeq++;
            if (m_recvSeq > 65000)
            {
                m_recvSeq = 1;
            }
            if (packet.IsCompress() && !packet.Uncompress())
            {
                return false;
            }
            return true;
        }
        else if (len == 0)
        {
            return false;
        }
        IcLog.LogError(string.Format("RecvPacket packet begin read failed ({0})", len));
        m_state = ENetState.NET_STATE_ERROR;
        return false;
    }

    private bool ReadData()
    {
        // Unread bytes are moved to the front so the free space is contiguous; for example, 40
        // bytes left at offset 100 are copied to 0..39 and the receive starts at 40.
        if (m_readLen == 0)
        {
            m_readPos = 0;
        }
        else if (m_readLen > 0 && m_readPos != 0)
        {
			System.Buffer.BlockCopy(m_readBuf, m_readPos, m_readBuf, 0, m_readLen);
            m_readPos = 0;
        }

        // A result of 0 changes nothing, while a negative result marks the session DEAD.
        int len = m_socket.Recv(m_readBuf, m_readLen, m_readBufSize - m_readLen);
        if (len > 0)
        {
            m_readLen += len;
            m_recvBytes += len;
            m_lastRecvTime = DateTime.Now;

            return true;
        }
        else if (len == 0)
        {
            return false;
        }

        m_state = ENetState.NET_STATE_DEAD;

        return false;
    }

    private bool PushData(byte[] buf, int offset, int len)
    {
        // Growth starts when len is at least the free space, so one byte always stays free. For
        // example, with 16389 bytes and 16000 used, pushing 500 calls ResizeBuf(16501), which
        // passes because 16501 < 17000 and gives a 17000-byte buffer.
        if (len >= m_writeBufSize - m_writeLen)
        {
            if (!ResizeBuf(m_writeLen + len + 1))
            {
                return false;
            }
        }

        m_writeLen += len;
        while (len > 0)
        {
            len--;
            m_writeBuf[m_writeEnd++] = buf[offset++];
            if (m_writeEnd == m_writeBufSize)
            {
                m_writeEnd = 0;
            }
        }
        return true;
    }

    private bool ResizeBuf(int min)
    {
        // The requested minimum is doubled but capped at m_maxBufSize, and a minimum at or above
        // the cap fails, so PushData drops the packet.
        int size = min * 2;
        if (min >= m_maxBufSize)
        {
            return false;
        }
        if (size > m_maxBufSize)
        {
            size = m_maxBufSize;
        }

        byte[] buf = new byte[size];
        // Queued data is unwrapped into the new buffer: contiguous data is copied at once, and
        // wrapped data is copied as the tail from m_writeBeg followed by the head from 0, so it
        // then starts at index 0.
        if (m_writeLen > 0)
        {
            if (m_writeEnd > m_writeBeg)
            {
				System.Buffer.BlockCopy(m_writeBuf, m_writeBeg, buf, 0, m_writeLen);
            }
            else
            {
                int l = m_writeBufSize - m_writeBeg;
				System.Buffer.BlockCopy(m_writeBuf, m_writeBeg, buf, 0, l);
				System.Buffer.BlockCopy(m_writeBuf, 0, buf, l, m_writeLen - l);
            }
        }

        m_writeBuf = buf;
        m_writeBeg = 0;
        m_writeEnd = m_writeLen;
        m_writeBufSize = size;

        return true;
    }

    private void SetSeed(int seed)
    {
        // A seed of 0 switches encryption off and leaves the old key bytes in place.
        if (seed == 0)
        {
            m_bEncrypt = false;
            return;
        }

        // Each key byte is seed % 255 + 1, and the seed is then divided by 19; for example, 510
        // gives 1, 27, 2, then 1 for every remaining byte once the seed reaches 0.
        for (int i = 0; i < MAX_NET_SEED_SIZE; i++)
        {
            m_seed[i] = (byte)(seed % 255 + 1);
            seed /= 19;
        }

        m_bEncrypt = true;
    }

    private void FlushData()
    {
        if (m_writeLen == 0)
        {
            return;
        }

        int len;
        // The contiguous case sends m_writeLen bytes from m_writeBeg in one call, and a partial
        // send just advances m_writeBeg.
        if (m_writeEnd > m_writeBeg)
        {
            len = m_socket.Send(m_writeBuf, m_writeBeg, m_writeLen);
            if (len >= 0)
            {
                m_sendBytes += len;
                m_writeLen -= len;
                m_writeBeg = (m_writeBeg + len) % m_writeBufSize;
            }
            else if (len == -1)
            {
                m_state = ENetState.NET_STATE_DEAD;
                return;
            }
        }
        else
        {
            // In the wrapped case the tail up to the buffer end is sent first, and the head is
            // sent only when all of the tail went out (m_writeBeg wrapped to 0), so bytes leave in
            // order.
            len = m_socket.Send(m_writeBuf, m_writeBeg, m_writeBufSize - m_writeBeg);
            if (len >= 0)
            {
                m_sendBytes += len;
                m_writeLen -= len;
                m_writeBeg = (m_writeBeg + len) % m_writeBufSize;
                if (m_writeBeg != 0)
                {
                    return;
                }
            }
            else if (len == -1)
            {
                m_state = ENetState.NET_STATE_DEAD;
                return;
            }

            len = m_socket.Send(m_writeBuf, 0, m_writeEnd);
            if (len >= 0)
            {
                m_sendBytes += len;
                m_writeLen -= len;
                m_writeBeg = (m_writeBeg + len) % m_writeBufSize;
            }
            else if (len == -1)
            {
                m_state = ENetState.NET_STATE_DEAD;
                return;
            }
        }
    }

    private void ConnectCallback(IAsyncResult ar)
    {
        try
        {
            // On success the socket goes non-blocking and the session waits for the server's seed,
            // with timestamps restarted so keep-alive and timeout count from here.
            Socket client = (Socket)ar.AsyncState;
            client.EndConnect(ar);
            m_socket.SetNonBlocking();

            m_state = ENetState.NET_STATE_WAITING_SEED;
            m_startTime = DateTime.Now;
            m_lastSendTime = m_startTime;
            m_lastRecvTime = m_startTime;
        }
        catch (Exception e)
        {
            // Any exception, including one from EndConnect, closes the session and reports failure
            // through OnConnect(false).
            IcLog.LogError(e);
            Close();
            OnConnect(false);
        }
    }
};
