/*
 * Holds one quiz question with its id, timeout and answers, parsed from text split on '?'.
 */
using System;
using System.Collections.Generic;

public class stShijieTiMu
{
	/// <summary>
	/// Text without '?' changes nothing. Answers are appended to the existing list without clearing
	/// it.
	/// </summary>
	public void GetTimuAndAllAnswer(string str)
	{
		if (str.Contains("?"))
		{
			string[] parts = str.Split(new char[]
			{
				'?'
			});
			for (int i = 0; i < parts.Length; i++)
			{
				// Only parts 1 to 5 become answers, and empty parts are skipped. For example,
				// "Q?A?B?" gives question "Q" and answers "A" and "B".
				if (i <= 5)
				{
					if (i == 0)
					{
						this.m_iTimuStr = parts[0];
					}
					else if (parts[i] != string.Empty)
					{
						parts[i].Replace("?", string.Empty);
						this.m_AnswerStr.Add(parts[i]);
					}
				}
			}
		}
	}

	/// <summary>
	/// Only stores the id and timeout given.
	/// </summary>
	public void GetInfo(int itimiid, int iOverTime)
	{
		this.m_TimuId = itimiid;
		this.m_iOverTime = iOverTime;
	}

	public int m_TimuId;

	public string m_iTimuStr;

	public int m_iOverTime;

	public int m_MaxAnswer;

	public List<string> m_AnswerStr = new List<string>();
}
