/// <summary>
/// Type of a friend message kept by IcSocialityData (strFriendMsg.m_iType) for the stamina list:
/// stamina the player received. The server sends no stamina messages yet (SendGetTiLi writes
/// nothing), so that list stays empty.
/// </summary>
public enum FriendMsgTriggerType
{
    Recv = 0,
}
