using System.Collections.Generic;
using System.IO;
using System.Text;
namespace HOT.Config
{
    /// <summary>
    /// Static lookups across the config tables. Some return a default when a row is missing; the
    /// others read fields from the row with no null check.
    /// </summary>
    public class InfoHelper
    {

        /// <summary>
        /// 两个互斥地形
        /// </summary>
        /// <returns><c>true</c>, if mutex was ised, <c>false</c> otherwise.</returns>
        /// <param name="m1">M1.</param>
        /// <param name="m2">M2.</param>
        public static bool IsMutex(int m1, int m2)
        {
            MutexInfo info = ConfigMgr.Instance.GetMutex(m1);
            // mutex_object is a list joined by "&"; with "&" added at both ends each entry,
            // a lone one too, matches only as a whole id. A terrain with no row has no mutex.
            return info != null && ("&" + info.mutex_object + "&").Contains("&" + m2 + "&");
        }

        /// <summary>
        /// 获取语言描述
        /// </summary>
        /// <returns>The language string.</returns>
        /// <param name="key">Key.</param>
        public static string GetLanguageStr(int key)
        {
            LanguageInfo info = ConfigMgr.Instance.GetLanguage(key);
            // A missing key gives an empty string, not null.
            return info != null ? info.Chinese_desc : string.Empty;
        }

        /// <summary>
        /// 地图文配战斗修正
        /// </summary>
        /// <returns>The fightamend.</returns>
        /// <param name="tid">Tid.</param>
        public static int Getbattle_amend(int tid)
        {
            // No null check: the terrain id must exist in the table.
            TerrainInfo info = ConfigMgr.Instance.GetTerrain(tid);
            return info.battle_amend;
        }

        /// <summary>
        ///地图文件 移动消耗
        /// </summary>
        /// <returns>The fightamend.</returns>
        /// <param name="tid">Tid.</param>
        public static int move_cost(int tid)
        {
            TerrainInfo info = ConfigMgr.Instance.GetTerrain(tid);
            return info.move_cost;
        }

        /// <summary>
        /// 获取门面信息
        /// </summary>
        /// <returns>门面信息.</returns>
        /// <param name="Armyid">兵种ID.</param>
        public static FacadeInfo GetFacadeInfo(int Armyid)
        {
            // Two lookups in a row; the army id must exist, and so must its facade_id.
            return ConfigMgr.Instance.GetFacade(ConfigMgr.Instance.GetArmy(Armyid).facade_id);
        }

        /// <summary>
        /// 获取战斗信息
        /// </summary>
        /// <returns>战斗信息.</returns>
        /// <param name="Armyid">兵种ID.</param>
        public static FightInfo GetFightInfo(int Armyid)
        {
            // The army id must exist; its fight_id picks the FightInfo row.
            return ConfigMgr.Instance.GetFight(ConfigMgr.Instance.GetArmy(Armyid).fight_id);
        }

