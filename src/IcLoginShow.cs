using UnityEngine;

/// <summary>
/// 登录展示: the scene component that holds the login backdrop (a CLoginShow under this object)
/// while the account, role selection and role creation screens are up, and the camera animation
/// played on entering role creation.
/// </summary>
public class IcLoginShow : MonoBehaviour
{
    public static IcLoginShow instance = null;

    [SerializeField]
    private Animation m_animation;

    private CLoginShow m_show;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void Open()
    {
        if (m_show == null)
        {
            m_show = new CLoginShow(gameObject, CGameWorld.GetSceneManager().GetMainCamera());
            m_show.Load();
        }
        m_show.HideRenWu(false);
    }

    public bool IsOpen()
    {
        return m_show != null;
    }

    public void Close()
    {
        if (m_show == null)
        {
            return;
        }
        m_show.Clear();
        if (m_show.gameObject != null)
        {
            CUtil.Destroy(m_show.gameObject);
        }
        m_show = null;
    }

    public void HideRenWu(bool hide)
    {
        if (m_show != null)
        {
            m_show.HideRenWu(hide);
        }
    }

    public void PlayAnim()
    {
        if (m_animation != null)
        {
            m_animation.Play();
        }
    }

    public float GetAnimLength()
    {
        if (m_animation != null && m_animation.clip != null)
        {
            return m_animation.clip.length;
        }
        return 0f;
    }
}
