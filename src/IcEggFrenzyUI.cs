/*
 * Runs an egg-smashing reward panel. Awake fills a static table of seven eggs with eight item ids
 * each from a CSV file, loads the panel textures, wires button and egg clicks and asks the server
 * for status. A round starts with a SUB_HIT_EGG packet, and each smash sends SUB_HIT_EGG_OTHER.
 * The public OpenZa, SetIcon, Failure and GetTheReturn react to the round's progress by opening
 * it, showing a prize, ending it or resetting after a claim. m_value is the current 1-based egg
 * and drives Valuation, which moves the selection frame and lists that egg's possible items. When
 * m_isZhiDong is set, Invoke timers chain these steps on their own until the popup limit m_astrict
 * is reached, a five-star item appears or hammers run out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcEggFrenzyUI : MonoBehaviour
{
    /// <summary>
    /// Item counted in the bag for the hammer label and required by StartActivity; with none in the
    /// bag a quick-buy for one is opened instead of starting.
    /// </summary>
    public const int HAMMER_ITEMID = 20059;
    /// <summary>
    /// The continue button refuses to go on once m_value is above this.
    /// </summary>
    public const int EGG_HIT_STEPMAX = 7;
	public const int EGG_TIEMMAX = 8;
    /// <summary>
    /// Values are indices into m_button; Awake registers each button with its index, so
    /// onClickButton switches on these values and their order must match the serialized array.
    /// Buttone_MAX only sizes the array.
    /// </summary>
    public enum Buttonobj
    {
        Button_Yoka,
        Button_TryAgain,
        Button_guize,
		Button_lingqu,
		Button_jixu,
		Button_off,
		Button_kong,
        Buttone_MAX,
    }

    [SerializeField]
    private TweenRotation m_hammer = null;

    [SerializeField]
    private GameObject[] m_button = new GameObject[(int)Buttonobj.Buttone_MAX];

    /// <summary>
    /// Indices 0–6 hold the egg images, 7–9 further activity pictures and 10 the background;
    /// m_bloadingBgUpdate keeps the load flag for the same index.
    /// </summary>
    [SerializeField] 
    private UITexture[] m_textu = new UITexture[11];

    [SerializeField]
    private GameObject[] m_eggBox = new GameObject[7];

    [SerializeField]
    private GameObject m_label = null;

    [SerializeField]
    private UIGrid m_grid = null;

    [SerializeField]
    private GameObject m_iconObj = null;

    [SerializeField]
    private UITexture m_dan = null;

    [SerializeField]
    private GameObject m_xuanzhong = null;

    [SerializeField]
    private UILabel m_TryAgainLabel = null;


    [SerializeField]
    private GameObject m_null = null;

    [SerializeField]
    private UILabel m_fmcNum = null;

    [SerializeField]
    private UILabel m_geeName = null;

    [SerializeField]
    private UILabel m_geeOutput = null;


    [SerializeField]
    private UIPopupList m_PopupList = null;

    [SerializeField]
    private Transform m_iconPa = null;

    [SerializeField]
    private UIGrid m_grids = null;

    [SerializeField]
    private GameObject m_preview = null;

    
    private GameObject m_objicon = null;


    

    /// <summary>
    /// Per-egg cache of the reward text, built by Valuation the first time each egg is shown.
    /// </summary>
    private string[] strJiangli = new string[7];

    /// <summary>
    /// Eight preview slots created lazily by Preview and reused on later previews.
    /// </summary>
    private IcSlot[] m_iconSlot = new IcSlot[8];


    private IcSlot m_slot = null;


    /// <summary>
    /// At most five label objects, oldest first, recycled by AddAList.
    /// </summary>
    private List<GameObject> m_thewinningList = new List<GameObject>();

	/// <summary>
	/// OnDestroy unloads a texture only where this flag is false.
	/// </summary>
	private bool[] m_bloadingBgUpdate = new bool[11];


    /// <summary>
    /// 1-based egg step; Valuation uses m_value - 1 to index m_textu, strJiangli and m_egglist.
    /// </summary>
    private int m_value = 1;

    /// <summary>
    /// Total entries ever added by AddAList, not the number of visible labels.
    /// </summary>
    private int m_num = 0;

    /// <summary>
    /// Set by OpenZa and cleared by Failure and GetTheReturn; Prepare smashes only while it is
    /// true, and StartActivity refuses to start while it is true.
    /// </summary>
    private bool m_isOpen = false;

	/// <summary>
	/// Blocks a second hammer swing and Smash request until GetNext or OpenZa clears it.
	/// </summary>
	private bool m_isDonghua = false;

	private CIsContainer myBag = null;


    private static IcEggFrenzyUI instance = null;
    public static IcEggFrenzyUI Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Static, so every instance shares it; row is the egg index 0–6 and each column one of that
    /// egg's eight item ids, filled by ClassifyData.
    /// </summary>
    private static int[,] m_egglist = new int[7, 8];
    /// <summary>
    /// Item data of the chosen popup entry: 0 for the first entry, otherwise 5 to 8. Zero keeps
    /// automatic play off; any other value is the m_value at which GetNext stops it.
    /// </summary>
    private int m_astrict = 0;


    private void Awake()
    {
        // The table must be loaded before Valuation below reads m_egglist.
        if (!ClassifyData())
        {
        }

		// Egg textures 0–6; each GetTmpPic result is kept so OnDestroy knows whether to unload
		// that texture.
		for (int temp = 0;temp < 7	;temp++)
		{
			string FilePath = "uipic/activity/egg_"+ temp;
			m_bloadingBgUpdate[temp] = MyTxtResources.GetTmpPic(FilePath, m_textu[temp]);
		}

		string FilePath2 = "uipic/activity/xuandan";
		m_bloadingBgUpdate[7] =MyTxtResources.GetTmpPic(FilePath2, m_textu[7]);

		 string FilePath3 = "uipic/activity/zhadan";
		m_bloadingBgUpdate[8] =MyTxtResources.GetTmpPic(FilePath3, m_textu[8]);

		string FilePath4 = "uipic/activity/chuizi";
		m_bloadingBgUpdate[9] =MyTxtResources.GetTmpPic(FilePath4, m_textu[9]);

		string FilePath5 = "uipic/Active/bg_024";
		m_bloadingBgUpdate[10] =MyTxtResources.GetTmpPic(FilePath5, m_textu[10]);

        instance = this;

        for (int i = 0; i < m_button.Length; i++)
        {
            // Passing the index to UIEventListener.Get lets one handler serve every button; the
            // egg boxes below work the same way with their own indices.
            UIEventListener.Get(m_button[i], i).onClickIndex += onClickButton;
        }
        for (int i = 0; i < m_eggBox.Length; i++)
        {
            UIEventListener.Get(m_eggBox[i], i).onClickIndex += onClickEgg;
        }
        // Item slot prefab later cloned by SetIcon and Preview.
        m_objicon = IcCommonUIManager.Instance.GetAsyncPrefabs("ui/window/backpackpanel/itemSlot.prefab");
        Valuation(m_value);


        m_TryAgainLabel.text = Language.Get("TextBtnStart");
		myBag = CGameWorld.MainRole().GetBackPack();

		m_fmcNum.text = myBag.Count(HAMMER_ITEMID).ToString();
        Status();


        // Entry 0 carries data 0; the entries built from Egg_3 to Egg_6 carry i + 2, so for
        // example the Egg_3 entry carries 5 and automatic play stops once m_value reaches 5.
        List<string> tempList = new List<string>();
        tempList.Add(Language.Get("counttime2"));
        for (int i = 3; i < 7; i++)
        {
            tempList.Add(Language.Get("Egg_" + i) + " " + Language.Get("Stop"));
        }

		m_PopupList.items = tempList;
        m_PopupList.itemData.Clear();
        m_PopupList.itemData.Add(0);
        for (int i = 3; i < 7; i++)
        {
            m_PopupList.itemData.Add(i + 2);
        }
        // The handler is bound by its method name, so renaming AlterSecond breaks the popup.
        EventDelegate tempDelegate = new EventDelegate(this, "AlterSecond");
        m_PopupList.onChange.Add(tempDelegate);



       
    }

	void Start()
	{
		SetLanguage();
		StartCoroutine(waittime());
	}

	void SetLanguage()
	{
		for(int i =0;i<7;i++)
		{
			transform.FindChild("label 3/label "+(i+1))
				.GetComponent<UILabel>().text
					=Language.Get("Egg_"+i);
		}
		transform.FindChild("bg/label 9")
			.GetComponent<UILabel>().text
				=Language.Get("TextHitEggTitle");
		transform.FindChild("bg/label 8")
			.GetComponent<UILabel>().text
				=Language.Get("TextGetItemRank");
		transform.FindChild("jiangli/null")
			.GetComponent<UILabel>().text
				=Language.Get("TipsMayGetItem");
		m_button[(int)Buttonobj.Button_guize].transform.FindChild("label")
			.GetComponent<UILabel>().text
				=Language.Get("TextBtnRules");
		m_button[(int)Buttonobj.Button_lingqu].transform.FindChild("label")
			.GetComponent<UILabel>().text
				=Language.Get("GetAward");
        m_button[(int)Buttonobj.Button_jixu].transform.FindChild("label")
            .GetComponent<UILabel>().text
                = Language.Get("BtnTextContinueHitEgg");
        m_PopupList.value = Language.Get("BtnTextSerialHitEgg");
        m_null.transform.FindChild("null")
            .GetComponent<UILabel>().text
                = Language.Get("TipsHitEggEnd");
	}
	IEnumerator waittime()
	{
		// Waits the manager's delay before putting the highlight effect on the start button.
		yield return new WaitForSeconds(IcCommonUIManager.Instance.m_iDelayTime);
		
		m_pBtnEffect = CGameWorld.GetApp().AddbuttonEffect(m_pBtnEffect, m_button[(int)Buttonobj.Button_TryAgain], 1.0f);
	}
    

    private IcEffectFixPosition m_pBtnEffect;
    

    /// <summary>
    /// A change with no item data is ignored and keeps the previous limit.
    /// </summary>
    private void AlterSecond()
    {
        if (m_PopupList.data == null)
            return;

        m_astrict = (int)m_PopupList.data;
    }

    private bool m_isZhiDong=false;

	private bool m_isJixu = false;

    private bool m_isTishi = false;

    /// <summary>
    /// The egg box index 0–6 is passed unchanged to Preview as a row of m_egglist.
    /// </summary>
    private void onClickEgg(GameObject go, int iIndex)
    {
        Preview(iIndex);
    }

    private void onClickButton(GameObject go, int iIndex)
    {
        switch (iIndex)
        {
            
		case (int)Buttonobj.Button_Yoka:
                Prepare();
                break;

		case (int)Buttonobj.Button_TryAgain:
                
                // Roles below level 30 get only a message.
                if ( CGameWorld.MainRole ().GetAttr ((int)ERoleAttr.ERA_LEVEL ) < 30)
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_HitEgg_1"));
                    return;
                }

                // While automatic play runs, the same button stops it instead of starting; only
                // the flag is cleared, and pending Invoke calls then find it false.
                if (m_isZhiDong)
                {
                    if (m_isOpen)
                    {
                        m_TryAgainLabel.text = Language.Get("Tips_HitEgg_2");
                    }
                    m_isZhiDong = false;
                    IcMessageQueue.PushMessage(Language.Get("Tips_HitEgg_3"));
                    return;
                }
                // Automatic play is on for this round exactly when a nonzero limit is selected.
                if (m_astrict == 0)
                {
                    m_isZhiDong = false;
                }
                else
                {
                    m_isZhiDong = true;
                }
                StartActivity();
                break;
	        case (int)Buttonobj.Button_guize:
				IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/rule/{0}", (int)IcLuaConst.IcLuaConst_Rule.RULE_EGGCRRZY));
	            break;

			case (int)Buttonobj.Button_lingqu:
                // At least one empty bag slot is needed before asking for the reward; both prompt
                // flags are cleared so a later continue neither asks nor resumes automatic play.
                if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
			    {
					Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
				    return;
			    }
				m_isTishi = false;
                m_isJixu = false;
                GetTheRewards();
	            break;

            case (int)Buttonobj.Button_jixu:
                // With m_value above 7 no egg is left to smash.
                if (m_value > EGG_HIT_STEPMAX )
                {
                    IcMessageQueue.PushMessage(Language.Get("Tips_HitEgg_4"));
                    return;
                }
                // m_isJixu is set when SetIcon stopped automatic play for a five-star item;
                // continuing then turns automatic play back on.
                if (m_isJixu)
                {
                    m_isJixu=false;
                    m_isZhiDong = true;
                }
                else
                {
                    m_TryAgainLabel.text = Language.Get("Tips_HitEgg_2");
                }
                // After a five-star item, continuing asks for confirmation first and GetNext runs
                // only if it is accepted.
                if (m_isTishi)
                {
                    IcMessageBox.ShowMessage(Language.Get("Tips_HitEgg_5"), Language.Get("OK"), Language.Get("Cancel"), GetNext, null);
                    m_isTishi = false;
                }
                else
                {
                    GetNext();
                }
                    break;

            case (int)Buttonobj.Button_off:
                m_preview.SetActive(false);
	            break;

            case (int)Buttonobj.Button_kong:
                IcMessageQueue.PushMessage(Language.Get("Tips_HitEgg_6"));
                break;
        }
    }

    /// <summary>
    /// Each label is placed at y = 23 * (m_num - 1) and the grid tweened to y = 22 - 23 * m_num, so
    /// the newest entry always ends at -1: for m_num 6 the recycled label sits at 115 and the grid
    /// moves to -116. From the sixth entry on, the oldest label is moved to the new spot and its
    /// text replaced.
    /// </summary>
    public void AddAList(string str)//添加一个新的物品获取
    {
        m_num += 1;
        if (m_num > 5)
        {
            GameObject oldest = m_thewinningList[0];
            m_thewinningList.Remove(m_thewinningList[0]);
            oldest.transform.localPosition = new Vector3(0, 23 * (m_num - 1), 0);
            oldest.GetComponent<UILabel>().text = str;
            m_thewinningList.Add(oldest);
        }
        else
        {
            UILabel thewinningText = AddIcon(m_grid.transform, m_label).GetComponent<UILabel>();
            thewinningText.transform.localPosition = new Vector3(0, 23 * (m_num - 1), 0);
            thewinningText.text = str;
            m_thewinningList.Add(thewinningText.gameObject);
        }

        TweenPosition.Begin(m_grid.gameObject, 0.5f, new Vector3(-60, 22 - 23 * m_num, 0));
    }
    /// <summary>
    /// The copy is parented, given unit scale and zero local position, and activated whatever the
    /// prefab's own state.
    /// </summary>
    private GameObject AddIcon(Transform paren, GameObject obj)
    {
        GameObject go = Instantiate(obj);
        go.transform.parent = paren.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);

        return go;
    }

    /// <summary>
    /// The prize slot is created once and reused. If the item id is unknown, the method returns
    /// after creating the slot, with no effect and no buttons. A five-star item sets m_isTishi and,
    /// in automatic play, stops it and sets m_isJixu. The icon then scales in after 0.5 s and the
    /// buttons appear 0.5 s later.
    /// </summary>
    public void SetIcon(int itemId, int itemNum, int value)
    {
        m_value = value;//彩蛋 这个记录一共打开了几个彩蛋
        CIsItem param = CGameWorld.GetItemManager().Search(itemId);
        if (m_slot == null)
        {
            GameObject go = AddIcon(m_iconObj.transform, m_objicon);
            m_slot = go.GetComponent<IcSlot>();
        }
        if (param == null)
            return;
        CIsObject itemObject = new CIsObject();
        if (itemObject.BCreateCIsObject(param, 1))//创建物品对象
        {
            m_slot.ServedObj = itemObject;
        }
        m_slot.Num = itemNum;
        int iQuality = itemObject.m_oData.GetAttr((int)EAttrType.EAT_Star);
        if (iQuality == 5)
        {
            m_isTishi = true;
        }
        if(m_isZhiDong)
        {
            if (iQuality == 5)
            {
                m_isZhiDong = false;
                m_isJixu = true;
                
            }
        }
        PlayTX();
        TweenAlpha.Begin(m_dan.gameObject, 0.2f, 0);
        Invoke("TweenIcon", 0.5f);
    }

    /// <summary>
    /// Used by the smash button and by the automatic loop. Smash runs 0.3 s after the hammer tween
    /// starts, so the swing plays before the request.
    /// </summary>
    private void Prepare()
    {
        if (m_isOpen)
        {
			if(m_isDonghua == false)
			{
				m_isDonghua=true;
            	m_hammer.PlayForward();
            	Invoke("Smash", 0.3f);
			}
			
        }
    }

    private void TweenIcon()
    {

        TweenScale.Begin(m_iconObj, 0.2f, Vector3.one);

        Invoke("ShowButton", 0.5f);

    }

    /// <summary>
    /// Last step of SetIcon's timer chain; in automatic play it goes straight on to GetNext.
    /// </summary>
    private void ShowButton()
    {
        m_button[(int)Buttonobj.Button_lingqu].SetActive(true);
        m_button[(int)Buttonobj.Button_jixu].SetActive(true);
        if (m_isZhiDong)
        {
            GetNext();
        }
    }

	/// <summary>
	/// The optional args parameter lets this serve as the message box callback. With a limit of 5
	/// and m_value 5, automatic play stops here with a message and nothing is reset. Otherwise the
	/// hammer is reset, the icon and buttons hidden, egg m_value shown, and in automatic play
	/// Prepare is queued after 0.5 s.
	/// </summary>
	public void GetNext(object[] args = null)
    {
        if (m_isZhiDong && m_value >= m_astrict)
        {
            m_isZhiDong = false;
            IcMessageQueue.PushMessage(Language.Get("Tips_HitEgg_3"));
            return;
        }
        m_hammer.gameObject.SetActive(true);
        m_isDonghua = false;
        m_hammer.ResetToBeginning();
        TweenScale.Begin(m_iconObj, 0.1f, Vector3.zero);

        m_button[(int)Buttonobj.Button_lingqu].SetActive(false);
        m_button[(int)Buttonobj.Button_jixu].SetActive(false);

        Valuation(m_value);

        if (m_isZhiDong)
        {
            Invoke("Prepare", 0.5f);
        }

		 

    }

   
//进入界面控制开启某些内容

    public void OpenZa()
    {
		// Opens a round from egg 1 and disables the popup collider so the limit can't change
		// mid-round; in automatic play the first smash starts at once.
		m_fmcNum.text = myBag.Count(HAMMER_ITEMID).ToString();

        m_isOpen = true;
        m_PopupList.GetComponent<BoxCollider>().enabled = false;

		m_isDonghua = false;

        if (m_isZhiDong)
        {
            m_TryAgainLabel.text = Language.Get("Stop");
        }
        else
        {
            m_TryAgainLabel.text = Language.Get("Tips_HitEgg_2");
        }
        m_value=1;
        Valuation(m_value);
        if (m_isZhiDong)
        {
            if (m_isOpen)
            {
				
				if(m_isDonghua == false)
				{
					m_isDonghua=true;
					m_hammer.PlayForward();
					Invoke("Smash", 0.3f);
				}

				
            }
        }
        
    }
    /// <summary>
    /// Ends the round; the popup is unlocked only outside automatic play, and TweenNull follows
    /// after 0.5 s.
    /// </summary>
    public void Failure()
    {
        TweenAlpha.Begin(m_dan.gameObject, 0.2f, 0);
        PlayTX();
        Invoke("TweenNull", 0.5f);

        m_isOpen = false;
        if (!m_isZhiDong)
        {
            m_PopupList.GetComponent<BoxCollider>().enabled = true;
        }
        
        
    }

    

    /// <summary>
    /// With no hammers left, automatic play stops with two messages; otherwise it starts the next
    /// round after 0.3 s.
    /// </summary>
    public void TweenNull()
    {
        TweenScale.Begin(m_null, 0.2f, Vector3.one);
        m_TryAgainLabel.text = Language.Get("TextBtnStart");

		if(myBag.Count(HAMMER_ITEMID)<=0)
		{
			if(m_isZhiDong)
			{
				IcMessageQueue.PushMessage(Language.Get("Tips_HitEgg_7"));
				IcMessageQueue.PushMessage(Language.Get("Tips_HitEgg_3"));
				m_isZhiDong=false;
			}
			return;
		}
		if(m_isZhiDong)
		{
			Invoke("StartActivity", 0.3f);
		}
    }

    /// <summary>
    /// Valuation(1) only shows egg 1 and leaves m_value as it is; OpenZa resets m_value when the
    /// next round opens.
    /// </summary>
    public void GetTheReturn()//这里的操作是领取时回复默认状态
    {		
        Valuation(1);
		m_fmcNum.text = myBag.Count(HAMMER_ITEMID).ToString();

        m_isOpen = false;
        if (!m_isZhiDong)
        {
            m_PopupList.GetComponent<BoxCollider>().enabled = true;
        }
        if (m_isZhiDong)
        {
            m_TryAgainLabel.text = Language.Get("Stop");
        }
        else
        {
            m_TryAgainLabel.text = Language.Get("TextBtnStart");
        }
        
        TweenScale.Begin(m_iconObj, 0.1f, Vector3.zero);
    }

	public void Refresh()
	{

		m_fmcNum.text = myBag.Count(HAMMER_ITEMID).ToString();
	}

	/// <summary>
	/// num below 1 is clamped to 1 and must not exceed 7, since strJiangli and m_egglist have seven
	/// rows. With isegg true, every egg after the first is shown with alpha 0. The frame's x is 1 +
	/// 92 * (num - 1), so egg 3 puts it at 185.
	/// </summary>
	public void Valuation(int num,bool isegg=false)
	{
        if (num < 1)
            num = 1;
        m_dan = m_textu[num - 1];
		if(isegg==false || num==1)
		{
			m_dan.alpha=1;
		}else
		{
			m_dan.alpha=0;
		}
        m_xuanzhong.transform.localPosition = new Vector3(1+92*(num-1),-40,0);//选中框变化位置
        m_geeName.text = Language.Get("Egg_"+ (num-1));//彩蛋名字
        
        
        // Built once per egg from its eight ids, skipping ids the item manager does not find.
        // Entries start as null, and += on a null string starts from an empty one.
        if (strJiangli[num-1] == string.Empty || strJiangli[num-1] == null)
        {
            for (int i = 0; i < 8; i++)
            {
                int a = m_egglist[num-1, i];
                CIsItem param = CGameWorld.GetItemManager().Search(a);
                if (param!=null)
                {
                    strJiangli[num-1] += "[" + param.QualityName + "]" + param.Name + "\n";
                }                
            }
        }

        string EggOutput = strJiangli[num - 1];
        // Turns literal backslash-n sequences into real line breaks.
        EggOutput =  EggOutput.Replace("\\n","\n");
        m_geeOutput.text = EggOutput;
        
	}
    private IcEffectFixPosition m_effect;


    /// <summary>
    /// Hides the hammer and plays the effect on the current egg texture, parented to it; m_effect
    /// keeps the most recent effect for OnDestroy.
    /// </summary>
    private void PlayTX()
    {
        m_hammer.gameObject.SetActive(false);
        m_effect = CGameWorld.GetEffectManager().AddEffectPosition(5005, m_dan.transform.position, 2f, Quaternion.identity);
        if (m_effect != null)
        {
            m_effect.CreateEffect();
            m_effect.SetParant(m_dan.transform, true);
            m_effect.SetScale(1);
            m_effect.localPosition = Vector3.zero;     
            m_effect.PlayEffect();
        }
    }

    /// <summary>
    /// num here is the 0-based egg index, unlike the 1-based value Valuation takes. Slots for
    /// unknown ids are hidden, and the grid is enabled again so it lays the slots out.
    /// </summary>
    private void Preview(int num)
    {
        m_preview.SetActive(true);
        for (int i=0;i<8;i++)
        {
            int a = m_egglist[num , i];
            CIsItem param = CGameWorld.GetItemManager().Search(a);
            if (m_iconSlot[i] == null)
            {
                GameObject go = AddIcon(m_iconPa, m_objicon);
                m_iconSlot[i] = go.GetComponent<IcSlot>();
            }
            if (param == null)
            {
                m_iconSlot[i].gameObject.SetActive(false);
            }
            else
            {
                m_iconSlot[i].gameObject.SetActive(true);
                CIsObject itemObject = new CIsObject();
                if (itemObject.BCreateCIsObject(param, 1))//创建物品对象
                {
                    m_iconSlot[i].ServedObj = itemObject;
                }
            }
        }
        m_grids.enabled = true;
    }
    /// <summary>
    /// Refuses while a round is open; with no hammer a quick-buy opens instead. Otherwise it resets
    /// the hammer, hides the empty-egg notice and sends the start request.
    /// </summary>
    void StartActivity()
    {
        if (m_isOpen)//如果开始禁止开始(就是已经在砸蛋了)
		{
            IcMessageQueue.PushMessage(Language.Get("Tips_HitEgg_8"));
			return;
		}

		if(myBag.Count(HAMMER_ITEMID)<=0)//如果开始道具少于1个则提示购买
		{
			IcCommonUIManager.Instance.BuyQuick(HAMMER_ITEMID,1);
			return;
		}

        m_hammer.gameObject.SetActive(true);

        m_hammer.ResetToBeginning();
        TweenScale.Begin(m_null, 0.2f, Vector3.zero);

        CNet pNet = CGameWorld.GetApp().MapNet;
        if (null != pNet)
        {
            // Each request is a sender short followed by a subcommand byte; the wait indicator
            // starts only if Send succeeds. Smash, GetTheRewards and Status build their requests
            // the same way.
            CG_CmdPacket p = pNet.BeginWrite();
            if (null != p)
            {
                p.WriteShort((short)MapInfo.AD_HOC_SENDER);
                p.WriteByte((sbyte)NMapII_Common_SubCmd.SUB_HIT_EGG);
            }
            if (pNet.Send(p))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWelfare);
            }
        }


		
    }

    /// <summary>
    /// Asks the server to smash the current egg.
    /// </summary>
    void Smash()
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (null != pNet)
        {
            CG_CmdPacket p = pNet.BeginWrite();
            if (null != p)
            {
                p.WriteShort((short)MapInfo.AD_HOC_SENDER);
                p.WriteByte((sbyte)NMapII_Common_SubCmd.SUB_HIT_EGG_OTHER);
            }
            if (pNet.Send(p))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWelfare);
            }
        }
		
    }

    /// <summary>
    /// Asks the server to hand out the collected reward.
    /// </summary>
    void GetTheRewards()
    {
        
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (null != pNet)
        {
            CG_CmdPacket p = pNet.BeginWrite();
            if (null != p)
            {
                p.WriteShort((short)MapInfo.AD_HOC_SENDER);
                p.WriteByte((sbyte)NMapII_Common_SubCmd.SUB_HIT_EGG_GETITEM);
            }
            if (pNet.Send(p))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWelfare);
            }
        }



    }

	/// <summary>
	/// Asks the server for the current state when the panel opens.
	/// </summary>
	void Status()
	{
		CNet pNet = CGameWorld.GetApp().MapNet;
		if (null != pNet)
		{
			CG_CmdPacket p = pNet.BeginWrite();
			if (null != p)
			{
				p.WriteShort((short)MapInfo.AD_HOC_SENDER);
				p.WriteByte((sbyte)NMapII_Common_SubCmd.SUB_HIT_EGG_CHECK);
			}
			if (pNet.Send(p))
			{
				CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWelfare);
			}
		}
	}

	   
    /// <summary>
    /// Moves to the keyword "yinku", reads two counts, then seven lines of eight ints into
    /// m_egglist. A failed read returns false and leaves the rows read so far. The loop bounds stay
    /// 7 by 8 whatever the counts say.
    /// </summary>
    public static bool ClassifyData()
    {
        string m_filepath = "otherdata/attrres/Yoka";

        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile(m_filepath);
        if (null == pFile)
            return false;
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD)) return false;
        int keyCount = 0;//记录是几个属性
        if (!pFile.TextGetInt(out keyCount, IcCSVFile.NEXTLINE)) return false;

        int valueCount = 0;//记录一共有几队数据
        if (!pFile.TextGetInt(out valueCount, IcCSVFile.NEXTWORD)) return false;

        for ( int j = 0; j < 7; j++)
        {
            for (int i = 0; i < 8; i++)
            {
                if (!pFile.TextGetInt(out m_egglist[j, i], IcCSVFile.NEXTWORD)) return false;
            }
            // Skips the rest of each line after its eighth value.
            pFile.NextLine();
        }


        return true;
    }


    /// <summary>
    /// Textures loaded with a false flag are unloaded before their references are cleared; the last
    /// effect is deleted as well.
    /// </summary>
    void OnDestroy()
    {
		for(int temp = 0;temp <m_textu.Length ;temp++)
		{
			if(m_textu[temp]!=null)
			{
				if(m_bloadingBgUpdate[temp]==false)
				{
					Resources.UnloadAsset(m_textu[temp].mainTexture);
				}
				m_textu[temp].mainTexture = null;
				m_textu[temp] = null;
			}
		}

        if (m_effect != null)
        {
            m_effect.Delete();
            m_effect = null;
        }

        m_iconSlot = null;
        strJiangli = null;
        m_thewinningList = null;
    }
}
