	/// <summary>
	/// Maps interface result codes, from 1 for none down to -23, to named outcomes.
	/// </summary>
	enum eInterfaceError
	{
		/// <summary>
		/// none is 1 and error is 0, so a default value reads as error; -9, -10, -15 and -17 to -20
		/// name no member.
		/// </summary>
		eInterfaceError_none = 1,
		eInterfaceError_error = 0,
		eInterfaceError_parm = -1,
		eInterfaceError_orderid = -2,
		eInterfaceError_money = -3,
		eInterfaceError_sign = -4,
		eInterfaceError_ip = -5,
		eInterfaceError_businessid = -6,
		eInterfaceError_areaid = -7,
		eInterfaceError_mysqlconn = -8,
		eInterfaceError_fail = -11,
		eInterfaceError_unuse = -12,
		eInterfaceError_wrong = -13,
		eInterfaceError_used = -14,
		eInterfaceError_usedType = -16,
		eInterfaceError_jihuoed = -21,
		eInterfaceError_jihuoerror = -22,
		eInterfaceError_jihuoused = -23,
	}
