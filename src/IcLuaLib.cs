using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UniLua;

public static class IcLuaLib
{
    public const string LIB_NAME = "IcLua";

    public static int OpenLib(ILuaState lua)
    {
        NameFuncPair[] define_fns = {
		new NameFuncPair("Delay", Delay),
		new NameFuncPair("GetLuaParams", GetLuaParams),
		new NameFuncPair("GetPlayerName", GetPlayerName),
		new NameFuncPair("GetPlayerVar", GetPlayerVar),
        new NameFuncPair("IsFightRole", IsFightRole),
		new NameFuncPair("AddRole", AddRole),
        new NameFuncPair("RemoveRole", RemoveRole),

        new NameFuncPair("SetRolePath", SetRolePath),
		new NameFuncPair("SetRoleName", SetRoleName),
        new NameFuncPair("StartNavigation", StartNavigation),
		new NameFuncPair("SetFightRole", SetFightRole),
        new NameFuncPair("LearnSkill", LearnSkill),
        new NameFuncPair("SetSkill", SetSkill),

        new NameFuncPair("UseSkill", UseSkill),
        new NameFuncPair("AddImpact", AddImpact),
        new NameFuncPair("AddDropItem", AddDropItem),
        new NameFuncPair("ServerRunScript", ServerRunScript),
        new NameFuncPair("CheckLvlUpdate", CheckLvlUpdate),
        new NameFuncPair("AddEffect", AddEffect),
        new NameFuncPair("AddMapEffect", AddMapEffect),

        new NameFuncPair("ChangeRoleState", ChangeRoleState),
        new NameFuncPair("ShowAccumulation", ShowAccumulation),

        new NameFuncPair("ChangeAppearance", ChangeAppearance),
        new NameFuncPair("GetRoleTypeId", GetRoleTypeId), 
        new NameFuncPair("SetRoleAttr", SetRoleAttr), 

        new NameFuncPair("PlayRoleAnimatorState", PlayRoleAnimatorState), 

        new NameFuncPair("SetRoleShowItemType", SetRoleShowItemType),

        new NameFuncPair("PreLoad", PreLoad), 
    };
        lua.L_NewLib(define_fns);
        return 1;
    }

    /// <summary>
    /// lua 调用 :协程休眠
    /// </summary>
    public static int Delay(ILuaState lua)
    {
        return lua.Yield(0);
    }

    /// <summary>
    /// lua 调用 : 获取脚本参数
    /// </summary>
    public static int GetLuaParams(ILuaState lua)
    {
        lua.PushString(CGameWorld.g_ScriptParams);
        return 1;
    }

    public static int GetPlayerName(ILuaState lua)
    {
        lua.PushString(CGameWorld.MainRole().GetName());
        return 1;
    }

    public static int GetPlayerVar(ILuaState lua)
    {
        lua.PushInteger(-1);
        return 1;
    }

    /// <summary>
    /// lua 调用: 该role是否战斗的角色
    /// </summary>
    public static int IsFightRole(ILuaState lua)
    {
        bool ret = (CGameWorld.g_ScriptRole == CGameWorld.FightRole()) ? true : false;
        lua.PushBoolean(ret);
        return 1;
    }

    /// <summary>
    /// lua 调用: 添加role
    /// </summary>
    public static int AddRole(ILuaState lua)
    {
        long roleId = 0;

        if(IcLuaEngine.GetLuaNum(lua, 5))
        {
            int model = IcLuaEngine.GetLuaIntNum(0);
            float posX = IcLuaEngine.GetLuaFloatNum(1);
            float posY = IcLuaEngine.GetLuaFloatNum(2);
            float posZ = IcLuaEngine.GetLuaFloatNum(3);
            int colorIndex = IcLuaEngine.GetLuaIntNum(4);

            IcRole role = CGameWorld.GetRoleManager().CreateRole(model, posX, posY, posZ, colorIndex);
            if (role != null)
            {
                roleId = role.m_iId; //roleID
            }
        }
        lua.PushNumber(roleId);
        return 1;
    }

