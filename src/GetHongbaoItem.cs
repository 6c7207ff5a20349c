/*
 * Shows one row of a red-packet receipt list. Start loads the badge texture into m_FirstNum.
 * GetInfo fills the name, type icon, amount and currency icon from the record and shows the badge
 * only on the first row. OnDestroy unloads the badge texture only when the loader reported false.
 */
using UnityEngine;

public class GetHongbaoItem : MonoBehaviour
{
    [SerializeField]
    private UISprite m_icon;
    [SerializeField]
    private UITexture m_FirstNum;
    [SerializeField]
    private UILabel m_OneName;
    [SerializeField]
    private UILabel m_OnegetNum;
    [SerializeField]
    private UILabel m_OneGuildName;
    [SerializeField]
    private UISprite m_HuobiIcon;

    private bool m_bload = false;
    // Use this for initialization
    void Start()
    {
        SetPic();
    }

    private void SetPic()
    {
        string str = string.Format("uipic/Others/{0}", "bg_013");
        m_bload = MyTxtResources.GetTmpPic(str, m_FirstNum);
    }
    public void GetInfo(stHongBaoInfo data, int index, string Str)
    {
        // Only the row at index 0 shows the badge texture.
        if (index == 0)
        {
            m_FirstNum.gameObject.SetActive(true);
        }
        else
        {
            m_FirstNum.gameObject.SetActive(false);
        }
        m_OneName.text = data.m_strName;
        // The guild name label is always cleared, whatever the data holds.
        m_OneGuildName.text = string.Empty;
        // The type icon sprite is named by the numeric type id, for example "3" for type 3.
        m_icon.spriteName = data.m_iTypeId.ToString();
        m_OnegetNum.text = string.Format("{0}：{1}"
                       , Language.Get("HongBao_Get"), data.m_iNum);

        // Str is used directly as the currency sprite name; MakePixelPerfect resizes the icon to
        // that sprite's native size.
        m_HuobiIcon.spriteName = Str;
        m_HuobiIcon.MakePixelPerfect();
    }

    void OnDestroy()
    {
        if (m_FirstNum != null)
        {
            // Unloads the badge only when the loader reported false; the reference is cleared
            // either way.
            if (false == m_bload)
            {
                UnityEngine.Resources.UnloadAsset(m_FirstNum.mainTexture);
            }
            m_FirstNum.mainTexture = null;
            m_FirstNum = null;
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
