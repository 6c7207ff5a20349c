/*
 * Keeps a list of server entries (name, IP, port, id, flag, area, recommend flag) read from a CSV
 * resource, and answers lookups on it by id or IP. InitServerList clears the list, finds a
 * keyword, reads a count and an account type, then reads seven fields for each row. It must run
 * before any lookup, because every lookup scans m_account in order and returns the first match.
 * When the current config's inner copy number reaches IcUpdateAssistant.m_iShenHeVer, it sets
 * CGameWorld.m_bSDKReview and reads a single entry.
 */
using System.Collections.Generic;
using UnityEngine;

/**
用于管理username和password
*/
public class AccountData
{
    public
    string servername = null;
    
    public
    string username = null;
    
    public
    string password = null;
    
    public
    string serverIp = null;
    
    public
    int serverPort = 0;
    
    public
    int Id = 0;

    public int flag = 0;

    public int iArea = 0;

    public int iTuiJian =  0;
}

public class AccountManager
{
    /// <summary>
    /// Only InitServerList fills this list, and it clears it first. File order is kept, so a
    /// duplicate id or IP is hidden behind the earlier entry with the same value.
    /// </summary>
    public  List<AccountData>   m_account   = new List<AccountData>();
    
    /// <summary>
    /// Builds a new list of the entries whose iTuiJian is exactly 1. Any other value is left out,
    /// and the result is empty when nothing matches.
    /// </summary>
    public  List<AccountData> GetTuiJianAccount ()
    {
        List<AccountData> dataList = new List<AccountData>();
        for (int i = 0; i < m_account.Count; i++)
        {
            if (m_account[i].iTuiJian == 1)
            {
                dataList.Add(m_account[i]);
            }
        }

        return dataList;
    }

    /// <summary>
    /// Compares IPs with plain string equality. When nothing matches, flag stays 0 and the result
    /// is an empty string.
    /// </summary>
    public string GetServerNameByserverIp(string ip, out int flag)
    {
        flag = 0;
        for (int i = 0; i < m_account.Count; ++i)
        {
            if (m_account[i].serverIp == ip)
            {
                flag = m_account[i].flag;
                return m_account[i].servername;
            }
        }
        
        return string.Empty;
    }	    
    
    /// <summary>
    /// Same search as the IP version, but matched on Id, with the same empty-string and zero-flag
    /// result on a miss.
    /// </summary>
    public string GetServerNameByserverId(int id, out int flag)
    {
        flag = 0;
        for (int i = 0; i < m_account.Count; ++i)
        {
            if (m_account[i].Id == id)
            {
                flag = m_account[i].flag;
                return m_account[i].servername;
            }
        }
        
        return string.Empty;
    }	
    /// <summary>
    /// Returns the stored object itself, so a caller's changes show up in m_account. Returns null
    /// when no entry matches.
    /// </summary>
    public AccountData GetAccountDataByServerId(int iId )
    {
        for ( int i = 0; i < m_account.Count; ++i )
        {
            if ( m_account[i].Id == iId )
            {
                return m_account[i];
            }
        }
        return null;
    }

    /// <summary>
    /// A miss returns an empty string, which looks the same as an entry whose stored IP is empty.
    /// </summary>
    public string GetServerIpByserverId(int id)
    {
        for (int i = 0; i < m_account.Count; ++i)
        {
            if (m_account[i].Id == id)
            {
                return m_account[i].serverIp;
            }
        }
        
        return string.Empty;
    }
    
    /// <summary>
    /// An id of 0 or less picks the last entry, and so does an id that is not found. For example,
    /// with 3 entries and id 99 it returns index 2. Only an empty list gives null, with iNowIndex
    /// left at 0.
    /// </summary>
    public AccountData GetDataByServerId(int id, out int iNowIndex )
    {
        iNowIndex = 0;
        if (id <= 0 && m_account.Count  > 0 )
        {
            iNowIndex = m_account.Count - 1;
            return m_account[m_account.Count -1];
        }
        for (int i = 0; i < m_account.Count; ++i)
        {
            if (m_account[i].Id == id)
            {
                iNowIndex = i;
                return m_account[i];
            }
        }

        if(m_account.Count  > 0 )
        {
            iNowIndex = m_account.Count - 1;
            return m_account[m_account.Count -1];
        }
        
        return null;
    }
    
    public bool InitServerList ( string fileName ,bool bIsData = false)
    {
        // The list is cleared before anything is read, so a parse that fails midway leaves behind
        // the rows added before the failure.
        m_account.Clear();

        IcCSVFile file = null;
            
        if ( bIsData)
        {
            file = CGameWorld.GetResources().GetCSVAsset(fileName);
        }
        else
        {
            file = CGameWorld.GetResources().GetCSVFile(fileName, false);
        }

        CConfig nowConfig = CGameWorld.GetGameConfig().GetCurConfig();
        if (nowConfig == null)
        {
            return false;
        }
            
        if (null == file )
        {
            return false;
        }

        // Each read below returns false at the first value that cannot be read.
        if(!file.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD) )
        {
            return false;
        }
        
        int serverNumber = 0;
        
        if(!file.TextGetInt(out serverNumber, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        
        // 账号类型
        int iAccountType = 0;
        if(!file.TextGetInt(out iAccountType, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int inubmer = IcUpdateAssistant.m_iShenHeVer;
        
        // In this case the count is forced to 1 and NextLine is not called, so the single entry is
        // read from the words that follow the header. Otherwise the cursor moves to the next line
        // first.
        if (nowConfig.m_iInnerCopy >= inubmer)
        {
            CGameWorld.m_bSDKReview = true;
            serverNumber = 1;
        }
        else if (nowConfig.m_iInnerCopy < inubmer)
        {
            file.NextLine();
        }
        else
        {
            return false;
        }
        
        int tmp = 0;
        string strTemp = string.Empty;
        AccountData data = null;
        
        // Each row is read in the order name, IP, port, id, flag, area, recommend flag, and
        // NextLine then moves past the rest of the row.
        for (int i = 0; i < serverNumber; i++)
        {                
            data = new AccountData();
            
            if (!file.TextGetString(out strTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.servername = strTemp;
            
            if(!file.TextGetString(out strTemp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.serverIp = strTemp;
            
            if(!file.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.serverPort = tmp;
            
            if(!file.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.Id = tmp;

            if(!file.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.flag = tmp;

            if(!file.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.iArea = tmp;

            if(!file.TextGetInt(out tmp, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            data.iTuiJian = tmp;
            // A row is added only after all seven fields have been read, so a partly read row is
            // never stored.
            m_account.Add(data);

            file.NextLine();
        }
        
        return true;
    }
}
