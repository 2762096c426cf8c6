using HexCore;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HOT.Data
{
    ///<summary>
    ///基础地图信息（编辑格式）
    /// </summary>
    public class WorldMap
    {
        /// <summary>
        /// Shared instance created at type load; InitData must run before map is used.
        /// </summary>
        public static WorldMap Instance = new WorldMap();

        public HexMap map;
        public Dictionary<CellPos, eFortressType> DicFortress;

        public WorldMap()
        {
            DicFortress = new Dictionary<CellPos, eFortressType>();
        }

        public void InitData()
        {
            //从本地载入地图数据
            var data = PlayerPrefs.GetString("worldmap", string.Empty);

            // With no saved map, map stays as it was and the empty fortress table is kept.
            if (string.IsNullOrEmpty(data))
            {
                return;
            }
            map = HexMapManager.Instance.CreateMapFromJson(data, false);

            DicFortress = null;
            // If ExtraData holds JSON null, DicFortress ends up null. Each key is a cell's JSON string.
            DicFortress = JsonConvert.DeserializeObject<Dictionary<string, eFortressType>>(map.ExtraData)
                ?.ToDictionary(p => JsonConvert.DeserializeObject<CellPos>(p.Key), p => p.Value);
        }
        /// <summary>
        /// 保存地图数据
        /// </summary>
        public void SaveData()
        {
            // Fortresses are stored inside the map's ExtraData so one preference key holds the
            // whole world map. CellPos has no string form of its own, so each key is stored as
            // its JSON string.
            map.ExtraData = JsonConvert.SerializeObject(DicFortress?.ToDictionary(p => JsonConvert.SerializeObject(p.Key), p => p.Value));
            var data = HexMapManager.Instance.SaveMapToJson(map);
            PlayerPrefs.SetString("worldmap", data);
            PlayerPrefs.Save();
        }
    }
}
