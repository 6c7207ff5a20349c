//====================数据类=============================================
//服务器试炼之地数据
public class stTeSeActive
{
    public int m_iId;
    public string m_name;
    public int m_CanjiaNum;         //可以参与的次数
    public int m_NeedActiveNum;     //需要的活跃度
    public int m_Openlvl;           //开启等级
    public int m_AllTime;           //活动时间
}
//节日活动数据
public class StJieRiActive
{
    public int m_iActiveId;
    public string m_activeName;
    public int m_iOpenLvl;          //当前活动等级要求
    public string m_ActiveMubiaoName;
    public string m_leftSpriteName; //左侧的美术字
    public int m_iOpen;     //是否开启
    public int m_iCishuNum;//次数
    /// <summary>
    /// Two-element array; GetNpcId indexes it directly.
    /// </summary>
    public int[] m_iGetnpcId = new int[2];//要是任务类 去找谁
    /// <summary>
    /// Room for five award slots; this class allocates the array but never fills it.
    /// </summary>
    public stItemInfo[] m_iAwards = new stItemInfo[5];//5个奖励
    //以下是工作表上的数据
    public string m_JieshaoStr = string.Empty;               //活动预告描述
    public string m_ActiveNamePicName = string.Empty;       //活动所用图片的名字

    /// <summary>
    /// 获得NpcId
    /// </summary>
    /// <param name="iid">Id编号对应表格里的列数=1或2</param>
    /// <returns>对应的NpcId</returns>
    public int GetNpcId(int iid)
    {
        // Only 0 and 1 are in range here; any other value throws IndexOutOfRangeException.
        return m_iGetnpcId[iid];
    }
}

//MayDayActive.txt表
public class stJieRiDayAward
{
    /// <summary>
    /// Parallel to m_iAwardValue: index i of both arrays describes the same reward cell.
    /// </summary>
    public int[] m_iAwardType = new int[4];//4个奖励格子的类型
    public int[] m_iAwardValue = new int[4];//4个奖励格子的内容

    public stJieRiDayAward()
    {
        // All four cells start as type 0 with value 0.
        for (int i = 0; i < 4; i++)
        {
            m_iAwardType[i] = 0;
            m_iAwardValue[i] = 0;
        }
    }
}
//==========================================
public class stTaoZhuangHC
{
    public int m_money;
    public int m_Successrate;
    public int m_StartWuqiId;
    public int m_StartFangjuId;
    public int[] m_vocation = new int[4];
    /// <summary>
    /// Parallel to m_HCcailiaoNum: material i needs m_HCcailiaoNum[i] units.
    /// </summary>
    public int[] m_HCcailiaoId = new int[3];
    public int[] m_HCcailiaoNum = new int[3];
}
//=========================================
