/*
 * Wraps the TalkingDataGA analytics calls the game uses: session start and end, account login,
 * level begin, pass and fail, and a summary event for passed levels. Instance provides a shared
 * object, and each level call logs through LogHelper and then reports the level id as a string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace HOT.Common
{
    public class TalkingDataHelper
    {
        public static TalkingDataHelper Instance = new TalkingDataHelper();
        private DateTime BeginTime;
        public bool Enable = true;

        public TalkingDataHelper()
        {
        }

        public void StartGame()
        {
            TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", "核心玩法测试");
        }

        public void EndGame()
        {
            TalkingDataGA.OnEnd();
        }

        public void UserLogin(string id, string nickname, int TotalScore)
        {
            TDGAAccount account = TDGAAccount.SetAccount(id);
            account.SetAccountName(nickname);
            account.SetAccountType(AccountType.TYPE1);
            // The total score is passed as text in the account's game server field.
            account.SetGameServer(TotalScore.ToString());

        }

        public void BeginLevel(int Levelid)
        {
            LogHelper.Log("TDGAMission.OnBegin");
            TDGAMission.OnBegin(Levelid.ToString());
            this.BeginTime = DateTime.Now;
        }

        public void PassLevel(int Levelid)
        {
            LogHelper.Log("TDGAMission.OnCompleted");
            TDGAMission.OnCompleted(Levelid.ToString());
        }

        public void ExitLevel_Fail(int Levelid)
        {
            LogHelper.Log("TDGAMission.OnFailed：挑战失败");
            // Fail and quit both report a failed mission and differ only by the reason text.
            TDGAMission.OnFailed(Levelid.ToString(), "挑战失败");
        }

        public void ExitLevel_Quit(int Levelid)
        {
            LogHelper.Log("TDGAMission.OnFailed：主动退出");
            TDGAMission.OnFailed(Levelid.ToString(), "主动退出");
        }

        public void PassLevelEvent(int levelid, int rounds, int usearmycnt, int deadarmycnt, int score, string armylist)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            List<string> info = new List<string>();
            info.Add(levelid.ToString());
            info.Add(score.ToString());
            info.Add(rounds.ToString());
            info.Add(usearmycnt.ToString());
            info.Add(deadarmycnt.ToString());
            info.Add(armylist);
            // Values are joined with '&' in the order of the key label: level, score, rounds,
            // units deployed, units lost, lineup. For example 3, 120, 8, 5, 2 and "a|b" give
            // "3&120&8&5&2&a|b"; score comes second here though it is a later parameter.
            string value = string.Join("&", info.ToArray());
            dic.Add("关卡id&得分&回合数&上阵部队&死亡部队&阵容", value);
            TalkingDataGA.OnEvent("关卡通过事件", dic);
        }
    }

}