        /// <summary>
        /// 获取关卡组
        /// </summary>
        /// <returns>The group levels.</returns>
        /// <param name="GroupID">Group I.</param>
        public static List<LevelInfo> GetGroupLevels(int GroupID)
        {
            // Scans every level, so the order of the result follows the dictionary's enumeration;
            // an unknown group gives an empty list.
            List<LevelInfo> result = new List<LevelInfo>();
            Dictionary<int, LevelInfo> infos = ConfigMgr.Instance.GetLevelInfos();
            foreach (KeyValuePair<int, LevelInfo> kvp in infos)
            {
                if (kvp.Value.group_id == GroupID)
                {
                    result.Add(kvp.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取一个关卡组的名字
        /// </summary>
        /// <returns>The group name.</returns>
        /// <param name="gid">Gid.</param>
        public static string GetGroupName(int gid)
        {
            GroupInfo info = ConfigMgr.Instance.GetGroup(gid);
            return info != null ? info.desc : string.Empty;
        }

        /// <summary>
        /// 获取关卡组ID
        /// </summary>
        /// <returns>The groupid.</returns>
        /// <param name="levelid">Levelid.</param>
        public static int GetGroupid(int levelid)
        {
            // The level id must exist, because the row is read without a null check.
            LevelInfo info = ConfigMgr.Instance.GetLevel(levelid);
            return info.group_id;
        }

        /// <summary>
        /// 获取关卡名称
        /// </summary>
        /// <returns>The level name.</returns>
        /// <param name="Levelid">Levelid.</param>
        public static string GetLevelName(int Levelid)
        {
            LevelInfo info = ConfigMgr.Instance.GetLevel(Levelid);
            return info != null ? info.name : string.Empty;
        }

        /// <summary>
        /// 根据兵种ID获取怒气技能信息
        /// </summary>
        /// <returns>The info by armyid.</returns>
        /// <param name="armyid">军队ID</param>
        public static AngerInfo GetAngerInfoByArmyID(int armyid)
        {
            // A missing army gives null here, but a missing skill row is left to GetAnger.
            ArmyInfo info = ConfigMgr.Instance.GetArmy(armyid);
            if (info == null)
            {
                return null;
            }
            return ConfigMgr.Instance.GetAnger(info.skill_id);
        }

        /// <summary>
        /// 获取克制的兵种
        /// </summary>
        /// <returns>The restrain type info.</returns>
        /// <param name="armyid">Armyid.</param>
        public static int GetRestrainTypeID(int armyid)
        {
            // Returns 0 when the army or its type is missing, so 0 must not be used as a real type
            // id.
            ArmyInfo info = ConfigMgr.Instance.GetArmy(armyid);
            if (info == null)
            {
                return 0;
            }
            ArmyTypeInfo typei = ConfigMgr.Instance.GetArmyType(info.army_type);
            return typei != null ? typei.restrain_type_id : 0;
        }

        /// <summary>
        /// 通过类型ID得到兵种名
        /// </summary>
        public static string GetArmyTypeName(int armytype)
        {
            ArmyTypeInfo typei = ConfigMgr.Instance.GetArmyType(armytype);
            return typei != null ? typei.type_name : string.Empty;
        }

        /// <summary>
        /// 读配置文件内容
        /// </summary>
        /// <returns>The cfg file.</returns>
        /// <param name="spath">File path.</param>
        public static string ReadCfgFile(string spath)
        {
            // A file that cannot be read gives an empty string; the bytes are decoded as UTF-8.
            byte[] by = ResourceMgr.Instance.ReadBytes(spath);
            if (by == null)
            {
                return string.Empty;
            }

            return Encoding.UTF8.GetString(by);
        }

        /// <summary>
        /// 通过兵种ID获取兵种类型
        /// </summary>
        /// <returns>The army type by i.</returns>
        /// <param name="armyid">armyid</param>
        public static int GetArmyTypeByID(int armyid)
        {
            ArmyInfo info = ConfigMgr.Instance.GetArmy(armyid);
            return info != null ? info.army_type : 0;
        }

        /// <summary>
        /// 将形如 "1&2&3" 的配置格式化为int型列表
        /// </summary>
        /// <returns>The cfg to int list.</returns>
        /// <param name="str">String.</param>
        public static List<int> CfgToIntList(string str)
        {
            List<int> list = new List<int>();

            // Split keeps empty parts, so "" or "1&&2" make int.Parse throw; every part has to be
            // an integer.
            string[] strs = str.Split(new string[] { "&" }, System.StringSplitOptions.None);
            for (int i = 0; i < strs.Length; ++i)
            {
                list.Add(int.Parse(strs[i]));
            }
            return list;
        }

        /// <summary>
        /// 将形如 "1&2&3" 的配置格式化为int型数组
        /// </summary>
        /// <returns>The cfg to int array.</returns>
        /// <param name="str">String.</param>
        public static int[] CfgToIntArray(string str)
        {
            List<int> list = CfgToIntList(str);
            return list.ToArray();
        }

        /// <summary>
        /// 将字符串中的序列化标记替换为实际的字符串
        /// </summary>
        /// <returns>The cfg values.</returns>
        /// <param name="sample">Sample.</param>
        /// <param name="value">Value.</param>
        public static string JoinCfgValues(string sample, string value)
        {
            // Placeholder {i} takes the i-th number: sample "{0}/{1}" with value "5&8" gives
            // "5/8". Placeholders with no matching number are left as they are.
            List<int> list = CfgToIntList(value);
            string tmp = sample;
            for (int i = 0; i < list.Count; ++i)
            {
                tmp = tmp.Replace("{" + i + "}", list[i].ToString());
            }
            return tmp;
        }

        /// <summary>
        /// 通过兵种ID得到类型名
        /// </summary>
        public static string GetArmyTypeNameByid(int armyid)
        {
            // Does the same as GetArmyTypeNameByType, starting from an army id.
            ArmyInfo info = ConfigMgr.Instance.GetArmy(armyid);
            return info != null ? GetArmyTypeNameByType(info.army_type) : string.Empty;
        }

        /// <summary>
        /// 通过类型ID得到类型名
        /// </summary>
        /// <returns>The army type name by type.</returns>
        public static string GetArmyTypeNameByType(int armytype)
        {
            ArmyTypeInfo typei = ConfigMgr.Instance.GetArmyType(armytype);
            return typei != null ? typei.type_name : string.Empty;
        }
    }
}
