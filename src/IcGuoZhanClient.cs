/*
 * Decodes a battle-result packet into the winning side, two side totals and a list of per-role
 * rows, then asks the result panel to rebuild if its singleton exists. The panel later finds this
 * component on the "guozhanpanel" window and reads these public fields directly. test fills the
 * same fields with fixed values through the same path.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 国战面板客户端
/// </summary>
public class IcGuoZhanClient : MonoBehaviour {
    /// <summary>
    /// 面板中的活动信息
    /// </summary>
    public struct stGuoZhanInfo {
        public int      iPhyle;         // 阵营
        public int      iGongXun;       // 功勋
        public string   strName;        // 名字
        public int      iKill;          // 击杀
        public int      iDead;          // 死亡
    }

    public int m_iWinPhyle;         // 获胜阵营
    public int  m_iTianChaoGong;
    public int  m_iWangGuoGong;

    /// <summary>
    /// ReadInfo and test both append without clearing, so a second call adds rows after the
    /// existing ones; the panel walks them in list order.
    /// </summary>
    public List<stGuoZhanInfo> m_oRoleList = new List<stGuoZhanInfo>();

    /// <summary>
    /// 读取信息
    /// </summary>
    /// <param name="cmd"></param>
    public void ReadInfo(CG_CmdPacket cmd) {
        // Read order must match the packet layout: byte winner, two ints, a short count, then per
        // role a byte, short, string, short and short.
        m_iWinPhyle         = cmd.ReadByte();           // 获胜阵营
        m_iTianChaoGong     = cmd.ReadInt();
        m_iWangGuoGong      = cmd.ReadInt();

        // A count of zero or less skips the loop and leaves the list as it was.
        short iCount        = cmd.ReadShort();
        for (int i = 0; i < iCount; i++) {
            stGuoZhanInfo oInfo = new stGuoZhanInfo();

            oInfo.iPhyle        = cmd.ReadByte();
            oInfo.iGongXun      = cmd.ReadShort();
            oInfo.strName       = cmd.ReadString();
            oInfo.iKill         = cmd.ReadShort();
            oInfo.iDead         = cmd.ReadShort();

            m_oRoleList.Add(oInfo);
        }

        // If the panel does not exist yet, its own Start calls Init, which reads these fields
        // then.
        if (IcGuoZhanPaner.Instance != null) {
            IcGuoZhanPaner.Instance.Init();
        }
    }

    /// <summary>
    /// 测试列表用
    /// </summary>
    public void test() {
        m_iWinPhyle = 2;
        m_iTianChaoGong = 100;
        m_iWangGuoGong = 100;

        int iCount = 20;
        for (int i = 0; i < iCount; i++) {
            stGuoZhanInfo oInfo = new stGuoZhanInfo();

            // Alternates sides 2 and 1, so the twenty rows split ten per column.
            oInfo.iPhyle = i%2 + 1;
            oInfo.iGongXun = 10;
            oInfo.strName ="tttttt";
            oInfo.iKill = 10;
            oInfo.iDead = 10;

            m_oRoleList.Add(oInfo);
        }

        if (IcGuoZhanPaner.Instance != null) {
            IcGuoZhanPaner.Instance.Init();
        }
    }
}
