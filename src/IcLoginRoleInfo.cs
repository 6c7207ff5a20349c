/// <summary>
/// 登录角色信息: one role slot of the account's role list (IcGameHandler.m_oRoleInfo), read from
/// the login server's role list and role creation replies. A data id of 0 is an empty slot.
/// </summary>
public class IcLoginRoleInfo
{
    public int m_iDataId;                       // 角色数据id
    public int m_iRoleType;                     // 角色类型
    public string m_strName = string.Empty;     // 名字
    public int m_iLevel;                        // 等级
    public int m_iPhyle;                        // 阵营
    public int m_iZhanLi;                       // 战力
    public int m_iDelayKillTime;                // 删除时间(服务器时间), 0 未删除
    public int[] m_showType = new int[7];       // 各个部位的外形
    public int[] m_showEffect = new int[7];     // 各个部位的外形特效

    public void Clear()
    {
        m_iDataId = 0;
        m_iRoleType = 0;
        m_strName = string.Empty;
        m_iLevel = 0;
        m_iPhyle = 0;
        m_iZhanLi = 0;
        m_iDelayKillTime = 0;
        System.Array.Clear(m_showType, 0, m_showType.Length);
        System.Array.Clear(m_showEffect, 0, m_showEffect.Length);
    }

    /// <summary>
    /// Reads the block that follows a role's data id: type short, name, level short, camp sbyte,
    /// fighting power int, delete time int, then seven parts of (show type short, effect sbyte)
    /// as IcRole.ReadShow reads them.
    /// </summary>
    public bool ReadInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        m_iRoleType = pPacket.ReadShort();
        m_strName = pPacket.ReadString();
        m_iLevel = pPacket.ReadShort();
        m_iPhyle = pPacket.ReadSByte();
        m_iZhanLi = pPacket.ReadInt();
        m_iDelayKillTime = pPacket.ReadInt();
        for (int i = 0; i < m_showType.Length; i++)
        {
            m_showType[i] = pPacket.ReadShort();
            m_showEffect[i] = pPacket.ReadSByte();
        }
        return true;
    }
}
