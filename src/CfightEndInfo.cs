/*
 * Animates one role's entry in a post-fight damage summary. GetInfo finds the role by type id,
 * shows its icon and name, stores its damage and its share of the total, and starts the icon and
 * name tweens. Update then calls SetProgExp every frame to fill the slider toward that share and
 * count the label up to the damage. m_GotoAdd links the two: GetInfo sets it and SetProgExp clears
 * it when done.
 */
using UnityEngine;

public class CfightEndInfo : MonoBehaviour
{
    [SerializeField]
    private UISprite m_Icon;

    [SerializeField]
    private UITexture m_Icon2;

    [SerializeField]
    private UILabel m_Shanghailab;

    [SerializeField]
    private UILabel m_FujiangName;

    [SerializeField]
    private UISlider m_ShanghaiSli;

    [SerializeField]
    private GameObject m_bg;

    //最后比例
    private float m_ilastNum;
    private float m_istartNum;
    private float m_iplus;


    //伤害数值
    private int m_idamage;
    //开始数值
    private int m_iLabAddStart;
    //是否开始增加
    private bool m_GotoAdd;

    void Start()
    {
    }

    public void GetInfo(int iType,int iDamage)
    {
        if (iType < 0 || iDamage < 0)
        {
            return;
        }

        IcRoleInfo btfujiang = CGameWorld.GetRoleManager().FindCreatureTP(iType);

        if (btfujiang == null)
        {
            return;
        }

        if (btfujiang.IsPlayer())
        {
            m_Icon.spriteName = btfujiang.IconSprite;
            m_Icon2.gameObject.SetActive(false);
            m_Icon.MakePixelPerfect();

			// Re-parenting the background under the icon that stays active makes it follow that
			// icon's transform, including its rotation tween.
			m_bg.transform.parent = m_Icon.transform;
        }
        else
        {
            string iconName = btfujiang.IconSprite;

            string name2 = string.Format("uipic/Servant/{0}", iconName);

            MyTxtResources.GetTmpPicCopy(name2, m_Icon2);

            m_Icon.gameObject.SetActive(false);
            m_Icon2.MakePixelPerfect();

			m_bg.transform.parent = m_Icon2.transform;
        }


        if (iType == CGameWorld.MainRole().GetTypeId())
        {
            m_FujiangName.text = CGameWorld.MainRole().QualityName;
        }
        else
        {


            m_FujiangName.text = btfujiang.GetName();
        }

        m_idamage = iDamage;


        //伤害比例
        if (IcCommonUIManager.Instance.FightEndFubenManage.m_iallDamage != 0)
        {
            // Share of the fight's total damage: 250 of 1000 gives 0.25. When the total is 0 this
            // is skipped and the field keeps its earlier value.
            m_ilastNum = iDamage / ((float)IcCommonUIManager.Instance.FightEndFubenManage.m_iallDamage);
        }

        m_GotoAdd = true;

        GoTween();
    }

    private void GoTween()
    {
        // Only the active icon is tweened. The icons and the name label must each carry the tween
        // component fetched here.
        if (m_Icon.gameObject.activeInHierarchy == true)
        {
            m_Icon.GetComponent<TweenRotation>().ResetToBeginning();
            m_Icon.GetComponent<TweenRotation>().PlayForward();
        }
        if (m_Icon2.gameObject.activeInHierarchy == true)
        {
            m_Icon2.GetComponent<TweenRotation>().ResetToBeginning();
            m_Icon2.GetComponent<TweenRotation>().PlayForward();
        }
        m_FujiangName.GetComponent<TweenPosition>().ResetToBeginning();
        m_FujiangName.GetComponent<TweenPosition>().PlayForward();
    }

    void OnDestroy()
    {
    }


    private void SetProgExp()
    {
        if (!m_GotoAdd)
        {
            return;
        }

        // With zero damage nothing advances: the slider and label are redrawn with their current
        // values each frame, and m_GotoAdd stays set.
        if (m_idamage == 0)
        {
            m_ShanghaiSli.value = m_istartNum / 1f;
            m_Shanghailab.text = m_iLabAddStart.ToString();
            return;
        }

        // The slider grows by the frame time, a rate of one full bar per second, and is clamped at
        // the share.
        m_iplus = Time.deltaTime;
        m_istartNum += m_iplus;
        
        if (m_istartNum >= m_ilastNum)
        {
            m_istartNum = m_ilastNum;
        }

	    //总时间判断
        float ipluzeng = m_ilastNum / m_iplus;

        //一个单位等份额
	    float m_al=m_idamage/ipluzeng;

	    // The int cast drops fractions, so the label can trail the slider. The check below sets it
	    // to the exact damage at the end.
	    m_iLabAddStart += (int)m_al;
        
        

        //防止显示正常结束的时候达到最大值
        if (m_iLabAddStart >= m_idamage || m_istartNum >= m_ilastNum)
        {
            m_iLabAddStart = m_idamage;
            m_GotoAdd = false;

            m_Shanghailab.GetComponent<TweenScale>().ResetToBeginning();
            m_Shanghailab.GetComponent<TweenScale>().PlayForward();
        }



        m_ShanghaiSli.value = m_istartNum / 1f;
        m_Shanghailab.text = m_iLabAddStart.ToString();
    }

    void Update()
    {
        SetProgExp();
    }

}
