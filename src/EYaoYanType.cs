/// <summary>
/// Kind of a YaoYan (announcement) chat message, the byte after the channel. Its text is the
/// language key "EYaoYanType_" + value; values from EYaoYanType_MAX on are dropped.
/// </summary>
public enum EYaoYanType
{
    EYaoYanType_Msg = 0,            // 特殊类型邀言
    EYaoYanType_ChuangLou,          // 闯楼
    EYaoYanType_Pvp,                // 竞技
    EYaoYanType_GuanKa,             // 关卡
    EYaoYanType_RandJiang,          // 抽将
    EYaoYanType_StarUp,             // 升星
    EYaoYanType_VipUp,              // VIP升级
    EYaoYanType_QiangHuaW,          // 强化武器
    EYaoYanType_QiangHuaF,          // 强化防具
    EYaoYanType_QiangHuaR,          // 强化坐骑
    EYaoYanType_VipOnlien,          // VIP上线
    EYaoYanType_VipOnlien_Max,      // 最高VIP上线
    EYaoYanType_XinYangHuiZhang,    // 信仰会长
    EYaoYanType_PaiHang_Lvl,        // 等级排行
    EYaoYanType_PaiHang_Zhangli,    // 战力排行
    EYaoYanType_PaiHang_Pvp,        // 竞技排行
    EYaoYanType_MAX,
}
