/*
 * Keeps at most one active statistics run per eStatic kind, behind a singleton created on first
 * access. Start opens a new run and writes a start timestamp. Log and AddFight write to a run only
 * if it is already active. End writes an end timestamp, dumps the run and forgets it.
 */
using System.Collections.Generic;

using UnityEngine;

public class IcStatistics
{
    private Dictionary<eStatic, IcStatData> _statData = new Dictionary<eStatic, IcStatData>();
    //-------------------------------------------------
    private static IcStatistics _Instance ;
    public static IcStatistics Instance
    {
        get
        {
            if(IcStatistics._Instance == null)
            {
                IcStatistics._Instance = new IcStatistics();
            }

            return IcStatistics._Instance;
        }
    }

    //统计开始
    public IcStatData Start( eStatic eStat )
    {
        IcStatData data ;
        // An existing run of the same kind is removed without calling Dump, so its fight summary
        // is not written.
        if( _statData.TryGetValue( eStat, out data ) )
        {
            _statData.Remove( eStat );
        }

        data = IcStatData.Create( eStat );
        if( data != null
        &&  data.logDump != null )
        {
            data.logDump.AppendLine( string.Format( "开始统计: {0}", System.DateTime.Now.ToString( "yyyy/MM/dd HH:mm:ss" ) ) );
        }

        _statData.Add( eStat, data );

        return data ;
    }

    //统计
    public IcStatData Get( eStatic eStat, bool CreateIfNull = false )
    {
        IcStatData data ;
        if( _statData.TryGetValue( eStat, out data ) )
        {
            return data ;
        }
        
        // With CreateIfNull, the missing run is started, which also writes its start line.
        return CreateIfNull ? Start( eStat ) : null ;
    }

    //日志
    public void Log( eStatic eStat, string logStr, bool timeStamp = true )
    {
        // Get is called without creating a run, so logging to a kind that was not started does
        // nothing.
        var data = Get( eStat );

        if( data != null
        &&  data.logDump != null )
        {
            var str = logStr ;
            if( timeStamp )
            {
                // The timestamp includes ten-thousandths of a second, for example "[14:05:09:1234]
                // text".
                str = string.Format( "{0} {1}", System.DateTime.Now.ToString( "[HH:mm:ss:ffff]" ), logStr );
            }

            data.logDump.AppendLine( str ) ;
        }
    }

    //战斗
    public void AddFight( string casterName, string targetName, string skillName, int damage )
    {
        var stat = Get( eStatic.fight );

        if( stat != null )
        {
            stat.AddFight( casterName, targetName, skillName, damage );
        }
    }

    //统计结束
    public void End( eStatic eStat )
    {
        var data = Get( eStat );

        if( data != null )
        {
            if( data.logDump != null )
            {
                data.logDump.AppendLine( string.Format( "结束统计: {0}", System.DateTime.Now.ToString( "yyyy/MM/dd HH:mm:ss" ) ) );
            }
            data.Dump();

            // Because the run is removed after Dump, a later Get returns null until Start is
            // called again.
            _statData.Remove( eStat );
        }
    }

}
