/*
 * Saves and loads a battle's setup by embedding a JSON document in the map's ExtraData and letting
 * MapMngr convert the map to and from JSON. The document holds an "armys" array of armyid, level
 * and pos, and an "others" object with castle, birth and batname. Positions and birth cells are
 * themselves JSON strings nested inside it. Saving takes the blue lord's armies, while loading
 * adds every saved army to the NPC lord.
 */
using System.Collections.Generic;
using HexCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HOT.Battle
{
    public class BattleSerialization
    {
        public static string Serialize(Battle bat)
        {
            return Serialize(bat.DataMngr);
        }

        public static void DeSerialize(string data, Battle bat)
        {
            DeSerialize(data, bat.DataMngr);
        }

        public static string Serialize(IDataManager DataMngr)
        {
            JObject json = new JObject();
            //column1:所有的军队

            List<Army> armys = DataMngr.LordMngr.GetLord(LordType.ltBlue).ArmyMngr.GetArmyList(false);
            JArray arrArmy = new JArray();
            for (int i = 0; i < armys.Count; i++)
            {
                JObject army = new JObject();
                army["armyid"] = armys[i].ArmyId;
                army["level"] = armys[i].CurLevel;
                // Stored as a JSON string, so DeSerialize reads it with Value<string> and then
                // parses it again.
                army["pos"] = JsonConvert.SerializeObject(armys[i].CurPos);
                arrArmy.Add(army);
            }
            json["armys"] = arrArmy;

            //column2:其他数据
            JObject otherData = new JObject();
            otherData["castle"] = JsonConvert.SerializeObject(DataMngr.BatData.CastlePos);
            otherData["birth"] = JsonConvert.SerializeObject(DataMngr.BatData.BirthCells);
            otherData["batname"] = DataMngr.BatData.BattleName;
            json["others"] = otherData;

            HexMap map = DataMngr.MapMngr.GetMap("default");
            map.ExtraData = json.ToString();

            return DataMngr.MapMngr.SaveMapToJson(map);
        }

        public static void DeSerialize(string data, IDataManager DataMngr)
        {
            HexMap map = DataMngr.MapMngr.CreateMapFromJson(data, true);

            Lord lord = DataMngr.LordMngr.GetLordNPC();
            // The map must be built first, because the army and battle data live in its ExtraData.
            JObject json = JObject.Parse(map.ExtraData);
            JArray arrArmys = JArray.Parse(json["armys"].ToString());
            foreach (JObject army in arrArmys)
            {
                int id = army.Value<int>("armyid");
                Army newArmy = new Army(id, string.Empty);
                newArmy.CurLevel = army.Value<int>("level");
                newArmy.CurPos = JsonConvert.DeserializeObject<CellPos>(army.Value<string>("pos"));
                lord.ArmyMngr.AddArmy(newArmy);
            }

            JObject otherData = (JObject)json["others"];

            string strPos = otherData.Value<string>("castle");
            DataMngr.BatData.CastlePos = JsonConvert.DeserializeObject<CellPos>(strPos);
            DataMngr.BatData.BirthCells = null;
            DataMngr.BatData.BirthCells = JsonConvert.DeserializeObject<List<CellPos>>(otherData.Value<string>("birth"));
            DataMngr.BatData.BattleName = otherData.Value<string>("batname");
            // BattleName must be integer text. Otherwise int.Parse throws, after the armies have
            // already been added to the NPC lord.
            DataMngr.BatData.BattleID = int.Parse(DataMngr.BatData.BattleName);
        }
    }
}
