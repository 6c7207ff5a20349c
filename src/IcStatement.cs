/*
 * Represents one scripted step of a command: a Semantic tag plus up to seven loosely typed
 * parameter slots. Parse converts the raw text in the slots that tag needs, in place, into int,
 * float, bool or enum values and fails on the first slot that won't convert. Excecute then unboxes
 * those typed values and drives the game-world managers for roles, camera, effects, audio and UI,
 * so it depends on Parse having succeeded first. previous and next link statements into the chain
 * that IcCommand.AddStatement maintains, and StopEndDo gives RoleOthenEven a closing destroy step.
 */
using System;
using vector3 = UnityEngine.Vector3;
using quaternion = UnityEngine.Quaternion;


public class IcStatement
{
    /// <summary>
    /// Size of every parameter array; slot indices run 0 to 6, and HeiMu parses all seven.
    /// </summary>
    public const int MAX_PARAM_COUNT = 7;

    public IcStatement previous;
    public IcStatement next;
    
    /// <summary>
    /// Selects the branch that Parse, Excecute and StopEndDo take for this statement.
    /// </summary>
    public Semantic semantic;
    /// <summary>
    /// Each slot starts as raw text or null; Parse overwrites the slots a semantic needs with boxed
    /// typed values, while slots it skips, such as a PlayMusic name or dialog text, stay strings.
    /// </summary>
    public object[] parameter = new object[MAX_PARAM_COUNT];

    /// <summary>
    /// Values are fixed explicitly; Max is one past the last real semantic and has no branch in
    /// Parse or Excecute.
    /// </summary>
    public enum Semantic 
    {
        Dialog				= 0,
        CameraMove			= 1,
        CameraShake			= 2,
        RoleCreate			= 3,
        RoleMove            = 4,
        RoleAnimate         = 5,
        DelayEvent          = 6,
        SceneEffect         = 7,
        PlayMusic           = 8,
        DeleteRole          = 9,
        MonsterWave         = 10,
        UseSkill            = 11,
        TurnTo              = 12,
        RoleOthenEven       = 13,
        SetRoleAttr         = 14,
        SetRoleStateAttr    = 15,
        StarEvent           = 16,
        AddFollowRole       = 17,
        SayTop              = 18,
        HeiMu               = 19,       //黑幕
        Max = 20
    }

    /// <summary>
    /// Tries an integer first and, on a format error, falls back to a float truncated toward zero:
    /// "12" gives 12, "3.7" gives 3, "-3.7" gives -3. Null input or an integer too large for int,
    /// such as "99999999999", raises a different exception and returns false with outVal 0, as does
    /// text that is no number at all.
    /// </summary>
    private bool ParseInt(string str, out int outVal)
    {
        int val = 0;
        try
        {
            val = int.Parse(str);
        }
        catch (FormatException e)
        {
            e.GetType();

            try
            {
                //解析浮点
                float fVal = float.Parse(str);
                val = (int)fVal;
            }
            catch (Exception ee)
            {
                ee.GetType();
                outVal = 0;
                return false;
            }
        }
        catch (Exception e)
        {
            e.GetType();
            outVal = 0;
            return false;
        }
        // outVal is assigned on every path, as an out parameter must be before returning.
        outVal = val;
        return true;
    }

    /// <summary>
    /// Returns false with 0 for null or non-numeric text; otherwise the parsed value, using the
    /// current culture's number format.
    /// </summary>
    public bool ParseFloat(string str, out float outVal)
    {
        float val = 0.0f;
        try
        {
            val = float.Parse(str);
        }
        catch (Exception e)
        {
            e.GetType();
            outVal = 0.0f;
            return false;
        }
        outVal = val;
        return true;
    }

    /// <summary>
    /// Accepts the true/false text bool.Parse understands; null or anything else returns false with
    /// outVal false.
    /// </summary>
    public bool ParseBool(string str, out bool outVal)
    {
        bool val = false;
        try
        {
            val = bool.Parse(str);
        }
        catch (Exception e)
        {
            e.GetType();
            outVal = false;
            return false;
        }
        outVal = val;
        return true;
    }

