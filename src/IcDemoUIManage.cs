/*
 * Lazily created singleton that opens and closes the "demopanel" window and routes story lines to
 * it. The OpenDemo overloads without a direction alternate sides using mDir. A type id that maps
 * to a live role is resolved to that role, and every path ends in DemoCoroutine. That coroutine
 * shows the line at once if the panel exists; otherwise it opens the window and polls for the
 * panel for up to five seconds before logging an error. ShowType is stored before each line and
 * read by the panel to decide whether to build a model.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 剧情播放管理类
/// </summary>
public class IcDemoUIManage
{
    private static IcDemoUIManage mInstance;
	/// <summary>
	/// Side used for the last line; it also sets the starting point for the direction-less OpenDemo
	/// overloads.
	/// </summary>
	private EDemoDir mDir = EDemoDir.EDIR_NONE;// 剧情方向 1-left 2-right

    // 单例
    public static IcDemoUIManage Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new IcDemoUIManage();
            }
            return mInstance;
        }
    }


    /// <summary>
    /// 打开剧情界面
    /// </summary>
    public void Open()
    {
        IcCommonUIManager.Instance.OpenWindow("demopanel", false, true);
        if (CGameWorld.GetUIManager().IsHasWindow("citychat"))
        {
            // The city chat window is removed while a story plays.
            IcCommonUIManager.Instance.DeleteWindow("citychat", true);
        }
    }

    /// <summary>
    /// 关闭剧情界面
    /// </summary>
    public void Close()
    {
        IcDemoPanel panel = IcCommonUIManager.Instance.DemoPanel;
        if (null != panel)
        {
            // Clears the model show before the window is deleted, so the show manager does not
            // keep it.
            panel.ClearRoleShow();
        }
        IcCommonUIManager.Instance.DeleteWindow("demopanel", false);
    }

	public void OpenDemo(int iShowType, int typeId, string text)
	{
		// 左右切换
		switch (mDir)
		{
		case EDemoDir.EDIR_LEFT:
			mDir = EDemoDir.EDIR_RIGHT;
			break;
		case EDemoDir.EDIR_RIGHT:
			mDir = EDemoDir.EDIR_LEFT;
			break;
		default:
			mDir = EDemoDir.EDIR_LEFT;
			break;
		}
		OpenDemo(iShowType, typeId, text, mDir);
	}

    /// <summary>
    /// 0 人物 1 剧情
    /// </summary>
    public int ShowType { get; set; }

    /// <summary>
    /// 打开剧情
    /// </summary>
    /// <param name="typeId">NPC spritId</param>
    /// <param name="text">剧情内容</param>
    /// <param name="dir">剧情方向</param>
    public void OpenDemo(int iShowType, int typeId, string text, EDemoDir dir)
    {
        ShowType = iShowType;
		// A type id that maps to a live role takes the role path; otherwise the NPC path uses
		// creature type data.
		IcRole role = CGameWorld.GetRoleManager().GetTypeRole(typeId);
		if (null != role)// 人物剧情
		{
            OpenDemo(iShowType, role, text, dir);

        }
		else //NPC剧情
		{
			CGameWorld.GetCoroutineManager().StartCoroutine(DemoCoroutine(typeId, text, dir));
		}      
    }



	public void OpenDemo(int iShowType, IcRole role, string text)
	{
        if (null == role)
        {
            return;
        }
		// 左右切换
		switch (mDir)
		{
		case EDemoDir.EDIR_LEFT:
			mDir = EDemoDir.EDIR_RIGHT;
			break;
		case EDemoDir.EDIR_RIGHT:
			mDir = EDemoDir.EDIR_LEFT;
			break;
		default:
			mDir = EDemoDir.EDIR_LEFT;
			break;
		}
		OpenDemo(iShowType, role, text, mDir);
	}

    /// <summary>
    /// 打开剧情
    /// </summary>
    /// <param name="role">人物</param>
    /// <param name="text">剧情内容</param>
    /// <param name="dir">剧情方向</param>
    public void OpenDemo(int iShowType, IcRole role, string text, EDemoDir dir)
    {
        ShowType = iShowType;
        // Type id 0 is passed because on this path the panel uses the role, not the id.
        CGameWorld.GetCoroutineManager().StartCoroutine(DemoCoroutine(0, text, dir, role));
    }

    IEnumerator DemoCoroutine(int typeId, string text, EDemoDir dir, IcRole role = null)
    {
        IcDemoPanel demoPnael = IcCommonUIManager.Instance.DemoPanel;
        if (null != demoPnael)
        {
			// Storing dir here means an explicit direction also decides where the next alternating
			// call starts.
			mDir = dir;
            if (null != role)
            {
                demoPnael.ShowDialogByRole(role, text, dir);
            }
            else
            {
                demoPnael.ShowDialogByType(typeId, text, dir);
            }
        }
        else
        {
            Open();
            // Polling adds Time.deltaTime each frame, so the wait ends after about 5 seconds of
            // game time or as soon as the panel appears.
            float timeOut = 5f;
            float acTime = 0;
            while (null == demoPnael && acTime < timeOut)
            {
                yield return null;
                acTime += Time.deltaTime;
                demoPnael = IcCommonUIManager.Instance.DemoPanel;
            }

            if (null != demoPnael)
            {
				mDir = dir;
                if (null != role)
                {
                    demoPnael.ShowDialogByRole(role, text, dir);
                }
                else
                {
                    demoPnael.ShowDialogByType(typeId, text, dir);
                }
            }
            else
            {
                IcLog.LogError("Open DemoPanel time out!");
            }
        }
    }
}
