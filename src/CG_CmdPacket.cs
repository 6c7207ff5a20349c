/*
 * Builds and parses a binary command packet. In the write phase it appends fixed-size numbers and
 * length-prefixed strings into its own byte buffer. In the read phase it walks either that buffer
 * or a caller's array with a moving offset. Every value passes through the private WriteData and
 * ReadData helpers, which check the bounds and move the offsets, so a write that does not fit
 * returns false and a read past the end yields zero. On platforms other than the iPhone player,
 * strings are converted between UTF-8 and the server code page. Call BeginWrite or BeginRead
 * before the matching methods.
 */
using System;
using System.Text;
using UnityEngine;

public class CG_CmdPacket
{
    public const int DEFAULT_CMD_PACKET_SIZE = 1024;
    public const int MAX_CMD_PACKET_SIZE = 16384;

    public const int BYTE_SIZE = 1;
    public const int INT32_SIZE = 4;
    public const int SHORT_SIZE = 2;
    public const int FLOAT_SIZE = 4;
    public const int LONG64_SIZE = 8;

    public const int OP_READ = 1;
    public const int OP_WRITE = 2;
    /// <summary>
    /// Set only off the iPhone player. On the iPhone player it stays null, and each string path
    /// checks the platform before converting.
    /// </summary>
    public static Encoding serverEncoding;
    public static Encoding clientEncoding;
    public int m_nReadOffset;
    public int m_op;
    /// <summary>
    /// For writes this is the count of bytes written. For reads it is an absolute end index into
    /// m_pReadData, not a length counted from the read offset.
    /// </summary>
    public int m_nLen;
    public int m_nWriteOffset;
    public int m_nMaxSize;
    /// <summary>
    /// m_pData is the buffer owned by the packet and filled by writes and CopyData. m_pReadData is
    /// the array being read, which may be m_pData or a caller's array.
    /// </summary>
    byte[] m_pData;
    byte[] m_pReadData;

    public CG_CmdPacket()
    {
        m_nMaxSize = 0;
        m_nLen = 0;
        m_nReadOffset = 0;
        m_nWriteOffset = 0;
        m_pData = null;
        m_pReadData = null;
        m_op = 0;

        SetSize(DEFAULT_CMD_PACKET_SIZE);
    }

