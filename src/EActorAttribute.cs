/// <summary>
/// Sub-command of the attribute update (r2c_update_attr): which role and which attribute store
/// (saved, temporary, servant) the values that follow go to.
/// </summary>
public enum EActorAttribute
{
    eAttributeTeam = 1,             // 主角组队相关属性
    eAttributeSaveAll,              // 主角全部存档属性
    eAttributeSave,                 // 主角单个属性
    eAttributeTmpSave,              // 主角单个临时属性
    eAttributeUpdate,               // 按数据id更新属性
    eAttributeTmpUpdate,            // 按数据id更新临时属性
    eAttributeSingUpdate,           // 按角色id更新属性
    eAttributeTmpSingUpdate,        // 按角色id更新临时属性
    eAttributeStrength,             // 强化结果
    eAttributeSingTmpUpdate,        // 战将属性
    eAttributeSingExp,              // 战将经验
    eAttributeAddExpOnDead,         // 死亡经验
}
