/*
 * Runs a share window that shows the player's server, name, level and head icon over a background
 * texture loaded in Awake. Its three buttons are bound by enum index to onClickButtons. The
 * open-share button swaps in the claim button and calls the SDK share. Claiming swaps back and
 * sends a script packet through ShareJiangLi. Printscreen captures the screen area between two
 * anchors into a PNG file, then calls the share again.
 */
using UnityEngine;
using System.Collections;

public class IcShare : MonoBehaviour
{

    public enum Button
    {
        Button_OpShare,                     //打开分享

        Button_CloseShare,                  //关闭分享

        Button_LingQu,                    // 领取奖励

        Button_MAX,
    }

    [SerializeField]
    private UILabel m_server;
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_shareReward;
    [SerializeField]
    private UISprite m_head;
    [SerializeField]
    private GameObject m_conceal;
    [SerializeField]
    private UITexture m_uiTexture;

    [SerializeField]
    private GameObject m_anchorTopLeft;
    [SerializeField]
    private GameObject m_anchorDownRight;

    float m_posX;
    float m_posY;
    float m_width;
    float m_height;

    bool m_isjiazai;

    /// <summary>
    /// Indexed by Button values, which are also the indices passed to onClickButtons; Button_MAX
    /// gives three slots.
    /// </summary>
    [SerializeField]
    private GameObject[] m_button = new GameObject[(int)Button.Button_MAX];

    private static IcShare instance = null;

    public static IcShare Instance { get { return instance; } }
    void Awake()
    {
        string path = "uipic/loading/WXfx";
        m_isjiazai = MyTxtResources.GetTmpPic(path, m_uiTexture);
        m_shareReward.text = Language.Get("SHARE_REWARD");

        instance = this;
        for (int i = 0; i < (int)Button.Button_MAX; i++)
        {
            if (m_button[i])
            {
                UIEventListener.Get(m_button[i], i).onClickIndex += new UIEventListener.VoidDelegateIndex(onClickButtons);
            }
        }
        m_server.text = string.Format("服务器:{0}",CGameWorld.GetApp().serverName);
        m_name.text = string.Format("角色名:{0} Lv{1}", CGameWorld.MainRole().GetName(), CGameWorld.MainRole().GetAttr((int)ERoleAttr.ERA_LEVEL));
        m_head.spriteName = CGameWorld.MainRole().IconSprite;
    }

    void onClickButtons(GameObject go, int iIndex)
    {
        switch (iIndex)
        {
            case (int)Button.Button_OpShare:
                {
                    m_button[0].SetActive(false);
                    m_button[2].SetActive(true);
                    CGameWorld.GetSDKManager().OpenShare(0, 0, string.Empty);
                    int count = 0;
                    // A positive count for this event relabels the claim button with its
                    // already-claimed text.
                    count = IcCommonUIManager.Instance.GetDoEventNum((int)enumEVENTTYPE.EVENT_MONSTER, 5);
                    if (count > 0)
                    {
                        m_button[2].GetComponentInChildren<UILabel>().text = "已领取";
                    }

                }
                break;
            case (int)Button.Button_LingQu:
                {
                    m_button[0].SetActive(true);
                    m_button[2].SetActive(false);
                    ShareJiangLi();
                }
                break;
            case (int)Button.Button_CloseShare:
                {
                    IcCommonUIManager.Instance.DeleteWindow("WXShareUI", true);
                }
                break;
            default:
                break;
        }
    }

    void InitMargin()
    {
        // Example: anchors at screen points (100, 500) and (400, 200) give a 300 by 300 area read
        // from (100, 200).
        Camera camera = CGameWorld.GetCameraManager().uiCamera;
        Vector3 leftTopPos = camera.WorldToScreenPoint(m_anchorTopLeft.transform.position);
        Vector3 rightDownPos = camera.WorldToScreenPoint(m_anchorDownRight.transform.position);
        // Width and height are in screen pixels. Screen y grows upward, so the height runs down
        // from the top-left anchor and the read origin is the bottom edge.
        m_width = rightDownPos.x - leftTopPos.x;
        m_height = leftTopPos.y - rightDownPos.y;
        m_posX = leftTopPos .x;
        m_posY = rightDownPos.y;
    }
    public void Printscreen(string str)
    {
        StartCoroutine(UploadPNG(str));
    }

    IEnumerator UploadPNG(string path)
    {
        InitMargin();
        // The overlay is hidden and 0.2 seconds pass before capture, so it is left out of the
        // image.
        m_conceal.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        // ReadPixels reads the rendered frame, so the capture waits for the end of the frame.
        yield return new WaitForEndOfFrame();

        // Width and height are truncated to whole pixels.
        Texture2D tex = new Texture2D((int)m_width, (int)m_height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(m_posX, m_posY, m_width, m_height), 0, 0);
        tex.Apply();
        yield return tex;

        byte[] bytes = tex.EncodeToPNG();
        Destroy(tex);
        // Writes the PNG to the given path, replacing any existing file.
        System.IO.File.WriteAllBytes(path, bytes);


        CGameWorld.GetSDKManager().OpenShare(0, -1, string.Empty);

        // The overlay returns 0.5 seconds after the share call.
        yield return new WaitForSeconds(0.5f);
        m_conceal.SetActive(true);
    }

    public void ShareJiangLi()
    {
        CNet map = CGameWorld.GetApp().MapNet;
        if (map != null)
        {
                CG_CmdPacket cmd = map.BeginWrite();
                if (cmd != null)
                {
                    // The packet holds the script command, the script type, an int 0 and a short
                    // 2.
                    cmd.WriteShort(CmdDefine.c2r_run_script);
                    cmd.WriteByte(CmdDefine.SCRIPT_NPC);
                    cmd.WriteInt(0);
                    cmd.WriteShort(2);
                    if (map.Send(cmd))
                    {
                    }
                }
        }
    }
    void OnDestroy()
    {
        // The texture is unloaded only when GetTmpPic returned false.
        if (!m_isjiazai)
        {
            if (m_uiTexture != null)
            {
                Resources.UnloadAsset(m_uiTexture.mainTexture);
                m_uiTexture.mainTexture = null;
                m_uiTexture = null;
            }
        }
    }
}
