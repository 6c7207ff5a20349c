/*
 * Fills five labels with a summary of the main role's AI fight when the panel starts: total time,
 * two kill counts, seconds per kill with a rating text, old damage and one more counter. Without
 * an AI object every label shows zeros.
 */
using UnityEngine;

public class IcAiCountPanel : MonoBehaviour
{
  /// <summary>
  /// Filled in order by Start, so all five entries must be assigned.
  /// </summary>
  public UILabel[] m_Label = new UILabel[5];

  void Start()
  {
    transform.FindChild("bg/lab_EndFight").GetComponent<UILabel>().text = Language.Get("AiCount5");
    transform.FindChild("bg/close/Label").GetComponent<UILabel>().text = Language.Get("AiCount7");
    transform.FindChild("bg/continue/Label").GetComponent<UILabel>().text = Language.Get("AiCount6");

    IcRoleAINew pAiNew = CGameWorld.MainRole().GetAiNew();
    if (pAiNew == null)
    {
      m_Label[0].text = string.Format(Language.Get("AiCount0"), 0);
      m_Label[1].text = string.Format(Language.Get("AiCount1"), 0,0);
      m_Label[2].text = string.Format(Language.Get("AiCount2"), 0, string.Empty);
      m_Label[3].text = string.Format(Language.Get("AiCount3"), 0);
      m_Label[4].text = string.Format(Language.Get("AiCount4"), 0);
      return;
    }

    m_Label[0].text = string.Format(Language.Get("AiCount0"), CUtil.GetFromOtherTimeumUseChinese((int)pAiNew.m_iAllTime, false));
    m_Label[1].text = string.Format(Language.Get("AiCount1"), pAiNew.m_iAiCount[0], pAiNew.m_iAiCount[1]);


    // The total time is used here as seconds and clamped to at least 1.
    int secondsPerKill = (int)pAiNew.m_iAllTime;
    if (secondsPerKill < 1)
    {
      secondsPerKill = 1;
    }

    // Integer division, e.g. 100 seconds over 30 kills gives 3; with no kills the value is 999999,
    // which rates as 4.
    int iAllKill = pAiNew.m_iAiCount[0] + pAiNew.m_iAiCount[1];
    if (iAllKill > 0)
    {
      secondsPerKill = secondsPerKill / iAllKill;
      if (secondsPerKill < 1)
      {
        secondsPerKill = 1;
      }
    }
    else
    {
      secondsPerKill = 999999;
    }
    

    // The rating is appended to "counttime" to choose the text key, e.g. "counttime0".
    m_Label[2].text = string.Format(Language.Get("AiCount2"), secondsPerKill, Language.Get("counttime"+GetKillState(secondsPerKill)));
    m_Label[3].text = string.Format(Language.Get("AiCount3"), pAiNew.m_iOldDamage);
    m_Label[4].text = string.Format(Language.Get("AiCount4"), pAiNew.m_iAiCount[3]);
  }

  /// <summary>
  /// Bands: below 4 gives 0, 4–5 gives 1, 6–8 gives 2, 9–11 gives 3, and 12 or more gives 4.
  /// </summary>
  public int GetKillState(int iTime)
  {
    if (iTime < 4)
    {
      return 0;
    }
    else if (iTime < 6)
    {
      return 1;
    }
    else if(iTime<9)
    {
      return 2;
    }
    else if (iTime < 12)
    {
      return 3;
    }

    return 4;
  }

  public void OnClose()
  {
    CGameWorld.GetUIManager().RemoveWindow("aicountpanel", false);
  }

  /// <summary>
  /// Continue and close both just remove the window.
  /// </summary>
  public void OnContinue()
  {
    OnClose();
  }



}
