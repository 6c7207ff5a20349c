/*
 * Builds a floating combat number or label from atlas sprites and sends it back to the "Damage"
 * pool once shown. Assigning content parses an "a_b_c_d" string into a DamageNode, and GetSprites
 * picks atlas sprites for its type and value. CreateSprites then lays those sprites out left to
 * right under one child root, and Align shifts that root by the pivot. Every content assignment
 * also starts TransitionCoroutine, which reads targetTrans, so target must be set first. The sb
 * builder and the uiSprites cache are shared across calls and across reuses from the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
//***************************
//    File: DamageText.cs
//    内容：UI战斗飘字类
//*****************************/

/// <summary>
/// 飘字
/// </summary>
public class IcDamageText : MonoBehaviour 
{
    /// <summary>
    /// Type.
    /// </summary>
    static string[] damagePrefix = new string[]{string.Empty,
        "huo","pur","bing","huo","du","dian","fanshang","gedang",
        "lianji","double","shanbi","miss","addhp","faddhp","xishou",
        "immunep", "immunem", "immune", "lose", "win","daoji"
    };

    /// <summary>
    /// Parsed form of content; a node left at its defaults has null sprites, so CreateSprites draws
    /// nothing for it.
    /// </summary>
    public struct DamageNode
    {
        public eDamageType type;
        /// <summary>
        /// Gap placed after a sprite whose name exactly matches a damagePrefix entry, i.e. a bare
        /// icon.
        /// </summary>
        public float      interval;
        /// <summary>
        /// Gap placed after every other sprite, such as the "prefix_char" digit sprites.
        /// </summary>
        public float      padding;
        public UISprite[] sprites;
    };

    /// <summary>
    /// Key looked up in PoolManager.Pools when the transition ends.
    /// </summary>
    public const string poolName = "Damage";

    /// <summary>
    /// The atlas.
    /// </summary>
    public UIAtlas atlas;

    /// <summary>
    /// 飘动的目标
    /// </summary>
    GameObject mTarget;

    Transform mCachedTrans;

    Transform targetTrans;

    /// <summary>
    /// 目标偏移值
    /// </summary>
    public Vector3 targetOffset;

    string mContent;
    DamageNode mNode;

    /// <summary>
    /// Extent of the laid-out row, measured in CreateSprites and read by Align to place the root.
    /// </summary>
    float localWidth  = 0f;
    float localHeight = 0f;

    /// <summary>
    /// The root node.
    /// </summary>
    GameObject rootNode;
    /// <summary>
    /// Child that holds every glyph sprite; Align moves this transform, not the object itself.
    /// </summary>
    Transform  rootTrans;

    UIWidget.Pivot mPivot = UIWidget.Pivot.Bottom;

    /// <summary>
    /// Reused by ParseSingleNumber and GetSprites; GetSprites turns the number into a string before
    /// it clears sb to build sprite names.
    /// </summary>
    StringBuilder sb = new StringBuilder(32);

    /// <summary>
    /// 对uiSpirte进行缓存,对已销毁的缓存内容进行置空,方便将本对象复用与新飘字
    /// </summary>
    List<UISprite> uiSprites=new List<UISprite>();

    /// <summary>
    /// 缩放
    /// </summary>
    public Vector3 scaleTo=Vector3.one;

    public GameObject target
    {
		get{
			return  mTarget;
		}
		set{
			// Assigning the same target again does nothing, so the position snaps only when the
			// target changes.
			if (mTarget != value)
			{
				mTarget = value;
                targetTrans = mTarget != null ? mTarget.transform : null;

				if (targetTrans != null)
				{
					cachedTrans.position = targetTrans.position + targetOffset;
				}
			}
		}
    }

    public Transform cachedTrans
	{
        get
		{
            if (mCachedTrans == null)
			{
                mCachedTrans = transform;
			}
            return mCachedTrans;
		}
	}

