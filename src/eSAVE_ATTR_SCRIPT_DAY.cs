	/*
	 * Declares daily script save slots 0 to 8, with Max set explicitly to 9.
	 */
	using UnityEngine;
	public enum eSAVE_ATTR_SCRIPT_DAY
	{
		eSAVE_XiuLian = 0,
		eSAVE_CaiQuan,
		eSAVE_WanmoTa,
		eSAVE_MOWANG,
		eSAVE_FUjiang,
		eSAve_Fenxiang,
		eSAve_ZuduiHuodong,
		eSAve_Xx,
		eSAve_Weituo,
		eSAVE_ATTR_SCRIPT_DAY_Max = 9
	}
