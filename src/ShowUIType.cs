using UnityEngine;

/// <summary>
/// sutNone is 0, the value an unset field holds.
/// </summary>
public enum ShowUIType
{
    /// <summary>
    /// 没有
    /// </summary>
    sutNone = 0,
    /// <summary>
    /// 登录
    /// </summary>
    sutLogin,
    /// <summary>
    /// 主界面
    /// </summary>
    sutMain,
}
