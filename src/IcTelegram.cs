using System;


/// <summary>
/// A message passed through IcMessageDispatcher. When delayed, DispatchTime is in Time.time
/// seconds. Every field defaults to -1 until the constructor sets it.
/// </summary>
public class IcTelegram
{
    public UnityEngine.Object ExtraInfo;
    public int Sender = -1;
    public int Receiver = -1;
    public int Msg = -1;
    public float DispatchTime = -1;

    public const int Msg_Blank = 0;
    public const int Msg_PathReady = 1; // Role move successfully
    public const int Msg_NoPathAvailable = 2; // didn't find any pathway to go
    public const int Msg_GoalQueueEmpty = 3; // no more target, this move have been finished


    /// <summary>
    /// Always passes 0 as the time; DispatchMsg overwrites it only for delayed sends.
    /// </summary>
    public IcTelegram(float time, int sender, int receiver, int msg, UnityEngine.Object info = null)
    {
        this.Sender = sender;
        this.Receiver = receiver;
        this.Msg = msg;
        this.DispatchTime = time;
        this.ExtraInfo = info;
    }
}
