/// <summary>
/// The events a guide step waits for: the begin step column of the guide table
/// (otherdata/attrres/new_guide) is cast to it (IcGuideManager.GuideStep), and a guide sprite
/// reports its position under it (IcCommonUIManager.OnGuide).
/// </summary>
public enum EGuideStep
{
    EGS_NONE = 0,
    EGS_Click_Task_Pathfinding = 2,     // 寻路结束
}

/// <summary>
/// The guide ids of the guide table. Ids below 7 are the early chain the first levels run id by
/// id; the module guides from 7 on are started by IcGuideManager.SetLaterGuide.
/// </summary>
public enum NewGuideModule
{
    EGM_Task2Finish = 2,
    EGM_Task3Take = 3,
    EGM_MainButton = 4,
    EGM_UseSkillAttack = 7,
    EGM_UseSkill = 8,
    EGM_Qianghua = 9,
    EGM_QianghuaAgain = 10,
    EGM_Servant = 11,
    EGM_XiShou = 12,
    EGM_AddGuild = 15,
    EGM_Active = 16,
    EGM_FumozheTask = 17,
    EGM_QiangHua = 100,
}

/// <summary>
/// The function guides (their begin step column; fewer than 37, IcGuideManager).
/// </summary>
public enum EFunctionGuideType
{
    EFT_None = 0,
    EFT_AddFriend = 1,
    EFT_GongMoShiLian = 2,
    EFT_GuildDuiHuan = 3,
}

/// <summary>
/// The new function guides (IcUIDataManager.INewFunctionId) and the fight guide's finger steps.
/// </summary>
public enum ENewGuideType
{
    EGT_FingerMove = 1,
    EGT_FingerMoveFirst,
    EGT_FingerMoveNew,
    EGT_NormalAtt,
    EGT_NormalAttPress,
    EGT_SkillAtt,
    EGT_Sociality,
    EGT_GongHui,
    EGT_FuMoRenWu,
    EGT_GuildDuiHuan,
    EGT_PaiHang,
    EGT_HouQin,
}

/// <summary>
/// Guide progress values sent to the server (IcPlayer.SendYinDaoData): a skipped guide is saved as
/// the end of the early chain, so it does not start again.
/// </summary>
public enum ENewBieGuideStatus
{
    ENBG_Skip = 7,
}
