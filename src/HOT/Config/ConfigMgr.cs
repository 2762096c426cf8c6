/*
 * Holds the design config tables, each loaded from a named CSV into a dictionary by CsvHelper. All
 * tables are keyed by int id except modeltex, which is keyed by string. Init must run before any
 * lookup: until then every table field is null. The static Instance is how other code, such as
 * BuffManager, reaches these tables. The Get…Infos methods hand out the loaded dictionaries
 * themselves, while the Get… methods fetch a single row by key through CsvHelper.GetCfg.
 */
using UnityEngine;
using System.Collections.Generic;
using HOT.Battle;
using System.Security.Cryptography;

        namespace HOT.Config
        {
            //策划配置表管理
            public class ConfigMgr
            {
                /// <summary>
                /// 兵型表
                /// </summary>
                private Dictionary<int, ArmyInfo> ArmyInfoDic = null;
                /// <summary>
                /// 战斗表
                /// </summary>
                private Dictionary<int, FightInfo> FightInfoDic = null;
                /// <summary>
                /// 门面表
                /// </summary>
                private Dictionary<int, FacadeInfo> FacadeInfoDic = null;
                /// <summary>
                /// 地形表
                /// </summary>
                private Dictionary<int, TerrainInfo> TerrainInfoDic = null;
                /// <summary>
                /// 语言表
                /// </summary>
                private Dictionary<int, LanguageInfo> LanguageInfoDic = null;
                /// <summary>
                /// 互斥表
                /// </summary>
                private Dictionary<int, MutexInfo> MutexInfoDic = null;
                /// <summary>
                /// 资源表
                /// </summary>
                private Dictionary<string, ModeltexInfo> ModeltexInfoDic = null;
                /// <summary>
                /// Buff表
                /// </summary>
                private Dictionary<int, BuffInfo> BuffInfoDic = null;
                /// <summary>
                /// 怒气技表
                /// </summary>
                private Dictionary<int, AngerInfo> AngerInfoDic = null;
                /// <summary>
                /// 关卡表
                /// </summary>
                private Dictionary<int, LevelInfo> LevelInfoDic = null;
                /// <summary>
                /// 分队表
                /// </summary>
                private Dictionary<int, GroupInfo> GroupInfoDic = null;
                /// <summary>
                /// 兵种表
                /// </summary>
                private Dictionary<int, ArmyTypeInfo> ArmyTypeInfoDic = null;
                /// <summary>
                /// Tactics
                /// </summary>
                private Dictionary<int, TacticsInfo> TacticsInfoDic = null;
                /// <summary>
                /// 单例
                /// </summary>
                public static ConfigMgr Instance = null;

                /// <summary>
                /// Each of these returns the table field directly, so it is null before Init, and
                /// callers share the same dictionary object rather than a copy.
                /// </summary>
                public Dictionary<int, ArmyInfo> GetArmyInfos()
                {
                    return ArmyInfoDic;
                }
                public Dictionary<int, FightInfo> GetFightInfos()
                {
                    return FightInfoDic;
                }
                public Dictionary<int, FacadeInfo> GetFacadeInfos()
                {
                    return FacadeInfoDic;
                }
                public Dictionary<int, TerrainInfo> GetTerrainInfos()
                {
                    return TerrainInfoDic;
                }
                public Dictionary<int, LanguageInfo> GetLanguageInfos()
                {
                    return LanguageInfoDic;
                }
                public Dictionary<int, MutexInfo> GetMutexInfos()
                {
                    return MutexInfoDic;
                }
                /// <summary>
                /// The one table whose keys are strings.
                /// </summary>
                public Dictionary<string, ModeltexInfo> GetModeltexInfos()
                {
                    return ModeltexInfoDic;
                }
                public Dictionary<int, BuffInfo> GetBuffInfos()
                {
                    return BuffInfoDic;
                }
                public Dictionary<int, AngerInfo> GetAngerInfos()
                {
                    return AngerInfoDic;
                }
                public Dictionary<int, LevelInfo> GetLevelInfos()
                {
                    return LevelInfoDic;
                }
                public Dictionary<int, GroupInfo> GetGroupInfos()
                {
                    return GroupInfoDic;
                }
                public Dictionary<int, ArmyTypeInfo> GetArmyTypeInfos()
                {
                    return ArmyTypeInfoDic;
                }
                public Dictionary<int, TacticsInfo> GetTacticsInfos()
                {
                    return TacticsInfoDic;
                }

                /// <summary>
                /// Single-row lookups pass the key and the table to CsvHelper.GetCfg, so their
                /// behaviour for a missing key is whatever GetCfg does.
                /// </summary>
                public ArmyInfo GetArmy(int key)
                {
                    return CsvHelper.GetCfg<ArmyInfo>(key, ArmyInfoDic);
                }
                public FightInfo GetFight(int key)
                {
                    return CsvHelper.GetCfg<FightInfo>(key, FightInfoDic);
                }
                public FacadeInfo GetFacade(int key)
                {
                    return CsvHelper.GetCfg<FacadeInfo>(key, FacadeInfoDic);
                }
                public TerrainInfo GetTerrain(int key)
                {
                    return CsvHelper.GetCfg<TerrainInfo>(key, TerrainInfoDic);
                }
                public LanguageInfo GetLanguage(int key)
                {
                    return CsvHelper.GetCfg<LanguageInfo>(key, LanguageInfoDic);
                }
                public MutexInfo GetMutex(int key)
                {
                    return CsvHelper.GetCfg<MutexInfo>(key, MutexInfoDic);
                }
                /// <summary>
                /// String-keyed lookup, matching the modeltex table.
                /// </summary>
                public ModeltexInfo GetModeltex(string key)
                {
                    return CsvHelper.GetCfg<ModeltexInfo>(key, ModeltexInfoDic);
                }
                /// <summary>
                /// BuffManager calls this when creating buffs and when checking trigger times. A
                /// null result there means no buff is added.
                /// </summary>
                public BuffInfo GetBuff(int key)
                {
                    return CsvHelper.GetCfg<BuffInfo>(key, BuffInfoDic);
                }
                public AngerInfo GetAnger(int key)
                {
                    return CsvHelper.GetCfg<AngerInfo>(key, AngerInfoDic);
                }
                public LevelInfo GetLevel(int key)
                {
                    return CsvHelper.GetCfg<LevelInfo>(key, LevelInfoDic);
                }
                public GroupInfo GetGroup(int key)
                {
                    return CsvHelper.GetCfg<GroupInfo>(key, GroupInfoDic);
                }
                public ArmyTypeInfo GetArmyType(int key)
                {
                    return CsvHelper.GetCfg<ArmyTypeInfo>(key, ArmyTypeInfoDic);
                }
                public TacticsInfo GetTactics(int key)
                {
                    return CsvHelper.GetCfg<TacticsInfo>(key, TacticsInfoDic);
                }

                //------------------------
                public void Init()
                {
                    // Each assignment replaces the whole table, so calling Init again rereads
                    // every CSV and drops references to the old dictionaries.
                    ArmyInfoDic = CsvHelper.ReadIntCsv<ArmyInfo>("army");
                    FightInfoDic = CsvHelper.ReadIntCsv<FightInfo>("fight");
                    FacadeInfoDic = CsvHelper.ReadIntCsv<FacadeInfo>("facade");
                    TerrainInfoDic = CsvHelper.ReadIntCsv<TerrainInfo>("terrain");
                    LanguageInfoDic = CsvHelper.ReadIntCsv<LanguageInfo>("language");
                    MutexInfoDic = CsvHelper.ReadIntCsv<MutexInfo>("mutex");
                    // The only table read with ReadStringCsv, giving the string keys used by
                    // GetModeltex.
                    ModeltexInfoDic = CsvHelper.ReadStringCsv<ModeltexInfo>("modeltex", null);
                    // Buff rows supply id, effect_type, effect_value, round_count and time, which
                    // the buff system reads on every lookup.
                    BuffInfoDic = CsvHelper.ReadIntCsv<BuffInfo>("buff");
                    AngerInfoDic = CsvHelper.ReadIntCsv<AngerInfo>("anger");
                    LevelInfoDic = CsvHelper.ReadIntCsv<LevelInfo>("level");
                    GroupInfoDic = CsvHelper.ReadIntCsv<GroupInfo>("group");
                    ArmyTypeInfoDic = CsvHelper.ReadIntCsv<ArmyTypeInfo>("army_type");
                    // Tables are loaded one after another. Their order does not matter here, since
                    // each call depends only on its own file name.
                    TacticsInfoDic = CsvHelper.ReadIntCsv<TacticsInfo>("tactics");
                }
            }
        }
