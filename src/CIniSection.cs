/*
 * Holds one INI section's keys and values under its tag name.
 */
using UnityEngine;
using System.Collections.Generic;

public class  CIniSection
{
	public string tag;
	public Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
	public CIniSection(string name)
	{
			tag = name;
	}
	public void AddPair(string key, string val)
	{
		// The first value for a key is kept; a repeated key only logs an error.
		if(keyValuePairs.ContainsKey(key) == false)
			keyValuePairs.Add(key, val);
		else
			IcLog.LogError(string.Format("Ini section {0} already contains keyword {1}.", tag, key));
	}

	public string GetValue(string key)
	{
		string val;
		if(keyValuePairs.TryGetValue(key, out val))
			return val;
		// Missing keys return an empty string, so a missing key and an empty value look alike.
		return string.Empty;
	}
	
	public bool IsEmpty()
	{
		return keyValuePairs.Count == 0;
	}
};