    /// <summary>
    /// Converts this semantic's slots in place and returns false at the first one that won't parse,
    /// leaving earlier slots already converted. Every read casts the slot to string, so the slots
    /// must still hold raw text when this runs. Every Semantic member below Max has a case; other
    /// values fall to default and succeed untouched.
    /// </summary>
    public bool Parse()
    {
        switch(semantic)
        {
            // Slot 0 is the role id, slot 2 the side flag and slot 3 the pause time limit; slot 1,
            // the text, stays a string for Excecute.
            case Semantic.Dialog:
            case Semantic.SayTop:
                {
                    int roleId;
                    if (!ParseInt((string)parameter[0], out roleId)) return false;
                    parameter[0] = roleId;
                    int isLeft;
                    if (!ParseInt((string)parameter[2], out isLeft)) return false;
                    parameter[2] = isLeft;
                    float limitTime;
                    if (!ParseFloat((string)parameter[3], out limitTime)) return false;
                    parameter[3] = limitTime;

                    break;
                }
            // Only the delay is converted; Excecute has no DelayEvent branch, so such a statement
            // does nothing there.
            case Semantic.DelayEvent:
                {
                    float delayTime;
                    if (!ParseFloat((string)parameter[0], out delayTime)) return false;
                    parameter[0] = delayTime;

                    break;
                }
            case Semantic.CameraMove:
                {
                    int style;
                    if (!ParseInt((string)parameter[0], out style)) return false;
                    // The style must lie in 0 to MaxStyle-1 before the cast, so an out-of-range
                    // number fails parsing instead of yielding an unnamed enum value.
                    if (style < 0 || style >= (int)CameraMoveStyle.MaxStyle) return false;
                    CameraMoveStyle styleEnum = (CameraMoveStyle)style;
                    parameter[0] = styleEnum;

                    switch (styleEnum)
                    {
                        // MoveTo and MoveBy need six floats in slots 1-6, read by Excecute as x,
                        // y, z, duration, speed and y offset; PivotTo needs five in slots 1-5.
                        case CameraMoveStyle.MoveTo:
                        case CameraMoveStyle.MoveBy:
                            float flt;
                            for (int i = 1; i < 7; ++i)
                            {
                                if (!ParseFloat((string)parameter[i], out flt)) return false;
                                parameter[i] = flt;
                            }
                            break;
                        case CameraMoveStyle.PivotTo:
                            for (int i = 1; i < 6; ++i)
                            {
                                if (!ParseFloat((string)parameter[i], out flt)) return false;
                                parameter[i] = flt;
                            }
                            break;
                        // Slot 1 is an int target type, slots 2-4 floats, and slot 5 an int turned
                        // into a bool where any nonzero value, such as 2 or -1, becomes true.
                        case CameraMoveStyle.FocusOn:
                            int targetType, isBack;
                            if (!ParseInt((string)parameter[1], out targetType)) return false;
                            parameter[1] = targetType;
                            float forceSpeed;
                            for (int i = 2; i < 5; ++i)
                            {
                                if (!ParseFloat((string)parameter[i], out forceSpeed)) return false;
                                parameter[i] = forceSpeed;
                            }
                            if (!ParseInt((string)parameter[5], out isBack)) return false;
                            parameter[5] = isBack == 0 ? false : true;
                            break;
                        // Slot 1 keeps the raw path name string, which Excecute passes on
                        // unchanged.
                        case CameraMoveStyle.BezierPath://是否就使用有限的路径,这个没有在填表的时候就指定。
                            break;
                        // Reset needs only a duration in slot 1.
                        case CameraMoveStyle.Reset:
                            float durTime2;
                            if (!ParseFloat((string)parameter[1], out durTime2)) return false;
                            parameter[1] = durTime2;
                            break;

                        // SetFov needs two floats in slots 1 and 2.
                        case CameraMoveStyle.SetFov:
                            float durTime5;
                            if (!ParseFloat((string)parameter[1], out durTime5)) return false;
                            parameter[1] = durTime5;

                            float fortspeed5;
                            if (!ParseFloat((string)parameter[2], out fortspeed5)) return false;
                            parameter[2] = fortspeed5;
                            break;
                        // SetRotation takes a duration in slot 1 and three floats in slots 2-4.
                        case CameraMoveStyle.SetRotation:
                            float durTime6;
                            if (!ParseFloat((string)parameter[1], out durTime6)) return false;
                            parameter[1] = durTime6;

                            for (int i = 2; i < 5; ++i)
                            {
                                float forceSpeed6;
                                if (!ParseFloat((string)parameter[i], out forceSpeed6)) return false;
                                parameter[i] = forceSpeed6;
                            }
                            break;
                        // Uses the same slot layout and bool rule as FocusOn.
                        case CameraMoveStyle.setMovieHandle:
                            int targetType7;
                            if (!ParseInt((string)parameter[1], out targetType7)) return false;
                            parameter[1] = targetType7;

                            float forceSpeed7;
                            for (int i = 2; i < 5; ++i)
                            {
                                if (!ParseFloat((string)parameter[i], out forceSpeed7)) return false;
                                parameter[i] = forceSpeed7;
                            }

                            int isBack7;
                            if (!ParseInt((string)parameter[5], out isBack7)) return false;
                            parameter[5] = isBack7 == 0 ? false : true;

                            break;
                        // Any other in-range style is rejected here.
                        default:
                            return false;
                    }

                    break;
                }

            // Slots 0-3 become the shake x, y, z and duration.
            case Semantic.CameraShake:
                {
                    float shakeX;
                    for (int i = 0; i < 4; ++i)
                    {
                        if (!ParseFloat((string)parameter[i], out shakeX)) return false;
                        parameter[i] = shakeX;
                    }
                    break;
                }
            // Only the handle id needs converting.
            case Semantic.DeleteRole:
                {
                    int handleId;
                    if (!ParseInt((string)parameter[0], out handleId)) return false;
                    parameter[0] = handleId;
                    break;
                }
            // Slot 0, the music name, stays a string; only the transition time in slot 1 is
            // converted.
            case Semantic.PlayMusic:
                {
                    float transitionTime;
                    if (!ParseFloat((string)parameter[1], out transitionTime)) return false;
                    parameter[1] = transitionTime;
                    break;
                }
            case Semantic.RoleAnimate:
                {
                    int handleId;
                    if (!ParseInt((string)parameter[0], out handleId)) return false;
                    parameter[0] = handleId;

                    // The text in slot 1 is matched by Enum.Parse against eAnimatorState names,
                    // case-sensitively; an unknown name throws, which this method doesn't catch,
                    // and the none member is refused with false.
                    eAnimatorState state = (eAnimatorState)(int)Enum.Parse(typeof(eAnimatorState), (string)parameter[1]);
                    if (state == eAnimatorState.none) return false;
                    parameter[1] = state;

                    break;
                }
            // Slot 0 is the role type, slots 1-3 are read by Excecute as x, z and y in that order,
            // slot 4 as level and slot 5 as handle id.
            case Semantic.RoleCreate:
                {
                    int roleType;
                    if (!ParseInt((string)parameter[0], out roleType)) return false;
                    parameter[0] = roleType;

                    float tempPos;
                    for (int i = 1; i < 4; ++i)
                    {
                        if (!ParseFloat((string)parameter[i], out tempPos)) return false;
                        parameter[i] = tempPos;
                    }

                    int level;
                    if (!ParseInt((string)parameter[4], out level)) return false;
                    parameter[4] = level;

                    int handleId;
                    if (!ParseInt((string)parameter[5], out handleId)) return false;
                    parameter[5] = handleId;

                    break;
                }
            // Slots 1 and 2 are the target x and z; there is no height slot.
            case Semantic.RoleMove:
                {
                    int handleId;
                    if (!ParseInt((string)parameter[0], out handleId)) return false;
                    parameter[0] = handleId;

                    float pos;
                    for (int i = 1; i < 3; ++i)
                    {
                        if (!ParseFloat((string)parameter[i], out pos)) return false;
                        parameter[i] = pos;
                    }

                    break;
                }
            // Slot 0 is the effect id, then six floats read by Excecute as x, z, y, duration,
            // scale and angle.
            case Semantic.SceneEffect:
                {
                    int effectId;
                    if (!ParseInt((string)parameter[0], out effectId)) return false;
                    parameter[0] = effectId;
                    float pos;
                    for (int i = 1; i < 7; ++i)
                    {
                        if (!ParseFloat((string)parameter[i], out pos)) return false;
                        parameter[i] = pos;
                    }

                    break;
                }

            // Only the id is checked; Excecute takes no action for MonsterWave.
            case Semantic.MonsterWave:
                {
                    int Id;
                    if (!ParseInt((string)parameter[0], out Id)) return false;
                    parameter[0] = Id;
                    break;
                }

            // Four ints: source handle, target handle, skill id and damage.
            case Semantic.UseSkill:
                {
                    int sourceHandleId;
                    if (!ParseInt((string)parameter[0], out sourceHandleId)) return false;
                    parameter[0] = sourceHandleId;

                    int targetHandleId;
                    if (!ParseInt((string)parameter[1], out targetHandleId)) return false;
                    parameter[1] = targetHandleId;

                    int skillId;
                    if (!ParseInt((string)parameter[2], out skillId)) return false;
                    parameter[2] = skillId;

                    int hitDamage;
                    if (!ParseInt((string)parameter[3], out hitDamage)) return false;
                    parameter[3] = hitDamage;

                    break;
                }
            case Semantic.TurnTo:
                {
                    int sourceHandleId;
                    if (!ParseInt((string)parameter[0], out sourceHandleId)) return false;
                    parameter[0] = sourceHandleId;

                    int targetHandleId;
                    if (!ParseInt((string)parameter[1], out targetHandleId)) return false;
                    parameter[1] = targetHandleId;

                    // Coordinates are needed only when no target handle is given (0 or less):
                    // target 5 leaves slots 2 and 3 as raw text, target 0 requires both to parse.
                    // This matches Excecute, which aims at a role only for handles above 0.
                    if (targetHandleId < 1)
                    {
                        float targetX;
                        if (!ParseFloat((string)parameter[2], out targetX)) return false;
                        parameter[2] = targetX;

                        float targetZ;
                        if (!ParseFloat((string)parameter[3], out targetZ)) return false;
                        parameter[3] = targetZ;
                    }

                    break;
                }
            // Slot 0 is the handle, slot 1 the effect type, slot 2 an int used by the DOWN and
            // FADE effects, slot 3 the transition time.
            case Semantic.RoleOthenEven:
                {
                    int handleID;
                    if (!ParseInt((string)parameter[0], out handleID)) return false;
                    parameter[0] = handleID;

                    int targetType;
                    if (!ParseInt((string)parameter[1], out targetType)) return false;
                    parameter[1] = targetType;
                    if (!ParseInt((string)parameter[2], out targetType)) return false;
                    parameter[2] = targetType;

                    float transitionTime;
                    if (!ParseFloat((string)parameter[3], out transitionTime)) return false;
                    parameter[3] = transitionTime;

                    break;
                }
            // The attribute index range is checked later in Excecute, not here.
            case Semantic.SetRoleAttr:
                {
                    int handleId;
                    if (!ParseInt((string)parameter[0], out handleId)) return false;
                    parameter[0] = handleId;

                    int attrIndex;
                    if (!ParseInt((string)parameter[1], out attrIndex)) return false;
                    parameter[1] = attrIndex;

                    int value;
                    if (!ParseInt((string)parameter[2], out value)) return false;
                    parameter[2] = value;

                    break;
                }
            case Semantic.SetRoleStateAttr:
                {
                    int handleId;
                    if (!ParseInt((string)parameter[0], out handleId)) return false;
                    parameter[0] = handleId;

                    int attrState;
                    if (!ParseInt((string)parameter[1], out attrState)) return false;
                    parameter[1] = attrState;

                    int value;
                    if (!ParseInt((string)parameter[2], out value)) return false;
                    // The value becomes a bool: any positive number is true, 0 or a negative is
                    // false.
                    parameter[2] = (value > 0);

                    break;
                }
            // Three ints are validated, though Excecute takes no action for StarEvent.
            case Semantic.StarEvent:
                {
                    int type;
                    if (!ParseInt((string)parameter[0], out type)) return false;
                    parameter[0] = type;
                    int param;
                    if (!ParseInt((string)parameter[1], out param)) return false;
                    parameter[1] = param;
                    int winBonusId;
                    if (!ParseInt((string)parameter[2], out winBonusId)) return false;
                    parameter[2] = winBonusId;
                    
                    break;
                }
            // Only validated here; Excecute takes no action for AddFollowRole.
            case Semantic.AddFollowRole:
                int followRoleHandle;
                if (!ParseInt((string)parameter[0], out followRoleHandle)) return false;
                parameter[0] = followRoleHandle;
                
                break;
            case Semantic.HeiMu:
                // All seven slots must hold integer text, so a null or blank slot fails the whole
                // statement even though Excecute reads none of them.
                for (int i = 0; i < MAX_PARAM_COUNT; i++)
                {
                    int handle;
                    if (!ParseInt((string)parameter[i], out handle)) return false;
                    parameter[i] = handle;
                }
                break;
            default:
                break;
        }
        return true;
    }