    /// <summary>
    /// lua 调用: 移除role
    /// </summary>
    public static int RemoveRole(ILuaState lua)
    {
        if(IcLuaEngine.GetLuaNum(lua, 1))
        {
            int handleId = IcLuaEngine.GetLuaIntNum(0);
            CGameWorld.GetRoleManager().DeleteRoleWithHandleId(handleId);
        }
        return 0;
    }

    /// <summary>
    /// lua 调用: 设置某个根角色, 行走路径
    /// </summary>
    public static int SetRolePath(ILuaState lua)
    {
        if(IcLuaEngine.GetLuaNum(lua, 2))
        {
            int roleID = IcLuaEngine.GetLuaIntNum(0);
            int pathID = IcLuaEngine.GetLuaIntNum(1);
            CGameWorld.GetRoleManager().SetRolePath(roleID, pathID);
        }
        return 0;
    }

    /// <summary>
    /// lua 调用:　设置当前场景role名称
    /// </summary>
    public static int SetRoleName(ILuaState lua)
    {
        if(CGameWorld.g_ScriptRole != null)
        {
            List<string> infos = IcLuaEngine.GetLuaStringArray(lua, 1);
            if (infos != null && infos.Count >= 1)
            {
                string name = infos[0];
                CGameWorld.g_ScriptRole.SetName(name);
                CGameWorld.g_ScriptRole.ChangeRoleGoName();
            }
        }
        return 0;
    }

    /// <summary>
    /// lua 调用: 寻路
    /// </summary>
    public static int StartNavigation(ILuaState lua)
    {
        if(IcLuaEngine.GetLuaNum(lua, 4))
        {
            int mapID = IcLuaEngine.GetLuaIntNum(0);
            float posX = IcLuaEngine.GetLuaFloatNum(1);
            float posY = IcLuaEngine.GetLuaFloatNum(2);
            int radius = IcLuaEngine.GetLuaIntNum(3);

            CGameWorld.FightRole().StartNavigation(mapID, posX, posY, radius);
        }
        return 0;
    }

    public static int SetFightRole(ILuaState lua)
    {
        return 0;
    }

    public static int LearnSkill(ILuaState lua)
    {
        return 1;
    }

    /// <summary>
    /// lua 调用: 设置手势技能，这相当于学习技能了
    /// </summary> 
    public static int SetSkill(ILuaState lua)
    {
        if(IcLuaEngine.GetLuaNum(lua, 2))
        {
            int skillID = IcLuaEngine.GetLuaIntNum(0);
            int gestureIndex = IcLuaEngine.GetLuaIntNum(1);

            if (CGameWorld.g_ScriptRole != null)
            {
                CGameWorld.g_ScriptRole.SetGestureSkill(skillID, gestureIndex);
            }
            lua.PushNumber(1);
            return 1;
        }

        lua.PushNumber(-1);
        return 1;
    }

    /// <summary>
    /// lua 调用: 执行技能
    /// </summary>
    public static int UseSkill(ILuaState lua)
    {
        if(IcLuaEngine.GetLuaNum(lua, 1))
        {
            int skillID = IcLuaEngine.GetLuaIntNum(0);
            if (CGameWorld.g_ScriptRole != null)
            {
                CGameWorld.g_ScriptRole.UseSkill(skillID);
            }
            lua.PushNumber(1);
            return 1;
        }

        lua.PushNumber(-1);
        return 1;
    }

    public static int AddImpact(ILuaState lua)
    {
        {
            return 0;
        }
    }

    public static int AddDropItem(ILuaState lua)
    {
        if(IcLuaEngine.GetLuaNum(lua, 1))
        {
            int typeId = IcLuaEngine.GetLuaIntNum(0);
            if (CGameWorld.GetMap() != null)
            {
                Vector3 position = CGameWorld.FightRole().GetPosition();
                Vector3 source = position;

                Vector3 randVector = UnityEngine.Random.insideUnitSphere * 5f;
                randVector.y = 0f;
                position += randVector;
                CIsObject item = CGameWorld.GetItemManager().CreateItemObject(typeId, 0);
                CGameWorld.GetMap().AddDropItem(item, source, position);
            }
            lua.PushNumber(1);
            return 1;
        }

        lua.PushNumber(-1);
        return 1;
    }

