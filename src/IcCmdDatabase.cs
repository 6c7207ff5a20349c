/*
 * Lazily created singleton that hands out IcCommand objects, either registered in memory through
 * InsertCmd or parsed from a CSV resource named after the command id. Load parses into m_command,
 * which also serves as a one-entry cache for GetCommand, while QueryCmd reparses the file each
 * time for ids that were not inserted. Both lookups give inserted commands priority over files.
 */
using System.Collections.Generic;

public class IcCmdDatabase
{


    private static IcCmdDatabase mInstance = null;

    public static IcCmdDatabase instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new IcCmdDatabase();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Commands registered with InsertCmd, keyed by id.
    /// </summary>
    private Dictionary<int, IcCommand> commands = new Dictionary<int, IcCommand>();

    /// <summary>
    /// Command built by the latest Load call; each Load that reads a header replaces it.
    /// </summary>
    IcCommand m_command = null;

    /// <summary>
    /// Returns an inserted command when one exists; otherwise always reloads from the file, unlike
    /// GetCommand, which returns the cached command when its id matches.
    /// </summary>
    public IcCommand QueryCmd(int iCmdId)
    {
        IcCommand inserted;
        if (commands.TryGetValue(iCmdId, out inserted))
        {
            return inserted;
        }

        string szPathName = string.Format("otherdata/attrres/cmd/{0}", iCmdId);

        // Each successful call builds a new IcCommand, so callers get a different instance than
        // earlier calls did.
        if (Load(szPathName) && m_command != null)
        {
            return m_command;
        }

        return null;
    }


    public IcCommand GetCommand(int iCmdId)
    {
        IcCommand inserted;
        if (commands.TryGetValue(iCmdId, out inserted))
        {
            return inserted;
        }

        // Cache hit only when the last parsed command has the same id; e.g. calling GetCommand(5)
        // twice in a row parses the file once.
        if (m_command != null&&m_command.m_iCmdId==iCmdId)
        {
            return m_command;
        }

        string  szPathName = string.Format("otherdata/attrres/cmd/{0}", iCmdId);

        if (Load(szPathName) && m_command != null)
        {
            return m_command;
        }

        return null;
    }

    public bool InsertCmd(int cmdId, IcCommand cmd)
    {
        // Negative ids are rejected before any lookup.
        if (cmdId < 0)
        {
            IcLog.LogError(string.Format("command id less than zero! id = {0}", cmdId));
            return false;
        }

        // QueryCmd checks the commands dictionary and then the data files, so both inserted and
        // file-based commands are detected here.
        if (QueryCmd(cmdId) != null)
        {
            IcLog.LogError(string.Format("command id already exists! id = {0}", cmdId));
            return false;
        }

        // Reached only when neither the dictionary nor a file yields the id; when a file does load
        // during the check, m_command is replaced as a side effect.
        commands.Add(cmdId, cmd);

        return true;
    }

    public bool Load(string fileName)
    {

        IcCSVFile mcsv = CGameWorld.GetResources().GetCSVFile(fileName);
        if (mcsv == null)
            return false;

        // Expected layout: the keyword marker, then the statement count on the same line, the
        // command id at the start of the next line, and one row per statement holding a semantic
        // integer and seven string parameters.
        if (mcsv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD) == false)
            return false;
        int iCout=0;
        if (mcsv.TextGetInt(out iCout, IcCSVFile.NEXTWORD) == false)
            return false;
        int iId;
        if (mcsv.TextGetInt(out iId, IcCSVFile.NEXTLINE) == false)
            return false;
        m_command = new IcCommand();
        m_command.m_iCmdId = iId;
        int nIntegerValue;
        string pchValue;

        int t = 0;
        // A count of zero skips the loop and returns true with a command that has no statements.
        for (; t < iCout; t++)
        {
            if (mcsv.TextGetInt(out nIntegerValue, IcCSVFile.NEXTWORD) == false)
                return false;

            IcStatement semantic = new IcStatement();
            // The integer is cast straight to the enum without a range check.
            semantic.semantic = (IcStatement.Semantic)nIntegerValue;
            for (int i = 0; i < 7; i++)
            {
                if ( mcsv.TextGetString(out pchValue, IcCSVFile.NEXTWORD) == false)
                    return false;
                semantic.parameter[i] = pchValue;

            }
            // Parse parameters

            if (!semantic.Parse())
            {
                IcLog.LogError(string.Format("Statement parameter parse error, cmdId = {0}", fileName));
                return false;
            }
            // Append statement
            m_command.AddStatement(semantic);

            // Skips the rest of the row so the next statement is read from a new line.
            mcsv.NextLine();

        }
        if (t == iCout)
            return true;
        else
            return false;
    }
}
