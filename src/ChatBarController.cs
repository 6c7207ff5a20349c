	/*
	 * Declares chat-bar enums for button kinds, change kinds, chat node data kinds and hongbao
	 * kinds.
	 */
	using UnityEngine;
	enum eBtnType
	{
		close,
		cancel,
		hongbao1,
		hongbao2,
		hongbao3,
		send,
		rule,
		/// <summary>
		/// max is 7, the count of the button kinds before it.
		/// </summary>
		max
	}
	public enum eChange_Type
	{
		Change_SkillBook = 0,
		Change_Taozhuang,
	}
	enum eChatNodeDataType
	{
		eChatNodeDataItem = 0,
		eChatNodeDataRole,
		eChatNodeDataPet,
		eChatNodeDataPlace,
		eChatNodeDataEvent,
		eChatNodeDataHongBao,
	}
	enum eHongBaoType
	{
		eHongBaoType_Common = 0,
		eHongBaoType_Special,
		eHongBaoType_Guild,
		eHongBaoType_Max,
	}
