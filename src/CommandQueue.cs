/*
 * Value structs holding network buffers: TByteArray is a byte array with an index and size, and
 * TCommands is a receive packet buffer plus a TNetMsg array with head and tail positions.
 */
using System;
using UnityEngine;

public struct TByteArray
{
    public int      Index;
    public int      Size;

    public byte[]   Data;

    public TByteArray(int DataSize)
    {
        Index = 0;
        Size = 0;
        Data = new byte[DataSize];
    }
}

public struct TCommands
{
    public byte[] RecPacket;

    public TNetMsg[] Cmds;
    public int CmdHead;
    public int CmdTail;

    public int Who;
    public byte MsgNo;
    public byte SubNo;

    /// <summary>
    /// Allocates both arrays at the given lengths; every counter and header field starts at zero.
    /// </summary>
    public TCommands(int PacketSize, int CommandSize)
    {
        RecPacket = new byte[PacketSize];
        Cmds = new TNetMsg[CommandSize];
        CmdHead = 0;
        CmdTail = 0;
        Who = 0;
        MsgNo = 0;
        SubNo = 0;
    }
}
