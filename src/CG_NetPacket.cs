using System;
using ICSharpCode.SharpZipLib.Zip.Compression;

/// <summary>
/// 网络封包: the frame that CG_TCPSession puts around one CG_CmdPacket.
/// Header (HEADER_SIZE = 5 bytes, CG_TCPSession.MAX_BUFFER_SIZE is 16k + 5): ushort size of the
/// data that follows, ushort sequence number, byte flags (sys, encrypted, compressed); numbers in
/// BitConverter's byte order like CG_CmdPacket. Encryption and compression cover the data only.
/// </summary>
public class CG_NetPacket
{
    public const int HEADER_SIZE = 5;
    public const int MAX_DATA_SIZE = CG_CmdPacket.MAX_CMD_PACKET_SIZE;

    private const byte FLAG_SYS = 0x01;
    private const byte FLAG_ENCRYPT = 0x02;
    private const byte FLAG_COMPRESS = 0x04;

    private byte[] m_buffer;
    private int m_dataSize;
    private byte m_flag;

    public ushort Seq { get; set; }

    public CG_NetPacket()
    {
        m_buffer = new byte[HEADER_SIZE + MAX_DATA_SIZE];
        m_dataSize = 0;
        m_flag = 0;
    }

    public byte[] GetBuffer()
    {
        WriteHeader();
        return m_buffer;
    }

    public int GetTotalSize()
    {
        return HEADER_SIZE + m_dataSize;
    }

    public bool IsSysPacket() { return (m_flag & FLAG_SYS) != 0; }
    public bool IsEncrypt() { return (m_flag & FLAG_ENCRYPT) != 0; }
    public bool IsCompress() { return (m_flag & FLAG_COMPRESS) != 0; }

    public void SetSysPacket()
    {
        m_flag |= FLAG_SYS;
    }

    /// <summary>
    /// Takes the written bytes of a command packet as this packet's data; the flags start clear.
    /// </summary>
    public bool AddCmdPacket(CG_CmdPacket packet)
    {
        int len = packet.GetDataSize();
        if (len > MAX_DATA_SIZE)
        {
            IcLog.LogError(string.Format("CG_NetPacket: command packet too large ({0})", len));
            return false;
        }
        Buffer.BlockCopy(packet.GetData(), 0, m_buffer, HEADER_SIZE, len);
        m_dataSize = len;
        m_flag = 0;
        return true;
    }

    /// <summary>
    /// Points a command packet at this packet's data for reading.
    /// </summary>
    public void AttachCmdPacket(CG_CmdPacket packet)
    {
        packet.BeginRead(m_buffer, m_dataSize, HEADER_SIZE);
    }

    /// <summary>
    /// Reads one whole packet from buf at pos, where len bytes are available.
    /// Returns the bytes it took, 0 while the packet is not complete yet, -1 on a bad header.
    /// </summary>
    public int BeginRead(byte[] buf, int pos, int len)
    {
        if (len < HEADER_SIZE)
        {
            return 0;
        }
        int size = BitConverter.ToUInt16(buf, pos);
        if (size > MAX_DATA_SIZE)
        {
            return -1;
        }
        if (len < HEADER_SIZE + size)
        {
            return 0;
        }
        Seq = BitConverter.ToUInt16(buf, pos + 2);
        m_flag = buf[pos + 4];
        Buffer.BlockCopy(buf, pos + HEADER_SIZE, m_buffer, HEADER_SIZE, size);
        m_dataSize = size;
        return HEADER_SIZE + size;
    }

    /// <summary>
    /// The protocol's stream cipher: each data byte is xored with the session seed (16 bytes, see
    /// CG_TCPSession.SetSeed) and a running key, so equal bytes encode differently along the data.
    /// </summary>
    public void Encrypt(byte[] seed)
    {
        Crypt(seed);
        m_flag |= FLAG_ENCRYPT;
    }

    public void Decrypt(byte[] seed)
    {
        Crypt(seed);
        m_flag = (byte)(m_flag & ~FLAG_ENCRYPT);
    }

    private void Crypt(byte[] seed)
    {
        byte key = (byte)Seq;
        for (int i = 0; i < m_dataSize; i++)
        {
            byte s = seed[i % seed.Length];
            m_buffer[HEADER_SIZE + i] ^= (byte)(s ^ key);
            key = (byte)(key + s);
        }
    }

    public bool Compress()
    {
        Deflater deflater = new Deflater();
        deflater.SetInput(m_buffer, HEADER_SIZE, m_dataSize);
        deflater.Finish();
        byte[] output = new byte[MAX_DATA_SIZE];
        int len = deflater.Deflate(output);
        if (!deflater.IsFinished || len >= m_dataSize)
        {
            // Data that does not shrink is sent as it is.
            return false;
        }
        Buffer.BlockCopy(output, 0, m_buffer, HEADER_SIZE, len);
        m_dataSize = len;
        m_flag |= FLAG_COMPRESS;
        return true;
    }

    public bool Uncompress()
    {
        try
        {
            Inflater inflater = new Inflater();
            inflater.SetInput(m_buffer, HEADER_SIZE, m_dataSize);
            byte[] output = new byte[MAX_DATA_SIZE];
            int len = inflater.Inflate(output);
            if (!inflater.IsFinished)
            {
                return false;
            }
            Buffer.BlockCopy(output, 0, m_buffer, HEADER_SIZE, len);
            m_dataSize = len;
            m_flag = (byte)(m_flag & ~FLAG_COMPRESS);
            return true;
        }
        catch (Exception e)
        {
            IcLog.LogError(e);
            return false;
        }
    }

    private void WriteHeader()
    {
        Buffer.BlockCopy(BitConverter.GetBytes((ushort)m_dataSize), 0, m_buffer, 0, 2);
        Buffer.BlockCopy(BitConverter.GetBytes(Seq), 0, m_buffer, 2, 2);
        m_buffer[4] = m_flag;
    }
}
