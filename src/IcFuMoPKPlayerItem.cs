/*
 * Drives one player seat in the betting room: the player's icon, chip total and chat bubble, plus
 * coins flying between the seat and the ten bet areas. UpdateInfo binds the seat to a shared
 * player data object and records each bet area's position in the coin parent's space. AddMoney
 * remembers the area bet on and spawns pooled coins into it. After a result, ShowAddMoneyEffect
 * hides coins in winning areas, flies coins back from winning areas this seat bet on, and after
 * delays adds the win and jackpot to the player data. Coins come from a pool that grows on demand
 * and is reused by deactivating objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcFuMoPKPlayerItem : MonoBehaviour {

    [SerializeField]
    private UISprite m_icon;

    [SerializeField]
    private UILabel m_moneyNum;                 //筹码数量

    [SerializeField]
    private TweenPosition m_playerTweenPos;     //玩家到位移动

    private IcFuMoPlayerItemData m_playerData;


    /// <summary>
    /// GetPlayerTweenPos starts the seat tween 204 units out on the seat's side and ends it at 0.
    /// </summary>
    private const int TWEEN_TARGET_POS_X = 438;
    private const int TWEEN_START_POS_X = 204;

    /// <summary>
    /// Number of coins CoinBack sends from each winning area to the seat.
    /// </summary>
    private const int PER_COINBACK_NUM = 5;


    private string Icon {
        set {
            if (null != m_icon)
                m_icon.spriteName = value;
        }
    }

    private string MoneyNum {
        set {
            if (null != m_moneyNum)
                m_moneyNum.text = value;
        }
    }

    //筹码总数
    private int m_iCurrentMoney;


    [SerializeField]
    private UILabel m_winMoneyLabel;            //彩灯获得筹码动画

    [SerializeField]
    private TweenPosition m_tweenPos;
    [SerializeField]
    private TweenAlpha m_tweenAlpha;

    [SerializeField]
    private UILabel m_winCaiJinMoneyLabel;      //彩灯获得彩金动画
    [SerializeField]
    private TweenPosition m_caiJinTweenPos;
    [SerializeField]
    private TweenAlpha m_caiJinTweenAlpha;

    /// <summary>
    /// Clears the win label and disables the template coin's tween; clones made in SpawnOneCoin
    /// disable theirs as well.
    /// </summary>
    void Awake() {
        WinMoneyNum = string.Empty;
        if (null != m_coinChild) {
            m_coinChild.GetComponent<TweenPosition>().enabled = false;
        }
    }

    /// <summary>
    /// Resets the seat tween and leaves it disabled for the caller to play. A seat at x = 0 counts
    /// as right because Mathf.Sign returns 1 for zero. Example: localPosition.x = -300 gives from
    /// (-204, 0, 0) and to (0, 0, 0).
    /// </summary>
    public TweenPosition GetPlayerTweenPos() {
        if (null != m_playerTweenPos) {
            float tempSign = Mathf.Sign(transform.localPosition.x);
            Vector3 tempV = Vector3.zero;
            tempV.x = tempSign * TWEEN_START_POS_X;
            m_playerTweenPos.transform.localPosition = tempV;
            m_playerTweenPos.from = tempV;
            tempV.x = 0;
            m_playerTweenPos.to = tempV;

            m_playerTweenPos.enabled = false;
        }

        return m_playerTweenPos;
    }

    /// <summary>
    /// Lays out the chat bubble for a right-side seat (x of 0 or more) or a left-side one.
    /// </summary>
    void Start() {
        float tempSign = Mathf.Sign(transform.localPosition.x);
        if (tempSign == 1) {
            InitMessagePos(true);
        } else if (tempSign == -1) {
            InitMessagePos(false);
        }
    }
    //开牌后，玩家彩钱对增加,并且播放动画，中奖的下注筹码飞到玩家面前，筹码对数据加减
    #region   
    public void ShowAddMoneyEffect(int[] zhong) {
        // Needs both the result flags and a bound player; zhong has one entry per bet area, with 1
        // meaning a win.
        if (zhong == null || m_playerData == null) return;
        // Hides this seat's coins in winning areas and clears the whole area-to-coin map before
        // the return coins spawn.
        HideCoinInZhongArea(zhong);
        bool play = false;
        for (int i = 0; i < zhong.Length; i++) {
            // A winning area only sends chips back to this player if they bet on it this round.
            // m_yaFenList is cleared once the round's result has been checked.
            if (zhong[i] == 1 && m_yaFenList.Contains(i)) {
                // Each winning area this seat bet on plays the win sound and sends
                // PER_COINBACK_NUM coins from that area's position to the seat origin.
                IcAudioSystem.Instance.PlaySound("fightDemo/win.mp3", 1.0f, false);

                StartCoroutine(CoinBack(m_yaFenPosArry[i]));
                play = true;
            }
        }
        // The bet list is cleared even when nothing won, so the next round starts empty.
        m_yaFenList.Clear();
        // The chip win label plays at 0.8 s only if a coin return played; the jackpot plays at 1.3
        // s whenever it is positive, even with no winning bet.
        if (play && m_playerData.m_iWinMoney > 0) {
            StartCoroutine(ShowAddCoinNum(0.8f));
        }
        if (m_playerData.m_iWinCaiJinMoney > 0) {
            StartCoroutine(ShowAddCaiJinNum(1.3f));
        }
    }

    private void HideCoinInZhongArea(int[] zhongArea) {
        for (int i = 0; i < zhongArea.Length; i++) {
            if (zhongArea[i] == 1) {
                if (!m_allBackCoinDic.ContainsKey(i)) continue;
                foreach (GameObject coin in m_allBackCoinDic[i]) {
                    if (null != coin)
                        coin.SetActive(false);
                }
            }
        }
        m_allBackCoinDic.Clear();
    }

    /// <summary>
    /// Spawns one coin per pass; yield return 3 resumes on the next frame, as any
    /// non-YieldInstruction value does, so the five coins leave one frame apart.
    /// </summary>
    private IEnumerator CoinBack(Vector3 pos) {
        for (int i = 0; i < PER_COINBACK_NUM; i++) {
            TweenPosition p = SpawnOneCoin(pos);
            p.gameObject.SetActive(true);
            p.from = pos;
            p.to = Vector3.zero;
            p.duration = 0.5f;
            p.ResetToBeginning();
            p.PlayForward();
            yield return 3;
        }
    }

    #endregion
    /// <summary>
    /// player中该玩家信息的显示输入
    /// </summary>
    /// <param name="player"></param>
    /// <param name="betButtons"></param>
    /// <param name="iRolePosRight"></param>
    public void UpdateInfo(IcFuMoPlayerItemData player, GameObject[] betButtons, int iRolePosRight = 1) {
        // Rebinds the seat to this player object, shows its chips through CUtil.GetNumToWanFormat
        // and hides the chat bubble.
        if (player == null) return;
        Icon = player.m_iTypeId.ToString();
        m_iCurrentMoney = player.m_iMoney;
        MoneyNum = CUtil.GetNumToWanFormat(m_iCurrentMoney, true);
        m_playerData = player;

        TalkObjEnable = false;

        if (m_bFirstInit)
            InitBetButtonPos(betButtons);
    }

    /// <summary>
    /// Turns each bet button's position into m_coinParent's local space: the template coin is
    /// parented to the button at its origin, then reparented, and Transform.parent keeps world
    /// position. betButtons needs at least ten entries.
    /// </summary>
    private void InitBetButtonPos(GameObject[] betButtons) {
        for (int i = 0; i < 10; i++) {
            if (null != m_coinChild && null != betButtons[i]) {
                m_coinChild.transform.parent = betButtons[i].transform;
                m_coinChild.transform.localPosition = Vector3.zero;
                m_coinChild.transform.parent = m_coinParent.transform;
                m_yaFenPosArry[i] = m_coinChild.transform.localPosition;
            }
        }
    }

    private string WinMoneyNum {
        set {
            if (null != m_winMoneyLabel)
                m_winMoneyLabel.text = value;
        }
    }

    private string WinCaiJinMoneyNum {
        set {
            if (null != m_winCaiJinMoneyLabel) {
                m_winCaiJinMoneyLabel.text = value;
            }
        }
    }

    //金币增加动画效果，动画后加减对应筹码数量，金币变回0
    private IEnumerator ShowAddCoinNum(float time) {
        // After the delay, shows +win, adds m_iWinMoney to the shared data and zeroes it so it
        // cannot be added twice. Example: 1000 chips and a win of 250 show +250 and a total of
        // 1250.
        yield return new WaitForSeconds(time);
        m_yaFenList.Clear();
        WinMoneyNum = string.Format("+{0}", m_playerData.m_iWinMoney);
        if (null != m_tweenPos) {
            m_tweenPos.ResetToBeginning();
            m_tweenPos.PlayForward();
        }
        if (null != m_tweenAlpha) {
            m_tweenAlpha.ResetToBeginning();
            m_tweenAlpha.PlayForward();
        }
        // Adds only the chip win. ShowAddCaiJinNum adds the jackpot, so it is counted once, there.
        m_playerData.m_iMoney += m_playerData.m_iWinMoney;
        m_iCurrentMoney = m_playerData.m_iMoney;
        MoneyNum = CUtil.GetNumToWanFormat(m_iCurrentMoney, true);
        m_playerData.m_iWinMoney = 0;
    }
    /// <summary>
    /// Same steps for the jackpot, half a second later when both run; it reads the total already
    /// raised by ShowAddCoinNum, so the two additions stack.
    /// </summary>
    private IEnumerator ShowAddCaiJinNum(float time) {
        yield return new WaitForSeconds(time);
        WinCaiJinMoneyNum = string.Format("彩金 +{0}", m_playerData.m_iWinCaiJinMoney);
        if (null != m_caiJinTweenPos) {
            m_caiJinTweenPos.ResetToBeginning();
            m_caiJinTweenPos.PlayForward();
        }
        if (null != m_caiJinTweenAlpha) {
            m_caiJinTweenAlpha.ResetToBeginning();
            m_caiJinTweenAlpha.PlayForward();
        }
        m_playerData.m_iMoney += m_playerData.m_iWinCaiJinMoney;
        m_iCurrentMoney = m_playerData.m_iMoney;
        MoneyNum = CUtil.GetNumToWanFormat(m_iCurrentMoney, true);
        m_playerData.m_iWinCaiJinMoney = 0;
    }

    /// <summary>
    /// Refreshes the chip label from the shared data, which the data manager's PayerYaFen lowers by
    /// each bet; a negative total leaves the old text.
    /// </summary>
    private void YaMoney() {
        if (m_playerData.m_iMoney < 0) return;
        m_iCurrentMoney = m_playerData.m_iMoney;
        MoneyNum = CUtil.GetNumToWanFormat(m_iCurrentMoney, true);
    }

    /// <summary>
    /// Returns 0 for an unbound seat; ReadCmd only accepts ids of 1 or more, so 0 matches no listed
    /// player.
    /// </summary>
    public int GetPlayerDataId() {
        if (m_playerData == null) {
            return 0;
        }
        return m_playerData.m_iPlayerDataId;
    }


    # region 筹码的动画
    /// <summary>
    /// 筹码参数
    /// </summary>
    [SerializeField]
    private GameObject m_coinChild;
    [SerializeField]
    private GameObject m_coinParent;

    /// <summary>
    /// Coins spawned into each bet area, keyed by area index; HideCoinInZhongArea hides the winning
    /// areas' coins and then clears the map.
    /// </summary>
    private Dictionary<int, List<GameObject>> m_allBackCoinDic = new Dictionary<int, List<GameObject>>();

    /// <summary>
    /// Each bet area's position in coin-parent space, used as the spawn centre for bets and the
    /// start point for returns.
    /// </summary>
    Vector3[] m_yaFenPosArry = new Vector3[10];

    private bool m_bFirstInit = true;

    /// <summary>
    /// Areas this seat bet on this round, one entry per bet, so an index can repeat.
    /// </summary>
    private List<int> m_yaFenList = new List<int>();

    /// <summary>
    /// Records the area, refreshes the chip label and spawns iYaFenNumType + 1 coins; for example,
    /// type 2 spawns three coins.
    /// </summary>
    public void AddMoney(Vector3 size, int yaFenIndex, int iYaFenNumType) {
        m_yaFenList.Add(yaFenIndex);
        YaMoney();
        StartCoroutine(SpawnAllCoin(size, yaFenIndex, iYaFenNumType));
    }

    /// <summary>
    /// 生成筹码并赋予筹码动效
    /// </summary>
    /// <param name="size"></param>
    private IEnumerator SpawnAllCoin(Vector3 size, int yaFenIndex, int iYaFenNumType) {
        // Each coin flies from the seat origin to a random spot in its area, 0.05 s apart, and is
        // recorded under that area for later hiding.
        for (int i = 0; i < iYaFenNumType + 1; i++) {
            TweenPosition coin = SpawnOneCoin(GetRandomPos(m_yaFenPosArry[yaFenIndex], size));

            IcAudioSystem.Instance.PlaySound("fightDemo/chouma.mp3", 1.0f, false);

            if (!m_allBackCoinDic.ContainsKey(yaFenIndex)) {
                m_allBackCoinDic.Add(yaFenIndex, new List<GameObject>());
            }
            m_allBackCoinDic[yaFenIndex].Add(coin.gameObject);

            coin.gameObject.SetActive(true);
            coin.from = Vector3.zero;
            coin.to = coin.transform.localPosition;
            coin.duration = 0.3f;
            coin.ResetToBeginning();
            coin.PlayForward();
            yield return new WaitForSeconds(0.05f);
        }
    }

    /// <summary>
    /// Picks a point in a box of the given size centred on pos, 20 units inside each edge. Example:
    /// pos (0, 0) and size (100, 80) give x in [-30, 30] and y in [-20, 20].
    /// </summary>
    private Vector3 GetRandomPos(Vector3 pos, Vector3 size) {
        Vector3 v = pos;
        v.x = pos.x - size.x / 2;
        v.y = pos.y + size.y / 2;
        float x = Random.Range(20f, size.x - 20);
        float y = Random.Range(20f, size.y - 20);
        v.x += x;
        v.y -= y;
        return v;
    }

    /// <summary>
    /// 筹码列表
    /// </summary>
    private List<TweenPosition> m_fuMoBiList = new List<TweenPosition>();

    /// <summary>
    /// Reuses the first inactive pooled coin, else clones the template under the coin parent,
    /// disables its tween, sets quad ease-out and names it by its pool index. Returns null when
    /// there is no free coin and no template.
    /// </summary>
    private TweenPosition SpawnOneCoin(Vector3 pos) {
        for (int i = 0; i < m_fuMoBiList.Count; i++) {
            TweenPosition coin = m_fuMoBiList[i];
            if (null != coin && !coin.gameObject.activeSelf) {
                coin.gameObject.SetActive(true);
                coin.transform.localPosition = pos;
                return coin;
            }
        }

        if (null == m_coinChild) {
            return null;
        }

        GameObject o = CUtil.AddChild(m_coinParent, m_coinChild, false);
        o.transform.localPosition = pos;
        TweenPosition t = o.GetComponent<TweenPosition>();
        t.enabled = false;
        t.method = UITweener.Method.QuadEaseOut;
        t.gameObject.name = m_fuMoBiList.Count.ToString();
        m_fuMoBiList.Add(t);
        return t;
    }

    /// <summary>
    /// 隐藏筹码
    /// </summary>
    public void HideCoin() {
        // Deactivating every pooled coin also frees each one for SpawnOneCoin; the area map is
        // left as it is.
        for (int i = 0; i < m_fuMoBiList.Count; i++) {
            if (null != m_fuMoBiList[i])
                m_fuMoBiList[i].gameObject.SetActive(false);
        }
    }
    #endregion

    #region 玩家离开
    /// <summary>
    /// Slides the seat back and unbinds the player, so GetPlayerDataId returns 0 and
    /// ShowAddMoneyEffect does nothing until UpdateInfo runs again.
    /// </summary>
    public void PlayerLeaveRoom() {
        if (null != m_playerTweenPos) {
            m_playerTweenPos.PlayReverse();
        }

        m_playerData = null;
        m_yaFenList.Clear();   
    }
    #endregion

    #region  聊天消息

    [SerializeField]
    private GameObject m_talkObj;               //聊天消息
    [SerializeField]
    private UILabel m_talkMessage;              //聊天消息
    [SerializeField]
    private UISprite m_talkMessageBG;           //消息框背景

    private bool TalkObjEnable {
        set {
            if (null != m_talkObj)
                m_talkObj.SetActive(value);
        }
    }

    private string TalkMessage {
        set {
            if (null != m_talkMessage)
                m_talkMessage.text = value;
        }
    }

    /// <summary>
    /// 信息显示
    /// </summary>
    /// <param name="message"></param>
    public void ShowTalkMessage(string message) {
        // Shows the bubble and starts a coroutine that hides it after 3 seconds.
        TalkObjEnable = true;
        TalkMessage = message;
        StartCoroutine(WaitForCloseTalkMessage(3.0f));
    }

    private IEnumerator WaitForCloseTalkMessage(float time) {
        yield return new WaitForSeconds(time);
        TalkObjEnable = false;
    }

    /// <summary>
    /// Mirrors the label's x and sets the background's x scale only when the label sits on the
    /// other side, so a second call changes nothing. Example: a right seat with the label at x = 50
    /// moves it to -50 with a right pivot.
    /// </summary>
    private void InitMessagePos(bool roleInRight) {
        if (null == m_talkMessage || null == m_talkMessageBG)
            return;
        Vector3 tempPos = Vector3.zero;
        tempPos = m_talkMessage.transform.localPosition;
        if (roleInRight) {
            if (tempPos.x > 0) {
                m_talkMessage.pivot = UIWidget.Pivot.Right;
                m_talkMessage.transform.localPosition = new Vector3(-tempPos.x, tempPos.y, tempPos.z);
                m_talkMessageBG.transform.localScale = Vector3.one;
            }
        } else {
            if (tempPos.x < 0) {
                m_talkMessage.pivot = UIWidget.Pivot.Left;
                m_talkMessage.transform.localPosition = new Vector3(-tempPos.x, tempPos.y, tempPos.z);
                m_talkMessageBG.transform.localScale = new Vector3(-1, 1, 1);
            }
        }
    }
    #endregion
}
