/*
 * Shows one row of a boss damage ranking: the name, the damage as text, a bar scaled to the top
 * damage, and the rank as a sprite for the top three or as a number otherwise.
 */
using UnityEngine;

public class IcBossDpeList : MonoBehaviour
{
  [SerializeField]
  private UILabel m_name;
  [SerializeField]
  private UILabel m_harm;
  [SerializeField]
  private UISlider m_Slider;
  [SerializeField]
  private UISprite m_paiming;
  [SerializeField]
  private UISprite m_tiao;
  [SerializeField]
  private UILabel m_paiminLabe;

  public void UpdateData(string name, int harm, int harmMax, int num)
  {
    // num is the zero-based rank; a negative value leaves the row unchanged.
    if (num < 0)
    {
      return;
    }

    m_name.text = name;
    m_harm.text = CUtil.TenThousand(harm);
    // Example: 500 of 2000 gives a bar of 0.25.
    m_Slider.value = harm / (float)harmMax;

    // Ranks 0–2 use sprites "1st"–"3st" and "d1"–"d3"; later ranks show num+1 as text on the
    // "putong" bar.
    if (num < 3)
    {
      m_paiming.gameObject.SetActive(true);
      m_paiminLabe.gameObject.SetActive(false);
      m_paiming.spriteName = string.Format("{0}st", num + 1);
      m_tiao.spriteName = string.Format("d{0}", num + 1);
    }
    else
    {
      m_paiming.gameObject.SetActive(false);
      m_paiminLabe.gameObject.SetActive(true);

      m_paiminLabe.text = (num + 1).ToString();
      m_tiao.spriteName = "putong";

    }
  }

}