    /// <summary>
    /// 检查下载升级
    /// </summary>
    public static int CheckLvlUpdate(ILuaState lua)
    {
        int ret = 0;
        if (IcLuaEngine.GetLuaNum(lua, 1))
        {
            int mapId = IcLuaEngine.GetLuaIntNum(0);
            IcMapSetting mapSetting = CGameWorld.GetSceneManager().GetMapSetting(mapId);
            if (mapSetting != null)
            {
                if (IcMessageBox.m_iOldMapId == mapId)
                {
#if UNITY_ANDROID || UNITY_IOS
                    if(mapSetting.m_iLvlUpdate > 0 && !MyTxtResources.IsLvlUpdateState(mapSetting.m_iLvlUpdate))
                    {
                        ret = 1;
                    }
#endif
                }
                else
                {
                    IcMessageBox.m_iOldMapId = mapId;
                    if (MyTxtResources.CheckDownLvlUpdate(mapSetting))
                    {
                        ret = 1;
                    }
                }
            }
        }

        lua.PushNumber(ret);
        return 1;
    }

    /// <summary>
    /// 执行服务器Script
    /// </summary>
    /// <param name="lua"></param>
    /// <returns></returns>
    public static int ServerRunScript(ILuaState lua)
    {
        if (IcLuaEngine.GetLuaNum(lua, 2))
        {
            int scriptIndex = IcLuaEngine.GetLuaIntNum(0);
            int id = IcLuaEngine.GetLuaIntNum(1);
            int roleId = 0;
            if (scriptIndex == 2 && CGameWorld.g_ScriptRole != null)
            {
                roleId = (int)CGameWorld.g_ScriptRole.m_iId;
            }
            if(CGameWorld.GetGameHandler().ServerRunScript(scriptIndex, id, roleId))
            {
                lua.PushNumber(1);
                return 1;
            }
        }
        lua.PushNumber(0);
        return 1;
    }

    /// <summary>
    /// 播放播放特效。
    /// </summary>
    /// <param name="lua"></param>
    /// <returns></returns>
    public static int AddEffect(ILuaState lua)
    {
        if (IcLuaEngine.GetLuaNum(lua, 1))
        {
            int effID = IcLuaEngine.GetLuaIntNum(0);
            IcEffectBase effectItem = CGameWorld.GetEffectManager().AddEffectPosition(effID, CGameWorld.MainRole().GetPosition());
            if (effectItem != null)
            {
                effectItem.CreateEffect();
                effectItem.PlayEffect();
            }
        }

        return 0;
    }

    /// <summary>
    /// 播放地图上的背景特效。
    /// </summary>
    /// <param name="lua"></param>
    /// <returns></returns>
    public static int AddMapEffect(ILuaState lua)
    {
        if (IcLuaEngine.GetLuaNum(lua, 5))
        {
            int effID = IcLuaEngine.GetLuaIntNum(0);
            int cellX = IcLuaEngine.GetLuaIntNum(1);
            int cellY = IcLuaEngine.GetLuaIntNum(2);
            int size = IcLuaEngine.GetLuaIntNum(3);
            int timeInterval = IcLuaEngine.GetLuaIntNum(4);

            float realSize = (size * 2f / 100f);
            float realTime = timeInterval / 1000f;
            Vector3 position = CGameWorld.GetSceneManager().GetPosition(cellX, cellY);
            position.y += 0.5f;
            IcEffectBase effectItem = CGameWorld.GetEffectManager().AddEffectDecal(effID, true, 3600, realSize, realSize, realTime);
            if (effectItem != null)
            {
                effectItem.CreateEffect();
                effectItem.SetPosition(position);
                effectItem.PlayEffect();
            }
        }

        return 0;
    }

    /// <summary>
    /// 改变当前角色状态。
    /// </summary>
    /// <param name="lua"></param>
    /// <returns></returns>
    public static int ChangeRoleState(ILuaState lua)
    {
        if(IcLuaEngine.GetLuaNum(lua, 1))
        {
            int animatorState = IcLuaEngine.GetLuaIntNum(0);
            eAnimatorState state = (eAnimatorState)animatorState;
            if (state != eAnimatorState.none && state != eAnimatorState.anyState)
            {
                CGameWorld.FightRole().ChangeAnimatorState(state);
            }
        }

        return 0;
    }

