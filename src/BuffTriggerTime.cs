using HOT.Data;

/// <summary>
/// Buff发动时机
/// </summary>
public enum BuffTriggerTime
{
    /// <summary>
    /// Numbering starts at 1 and does not follow firing order: 4 fires before 2.
    /// </summary>
    energy_full = 1,//能量满时
    energy_full_attack_after = 2,//能量满、发动攻击后
    attack = 3,//攻击时
    energy_full_attack_before = 4,//能量满、发动攻击前
    build_exist = 5,//建筑存在时
}
