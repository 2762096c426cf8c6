/*
 * Converts a HexMap to and from one JSON object with four fields: ver, info (holding id, w and h),
 * cells, and extra. Each cell is written as an object whose id is the CellPos serialized on its
 * own into a JSON string, along with the cell type as an integer. Load rebuilds a map without a
 * grid, so its cells exist only in the map's dictionary until a grid is set.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace HexCore
{
    /// <summary>
    /// 战图序列化 - Json
    /// </summary>
    public class HexSerialization_Json : IHexSerialization
    {
        public HexSerialization_Json()
        {
        }

        public HexMap Load(string data)
        {
            return ConvertJsonToMap(data);
        }

        private HexMap ConvertJsonToMap(string json)
        {
            //data
            JObject jobj = JObject.Parse(json);
            int ver = jobj.Value<int>("ver");

            //info
            JObject jobjInfo = JObject.Parse(jobj["info"].ToString());
            string mapid = jobjInfo.Value<string>("id");
            int width = jobjInfo.Value<int>("w");
            int height = jobjInfo.Value<int>("h");
            HexMap map = new HexMap(mapid, width, height);

            //cells
            JArray jarrCell = JArray.Parse(jobj["cells"].ToString());
            for (int i = 0; i < jarrCell.Count; i++)
            {
                HexCell cell = new HexCell(CellPos.Zero);
                // The cell id holds JSON text inside a string, so it needs its own deserialization
                // into CellPos.
                cell.index = JsonConvert.DeserializeObject<CellPos>(jarrCell[i].Value<string>("id"));
                cell.CellType = (HexCellType)jarrCell[i].Value<int>("type");
                // Cells whose index repeats are dropped by AddCell, so only the first entry for
                // that index survives.
                map.AddCell(cell);
            }

            //extra
            map.ExtraData = jobj.Value<string>("extra");

            return map;
        }

        public string Save(HexMap map)
        {
            // A null map gives an empty string rather than JSON, and Load cannot parse that string
            // back.
            if (map == null)
                return string.Empty;
            return ConvertMapToJson(map);
        }


        private string ConvertMapToJson(HexMap map)
        {
            JObject jobjData = new JObject();

            jobjData.Add("ver", map.DataVer);

            #region 摘要信息
            JObject jobjInfo = new JObject();
            jobjInfo.Add("id", map.id);
            jobjInfo.Add("w", map.Width);
            jobjInfo.Add("h", map.Height);
            jobjData.Add("info", jobjInfo);
            #endregion

            #region 格子信息
            JArray jarrCell = new JArray();
            List<HexCell> lst = map.GetCells();
            for (int i = 0; i < lst.Count; i++)
            {
                HexCell cell = lst[i];
                JObject jobjCell = new JObject();
                // Serializing the index to a string here matches the separate deserialization done
                // on load.
                jobjCell.Add("id", JsonConvert.SerializeObject(cell.index));
                jobjCell.Add("type", (int)cell.CellType);
                jarrCell.Add(jobjCell);
            }
            jobjData.Add("cells", jarrCell);
            #endregion

            #region 额外信息
            jobjData.Add("extra", map.ExtraData);
            #endregion

            // Cell order follows the map's dictionary order, so two saves of equal maps may differ
            // in the order of cells.
            return jobjData.ToString();
        }
    }
}