    /// <summary>
    /// 显示蓄力动作。
    /// </summary>
    /// <param name="lua"></param>
    /// <returns></returns>
    public static int ShowAccumulation(ILuaState lua)
    {
        if (IcLuaEngine.GetLuaNum(lua, 5))
        {
            IcRole pRole = CGameWorld.g_ScriptRole;
            if (pRole == null)
            {
                return 0;
            }
            Vector3 position = pRole.GetPosition();
            IcRole pTargetRole = pRole.CalcAttackTarget();
            if(pTargetRole != null)
            {
                position = pTargetRole.GetPosition();
            }
            int playerAnimatorState = IcLuaEngine.GetLuaIntNum(0);
            int roleAnimatorState = IcLuaEngine.GetLuaIntNum(1);
            int effectID = IcLuaEngine.GetLuaIntNum(2);
            int animatorSpeedDivisor = IcLuaEngine.GetLuaIntNum(3);
            int delayTime = IcLuaEngine.GetLuaIntNum(4);

            float realSpeedDivisor = animatorSpeedDivisor / 100f;
            float realDelayTime = delayTime / 1000f;

            IcEffectParam param = CGameWorld.GetEffectManager().GetEffectParam(effectID);
            if (param != null)
            {
                IcEffectBase effectItem = CGameWorld.GetEffectManager().AddEffectPosition(effectID, position, param.m_duration, Quaternion.identity);
                if (effectItem != null)
                {
                    effectItem.CreateEffect();
                    effectItem.PlayEffect();
                }
            }

            eAnimatorState roleState = (eAnimatorState)playerAnimatorState;
            eAnimatorState nextRoleState = (eAnimatorState)roleAnimatorState;
            if (roleState == eAnimatorState.none || roleState == eAnimatorState.anyState)
            {
                return 0;
            }
            if (nextRoleState == eAnimatorState.none || nextRoleState == eAnimatorState.anyState)
            {
                return 0;
            }
            pRole.ChangeAnimatorState(roleState, null);
            CGameWorld.GetGameHandler().AddDelayEvent(eDelayEventType.eDelayAccumulation, realDelayTime, pRole.m_iId, roleAnimatorState, realSpeedDivisor.ToString(), position);
        }

        return 0;
    }

