/// <summary>
/// Sub-command of the item update (r2c_update_item), read after the container byte.
/// </summary>
public enum EItemUpDateType
{
    EIUT_Trip = 1,                          // 耐久
    EIUT_Pet,                               // 战将装备
    EIUT_SetData,                           // 设置数量
    EIUT_NewData,                           // 新数据
    EIUT_QH,                                // 强化
    EIUT_QH_Check,                          // 强化检查
    EIUT_GemEngrave,                        // 宝石雕刻
    EIUT_PayMoney,                          // 扣钱
    EIUT_SetData_SetMoney_AddData,          // 设置数量并扣钱
    EIUT_SetData_SetMoney_AddData2,         // 设置第二数值并扣钱
    EIUT_Add,                               // 新增道具
    EIUT_Remove,                            // 移除道具
}
