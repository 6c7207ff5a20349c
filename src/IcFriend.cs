  
//好友的信息
public class IcFriendData
{
   public int  m_iDataId;
   public short m_iType;
   public sbyte m_iLine;
   public short m_iLevel;
   public int   m_iState;
   public int m_iZhanLi;
   public short m_starLvl;
   public int m_youhaodu;
   public string  m_strName = string.Empty;
   public string m_strGuildName = string.Empty;

  
    public IcFriendData()
	{       
	
	}


    /// <summary>
    /// Reads fields in a fixed order that must match the packet layout; bNoSele false skips the
    /// state and youhaodu reads and keeps their old values.
    /// </summary>
    public bool ReadCmd(CG_CmdPacket pPacket, bool bNoSele = true)
    {
        m_iDataId = pPacket.ReadInt();
        // An id below 1 stops reading here, so the other fields keep their previous values.
        if (m_iDataId < 1)
        {           
            return false ;
        }

        m_iType = pPacket.ReadShort();
        m_iLine = pPacket.ReadSByte();
        m_iLevel = pPacket.ReadShort();
        m_iZhanLi = pPacket.ReadInt();
        
        m_strName = pPacket.ReadString();

        if (bNoSele)
        {
            // State and youhaodu arrive as shorts and are widened into the int fields.
            m_iState = pPacket.ReadShort();
            m_youhaodu = pPacket.ReadShort();
        }

        return true ;
    }

    //设置状态 bAdd 为true表示添加
    public void SetState(int iState, bool bAdd)
    {
        if (bAdd)
        {
            m_iState |= iState;
        }
        else
        {
            // Removing clears only the given bits: for a state of 5, removing 4 gives 5 & ~4 = 1.
            iState = ~iState;
            m_iState &= iState;
        }
    }
    public void SetState(int iState)
    {
        m_iState = iState;
    }

    //是否为所给状态
    public bool IsState(int iSate)
    {
        return (m_iState & iSate) != 0;
    }

    //更新线路状态
    public bool UpdateLine(sbyte iLine)
    {
       m_iLine = iLine;

       string StrText = string.Format(Language.Get(string.Format("FriendLine_{0}", iLine)), m_strName);

       if (m_iLine == 0 && m_iDataId == CGameWorld.GetSocialityData().m_iInvitedId)
       {//邀请的人离线
          CGameWorld.GetSocialityData().m_iInvitedId = 0;
       }
       // The chat notice is pushed only while bit 2 is unset.
       if (!IsState(2))
       {
           IcChatUIData.PushMessage(StrText, string.Format("[00ffff]{0}[-]", Language.Get("TextTiShi")));
       }
       return true;
    }
    //在线状态
    public bool IsOnLine()
    {
        return m_iLine == 1;
    }       
}

//插入的结构点
public class strFriendMsg
{
    public sbyte m_iType;//状态
    public int m_iTarId;
    public int m_iDoTime; 
    public string m_strTarName = string.Empty;
    public string m_strInfo = string.Empty ;

    public strFriendMsg()
    {
    }
}


/// <summary>
/// Pairs a data id with a name that starts empty rather than null.
/// </summary>
public class strFeiFriendInfo
{
  
    public int m_iDataId;
    public string m_strName = string.Empty ;
   

    public strFeiFriendInfo()
    {
   

    }
}
