/*
 * Shows rain or snow by activating at most one of two effect objects according to the weather
 * property, on a single registered instance. Awake hides both objects, or disables the component
 * when either is missing. Turning enable off first switches to None, hiding both, and afterwards
 * weather changes are recorded without touching the effects.
 */
using UnityEngine;

/// <summary>
/// 游戏中的天气效果.
/// </summary>
public class IcWeather : MonoBehaviour
{
    private static IcWeather mInstance;
    /// <summary>
    /// None matches the state Awake leaves, with both effects inactive.
    /// </summary>
    private eWeather mWeather = eWeather.None;
    private bool mEnable = true;

    public GameObject rain;
    public GameObject snow;

    private void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
            if (rain == null || snow == null)
            {
                enabled = false;
                return;
            }
            rain.SetActive(false);
            snow.SetActive(false);
        }
        else
            CUtil.Destroy(this);
    }

    /// <summary>
    /// 当前的天气效果
    /// </summary>
    public eWeather weather
    {
        get { return mWeather; }
        set
        {
            if (mWeather != value)
            {
                // The effects are switched before the value is stored; when disabled they stay as
                // they are, but the new value is still recorded.
                SwitchToWeather(value);
                mWeather = value;
            }
        }
    }

    private void SwitchToWeather(eWeather weath)
    {
        if (!enable)
            return;

        switch (weath)
        {
            case eWeather.Rainy:
                {
                    rain.SetActive(true);
                    snow.SetActive(false);
                    break;
                }
            case eWeather.Snowy:
                {
                    snow.SetActive(true);
                    rain.SetActive(false);
                    break;
                }
            default:
                {
                    snow.SetActive(false);
                    rain.SetActive(false);
                    break;
                }
        }
    }

    public static IcWeather instance { get { return mInstance; } }

    public bool enable
    {
        get { return mEnable; }
        set 
        {
            if (mEnable != value)
            {
                // Switching to None while mEnable is still true lets SwitchToWeather actually hide
                // both effects before the flag blocks further switches.
                if (!value)
                    weather = eWeather.None;

                mEnable = value;
            }
        }
    }
}
