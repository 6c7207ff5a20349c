/*
 * Plays a scripted two-sided fight replay from IcFightDemoData. On Start the object moves to a
 * fixed world position and loads a scene prefab asynchronously. Play stores the data, and the
 * ShowDemo coroutine is started by whichever of Play or SceneLoaded runs second, since both check
 * m_bInit and m_data. ShowDemo creates both roles, waits for them to appear, plays side 1's appear
 * sequence, and runs the turns in order until a winning turn ends with ShowEnd, then calls Close.
 * ClearDemo tears down roles, effects and coroutines on every Play, Close and Clear. Index 1 is
 * the player side throughout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcFightDemo : MonoBehaviour
{
    public const int FIGHT_DEMO_TURN_COUNT = 5;
    public const int FIGHT_DEMO_SIDE_COUNT = 2;
    /// <summary>
    /// Length of each fade in Move. ShowDemoTurn also waits this long before casting and subtracts
    /// it from the turn's time budget.
    /// </summary>
    private const float FIGHT_DEMO_MOVE_ALPHA_TIME = 0.5f;

    /// <summary>
    /// Position of this object and the base to which each role's offset is added.
    /// </summary>
    private static Vector3 s_rootPosition = new Vector3(500.0f, 0.0f, 500.0f);
    /// <summary>
    /// Side 0 is turned to face +X and side 1 to face -X.
    /// </summary>
    private static Quaternion[] s_initRotation = new Quaternion[FIGHT_DEMO_SIDE_COUNT] {
        Quaternion.AngleAxis(90.0f, Vector3.up),
        Quaternion.AngleAxis(-90.0f, Vector3.up),
    };

    private IcFightDemoCameraAni m_cameraAni;
    private IcFightDemoUI m_ui;
    private Transform m_cachedTrans;
    private IcLoaderAsset m_loader;

    private bool m_bInit;
    private IcFightDemoData m_data;
    private IcCoroutine m_showDemoHandler;
    private IcEffectBase m_missileEffect;
    private IcEffectFixPosition m_endEffect;

    /// <summary>
    /// Indexed by side; slot 1 gets the player appear animation and weapon effect.
    /// </summary>
    private IcRole[] m_role = new IcRole[FIGHT_DEMO_SIDE_COUNT];
    private Vector3[] m_roleInitOffset = new Vector3[FIGHT_DEMO_SIDE_COUNT];

    void Start()
    {
        m_cachedTrans = this.gameObject.transform;
        m_cachedTrans.position = s_rootPosition;
        LoadScene();
    }

    void Update()
    {
        // Roles are updated from here each frame; empty slots, before creation or after ClearDemo,
        // are skipped.
        for (int i = 0; i < FIGHT_DEMO_SIDE_COUNT; ++i)
        {
            IcRole role = m_role[i];
            if (role != null)
            {
                role.Update();
            }
        }
    }

    private void ResetCamera()
    {
        if (m_cameraAni == null)
        {
            return;
        }

        m_cameraAni.Reset();
    }

    void OnDestroy()
    {
        Clear();
    }

    public void Play(IcFightDemoData data)
    {
        // Clearing first stops any replay still running and destroys its roles before the new one
        // starts.
        ClearDemo();
        ResetCamera();

        IcCommonUIManager.Instance.OpenWindow("fightDemoUI", false, true);

        IcAudioSystem.Instance.PauseBGMusic();

        // The object is activated before the coroutine is created, because ShowDemo later calls
        // this component's StartCoroutine.
        gameObject.SetActive(true);
        m_data = data;
        // If the prefab has not loaded yet, m_data stays set and SceneLoaded starts the show
        // instead.
        if (m_bInit && m_data != null)
        {
            m_showDemoHandler = new IcCoroutine(ShowDemo());
        }
    }

    public void Close()
    {
        // Also reached at the end of ShowDemo, so a finished replay hides itself and restores the
        // background music.
        ClearDemo();

        gameObject.SetActive(false);

        IcCommonUIManager.Instance.DeleteWindow("fightDemoUI", false);
        if (CGameWorld.GetFuMoPKDataManager() != null)
        {
            CGameWorld.GetFuMoPKDataManager().FightOver();
        }

        IcAudioSystem.Instance.UnPauseBGMusic();
    }

    /// <summary>
    /// Also runs from OnDestroy. It releases the loader as well as the demo and then destroys this
    /// object.
    /// </summary>
    public void Clear()
    {
        ClearDemo();

        if (m_loader != null)
        {
            m_loader.UnloadAssetBundle(true);
            m_loader = null;
        }
        m_cachedTrans = null;

        CUtil.Destroy(gameObject);
    }

    private IEnumerator ShowDemo()
    {
        if (m_data == null)
        {
            yield break;
        }

        for (int i = 0; i < FIGHT_DEMO_SIDE_COUNT; ++i)
        {
            // Reads exactly two role entries. They are structs, so unset entries hold zeros rather
            // than null.
            m_roleInitOffset[i] = new Vector3(m_data.roles[i].offX, m_data.roles[i].offY, 0.0f);
            Vector3 initPosition = s_rootPosition + m_roleInitOffset[i];
            m_role[i] = CreateRole(m_data.roles[i].roleType, initPosition, s_initRotation[i], m_data.roles[i].scale);
        }

        while (true)
        {
            // Polls once per frame until both roles exist; if creation failed on either side, the
            // show ends without calling Close.
            if (m_role[0] == null || m_role[1] == null)
            {
                yield break;
            }

            if (m_role[0].IsExist() && m_role[1].IsExist())
            {
                break;
            }

            yield return null;
        }

        // Waits for the longer of the two appear animations so both have finished.
        float appearTime = Mathf.Max(m_role[0].GetTimeSpan(eAnimatorState.appear), m_role[1].GetTimeSpan(eAnimatorState.appear));
        if (appearTime > 0.0f)
        {
            yield return new WaitForSeconds(appearTime);
        }

        yield return StartCoroutine(DoPlayerAppear(m_data.roles[1].playerAppearAni, m_data.roles[1].playerWeaponTimeRate, m_data.roles[1].delayAudioTime));

        // Turns run in index order and null entries are skipped; the first turn marked bWin ends
        // the loop, so later turns never play.
        for (int i = 0; i < FIGHT_DEMO_TURN_COUNT; ++i)
        {
            if (m_data.turns[i] != null)
            {
                yield return StartCoroutine(ShowDemoTurn(m_data.turns[i]));

                if (m_data.turns[i].bWin)
                {
                    break;
                }
            }
        }

        Close();
    }

    private void AddPlayerWeaponEffect(int iEffectLvl)
    {
        // The weapon effect goes on part index 0 of the player role, keeping its default show type
        // and changing only the effect level.
        IcRole role = m_role[1];
        if (role == null)
        {
            return;
        }

        const int iPartIndex = 0;
        int iShowType = role.GetDefaultEquipShowType(iPartIndex);
        role.SetShowType(iPartIndex, iShowType, iEffectLvl);
    }

    private IEnumerator DoPlayerAppear(eAnimatorState eState, float timeRate, float delayAudioTime)
    {
        IcRole role = m_role[1];
        if (role == null)
        {
            yield break;
        }

        // The voice line is chosen by the role's type id and plays before the optional delay.
        PlayAudio(role, role.GetTypeId());

        if (delayAudioTime > 0.0f)
        {
            yield return new WaitForSeconds(delayAudioTime);
        }

        if (role.HasAnimatorState(eState))
        {
            role.ChangeAnimatorState(eState);
            if (role.GetAnimatorSM() != null)
            {
                role.GetAnimatorSM().SetAnimationEvent(1);
            }

            // The animation is split at timeRate: with time 2 s and rate 0.4, the weapon effect
            // appears at 0.8 s and the remaining 1.2 s follows. A fixed 1 s pause comes after.
            float time = role.GetTimeSpan(eState);
            if (time > 0.0f)
            {
                yield return new WaitForSeconds(time * timeRate);
            }

            AddPlayerWeaponEffect(m_data.roles[1].playerWeaponLevel);
            if (time > 0.0f)
            {
                yield return new WaitForSeconds(time * (1.0f - timeRate));
            }
        }

        yield return new WaitForSeconds(1.0f);
    }

    private IEnumerator ShowDemoTurn(IcFightDemoTurnData turnData)
    {
        if (turnData == null)
        {
            yield break;
        }

        IcRole caster = m_role[turnData.side];
        // side is expected to be 0 or 1, so 1 - side selects the other role.
        IcRole enemy = m_role[1 - turnData.side];
        CBaseSkill skill = CGameWorld.GetSkillManager().FindSkill(turnData.skillId);
        if (caster == null || enemy == null || skill == null)
        {
            yield break;
        }

        if (turnData.bWin)
        {
            // The skill's voice line plays only on the winning turn.
            PlayAudio(caster, skill.m_iTypeId);
            if (turnData.delayAudioTime > 0.0f)
            {
                yield return new WaitForSeconds(turnData.delayAudioTime);
            }
        }        

        // waitTime is the turn's budget from skillCostTime, and moveTime is what remains of the
        // Move coroutine running alongside; each wait below is subtracted from both. Example: cost
        // 1.0 and skillTime 1.2 give 0.5 and 1.7; a hit of 0.3 leaves 0.2 and 1.4; a beaten of 0.6
        // leaves -0.4 and 0.8.
        float waitTime = turnData.skillCostTime;
        eAnimatorState eState = skill.GetActionState();

        float moveTime = 0.0f;
        if (turnData.bMove)
        {
            float skillTime = caster.GetTimeSpan(eState);
            // Move runs concurrently and is not awaited; the 0.5 s wait below lets the caster fade
            // out and reposition before the skill plays.
            StartCoroutine(Move(caster, enemy, turnData.distance, skillTime));
            waitTime -= FIGHT_DEMO_MOVE_ALPHA_TIME;
            moveTime = skillTime + FIGHT_DEMO_MOVE_ALPHA_TIME;

            yield return new WaitForSeconds(FIGHT_DEMO_MOVE_ALPHA_TIME);
        }

        if (caster.HasAnimatorState(eState))
        {
            caster.ChangeAnimatorState(eState);
            if (caster.GetAnimatorSM() != null)
            {
                caster.GetAnimatorSM().SetAnimationEvent(1);
            }
        }
        // The effect uses the caster's current position, which is the moved position when bMove is
        // set.
        caster.ShowSkillEffect(skill, caster.GetPosition(), caster.GetRotation());
        float hitTime = caster.GetHitDelayTime(eState);

        waitTime -= hitTime;
        moveTime -= hitTime;

        yield return new WaitForSeconds(hitTime);

        if (skill.IsPathSkill())
        {
            // GetAttr(16) is used as the missile effect id and GetAttr(15) as the consequence id
            // passed with it.
            int effectFlyId = skill.GetAttr(16);
            if (effectFlyId > 0 && skill.GetSkillInfo() != null)
            {
                eActorNode node = skill.GetSkillInfo().m_actorNode;
                Vector3 missileNodePos = caster.GetNodePosition(node);
                Vector3 tarPos = enemy.GetNodePosition(eActorNode.blood);
                int consequenceId = skill.GetAttr(15);
                float speed = skill.GetFlySpeed();
                if (speed < 0.1)
                {
                    // The 0.1 floor keeps the division in flyTime finite.
                    speed = 0.1f;
                }

                m_missileEffect = CGameWorld.GetEffectManager().AddEffectMissile(effectFlyId, missileNodePos, tarPos, speed, consequenceId);
                if (m_missileEffect != null)
                {
                    m_missileEffect.CreateEffect();
                    m_missileEffect.SetCacheType(eEffectCacheType.always);
                    m_missileEffect.PlayEffect();
                }

                // Flight time runs from the caster's root position to the target node, e.g. 6
                // units at speed 12 gives 0.5 s.
                float flyTime = (caster.GetPosition() - tarPos).magnitude / speed;
                waitTime -= flyTime;
                moveTime -= flyTime;
                yield return new WaitForSeconds(flyTime);
            }
        }

        if (turnData.bWin)
        {
            // On a win, the remaining moveTime is passed to ShowEnd and waitTime is not waited
            // out.
            yield return StartCoroutine(ShowEnd(enemy, caster, turnData.dieAlphaTime, turnData.side, moveTime));
        }
        else
        {
            int effectId = skill.GetAttr(15);
            if (effectId > 0)
            {
                enemy.ShowBeatenEffect(effectId);
            }

            if (enemy.HasAnimatorState(eAnimatorState.beaten))
            {
                enemy.ChangeAnimatorState(eAnimatorState.beaten);
                if (enemy.GetAnimatorSM() != null)
                {
                    enemy.GetAnimatorSM().SetAnimationEvent(1);
                }

                float beatenTime = enemy.GetTimeSpan(eAnimatorState.beaten);
                waitTime -= beatenTime;
                moveTime -= beatenTime;
                yield return new WaitForSeconds(beatenTime);
            }

            // Waits for whichever remains longer, so the turn ends only after both the skill
            // budget and the caster's return; with the example numbers it waits 0.8 s. If both are
            // negative, nothing is waited.
            float remainTime = Mathf.Max(waitTime, moveTime);
            if (remainTime > 0.0f)
            {
                yield return new WaitForSeconds(remainTime);
            }
        }
    }

    private IEnumerator ShowEnd(IcRole loser, IcRole winner, float dieAlphaTime, int winSide, float moveTime)
    {
        if (loser == null || winner == null)
        {
            yield break;
        }

        // Die animation, then fade-out. Any move time left is waited so the winner is back in
        // place before the victory pose, camera path, audio and end effect. A 1.75 s hold follows.
        loser.ChangeAnimatorState(eAnimatorState.die);
        float time = loser.GetTimeSpan(eAnimatorState.die);
        moveTime -= time;
        yield return new WaitForSeconds(time);

        loser.SetAlpha(0.0f, dieAlphaTime);
        loser.ShowFollowEffect(false);
        moveTime -= dieAlphaTime;
        yield return new WaitForSeconds(dieAlphaTime);

        if (moveTime > 0.0f)
        {
            yield return new WaitForSeconds(moveTime);
        }

        time = winner.GetTimeSpan(eAnimatorState.swait);
        PlayCameraAni(winSide, time);
        // -1 is passed with swait, and the camera path is timed to that pose's length.
        winner.PlayAnimatorState(eAnimatorState.swait, -1);
        PlayEndAudio(winSide);

        if (time > 0.0f)
        {
            yield return new WaitForSeconds(time);
        }
        ShowEndEffect(winSide);

        yield return new WaitForSeconds(1.75f);
    }

    private void ShowEndEffect(int winSide)
    {
        // Side 1 and side 0 use different fixed effect ids.
        int iEffectId = (winSide == 1 ? 3103 : 3104);
        m_endEffect = CGameWorld.GetEffectManager().AddEffectPosition(iEffectId, Vector3.zero);

        Transform parent = (m_ui != null ? m_ui.GetEffectRoot() : null);
        // Without a UI effect root the effect is kept in m_endEffect but not created or played;
        // ClearDemo still deletes it.
        if (m_endEffect != null && parent != null)
        {
            m_endEffect.CreateEffect();
            m_endEffect.localPosition = Vector3.zero;
            m_endEffect.SetParant(parent);
            m_endEffect.PlayEffect();
        }
    }

    private void PlayEndAudio(int winSide)
    {
        string sound = null;
        if (winSide == 1)
        {
            // Side 1 winning plays one sound file and any other side plays the other.
            sound = "fightDemo/chenggong.mp3";
        }
        else
        {
            sound = "fightDemo/shibai.mp3";
        }

        IcAudioSystem.Instance.PlaySound(sound, 1.0f, false);
    }

    /// <summary>
    /// Fades the caster out, places it `distance` from the enemy on the line toward its start,
    /// shows it for skillTime, fades out again and returns it. Negative inputs skip the move.
    /// </summary>
    private IEnumerator Move(IcRole caster, IcRole enemy, float distance, float skillTime)
    {
        if (caster == null || enemy == null || distance < 0.0f || skillTime < 0.0f)
        {
            yield break;
        }

        Vector3 casterPosition = caster.GetPosition();

        caster.SetAlpha(0.0f, FIGHT_DEMO_MOVE_ALPHA_TIME);
        caster.ShowFollowEffect(false);

        yield return new WaitForSeconds(FIGHT_DEMO_MOVE_ALPHA_TIME);

        Vector3 enemyPosition = enemy.GetPosition();
        // Caster at x=-4 and enemy at x=4 with distance 3 gives x=1. If both share a position,
        // normalized gives zero and the target is the enemy's position.
        Vector3 target = enemyPosition + (casterPosition - enemyPosition).normalized * distance;
        caster.SetPosition(target);
        caster.RestoreRendererEffect();
        caster.ShowFollowEffect(true);

        yield return new WaitForSeconds(skillTime);

        caster.SetAlpha(0.0f, FIGHT_DEMO_MOVE_ALPHA_TIME);
        caster.ShowFollowEffect(false);

        yield return new WaitForSeconds(FIGHT_DEMO_MOVE_ALPHA_TIME);

        caster.SetPosition(casterPosition);
        caster.RestoreRendererEffect();
        caster.ShowFollowEffect(true);
    }

    private void PlayCameraAni(int side, float time)
    {
        if (m_cameraAni == null)
        {
            return;
        }

        m_cameraAni.Play(side, time);
    }

    private IcRole CreateRole(int iRoleType, Vector3 initPosition, Quaternion initRotation, float scale)
    {
        IcRole role = CGameWorld.GetRoleManager().CreateRole(iRoleType, 0L);
        if (role == null)
        {
            return null;
        }

        // The init type, position and rotation are assigned before role.CreateRole runs.
        role.m_roleInitType = (int)eRoleInit.eRI_Fight;
        role.m_initPosition = initPosition;
        role.m_initRotation = initRotation;
        role.CreateRole();

        if (role.GetGameObject() != null)
        {
            // Scale is applied only when a game object exists and is also stored as the model's
            // original scale.
            role.GetGameObject().transform.localScale = Vector3.one * scale;
            role.SetOrigiModelScale(scale);
        }

        return role;
    }

    private void ClearDemo()
    {
        if (m_showDemoHandler != null)
        {
            // Stops ShowDemo and then every coroutine on this component, including ShowDemoTurn,
            // ShowEnd and Move.
            m_showDemoHandler.Stop();
        }
        StopAllCoroutines();

        for (int i = 0; i < FIGHT_DEMO_SIDE_COUNT; ++i)
        {
            IcRole role = m_role[i];
            // Each slot is cleared before its role is destroyed, so Update stops touching it.
            m_role[i] = null;
            if (role != null)
            {
                role.DestroyRole();
            }
            m_roleInitOffset[i] = Vector3.zero;
        }

        if (m_missileEffect != null)
        {
            m_missileEffect.Delete();
            m_missileEffect = null;
        }

        if (m_endEffect != null)
        {
            m_endEffect.Delete();
            m_endEffect = null;
        }

        // Clearing the data keeps a later SceneLoaded from starting a show.
        m_data = null;
    }

    private void PlayAudio(IcRole role, int id)
    {
        // Both role type ids and skill type ids are used, e.g. id 1201 gives "fightDemo/1201.mp3".
        string sound = string.Format("fightDemo/{0}.mp3", id);
        role.PlayAudio(sound, eRoleAudio.Talk);
    }

    private void LoadScene()
    {
        // Loads only once; the loader component on this object calls SceneLoaded when finished.
        if (m_loader != null)
        {
            return;
        }

        m_loader = gameObject.AddComponent<IcLoaderAsset>();
        m_loader.SetAssetPath("scenes/fightDemo/", "fightDemo", "prefab");
        m_loader.SetLoadedCallback(SceneLoaded);
        m_loader.StartLoad();
    }

    private void SceneLoaded(UnityEngine.Object asset)
    {
        if (asset == null)
        {
            return;
        }

        GameObject obj = UnityEngine.Object.Instantiate(asset) as GameObject;
        if (obj == null)
        {
            return;
        }

        // The prefab is parented under this object so it sits at the root position. The camera and
        // UI components are read from the prefab's root object only.
        CUtil.AddChild(m_cachedTrans, obj.transform);
        m_cameraAni = obj.GetComponent<IcFightDemoCameraAni>();
        m_ui = obj.GetComponent<IcFightDemoUI>();

        // Marked ready even if either component is missing; a Play that came first is started
        // here.
        m_bInit = true;
        if (m_data != null)
        {
            m_showDemoHandler = new IcCoroutine(ShowDemo());
        }
    }
}
