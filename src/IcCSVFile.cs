using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Reader of the comma-separated text tables. The text is split into lines of words (a word in
/// double quotes may hold commas, "" stands for a quote); empty lines are skipped. Reading goes
/// word by word from a cursor: NEXTWORD moves to the next word of the line, NEXTLINE to the first
/// word of the next line. A read past the last word of a line fails until NextLine is called.
/// </summary>
public class IcCSVFile
{
    public const int NEXTWORD = 0;
    public const int NEXTLINE = 1;

    private List<string[]> m_lines = new List<string[]>();
    private int m_iLine = 0;
    private int m_iWord = 0;

    public IcCSVFile(string text)
    {
        if (string.IsNullOrEmpty(text))
            return;

        string[] lines = text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].TrimEnd('\r');
            if (line.Trim().Length == 0)
                continue;
            m_lines.Add(SplitLine(line));
        }
    }

    private static string[] SplitLine(string line)
    {
        List<string> words = new List<string>();
        StringBuilder word = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (quoted)
            {
                if (c == '"')
                {
                    if (i + 1 < line.Length && line[i + 1] == '"')
                    {
                        word.Append('"');
                        i++;
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else
                {
                    word.Append(c);
                }
            }
            else if (c == '"')
            {
                quoted = true;
            }
            else if (c == ',')
            {
                words.Add(word.ToString().Trim());
                word.Length = 0;
            }
            else
            {
                word.Append(c);
            }
        }
        words.Add(word.ToString().Trim());
        return words.ToArray();
    }

    private void Move(int next)
    {
        if (next == NEXTLINE)
            NextLine();
        else
            m_iWord++;
    }

    private bool GetWord(out string word, int next)
    {
        word = null;
        if (m_iLine >= m_lines.Count || m_iWord >= m_lines[m_iLine].Length)
            return false;
        word = m_lines[m_iLine][m_iWord];
        Move(next);
        return true;
    }

    public void NextLine()
    {
        if (m_iLine < m_lines.Count)
            m_iLine++;
        m_iWord = 0;
    }

    /// <summary>
    /// Looks for the keyword from the cursor on, over line ends; the cursor is left after it.
    /// </summary>
    public bool SkipToKeyWord(string keyWord, int next = NEXTWORD)
    {
        for (int line = m_iLine; line < m_lines.Count; line++)
        {
            string[] words = m_lines[line];
            for (int word = (line == m_iLine ? m_iWord : 0); word < words.Length; word++)
            {
                if (words[word] == keyWord)
                {
                    m_iLine = line;
                    m_iWord = word;
                    Move(next);
                    return true;
                }
            }
        }
        return false;
    }

    public bool TextGetString(out string value, int next = NEXTWORD)
    {
        return GetWord(out value, next);
    }

    public bool TextGetInt(out int value, int next = NEXTWORD)
    {
        value = 0;
        string word;
        if (!GetWord(out word, next))
            return false;
        return int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
    }

    public bool TextGetFloat(out float value, int next = NEXTWORD)
    {
        value = 0.0f;
        string word;
        if (!GetWord(out word, next))
            return false;
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }
}
