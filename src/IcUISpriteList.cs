/*
 * Shows a string as a row of atlas sprites, one per character. Characters are mapped to sprite
 * names through two parallel lists. Setting text only marks the row dirty. The next Update removes
 * the children, adds a sprite for each mapped character and centres the row on this object.
 * SetChineseNum turns 1 to 99 into a code string for that mapping.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

// sprite list for number strings
// supposing sprites' text value based on pattern .*_(.{1}).* .  
// for example <atlasname>_<1> for number stride labels.

[AddComponentMenu( "NGUI/Extention/SpriteList" )]
public class IcUISpriteList : MonoBehaviour
{
    [SerializeField]
    UIAtlas m_atlas;             
    bool     m_bChanged;

    [SerializeField]
    private string m_logName = string.Empty;

    [SerializeField]
    private float m_paddingPixel = 2;

    // translate atlas' sprite names to chars
    // for example if exist sprites marked 1 and 23, myattr = { "1", "23" }
    public List<string> m_allSpriteChar = new List<string>();
    // this is sprite names array: {"num_1", "num_23"} for myattr
    public List<string> m_allSpriteName = new List<string>();

    string      m_text      = string.Empty;
    // list of sprite(char) for m_text
    List<UISprite> m_sprites = new List<UISprite>();      

	void Start ()
    {
	}
	
	/// <summary>
	/// Rebuilding here means several text changes in one frame cost only one rebuild.
	/// </summary>
	void Update ()
    {        
        if ( m_bChanged )
        {
            ClearSprites();
            AddSprites();
            AdjustSpritesPosition();
            m_bChanged = false;
        }
	}

    #region outside interface

    public string text
    {
        get { return m_text; }
        // Null and empty are treated alike and stored as empty. Only a real change sets the dirty
        // flag.
        set
        {
            if ( string.IsNullOrEmpty(value) )
            {
                if ( string.IsNullOrEmpty(m_text) )
                {
                    return;
                }
                m_text = string.Empty;
                m_bChanged = true;
            }
            else
            {
                if ( m_text != value )
                {
                    m_text = value;
                    m_bChanged = true;
                }
            }
        }
    }

    public void SetChineseNum(int num)
    {
        string snum = ConvertChineseNum(num);
        text = snum;
    }

    /// <summary>
    /// Values outside 1 to 99 give empty text, which clears the row. Below 10 the result is the
    /// digit itself, and 10 gives "a". From 11 to 99, "a" goes between the two digits: 23 gives
    /// "2a3" and 20 gives "2a0".
    /// </summary>
    private string ConvertChineseNum(int num)
    {
        string retval = string.Empty;
        if ( num < 1 || num > 99 )
        {
            return retval;
        }
        if ( num < 10 )
        {
            retval = num.ToString();
        }
        else if ( num == 10 )
        {
            retval = "a";
        }
        else
        {
            retval = num.ToString();
            retval = retval[0] + "a" + retval[1];
        }
        return retval;
    }

    #endregion

    #region change contents

    void ClearSprites()
    {
        // The reference list is emptied together with the children, so AdjustSpritesPosition never
        // sees destroyed sprites.
        m_sprites.Clear();
        CUtil.DeleteAllChildren(gameObject);
    }

    void AddSprites()
    {
        foreach ( char c in m_text )
        {
            AddSprite( c.ToString() );
        }
    }

    /// <summary>
    /// Characters with no mapping are logged and skipped, so they leave no gap in the row. A
    /// missing atlas returns null without a log.
    /// </summary>
    UISprite AddSprite(string c)
    {
        UISprite retval = null;
        string spriteName = FindSprite(c);
        if ( string.IsNullOrEmpty(spriteName) )
        {
            IcLog.LogWarning(string.Format("sprite for char {0} not found.", c), this );
            return retval;
        }
        if ( m_atlas )
        {
            retval = NGUITools.AddSprite( gameObject, m_atlas, spriteName );
            if ( retval )
            {
                retval.MakePixelPerfect();
                retval.name += " (" + c + ")";
                m_sprites.Add(retval);
            }
            else
            {
                IcLog.LogWarning(string.Format("AddSprite for char {0} failed, spriteList is {1}.", c, this.m_logName), null);
            }
        }         
        return retval;        
    }

    /// <summary>
    /// The lists pair up by index, so chars {"1","a"} with names {"num_1","num_a"} map "a" to
    /// "num_a". Lists of unequal length disable every lookup, and with duplicate chars the first
    /// match wins.
    /// </summary>
    string FindSprite(string c)
    {
        if ( m_allSpriteChar == null || m_allSpriteName == null || 
             m_allSpriteChar.Count != m_allSpriteName.Count )
        {
            return null;
        }
        int i = m_allSpriteChar.IndexOf(c);
        if ( i == -1 )
        {
            return null;
        }
        return m_allSpriteName[i];
    }    

    /// <summary>
    /// Places sprites left to right, padding apart, then shifts them all left by half the total
    /// width. For example, widths 20 and 30 with padding 2 sit at 0 and 22. The total is 52, so the
    /// shift is 26 and the final x values are -26 and -4.
    /// </summary>
    void AdjustSpritesPosition()
    {
        if ( m_sprites.Count < 1 )
        {
            return;
        }
        float widthTotal = 0;
        Vector3 position = Vector3.zero;
        foreach ( UISprite sp in m_sprites )
        {
            sp.transform.localPosition = position;
            Vector3 primaryScale = sp.transform.localScale;
            Vector2 spriteSz = sp.relativeSize * primaryScale.x; // only use X !
            position.x += spriteSz.x + m_paddingPixel;
            widthTotal += spriteSz.x + m_paddingPixel;
        }
        widthTotal -= m_paddingPixel;
        // The small threshold skips the shift when the row has effectively no width.
        if ( widthTotal > 0.01 )
        {
            widthTotal /= 2;
            foreach ( UISprite sp in m_sprites )
            {
                position = sp.transform.localPosition;
                position.x -= widthTotal;
                sp.transform.localPosition = position;
            }
        }
    }
    #endregion change contents

    #region my inspector 

    public string logName
    {
        get { return m_logName; }
        set { m_logName = value; }
    }

    public UIAtlas atlas
    {
        set { m_atlas = value; }
        get { return m_atlas; } 
    }

    public float padding
    {
        get { return m_paddingPixel; }
        set
        {
            // A new padding re-lays the existing sprites at once rather than waiting for the next
            // rebuild.
            if ( m_paddingPixel != value )
            {
                m_paddingPixel = value;
                AdjustSpritesPosition();
            }
        }
    }
    #endregion
}
