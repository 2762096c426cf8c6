using HexCore;
using Newtonsoft.Json;
using System.Collections.Generic;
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
            // map is read on the next line, so this call is relied on to assign it.
            HexMapManager.Instance.CreateMapFromJson(data, false);

            DicFortress = null;
            // If ExtraData holds JSON null, DicFortress ends up null.
            DicFortress = JsonConvert.DeserializeObject<Dictionary<CellPos, eFortressType>>(map.ExtraData);
        }
        /// <summary>
        /// 保存地图数据
        /// </summary>
        public void SaveData()
        {
            // Fortresses are stored inside the map's ExtraData so one preference key holds the
            // whole world map.
            map.ExtraData = JsonConvert.SerializeObject(DicFortress);
            var data = HexMapManager.Instance.SaveMapToJson(map);
            PlayerPrefs.SetString("worldmap", data);
            PlayerPrefs.Save();
        }
    }
}
