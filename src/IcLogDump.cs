using System.IO;
using System.Text;

/// <summary>
/// Text collected for a log file and written to it on Flush.
/// </summary>
public class IcLogDump
{
    private string m_file;
    private StringBuilder m_text = new StringBuilder();

    public static IcLogDump Create(string file)
    {
        IcLogDump dump = new IcLogDump();
        dump.m_file = file;
        return dump;
    }

    public void AppendLine(string line)
    {
        m_text.AppendLine(line);
    }

    public void AppendLines(int count)
    {
        for (int i = 0; i < count; i++)
            m_text.AppendLine();
    }

    /// <summary>
    /// Writes the collected text, after what the file holds with bAppend, and starts anew.
    /// </summary>
    public void Flush(bool bAppend)
    {
        string dir = Path.GetDirectoryName(m_file);
        if (!string.IsNullOrEmpty(dir))
            Directory.CreateDirectory(dir);
        if (bAppend)
            File.AppendAllText(m_file, m_text.ToString());
        else
            File.WriteAllText(m_file, m_text.ToString());
        m_text.Length = 0;
    }
}
