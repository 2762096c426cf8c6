/*
 * Keeps a set of hex maps keyed by id and reached through the shared Instance. It creates maps
 * empty or with a grid, looks them up with a fallback, removes and destroys them, and converts
 * them to and from JSON through HexSerialization_Json. Creating a map under an id that is already
 * present throws, so callers must remove a map before reusing its id.
 */
using System.Collections.Generic;
using System.Linq;

namespace HexCore
{
    /// <summary>
    /// 战图管理者
    /// </summary>
    public class HexMapManager
    {
        private Dictionary<string, HexMap> DicMaps;//战图集合
        private IHexSerialization HexSerial;//战图序列化
        /// <summary>
        /// Shared instance created once statically. The constructor is public, so separate managers
        /// with their own maps can also be made.
        /// </summary>
        public static HexMapManager Instance = new HexMapManager();

        public HexMapManager()
        {
            DicMaps = new Dictionary<string, HexMap>();
            HexSerial = new HexSerialization_Json();
        }

        /// <summary>
        /// 创建一个新的地图
        /// </summary>
        public HexMap CreateMap()
        {
            // Every map from this overload uses the id "default", so a second call throws unless
            // the first map was removed.
            string mapid = "default";
            CheckMapid(mapid);
            // Has no grid and no cells, since Init is never called here.
            HexMap map = new HexMap(mapid);
            DicMaps.Add(map.id, map);
            return map;
        }

        /// <summary>
        /// 根据参数创建地图
        /// </summary>
        public HexMap CreateMap(string Mapid, int Width, int Height, HexGrid grid)
        {
            CheckMapid(Mapid);
            HexMap map = new HexMap(Mapid, Width, Height);
            // Both this and SetGrid run before Init, so the grid receives a cell count of 0 and a
            // middle point of CellPos.Zero.
            grid.SetData(Width, Height, map.GetDimensions(), map.GetMiddlePoint());
            map.SetGrid(grid);
            // Init fills every position, and because the grid is already set, each cell is also
            // created on the grid.
            map.Init();
            DicMaps.Add(map.id, map);
            return map;
        }

        /// <summary>
        /// 获取地图
        /// </summary>
        public HexMap GetMap(string Mapid = "default")
        {
            // Returns null only when no maps exist. An unknown id falls back to the first stored
            // map.
            if (DicMaps.Count == 0)
                return null;
            if (DicMaps.ContainsKey(Mapid))
                return DicMaps[Mapid];
            return DicMaps.Values.First<HexMap>();
        }

        /// <summary>
        /// 删除战图
        /// </summary>
        /// <param name="Mapid"></param>
        public void RemoveMap(string Mapid)
        {
            HexMap map = this.GetMap(Mapid);
            if (IsMapidExist(Mapid))
            {
                // Only a map under this id is removed and destroyed; GetMap's fallback to another
                // map is never taken here.
                DicMaps.Remove(Mapid);
                map.Destroy(); // 资源释放
            }
        }

        /// <summary>
        /// 释放所有战图。只会释放战图中用到的资源，对战图本身引用的资源，则不予释放。慎用
        /// </summary>
        public void Destroy()
        {
            // Destroys every map, which clears each one's grid, before emptying the dictionary.
            foreach (KeyValuePair<string, HexMap> kvp in DicMaps)
            {
                kvp.Value.Destroy();
            }
            DicMaps.Clear();
        }

        private bool IsMapidExist(string Mapid)
        {
            return DicMaps.ContainsKey(Mapid);
        }

        private void CheckMapid(string mapid)
        {
            if (IsMapidExist(mapid))
            {
                // Thrown by both CreateMap overloads and by CreateMapFromJson when the id is
                // taken, before anything is added.
                throw new System.Exception(string.Format("地图id={0}已经存在！", mapid));
            }
        }

        public string SaveMapToJson()
        {
            // Saves the "default" map or, failing that, the first stored one. With no maps, Save
            // gets null and returns an empty string.
            return HexSerial.Save(GetMap());
        }

        public string SaveMapToJson(HexMap map)
        {
            return HexSerial.Save(map);
        }

        public HexMap CreateMapFromJson(string str, bool AddToMngr = true)
        {
            // Only with AddToMngr is the loaded map added, and then a taken id throws.
            HexMap map = HexSerial.Load(str);
            if (!AddToMngr)
                return map;
            CheckMapid(map.id);
            DicMaps.Add(map.id, map);
            return map;
        }
    }
}