    public string content
    {
        get
        {
            return mContent;
        }
        set
        {
            // Parsing and rebuilding happen only for new text, but the camera facing and a new
            // transition run on every assignment, even repeated text.
            if (!String.Equals(value, mContent))
            {
                mContent = value;

                mNode = ParseText(mContent);

                //主动置空缓存的参数，以避免本对象缓存与飘字动画中冲突
                localWidth = 0f;
                // CreateSprites grows localHeight with Mathf.Max, so it starts from zero here or a
                // taller earlier text would keep its height.
                localHeight = 0f;

                CreateSprites(mNode);

                Align();
            }

            // Points the same way as the main camera, so the flat sprite row faces the viewer.
            cachedTrans.forward = CGameWorld.GetCameraManager().mainCamTrans.forward;
            StartCoroutine(TransitionCoroutine());
        }
    }

    /// <summary>
    /// 当本对象被放回对象池后恢复可能会被缓存的本地参数
    /// </summary>
    void OnDespawned()
    {
        // Clearing the target lets the next spawn's target assignment count as a change, which
        // snaps the position again.
        mTarget = null;
        targetTrans = null;
		
		//把Alpha设置为1		
		foreach(UISprite uiSp in uiSprites)			
			uiSp.alpha=1f;
    }

    public UIWidget.Pivot pivot
    {
        get
        {
            return mPivot;
        }
        set
        {
            if (mPivot != value)
            {
                mPivot = value;
                Align();
            }
        }
    }

    /// <summary>
    /// Example: Bottom pivot gives offset (-0.5, 0.5); a 100 by 40 row puts the root at (-50, 20),
    /// which centres it horizontally. The sprites use a Left pivot, so their centres sit on y 0 and
    /// this lifts the row's bottom edge to the origin.
    /// </summary>
    void Align()
    {
        if (cachedTrans != null && rootTrans != null)
        {
            Vector2 offset = pivotOffset;

            float x = localWidth * offset.x;
            float y = localHeight * offset.y;

            rootTrans.localPosition = new Vector3(x, y, 0f);
        }
    }

    public Vector2 pivotOffset
    {
        get
        {
            Vector2 v = Vector2.zero;

            UIWidget.Pivot p = pivot;

            // Centre columns shift left by half the width, right columns by the full width, and
            // left columns stay at 0.
            if (p == UIWidget.Pivot.Top || p == UIWidget.Pivot.Center || p == UIWidget.Pivot.Bottom)
            {
                v.x = -0.5f;
            }
            else if (p == UIWidget.Pivot.TopRight || p == UIWidget.Pivot.Right || p == UIWidget.Pivot.BottomRight)
            {
                v.x = -1f;
            }
            else
            {
                v.x = 0f;
            }

            if (p == UIWidget.Pivot.TopLeft || p == UIWidget.Pivot.Top || p == UIWidget.Pivot.TopRight)
            {
                v.y = -0.5f;
            }
            else if (p == UIWidget.Pivot.BottomLeft || p == UIWidget.Pivot.Bottom || p == UIWidget.Pivot.BottomRight)
            {
                v.y = 0.5f;
            }
            else
            {
                v.y = 0f;
            }
            return v;
        }
    }

    /// <summary>
    /// Example: "2_1.5_3_-120" gives type 2, interval 1.5, padding 3 and damage -120. A null atlas,
    /// a part count other than four, or any part that fails to parse returns the default node.
    /// </summary>
    public DamageNode ParseText(string text)
    {
        DamageNode node = new DamageNode();

        if (atlas == null || String.IsNullOrEmpty(text))
        {
            return node;
        }

        char[] c = { '_' };

        string[] arr = text.Split(c);

        if (arr != null && arr.Length == 4)
        {
            int number;
            float interval;
            float padding;
            int damage;

            if (Int32.TryParse(arr[0], out number)
                && Single.TryParse(arr[1], out interval)
                && Single.TryParse(arr[2], out padding)
                && Int32.TryParse(arr[3], out damage))
            {
                node.type = (eDamageType)number;
                node.interval = interval;
                node.padding = padding;
                node.sprites = GetSprites(node.type, damage);
            }
        }

        return node;
    }

