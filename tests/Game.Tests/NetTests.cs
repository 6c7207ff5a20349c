using System;
using UnityEngine;
using Xunit;

public class NetTests
{
    static byte[] Seed()
    {
        byte[] seed = new byte[16];    // CG_TCPSession.MAX_NET_SEED_SIZE
        for (int i = 0; i < seed.Length; i++)
        {
            seed[i] = (byte)(i * 37 + 11);
        }
        return seed;
    }

    // Frames a command packet the way CG_TCPSession.SendPacket does and returns the wire bytes.
    static byte[] Frame(CG_CmdPacket cmd, ushort seq, byte[] seed, bool compress)
    {
        CG_NetPacket net = new CG_NetPacket();
        net.AddCmdPacket(cmd);
        net.Seq = seq;
        if (compress)
        {
            net.Compress();
        }
        if (seed != null)
        {
            net.Encrypt(seed);
        }
        byte[] wire = new byte[net.GetTotalSize()];
        Buffer.BlockCopy(net.GetBuffer(), 0, wire, 0, wire.Length);
        return wire;
    }

    [Fact]
    public void Packets_RoundTripEveryTypeThroughTheEncryptedFrame()
    {
        EngineLoop.Reset();
        CG_CmdPacket cmd = new CG_CmdPacket();
        cmd.BeginWrite();
        cmd.WriteShort(1001);
        cmd.WriteString("角色名abc");
        cmd.WriteRawString("account");
        cmd.WriteInt(-123456789);
        cmd.WriteFloat(2.5f);
        cmd.WriteByte((sbyte)-5);
        cmd.WriteByte((byte)200);
        cmd.WriteString(string.Empty);

        byte[] seed = Seed();
        byte[] wire = Frame(cmd, 7, seed, false);
        // The data travels encrypted: the raw account bytes are not on the wire.
        Assert.DoesNotContain("account", System.Text.Encoding.ASCII.GetString(wire));

        CG_NetPacket recv = new CG_NetPacket();
        Assert.Equal(wire.Length, recv.BeginRead(wire, 0, wire.Length));
        Assert.Equal((ushort)7, recv.Seq);
        Assert.True(recv.IsEncrypt());
        recv.Decrypt(seed);
        CG_CmdPacket read = new CG_CmdPacket();
        recv.AttachCmdPacket(read);

        Assert.Equal(1001, read.ReadShort());
        Assert.Equal("角色名abc", read.ReadString());
        Assert.Equal("account", read.ReadRawString());
        Assert.Equal(-123456789, read.ReadInt());
        Assert.Equal(2.5f, read.ReadFloat());
        Assert.Equal(-5, read.ReadSByte());
        Assert.Equal(200, read.ReadByte());
        Assert.Equal(string.Empty, read.ReadString());
        // Past the end a read gives 0.
        Assert.Equal(0, read.ReadInt());
    }

    [Fact]
    public void Packets_FrameIsReadOnlyWhenWholeAndOneAtATime()
    {
        EngineLoop.Reset();
        CG_CmdPacket a = new CG_CmdPacket();
        a.BeginWrite();
        a.WriteInt(11);
        CG_CmdPacket b = new CG_CmdPacket();
        b.BeginWrite();
        for (int i = 0; i < 200; i++)
        {
            b.WriteInt(42);
        }
        byte[] first = Frame(a, 0, null, false);
        byte[] second = Frame(b, 1, null, true);
        byte[] stream = new byte[first.Length + second.Length];
        Buffer.BlockCopy(first, 0, stream, 0, first.Length);
        Buffer.BlockCopy(second, 0, stream, first.Length, second.Length);

        CG_NetPacket recv = new CG_NetPacket();
        Assert.Equal(0, recv.BeginRead(stream, 0, CG_NetPacket.HEADER_SIZE - 1));
        Assert.Equal(0, recv.BeginRead(stream, 0, first.Length - 1));
        Assert.Equal(first.Length, recv.BeginRead(stream, 0, stream.Length));
        CG_CmdPacket read = new CG_CmdPacket();
        recv.AttachCmdPacket(read);
        Assert.Equal(11, read.ReadInt());
        Assert.Equal(0, read.ReadInt());

        // The repeated ints shrink when compressed and come back whole.
        Assert.True(second.Length < 200 * 4);
        Assert.Equal(second.Length, recv.BeginRead(stream, first.Length, second.Length));
        Assert.True(recv.IsCompress());
        Assert.True(recv.Uncompress());
        recv.AttachCmdPacket(read);
        for (int i = 0; i < 200; i++)
        {
            Assert.Equal(42, read.ReadInt());
        }
        Assert.Equal(0, read.ReadInt());
    }

    [Fact]
    public void Packets_HeaderLongerThanAPacketIsAnError()
    {
        byte[] bad = new byte[CG_NetPacket.HEADER_SIZE];
        bad[0] = 0xff;
        bad[1] = 0xff;
        Assert.Equal(-1, new CG_NetPacket().BeginRead(bad, 0, bad.Length));
    }
}
