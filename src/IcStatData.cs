/*
 * Collects one run of statistics: four key/value stores for floats, ints, strings and bools, each
 * created on first use, plus a list of fight records and a log file opened at creation. Instances
 * come only from Create, which opens the file under Application.dataPath/GameLog/<date>/<stat
 * type>/<time>.txt. Dump writes a grouped fight summary when the stat type is fight, then flushes
 * the log. The key/value stores are only read back through the getters and are not written to the
 * file here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class IcStatData
{
    //统计数据
    private Dictionary<string, float> _float;
    private Dictionary<string, int> _int;
    private Dictionary<string, string> _string;
    private Dictionary<string, bool> _bool;
    //对战数据
    private List<FightData> _fight;
    //输出文件信息
    private IcLogDump _logDump;

    //---------------------------------------

    //构造
    private IcStatData( eStatic eStat )
    {
        statType = eStat ;
    }

    public IcLogDump logDump
    {
        get{ return _logDump ; }
    }

    /// <summary>
    /// Fixed at construction. Dump checks it to decide whether to write the fight summary.
    /// </summary>
    public eStatic statType
    {
        get ;
        private set ;
    }

    //静态接口
    //创建
    public static IcStatData Create( eStatic eStat )
    {
        IcStatData data = new IcStatData( eStat );

        string s_date = System.DateTime.Now.ToString( "yyyy-MM-dd" ) ;
        string s_time = System.DateTime.Now.ToString( "HH_mm_ss" ) ;
        string path = string.Format( "{0}/GameLog/{1}", Application.dataPath, s_date ) ;
        path = path + "/" + eStat.ToString() ;

        // For a fight run started at 14:05:09, the file is .../GameLog/<date>/fight/14_05_09.txt.
        string file = string.Format( "{0}/{1}.txt", path, s_time );
        //创建dump文件
        data._logDump = IcLogDump.Create( file );

        return data ;
    }
    //输出统计
    public void Dump()
    {
        if( _logDump != null )
        {
            if( statType == eStatic.fight
            &&  _fight  != null
            &&  _fight.Count > 0 )
            {
                _logDump.AppendLine( "统计结果:" );

                // Records are grouped by caster, target and skill, giving the count, sum, min, max
                // and average of the signed damage. Sorting by caster then target keeps each
                // pair's skills together, and because LINQ ordering is stable, skills within a
                // pair keep the order in which they first appeared.
                var gs = from p in _fight 
                    group p by new { casterName = p.casterName, targetName = p.targetName, skillName = p.skillName } into g 
                    select new { 
                        Key = g.Key, 
                        totalCount = g.Count(), 
                        totalDamage = g.Sum(p => p.damage), 
                        minDamage = g.Min(p => p.damage), 
                        maxDamage = g.Max(p => p.damage),
                        averageDmg = g.Average(p => p.damage) } 
                    into x
                    orderby x.Key.casterName, x.Key.targetName
                    select x;

                // These track the current caster/target pair and its running signed total, so a
                // per-pair total line can be written when the pair changes.
                var casterName = string.Empty;
                var targetName = string.Empty;

                var totalDmg   = 0f;

                foreach( var g in gs )
                {
                    //下个目标列出
                    var isSwitch = casterName != g.Key.casterName || targetName != g.Key.targetName;
                    // The first group always differs from the empty starting names, but its total
                    // is still 0, so nothing is written. A pair whose heals and damage sum to
                    // exactly 0 also gets no total line and no blank line.
                    if( isSwitch && totalDmg != 0 )
                    {
                        // A positive total is labelled as restored health and a negative one as
                        // damage dealt; only the magnitude is printed.
                        var d = totalDmg > 0 ? "恢复血量" : "造成伤害";
                        _logDump.AppendLine( string.Format( "【{0}】对【{1}】共{2}{3}", casterName, targetName, d, Mathf.Abs( totalDmg ) ) );
                        totalDmg = 0;

                        _logDump.AppendLines( 1 );
                    }

                    //列出技能相关统计
                    var avgDmg = Mathf.Abs( (float)g.averageDmg );
                    var miDmg  = Mathf.Abs( (float)g.minDamage );
                    var maDmg  = Mathf.Abs( (float)g.maxDamage );
                    var toDmg  = Mathf.Abs( (float)g.totalDamage );

                    var mi = Mathf.Min( miDmg, maDmg );
                    var ma = Mathf.Max( miDmg, maDmg );

                    // The label follows the sign of the average and is reused for all four
                    // figures.
                    var dmg = g.averageDmg > 0 ? "恢复血量" : "造成伤害";
                    var str = string.Format( "【{0}】对【{1}】使用【{2}】{3}次, 共计{4}{5}, 平均{6}{7}, 最小{8}{9}, 最大{10}{11}"
                    , g.Key.casterName, g.Key.targetName, g.Key.skillName, g.totalCount, dmg, toDmg, dmg, avgDmg, dmg, mi, dmg, ma );
                    _logDump.AppendLine( str );

                    casterName = g.Key.casterName;
                    targetName = g.Key.targetName;
                    // The running total is added after the group line is written, so the pair's
                    // total prints when the next pair begins or after the loop.
                    totalDmg   = totalDmg + g.totalDamage;
                }

                //输出累计
                if( totalDmg != 0 )
                {
                    var d = totalDmg > 0 ? "恢复血量" : "造成伤害";
                    _logDump.AppendLine( string.Format( "【{0}】对【{1}】共{2}{3}", casterName, targetName, d, Mathf.Abs( totalDmg ) ) );
                    totalDmg = 0;
                    
                    _logDump.AppendLines( 1 );
                }
            }



            // Flush runs whether or not a summary was written.
            _logDump.Flush( false );
        }
    }

    //---------------------------------------

    //float
    public void SetFloat( string key, float val )
    {
        // The dictionary is created on first use. After that, an existing key is overwritten and a
        // new key is added.
        if( _float == null )
        {
            _float = new Dictionary<string, float>();

            _float.Add( key, val );
        }
        else
        if( _float.ContainsKey( key ) )
        {
            _float[key] = val ;
        }
        else
        {
            _float.Add( key, val );
        }
    }

    public void AddFloat( string key, float add )
    {
        // A missing key starts at the added amount, as if from zero, so adding 2.5 twice to a new
        // key gives 5.
        if( _float == null )
        {
            _float = new Dictionary<string, float>();

            _float.Add( key, add );
        }
        else
        if( _float.ContainsKey( key ) )
        {
            _float[key] = _float[key] + add ;
        }
        else
        {
            _float.Add( key, add );
        }
    }

    public float GetFloat( string key, float defaultVal = 0f )
    {
        // defaultVal is returned both when nothing of this type was ever stored and when the key
        // is absent.
        if( _float == null ) return defaultVal ;

        float val ;
        if( _float.TryGetValue( key, out val ) ) return val ;

        return defaultVal ;
    }

    //int
    public void SetInt( string key, int val )
    {
        if( _int == null )
        {
            _int = new Dictionary<string, int>();

            _int.Add( key, val );
        }
        else
        if( _int.ContainsKey( key ) )
        {
            _int[key] = val ;
        }
        else
        {
            _int.Add( key, val );
        }
    }

    public void AddInt( string key, int add )
    {
        if( _int == null )
        {
            _int = new Dictionary<string, int>();

            _int.Add( key, add );
        }
        else
        if( _int.ContainsKey( key ) )
        {
            _int[key] = _int[key] + add ;
        }
        else
        {
            _int.Add( key, add );
        }
    }

    public int GetInt( string key, int defaultVal = 0 )
    {
        if( _int == null ) return defaultVal ;

        int val ;
        if( _int.TryGetValue( key, out val ) ) return val ;

        return defaultVal ;
    }

    public void SetBool( string key, bool val )
    {
        if( _bool == null )
        {
            _bool = new Dictionary<string, bool>();

            _bool.Add( key, val );
        }
        else
        if( _bool.ContainsKey( key ) )
        {
            _bool[key] = val ;
        }
        else
        {
            _bool.Add( key, val );
        }
    }

    public bool GetBool( string key, bool defaultVal = false )
    {
        if( _bool == null ) return defaultVal ;

        bool val ;
        if( _bool.TryGetValue( key, out val ) ) return val ;

        return defaultVal ;
    }

    //string
    public void SetString( string key, string val )
    {
        if( _string == null )
        {
            _string = new Dictionary<string, string>();

            _string.Add( key, val );
        }
        else
        if( _string.ContainsKey( key ) )
        {
            _string[key] = val ;
        }
        else
        {
            _string.Add( key, val );
        }
    }

    /// <summary>
    /// With the default of null, a missing key and a stored null look the same to callers.
    /// </summary>
    public string GetString( string key, string defaultVal = null )
    {
        if( _string == null ) return defaultVal ;

        string val ;
        if( _string.TryGetValue( key, out val ) ) return val ;

        return defaultVal ;
    }

    //增加对战统计
    public void AddFight( string casterName, string targetName, string skillName, int damage )
    {
        // Each record is kept separately with its sign; grouping happens only in Dump.
        var data = new FightData();
        data.casterName = casterName;
        data.targetName = targetName;
        data.skillName  = skillName;
        data.damage     = damage;

        if( _fight == null )
        {
            _fight = new List<FightData>();
        }

        _fight.Add( data );
    }
}
