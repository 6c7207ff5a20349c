/*
 * Switches between two mutually exclusive sprites chosen by bHuizhang. Showing one hides the
 * other, hides both ChenHao sprites and sizes m_pGongHuiZhan from the "wanshen" entry of the
 * active sprite's atlas. Turning the flag off hides both.
 */
using UnityEngine;

public class IcChenHao : MonoBehaviour
{
    public UISprite m_pChenHaoDi;
    public UISprite m_pChenHao;
    public UISprite m_pGongHuiZhan;
    public UISprite m_pGongHuiZhanHuiZhang;

    private void Start() {
    }

    /// <summary>
    /// Returns early when the requested sprite is already active, so resizing and hiding happen
    /// only on a change. The size always goes to m_pGongHuiZhan, and turning off does not
    /// reactivate the ChenHao sprites.
    /// </summary>
    public void ShowGongHuiZhan(bool b, bool bHuizhang = false) {
        if (m_pGongHuiZhan == null || m_pGongHuiZhanHuiZhang == null) {
            return;
        }
        if (b) {
            UIAtlas atlas = null;
            if (bHuizhang) {
                if (m_pGongHuiZhanHuiZhang.gameObject.activeSelf) {
                    return;
                }
                m_pGongHuiZhanHuiZhang.gameObject.SetActive(true);
                m_pGongHuiZhan.gameObject.SetActive(false);
                atlas = m_pGongHuiZhanHuiZhang.atlas;
            } else {
                if (m_pGongHuiZhan.gameObject.activeSelf) {
                    return;
                }
                m_pGongHuiZhan.gameObject.SetActive(true);
                m_pGongHuiZhanHuiZhang.gameObject.SetActive(false);
                atlas = m_pGongHuiZhan.atlas;
            }

            if (atlas != null) {
                UISpriteData spriteData = atlas.GetSprite("wanshen");
                if (spriteData != null) {
                    m_pGongHuiZhan.width = spriteData.width;
                    m_pGongHuiZhan.height = spriteData.height;
                }
            }

            if (m_pChenHaoDi != null) {
                m_pChenHaoDi.gameObject.SetActive(false);
            }
            if (m_pChenHao != null) {
                m_pChenHao.gameObject.SetActive(false);
            }
        } else {
            if (m_pGongHuiZhan.gameObject.activeSelf) {
                m_pGongHuiZhan.gameObject.SetActive(false);
            }
            if (m_pGongHuiZhanHuiZhang.gameObject.activeSelf) {
                m_pGongHuiZhanHuiZhang.gameObject.SetActive(false);
            }
        }
    }
}