    /// <summary>
    /// Closing step: only RoleOthenEven with effect type DESTROY does anything, destroying the role
    /// found by the same handle rule as Excecute; every other semantic or effect type leaves things
    /// as they are. Slots are unboxed as parsed types, so Parse must have succeeded first.
    /// </summary>
    public void StopEndDo()
    {
        switch (semantic)
        {
            case Semantic.RoleOthenEven:
                {
                    IcRole target = null;
                    int handleID = (int)parameter[0];
                    // Handle 0 targets the role whose id the task manager holds in m_iAwardNpcId;
                    // any other handle is looked up directly.
                    if (handleID == 0)//没有的话判断下自己的npc
                    {
                        target = CGameWorld.GetRoleManager().GetRole(CGameWorld.GetTaskManager().m_iAwardNpcId);
                    }
                    else
                    {
                        target = CGameWorld.GetRoleManager().GetRoleWithHandleId(handleID);
                    }

                    if (target != null)
                    {
                        // Slots 2 and 3 are read but only the type in slot 1 decides the action
                        // here.
                        int targetType = (int)parameter[1];
                        int targetType2 = (int)parameter[2];
                        float transitionTime = (float)parameter[3];
                        switch (targetType)//other
                        {
                            case ROLE_EVEN.DESTROY:
                                target.DestroyRole();
                                break;
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Acts on the slots Parse converted, unboxing each to the exact type Parse stored; a slot
    /// still holding text where a number is expected makes the cast throw. It returns true in every
    /// case, since failed lookups only log or skip and then break out of the switch.
    /// </summary>
    public bool Excecute()
    {
        switch (semantic)
        {
            case Semantic.Dialog:
            case Semantic.SayTop:
                {
                    int roleId = (int)parameter[0];

                    IcRole role = null;
                    // Negative ids look up a role by type, trying the type id and then the type id
                    // plus 500: -3 tries type 3, then 503. Zero means the main player role, and
                    // positive ids are handles.
                    if (roleId < 0)
                    {
                        role = CGameWorld.GetRoleManager().GetTypeRole(-roleId);
                        if (role == null)
                        {
                            role = CGameWorld.GetRoleManager().GetTypeRole(-roleId + 500);
                        }
                    }
                    else if (roleId == 0)
                    {
                        role = CGameWorld.MainRole();
                    }
                    else
                    {
                        role = CGameWorld.GetRoleManager().GetRoleWithHandleId(roleId);
                    }

                    int isLeft = (int)parameter[2];
                    if (role != null)
                    {
                        IcPlayer player = CGameWorld.MainRole();
                        string name = (string)parameter[1];
                        // Every "[M]" in the text becomes the player's name when a player exists;
                        // otherwise the text is shown as written.
                        if (player != null)
                            name = name.Replace("[M]", player.GetName());


                        // SayTop shows the text over the role's HUD; Dialog instead sets the
                        // parser's pause limit from slot 3, pauses it, and opens the dialog panel
                        // on the side given by slot 2.
                        if (semantic == Semantic.SayTop)
                        {
                            role.UpdateHudDialog(0, name);
                        }
                        else
                        {
                            IcCmdParser.instance.DIALOG_PAUSE_LIMIT = (float)parameter[3];
                            IcCmdParser.instance.pause = true;

                            IcDemoUIManage.Instance.OpenDemo(isLeft, role, name);
                        }
                    }
                    else
                    {
                        // The dialog is dropped and only logged when no role matches.
                        IcLog.LogError(string.Format("Dialog role not found, handle id = {0}", roleId));
                    }
                    break;
                }
            case Semantic.CameraMove:
                {
                    // Counts this move as running; SetFov, SetRotation and unlisted styles undo
                    // the count straight away, so only the remaining styles stay counted once this
                    // method returns.
                    IcCmdParser.instance.IncreaseRunningCount();

                    CameraMoveStyle style = (CameraMoveStyle)parameter[0];
                    switch (style)
                    {
                        case CameraMoveStyle.MoveTo:
                        case CameraMoveStyle.MoveBy:
                            {
                                float goX = (float)parameter[1];
                                float goY = (float)parameter[2];
                                float goZ = (float)parameter[3];
                                float durTime = (float)parameter[4];
                                float forceSpeed = (float)parameter[5];
                                float offsetY = (float)parameter[6];
                                // The camera manager receives the values packed in the same order
                                // Parse converted them.
                                CGameWorld.GetCameraManager().MoveCamera(style, new object[] { goX, goY, goZ, durTime, forceSpeed, offsetY });
                                break;
                            }
                        case CameraMoveStyle.PivotTo:
                            {
                                float goX2 = (float)parameter[1];
                                float goY2 = (float)parameter[2];
                                float goZ2 = (float)parameter[3];
                                float durTime2 = (float)parameter[4];
                                float forceSpeed2 = (float)parameter[5];
                                CGameWorld.GetCameraManager().MoveCamera(style, new object[] { goX2, goY2, goZ2, durTime2, forceSpeed2 });
                                break;
                            }
                        case CameraMoveStyle.FocusOn:
                            {
                                int targetType = (int)parameter[1];
                                float rotationX = (float)parameter[2];
                                float rotationY = (float)parameter[3];
                                float forceSpeed = (float)parameter[4];
                                bool isBack = (bool)parameter[5];
                                CGameWorld.GetCameraManager().MoveCamera(style, new object[] { targetType, rotationX, rotationY, forceSpeed, isBack, });
                                break;
                            }
                        case CameraMoveStyle.BezierPath:
                            {
                                // The path name is the raw string Parse left in slot 1.
                                string pathName = (string)parameter[1];
                                CGameWorld.GetCameraManager().MoveCamera(style, new object[] { pathName });
                                break;
                            }
                        case CameraMoveStyle.Reset:
                            {
                                float durTime2 = (float)parameter[1];
                                CGameWorld.GetCameraManager().MoveCamera(style, new object[] { durTime2 });
                                break;
                            }
                        case CameraMoveStyle.SetFov:
                            {
                                IcCmdParser.instance.DecreaseRunningCount();
                                float durTime5 = (float)parameter[1];
                                float forceSpeed5 = (float)parameter[2];
                                CGameWorld.GetCameraManager().MoveCamera(style, new object[] { durTime5, forceSpeed5 });
                                break;
                            }
                        case CameraMoveStyle.SetRotation:
                            {
                                IcCmdParser.instance.DecreaseRunningCount();
                                float durTime6 = (float)parameter[1];
                                float rotationX6 = (float)parameter[2];
                                float rotationY6 = (float)parameter[3];
                                float forceSpeed6 = (float)parameter[4];
                                CGameWorld.GetCameraManager().MoveCamera(style, new object[] { durTime6, rotationX6, rotationY6, forceSpeed6 });
                                break;
                            }
                        case CameraMoveStyle.setMovieHandle:
                            {
                                int targetType7 = (int)parameter[1];
                                float rotationX7 = (float)parameter[2];
                                float rotationY7 = (float)parameter[3];
                                float forceSpeed7 = (float)parameter[4];
                                bool isBack7 = (bool)parameter[5];
                                CGameWorld.GetCameraManager().MoveCamera(style, new object[] { targetType7, rotationX7, rotationY7, forceSpeed7, isBack7, });
                                break;
                            }
                        default:
                            IcCmdParser.instance.DecreaseRunningCount();
                            break;
                    }
                    break;
                }
            case Semantic.CameraShake:
                {
                    float shakeX = (float)parameter[0];
                    float shakeY = (float)parameter[1];
                    float shakeZ = (float)parameter[2];
                    float duration = (float)parameter[3];

                    IcCmdParser.instance.IncreaseRunningCount();
                    // The count is raised before the shake and the decrement is handed over as the
                    // callback, so it drops when the camera manager invokes it.
                    CGameWorld.GetCameraManager().ShakeCamera(new vector3(shakeX, shakeY, shakeZ), duration, IcCmdParser.instance.DecreaseRunningCount);
                    break;
                }
            case Semantic.DeleteRole:
                {
                    // The role is removed from the manager before being destroyed, and the handle
                    // record is deleted even when no live role was found.
                    int handleId = (int)parameter[0];
                    IcRole role = CGameWorld.GetRoleManager().GetRoleWithHandleId(handleId);
                    if (role != null)
                    {
                        CGameWorld.GetRoleManager().RemoveRole(role);
                        role.DestroyRole();
                    }

                    // delete record
                    CGameWorld.GetRoleManager().DeleteRoleWithHandleId(handleId);
                    break;
                }
            case Semantic.PlayMusic:
                {
                    string music = (string)parameter[0];
                    float transitionTime = (float)parameter[1];
                    IcAudioSystem.Instance.PlayMusic(music, transitionTime, true);
                    break;
                }
            case Semantic.RoleAnimate:
                {
                    int handleId = (int)parameter[0];
                    IcRole animateRole = null;
                    // Same negative-handle rule as dialogs, but here a zero handle is looked up as
                    // a handle rather than meaning the player.
                    if (handleId < 0)
                    {
                        animateRole = CGameWorld.GetRoleManager().GetTypeRole(-handleId);
                        if (animateRole == null)
                        {
                            animateRole = CGameWorld.GetRoleManager().GetTypeRole(-handleId + 500);
                        }
                    }
                    else
                    {
                        animateRole = CGameWorld.GetRoleManager().GetRoleWithHandleId(handleId);
                    }

                    if (animateRole != null)
                    {
                        // Slot 1 holds the enum value Parse matched by name.
                        eAnimatorState state = (eAnimatorState)parameter[1];
                        animateRole.ChangeAnimatorState(state);
                    }

                    break;
                }
            case Semantic.RoleCreate:
                {
                    int roleType = (int)parameter[0];
                    // Stored x and z are halved, so 10 and 6 place the role at 5 and 3; y is used
                    // as given.
                    float posX = (float)parameter[1] / 2;
                    float posZ = (float)parameter[2] / 2;
                    float posY = (float)parameter[3];
                    int level = (int)parameter[4];
                    int handleId = (int)parameter[5];
                    IcRole role = CGameWorld.GetRoleManager().CreateRole(roleType, posX, posZ, posY, level);
                    if (role != null)
                    {
                        // The level value is also written into m_iId, and the handle id goes into
                        // the ERA_CRITICAL attribute after CreateRole; the role is registered with
                        // the manager only after both.
                        role.m_iId = level;
                        role.CreateRole();
                        role.SetAttr((int)ERoleAttr.ERA_CRITICAL, handleId);
                        CGameWorld.GetRoleManager().AddRole(role);
                    }
                    break;
                }
            case Semantic.RoleMove:
                {
                    int handleId = (int)parameter[0];
                    IcRole role = null;
                    if (handleId < 0)
                    {
                        role = CGameWorld.GetRoleManager().GetTypeRole(-handleId);
                        if (role == null)
                        {
                            role = CGameWorld.GetRoleManager().GetTypeRole(-handleId + 500);
                        }
                    }
                    else if (handleId == 0)
                    {
                        role = CGameWorld.MainRole();
                    }
                    else
                    {
                        role = CGameWorld.GetRoleManager().GetRoleWithHandleId(handleId);
                    }

                    if (role != null)
                    {
                        // Halved as in RoleCreate: stored x 8 and z 4 move the role to (4, 0, 2).
                        float posX = (float)parameter[1] / 2;
                        float posZ = (float)parameter[2] / 2;
                        role.MoveTo(new vector3(posX, 0, posZ), false, false);
                    }
                    break;
                }
            case Semantic.SceneEffect:
                {
                    int effectId = (int)parameter[0];
                    float posX = (float)parameter[1];
                    float posZ = (float)parameter[2];
                    float posY = (float)parameter[3];
                    float duration = (float)parameter[4];
                    // Slot 6 is turned into a rotation of that many degrees about the world up
                    // axis; slot 5 is read later as the scale.
                    float angle = (float)parameter[6];
                    quaternion quaternion = quaternion.AngleAxis(angle, vector3.up);

                    IcEffectParam effectParam = CGameWorld.GetEffectManager().GetEffectParam(effectId);
                    // An effect is placed only for ids the effect manager has parameters for; the
                    // position is built as (x, y, z) from slots 1, 3 and 2.
                    if (effectParam != null)
                    {
                        IcEffectBase effect = CGameWorld.GetEffectManager().AddEffectPosition(effectId, new vector3(posX, posY, posZ), duration, quaternion);
                        if (effect != null)
                        {
                            float effectScale = (float)parameter[5];
                            // Scales below 0.01, including 0 and negatives, fall back to 1, so a
                            // stored 0 plays at normal size.
                            if (effectScale < 0.01)
                            {
                                effectScale = 1;
                            }

                            // The effect is created, then scaled, then played.
                            effect.CreateEffect();
                            effect.SetScale(effectScale);
                            effect.PlayEffect();
                        }
                    }
                    break;
                }


            case Semantic.MonsterWave:
                {
                    break;
                }

            case Semantic.UseSkill:
                {
                    // A missing source role, target role or skill each logs and ends this
                    // statement without changing any role.
                    int sourceHandleId = (int)parameter[0];
                    IcRole sourceRole = CGameWorld.GetRoleManager().GetRoleWithHandleId(sourceHandleId);
                    if (sourceRole == null)
                    {
                        IcLog.LogError(string.Format("UseSkill source role not found, handle id = {0}", sourceHandleId));
                        break;
                    }

                    int targetHandleId = (int)parameter[1];
                    IcRole targetRole = CGameWorld.GetRoleManager().GetRoleWithHandleId(targetHandleId);
                    if (targetRole == null)
                    {
                        IcLog.LogError(string.Format("UseSkill target role not found, handle id = {0}", targetHandleId));
                        break;
                    }

                    int skillId = (int)parameter[2];
                    CBaseSkill skill = null;
                    skill = CGameWorld.GetSkillManager().FindSkill(skillId);
                    if (skill == null)
                    {
                        IcLog.LogError(string.Format("UseSkill target role not found, handle noskill = {0}", skillId));
                        break;
                    }

                    int hitDamage = (int)parameter[3];
                    // A single hit at skill level 1 is built from pooled data: the caster id comes
                    // from GetId, the target id from m_iId, and the damage from slot 3 with the
                    // damage hit state.
                    IcFightData fightData = CGameWorld.GetPool().NewFightData();
                    fightData.m_skill = skill;
                    fightData.m_iSkillLvl = 1;
                    fightData.m_casterId = sourceRole.GetId();
                    IcFightTargetData fightTargetData = CGameWorld.GetPool().NewFightTargetData();
                    // If the pool returns no target data, the fight data is still handed to the
                    // source role, with no target and no hit count set.
                    if (fightTargetData != null)
                    {
                        fightTargetData.m_iTargetId = targetRole.m_iId;
                        fightTargetData.m_iDamageHp = hitDamage;
                        fightTargetData.m_iHitState = CmdDefine.HIT_DAMAGE;
                        fightData.AddFightTarget(fightTargetData);
                        fightData.SetMaxHitCount(1);
                    }

                    sourceRole.AddFightData(fightData);
                    break;
                }
            case Semantic.TurnTo:
                {
                    int sourceHandleId = (int)parameter[0];
                    IcRole sourceRole = CGameWorld.GetRoleManager().GetRoleWithHandleId(sourceHandleId);
                    if (sourceRole == null)
                    {
                        IcLog.LogError(string.Format("TurnTo source role not found, handle id = {0}", sourceHandleId));
                        break;
                    }

                    int targetHandleId = (int)parameter[1];
                    // A positive target handle aims at that role; otherwise the direction runs to
                    // the point (x, 0, z) from slots 2 and 3. Either way the direction is
                    // normalized before TurnToAttack.
                    if (targetHandleId > 0)
                    {
                        IcRole targetRole = CGameWorld.GetRoleManager().GetRoleWithHandleId(targetHandleId);
                        if (targetRole == null)
                        {
                            IcLog.LogError(string.Format("TurnTo target role not found, handle id = {0}", targetHandleId));
                            break;
                        }

                        vector3 targetDir = targetRole.GetPosition() - sourceRole.GetPosition();
                        targetDir.Normalize();
                        sourceRole.TurnToAttack(targetDir);
                    }
                    else
                    {
                        float x = (float)parameter[2];
                        float z = (float)parameter[3];
                        vector3 pos = new vector3(x, 0, z);

                        vector3 targetDir = pos - sourceRole.GetPosition();
                        targetDir.Normalize();

                        sourceRole.TurnToAttack(targetDir);
                    }
                    break;
                }
            case Semantic.RoleOthenEven:
                {
                    IcRole target = null;
                    // Same handle rule as StopEndDo: 0 means the task manager's award NPC.
                    int handleID = (int)parameter[0];
                    if (handleID == 0)//没有的话判断下自己的npc
                    {
                        target = CGameWorld.GetRoleManager().GetRole(CGameWorld.GetTaskManager().m_iAwardNpcId);
                    }
                    else {
                        target = CGameWorld.GetRoleManager().GetRoleWithHandleId(handleID);
                    }
                    
                    if (target == null)
                    {
                        IcLog.LogError(string.Format("TurnTo source role not found, handle id = {0}", handleID));
                        break;
                    }

                    int effectType = (int)parameter[1];
                    int destroyParm = (int)parameter[2];
                    float transitionTime = (float)parameter[3];
                    // DOWN passes slot 2 and the time to SetDownTo; FADE reads slot 2 in
                    // thousandths, so 250 gives alpha 0.25 over the transition time, and needs the
                    // role to have a role effect; DESTROY ignores both values; other types do
                    // nothing.
                    switch (effectType)
                    {
                        case ROLE_EVEN.DOWN:
                            target.SetDownTo(destroyParm, transitionTime);
                            break;
                        case ROLE_EVEN.FADE:
                            if (target.m_roleEffect != null)
                            {
                                float alpha = destroyParm/1000f;
                                target.m_roleEffect.SetAlpha(alpha, transitionTime);
                            }
                            break;
                        case ROLE_EVEN.DESTROY:
                            target.DestroyRole();
                            break;
                    }
                    break;
                }
            case Semantic.SetRoleAttr:
                {
                    int sourceHandleId = (int)parameter[0];
                    IcRole sourceRole = CGameWorld.GetRoleManager().GetRoleWithHandleId(sourceHandleId);
                    if (sourceRole == null)
                    {
                        IcLog.LogError(string.Format("TurnTo source role not found, handle id = {0}", sourceHandleId));
                        break;
                    }

                    int attrIndex = (int)parameter[1];
                    int value = (int)parameter[2];
                    // Only indices from ERA_MAX_MP up to, but not including, ERA_COUNT are
                    // accepted; anything else is logged and skipped.
                    if (attrIndex < (int)ERoleAttr.ERA_MAX_MP || attrIndex >= (int)ERoleAttr.ERA_COUNT)
                    {
                        IcLog.LogError(string.Format("invalid role attr index, index = {0}", attrIndex));
                        break;
                    }

                    sourceRole.SetAttr(attrIndex, value);

                    break;
                }
            case Semantic.SetRoleStateAttr:
                {
                    int sourceHandleId = (int)parameter[0];
                    IcRole sourceRole = CGameWorld.GetRoleManager().GetRoleWithHandleId(sourceHandleId);
                    if (sourceRole == null)
                    {
                        IcLog.LogError(string.Format("TurnTo source role not found, handle id = {0}", sourceHandleId));
                        break;
                    }

                    int attrState = (int)parameter[1];
                    // Slot 2 already holds the bool Parse derived from the integer.
                    bool value = (bool)parameter[2];
                    sourceRole.SetStateAttr(attrState, value);

                    break;
                }
            // StarEvent and AddFollowRole are validated by Parse but take no action here.
            case Semantic.StarEvent:
                {
                    break;
                }
            case Semantic.AddFollowRole:
                {
                    break;
                }
            case Semantic.HeiMu:
                {
                    // The seven parsed integers aren't read; the statement only sets the common UI
                    // manager's gotoTarget to EMD_HeiMu.
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_HeiMu;
                    break;
                }
            default:
                break;
        }
        return true;
    }
}
