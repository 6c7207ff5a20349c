/*
 * Parses INI text into named sections of key/value pairs, stored in the sections dictionary under
 * the bracketed name. Lines are split on newlines, trimmed, and cut at the first semicolon. A
 * bracket line opens a section, and later key=value lines are added to it. Any format error is
 * logged and stops parsing, leaving the sections read so far in place.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class IcIniFile {
		
	public Dictionary<string, CIniSection> sections = new Dictionary<string, CIniSection>();
	
	public IcIniFile(string text, string filePath)
	{
		if (!string.IsNullOrEmpty(text)) {

			string commentChar = ";";
			char[] whiteSpace = new char[] { ' ', '\r', '\t' };
			// Lines split only on newline, but the trim strips carriage returns, so CRLF text
			// parses the same.
			string[] lines = text.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
			CIniSection section = null;
			for (int i=0; i<lines.Length; i++) {
				string line = lines[i].TrimStart(whiteSpace).TrimEnd(whiteSpace);
				// The first semicolon starts a comment anywhere in the line, so a value can never
				// contain one.
				int commentIndex = line.IndexOf(commentChar);
				if (commentIndex != -1) {
					line = line.Remove (commentIndex).TrimEnd(whiteSpace);
				}
				if (string.IsNullOrEmpty (line))
					continue;
				if (line[0] == '[') {// AddSection
					int closingBrace = line.LastIndexOf(']');
					// Requiring the brace beyond index 1 skips an empty [] line without error; for
					// [main] closingBrace is 5 and the name is main.
					if (closingBrace > 1) {
						string fullSection = line.Substring (1, closingBrace - 1);
						if (line.Length > (closingBrace + 1)) {
							string followingString = line.Substring(closingBrace + 1);
							if (followingString.StartsWith(commentChar) == false) {
								string msg = string.Format("IniFile {0} format error : section [{1}] followed by string: {2}", filePath, fullSection, followingString);
								IcLog.LogError(msg);
								break;
							}
						}
						section = new CIniSection(fullSection);
						if (sections.ContainsKey(fullSection)) {
							string msg = string.Format("IniFile {0} format error : section [{1}] already exsists", filePath, fullSection);
							IcLog.LogError(msg);
							break;
						}
						sections.Add(fullSection, section);
					}
				}
				else if (i > 0) { // add a section pair.
							
					// Only the first equals sign splits, so a=b=c gives key a and value b=c.
					int assignmentIndex = line.IndexOf('=');
					if (assignmentIndex == -1) {
						string msg = string.Format("IniFile {0} format error: {1}", filePath, lines[i]);
						IcLog.LogError(msg);
						break;
					}
					string key = line.Substring(0, assignmentIndex);
					key = key.TrimStart(whiteSpace);
					key = key.TrimEnd(whiteSpace);
					string value = line.Substring(assignmentIndex + 1);
					value = value.TrimStart(whiteSpace);
					value = value.TrimEnd(whiteSpace);
					if (section != null) {
						section.AddPair(key, value);
					}
					else {
						string msg = string.Format("IniFile {0} parse error", filePath);
						IcLog.LogError(msg);
						break;
					}
				}
				else {
					string msg = string.Format( "IniFile {0} format error : unexpected string ({1}) was found before first section.", filePath, lines[0]);
					IcLog.LogError(msg);
					break;
				}
			}
		}
				
	}
	
	/// <summary>
	/// Returns null for an unknown section name.
	/// </summary>
	public CIniSection GetSection(string key)
	{
		CIniSection section = null;
		sections.TryGetValue(key, out section);
		return section;
	}
		
	/// <summary>
	/// Passing true also removes the section, so later lookups return null, though this call still
	/// returns it.
	/// </summary>
	public CIniSection GetSection(string key, bool bRemove)
	{
		CIniSection section = GetSection(key);
		if(bRemove)
			sections.Remove(key);
		return section;
	}

};
