/*
 * Runs the screen for a ten-area betting round in a two-hand card PK game. It seats other players
 * and the main role, takes chip clicks, shows per-area totals, then plays the reveal and keeps a
 * strip of recent results. Public methods such as UpdateIntoRoomInfo, PlayerYaFen, CountDownTime,
 * UpdateInfo and UpdateKaiPaiType feed data in. Most of the sequence then moves forward through
 * NGUI tween finish callbacks and coroutines, each step starting the next. A round runs from the
 * fighters' entrance and card dealing into StartYa, which opens betting. UpdateInfo closes betting
 * and starts the chain of reels, optional fight animation, card flips, winning flags, payouts and
 * the record strip, ending in WaitForStartYaFen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcFuMoPKBetUIManager : MonoBehaviour
{
    /// <summary>
    /// Number of bet areas. It bounds every per-area loop and the range check in PlayerYaFen, and
    /// it must match the lengths of the bet button and label arrays set in the scene.
    /// </summary>
    private const Int32 MAX_YAFEN_NUM = 10;
    private const Int32 YAFEN_MIN_NUM = 100;
    private const Int32 MAX_BTN_BET = 3;

    /// <summary>
    /// CreatePlayerObj lays seats out in rows of two: row = slot / 2 and y = 194 - 110 * row, so
    /// slot 5 lands at 194 - 220 = -26.
    /// </summary>
    private const Int32 SPACE_ADD_POS_Y = 110;
    private const Int32 ORIGIN_POS_Y = 194;

    /// <summary>
    /// Horizontal seat offset. Even slots get +438 and odd slots get -438 in CreatePlayerObj.
    /// </summary>
    private const Int32 TWEEN_TARGET_POS_X = 438;
    private const Int32 TWEEN_START_POS_X = 600;

    private const Int32 MAX_PAICARD_NUM = 6;
    private const Int32 ZHANBAO_NUM = 10;

    private const Int32 WAIT_ANIMAT_TIME = 7;

    [SerializeField]
    private GameObject[] m_betButtons = null;
    [SerializeField]
    private UILabel[] m_betsBtnLabel = null;
    [SerializeField]
    private UILabel[] m_yaFenLabel = null;
    [SerializeField]
    private UILabel[] m_myYaFenLabel = null;
    /// <summary>
    /// Filled by GetBetButtonCollider in Start. The collider size of an area is handed to the seat
    /// item whenever a coin animation flies into that area.
    /// </summary>
    private BoxCollider[] m_betButtonsCollider = new BoxCollider[10];

    /// <summary>
    /// Main role's running total per area. It grows only when the server echo reaches PlayerYaFen,
    /// and CheckRepeatYa reads it to replay the last round's bets.
    /// </summary>
    private int[] m_iMyYaFenNum = new int[10];
    /// <summary>
    /// All players' total per area, shown on m_yaFenLabel. InitYaFenLabel resets it.
    /// </summary>
    private int[] m_iAllYaFenNum = new int[10];
    [SerializeField]
    private GameObject[] m_betTypeBtn = new GameObject[8];
    [SerializeField]
    private UISprite[] m_betTypeButtonSprite = null;
    /// <summary>
    /// Chip amount that a bet-area click sends. It is taken from m_iBetTypeNum when one of the
    /// first three type buttons is chosen.
    /// </summary>
    private Int32 m_iCurrentBetTypeNum;
    /// <summary>
    /// Tier index 0..2 of the selected chip. PlayerYaFen uses it as the coin style for the main
    /// role's non-repeat bets.
    /// </summary>
    private Int32 m_iCurrentBetType;
    /// <summary>
    /// Values are the click payloads of m_betTypeBtn. The first three also index m_iBetTypeNum and
    /// the selection sprites.
    /// </summary>
    enum BtType
    {
        Bt_BetType1 = 0,
        Bt_BetType2,
        Bt_BetType3,
        Bt_RepeatBet,
        Bt_CheckZouShi,
        Bt_LeaveRoomBtn,
        Bt_TalkBtn,
        Bt_DuiHuanBtn,
        Bt_Max
    };

    /// <summary>
    /// Toggled by the repeat button and kept across rounds. StartYa, through CheckRepeatYa, decides
    /// on it whether last round's bets are resent.
    /// </summary>
    private bool m_bRepeatBet;
    [SerializeField]
    private UISprite m_repeaBetMark;

    [SerializeField]
    private IcFuMoResultJiLuPanel m_zoushiManager;
    /// <summary>
    /// Set when the trend button asks for history, so the next UpdateJiLu refreshes the trend panel
    /// instead of rebuilding the record strip.
    /// </summary>
    private bool m_bCheckJiLuZouShi;
    [SerializeField]
    private IcFuMoDaPaiRoomTalkPanel m_talkInfo;

    /// <summary>
    /// True only from StartYa until SetInitState or UpdateInfo. OnTriggerYaFenEvent refuses every
    /// bet outside that window.
    /// </summary>
    private bool m_bYaFenState;
    [SerializeField]
    private IcFuMoPKPlayerItem m_myRoleInfo;
    private List<IcFuMoPlayerItemData> m_playerList = new List<IcFuMoPlayerItemData>();
    /// <summary>
    /// Seat slot to player data id, with -1 marking an empty seat. Slot 8 is the main role, added
    /// by SetMyFuMoInfo. Lookups by player id walk the values.
    /// </summary>
    private Dictionary<int, int> m_playerPosDataDic = new Dictionary<int, int>();
    /// <summary>
    /// Seat components by slot, filled by CreatePlayerObj. SetMyFuMoInfo puts m_myRoleInfo in slot
    /// 8.
    /// </summary>
    private IcFuMoPKPlayerItem[] m_playersObjInfo = new IcFuMoPKPlayerItem[9];
    private TweenPosition[] m_playerObjTween = new TweenPosition[9];
    /// <summary>
    /// Per-area upper limit on the main role's own total, from UpdateIntoRoomInfo.
    /// </summary>
    private Int32 m_iMaxYaFen;
    /// <summary>
    /// The three chip amounts. InitYaFenTypeLabelByCoin replaces the array from the player's coin
    /// count.
    /// </summary>
    Int32[] m_iBetTypeNum = new Int32[3];
    [SerializeField]
    private UILabel[] m_yaFenTypeLabels = new UILabel[3];
    [SerializeField]
    private UnityEngine.GameObject m_playerItemParent = null;
    [SerializeField]
    private UnityEngine.GameObject m_itemChild = null;
    [SerializeField]
    private UILabel m_myName = null;
    [SerializeField]
    private UILabel m_myFuMoMoney = null;
    [SerializeField]
    private UISprite m_myIcon = null;
    private int m_iCurrentFuMoBi;
    private UnityEngine.Vector3 m_nextZhanBaoPos;

    /// <summary>
    /// Class-level slot counter that CreatePlayerObj reads and advances. It is separate from the
    /// loop variables of the same name in other methods.
    /// </summary>
    private Int32 iIndex;

    /// <summary>
    /// Slot order for m_assetTexture. Slots 0..3 are big suit pips, 4..6 are the big pictures
    /// picked for ranks at or above PaiType_J, 7..10 are small suit pips, 11 is the card face
    /// background and 12 is the card back.
    /// </summary>
    enum PaiTextureType
    {
        Texture_BigHong = 0,
        Texture_BigHei,
        Texture_BigFang,
        Texture_BigMei,
        Texture_BigGou,
        Texture_BigQuan,
        Texture_BigK,
        Texture_SmallHong,
        Texture_SmallHei,
        Texture_SmallFang,
        Texture_SmallMei,
        Texture_ForeBg,
        Texture_Back,
        Texture_Max
    };

    [SerializeField]
    private UIAtlas m_paiAtals = null;

    [SerializeField]
    private UITexture[] m_assetTexture = new UITexture[(int)PaiTextureType.Texture_Max];

    /// <summary>
    /// Holds what GetTmpPic returned for each card texture slot. OnDestroy unloads a texture only
    /// when its flag is false.
    /// </summary>
    private bool[] m_bloadingPaiTextureUpdate = new bool[(int)PaiTextureType.Texture_Max];
    /// <summary>
    /// File number for slots 0..10. For example, slot 1 (Texture_BigHei) loads Pai2, slot 2 loads
    /// Pai1, and slot 8 (Texture_SmallHei) loads small2.
    /// </summary>
    private Int32[] m_paiPathIndex = new Int32[] { 0, 2, 1, 3, 4, 5, 6, 0, 2, 1, 3 };

    [SerializeField]
    private UITexture[] m_allOtherTexture = new UITexture[(int)AllOtherTextureType.Texture_Max];

    enum AllOtherTextureType
    {
        Texture_ChuZhan = 0,
        Texture_SelectArea,
        Texture_KaiZhan,
        Texture_SelectAreaOver,
        Texture_HongFang,
        Texture_LanFang,
        Texture_VS,
        Texture_ScrollBg,
        Texture_BG,
        Texture_Max
    }

    private bool[] m_bLoadingAllOtherTexturesUpdate = new bool[(int)AllOtherTextureType.Texture_Max];

    /// <summary>
    /// File names under uipic/fumopic/ in AllOtherTextureType order. For example, Texture_BG loads
    /// uipic/fumopic/bg_016.
    /// </summary>
    private string[] m_strAllOtherTexturePath = new string[(int)AllOtherTextureType.Texture_Max]
    {
        "chuzhan",
        "startselect",
        "kaizhan",
        "selectover",
        "hongfang",
        "lanfang",
        "vs",
        "scrollbg",
        "bg_016"
    };

    [SerializeField]
    private UITexture[] m_paiBigTexture = new UITexture[MAX_PAICARD_NUM];
    [SerializeField]
    private UITexture[] m_paiSmallTexture = new UITexture[MAX_PAICARD_NUM];
    [SerializeField]
    private UITexture[] m_paiBgTexture = new UITexture[MAX_PAICARD_NUM];
    [SerializeField]
    private UITexture[] m_paiBackTexture = new UITexture[MAX_PAICARD_NUM];
    [SerializeField]
    private UILabel[] m_paiNumLabel = new UILabel[MAX_PAICARD_NUM];
    /// <summary>
    /// Rank label colour by suit index: suits 0 and 2 are red, 1 and 3 are black.
    /// </summary>
    private Color[] m_PaiColor = new Color[4] { Color.red, Color.black, Color.red, Color.black };
    /// <summary>
    /// Six card codes from UpdateInfo. Each code is decoded in KaiPai as suit = code / 13 and rank
    /// = code % 13.
    /// </summary>
    private Int32[] m_allSixResultNum = new Int32[MAX_PAICARD_NUM];

    [SerializeField]
    private IcFuMoYuLeCardTurn[] m_paiTweenRotion = new IcFuMoYuLeCardTurn[MAX_PAICARD_NUM];

    /// <summary>
    /// Two hand-type values. UpdateKaiPaiType turns them into sprite names pai_{value}.
    /// </summary>
    private Int32[] m_iWinType = new Int32[2];
    /// <summary>
    /// Per-area result flags; a value of 1 marks an area that hit. ShowCaiQi, HideWinAreaYaFenNum
    /// and the seat payout effect read them.
    /// </summary>
    private Int32[] m_iPkZhong = new Int32[ZHANBAO_NUM];
    private Int32[] m_iCaiJinZhong = new Int32[ZHANBAO_NUM];
    /// <summary>
    /// Index into m_bossTextureContainer for the left fighter in ShowFightPKAnimat.
    /// </summary>
    private int m_iBossID = -1;

    [SerializeField]
    private UILabel m_resultLab = null;
    private System.String strResult;

    [SerializeField]
    private UISprite[] m_paiResultType = new UISprite[2];

    private Int32 m_iFightPkWin;
    private Int32 m_iPaiPkWin;
    /// <summary>
    /// Round result shown in the record strip. The starting value -2 lies outside -1..1, so
    /// ShowAddZhanBaoEffect does nothing until UpdateKaiPaiType stores a real result.
    /// </summary>
    private Int32 m_iCurrentWin = -2;

    private Int32 m_iCaiJinNum;

    // 预制caidengID;
    private Int32[] m_caiDengIds = new Int32[2];

    [SerializeField]
    private UITexture m_fightLeftRole = null;
    [SerializeField]
    private UITexture m_fightRightRole = null;

    /// <summary>
    /// Frames cycled by ShowWaitTip, one per tick, using m_iTipIndex % 3.
    /// </summary>
    private string[] m_waitTip = { "请等待.", "请等待..", "请等待..." };
    private bool m_bStart;
    private Int32 m_iTipIndex;


    // 最终截图数据
    [SerializeField]
    private IcWrapContent[] m_caiDengResult = new IcWrapContent[2];
    /// <summary>
    /// Seven digit reels filled by ShowScrollNumResult. Index 6 scrolls the other way from the
    /// first six.
    /// </summary>
    [SerializeField]
    private IcWrapContent[] m_winNumResult = new IcWrapContent[7];
    /// <summary>
    /// Pool of flag sprites. SpawnCaiQi reuses inactive entries and HideCaiQi deactivates them all.
    /// </summary>
    private List<TweenPosition> m_caiQiTweensList = new List<TweenPosition>();


    [SerializeField]
    private TweenPosition m_bottomTweenPos;
    [SerializeField]
    private TweenPosition m_myroleTweenPos;
    [SerializeField]
    private TweenPosition m_zouShiTweenPos;
    [SerializeField]
    private TweenPosition m_duiHuanTweenPos;

    [SerializeField]
    private IcFuMoYuLePlayerInfo m_playerInfo;

    #region 下注区显示bet信息

    /// <summary>
    /// Each Init* call disables its tween and hooks its finish callback before anything can play
    /// it. LoadTextureAsset must run before InitTexture, which copies from m_assetTexture.
    /// Registration with IcCommonUIManager comes before InToRoom so the data manager can reach this
    /// panel.
    /// </summary>
    private void Awake()
    {
        InitZhanBaoTweenPos();
        InitPKRoleTweenPos();
        HidePai();
        InitPaiTweenPos();
        InitFightTween();
        InitCountDownTweenPos();
        InitBottomPartTweenPos();
        InitChuZhanTweenPos();
        InitKaiZhanTweenPos();

        IcCommonUIManager.Instance.m_fuMoPKBetUIManager = this;

        if ( null != m_paiAtals)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_paiAtals);
        }

        LoadTextureAsset();
        InitTexture();

        if (null != CGameWorld.GetFuMoPKDataManager())
        {
            CGameWorld.GetFuMoPKDataManager().InToRoom();
        }
    }

    /// <summary>
    /// Caches BoxColliders for the ten bet buttons. Entries stay null where a button is null, and
    /// PlayerYaFen reads these sizes.
    /// </summary>
    private void GetBetButtonCollider()
    {
        for (int iIndex = 0; iIndex < MAX_YAFEN_NUM; ++iIndex)
        {
            if (null != m_betButtons[iIndex])
            {
                m_betButtonsCollider[iIndex] = m_betButtons[iIndex].GetComponent<BoxCollider>();
            }
        }
    }
    /// <summary>
    /// Wires the eight type buttons and the ten bet buttons with their indexes as payloads. It then
    /// selects chip tier 0 and hides the debug result label.
    /// </summary>
    void Start()
    {
        for ( int iIndex = 0; iIndex<(int)BtType.Bt_Max;++iIndex)
        {
            if ( null != m_betTypeBtn[iIndex])
            {
                UIEventListener.Get(m_betTypeBtn[iIndex], iIndex).onClickIndex += OnTriggerTypeButtonEvent;
            }
        }

        for (int iIndex = 0; iIndex < MAX_YAFEN_NUM; ++iIndex)
        {
            if (null != m_betButtons[iIndex])
            {
                UIEventListener.Get(m_betButtons[iIndex], iIndex).onClickIndex += OnTriggerBetButton;
            }
        }

        GetBetButtonCollider();

        // A null button with index 0 runs the Bt_BetType1 branch, so a chip tier is highlighted
        // before the first click.
        OnTriggerTypeButtonEvent(null, 0);
        ShowResultTip(false);
    }

    /// <summary>
    /// Clears spawned VS effect instances so they are not left behind when the panel is re-enabled.
    /// </summary>
    private void OnDisable()
    {
        if ( null != m_roleVSEffectObj)
        {
            CUtil.DeleteAllChildren(m_roleVSEffectObj);
        }
    }

    private bool RepeatMark
    {
        set
        {
            if (null != m_repeaBetMark)
            {
                m_repeaBetMark.enabled = value;
            }
        }
    }

    /// <summary>
    /// Handles all eight type buttons by BtType value. The first three share one branch that picks
    /// the chip tier. Leaving the room deletes the panel window, which leads to OnDestroy.
    /// </summary>
    private void OnTriggerTypeButtonEvent(GameObject btn, int iIndex)
    {
        BtType iType = (BtType)iIndex;
        switch (iType)
        {
            case BtType.Bt_BetType1:
            case BtType.Bt_BetType2:
            case BtType.Bt_BetType3:
                {
                    // Selecting tier 1 while m_iBetTypeNum holds {500, 3000, 10000} makes every
                    // later area click send 3000.
                    m_iCurrentBetTypeNum = m_iBetTypeNum[iIndex];
                    m_iCurrentBetType = iIndex;
                    SetBetTypeButtonSprite(iIndex);
                    break;
                }
            case BtType.Bt_RepeatBet:
                {
                    m_bRepeatBet = !m_bRepeatBet;
                    m_repeaBetMark.enabled = m_bRepeatBet;
                    break;
                }
            case BtType.Bt_CheckZouShi:
                {
                    // The flag routes the data manager's later UpdateJiLu call to the trend panel
                    // rather than the record strip.
                    m_bCheckJiLuZouShi = true;
                    if (null != CGameWorld.GetFuMoPKDataManager())
                    {
                        CGameWorld.GetFuMoPKDataManager().CheckForJiLu();
                    }
                    break;
                }
            case BtType.Bt_LeaveRoomBtn:
                {
                    IcCommonUIManager.Instance.DeleteWindow("fumopkbetpanel");
                    break;
                }
            case BtType.Bt_TalkBtn:
                {
                    ShowTalkPanel();
                    break;
                }
            case BtType.Bt_DuiHuanBtn:
                {
                    IcCommonUIManager.Instance.OpenWindow("JettonShopUI", false,true);
                    break;
                }
        }        
    }

    /// <summary>
    /// Called when history data arrives. If the trend button asked for it, the flag is consumed and
    /// the trend panel refreshes. Otherwise the record strip is rebuilt from the data manager's
    /// list.
    /// </summary>
    public void UpdateJiLu()
    {
        if (m_bCheckJiLuZouShi)
        {
            m_bCheckJiLuZouShi = false;
            if (null != m_zoushiManager)
            {
                m_zoushiManager.UpdateInfo();
            }
        }
        else
        {
            InitZhanBao();
        }
        

    }

    public IcFuMoResultJiLuPanel GetZouShiPanel()
    {
        return m_zoushiManager;
    }

    /// <summary>
    /// Gives the chosen tier sprite icon_004 and the other two icon_005.
    /// </summary>
    private void SetBetTypeButtonSprite(int iIndex)
    {
        for ( int iTypeIndex = 0; iTypeIndex < MAX_BTN_BET;++iTypeIndex)
        {
            if ( null != m_betTypeButtonSprite[iIndex])
            {
                if ( iTypeIndex == iIndex)
                {
                    m_betTypeButtonSprite[iTypeIndex].spriteName = "icon_004";
                }
                else
                {
                    m_betTypeButtonSprite[iTypeIndex].spriteName = "icon_005";
                }
            }
        }
    }

    private void ShowTalkPanel()
    {
        if (null != m_talkInfo)
        {
            m_talkInfo.UpdateInfo();
        }
    }

    /// <summary>
    /// Shows a chat bubble over the seat of the speaking player. Nothing happens for a null player,
    /// an empty message, or a player id with no seat in m_playerPosDataDic.
    /// </summary>
    public void OtherPlayerTalk(IcFuMoPlayerItemData player, String message)
    {
        if (null == player || String.IsNullOrEmpty(message))
        {
            return;
        }

        //先找到玩家的playerDataID
        int iPlayerDataId = player.m_iPlayerDataId;
        int iObjPos = -1;
        //从数据表中找到对应的m_iIndex
        foreach (var playerPosData in m_playerPosDataDic)
        {
            if (iPlayerDataId == playerPosData.Value)
            {
                iObjPos = playerPosData.Key;
                break;
            }
        }

        if (iObjPos == -1)
        {
            return;
        }

        //显示对话框
        if (null != m_playersObjInfo[iObjPos])
        {
            m_playersObjInfo[iObjPos].ShowTalkMessage(message);
        }

        //关闭自己的
        if ( null != m_talkInfo)
        {
            m_talkInfo.CloseTalkPanel();
        }
    }
    #endregion

    #region 压分相关
    /// <summary>
    /// Resets per-area display for a new round. It hides the main role's per-area labels, blanks
    /// all-player totals, zeroes m_iAllYaFenNum and hides both hand-type sprites. m_iMyYaFenNum is
    /// left alone so repeat betting can still read it.
    /// </summary>
    private void InitYaFenLabel()
    {
        for (int iIndex = 0; iIndex < MAX_YAFEN_NUM; ++iIndex)
        {
            if (null != m_myYaFenLabel[iIndex])
            {
                m_myYaFenLabel[iIndex].gameObject.SetActive(false);
            }
        }

        for ( int iIndex = 0; iIndex < MAX_YAFEN_NUM;++iIndex)
        {
            if ( null != m_yaFenLabel[iIndex])
            {
                m_yaFenLabel[iIndex].text = string.Empty;
            }
        }

        for ( int iIndex = 0; iIndex < MAX_YAFEN_NUM; ++iIndex)
        {
            m_iAllYaFenNum[iIndex] = 0;
        }

        for ( int iIndex =0; iIndex < 2; ++iIndex)
        {
            if ( null != m_paiResultType[iIndex])
            {
                m_paiResultType[iIndex].enabled = false;
            }
        }
    }

    /// <summary>
    /// Bet-area click. The button index is the area, and the amount is the currently selected chip.
    /// </summary>
    private void OnTriggerBetButton(UnityEngine.GameObject btn, int iIndex)
    {
        OnTriggerYaFenEvent(iIndex, m_iCurrentBetTypeNum);
    }

    /// <summary>
    /// Checks a bet locally, then forwards it to the data manager. The local totals are only
    /// updated when the server's echo reaches PlayerYaFen. Checks run in order: betting window,
    /// per-area cap, coin balance.
    /// </summary>
    private void OnTriggerYaFenEvent(int iIndex, int iYaFen)
    {
        if (false == m_bYaFenState)
        {
            IcMessageQueue.PushMessage("当前不是压分状态哦，请稍等。");
            return;
        }

        // With a cap of 5000 and 4500 already on the area, a 1000 bet gives 5500 and is refused. A
        // 500 bet gives exactly 5000 and passes.
        int iTemNum = m_iMyYaFenNum[iIndex] + iYaFen;
        if ( iTemNum > m_iMaxYaFen)
        {
            IcMessageQueue.PushMessage( string.Format("所用筹码超出上限{0}！！！",m_iMaxYaFen));
            return;
        }

        // Compares the live saved coin attribute with this single bet. Bets still pending on the
        // server are not subtracted.
        if ( CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_RongYu) < iYaFen)
        {
            IcMessageQueue.PushMessage("筹码不足！！！");
            return;
        }

        if (null != CGameWorld.GetFuMoPKDataManager())
        {
            CGameWorld.GetFuMoPKDataManager().YaFen(iIndex, iYaFen);
        }
    }

    /// <summary>
    /// Applies a confirmed bet of the main role. It adds to the area total, reloads the coin label
    /// from the saved attribute and shows the area label in wan format.
    /// </summary>
    private void MyYaFenEvent(int iIndex, int yaFenNum )
    {
        m_iMyYaFenNum[iIndex] += yaFenNum;
        SetMoFuBi();
        if (null != m_myYaFenLabel[iIndex])
        {
            m_myYaFenLabel[iIndex].text = CUtil.GetNumToWanFormat(m_iMyYaFenNum[iIndex],true);

            if ( false == m_myYaFenLabel[iIndex].gameObject.activeSelf)
            {
                m_myYaFenLabel[iIndex].gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Server notice of any player's bet. Indexes outside 0..9 are dropped. The area total and
    /// label are updated first, then the player's seat is found to animate a coin. A main-role bet
    /// also goes through MyYaFenEvent even if no seat matches.
    /// </summary>
    public void PlayerYaFen( int iIndex, int iYaFenNum, int iPlayerDataId)
    {
        if ( iIndex < 0 || iIndex >= MAX_YAFEN_NUM)
        {
            return;
        }

        m_iAllYaFenNum[iIndex] += iYaFenNum;
        if ( null != m_yaFenLabel[iIndex])
        {
            m_yaFenLabel[iIndex].text = CUtil.GetNumToWanFormat(m_iAllYaFenNum[iIndex], true);
        }

        Int32 iObjIndex = -1;
        
        // The loop does not break, so the last matching slot wins. The player's id is expected to
        // appear once among the values.
        foreach ( var playerPosData in m_playerPosDataDic)
        {
            if ( playerPosData.Value == iPlayerDataId)
            {
                iObjIndex = playerPosData.Key;
            }
        }
        
        bool bIsMainRole = false;
        if ( CGameWorld.MainRole().m_iDataId == iPlayerDataId)
        {
            MyYaFenEvent(iIndex, iYaFenNum);
            bIsMainRole = true;
        }

        //其他玩家压分要通知其他玩家的脚本在上一级界面加一次
        if( iObjIndex < 0 || iObjIndex >= 9)
        {
            return;
        }
        // For the main role the coin style follows the bet. With repeat betting, CheckRepeatYa
        // resends whole area totals such as 1300, which need not equal the selected chip, so the
        // style is derived from the amount. Otherwise the selected tier index is used.
        if (bIsMainRole)
        {
            if (m_bRepeatBet)
            {
                m_playersObjInfo[iObjIndex].AddMoney(m_betButtonsCollider[iIndex].size, iIndex, GetYaTypeByYaFenNum(iYaFenNum));
            }
            else
            {
                m_playersObjInfo[iObjIndex].AddMoney(m_betButtonsCollider[iIndex].size, iIndex, m_iCurrentBetType);
            }
        }
        else
        {
            // Other players' bets always animate with coin style 1.
            m_playersObjInfo[iObjIndex].AddMoney(m_betButtonsCollider[iIndex].size, iIndex,1);
        }
    }

    /// <summary>
    /// Maps an amount onto the three chip tiers. With {100, 1000, 5000}, an amount of 100 or less
    /// is COINTYPE_MIN, 101..1000 is COINTYPE_MID and anything above 1000 is COINTYPE_MAX.
    /// </summary>
    private int GetYaTypeByYaFenNum( int iYaFenNum)
    {
        if (iYaFenNum <= m_iBetTypeNum[0])
        {
            return (int)FuMoPKCoinType.COINTYPE_MIN;
        }
        else if ( iYaFenNum > m_iBetTypeNum[0] && iYaFenNum <= m_iBetTypeNum[1])
        {
            return (int)FuMoPKCoinType.COINTYPE_MID;
        }
        else if ( iYaFenNum > m_iBetTypeNum[1])
        {
            return (int)FuMoPKCoinType.COINTYPE_MAX;
        }

        return 0;
    }

    /// <summary>
    /// Clears the flown coins on all nine seats between rounds.
    /// </summary>
    private void HideCoin()
    {
        for ( int iIndex = 0; iIndex< 9;++iIndex)
        {
            if ( null != m_playersObjInfo[iIndex])
            {
                m_playersObjInfo[iIndex].HideCoin();
            }
        }
    }
    #endregion

    #region 玩家操作
    /// <summary>
    /// Entry point when the room state arrives. It stores the cap, reads the player list, seats
    /// players, labels multipliers and chip tiers, then enters the right phase from the remaining
    /// time. One second is added to the server time first.
    /// </summary>
    public void UpdateIntoRoomInfo(int iState, int iTime, Int32[] betsNum, Int32 iMaxYaFen)
    {
        m_iMaxYaFen = iMaxYaFen;
        // InitPlayer uses this list, and its Add calls on m_playerPosDataDic need the seat keys to
        // be absent.
        m_playerList = CGameWorld.GetFuMoPKDataManager().GetAllPlayer();
        InitYaFenLabel();
        InitPlayer();
        InitBetsNum( betsNum);
        InitYaFenTypeLabelByCoin();
        iTime += 1;        
        if (iState == (int)EnumFuMoState.FUMO_STATE_WAIT)
        {
            SetInitState();
            WaitForStartYaFen(iTime);
        }
        else if (iState == (int)EnumFuMoState.FUMO_STATE_PLAY)
        {
            // With more than ten seconds left (after the +1), the full entrance and deal sequence
            // plays and betting opens afterwards with the leftover time. For example, 12 from the
            // server becomes 13, which goes to ServerForNextYaFen(13). A value of 9 becomes 10 and
            // opens betting at once with positions snapped.
            if (iTime > 10)
            {
                ServerForNextYaFen(iTime);
            }
            else
            {
                StartYa(iTime);
                //兼容后台次数还在播放动画
                NotHaveTimeForShowAnima();
            }
        }
    }

    /// <summary>
    /// Labels each area with its multiplier as betsNum / 10. For example, 25 shows as "2.5倍". Areas
    /// beyond betsNum.Length keep their old text.
    /// </summary>
    private void InitBetsNum( Int32[] betsNum )
    {
        for ( int iIndex = 0; iIndex < MAX_YAFEN_NUM; ++iIndex)
        {
            if ( null != m_betsBtnLabel[iIndex] && iIndex < betsNum.Length)
            {
                m_betsBtnLabel[iIndex].text = string.Format("{0}倍", betsNum[iIndex] * 0.1f);
            }
        }
    }

    /// <summary>
    /// Seats a newcomer in an empty slot, one whose value is -1, and slides the seat in. Players
    /// already seated and the main role are ignored. If no slot is empty the call does nothing.
    /// </summary>
    public void PlayerInToRoom(IcFuMoPlayerItemData player)
    {
        //若是玩家本身，不执行任何操作
        if ( m_playerPosDataDic.ContainsValue(player.m_iPlayerDataId) || player.m_iPlayerDataId == CGameWorld.MainRole().m_iDataId)
        {
            return;
        }
        
        bool bHavePos = false;
        Int32 iKey = -1;
        foreach (var posData in m_playerPosDataDic)
        {
            if (posData.Value == -1)
            {
                bHavePos = true;
                iKey = posData.Key;
                break;
            }
        }

        if (bHavePos)
        {
            // Rebinding happens after the loop has exited, since changing a dictionary while
            // enumerating it throws.
            m_playerPosDataDic.Remove(iKey);
            m_playerPosDataDic.Add(iKey, player.m_iPlayerDataId);
            // The seat component for that slot was created in InitPlayer and is reused; only its
            // data and tween change.
            m_playersObjInfo[iKey].UpdateInfo(player, m_betButtons, 1);
            if (null != m_playerObjTween[iKey])
            {
                m_playerObjTween[iKey].PlayForward();
            }
        }
    }

    /// <summary>
    /// Marks a leaving player's slot empty (-1) and plays the seat tween backwards. Unknown ids and
    /// the main role are ignored.
    /// </summary>
    public void OtherPlayerLeaveRoom(int iPlayerDataId)
    {
        if (false == m_playerPosDataDic.ContainsValue(iPlayerDataId) || iPlayerDataId == CGameWorld.MainRole().m_iDataId)
        {
            return;
        }

        bool bHavePos = false;
        Int32 iKey = -1;
        foreach (var posData in m_playerPosDataDic)
        {
            if (posData.Value == iPlayerDataId)
            {
                bHavePos = true;
                iKey = posData.Key;
                break;
            }
        }

        if (bHavePos)
        {
            m_playerPosDataDic.Remove(iKey);
            m_playerPosDataDic.Add(iKey, -1);
            if (null != m_playerObjTween[iKey])
            {
                m_playerObjTween[iKey].PlayReverse();
            }
        }
    }

    /// <summary>
    /// Builds all nine seats once per room entry. List entries 0..8 are walked. The main role is
    /// routed to slot 8 through SetMyFuMoInfo, and every other entry, including missing ones,
    /// creates a seat object. Nothing is built if the seat prefab or parent is missing.
    /// </summary>
    private void InitPlayer()
    {
        //第一玩家的位置应该是右边的
        if (null == m_itemChild || null == m_playerItemParent)
        {
            return;
        }

        for (int iIndex = 0; iIndex < 9; ++iIndex)
        {
            if (iIndex < m_playerList.Count && null != m_playerList[iIndex])
            {
                if (CGameWorld.MainRole().m_iDataId == m_playerList[iIndex].m_iPlayerDataId)
                {
                    SetMyFuMoInfo(m_playerList[iIndex]);
                }
                else
                {
                    CreatePlayerObj(m_playerList[iIndex], iIndex);
                }
            }
            else
            {
                CreatePlayerObj(null, iIndex);
            }
        }

        // Starts the bottom bar chain through InitFirstPlayer.
        InitFirstPlayer();
    }
    #endregion

    #region 玩家姓名押注额 玩家姓名押注额 玩家头像押注额 玩家头像押注额
    private string MyName
    {
        set
        {
            if (null != m_myName)
            {
                m_myName.text = value;
            }
        }

    }

    private string MyFuMoMoney
    {
        set
        {
            if (null != m_myFuMoMoney)
            {
                m_myFuMoMoney.text = value;
            }
        }

    }
    private string MyIcon
    {
        set
        {
            if (null != m_myIcon)
            {
                m_myIcon.spriteName = value;
            }
        }
    }

    /// <summary>
    /// Binds the main role to slot 8. It sets the name, caches the coin amount, registers slot 8 in
    /// the dictionary and makes the seat clickable with payload 8.
    /// </summary>
    private void SetMyFuMoInfo(IcFuMoPlayerItemData myInfo)
    {
        if (null == myInfo)
        {
            return;
        }
        MyName = myInfo.m_strName;
        m_iCurrentFuMoBi = myInfo.m_iMoney;
        m_playersObjInfo[8] = m_myRoleInfo;
        m_myRoleInfo.UpdateInfo(myInfo, m_betButtons, 0);
        // Dictionary.Add throws if slot 8 is already present, so this runs at most once per seat
        // build.
        m_playerPosDataDic.Add(8, myInfo.m_iPlayerDataId);

        UIEventListener.Get(m_myRoleInfo.gameObject, 8).onClickIndex += OnTriggerPlayerButton;
    }

    /// <summary>
    /// Picks chip tiers from the current coin count and resets the selected amount to the lowest
    /// tier. For example, 200000 coins falls in the middle band and gives 500, 3000 and 10000.
    /// Exactly 100000 still uses the lowest band.
    /// </summary>
    private void InitYaFenTypeLabelByCoin()
    {
        int iCoin = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_RongYu);
        if ( iCoin <= 100000)
        {
            m_iBetTypeNum = new Int32[3]{ 100, 1000, 5000};
        }
        else if ( iCoin > 100000 && iCoin <= 500000)
        {
            m_iBetTypeNum = new Int32[3] { 500, 3000, 10000 };
        }
        else
        {
            m_iBetTypeNum = new Int32[3] { 1000, 10000, 100000 };
        }

        for ( int iIndex = 0; iIndex < 3; ++iIndex)
        {
            if ( null != m_yaFenTypeLabels[iIndex])
            {
                m_yaFenTypeLabels[iIndex].text = CUtil.GetNumToWanFormat(m_iBetTypeNum[iIndex],false);
            }
        }

        m_iCurrentBetTypeNum = m_iBetTypeNum[0];
    }

    /// <summary>
    /// Reloads the displayed coin amount from the saved attribute instead of adding locally, so the
    /// label follows the server-held value.
    /// </summary>
    private void SetMoFuBi()
    {
        m_iCurrentFuMoBi = CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttr.EPSA_RongYu);
        MyFuMoMoney = CUtil.GetNumToWanFormat(m_iCurrentFuMoBi, true);
    }

    /// <summary>
    /// StopAllCoroutines cancels every running coroutine on this component, including wait-tip and
    /// reveal timers, before scheduling the record-strip update 0.6 s later.
    /// </summary>
    private void SetAddFuMoBi()
    {
        StopAllCoroutines();
        //添加战报增加了。
        StartCoroutine(WaitForShowZB(0.6f));
    }
    /// <summary>
    /// Instantiates one seat from the prefab. The slot used for click payload, position, arrays and
    /// dictionary key is the class field iIndex, which advances after each successful creation. An
    /// empty seat gets key value -1 and a disabled tween. An occupied seat gets the player's id and
    /// slides in.
    /// </summary>
    private void CreatePlayerObj(IcFuMoPlayerItemData player, Int32 iPosIndex)
    {
        GameObject item = CUtil.AddChild(m_playerItemParent, m_itemChild);
        IcFuMoPKPlayerItem itemInfo = null;
        if (null != item)
        {
            // Even slots sit at +x and odd slots at -x. The seat item receives the opposite sign
            // as its side value.
            int iSign = -1;
            if (iIndex % 2 == 0)
            {
                iSign = 1;
            }
            UIEventListener.Get(item, iIndex).onClickIndex += OnTriggerPlayerButton;
            // Slot 3, for example, goes to x = -438 and y = 194 - 110 * 1 = 84.
            item.transform.localPosition = new UnityEngine.Vector3(TWEEN_TARGET_POS_X * iSign, ORIGIN_POS_Y - SPACE_ADD_POS_Y * (iIndex / 2), 0);
            itemInfo = item.GetComponent<IcFuMoPKPlayerItem>();
            TweenPosition tweenPos = itemInfo.GetPlayerTweenPos();
            if (null != itemInfo)
            {
                m_playersObjInfo[iIndex] = itemInfo;
            }

            if (null != tweenPos)
            {
                m_playerObjTween[iIndex] = tweenPos;
            }

            if (null == player)
            {
                m_playerPosDataDic.Add(iIndex, -1);
                if (null != tweenPos)
                {
                    tweenPos.enabled = false;
                }
            }
            else
            {
                m_playerPosDataDic.Add(iIndex, player.m_iPlayerDataId);
                itemInfo.UpdateInfo(player, m_betButtons, -iSign);
                if (null != tweenPos)
                {
                    tweenPos.PlayForward();
                }
            }

            // Advancing the field is what makes the next call use the following slot.
            ++iIndex;
        }
    }

    private void InitFirstPlayer()
    {
        OnCompletePlayerInAnimat();
    }

    /// <summary>
    /// First link of the bottom bar chain. Its finish callback plays the main role tween, then the
    /// trend tween, then the exchange tween.
    /// </summary>
    private void OnCompletePlayerInAnimat()
    {
        if ( null != m_bottomTweenPos)
        {
            m_bottomTweenPos.PlayForward();
        }
    }
    #endregion

    /// <summary>
    /// Unregisters from IcCommonUIManager, releases loaded textures and tells the data manager the
    /// player left. For each texture slot, Resources.UnloadAsset runs only when GetTmpPic returned
    /// false, and references are cleared either way.
    /// </summary>
    private void OnDestroy()
    {
        IcCommonUIManager.Instance.m_fuMoPKBetUIManager = null;
        for (int iIndex = 0; iIndex < (int)PaiTextureType.Texture_Max; ++iIndex)
        {
            if (null != m_assetTexture[iIndex])
            {
                if ( false == m_bloadingPaiTextureUpdate[iIndex])
                {
                    Resources.UnloadAsset(m_assetTexture[iIndex].mainTexture);
                }
                m_assetTexture[iIndex].mainTexture = null;
                m_assetTexture[iIndex] = null;
            }
        }

        // The boss loop uses the same inclusive upper bound as LoadTextureAsset, so it visits the
        // same slots that were loaded.
        for (int iIndex = 0; iIndex <= (int)FightBossTextureFile.BossTextureType_WuXi; ++iIndex)
        {
            if (null != m_bossTextureContainer[iIndex])
            {
                if (m_bUpdateLoadingFightBoss[iIndex] == false)
                {
                    Resources.UnloadAsset(m_bossTextureContainer[iIndex].mainTexture);
                }
                m_bossTextureContainer[iIndex].mainTexture = null;
                m_bossTextureContainer[iIndex] = null;
            }
        }


        for ( int iIndex = 0; iIndex < (int)AllOtherTextureType.Texture_Max;++iIndex)
        {
            if ( null != m_allOtherTexture[iIndex])
            {
                if ( false == m_bLoadingAllOtherTexturesUpdate[iIndex])
                {
                    Resources.UnloadAsset(m_allOtherTexture[iIndex].mainTexture);
                }
                m_allOtherTexture[iIndex].mainTexture = null;
                m_allOtherTexture[iIndex] = null;
            }
        }

        if (null != CGameWorld.GetFuMoPKDataManager())
        {
            CGameWorld.GetFuMoPKDataManager().LeaveRoom();
        }
    }

    #region PK纸牌
    /// <summary>
    /// Delayed step of SetAddFuMoBi that adds this round's result to the record strip.
    /// </summary>
    System.Collections.IEnumerator WaitForShowZB(float time)
    {
        yield return new WaitForSeconds(time);
        AddZhanBao();
    }

    /// <summary>
    /// Loads every texture this panel draws. It covers card pips and pictures by m_paiPathIndex,
    /// the card background and back, one texture per boss slot, and the named textures of
    /// AllOtherTextureType. Each GetTmpPic result is stored for OnDestroy.
    /// </summary>
    private void LoadTextureAsset()
    {
        Int32 iIndex = 0;
        string picPath = "uipic/guild/Pai{0}";
        // Slots 0..6 load uipic/guild/Pai{n}.
        for (iIndex = 0; iIndex < (int)PaiTextureType.Texture_SmallHong; ++iIndex)
        {
            if (null != m_assetTexture[iIndex])
            {
                m_bloadingPaiTextureUpdate[iIndex] = MyTxtResources.GetTmpPic(string.Format(picPath, m_paiPathIndex[iIndex]), m_assetTexture[iIndex]);
            }
        }

        picPath = "uipic/guild/small{0}";
        // The shared iIndex continues from 7 up to Texture_Back - 2 = 10, so slots 7..10 load
        // uipic/guild/small{n}.
        for (; iIndex <= (int)PaiTextureType.Texture_Back - 2; ++iIndex)
        {
            if (null != m_assetTexture[iIndex])
            {
                m_bloadingPaiTextureUpdate[iIndex] = MyTxtResources.GetTmpPic(string.Format(picPath, m_paiPathIndex[iIndex]), m_assetTexture[iIndex]);
            }
        }

        // iIndex is now 11 (Texture_ForeBg) here and 12 (Texture_Back) after the increment below.
        picPath = "uipic/guild/bg";
        if (null != m_assetTexture[iIndex])
        {
            m_bloadingPaiTextureUpdate[iIndex] = MyTxtResources.GetTmpPic(picPath, m_assetTexture[iIndex]);
        }

        ++iIndex;
        picPath = "uipic/guild/zezhao";
        if (null != m_assetTexture[iIndex])
        {
            m_bloadingPaiTextureUpdate[iIndex] = MyTxtResources.GetTmpPic(picPath, m_assetTexture[iIndex]);
        }

        // Boss ids from the data manager choose the file for every slot below
        // BossTextureType_WuXi. That last slot always loads the fixed zhanshi picture.
        Int32[] bossIDs = CGameWorld.GetFuMoPKDataManager().m_iBossTextureID;

        for ( int iTextureIndex = 0; iTextureIndex <= (int)FightBossTextureFile.BossTextureType_WuXi; ++iTextureIndex)
        {
            string strPath = string.Empty;
            if ( iTextureIndex != (int)FightBossTextureFile.BossTextureType_WuXi)
            {
                strPath = string.Format("uipic/fumopic/fumoboss_{0}", bossIDs[iTextureIndex]);
            }
            else
            {
                strPath = "uipic/fumopic/fumoboss_zhanshi";
            }
            
            m_bUpdateLoadingFightBoss[iTextureIndex] = MyTxtResources.GetTmpPic(strPath, m_bossTextureContainer[iTextureIndex]);
        }

        // The right fighter of the fight animation always shows container slot 4. The left one is
        // chosen per round from m_iBossID.
        if (null != m_fightRightRole)
        {
            m_fightRightRole.mainTexture = m_bossTextureContainer[4].mainTexture;
        }

        picPath = "uipic/fumopic/{0}";
        for (iIndex = 0; iIndex < (int)AllOtherTextureType.Texture_Max; ++iIndex)
        {
            if (null != m_allOtherTexture[iIndex])
            {
                m_bLoadingAllOtherTexturesUpdate[iIndex] = MyTxtResources.GetTmpPic(string.Format(picPath, m_strAllOtherTexturePath[iIndex]), m_allOtherTexture[iIndex]);
            }
        }

    }

    /// <summary>
    /// Gives all six cards the shared face background and back texture loaded into slots 11 and 12.
    /// </summary>
    private void InitTexture()
    {
        for (int iIndex = 0; iIndex < MAX_PAICARD_NUM; ++iIndex)
        {
            if (null != m_paiBgTexture[iIndex] && null != m_assetTexture[(Int32)PaiTextureType.Texture_ForeBg])
            {
                m_paiBgTexture[iIndex].mainTexture = m_assetTexture[(Int32)PaiTextureType.Texture_ForeBg].mainTexture;
            }
        }

        for (int iIndex = 0; iIndex < MAX_PAICARD_NUM; ++iIndex)
        {
            if (null != m_paiBackTexture[iIndex] && null != m_assetTexture[(Int32)PaiTextureType.Texture_Back])
            {
                m_paiBackTexture[iIndex].mainTexture = m_assetTexture[(Int32)PaiTextureType.Texture_Back].mainTexture;
            }
        }
    }

    /// <summary>
    /// Flips the cards in two groups of three, one left hand (0..2) then one right hand (3..5),
    /// waiting time seconds after each group.
    /// </summary>
    private System.Collections.IEnumerator FoldPaiTurnOneByOne(float time)
    {
        Int32 iIndex = 0;
        while (iIndex < 2)
        {
            if (null != m_paiTweenRotion[iIndex])
            {
                IcAudioSystem.Instance.PlaySound("fightDemo/fan.mp3", 1f, false);
                m_paiTweenRotion[iIndex * 3].ShowToFront(true);
                m_paiTweenRotion[iIndex * 3 + 1].ShowToFront(true);
                // Only card 5, the last one flipped, gets the extra true argument to ShowToFront.
                if ((iIndex * 3 + 2) == (MAX_PAICARD_NUM - 1))
                {
                    m_paiTweenRotion[iIndex * 3 + 2].ShowToFront(true, true);
                }
                else
                {
                    m_paiTweenRotion[iIndex * 3 + 2].ShowToFront(true);
                }

                yield return new WaitForSeconds(time);
            }
            ++iIndex;
        }

        yield return null;
    }

    /// <summary>
    /// Turns all six cards to the same side at once. Rounds use false for reset.
    /// </summary>
    private void FoldPaiTurn(bool bToFront)
    {
        for (int iIndex = 0; iIndex < MAX_PAICARD_NUM; ++iIndex)
        {
            if (null != m_paiTweenRotion[iIndex])
            {
                m_paiTweenRotion[iIndex].ShowToFront(bToFront);
            }
        }
    }
    #endregion

    #region 结果界面


    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.N))
        {
           
            ShowScrollNumResult(86485);
        }
    }

    /// <summary>
    /// Receives the round result, closes betting and starts the reveal chain by reversing the
    /// countdown tween. Arrays are stored by reference. Debug text is appended to strResult and
    /// shown on the result label.
    /// </summary>
    public void UpdateInfo(Int32[] iAllSixNum, Int32 iFightPkWin, Int32[] iCaiDeng, Int32[] iWinType, Int32 iWin, int[] iNowZhong, Int32[] iCaiZhong, Int32 iBossID, Int32 iCaiNum, Int32 iNextTime)
    {
        m_allSixResultNum = iAllSixNum;
        m_iFightPkWin = iFightPkWin;
        m_caiDengIds = iCaiDeng;
        m_iWinType = iWinType;
        m_iPaiPkWin = iWin;
        m_iPkZhong = iNowZhong;
        m_iCaiJinZhong = iCaiZhong;
        m_iBossID = iBossID;
        m_iCaiJinNum = iCaiNum;
        m_iNextTime = iNextTime;
        // Start time for KaiPaiAnimatOk, which subtracts the reveal's elapsed time from iNextTime.
        m_iStartKaiPaiTime = Time.time;
        m_bYaFenState = false;
        StartShowYaFenResult();
        // Assumes at least six card codes. Each line shows the code and its rank, e.g. 27 gives
        // 27:1.
        for (int i = 0; i < 6; ++i)
        {
            strResult += string.Format("牌大小：{0}:{1}\n", m_allSixResultNum[i], m_allSixResultNum[i] % 13);
        }
        strResult += string.Format("牌型：\n");
        for (int i = 0; i < m_iWinType.Length; ++i)
        {
            strResult += string.Format("{0}\n", m_iWinType[i]);
        }
        strResult += string.Format("PK结果 : {0}\n", m_iFightPkWin);
        for (int i = 0; i < m_caiDengIds.Length; ++i)
        {
            strResult += string.Format("caiDeng{0} : {1}\n", i, m_caiDengIds[i]);
        }
        strResult += string.Format("猜中:\\猜中彩金:\n");
        for (int i = 0; i < m_iPkZhong.Length; ++i)
        {
            strResult += string.Format("{0}____{1}\n", m_iPkZhong[i], m_iCaiJinZhong[i]);
        }

        strResult += string.Format("caijin num :{0}\n",m_iCaiJinNum);
        ShowResultLabelTip();

    }



    /// <summary>
    /// Decodes and draws the six cards, then flips them. If there is a jackpot, the number reels
    /// scroll first and EndScrollResult(false) flips the cards afterwards. The debug text is
    /// cleared here.
    /// </summary>
    public void KaiPai()//结果
    {
        Int32 iType = 0;    //牌花色
        Int32 iNum = 0; //牌大小
        strResult = string.Empty;
        for (Int32 iPaiIndex = 0; iPaiIndex < MAX_PAICARD_NUM; ++iPaiIndex)
        {
            iType = m_allSixResultNum[iPaiIndex] / 13; //花色,0123
            iNum = m_allSixResultNum[iPaiIndex] % 13; //牌号，0 - 十二总共
            SetCardInfo(iType, iNum, iPaiIndex);
        }

        //翻牌动画
        if (m_iCaiJinNum <= 0)
        {
            // No jackpot: cards flip right away, 0.3 s between hands.
            StartCoroutine(FoldPaiTurnOneByOne(0.3f));
        }
        else
        {
            StartCoroutine(ShowCaiJinNum(0.3f));
        }
    }

    System.Collections.IEnumerator ShowCaiJinNum(float time)
    {
        yield return new WaitForSeconds(time);
        ShowScrollNumResult(m_iCaiJinNum);
    }

    /// <summary>
    /// //牌花色 //牌大小 //牌索引
    /// </summary>
    private void SetCardInfo(int iHuaSe, int iPaiNum, int iPaiIndex)
    {
        // Draws one card from suit iHuaSe (0..3) and rank iPaiNum (0..12). It sets the big
        // picture, the small suit pip, and a coloured rank label. Nothing happens if any of the
        // three widgets is missing.
        if (null == m_paiBigTexture[iPaiIndex] || null == m_paiSmallTexture[iPaiIndex] || null == m_paiNumLabel[iPaiIndex])
        {
            return;
        }

        // Ranks at or above PaiType_J take their big picture from slot iPaiNum - 6, since
        // Texture_BigK is 6. Lower ranks show the big pip of their suit.
        if (iPaiNum >= (int)PaiType.PaiType_J)
        {
            m_paiBigTexture[iPaiIndex].mainTexture = m_assetTexture[iPaiNum - (int)PaiTextureType.Texture_BigK].mainTexture;
        }
        else
        {
            m_paiBigTexture[iPaiIndex].mainTexture = m_assetTexture[iHuaSe].mainTexture;
        }

        // Small pips sit 7 slots after the big ones, so suit 2 uses slot 9 (Texture_SmallFang).
        m_paiSmallTexture[iPaiIndex].mainTexture = m_assetTexture[iHuaSe + (int)PaiTextureType.Texture_SmallHong].mainTexture;


        string strText = string.Empty;

        switch (iPaiNum)
        {
            case (int)PaiType.PaiType_A:
                strText = "A";
                break;
            case (int)PaiType.PaiType_J:
                strText = "J";
                break;
            case (int)PaiType.PaiType_Q:
                strText = "Q";
                break;
            case (int)PaiType.PaiType_K:
                strText = "K";
                break;
            // Numbered ranks show rank + 1, so rank 4 reads "5".
            default:
                strText = (iPaiNum + 1).ToString();
                break;
        }

        m_paiNumLabel[iPaiIndex].text = strText;
        m_paiNumLabel[iPaiIndex].color = m_PaiColor[iHuaSe];

    }

    private void ShowResultLabelTip()
    {
        if (null == m_resultLab)
        {
            return;
        }

        m_resultLab.text = strResult;
    }

    /// <summary>
    /// Shows or hides the debug result label. The talk panel is hidden in both cases.
    /// </summary>
    public void ShowResultTip(bool bShow)
    {
        if ( null == m_resultLab)
        {
            return;
        }
        m_resultLab.gameObject.SetActive(bShow);
        if ( null != m_talkInfo)
        {
            m_talkInfo.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows both hand-type sprites and marks the winner. It records the result for the record
    /// strip, then starts the flags and, one second later, the payout.
    /// </summary>
    public void UpdateKaiPaiType()
    {
        for ( int iIndex = 0; iIndex < 2;++iIndex)
        {
            if ( null != m_paiResultType[iIndex])
            {
                m_paiResultType[iIndex].enabled = true;
                m_paiResultType[iIndex].spriteName = "pai_" + m_iWinType[iIndex];
            }
            strResult += string.Format("type{0}:{1}\n", iIndex, m_iWinType[iIndex]);
        }
        strResult += string.Format("iWin:{0}\n", m_iPaiPkWin);
        // With -1 only the second sprite gets true, with 1 only the first, and with 0 both get
        // false. Other values leave the atlases alone.
        if ( -1 == m_iPaiPkWin)
        {
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_paiResultType[0].gameObject, false);
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_paiResultType[1].gameObject, true);
        }
        else if ( 1 == m_iPaiPkWin)
        {
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_paiResultType[0].gameObject, true);
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_paiResultType[1].gameObject, false);
        }
        else if ( 0 == m_iPaiPkWin)
        {
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_paiResultType[0].gameObject, false);
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_paiResultType[1].gameObject, false);
        }

        m_iCurrentWin = m_iPaiPkWin;
        // Both coroutines start here. SetAddFuMoBi later calls StopAllCoroutines, by which time
        // ShowCaiQi has normally run its ten one-frame steps.
        StartCoroutine(ShowCaiQi());
        StartCoroutine(WaitForAddPalyerMoneyTween(1f));
    }
    #endregion

    #region 战报界面
    [SerializeField]
    private UnityEngine.GameObject m_zhanBaoObj = null;
    [SerializeField]
    private UnityEngine.GameObject m_currentZhanBaoObj = null;
    [SerializeField]
    private UnityEngine.GameObject m_currentZhanBaoEffect = null;
    [SerializeField]
    private TweenPosition m_currentZhanBaoTween = null;
    [SerializeField]
    private Transform m_zbEffectTargetPos = null;
    private Vector3 m_ZBOriginPos;
    /// <summary>
    /// Number of results shown so far. Once it reaches 10, new results recycle sprite index % 10 at
    /// the right end while the strip shifts left.
    /// </summary>
    private Int32 m_iCurrentZhanBaoIndex;
    [SerializeField]
    private UISprite[] m_pkResultZhanBao = new UISprite[ZHANBAO_NUM];
    [SerializeField]
    private Transform[] m_ZBEffectPos = new Transform[3];
    /// <summary>
    /// Latest results, oldest first, capped at ten by AddZhanBao.
    /// </summary>
    private List<int> m_zhanBaoList = new List<int>();

    /// <summary>
    /// Attaches the flying marker effect, hides and disables the marker tween, and hooks
    /// OnCompleteZBEffect to its finish.
    /// </summary>
    private void InitZhanBaoTweenPos()
    {
        if ( null != m_currentZhanBaoObj && null != m_currentZhanBaoEffect)
        {
            CUtil.AddChild(m_currentZhanBaoObj, m_currentZhanBaoEffect);
        }

        if ( null != m_currentZhanBaoTween)
        {
            m_currentZhanBaoTween.enabled = false;
            m_currentZhanBaoTween.gameObject.SetActive(false);
            m_currentZhanBaoTween.SetOnFinished(OnCompleteZBEffect);
        }
        
    }

    /// <summary>
    /// Fills the strip from the data manager's history, keeping only the last ten entries. For
    /// example, 14 records start at index 4. A result r shows sprite zhanbao_{r+1}, so -1 is
    /// zhanbao_0. Unused sprites are hidden.
    /// </summary>
    private void InitZhanBao()
    {
        List<IcFuMoPkReslutJiLuData> tempList = CGameWorld.GetFuMoPKDataManager().m_listPKResultJiLu;
        Int32 iIndex = 0;
        if (tempList.Count > ZHANBAO_NUM)
        {
            iIndex = tempList.Count - ZHANBAO_NUM;
        }

        for (; iIndex < tempList.Count; ++iIndex)
        {
            if (null != tempList[iIndex])
            {
                m_zhanBaoList.Add(tempList[iIndex].m_iWin);
            }
        }

        for ( iIndex = 0; iIndex < ZHANBAO_NUM; ++ iIndex)
        {
            if ( null != m_pkResultZhanBao[iIndex])
            {
                if (iIndex < m_zhanBaoList.Count)
                {
                    m_pkResultZhanBao[iIndex].spriteName = string.Format("zhanbao_{0}", m_zhanBaoList[iIndex] + 1);
                    m_pkResultZhanBao[iIndex].gameObject.SetActive(true);
                }
                else
                {
                    m_pkResultZhanBao[iIndex].gameObject.SetActive(false);
                }
                
            }
        }

        // The strip is counted as full from the start when ten results were loaded, so the next
        // result uses the shifting path.
        m_iCurrentZhanBaoIndex = m_zhanBaoList.Count;
    }

    private void AddZhanBao()
    {
        //每次添加一个之前看看之前已经有几个滴
        if ( m_zhanBaoList.Count >= ZHANBAO_NUM)
        {
            // Drops the oldest entry so the list never exceeds ten.
            m_zhanBaoList.RemoveAt(0);
        }
        m_zhanBaoList.Add(m_iCurrentWin);
        ShowAddZhanBaoEffect();
    }

    /// <summary>
    /// Flies a marker from the spot for this result (m_ZBEffectPos[win + 1]) to its place in the
    /// strip. Results outside -1..1, such as the initial -2, are skipped.
    /// </summary>
    private void ShowAddZhanBaoEffect()
    {
        if ( m_iCurrentWin < -1 || m_iCurrentWin > 1)
        {
            return;
        }
        //位移特效
        if (m_iCurrentZhanBaoIndex >= ZHANBAO_NUM)
        {
            // When full, the strip slides 25 units left over 0.5 s. The new position is stored so
            // OnCompleteZBEffect can set it exactly.
            Vector3 pos = m_zhanBaoObj.transform.localPosition;
            pos.x = pos.x - 25;
            m_nextZhanBaoPos = pos;
            TweenPosition.Begin(m_zhanBaoObj, 0.5f, pos);
        }

        //recover first;
        if (null != m_currentZhanBaoObj)
        {
            m_currentZhanBaoObj.SetActive(true);
        }
        m_currentZhanBaoTween.transform.localPosition = m_ZBEffectPos[m_iCurrentWin + 1].localPosition;

        //to pos

        if ( m_iCurrentZhanBaoIndex >= ZHANBAO_NUM)
        {
            // When full, the marker flies to the fixed end position instead of a slot sprite.
            TweenPosition.Begin(m_currentZhanBaoTween.gameObject, 0.5f, m_zbEffectTargetPos.localPosition);
        }
        else
        {
            TweenPosition.Begin(m_currentZhanBaoTween.gameObject, 0.5f, m_pkResultZhanBao[m_iCurrentZhanBaoIndex].transform.localPosition);
        }
        
    }

    /// <summary>
    /// Runs when the marker arrives. It hides the marker and, when the strip is full, moves the
    /// recycled sprite to the end. It then shows the new result, advances the counter and waits 1.5
    /// s before resetting for the next round.
    /// </summary>
    void OnCompleteZBEffect()
    {
        if (null != m_currentZhanBaoObj)
        {
            m_currentZhanBaoObj.SetActive(false);
        }

        if (m_iCurrentZhanBaoIndex >= ZHANBAO_NUM)
        {
            m_zhanBaoObj.transform.localPosition = m_nextZhanBaoPos;
            // Reparenting the end marker into the strip briefly gives its localPosition in strip
            // space. The recycled sprite copies it, and the marker goes back to its old parent.
            // For example, with counter 12, sprite 2 is moved.
            var parent = m_zbEffectTargetPos.parent;
            m_zbEffectTargetPos.transform.parent = m_zhanBaoObj.transform;
            m_pkResultZhanBao[m_iCurrentZhanBaoIndex % 10].transform.localPosition = m_zbEffectTargetPos.localPosition;
            m_zbEffectTargetPos.transform.parent = parent;
        }
        m_pkResultZhanBao[m_iCurrentZhanBaoIndex % 10].spriteName = string.Format("zhanbao_{0}", m_iCurrentWin + 1);
        m_pkResultZhanBao[m_iCurrentZhanBaoIndex % 10].gameObject.SetActive(true);



        ++m_iCurrentZhanBaoIndex;
        // Cancels leftover coroutines, e.g. the record-strip delay, so only the reset timer
        // remains.
        StopAllCoroutines();
        StartCoroutine(WaitAfterZBEffect(1.5f));
    }

    /// <summary>
    /// Clears coins, flags, labels and cards, then starts the wait countdown with what is left of
    /// the server's next-round time.
    /// </summary>
    System.Collections.IEnumerator WaitAfterZBEffect(float time)
    {
        yield return new WaitForSeconds(time);
        ClearStateForNextBattle();
        KaiPaiAnimatOk();
    }
    #endregion

    #region 倒计时操作
    /// <summary>
    /// Betting seconds given to ServerForNextYaFen, and when its animation began. OnCompleteFaPai
    /// subtracts the elapsed time.
    /// </summary>
    private int m_iYaTime;

    private float m_startAnimatTime;
    /// <summary>
    /// Starts the long entrance path. Fighters slide in, then the battle tip, then dealing, then
    /// StartYa. m_roleTweenPos[0]'s finish callback drives each step.
    /// </summary>
    public void ServerForNextYaFen(int iYaTime)
    {
        
        m_iYaTime = iYaTime;
        m_startAnimatTime = Time.time;
        ShowKaiPaiTipObj = false;
        SetInitState();
        ShowPKRoleAnimationToMiddle();
    }

    /// <summary>
    /// Callback after a reel scroll finishes. true means the fighter reels ended: the countdown
    /// reverse is marked done, the fight effect shows, and cards or the fight animation follow one
    /// second later. false means the number reels ended: the cards flip one second later.
    /// </summary>
    public void EndScrollResult(bool role)
    {
        if (role)
        {
            m_bCountDownReverse = false;
            ShowFightEffect();
            // Cancels every coroutine on this component before the one-second timer, so older
            // pending waits cannot fire into this step.
            StopAllCoroutines();
            StartCoroutine(WaitForTime(1f));
        }
        else
        {
            StartCoroutine(WaitForShowNumAndFanPai(1));
        }
    }

    System.Collections.IEnumerator WaitForShowNumAndFanPai(float time)
    {
        yield return new WaitForSeconds(time);
        ShowScrollNumObj = false;
        StartCoroutine(FoldPaiTurnOneByOne(0.3f));
    }

    /// <summary>
    /// A zero fight result goes straight to the cards. Any other value plays the fight animation,
    /// whose end calls FightForPKBattle on the data manager.
    /// </summary>
    System.Collections.IEnumerator WaitForTime(float time)
    {
        yield return new WaitForSeconds(time);
        if (m_iFightPkWin == 0)
        {
            KaiPai();
        }
        else
        {
            ShowFightPKAnimat();
        }
    }

    /// <summary>
    /// Seconds left in the current countdown, decremented by each CountDownTime call.
    /// </summary>
    private int m_iShengYuTime;

    [SerializeField]
    private UnityEngine.GameObject m_countDownObj = null;
    private bool ShowCountDownObj
    {
        set
        {
            if (null != m_countDownObj)
            {
                m_countDownObj.SetActive(value);
            }
        }
    }

    [SerializeField]
    private UnityEngine.GameObject m_kaiPaiTipObj = null;
    private bool ShowKaiPaiTipObj
    {
        set
        {
            if (null != m_kaiPaiTipObj)
            {
                m_kaiPaiTipObj.SetActive(value);
            }
        }
    }

    [SerializeField]
    private UnityEngine.GameObject m_scrollRoleObj = null;
    private bool ShowScrollRoleObj
    {
        set
        {
            if (null != m_scrollRoleObj)
            {
                m_scrollRoleObj.SetActive(value);
            }
        }
    }

    [SerializeField]
    private UnityEngine.GameObject m_scrollNumObj = null;
    private bool ShowScrollNumObj
    {
        set
        {
            if (null != m_scrollNumObj)
            {
                m_scrollNumObj.SetActive(value);
            }
        }
    }

    [SerializeField]
    private UILabel m_timeLabel = null;
    private string StrCurrentTime
    {
        get
        {
            return m_timeLabel.text;
        }
        set
        {
            if (null != m_timeLabel)
            {
                m_timeLabel.text = value;
            }
        }
    }


    [SerializeField]
    private UILabel m_waitLabel = null;

    private string WaitStartYaFen
    {
        set
        {
            if (null != m_waitLabel)
            {
                m_waitLabel.text = value;
            }
        }
    }

    [SerializeField]
    private TweenPosition m_countDownTweenPos = null;

    /// <summary>
    /// One countdown tick. During betting it shows the number and plays a sound at 3. While waiting
    /// it shows "请等待 : n", and at 0 it hides the tip. After the decrement, reaching -1 ends the
    /// countdown. Starting at 5, the ticks show 5,4,3,2,1,0 and the sixth tick stops it.
    /// </summary>
    public void CountDownTime()
    {
        if (m_startYaFenCountDown)
        {
            if ( 3 == m_iShengYuTime)
            {
                IcAudioSystem.Instance.PlaySound("fightDemo/jishi.mp3", 1f, false);
            }
            StrCurrentTime = m_iShengYuTime.ToString();
        }
        else if (m_iShengYuTime > 0)
        {
            WaitStartYaFen = string.Format("请等待 : {0}", m_iShengYuTime);
        }
        else if ( 0 == m_iShengYuTime)
        {
            ShowKaiPaiTipObj = false;
        }

        --m_iShengYuTime;

        if (m_iShengYuTime == -1)
        {
            m_bStartCountDown = false;
        }
    }

    /// <summary>
    /// m_bStartCountDown is read through IsStartCountDown. m_startYaFenCountDown chooses between
    /// bet and wait display. m_bCountDownReverse tells OnCompleteCountReverse to start the battle
    /// tip only for a reverse begun by UpdateInfo.
    /// </summary>
    private bool m_bStartCountDown;
    private bool m_startYaFenCountDown;
    private bool m_bCountDownReverse;


    /// <summary>
    /// The countdown tween plays forward when betting opens and in reverse when it closes. Its
    /// finish callback fires after both, so the flag above separates them.
    /// </summary>
    private void InitCountDownTweenPos()
    {
        if ( null != m_countDownTweenPos)
        {
            m_countDownTweenPos.enabled = false;
            m_countDownTweenPos.SetOnFinished(OnCompleteCountReverse);
        }
    }


    /// <summary>
    /// Opens betting. It sets the countdown value and label, shows the countdown panel, marks the
    /// betting window open and then applies repeat betting.
    /// </summary>
    private void StartYa(int iTime)
    {
        m_iShengYuTime = iTime;
        StrCurrentTime = m_iShengYuTime.ToString();
        m_bStartCountDown = true;
        m_startYaFenCountDown = true;
        ShowCountDownObj = true;
        ShowKaiPaiTipObj = false;
        ShowScrollRoleObj = false;
        if ( null != m_countDownTweenPos)
        {
            m_countDownTweenPos.PlayForward();
        }
        // Must come before CheckRepeatYa, whose resent bets go through OnTriggerYaFenEvent and
        // would be refused while the window is closed.
        m_bYaFenState = true;
        CheckRepeatYa();
        ShowKaiPaiTipObj = false;
        m_iTipIndex = 0;
    }

    /// <summary>
    /// Without repeat, the main role's per-area totals are zeroed. With repeat, last round's totals
    /// are copied, zeroed and each positive one is resent as a single bet. For example, area 2 at
    /// 300 and area 5 at 1000 become two bets that are checked again against cap and coins.
    /// </summary>
    private void CheckRepeatYa()
    {
        int iIndex = 0;
        if ( false == m_bRepeatBet)
        {
            for (iIndex = 0; iIndex < 10; ++iIndex)
            {
                m_iMyYaFenNum[iIndex] = 0;
            }
        }
        else
        {
            //开始重复压注
            Int32[] betNum = new Int32[10];
            // The copy is needed because the totals are zeroed before resending, and the server
            // echo adds to them again.
            m_iMyYaFenNum.CopyTo(betNum, 0);
            for (iIndex = 0; iIndex < 10; ++iIndex)
            {
                m_iMyYaFenNum[iIndex] = 0;
            }

            for ( iIndex = 0; iIndex < 10; ++iIndex)
            {
                if ( betNum[iIndex] > 0)
                {
                    OnTriggerYaFenEvent(iIndex, betNum[iIndex]);
                }
            }
        }
    }
    /// <summary>
    /// Between-round reset, run from WaitAfterZBEffect.
    /// </summary>
    private void ClearStateForNextBattle()
    {
        HideCoin();
        HideCaiQi();
        InitYaFenLabel();
        FoldPaiTurn(false);
        HidePai();
        ShowScrollRoleObj = false;
    }


    public bool IsStartCountDown()
    {
        return m_bStartCountDown;
    }

    /// <summary>
    /// Stores a player's winnings and jackpot share on that player's data object. Nothing on screen
    /// changes here.
    /// </summary>
    public void PlayerWinMoney(Int32 iPlayerDataId, Int32 iMoney, Int32 iCaiJin)
    {
        if (null != CGameWorld.GetFuMoPKDataManager())
        {
            IcFuMoPlayerItemData player = CGameWorld.GetFuMoPKDataManager().FindPlayerByID(iPlayerDataId);
            if ( null != player)
            {
                player.m_iWinMoney = iMoney;
                player.m_iWinCaiJinMoney = iCaiJin;
            }
        }
    }


    /// <summary>
    /// Puts the fighters at their final positions, turns the cards face down, hides them and closes
    /// betting.
    /// </summary>
    private void SetInitState()
    {
        InitRolePostion();
        
        FoldPaiTurn(false);
        HidePai();
        m_bYaFenState = false;
    }

    /// <summary>
    /// Shows the wait tip with a countdown of iWaitTime seconds. m_startYaFenCountDown = false
    /// makes CountDownTime update the wait label instead of the bet timer.
    /// </summary>
    private void WaitForStartYaFen(Int32 iWaitTime)
    {
        m_iShengYuTime = iWaitTime;
        WaitStartYaFen = string.Format("请等待 : {0}", m_iShengYuTime);
        m_bStartCountDown = true;
        m_startYaFenCountDown = false;
        ShowCountDownObj = false;
        ShowKaiPaiTipObj = true;
        ShowScrollRoleObj = false;
    }

    /// <summary>
    /// Closes the betting panel by reversing its tween. The flag makes the reverse's finish start
    /// the battle tip.
    /// </summary>
    private void StartShowYaFenResult()
    {
        if ( null != m_countDownTweenPos)
        {
            m_countDownTweenPos.PlayReverse();
        }
        m_bCountDownReverse = true;
        ShowKaiPaiTipObj = false;
        ShowScrollRoleObj = false;
    }

    /// <summary>
    /// Only a reverse started by StartShowYaFenResult continues to the battle tip.
    /// EndScrollResult(true) clears the flag later.
    /// </summary>
    private void OnCompleteCountReverse()
    {
        if ( m_bCountDownReverse)
        {
            ShowKaiZhanAction();
        }
        
    }


    /// <summary>
    /// Shows the fighter reels and scrolls each to its result id. Reel 0 runs with direction -1 and
    /// reel 1 with +1, passing 3 and 4 as their positions.
    /// </summary>
    private void ShowScrollRoleResult()
    {
        ShowKaiPaiTipObj = false;
        ShowScrollRoleObj = true;
        ShowCountDownObj = false;
        IcAudioSystem.Instance.PlaySound("fightDemo/gun.mp3", 1f, false);
        for (int iIndex = 0; iIndex < 2; ++ iIndex)
        {
            if ( null != m_caiDengResult[iIndex])
            {
                if ( 0 == iIndex)
                {
                    m_caiDengResult[iIndex].UpdateInfo(m_caiDengIds[iIndex], iIndex + 3, -1,true);
                }
                else if ( 1 == iIndex)
                {
                    m_caiDengResult[iIndex].UpdateInfo(m_caiDengIds[iIndex], iIndex + 3, 1, true);
                }
            }
        }
    }

    [SerializeField]
    private UnityEngine.GameObject m_scrollFightEffectParent = null;
    [SerializeField]
    private UnityEngine.GameObject m_scrollFightEffectChild = null;
    private UnityEngine.GameObject m_scrollFightEffect;

    /// <summary>
    /// Creates the fight effect once, then shows it only when the fight result is non-zero.
    /// </summary>
    private void ShowFightEffect()
    {
        if ( null == m_scrollFightEffect && null != m_scrollFightEffectParent && null != m_scrollFightEffectChild)
        {
            m_scrollFightEffect = CUtil.AddChild(m_scrollFightEffectParent, m_scrollFightEffectChild);
        }

        if (0 != m_iFightPkWin)
        {
            if ( null != m_scrollFightEffect)
            {
                m_scrollFightEffect.SetActive(true);
            }
        }
        else
        {
            if ( null != m_scrollFightEffect)
            {
                m_scrollFightEffect.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Scrolls a number across seven digit reels. The value is padded to seven digits, so 1234
    /// becomes 0001234. Each character minus 48 ('0') gives a digit 0..9, and only the first seven
    /// characters are read.
    /// </summary>
    public void ShowScrollNumResult(Int32 iWin)
    {
        IcAudioSystem.Instance.PlaySound("fightDemo/shuzi.mp3", 1f, false);
        string strWin = string.Format("{0:D7}",iWin);
        ShowScrollNumObj = true;
        for (int iIndex = 0; iIndex < 7; ++ iIndex)
        {
            if ( null != m_winNumResult[iIndex])
            {
                if ( iIndex < 6)
                {
                    m_winNumResult[iIndex].UpdateInfo(strWin[iIndex] - 48, iIndex, -1, false);
                }
                else
                {
                    m_winNumResult[iIndex].UpdateInfo(strWin[iIndex] - 48, iIndex, 1, false);
                }
            }
        }
    }  


    [SerializeField]
    private UnityEngine.GameObject m_fuMoParent = null;
    [SerializeField]
    private UnityEngine.GameObject m_caiQiItem = null;
    /// <summary>
    /// Returns an inactive pooled flag, activated, or creates a new one off-screen at x = 2000 with
    /// quad ease-in. It returns null when no pool entry is free and m_fuMoParent is missing.
    /// </summary>
    private TweenPosition SpawnCaiQi()
    {
        for ( int iIndex = 0; iIndex < m_caiQiTweensList.Count; ++ iIndex)
        {
            var item = m_caiQiTweensList[iIndex];
            if ( null != item && false == item.gameObject.activeSelf)
            {
                item.gameObject.SetActive(true);
                return item;
            }
        }

        if ( null == m_fuMoParent)
        {
            return null;
        }

        var caiQi = CUtil.AddChild(m_fuMoParent, m_caiQiItem).GetComponent<TweenPosition>();
        caiQi.method = UITweener.Method.QuadEaseIn;
        m_caiQiTweensList.Add(caiQi);
        caiQi.transform.localPosition = new Vector3(2000f, 0f, 0f);
        return caiQi;
    }

    /// <summary>
    /// Drops a flag onto every area that hit: icon_004 for a normal hit and icon_010 for a jackpot
    /// hit. Each falls from 810 above the button to 10 above it. One area is handled per frame.
    /// </summary>
    IEnumerator ShowCaiQi()
    {
        bool bOneCaiQi = false;
        for (int iIndex = 0; iIndex < m_iPkZhong.Length; ++iIndex)
        {
            //普通彩图片
            if (m_iPkZhong[iIndex] == 1)
            {
                IcAudioSystem.Instance.PlaySound("fightDemo/jiangbei.mp3", 1f, false);
                Vector3 pos = m_betButtons[iIndex].transform.localPosition;
                TweenPosition tweenPos = SpawnCaiQi();
                tweenPos.gameObject.GetComponent<UISprite>().spriteName = "icon_004";
                tweenPos.transform.localPosition = pos;
                // from is set after to, so the flag starts 800 units above its landing point.
                pos.y += 10;
                tweenPos.to = pos;
                pos.y += 800;
                tweenPos.from = pos;
                tweenPos.ResetToBeginning();
                tweenPos.PlayForward();
                bOneCaiQi = true;
            }

            if (m_iCaiJinZhong[iIndex] == 1)
            {
                IcAudioSystem.Instance.PlaySound("fightDemo/jinjiangbei.mp3", 1f, false);
                Vector3 pos = m_betButtons[iIndex].transform.localPosition;
                TweenPosition tweenPos = SpawnCaiQi();
                tweenPos.gameObject.GetComponent<UISprite>().spriteName = "icon_010";
                // bOneCaiQi is never reset in the loop. Once any normal flag has been placed,
                // every later jackpot flag is shifted 50 to the right.
                if (bOneCaiQi)
                {
                    pos.x += 50;
                }
                tweenPos.transform.localPosition = pos;
                pos.y += 10;
                tweenPos.to = pos;
                pos.y += 800;
                tweenPos.from = pos;
                tweenPos.ResetToBeginning();
                tweenPos.PlayForward();
            }


            // Yielding a plain value waits a single frame in Unity.
            yield return 5;
        }
    }

    /// <summary>
    /// One second after the hand types show, winning areas are cleared, the record-strip update is
    /// scheduled and every seat plays its payout effect.
    /// </summary>
    System.Collections.IEnumerator WaitForAddPalyerMoneyTween(float time)
    {
        yield return new WaitForSeconds(time);
        HideWinAreaYaFenNum();

        SetAddFuMoBi();
        ShowAddMoneyEffect();
    }

    /// <summary>
    /// Blanks both the own and all-player labels on each area that hit. Losing areas keep their
    /// labels until InitYaFenLabel.
    /// </summary>
    void HideWinAreaYaFenNum()
    {
        for ( int iIndex = 0 ; iIndex < 10; ++iIndex)
        {
            if ( m_iPkZhong[iIndex] == 1)
            {
                if ( null != m_myYaFenLabel[iIndex])
                {
                    m_myYaFenLabel[iIndex].gameObject.SetActive(false);
                }
                if ( null != m_yaFenLabel[iIndex])
                {
                    m_yaFenLabel[iIndex].text = string.Empty;
                }
            }
        }
    }

    void ShowAddMoneyEffect()
    {
        for ( int iIndex = 0; iIndex < m_playersObjInfo.Length; ++iIndex)
        {
            if ( null != m_playersObjInfo[iIndex])
            {
                m_playersObjInfo[iIndex].ShowAddMoneyEffect(m_iPkZhong);
            }
        }
    }

    void HideCaiQi()
    {
        for ( int iIndex = 0; iIndex < m_caiQiTweensList.Count; ++ iIndex)
        {
            if ( null != m_caiQiTweensList[iIndex])
            {
                m_caiQiTweensList[iIndex].gameObject.SetActive(false);
            }
        }
    }
    #endregion

    #region 背景sprite
    /// <summary>
    /// Snaps both fighters to their final positions and shows them, with no tween.
    /// </summary>
    private void InitRolePostion()
    {
        for ( int iIndex = 0; iIndex < 2; ++iIndex)
        {
            if ( null != m_roleTweenPos[iIndex])
            {
                m_roleTweenPos[iIndex].transform.localPosition = iIndex == 0 ? m_leftTargetPos : m_rightTargetPos;
                m_roleTweenPos[iIndex].gameObject.SetActive(true);
            }
        }
    }
    #endregion

    #region 背景的tweenPosition处理，背景精灵动画
    [SerializeField]
    private TweenPosition[] m_roleTweenPos = new TweenPosition[2];

    /// <summary>
    /// Fighter path: start offscreen at x = ±790, pause at ±230 (shown 1.3× larger), end at ±280, y
    /// = 0.
    /// </summary>
    private Vector3 m_leftStartPos = new Vector3(-790, -200, 0);
    private Vector3 m_rightStartPos = new Vector3(790, -200, 0);

    private Vector3 m_leftMiddlePos = new Vector3(-230, -200, 0);
    private Vector3 m_rightMiddlePos = new Vector3(230, -200, 0);

    private Vector3 m_leftTargetPos = new Vector3(-280, 0, 0);
    private Vector3 m_rightTargetPos = new Vector3(280, 0, 0);

    [SerializeField]
    private UnityEngine.GameObject m_roleBG = null;
    [SerializeField]
    private UnityEngine.GameObject m_leftRoleNameEffectObj = null;
    [SerializeField]
    private UnityEngine.GameObject m_leftRoleNameEffect = null;
    [SerializeField]
    private UnityEngine.GameObject m_rightRoleNameEffectObj = null;
    [SerializeField]
    private UnityEngine.GameObject m_rightRoleNameEffect = null;
    /// <summary>
    /// Tells OnCompleteRoleTweenPos which leg just finished. false means the slide to the middle,
    /// true means the slide to the final position.
    /// </summary>
    private bool m_bChuZhanAnim;


    /// <summary>
    /// Disables both fighter tweens. Only the left one gets the finish callback, so each
    /// two-fighter move fires it once.
    /// </summary>
    private void InitPKRoleTweenPos()
    {
        for (int iIndex = 0; iIndex < 2; ++iIndex)
        {
            if (null != m_roleTweenPos[iIndex])
            {
                m_roleTweenPos[iIndex].enabled = false;
            }
        }

        if (null != m_roleTweenPos[0])
        {
            m_roleTweenPos[0].SetOnFinished(OnCompleteRoleTweenPos);
        }

    }


    //设置从左右动画
    private void ShowPKRoleAnimationToMiddle()
    {
        // First leg: both fighters slide from offscreen to the middle at 1.3× scale and the role
        // background turns on.
        for (int iIndex = 0; iIndex < 2; ++iIndex)
        {
            if (null != m_roleTweenPos[iIndex])
            {
                m_roleTweenPos[iIndex].from = iIndex == 0 ? m_leftStartPos : m_rightStartPos;
                m_roleTweenPos[iIndex].to = iIndex == 0 ? m_leftMiddlePos : m_rightMiddlePos;
                m_roleTweenPos[iIndex].ResetToBeginning();
                m_roleTweenPos[iIndex].PlayForward();
                m_roleTweenPos[iIndex].transform.localScale = Vector3.one * 1.3f;
            }
        }

        if (null != m_roleBG)
        {
            m_roleBG.SetActive(true);
        }

    }

    [SerializeField]
    private GameObject m_roleVSEffectObj = null;
    [SerializeField]
    private UnityEngine.GameObject m_roleVSEffect = null;

    /// <summary>
    /// Used when betting is already under way on entry. Fighters and all six cards are placed at
    /// their end states face down, with the card tweens disabled so they don't replay.
    /// </summary>
    private void NotHaveTimeForShowAnima()
    {
        for (int iIndex = 0; iIndex < 2; ++iIndex)
        {
            if (null != m_roleTweenPos[iIndex])
            {
                m_roleTweenPos[iIndex].transform.localPosition = iIndex == 0 ? m_leftTargetPos : m_rightTargetPos;
                m_roleTweenPos[iIndex].gameObject.SetActive(true);
            }
        }
        for (int iIndex = 0; iIndex < MAX_PAICARD_NUM; ++iIndex)
        {
            if (null != m_paiTweenRotion[iIndex] && null != m_paiTweenPos[iIndex])
            {
                m_paiTweenRotion[iIndex].ShowToFront(false);
                m_paiTweenPos[iIndex].gameObject.SetActive(true);
                m_paiTweenPos[iIndex].enabled = false;
            }
        }
    }

    //左右往中间移动
    private void ShowPKRoleAnimationToTarget()
    {
        // Second leg: both fighters move to their final positions while shrinking back to normal
        // scale over 0.3 s, and the background turns off.
        for (int iIndex = 0; iIndex < 2; ++iIndex)
        {
            if (null != m_roleTweenPos[iIndex])
            {
                m_roleTweenPos[iIndex].from = iIndex == 0 ? m_leftMiddlePos : m_rightMiddlePos;
                m_roleTweenPos[iIndex].to = iIndex == 0 ? m_leftTargetPos : m_rightTargetPos;
                m_roleTweenPos[iIndex].ResetToBeginning();
                m_roleTweenPos[iIndex].PlayForward();
                TweenScale.Begin(m_roleTweenPos[iIndex].gameObject, 0.3f, Vector3.one);
            }
        }

        if ( null != m_roleBG)
        {
            m_roleBG.SetActive(false);
        }
        
    }

    //播放VS特效，博主特效，
    private void OnCompleteRoleTweenPos()
    {
        // After the first leg it recreates the VS and name effects, flips the flag and waits 1.5 s
        // before the second leg. After the second leg it shows the battle tip and clears the flag.
        if ( false == m_bChuZhanAnim)
        {
            CUtil.DeleteAllChildren(m_roleVSEffectObj);
            if (null != m_roleVSEffect && null != m_roleVSEffectObj)
            {
                IcAudioSystem.Instance.PlaySound("fightDemo/VS.mp3", 1f, false);
                CUtil.AddChild(m_roleVSEffectObj, m_roleVSEffect);
            }

            CUtil.DeleteAllChildren(m_leftRoleNameEffectObj);
            if (null != m_leftRoleNameEffectObj && null != m_leftRoleNameEffect)
            {
                CUtil.AddChild(m_leftRoleNameEffectObj, m_leftRoleNameEffect);
            }

            CUtil.DeleteAllChildren(m_rightRoleNameEffectObj);
            if (null != m_rightRoleNameEffectObj && null != m_rightRoleNameEffect)
            {
                CUtil.AddChild(m_rightRoleNameEffectObj, m_rightRoleNameEffect);
            }

            m_bChuZhanAnim = true;
            StopAllCoroutines();
            StartCoroutine(WaitTime(1.5f));
        }
        else
        {
            ShowChuZhanAction();
            m_bChuZhanAnim = false;
        }
        
    }
    System.Collections.IEnumerator WaitTime(float time)
    {
        yield return new WaitForSeconds(time);
        ShowPKRoleAnimationToTarget();
    }
    #endregion

    #region PK动画
    [SerializeField]
    private TweenPosition[] m_paiTweenPos = new TweenPosition[MAX_PAICARD_NUM];
    [SerializeField]
    private TweenAlpha[] m_paiTweenAlpha = new TweenAlpha[MAX_PAICARD_NUM];

    /// <summary>
    /// Only the last card's tween gets a callback. StartFaPai deals in the order 0,3,1,4,2,5, so
    /// card 5 finishes last and its arrival opens betting.
    /// </summary>
    private void InitPaiTweenPos()
    {
        if (null != m_paiTweenPos[MAX_PAICARD_NUM - 1])
        {
            m_paiTweenPos[MAX_PAICARD_NUM - 1].SetOnFinished(OnCompleteFaPai);
        }
    }

    /// <summary>
    /// Deals six cards, alternating left (0..2) and right (3..5) hands, 0.15 s apart. Each card's
    /// position and alpha tweens restart from the beginning.
    /// </summary>
    private System.Collections.IEnumerator StartFaPai()
    {
        bool nextLeftFaPai = true;
        Int32 iPaiIndex = 0;
        Int32 iLeftPaiIndex = 0;    // 0 1 2
        Int32 iRightPaiIndex = 3;   // 3 4 5

        Int32 iIndex;
        for (iIndex = 0; iIndex < MAX_PAICARD_NUM; ++iIndex)
        {
            if (null != m_paiTweenPos[iIndex] && null != m_paiTweenAlpha[iIndex])
            {
                IcAudioSystem.Instance.PlaySound("fightDemo/fan.mp3", 1f, false);
                if (nextLeftFaPai)
                {
                    iPaiIndex = iLeftPaiIndex;
                    ++iLeftPaiIndex;
                }
                else
                {
                    iPaiIndex = iRightPaiIndex;
                    ++iRightPaiIndex;
                }

                m_paiTweenPos[iPaiIndex].gameObject.SetActive(true);
                m_paiTweenPos[iPaiIndex].ResetToBeginning();
                m_paiTweenAlpha[iPaiIndex].ResetToBeginning();
                m_paiTweenPos[iPaiIndex].PlayForward();
                m_paiTweenAlpha[iPaiIndex].PlayForward();

                nextLeftFaPai = !nextLeftFaPai;
                yield return new WaitForSeconds(0.15f);
            }
        }
    }

    /// <summary>
    /// Hides all six cards by deactivating their tween objects.
    /// </summary>
    private void HidePai()
    {
        for (int iIndex = 0; iIndex < MAX_PAICARD_NUM; ++iIndex)
        {
            if (null != m_paiTweenPos[iIndex])
            {
                m_paiTweenPos[iIndex].gameObject.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// Opens betting with the time left after the entrance animation. Elapsed time is truncated to
    /// whole seconds, so 13 with 4.7 s elapsed gives StartYa(9).
    /// </summary>
    private void OnCompleteFaPai()
    {
        Int32 iTime = m_iYaTime - (Int32)(Time.time -m_startAnimatTime);
        StartYa(iTime);
    }

    private float m_iStartKaiPaiTime;
    private Int32 m_iNextTime;

    /// <summary>
    /// Starts the wait for the next round with the server's next time minus the seconds spent on
    /// the reveal. For example, 20 with 11.3 s elapsed gives 9.
    /// </summary>
    private void KaiPaiAnimatOk()
    {
        
        Int32 iTemTime = m_iNextTime - (Int32)(Time.time - m_iStartKaiPaiTime);
        WaitForStartYaFen(iTemTime);
        
    }


    [SerializeField]
    private UITexture[] m_bossTextureContainer = null;

    /// <summary>
    /// Stores what GetTmpPic returned for each boss slot. OnDestroy unloads only the slots marked
    /// false.
    /// </summary>
    private bool[] m_bUpdateLoadingFightBoss = new bool[(int)FightBossTextureFile.BossTextureType_Max];
    [SerializeField]
    private TweenAlpha m_fightAnimatTweenAlpha = null;
    [SerializeField]
    private TweenPosition[] m_fightAnimatTweenPos = null;
    [SerializeField]
    private GameObject m_fightAnimatObj = null;
    /// <summary>
    /// Both fighter tweens share OnCompleteFightTweenPos, and the banner alpha tween drives the
    /// rest. All start disabled.
    /// </summary>
    private void InitFightTween()
    {
        for (int iIndex = 0; iIndex < 2; ++iIndex)
        {
            if (null != m_fightAnimatTweenPos[iIndex])
            {
                m_fightAnimatTweenPos[iIndex].enabled = false;
                m_fightAnimatTweenPos[iIndex].SetOnFinished(OnCompleteFightTweenPos);
            }
        }

        if (null != m_fightAnimatTweenAlpha)
        {
            m_fightAnimatTweenAlpha.enabled = false;
            m_fightAnimatTweenAlpha.SetOnFinished(OnCompleteFightTweenAlpha);
        }
    }

    /// <summary>
    /// Starts the fight animation: the left fighter uses boss m_iBossID and both fly in diagonally
    /// from ±(850, -450) to ±210. m_bStart = true marks the entry leg.
    /// </summary>
    public void ShowFightPKAnimat()
    {
        m_bStart = true;
        if (null != m_fightRightRole)
        {
            m_fightLeftRole.mainTexture = m_bossTextureContainer[m_iBossID].mainTexture;
        }

        if (null != m_fightAnimatObj)
        {
            m_fightAnimatObj.SetActive(true);
        }

        for (int iIndex = 0; iIndex < 2; ++iIndex)
        {
            if (null != m_fightAnimatTweenPos[iIndex])
            {
                Int32 iSign = iIndex == 0 ? 1 : -1;
                m_fightAnimatTweenPos[iIndex].from = new Vector3(-850, 450, 0) * iSign;
                m_fightAnimatTweenPos[iIndex].to = new Vector3(-210, 0, 0) * iSign;
                m_fightAnimatTweenPos[iIndex].ResetToBeginning();
                m_fightAnimatTweenPos[iIndex].PlayForward();
            }
        }
    }

    /// <summary>
    /// On the entry leg, plays the fight sound and pops the banner from 1.5× to normal scale while
    /// fading it in.
    /// </summary>
    private void OnCompleteFightTweenPos()
    {
        if (m_bStart)
        {
            IcAudioSystem.Instance.PlaySound("fightDemo/fight.mp3", 1f, false);
            m_fightAnimatTweenAlpha.transform.localScale = Vector3.one * 1.5f;
            TweenScale.Begin(m_fightAnimatTweenAlpha.gameObject, 0.2f, Vector3.one);
            if (null != m_fightAnimatTweenAlpha)
            {
                m_fightAnimatTweenAlpha.PlayForward();
            }
        }
    }

    /// <summary>
    /// Alternates on m_bStart. After the fade in, fighters fly out to ±1100 while the banner fades
    /// out. After the fade out, the animation hides and the data manager's FightForPKBattle is
    /// called. The flag flips at the end, so the next call takes the other branch.
    /// </summary>
    private void OnCompleteFightTweenAlpha()
    {
        if (m_bStart)
        {
            for ( int iIndex = 0; iIndex < 2; ++iIndex)
            {
                if (null != m_fightAnimatTweenPos[iIndex])
                {
                    Int32 iSign = iIndex == 0 ? 1 : -1;
                    m_fightAnimatTweenPos[iIndex].to = new Vector3(-1100, 0, 0) * iSign;
                    m_fightAnimatTweenPos[iIndex].from = new Vector3(-236, 0, 0) * iSign;
                    m_fightAnimatTweenPos[iIndex].ResetToBeginning();
                    m_fightAnimatTweenPos[iIndex].PlayForward();
                }
            }

            if ( null != m_fightAnimatTweenAlpha)
            {
                m_fightAnimatTweenAlpha.PlayReverse();
            }
        }
        else
        {
            if ( null != m_fightAnimatObj)
            {
                m_fightAnimatObj.SetActive(false);
            }

            if (null != CGameWorld.GetFuMoPKDataManager())
            {
                CGameWorld.GetFuMoPKDataManager().FightForPKBattle();
            }
        }

        m_bStart = !m_bStart;
    }
    /// <summary>
    /// Cycles the wait tip through three frames forever, so it runs until something stops it, e.g.
    /// StopAllCoroutines.
    /// </summary>
    System.Collections.IEnumerator ShowWaitTip(float time)
    {
        ShowCountDownObj = false;
        ShowKaiPaiTipObj = true;
        ShowScrollRoleObj = false;

        while (true)
        {
            WaitStartYaFen = m_waitTip[m_iTipIndex % 3];
            ++m_iTipIndex;
            yield return new WaitForSeconds(time);
        }
    }
    #endregion

    #region 底部动画
    /// <summary>
    /// Hooks the bottom bar chain: bottom bar, then main role panel, then trend button, then
    /// exchange button, each finishing into the next.
    /// </summary>
    private void InitBottomPartTweenPos()
    {
        if (null != m_bottomTweenPos)
        {
            m_bottomTweenPos.SetOnFinished(OnCompleteBottomTweenPos);
            m_bottomTweenPos.enabled = false;
        }

        if (null != m_myroleTweenPos)
        {
            m_myroleTweenPos.enabled = false;
            m_myroleTweenPos.SetOnFinished(OnCompleteMyRoleTweenPos);
        }

        if (null != m_zouShiTweenPos)
        {
            m_zouShiTweenPos.enabled = false;
            m_zouShiTweenPos.SetOnFinished(OnCompleteZouShiTweenPos);
        }

        if (null != m_duiHuanTweenPos)
        {
            m_duiHuanTweenPos.enabled = false;
        }
    }

    private void OnCompleteBottomTweenPos()
    {
        if ( null != m_myroleTweenPos)
        {
            m_myroleTweenPos.PlayForward();
        }
    }

    private void OnCompleteMyRoleTweenPos()
    {
        if ( null != m_zouShiTweenPos)
        {
            m_zouShiTweenPos.PlayForward();
        }
    }

    private void OnCompleteZouShiTweenPos()
    {
        if ( null != m_duiHuanTweenPos)
        {
            m_duiHuanTweenPos.PlayForward();
        }
    }
    #endregion

    /// <summary>
    /// Shows or hides the whole panel. The fight effect is always hidden, so it does not reappear
    /// when the panel is shown again.
    /// </summary>
    public void SetPanelActive(bool bShow)
    {
        gameObject.SetActive(bShow);
        
        if ( null != m_scrollFightEffect)
        {
            m_scrollFightEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Seat click: looks up the player by the seat's stored data id and shows the info popup. Empty
    /// seats and missing components do nothing.
    /// </summary>
    private void OnTriggerPlayerButton(GameObject btn, int iIndex)
    {
        if ( null != m_playerInfo && m_playersObjInfo[iIndex])
        {
            IcFuMoPlayerItemData playerData = null;
            if ( null != CGameWorld.GetFuMoPKDataManager())
            {
                playerData = CGameWorld.GetFuMoPKDataManager().FindPlayerByID(m_playersObjInfo[iIndex].GetPlayerDataId());
            }

            if (null != playerData)
            {
                m_playerInfo.ShowPlayerInfo(playerData);
            }
        }
    }

    #region 出站 开战
    [SerializeField]
    private TweenPosition m_chuZhanTweenPos = null;
    /// <summary>
    /// Resting position of the battle tip, saved at init. It slides in from here to the centre,
    /// then out to the mirrored side.
    /// </summary>
    private Vector3 m_chuZhanOriPos = Vector3.zero;
    private void InitChuZhanTweenPos()
    {
        if ( null != m_chuZhanTweenPos)
        {
            m_chuZhanTweenPos.SetOnFinished(OnFishChuZhanActicon);
            m_chuZhanTweenPos.enabled = false;
            m_chuZhanOriPos = m_chuZhanTweenPos.transform.localPosition;
        }
    }

    /// <summary>
    /// false means the slide-in just ended, so the tip holds for a second and slides out. true
    /// means the slide-out just ended, so dealing starts.
    /// </summary>
    private bool m_bExecCompleteChuZhanEvent = false;
    private void OnFishChuZhanActicon()
    {
        if (m_bExecCompleteChuZhanEvent)
        {
            StartCoroutine(StartFaPai());
            m_bExecCompleteChuZhanEvent = false;
        }
        else
        {
            StartCoroutine(WaitForHideChuZhan(1));
        }
    }

    /// <summary>
    /// Slides the battle tip from its resting position to the centre.
    /// </summary>
    private void ShowChuZhanAction()
    {
        if ( null != m_chuZhanTweenPos)
        {
            m_chuZhanTweenPos.from = m_chuZhanOriPos;
            m_chuZhanTweenPos.to = Vector3.zero;
            IcAudioSystem.Instance.PlaySound("fightDemo/tips.mp3", 1f, false);
            m_chuZhanTweenPos.ResetToBeginning();
            m_chuZhanTweenPos.PlayForward();
        }
    }

    System.Collections.IEnumerator WaitForHideChuZhan(float time)
    {
        yield return new WaitForSeconds(time);
        HideChuZhanAction();
    }

    private void HideChuZhanAction()
    {
        m_bExecCompleteChuZhanEvent = true;
        if ( null != m_chuZhanTweenPos)
        {
            m_chuZhanTweenPos.from = Vector3.zero;
            // Exits toward the mirrored point. A tip resting at (600, 0) would leave toward (-600,
            // 0).
            m_chuZhanTweenPos.to = -1 * m_chuZhanOriPos;
            m_chuZhanTweenPos.ResetToBeginning();
            m_chuZhanTweenPos.PlayForward();
        }
    }


    /// <summary>
    /// Same in-hold-out pattern as the battle tip. Its final slide-out hands over to the fighter
    /// reels instead of dealing.
    /// </summary>
    [SerializeField]
    private TweenPosition m_kaiZhanTweenPos = null;
    private Vector3 m_kaiZhanOriPos = Vector3.zero;
    private void InitKaiZhanTweenPos()
    {
        if (null != m_kaiZhanTweenPos)
        {
            m_kaiZhanTweenPos.SetOnFinished(OnFishKaiZhanAction);
            m_kaiZhanTweenPos.enabled = false;
            m_kaiZhanOriPos = m_kaiZhanTweenPos.transform.localPosition;
        }
    }
    private bool m_bExecCompleteKaiZhanEvent = false;
    /// <summary>
    /// false after the slide-in: hold a second, then slide out. true after the slide-out: start the
    /// fighter reels.
    /// </summary>
    private void OnFishKaiZhanAction()
    {
        if (m_bExecCompleteKaiZhanEvent)
        {
            ShowScrollRoleResult();
            m_bExecCompleteKaiZhanEvent = false;
        }
        else
        {
            StartCoroutine(WaitForHideKaiZhan(1));
        }
    }
    /// <summary>
    /// Slides the start tip toward the centre. Reached from OnCompleteCountReverse once betting has
    /// closed.
    /// </summary>
    private void ShowKaiZhanAction()
    {
        if (null != m_chuZhanTweenPos)
        {
            m_kaiZhanTweenPos.from = m_chuZhanOriPos;
            m_kaiZhanTweenPos.to = Vector3.zero;
            IcAudioSystem.Instance.PlaySound("fightDemo/tips.mp3", 1f, false);
            m_kaiZhanTweenPos.ResetToBeginning();
            m_kaiZhanTweenPos.PlayForward();
        }
    }

    System.Collections.IEnumerator WaitForHideKaiZhan(float time)
    {
        yield return new WaitForSeconds(time);
        HideKaiZhanAction();
    }

    /// <summary>
    /// Marks the next finish as the exit and slides the tip from the centre to the point mirrored
    /// from its resting position.
    /// </summary>
    private void HideKaiZhanAction()
    {
        m_bExecCompleteKaiZhanEvent = true;
        if (null != m_chuZhanTweenPos)
        {
            m_kaiZhanTweenPos.from = Vector3.zero;
            m_kaiZhanTweenPos.to = -1 * m_kaiZhanOriPos;
            m_kaiZhanTweenPos.ResetToBeginning();
            m_kaiZhanTweenPos.PlayForward();
        }
    }
    #endregion
}
