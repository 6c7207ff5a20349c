using UnityEngine;

public class stDecomposeInfo {
    /// <summary>
    /// m_iItemId and m_iItemNum are parallel three-slot arrays; slot i pairs an item with its
    /// count.
    /// </summary>
    public int[] m_iItemId = new int[3];  //¿æﬂ “
    public int[] m_iItemNum = new int[3];	//¿æﬂ º˛ ˝
    public int m_iMoney = 0;				//«Æ
    public int m_iFengMoShi = 0;			//∑‚ƒß ﬂ
}