    static CG_CmdPacket()
    {
        clientEncoding = Encoding.UTF8;
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            serverEncoding = Encoding.GetEncoding(936);
        }
    }

    public void BeginWrite()
    {
        // Length and write offset are reset together. WriteData checks capacity against m_nLen but
        // stores at m_nWriteOffset, so the two must stay equal.
        m_nLen = 0;
        m_nWriteOffset = 0;
        m_op = OP_WRITE;
    }

    public void BeginRead(byte[] p, int len)
    {
        m_pReadData = p;
        m_nLen = len;
        m_nReadOffset = 0;
        m_op = OP_READ;
    }

    public void BeginRead(byte[] p, int len, int offset)
    {
        m_pReadData = p;
        // The end bound becomes absolute: with len 10 and offset 4, reads cover indices 4 through
        // 13.
        m_nLen = len + offset;
        m_nReadOffset = offset;
        m_op = OP_READ;
    }

    public void BeginRead()
    {
        BeginRead(m_pData, m_nLen);
    }

    /// <summary>
    /// Wire format is a short holding the byte count plus one, then the bytes, then a terminator
    /// byte, so two one-byte characters take 5 bytes with a prefix of 3. A prefix below 1,
    /// including a short that could not be read, consumes nothing more. A prefix of 1 skips only
    /// the terminator.
    /// </summary>
    string ReadString(bool encoding)
    {
        string ret = string.Empty;
        int size = ReadShort();

        if (size < 1)
            return ret;

        if (size == 1)
        {
            m_nReadOffset++;

            return string.Empty;
        }

        byte[] buf = new byte[size - 1];
        bool successed = ReadData(buf, size - 1);
        // On the iPhone player the payload and terminator are still consumed, but the result stays
        // empty.
        if (successed == true && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            // The encoded variant re-encodes the bytes from the server code page to UTF-8 before
            // decoding. The raw variant decodes them directly as UTF-8.
            byte[] normalBytes = encoding == true ? Encoding.Convert(serverEncoding, clientEncoding, buf) : buf;
            ret = clientEncoding.GetString(normalBytes);
        }

        ReadByte();
        return ret;
    }

    public string ReadString()
    {
        return ReadString(true);
    }
    
    public string ReadRawString()
    {
        return ReadString(false);
    }

    /// <summary>
    /// Each numeric read gets its start index from ReadData and converts with BitConverter in the
    /// platform's byte order. When too few bytes remain, the offset stays put and 0 is returned,
    /// which looks the same as a real zero.
    /// </summary>
    public float ReadFloat()
    {
        float ret = 0.0f;
        int offset = 0;
        if (ReadData(FLOAT_SIZE, ref offset))
        {
            ret = BitConverter.ToSingle(m_pReadData, offset);
        }
        return ret;
    }

    public int ReadInt()
    {
        int ret = 0;
        int offset = 0;
        if (ReadData(INT32_SIZE, ref offset))
        {
            ret = BitConverter.ToInt32(m_pReadData, offset);
        }
        return ret;
    }

    public short ReadShort()
    {
        Int16 ret = 0;
        int offset = 0;
        if (ReadData(SHORT_SIZE, ref offset))
        {
            ret = BitConverter.ToInt16(m_pReadData, offset);
        }

        return ret;
    }

    public byte ReadByte()
    {
        byte ret = 0;
        int offset = 0;
        if (ReadData(BYTE_SIZE, ref offset))
        {
            ret = m_pReadData[offset];
        }

        return ret;
    }

    public sbyte ReadSByte()
    {
        return (sbyte)ReadByte();
    }

    bool WriteString(string str, bool encoding)
    {
        if (str == null)
        {
            return false;
        }
        
        IcLog.AddLogText("WriteString_str="+str);
        IcLog.AddLogText("Application.platform="+Application.platform);
        
        byte[] size = clientEncoding.GetBytes(str);
        byte[] buf = (encoding == true && Application.platform != RuntimePlatform.IPhonePlayer) ? Encoding.Convert(clientEncoding, serverEncoding, size) : size;
        // The prefix counts bytes after conversion, not characters, so a multi-byte character
        // counts as more than one.
        short stringSize = (short)buf.Length;
        // The extra one accounts for the zero byte written last, which ReadString subtracts and
        // then skips.
        if (!WriteShort((short)(stringSize + 1)))
        {
            return false;
        }

        if (!WriteData(buf, stringSize))
        {
            return false;
        }

        if (!WriteByte(0))
        {
            return false;
        }

        return true;
    }

    public bool WriteString(string str)
    {
        return WriteString(str, true);
    }

    public bool WriteRawString(string str)
    {
        return WriteString(str, false);
    }

    public bool WriteFloat(float f)
    {
        return WriteData(BitConverter.GetBytes(f), FLOAT_SIZE);
    }

    public bool WriteInt(int i)
    {
        return WriteData(BitConverter.GetBytes(i), INT32_SIZE);
    }

    public bool WriteShort(short s)
    {
        return WriteData(BitConverter.GetBytes(s), SHORT_SIZE);
    }

    public bool WriteByte(byte b)
    {
        return WriteData(b);
    }

    public bool WriteByte(sbyte b)
    {
        return WriteData((byte)b);
    }

    /// <summary>
    /// The owned buffer is replaced with one exactly len bytes long, so the copy fills it and any
    /// later write fails. A length above 16384 fails before anything changes.
    /// </summary>
    public bool CopyData(byte[] buf, int len)
    {
        if (!SetSize(len))
            return false;

        Buffer.BlockCopy(buf, 0, m_pData, 0, len);
        m_nLen = len;

        return true;
    }

    /// <summary>
    /// In read mode this returns the array being read, otherwise the write buffer, so GetDataSize
    /// matches whichever one is active.
    /// </summary>
    public byte[] GetData()
    {
        if (m_op == OP_READ)
        {
            return m_pReadData;
        }

        return m_pData;
    }

    public int GetDataSize()
    {
        return m_nLen;
    }

    public int GetMaxSize()
    {
        return m_nMaxSize;
    }

    /// <summary>
    /// A fresh zeroed buffer is allocated and the old contents are discarded, while m_nLen and the
    /// offsets are left as they were.
    /// </summary>
    public bool SetSize(int len)
    {
        if (len > MAX_CMD_PACKET_SIZE)
        {
            return false;
        }

        m_pData = new byte[len];
        m_nMaxSize = len;

        return m_pData != null;
    }

    /// <summary>
    /// Bytes are copied from index 0 up to the source's m_nLen. For a packet read with an offset,
    /// this includes the bytes before that offset.
    /// </summary>
    public bool CloneFrom(CG_CmdPacket packet)
    {
        return CopyData(packet.GetData(), packet.GetDataSize());
    }

    /// <summary>
    /// m_nLen is kept, so reading stops where writing ended.
    /// </summary>
    public void FromWrite2Read()
    {
        m_op = OP_READ;

        m_pReadData = m_pData;

        m_nReadOffset = 0;
    }

    public bool IsReading()
    {
        return m_op == OP_READ;
    }

    public bool IsWritting()
    {
        return m_op == OP_WRITE;
    }



    bool WriteData(byte[] data, int len)
    {
        if (m_nLen + len > m_nMaxSize)
            return false;
        if (data == null)
            return false;

        Buffer.BlockCopy(data, 0, m_pData, m_nWriteOffset, len);
        m_nLen += len;
        m_nWriteOffset += len;

        return true;
    }

    bool WriteData(byte data)
    {
        const int len = 1;
        if (m_nLen + len > m_nMaxSize)
            return false;

        m_pData[m_nWriteOffset] = data;
        m_nLen += len;
        m_nWriteOffset += len;

        return true;
    }

    /// <summary>
    /// Reserves len bytes. On success it returns the start index through offset and advances the
    /// read offset; on failure neither changes, which is why callers set offset to 0 first.
    /// </summary>
    bool ReadData(int len, ref int offset)
    {
        if (len <= 0)
        {
            return false;
        }

        if (m_nReadOffset + len > m_nLen)
        {
            return false;
        }

        offset = m_nReadOffset;
        m_nReadOffset += len;

        return true;
    }

    bool ReadData(byte[] data, int len)
    {
        if (len <= 0 || data == null)
        {
            return false;
        }

        if (m_nReadOffset + len > m_nLen)
        {
            return false;
        }

        Buffer.BlockCopy(m_pReadData, m_nReadOffset, data, 0, len);
        m_nReadOffset += len;

        return true;
    }

    /// <summary>
    /// Returns the byte length of the string after conversion to the server code page, without
    /// prefix or terminator. On the iPhone player it returns the character count instead.
    /// </summary>
    public static int GetSEncLen(string strOri)
    {
        byte[] byteSize = clientEncoding.GetBytes(strOri);
        byte[] buf = null;
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            buf = Encoding.Convert(clientEncoding, serverEncoding, byteSize);
            return buf.Length;
        }

        return strOri.Length;
    }
}
