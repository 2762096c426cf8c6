using UnityEngine;

/// <summary>
/// 日志输出，每条写一行到 Debug.Log
/// </summary>
public static class LogHelper
{
    public static void Log(string msg)
    {
        Debug.Log(msg);
    }
}
