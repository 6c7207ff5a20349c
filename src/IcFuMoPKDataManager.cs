/*
 * Client side of a betting room with ten bet areas. Each send method writes a c2r_dungeon or
 * c2r_chat command and a sub-command byte to the map connection. Each read method parses a server
 * packet into fields and passes them to the bet UI manager. Entering a room refills the player
 * list and bet totals, then requests the record list. KaiPai stores the cards, types, win byte,
 * lamp pair and fight result, which FightForPKBattle later uses to pick and play a fight demo.
 * ReadPKFightAwardData refills the award slots and m_iFight, which FightOver reads to close the
 * result window, show a scroll result or open the item award panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcFuMoPKDataManager {

    /// <summary>
    /// Award outcome set by ReadPKFightAwardData: 0 when the two lamp values differ, 1 when they
    /// match but the first item id is not positive, 2 when they match with an item; FightOver
    /// branches on it.
    /// </summary>
    public int m_iFight = 0;

    /// <summary>
    /// Players in the room, rebuilt by ReadIntoRoom through AddPlayer and trimmed by
    /// PlayerLeaveRoom; GetAllPlayer hands out this same list object.
    /// </summary>
    private List<IcFuMoPlayerItemData> m_playerDatasList = new List<IcFuMoPlayerItemData>();
    
    //景内下注总筹码数量
    public int[] m_betsNum = new int[10];

    /// <summary>
    /// Cleared and refilled on every ReadPKResultJiLu, in the order the records arrive.
    /// </summary>
    public List<IcFuMoPkReslutJiLuData> m_listPKResultJiLu = new List<IcFuMoPkReslutJiLuData>();//记录

    /// <summary>
    /// Layout is index j * 3 + i: slots 0 to 2 hold the first side's three cards and slots 3 to 5
    /// the second side's.
    /// </summary>
    int[] m_iPkResultPaiNum = new int[6];//牌数字记录
    int[] m_iPaiType = new int[2];//牌形状记录
    /// <summary>
    /// Holds -2 until the first KaiPai overwrites it with the win byte.
    /// </summary>
    int m_iWin = -2;//从记录
    /// <summary>
    /// Indexed by m_iNowBossId, which must be 0 to 3, to choose the fight demo data in
    /// FightForPKBattle.
    /// </summary>
    public int[] m_iBossID = new int[] { 1302, 1303, 1304, 1305 };//对应的fightdemodata  黑虎，黑风，玄武检，白虎
    public int[] m_iBossTextureID = new int[] { 1402, 1405, 1403, 1404 };//对应的魔神的ID 
    /// <summary>
    /// Set from the first lamp value by both KaiPai and ReadPKFightAwardData, so whichever ran last
    /// decides the boss FightForPKBattle uses.
    /// </summary>
    int m_iNowBossId = -1;//当前打的boss   新旧版本对应关系 白虎：旧刀疤 新狮子  玄武：旧熊 新貔貅  青龙：旧蜈蚣，新刀疤 黑虎：旧狼 新吊睛白额虎
    /// <summary>
    /// Written by KaiPai and then overwritten with m_iFight by ReadPKFightAwardData;
    /// FightForPKBattle acts only on 0 to 2.
    /// </summary>
    int m_iFightPk = -1;//战斗结果-2默认（战斗无结果）-1吊睛白额-0狮子-貔貅  1,赢 2,半边赢 3,输 
    int[] m_iCaiDeng = new int[2];//彩灯两个位置
    /// <summary>
    /// One flag per bet area, refreshed for all ten areas on each KaiPai.
    /// </summary>
    int[] m_iNowZhong = new int[10];//中的线0:没中 1中

    //打了以后显示字
    int[] m_iItemId = new int[5];//物品的id ，0没奖励
    /// <summary>
    /// Together with m_iItemId, five award slots that ClearPKFightAwardData zeroes;
    /// ReadPKFightAwardData refills them only when both lamp values match.
    /// </summary>
    int[] m_iItemNum = new int[5];//物品的数量
    public int[] m_iPKCaiDeng = new int[2];//彩灯两个位置

    public IcFuMoPKDataManager() {
    }

    #region send to server

    /// <summary>
    /// 进入房间
    /// </summary>
    public void InToRoom() {
        // With no map connection, or when no packet can be started, the request is silently
        // dropped; every send method here uses the same two guards.
        CNet net = CGameWorld.GetApp().MapNet;
        if (null == net)
            return;
        CG_CmdPacket sendPacket = net.BeginWrite();
        if (null == sendPacket)
            return;
        // A 16-bit command comes first, then the one-byte sub-command, as in the other dungeon
        // requests.
        sendPacket.WriteShort(CmdDefine.c2r_dungeon);
        sendPacket.WriteByte(CmdDefine.GAME_INTOGAME);
        net.Send(sendPacket);
    }

    /// <summary>
    /// 离开房间
    /// </summary>
    public void LeaveRoom() {
        CNet net = CGameWorld.GetApp().MapNet;
        if (null == net)
            return;
        CG_CmdPacket sendPacket = net.BeginWrite();
        if (null == sendPacket)
            return;
        sendPacket.WriteShort(CmdDefine.c2r_dungeon);
        sendPacket.WriteByte(CmdDefine.GAME_LEAVE_ROOM);
        net.Send(sendPacket);
    }

    /// <summary>
    /// 下注 , iIndex为下注的区域,yaFen为下注的数目
    /// </summary>
    /// <param name="iIndex"></param>
    /// <param name="yaFen"></param>
    public void YaFen(int iIndex, int yaFen) {
        CNet net = CGameWorld.GetApp().MapNet;
        if (null == net)
            return;
        CG_CmdPacket sendPacket = net.BeginWrite();
        if (null == sendPacket)
            return;
        sendPacket.WriteShort(CmdDefine.c2r_dungeon);
        sendPacket.WriteByte(CmdDefine.GAME_YA_FEN);
        // The area goes out as one signed byte and the amount as a 32-bit int.
        sendPacket.WriteByte((sbyte)iIndex);
        sendPacket.WriteInt(yaFen);
        net.Send(sendPacket);
    }

    /// <summary>
    /// Sends only the GAME_CLIENT_OK sub-command, with no payload.
    /// </summary>
    public void ClientKaiPaiAnimatOk() {
        CNet net = CGameWorld.GetApp().MapNet;
        if (null == net)
            return;
        CG_CmdPacket sendPacket = net.BeginWrite();
        if (null == sendPacket)
            return;
        sendPacket.WriteShort(CmdDefine.c2r_dungeon);
        sendPacket.WriteByte(CmdDefine.GAME_CLIENT_OK);
        net.Send(sendPacket);
    }

    /// <summary>
    /// 房间内聊天
    /// </summary>
    /// <param name="message"></param>
    public void TalkInRoom(string message) {
        CNet net = CGameWorld.GetApp().MapNet;
        if (null == net)
            return;
        CG_CmdPacket sendPacket = net.BeginWrite();
        if (null == sendPacket)
            return;
        sendPacket.WriteShort(CmdDefine.c2r_chat);
        sendPacket.WriteByte(CmdDefine.CHAT_CHANNEL_ROOM);
        // The local role's data id goes before the text, the same id-then-string order that
        // ReadOtherPlayerTalkInRoom parses.
        sendPacket.WriteInt(CGameWorld.MainRole().m_iDataId);
        sendPacket.WriteString(message);
        net.Send(sendPacket);
    }
    #endregion

    #region read from server

    /// <summary>
    /// 进入房间
    /// </summary>
    /// <param name="pPacket"></param>
    public void ReadIntoRoom(CG_CmdPacket pPacket) {
        if (null == pPacket)
            return;

        // The read order must match the packet: ten 16-bit bet totals, total player count (int),
        // room index (sbyte), room id (int), then a count byte and that many player records.
        for (int i = 0; i < 10; i++) {
            m_betsNum[i] = pPacket.ReadShort();
        }

        //总人数数据
        int allPlayerNum = pPacket.ReadInt();

        int iIndex = pPacket.ReadSByte();
        int iRoomId = pPacket.ReadInt();

        int iPlayerNum = pPacket.ReadSByte();
        string outPut = string.Format("room num: {0}, {1},{2}", iIndex, iRoomId, iPlayerNum);

        // The list is rebuilt from scratch; records whose ReadCmd fails are skipped, and AddPlayer
        // drops any beyond 60.
        m_playerDatasList.Clear();
        for (int j = 0; j < iPlayerNum; j++) {
            IcFuMoPlayerItemData playerData = new IcFuMoPlayerItemData();
            if (playerData.ReadCmd(pPacket))
                AddPlayer(playerData);
        }

        if (null != IcCommonUIManager.Instance.m_fuMoPKBetUIManager)
            IcCommonUIManager.Instance.m_fuMoPKBetUIManager.UpdateIntoRoomInfo(iIndex, iRoomId, m_betsNum, allPlayerNum);

        // The record list is requested right after the room view is filled.
        CheckForJiLu();
    }

    public void ReadOtherPlayerTalkInRoom(CG_CmdPacket pPacket) {
        if (null == pPacket)
            return;
        int playerDataId = pPacket.ReadInt();
        string talkMessage = pPacket.ReadString();
        // Messages from ids not in the current player list are ignored.
        IcFuMoPlayerItemData iPlayerData = FindPlayerByID(playerDataId);
        if (null == iPlayerData) {
            return;
        }

        if (null != IcCommonUIManager.Instance.m_fuMoPKBetUIManager)
            IcCommonUIManager.Instance.m_fuMoPKBetUIManager.OtherPlayerTalk(iPlayerData, talkMessage);
    }

    /// <summary>
    /// 记录
    /// </summary>
    /// <param name="pPacket"></param>
    public void ReadPKResultJiLu(CG_CmdPacket pPacket) {
        // The record count is one signed byte, and each record then reads three signed bytes.
        m_listPKResultJiLu.Clear();
        int iNum = pPacket.ReadSByte();
        for (int i = 0; i < iNum; i++) {
            IcFuMoPkReslutJiLuData data = new IcFuMoPkReslutJiLuData();
            data.ReadCmd(pPacket);
            m_listPKResultJiLu.Add(data);
        }
        IcCommonUIManager.Instance.m_fuMoPKBetUIManager.UpdateJiLu();
    }

    /// <summary>
    /// 请求战绩
    /// </summary>
    public void CheckForJiLu() {
        CNet net = CGameWorld.GetApp().MapNet;
        if (null == net)
            return;
        CG_CmdPacket sendPacket = net.BeginWrite();
        if (null == sendPacket)
            return;
        sendPacket.WriteShort(CmdDefine.c2r_dungeon);//发送战绩命令
        sendPacket.WriteByte(CmdDefine.GAME_LOOK_JILU);
        net.SendPacket(sendPacket);
    }
    /// <summary>
    /// 有玩家下注
    /// </summary>
    /// <param name="pPacket"></param>
    public void PayerYaFen(CG_CmdPacket pPacket) {
        // Despite its name, iLevel holds the betting player's data id, matched against
        // m_iPlayerDataId.
        int iLevel = pPacket.ReadInt();//下注玩家
        int iYaFenIndex = pPacket.ReadSByte();//下注区域

        int iYaFen = pPacket.ReadInt();//下注的数目

        IcFuMoPlayerItemData playerData = FindPlayerByID(iLevel);
        // Only the local chip count is lowered; the UI is told about the bet even when the player
        // is not in the list.
        if (null != playerData)
            playerData.m_iMoney -= iYaFen;
        if (null != IcCommonUIManager.Instance.m_fuMoPKBetUIManager)
            IcCommonUIManager.Instance.m_fuMoPKBetUIManager.PlayerYaFen(iYaFenIndex, iYaFen, iLevel);
    }

    /// <summary>
    /// 玩家盈利
    /// </summary>
    /// <param name="pPacket"></param>
    public void PayerWinFen(CG_CmdPacket pPacket) {
        // The packet holds (id, win, jackpot) triples ended by an id of 0 or less; iLevel starts
        // at 0 only so the loop is entered. Example: ids 5, 9 and then 0 give two PlayerWinMoney
        // calls.
        int iLevel = 0;
        while (iLevel >= 0) {
            iLevel = pPacket.ReadInt();
            if (iLevel > 0) {
                int iMoney = pPacket.ReadInt();//玩家赢的钱
                int iCaiJin = pPacket.ReadInt();
                if (null != IcCommonUIManager.Instance.m_fuMoPKBetUIManager)
                    IcCommonUIManager.Instance.m_fuMoPKBetUIManager.PlayerWinMoney(iLevel, iMoney, iCaiJin);
            } else
                break;
        }
    }

    /// <summary>
    /// 查找玩家
    /// </summary>
    /// <param name="iDataId"></param>
    /// <returns></returns>
    public IcFuMoPlayerItemData FindPlayerByID(int iDataId) {
        // Linear search that returns the first match, or null.
        foreach (IcFuMoPlayerItemData playerData in m_playerDatasList) {
            if (null != playerData && playerData.m_iPlayerDataId == iDataId)
                return playerData;
        }
        return null;
    }

    /// <summary>
    /// 添加玩家，最多60人
    /// </summary>
    /// <param name="playerData"></param>
    /// <returns></returns>
    public bool AddPlayer(IcFuMoPlayerItemData playerData) {
        if (null == playerData)
            return false;
        // Caps the room at 60 players; further adds return false and are not stored.
        if (m_playerDatasList.Count >= 60)
            return false;
        m_playerDatasList.Add(playerData);
        return true;
    }

    /// <summary>
    /// 其他玩家离开房间
    /// </summary>
    /// <param name="playerDataId"></param>
    public void PlayerLeaveRoom(int playerDataId) {
        IcFuMoPlayerItemData playerData = FindPlayerByID(playerDataId);
        if (null == playerData)
            return;
        if (!m_playerDatasList.Contains(playerData))
            return;
        m_playerDatasList.Remove(playerData);
        if (null != IcCommonUIManager.Instance.m_fuMoPKBetUIManager)
            IcCommonUIManager.Instance.m_fuMoPKBetUIManager.OtherPlayerLeaveRoom(playerDataId);
    }

    /// <summary>
    /// 开牌
    /// </summary>
    /// <param name="pPacket"></param>
    public void KaiPai(CG_CmdPacket pPacket) {
        // Reads six card bytes, two type bytes, the win byte, the fight result, two lamp bytes, a
        // full byte, a jackpot int, ten area bytes each followed by a second byte only when the
        // fight result is 2, then a 16-bit lamp count.
        string output = string.Empty;
        int i = 0;
        int j = 0;

        //这三张牌为一家 ，后三张牌为一家
        for (j = 0; j < 2; j++) {
            for (i = 0; i < 3; i++) {
                int iPaiNum = pPacket.ReadSByte();
                m_iPkResultPaiNum[j * 3 + i] = iPaiNum;
            }
        }

        for (j = 0; j < 2; j++) {
            int iType = pPacket.ReadSByte();//两家的类型
            m_iPaiType[j] = iType;
            output += string.Format("jie{0}={1},", j, iType);
        }

        //赢的类型
        int iPaiJieDuan = pPacket.ReadSByte();
        m_iWin = iPaiJieDuan;
        output += string.Format("win{0},", iPaiJieDuan);

        //战斗结果，彩灯类型
        int iFightPk = pPacket.ReadSByte();
        m_iCaiDeng[0] = pPacket.ReadSByte();
        m_iCaiDeng[1] = pPacket.ReadSByte();

        // The first lamp value doubles as the boss index for FightForPKBattle.
        m_iNowBossId = m_iCaiDeng[0];
        m_iFightPk = iFightPk;

        //充满
        int iFull = pPacket.ReadSByte();

        //奖池
        int iCaiJin = pPacket.ReadInt();

        output = string.Format("iFightPk={0},iDeng0={1},iDeng1={2},,iCaiJin={3},", iFightPk, m_iCaiDeng[0], m_iCaiDeng[1], iFull);

        string output1 = "caizhong : ";
        //中的线状态
        int[] iCaiZhong = new int[10];
        for (i = 0; i < 10; i++) {
            int iZhong = 0;
            //趴的线
            m_iNowZhong[i] = pPacket.ReadSByte();
            // The extra byte per area is present only for fight result 2; reading it in any other
            // case would shift every later field.
            if (iFightPk == 2) {
                //中的线
                iZhong = pPacket.ReadSByte();
                output1 += iZhong.ToString() + "_";
                iCaiZhong[i] = iZhong;
            }
        }

        //彩灯次数
        int iCaiDengTime = pPacket.ReadShort();

        if (null != IcCommonUIManager.Instance.m_fuMoPKBetUIManager)
            IcCommonUIManager.Instance.m_fuMoPKBetUIManager.UpdateInfo(m_iPkResultPaiNum, m_iFightPk, m_iCaiDeng, m_iPaiType, m_iWin, m_iNowZhong, iCaiZhong, m_iNowBossId, iCaiJin, iCaiDengTime);
    }
    /// <summary>
    /// 打了
    /// </summary>
    public void FightForPKBattle() {
        // Reuses the current fight demo or creates one. Nothing plays unless the boss index is 0
        // to 3 and the fight result is 0 to 2, so the initial -1 values are skipped silently.
        IcFightDemo demo = CGameWorld.GetFightManager().GetFightDemo();
        if (null == demo) {
            demo = CGameWorld.GetFightManager().CreateFightDemo();
        }
        if ((null != demo) && (m_iNowBossId > -1) && (m_iNowBossId < 4) && (m_iFightPk > -1) && (m_iFightPk < 3)) {
            //战斗id是从图鉴表里面取的，图鉴表对应怪物id，怪物id是1302等
            IcFightDemoData dataDemo = CGameWorld.GetFightManager().GetFightDemoData(m_iBossID[m_iNowBossId], m_iFightPk == 2);
            if (dataDemo != null) {
                demo.Play(dataDemo);
                // The bet panel is hidden only when a demo actually starts; FightOver shows it
                // again.
                if (null != IcCommonUIManager.Instance.m_fuMoPKBetUIManager)
                    IcCommonUIManager.Instance.m_fuMoPKBetUIManager.SetPanelActive(false);
            } else {
                IcLog.LogError(string.Format("fightDemoData {0} not found.", m_iBossID[m_iNowBossId]), null);
            }
        }
    }

    #endregion

    /// <summary>
    /// 战斗结束，如果是有物品的结算，就收起结算界面，弹获得物品界面
    /// </summary>
    public void FightOver() {
        #region 收起筛子界面，现实提示彩灯界面
        // Restores the bet panel hidden by FightForPKBattle, then calls its KaiPai.
        if (null != IcCommonUIManager.Instance.m_fuMoPKBetUIManager) {
            IcCommonUIManager.Instance.m_fuMoPKBetUIManager.SetPanelActive(true);
        }
        if (null != IcCommonUIManager.Instance.m_fuMoPKBetUIManager)
            IcCommonUIManager.Instance.m_fuMoPKBetUIManager.KaiPai();
        #endregion

        #region//判断如果是战斗赢得奖励或者加减金币卷轴显示的话就在战斗结束后运行
        // Runs only while the result panel manager exists. m_iFight 1 just closes that panel, and
        // 2 shows a scroll result for item id 10002 (true) or 10007 (false), else ShowWinAward; 0
        // does nothing.
        if (null != IcCommonUIManager.Instance.m_shangGuoUIManager) {
            if (m_iFight == 1) {
                IcCommonUIManager.Instance.DeleteWindow("shangguopanel", true);//关闭商果玩法
            } else if (m_iFight == 2) {
                if (m_iItemId[0] == 10002) {
                    IcCommonUIManager.Instance.m_shangGuoUIManager.ShowScrollNumResult(m_iItemNum[0], true);
                } else if (m_iItemId[0] == 10007) {
                    IcCommonUIManager.Instance.m_shangGuoUIManager.ShowScrollNumResult(m_iItemNum[0], false);
                } else {
                    ShowWinAward();//弹获得物品界面
                }
            }
        }
        #endregion
    }

    public List<IcFuMoPlayerItemData> GetAllPlayer() {
        return m_playerDatasList;
    }

    /// <summary>
    /// 读取战斗结果
    /// </summary>
    /// <param name="pPacket"></param>
    public void ReadPKFightAwardData(CG_CmdPacket pPacket) {
        // Clears the previous award first, so the item slots stay zero when no items are read.
        ClearPKFightAwardData();

        m_iPKCaiDeng[0] = pPacket.ReadSByte();
        m_iPKCaiDeng[1] = pPacket.ReadSByte();

        m_iNowBossId = m_iPKCaiDeng[0];
        // Five (16-bit id, int count) pairs follow only when both lamp values match; otherwise
        // nothing more is read.
        if (m_iPKCaiDeng[0] == m_iPKCaiDeng[1]) {//0货物1银币2绿色经验3灵石，富贵珠4蓝色经验5天赐祥荔，10002金卷9998，10007银卷9999
            for (int i = 0; i < 5; i++) {
                m_iItemId[i] = pPacket.ReadShort();
                m_iItemNum[i] = pPacket.ReadInt();
            }
        }

        if (m_iPKCaiDeng[0] != m_iPKCaiDeng[1]) {
            m_iFight = 0;
        } else {
            if (m_iItemId[0] > 0)
                m_iFight = 2;
            else
                m_iFight = 1;
        }

        // The award outcome 0 to 2 replaces the fight result, and FightForPKBattle reads it that
        // way if it is called afterwards.
        m_iFightPk = m_iFight;

        // Opens the window that FightOver and ShowWinAward later close by the same name.
        CGameWorld.GetUIManager().AddWindow("shangguopanel", 0.0f, false);//打开战斗结果界面
    }

    /// <summary>
    /// 战斗结算物品奖励  
    /// </summary>
    public void ShowWinAward() {
        IcCommonUIManager.Instance.DeleteWindow("shangguopanel", true);//关闭商果玩法
        // Counts the slots with a positive id, then copies that many from the front, so filled
        // slots are expected to start at slot 0. Example: ids {7, 3, 0, 0, 0} give two entries,
        // ids 7 and 3 with their counts.
        int iZongNum = 0;
        for (int i = 0; i < 5; i++) {
            if (m_iItemId[i] > 0) {
                iZongNum += 1;
            }
        }
        // When every slot is empty, the window is still closed but no award panel opens.
        if (iZongNum > 0) {
            int[] id1 = new int[iZongNum];
            int[] shuliang1 = new int[iZongNum];

            for (int i = 0; i < iZongNum; i++) {
                id1[i] = m_iItemId[i];
                shuliang1[i] = m_iItemNum[i];
            }
            IcShowGetAward.Getready(id1, shuliang1, false);//调用统计奖励物品接口
            IcCommonUIManager.Instance.OpenGetAwardPanel();
        }
    }

    /// <summary>
    /// 清楚currentfightdata
    /// </summary>
    private void ClearPKFightAwardData() {
        // Resets the five slots, the lamp pair and m_iFight, but leaves m_iNowBossId and
        // m_iFightPk to ReadPKFightAwardData.
        for (int i = 0; i < 5; i++) {
            m_iItemId[i] = 0;
            m_iItemNum[i] = 0;
        }
        m_iPKCaiDeng[0] = 0;
        m_iPKCaiDeng[1] = 0;
        m_iFight = 0;
    }
}
