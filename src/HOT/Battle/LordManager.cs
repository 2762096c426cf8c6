/*
 * Keeps the list of battle lords and finds them by token, camp or type, returning the first match
 * or null. The constructor seeds a red player lord and a blue NPC lord. Destroy nulls the list;
 * after that, lookups return null but adding, removing or clearing would throw.
 */
using HOT.Common;
using System;
using System.Collections.Generic;

namespace HOT.Battle
{
    public class LordManager
    {
        private List<Lord> LstLords;

        public LordManager()
        {
            LstLords = new List<Lord>();
            Init();
        }

        public void Destroy()
        {
            for (int i = 0; i < LstLords.Count; i++)
            {
                LstLords[i].Destroy();
            }
            LstLords.Clear();
            LstLords = null;
        }

        //初始化时往管理器中添加两方势力
        public void Init()
        {
            // Each call appends two fresh lords, so calling Init again after construction yields
            // duplicates of each camp and type, and lookups keep returning the first pair.
            Lord Red = NewLord();
            Red.LType = LordType.ltRed;
            Red.Camp = LordDCamp.Red;

            Lord Blue = NewLord();
            Blue.LType = LordType.ltBlue;
            Blue.Camp = LordDCamp.Blue;
        }

        public Lord NewLord()
        {
            // Adds without a duplicate check; the new lord has a fresh token and camp 0 until the
            // caller sets it.
            Lord NewLord = new Lord();
            LstLords.Add(NewLord);
            return NewLord;
        }

        public void AddLord(Lord l)
        {
            // Lord does not override equality, so this skips only the same instance already
            // present.
            if (LstLords.Contains(l))
            {
                return;
            }
            LstLords.Add(l);
        }

        public int GetLordCnt()
        {
            return LstLords.Count;
        }

        public Lord GetLord(string lordtoken)
        {
            if (LstLords != null)
            {
                for (int i = 0; i < LstLords.Count; i++)
                {
                    if (lordtoken == LstLords[i].LordToken)
                    {
                        return LstLords[i];
                    }
                }
            }


            return null;
        }

        public Lord GetLord(int camp)
        {
            if (LstLords == null)
            {
                return null;
            }

            for (int index = 0; index < LstLords.Count; index++)
            {
                if (camp == LstLords[index].Camp)
                {
                    return LstLords[index];
                }
            }

            return null;
        }

        public Lord GetLord(LordType lt)
        {
            if (LstLords == null)
            {
                return null;
            }

            for (int index = 0; index < LstLords.Count; index++)
            {
                if (lt == LstLords[index].LType)
                {
                    return LstLords[index];
                }
            }

            return null;
        }

        public List<Lord> GetAllLords()
        {
            return LstLords;
        }

        /// <summary>
        /// Lords not in the list are ignored; by default a removed lord is also destroyed, so pass
        /// false to keep using it.
        /// </summary>
        public void RemoveLord(Lord l, bool destroy = true)
        {
            if (LstLords.Contains(l))
            {
                LstLords.Remove(l);
                if (destroy)
                {
                    l.Destroy();
                }
            }
        }

        /// <summary>
        /// The NPC side is the blue lord and the player is the red one, matched by LordType.
        /// </summary>
        public Lord GetLordNPC()
        {
            return GetLord(LordType.ltBlue);
        }

        public Lord GetLordPlayer()
        {
            return GetLord(LordType.ltRed);
        }

        public void Clear()
        {
            for (int i = 0; i < LstLords.Count; i++)
            {
                LstLords[i].Clear();
            }
        }

        /// <summary>
        /// Logs each side's army positions as JSON via Newtonsoft; a missing lord is skipped.
        /// </summary>
        public void Test_LogAllArmy()
        {
            Lord lPlayer = GetLordPlayer();

            if (lPlayer != null)
            {
                LogHelper.Log("-----玩家的部队列表-----");
                LogHelper.Log(Newtonsoft.Json.JsonConvert.SerializeObject(lPlayer.ArmyMngr.GetAllArmyPos()));
            }

            lPlayer = GetLordNPC();
            if (lPlayer != null)
            {
                LogHelper.Log("-----NPC的部队列表-----");
                LogHelper.Log(Newtonsoft.Json.JsonConvert.SerializeObject(lPlayer.ArmyMngr.GetAllArmyPos()));
            }
        }
    }
}
