	/*
	 * Declares enums for city day variable slots and on-screen text kinds.
	 */
	using UnityEngine;
	public enum eCityVarDay
	{
		CITY_VAR_DAY_0 = 0,
		CITY_VAR_DAY_1,
		CITY_VAR_DAY_2,
		CITY_VAR_DAY_3,
		CITY_VAR_DAY_4,
		CITY_VAR_DAY_5,
		CITY_VAR_DAY_6,
		CITY_VAR_DAY_7,
		/// <summary>
		/// eCityVar_Max is 8, one past CITY_VAR_DAY_7.
		/// </summary>
		eCityVar_Max,
	}
	public enum eScreenText
	{
		Null,
		Continus,
		CriticalStrike,
		Parry,
		Miss,
		Lose,
		Win,
		CountDown,
		Advance,
		Level,
		Rank,
		Vip,
		Max,
	}