    /// <summary>
    /// Drops the sign of negatives and adds "+" only to positives when autoPlus is set. Example:
    /// (true, 45) gives "+45", (false, -120) gives "120", and 0 gives "0".
    /// </summary>
    string ParseSingleNumber(bool autoPlus, int number)
    {
        sb.Length = 0;

        if (number > 0)
        {
            if (autoPlus) sb.Append("+");
        }
        else
        {
            number *= -1;
        }

        sb.Append(number);

        return sb.ToString();
    }

    /// <summary>
    /// The enum value indexes damagePrefix directly. Depending on type, the result is one icon, a
    /// run of "prefix_char" glyphs, or an icon followed by digits. The default case returns null.
    /// </summary>
    private UISprite[] GetSprites(eDamageType type, int damage)
    {
        UISprite[] sprs = null;

        int atlasIndex = (int)type;

        switch (type)
        {
            case eDamageType.Withstand:
            case eDamageType.Parry:
            case eDamageType.Miss:
            case eDamageType.Lose:
            case eDamageType.Win:
                UISprite spr1 = atlas.GetSpriteOld(damagePrefix[atlasIndex]);

                if (spr1 != null)
                {
                    sprs = new UISprite[1];
                    sprs[0] = spr1;
                }
                else
                {
                    IcLog.LogError("DamageText sprite not found, named \"" + damagePrefix[atlasIndex] + "\"");
                }
                break;
            case eDamageType.Normal:
            case eDamageType.Hit:
            case eDamageType.Ice:
            case eDamageType.Fire:
            case eDamageType.Poison:
            case eDamageType.Electric:
                // Example: damage 45 gives "+45", so the names are prefix_+, prefix_4 and
                // prefix_5; the plus sign needs a sprite of its own.
                string str2 = ParseSingleNumber(true, damage);

                if (str2 != null && str2.Length > 0)
                {
                    sprs = new UISprite[str2.Length];
                    int count2 = 0;

                    for (int i = 0, cnt = str2.Length; i < cnt; ++i)
                    {
                        char ch2 = str2[i];
                        sb.Length = 0;
                        sb.Append(damagePrefix[atlasIndex]);
                        sb.Append("_");
                        sb.Append(ch2);
                        string spriteName2 = sb.ToString();
                        UISprite spr2 = atlas.GetSpriteOld(spriteName2);

                        if (spr2 == null)
                        {
                            IcLog.LogError("DamageText sprite not found, named \"" + spriteName2 + "\"");
                            // Stops at the first missing glyph; later slots stay null, and
                            // CreateSprites skips null entries.
                            break;
                        }
                        else
                        {
                            sprs[count2] = spr2;
                            ++count2;
                        }
                    }
                }
                break;
            case eDamageType.Refelect:
            case eDamageType.Continus:
            case eDamageType.CriticalStrike:
            case eDamageType.CountDown:
                string str3 = ParseSingleNumber(false, damage);

                if (str3 != null && str3.Length > 0)
                {
                    // One slot more than the digit count, because slot 0 holds the bare prefix
                    // icon.
                    sprs = new UISprite[str3.Length + 1];
                    sprs[0] = atlas.GetSpriteOld(damagePrefix[atlasIndex]);
                    int count3 = 1;

                    for (int i = 0, cnt = str3.Length; i < cnt; ++i)
                    {
                        char ch3 = str3[i];

                        // Skips sign characters so only digit sprites follow the icon.
                        if (ch3 == '+' || ch3 == '-') continue;

                        sb.Length = 0;
                        sb.Append(damagePrefix[atlasIndex]);
                        sb.Append("_");
                        sb.Append(ch3);
                        string spriteName3 = sb.ToString();
                        UISprite spr3 = atlas.GetSpriteOld(spriteName3);

                        if (spr3 == null)
                        {
                            IcLog.LogError("DamageText sprite not found, named \"" + spriteName3 + "\"");
                            break;
                        }
                        else
                        {
                            sprs[count3] = spr3;
                            ++count3;
                        }
                    }
                }
                break;
            default:
                IcLog.LogError("Unknown damge type received.");
                break;
        }

        return sprs;
    }

