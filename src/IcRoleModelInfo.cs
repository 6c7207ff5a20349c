/*
 * Builds per-state animation timing for role models and defines a set of plain data records.
 * SetAnimatorModelInfo turns each entry of an IcAnimatorModelInfo into one IcAnimatorStateInfo,
 * storing clip length divided by speed and transition times. AddAnimatorTimerEvent then attaches
 * timer events, but only to states that SetAnimatorModelInfo already created. SortAndCheckEvent
 * numbers the on-hit events, and InitTimeSpan derives normalized move, on-hit and finish spans
 * from the events. The IcAnimatorStateInfo getters scale those normalized values by either the
 * clip length or a caller-supplied length, and the remaining classes are field holders, some with
 * Readdata setters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using Object = UnityEngine.Object;

public class IcRoleShowData
{
	public int id = 0;
	public IcRoleModel model = null;
	public float modelScale = 0;
	public float modelViewScale = 0;
	public float modelTaskY = 0;
	public bool bShowTitle = true;
	public bool bShowHP = true;
	public bool bShowShadow = true;
	public bool bHasEquip = true;
	/// <summary>
	/// Fixed at seven slots; nothing here checks indexes against that size.
	/// </summary>
	public int[] showEquipTable = new int[7];
	public float animationSpeedRate = 1.0f;
	public float runTurnTime = 0.2f;
	public float attackTurnTime = 0.1f;
}
public class IcRoleModel
{
	public int id = 0;
	public string icon = null;
	public string modelName = null;
	public string path = null;
	/// <summary>
	/// Set true once a non-null states list is applied, even if every entry in it is null.
	/// </summary>
	public bool m_animatorExist = false;
	/// <summary>
	/// This dictionary and m_states are filled together, only inside GetAnimatorStateInfo with
	/// bCreate, so m_states keeps the order in which states were first created.
	/// </summary>
	Dictionary<eAnimatorState, IcAnimatorStateInfo> m_stateInfos = new Dictionary<eAnimatorState, IcAnimatorStateInfo>();
	List<eAnimatorState> m_states = new List<eAnimatorState>();
	/// <summary>
	/// Tracks the highest attack state created so far, by enum value, starting from atk0.
	/// </summary>
	eAnimatorState m_lastAtk = eAnimatorState.atk0;
	/// <summary>
	/// Keyed by from * 1000 + to, so keys stay unique only while enum values are below 1000.
	/// </summary>
	Dictionary<int, float> m_transitionTime = new Dictionary<int, float>();
	public List<eAnimatorState> GetStates()
	{
		return m_states;
	}
	public bool IsAnimatorExist()
	{
		return m_animatorExist;
	}
	/// <summary>
	/// Never creates a state, so unknown states give null.
	/// </summary>
	public IcAnimatorStateInfo GetAnimatorStateInfo(eAnimatorState eState)
	{
		return GetAnimatorStateInfo(eState, false);
	}
	public float GetTransitionTime(eAnimatorState from, eAnimatorState to)
	{
		float val = 0;
		if(m_transitionTime != null)
		{
			// For example, from = 3 and to = 5 give key 3005; a missing pair leaves val at 0.
			int key = (int)from * 1000 + (int)to;
			m_transitionTime.TryGetValue(key, out val);
	    }
		return val;
	}
	IcAnimatorStateInfo GetAnimatorStateInfo(eAnimatorState eState, bool bCreate)
	{
		IcAnimatorStateInfo val = null;
		if(!m_stateInfos.TryGetValue(eState, out val) && bCreate)
		{
			val = new IcAnimatorStateInfo();
			val.eState = eState;
			m_stateInfos.Add(eState, val);
			m_states.Add(eState);
			// Uses enum ordering, so a later attack state counts as the last attack only if its
			// value is greater.
			if(IcAnimatorState.IsAtkState(eState) && eState > m_lastAtk)
			{
			    m_lastAtk = eState;
			}
		}
		return val;
	}
	public void SetAnimatorModelInfo(IcAnimatorModelInfo modelInfo)
	{
		if(modelInfo == null || modelInfo.states == null)
		{
			return;
		}
		m_animatorExist = true;
		foreach(IcAnimatorInfoEntry stateInfo in modelInfo.states)
		{
			if(stateInfo == null)
			{
				continue;
			}
			eAnimatorState eState = (eAnimatorState)stateInfo.state;
			IcAnimatorStateInfo state = GetAnimatorStateInfo(eState, true);
			// A zero speed is replaced by 1 to avoid dividing by zero, and this changes the entry
			// object itself.
			if(stateInfo.speed == 0)
			{
				stateInfo.speed = 1;
			}
			// For example, a 2.0 clip at speed 0.5 gives a length of 4.0.
			state.animationLength = stateInfo.animationClipLength / stateInfo.speed;
			foreach(KeyValuePair<string, float> keyValuePair in stateInfo.transitionsToTime)
			{
				// Enum.Parse throws if the key names no eAnimatorState member.
				eAnimatorState eToState = (eAnimatorState)Enum.Parse(typeof(eAnimatorState), keyValuePair.Key);
				float val = keyValuePair.Value;
				state.transitionsTo.Add(eToState, val);
				int key = (int)eState * 1000 + (int)eToState;
				// Dictionary.Add throws on a repeated pair, so applying the same model info twice
				// to one model fails here.
				m_transitionTime.Add(key, val);
				// For example, a transition value of 0.25 gives a span of 0.75, which is used only
				// for idle-to-swait and swait-to-idle.
				float transitionTimeSpan = 1 - val;
				if((eState == eAnimatorState.idle && eToState == eAnimatorState.swait))
				{
					state.SetNormalizedTimeSpan(transitionTimeSpan);
				}
				if((eState == eAnimatorState.swait && eToState == eAnimatorState.idle))
				{
					state.SetNormalizedTimeSpan(transitionTimeSpan);
				}
			}
			// The die state always spans the whole clip, whatever its transitions set.
			if(eState == eAnimatorState.die)
			{
				state.SetNormalizedTimeSpan(1.0f);
			}
		}
	}
	public List<IcAnimatorTimerEvent> GetAnimatorTimerEventList(eAnimatorState eState)
	{
		// Throws if the state was never created, and returns null if no event was added to it.
		IcAnimatorStateInfo state = GetAnimatorStateInfo(eState);
		return state.GetAnimatorTimerEventList();
	}
    public void AddAnimatorTimerEvent(IcAnimatorTimerEvent e)
    {
        if (e == null)
        {
            return;
        }
        // Events for states that SetAnimatorModelInfo never created are dropped without notice.
        IcAnimatorStateInfo state = GetAnimatorStateInfo(e.state);
        if (state != null)
        {
            state.AddAnimatorTimerEvent(e);
        }
    }
	/// <summary>
	/// Stops and returns false at the first null state. Otherwise it gives hit indexes in the order
	/// events were added, not by normalizedTime.
	/// </summary>
	public bool SortAndCheckEvent()
	{
		foreach(IcAnimatorStateInfo state in m_stateInfos.Values)
		{
			if(state == null)
			{
				return false;
			}
			state.ProcessOnHitEventData(id, modelName);
		}
		return true;
	}
	/// <summary>
	/// For each state, scans its events to pick the latest back-move start, the earliest back-move
	/// end, the latest on-hit and the earliest cancel. Only positive times count. A cancel clamps
	/// only the values gathered before it in list order, and the checks after the loop bound the
	/// results against the final span.
	/// </summary>
	public void InitTimeSpan()
	{
		foreach(KeyValuePair<eAnimatorState, IcAnimatorStateInfo> keyValuePair in m_stateInfos)
		{
			IcAnimatorStateInfo state = keyValuePair.Value;
			if(state == null)
			{
				continue;
			}
			List<IcAnimatorTimerEvent> eventList = state.GetAnimatorTimerEventList();
			if(eventList == null)
			{
				continue;
			}
			float loopTriggerTime = 0;
			float timeSpan = state.GetNormalizedTimeSpan();
			float normalTriggerTime = 0;
			float foreOrBackLoopTime = 0;
			// Without a back-move end event, the move window runs to the end of the span.
			float backMoveTime = timeSpan;
			foreach(IcAnimatorTimerEvent e in eventList)
			{
				if(e == null)
				{
					continue;
				}
				if(e.eventType == (int)eAnimatorTimerEventType.atBackMoveStart)
				{
					if(e.normalizedTime > 0)
					{
						// Any positive start overwrites the earlier one, so the last such event in
						// the list wins.
						foreOrBackLoopTime = e.normalizedTime;
					}
				}
				else if(e.eventType == (int)eAnimatorTimerEventType.atBackMoveEnd)
				{
					if(backMoveTime > e.normalizedTime && e.normalizedTime > 0)
					{
						backMoveTime = e.normalizedTime;
					}
				}
				else if(e.eventType == (int)eAnimatorTimerEventType.atOnHit)
				{
					if(normalTriggerTime < e.normalizedTime && e.normalizedTime > 0)
					{
						normalTriggerTime = e.normalizedTime;
					}
				}
				else if(e.eventType == (int)eAnimatorTimerEventType.atCancel)
				{
					if(timeSpan > e.normalizedTime && e.normalizedTime > 0)
					{
						timeSpan = e.normalizedTime;
					}
					if(foreOrBackLoopTime > timeSpan)
					{
						foreOrBackLoopTime = timeSpan;
					}
					if(backMoveTime > timeSpan)
					{
						backMoveTime = timeSpan;
					}
					if(normalTriggerTime > timeSpan)
					{
						normalTriggerTime = timeSpan;
					}
				}
			}
			// For example, span 1, start 0.2 and end 0.7 give 0.5. A non-positive or oversized
			// result falls back to the whole span.
			float backTimeSpan = (backMoveTime - foreOrBackLoopTime);
			if(backTimeSpan <= 0 || backTimeSpan > timeSpan)
			{
				backTimeSpan = timeSpan;
			}
			state.SetMoveNormalizedTimeSpan(backTimeSpan);
			float normalOnHitTime = (normalTriggerTime - loopTriggerTime);
			// With no on-hit event this is 0, so it falls back to half the span; for example, a
			// cancel at 0.6 gives 0.3.
			if(normalOnHitTime <= 0 || normalOnHitTime > timeSpan)
			{
				normalOnHitTime = timeSpan / 2;
			}
			state.SetNormalizedOnHitTime(normalOnHitTime);
			// GetTimeSpan reads this finish time only for attack states.
			state.SetNormalizedOnFinishTime(timeSpan);				
		}
	}
	public bool IsLastAtk(eAnimatorState eState)
	{
		return eState == m_lastAtk;
	}
}
public class IcRuntimeAnimatorControllerInfo
{
	public string assetPath;
	public RuntimeAnimatorController loadedController;
	public Dictionary<eAnimatorState, float> transitionsTo = new Dictionary<eAnimatorState, float>();
}
public class IcAnimatorTimerEvent : IComparable
{
	public string stateName;
	public eAnimatorState state;
	public int eventType;
	public float normalizedTime;
	public bool loopTrigger;
	public string stringParamter;
	public float floatParameter;
	public int intParameter;
	public int hitIndex;
    /// <summary>
    /// Orders events by normalizedTime so a List can be sorted. A null or non-event argument
    /// compares as equal.
    /// </summary>
    public int CompareTo(object obj)
    {
        int ret = 0;
        IcAnimatorTimerEvent other = obj as IcAnimatorTimerEvent;
        if(other != null && normalizedTime > other.normalizedTime)
        {
            ret = 1;
        } 
        else if (other != null && normalizedTime < other.normalizedTime)
        {
            ret = -1;
        }
        return ret;
    }
}
public class IcHpEvent
{
	public eHpEventType eType;
	public int hitState;
	public int num;
	public IcRole caster;
	public bool bCalc = false;
	public float showTime = 0;
}
public class IcAnimatorStateInfo
{
	public eAnimatorState eState;
	private List<IcAnimatorTimerEvent> events;
	public float motionDistance;
	public float animationLength; 
	/// <summary>
	/// Defaults to the whole clip. AddAnimatorTimerEvent clamps event times to this value when each
	/// event is added, so it must be set before events arrive.
	/// </summary>
	private float normalizedTimeSpan = 1;
	private float moveNormalizedTimeSpan;
	private float normalizedOnHitTime;
	/// <summary>
	/// Stays 1 until InitTimeSpan sets it.
	/// </summary>
	private float normalizedOnFinishTime = 1;
	public bool showDamage;
	public int hitCount;
	public Dictionary<eAnimatorState, float> transitionsTo = new Dictionary<eAnimatorState, float>();
	
	public void AddAnimatorTimerEvent(IcAnimatorTimerEvent e)
	{
		if(e == null)
		{
			return;
		}
		if(events == null)
		{
			events = new List<IcAnimatorTimerEvent>();
		}
		if(e.eventType == (int)eAnimatorTimerEventType.atHpShow)
		{
			showDamage = true;
		}
		// Clamps the caller's event in place into the range from 0 to normalizedTimeSpan.
		if(e.normalizedTime < 0)
		{
			e.normalizedTime = 0;
		}
		if(e.normalizedTime > normalizedTimeSpan)
		{
			e.normalizedTime = normalizedTimeSpan;
		}
		events.Add(e);
	}
	public List<IcAnimatorTimerEvent> GetAnimatorTimerEventList()
	{
		return events;
	}
	public void SetMoveNormalizedTimeSpan(float num)
	{
		moveNormalizedTimeSpan = num;
	}
	public float GetMoveTimeSpan(bool bUseExternalLength, float externalLength)
	{
		if(bUseExternalLength)
		{
			// For example, an external length of 3 with a move span of 0.5 gives 1.5.
			return externalLength * moveNormalizedTimeSpan;
		}
		return animationLength * moveNormalizedTimeSpan;
	}
	public void SetNormalizedTimeSpan(float num)
	{
		normalizedTimeSpan = num;
	}
	public float GetNormalizedTimeSpan()
	{
		return normalizedTimeSpan;
	}
	public float GetTimeSpan(bool bUseExternalLength, float externalLength)
	{
		float timeSpan = normalizedTimeSpan;
		// Attack states use the finish time, which a cancel event may have shortened; other states
		// use the normalized span. For example, length 2 with finish 0.6 gives 1.2.
		if(IcAnimatorState.IsAtkState(eState))
		{
			timeSpan = normalizedOnFinishTime;
		}
		if(bUseExternalLength)
		{
			return externalLength * timeSpan;
		}
		return animationLength * timeSpan;
	}
	public void SetNormalizedOnHitTime(float num)
	{
		normalizedOnHitTime = num;
	}
	public float GetOnHitTime(bool bUseExternalLength, float externalLength)
	{
		if(bUseExternalLength)
		{
			return externalLength * normalizedOnHitTime;;
		}
		return animationLength * normalizedOnHitTime;
	}
	public void SetNormalizedOnFinishTime(float num)
	{
		normalizedOnFinishTime = num;
	}
	public float GetTransitionTimeSpan(eAnimatorState eState, bool bUseExternalLength, float externalLength)
	{
		float time = 0;
		// A target state with no recorded transition gives 0.
		transitionsTo.TryGetValue(eState, out time);
		if(bUseExternalLength)
		{
			return externalLength * time;
		}
		return animationLength * time;
	}
	public void ProcessOnHitEventData(int modelId, string modelName)
	{
		// Only attack and skill states get hit indexes 0, 1, 2 and so on, in list order. hitCount
		// is never reset, so a second call continues counting from the previous total.
		if(IcAnimatorState.IsAtkState(eState) || IcAnimatorState.IsSklState(eState))
		{
			if(events == null)
			{
				return;
			}
			for(int i = 0;i < events.Count;i++)
			{
				IcAnimatorTimerEvent e = events[i];
				if(e == null)
				{
					continue;
				}
				if(e.eventType == (int)eAnimatorTimerEventType.atOnHit)
				{
					e.hitIndex = hitCount;
					hitCount++;
				}
			}
		}
	}
}
public class IcAnimatorInfoEntry
{
	public string modelName;
	public int state;
	public string motionName;
	public float animationClipLength;
	public float speed;
	public Dictionary<string, float> transitionsToTime = new Dictionary<string, float>();
}
public class IcAnimatorInfo
{
	public Dictionary<string, IcAnimatorModelInfo> animators;
	public IcAnimatorModelInfo GetAnimatorModelInfo(string modelName, bool bCreate)
	{
		if(animators == null)
		{
			return null;
		}
		IcAnimatorModelInfo modelInfo = null;
		// TryGetValue throws if modelName is null.
		if(!animators.TryGetValue(modelName, out modelInfo) && bCreate)
		{
			modelInfo = new IcAnimatorModelInfo();
			modelInfo.modelName = modelName;
			animators.Add(modelName, modelInfo);
		}
		return modelInfo;
	}
}
public class IcAnimatorModelInfo
{
	public string modelName;
	public List<IcAnimatorInfoEntry> states = new List<IcAnimatorInfoEntry>();
	/// <summary>
	/// transitionsTo here maps each state to its clip length, not to a transition time, and a
	/// repeated state makes Add throw.
	/// </summary>
	public IcRuntimeAnimatorControllerInfo GetRuntimeAnimatorControllerInfo()
	{
		IcRuntimeAnimatorControllerInfo info = new IcRuntimeAnimatorControllerInfo();
		info.assetPath = modelName;
		foreach(IcAnimatorInfoEntry state in states)
		{
			if(state != null)
			{
				info.transitionsTo.Add((eAnimatorState)state.state, state.animationClipLength);
			}
		}
		return info;
	}
}
public class IcNpcListData
{
	public IcRoleInfo role;
	public Vector3 position;
}
public class IcPlayerName
{
	public string lastname = null;
	public string firstname = null;
}
public class IcNPCDialog
{
    public int iId;
    public string iDialog;
    public int iMusicCount;
    public List<string> iMusicList;
}
public class IcGradeGuild
{
    public int iLvl;
    public int iPanel;
    public string iName;
    public int iChildIndex;
    public int iCount;
    public int[] iContents;
}
public class IcButtonGuide
{
    public int m_iLvl;
    public int m_iGuideId;
    public int m_iButtonIndex;
    public bool m_iShow;
    public IcButtonGuide()
    {
      m_iLvl = 0;
      m_iGuideId = 0;
      m_iButtonIndex = 0;
      m_iShow = false;
    }
}
public class stServantFubenInfo
{
    public int m_itypeid;
    public int m_ilvl;
    public int m_iMoney;
    public stServantFubenInfo()
    {

    }
    /// <summary>
    /// Copies the three arguments into the fields; the other Readdata methods below work the same
    /// way for their own fields.
    /// </summary>
    public void Readdata(int itypeid, int ilvl, int iMoney)
    {
        m_itypeid = itypeid;
        m_ilvl = ilvl;
        m_iMoney = iMoney;
    }
}
public class stHongBaoInfo
{
  public int m_iRoleDataId;
  public int m_iTypeId;
  public string m_strName;
  public string m_strGuildName;
  public int m_iNum;
  public stHongBaoInfo()
  {
  
  }
  public void Readdata(int iRoleDataId, int iTypeId, string strName, string strGuildName, int iNum)
  {
      m_iRoleDataId = iRoleDataId;
      m_iTypeId = iTypeId;
      m_strName = strName;
      m_strGuildName = strGuildName;
      m_iNum = iNum;

  }



}
public class stSpecialHongBaoInfo
{
    public int m_iHBId;
    public int m_iBalance;
    public int m_iMoneyDan;
    public string m_hostname;
    public int m_iOpenHistory;
    public int m_iShenyuTime;
    public stSpecialHongBaoInfo()
    {

    }
    public void Readdata(int iHBId, int iBalance, int iMoneyDan, string hostname, int iOpenHistory, int iShenyuTime)
    {
        m_iHBId = iHBId;
        m_iBalance = iBalance;
        m_iMoneyDan = iMoneyDan;
        m_hostname = hostname;
        m_iOpenHistory = iOpenHistory;
        m_iShenyuTime = iShenyuTime;
   }





}
public class stGuildHongbaoInfo
{
  public int m_iGeShu;
  public int m_iBalance;
  public stGuildHongbaoInfo()
  {

  }

  public void Readdata(int iGeShu, int iBalance)
  {
      m_iGeShu = iGeShu;
      m_iBalance = iBalance;


  }







}
public class stHongBaoMaster
{
    public int m_iId;
    public string m_strHostName;
    public int m_HongBao_BeGetCount;
    public int m_NowHongBao_BeGetCount;
    public int m_ihosttypeid;
    public stHongBaoMaster()
    {

    }
 
    public void Readdata(int iid, string strHostName, int HongBao_BeGetCount, int NowHongBao_BeGetCount, int ihosttypeid)
    {
        m_iId = iid;
        m_strHostName = strHostName;
        m_HongBao_BeGetCount = HongBao_BeGetCount;
        m_NowHongBao_BeGetCount = NowHongBao_BeGetCount;
        m_ihosttypeid = ihosttypeid;


    }




}
public class stRoleEffectData
{
    public int deathEffectId;
    public eActorNode actorNode;
    public bool bFollow;
}