    /// <summary>
    /// lua 调用: 改变人物外观
    /// </summary>
    public static int ChangeAppearance(ILuaState lua)
    {
        if (IcLuaEngine.GetLuaNum(lua, 8))
        {
            IcRole pRole = CGameWorld.g_ScriptRole;
            if (pRole == null)
            {
                return 0;
            }

            int commandId = IcLuaEngine.GetLuaIntNum(0);
            float cameraShakeTime = IcLuaEngine.GetLuaFloatNum(1);
            float fadeOutTime = IcLuaEngine.GetLuaFloatNum(2);
            int outEffect = IcLuaEngine.GetLuaIntNum(3);
            float timeInterval = IcLuaEngine.GetLuaFloatNum(4);
            int inEffect = IcLuaEngine.GetLuaIntNum(5);
            int roleTypeId = IcLuaEngine.GetLuaIntNum(6);
            float hpPercent = IcLuaEngine.GetLuaFloatNum(7);

            CGameWorld.GetCoroutineManager().StartCoroutine(ChangeCoroutine(commandId, cameraShakeTime, fadeOutTime, outEffect, timeInterval, inEffect, roleTypeId, hpPercent));
        }
        return 0;
    }
    static IEnumerator ChangeCoroutine(int commandId, float cameraShakeTime, float fadeOutTime, int outEffect, float timeInterval, int inEffect, int roleTypeId, float hpPercent)
    {
        IcRole pRole = CGameWorld.g_ScriptRole;
        if(pRole == null)
        {
            yield break;
        }

        Vector3 position = pRole.GetPosition();
        pRole.StopMove();
        pRole.SetStateAttr((long)ERoleState.ERS_STOP_COMMAND | (long)ERoleState.ERS_UNATK, true);
        IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), false, false, false);
        CGameWorld.GetApp().enableProcessTouch = false;
        pRole.ShowHud(false);

        if (cameraShakeTime > 0)
        {
            CGameWorld.GetCameraManager().ShakeCamera(Vector3.one * 0.3f, cameraShakeTime);
        }

        if (outEffect > 0)
        {
            IcEffectBase effectItem = CGameWorld.GetEffectManager().AddEffectPosition(outEffect, position);
            if (effectItem != null)
            {
                effectItem.CreateEffect();
                effectItem.PlayEffect();
            }
        }

        if (fadeOutTime > 0)
        {
            pRole.m_roleEffect.Fade(1, 0, fadeOutTime, false);
            yield return new WaitForSeconds(fadeOutTime);
        }

        if (timeInterval > 0)
        {
            yield return new WaitForSeconds(timeInterval);
        }

        if (inEffect > 0)
        {
            IcEffectBase effectItem = CGameWorld.GetEffectManager().AddEffectPosition(inEffect, position);
            if (effectItem != null)
            {
                effectItem.CreateEffect();
                effectItem.PlayEffect();
            }
        }

        pRole.ChangeRoleType(roleTypeId);
        int maxHp = pRole.GetAttr((int)ERoleAttr.ERA_MAX_HP);
        int hp = (int)(hpPercent * maxHp);
        pRole.SetAttr((int)ERoleAttr.ERA_HP, hp);
        pRole.SetStateAttr((long)ERoleState.ERS_STOP_COMMAND | (long)ERoleState.ERS_UNATK, false);
        IcCommonUIManager.Instance.SetWindowState(IcCommonUIManager.Instance.GetMapType(), true, false, false);
        CGameWorld.GetApp().enableProcessTouch = true;
        pRole.ShowHud(true);
    }

    /// <summary>
    /// lua 调用: 获取角色的ID
    /// </summary>
    public static int GetRoleTypeId(ILuaState lua)
    {
        int typeId = 0;
        IcRole pRole = CGameWorld.g_ScriptRole;
        if (pRole != null)
        {
            typeId = pRole.GetTypeId();
        }
        lua.PushInteger(typeId);
        return 1;
    }

    /// <summary>
    /// lua 调用: 加属性
    /// </summary>
    public static int SetRoleAttr(ILuaState lua)
    {
        if (IcLuaEngine.GetLuaNum(lua, 2))
        {
            IcRole pRole = CGameWorld.g_ScriptRole;
            if(pRole == null)
            {
                return 0;
            }
            int attrId = IcLuaEngine.GetLuaIntNum(0);
            int value = IcLuaEngine.GetLuaIntNum(1);
            pRole.SetAttr(attrId, value);
        }

        return 0;
    }

    /// <summary>
    /// lua 调用: 进入某个动作
    /// </summary>
    public static int PlayRoleAnimatorState(ILuaState lua)
    {
        IcRole pRole = CGameWorld.g_ScriptRole;
        if (pRole == null)
        {
            return 0;
        }
        List<string> infos = IcLuaEngine.GetLuaStringArray(lua, 1);
        if (infos != null && infos.Count >= 1)
        {
            eAnimatorState animatorstate = (eAnimatorState)CUtil.ParseInt(infos[0]);
            int layer = -1;
            float newTime = float.NegativeInfinity;
            if (infos.Count >= 2)
            {
                layer = CUtil.ParseInt(infos[1]);
            }
            if (infos.Count >= 3)
            {
                newTime = CUtil.ParseFloat(infos[2]);
            }
            pRole.PlayAnimatorState(animatorstate, layer, newTime);
        }

        return 0;
    }

    public static int SetRoleShowItemType(ILuaState lua)
    {
        if(IcLuaEngine.GetLuaNum(lua, 2))
        {
            IcRole pRole = CGameWorld.g_ScriptRole;
            if(pRole == null)
            {
                return 0;
            }
        }   

        return 0;
    }

    /// <summary>
    /// 预加载资源，由lua定义情况如何做初始化
    /// </summary>
    public static int PreLoad(ILuaState lua)
    {
        List<string> infos = IcLuaEngine.GetLuaStringArray(lua, 1);
        if (infos != null && infos.Count >= 3)
        {
            string sModelLoad = infos[0];
            string sEffectLoad = infos[1];
            string sUiLoad = infos[2];
            CGameWorld.GetPreload().PreloadByLua(sModelLoad, sEffectLoad, sUiLoad);
        }

        return 0;
    }
}