    /// <summary>
    /// True only for a sprite named exactly like a prefix, which selects interval rather than
    /// padding after it in CreateSprites.
    /// </summary>
    bool IsTextSprite(UISprite sp)
    {
        if (sp == null) return false;

        for (int i = 0, cnt = damagePrefix.Length; i < cnt; ++i)
        {
            if (string.Equals(damagePrefix[i], sp.name)) return true;
        }

        return false;
    }

    void Clear()
    {
        CUtil.Destroy(rootNode);

        content = null;

        localWidth = 0f;

        localHeight = 0f;

        uiSprites.Clear();
    }

    /// <summary>
    /// Reuses cached widgets by position. A new widget is added when the cache has no usable entry
    /// at that index, and cached widgets beyond the new sprite count are hidden.
    /// </summary>
    void CreateSprites(DamageNode node)
    {
        if (node.type != eDamageType.Null)
        {
            UISprite[] arr = node.sprites;

            if (arr != null)
            {
                if (rootNode == null)
                {
                    rootNode = CUtil.AddChild(gameObject);
                    rootTrans = rootNode.transform;
                }

                rootNode.name = content;

                float deltaX = 0f;

                int iIndex = 0;

                int nSpriteCount = arr.Length;

                for (; iIndex < nSpriteCount; ++iIndex)
                {
                    UISprite sp = arr[iIndex];

                    if (sp != null)
                    {
                        UISprite newSp = null;

                        if (uiSprites.Count < iIndex + 1 || uiSprites[iIndex] == null)
                        {
                            newSp = NGUITools.AddWidget<UISprite>(rootNode);
                            newSp.cachedTransform.localScale = Vector3.one;
                            newSp.atlas = atlas;
                            uiSprites.Add(newSp);
                        }
                        else
                        {
                            newSp = uiSprites[iIndex];
                            newSp.gameObject.SetActive(true);
                        }

                        newSp.name = sp.name;
                        newSp.spriteName = sp.name;
                        newSp.MakePixelPerfect();
                        newSp.pivot = UIWidget.Pivot.Left;
                        newSp.cachedTransform.localPosition = new Vector3(deltaX, 0f, 0f);
                        // Advances by the source atlas sprite's width. Example: a 30-wide icon, a
                        // 20-wide digit and interval 4 put the digit at x 34 and give localWidth
                        // 54, because no gap follows the last sprite.
                        deltaX += sp.width;

                        if (iIndex < nSpriteCount - 1)
                        {
                            deltaX += IsTextSprite(sp)? node.interval : node.padding;
                        }

                        localHeight = Mathf.Max(localHeight, sp.height);
                    }

                }

                // Hides widgets left over from an earlier, longer text so they do not show beside
                // the new one.
                for (int cnt = uiSprites.Count; iIndex < cnt; ++iIndex)
                {
                    uiSprites[iIndex].gameObject.SetActive(false);
                }

                // localWidth is set only here, after the loop, so Align in the content setter sees
                // the final row width.
                localWidth = deltaX;
            }
        }

    }

    /// <summary>
    /// 飘动过程
    /// </summary>
    /// <returns>The coroutine.</returns>
    IEnumerator TransitionCoroutine()
    {
        cachedTrans.localScale = scaleTo;

        // Starts at the target plus the offset and ends 1.5 units away in a random direction, so
        // successive texts spread apart.
        Vector3 mid = targetTrans.position + targetOffset;

        Vector3 end = mid + UnityEngine.Random.onUnitSphere * 1.5f;
		
		CGameWorld.GetApp().motionBinder.BindEmit(cachedTrans, mid, end, 1.2f, 0.0f,0.6f);
       
        yield return new WaitForSeconds(0.5f);

        // Without the pool the coroutine just ends and the object is left in the scene.
        if (!PathologicalGames.PoolManager.Pools.ContainsKey(poolName))
        {       
            yield break;
        }

	
        PathologicalGames.PoolManager.Pools[poolName].Despawn(cachedTrans);
    }
}
