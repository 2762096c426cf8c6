// Stands in for the TalkingData analytics SDK (TalkingDataGA, TDGAAccount, TDGAMission), a
// service that isn't rebuilt here: each call writes one log line naming the call and its
// arguments, and nothing is sent anywhere. The SDK's AccountType enum stays in src/Account.cs,
// which this project can't see, so SetAccountType takes it as a System.Enum.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class TalkingDataGA
{
    public static void OnStart(string appId, string channelId)
    {
        Debug.Log("TalkingDataGA.OnStart(" + appId + ", " + channelId + ")");
    }

    public static void OnEnd()
    {
        Debug.Log("TalkingDataGA.OnEnd()");
    }

    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        string args = string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
        Debug.Log("TalkingDataGA.OnEvent(" + actionId + ", {" + args + "})");
    }
}

public class TDGAAccount
{
    public static TDGAAccount SetAccount(string accountId)
    {
        Debug.Log("TDGAAccount.SetAccount(" + accountId + ")");
        return new TDGAAccount();
    }

    public void SetAccountName(string accountName)
    {
        Debug.Log("TDGAAccount.SetAccountName(" + accountName + ")");
    }

    /// <summary>
    /// type is the game's AccountType (src/Account.cs); it is logged by name and number, e.g.
    /// "TYPE1 (11)".
    /// </summary>
    public void SetAccountType(Enum type)
    {
        Debug.Log("TDGAAccount.SetAccountType(" + type + " (" + type.ToString("D") + "))");
    }

    public void SetGameServer(string gameServer)
    {
        Debug.Log("TDGAAccount.SetGameServer(" + gameServer + ")");
    }
}

public static class TDGAMission
{
    public static void OnBegin(string missionId)
    {
        Debug.Log("TDGAMission.OnBegin(" + missionId + ")");
    }

    public static void OnCompleted(string missionId)
    {
        Debug.Log("TDGAMission.OnCompleted(" + missionId + ")");
    }

    public static void OnFailed(string missionId, string cause)
    {
        Debug.Log("TDGAMission.OnFailed(" + missionId + ", " + cause + ")");
    }
}
