/*
 * Keeps timed effects (buffs) on armies and map cells and turns them into combat modifiers.
 * BuffManager.Instance stores each Buff in two places: a flat list and a dictionary keyed by
 * target object. Its Army overloads also mirror adds, refreshes and removals onto the army's buff
 * panel. BuffCalc reads those stores through BuffManager.Instance to give effect values by buff
 * type or id. TryTriggerBuff creates buffs from the attacker's anger config at a given trigger
 * time, and OnRoundEnd counts buffs down and expires them.
 */
using HOT.Battle;
using HOT.Config;
using HexCore;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// buff类型
/// </summary>
public class BuffType
{
    /// <summary>
    /// Codes matched against BuffInfo.effect_type by GetTargetBuffByType. BuffCalc getters query
    /// some of them.
    /// </summary>
    public const int AttackPower = 1;
    public const int AttackRange = 2;
    public const int ForceBack = 3;
    public const int AddMotionLimit = 4;
    public const int CutMotionLimit = 5;
    public const int BloodSucking = 6;
    public const int AddAoeDamage = 7;
    public const int StopOnCell = 8;
    public const int AddAnger = 9;   //附加怒气
    public const int AddBloodAndDmg = 10;   //伤害转化为恢复
}


/// <summary>
/// BUFF
/// </summary>
public class Buff
{
    /// <summary>
    /// 剩余回合数
    /// </summary>
    public int Round;

    /// <summary>
    /// BUFF信息
    /// </summary>
    public BuffInfo Info;

    /// <summary>
    /// Round starts at the configured round_count. A round_count of -1 marks a one-round buff:
    /// OnRoundEnd never counts it down, and RemoveOneTimeBuff removes it.
    /// </summary>
    public Buff(BuffInfo info)
    {
        Info = info;
        Round = Info.round_count;
    }

    /// <summary>
    /// Used when a buff with the same id is applied again, so reapplying restarts its duration
    /// instead of adding a second copy.
    /// </summary>
    public void Reset()
    {
        Round = Info.round_count;
    }
}


//计算BUFF效果
public static class BuffCalc
{
    public static int GetAttackPowerAdd(object target)
    {
        // Each getter returns 0 for a null target or when the target has no buff of that type.
        return GetEffectValueByType(target, BuffType.AttackPower);
    }

    public static int GetAngerAdd(object target)
    {
        return GetEffectValueByType(target, BuffType.AddAnger);
    }

    public static int GetAttackRangeAdd(object target)
    {
        return GetEffectValueByType(target, BuffType.AttackRange);
    }

    /// <summary>
    /// Net change to the motion limit. E.g. an AddMotionLimit buff with value 2 and a
    /// CutMotionLimit buff with value 1 give 2 - 1 = 1, which can go negative.
    /// </summary>
    public static int GetMotionLimitAdd(object target)
    {
        int add = GetEffectValueByType(target, BuffType.AddMotionLimit);
        int cut = GetEffectValueByType(target, BuffType.CutMotionLimit);
        return add - cut;
    }

    public static int GetBloodSucking(object target)
    {
        return GetEffectValueByType(target, BuffType.BloodSucking);
    }

    public static int GetAoeDamageAdd(object target)
    {
        return GetEffectValueByType(target, BuffType.AddAoeDamage);
    }

    /// <summary>
    /// 是否允许反击：有吸血的buff就不能反击
    /// </summary>
    /// <param name="target"></param>
    public static bool ReceiveCounterattack(object target)
    {
        if (target != null)
        { 
            //有吸血的buff
            List<Buff> list = BuffManager.Instance.GetTargetBuffByType(target, BuffType.BloodSucking);
            if (list != null && list.Count > 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Reads one specific buff by id and returns its effect_value, or 0 when the target is null or
    /// lacks that buff.
    /// </summary>
    public static int GetEffectValueById(object target, int buffId)
    {
        int value = 0;
        if (target != null)
        {  
            Buff buff = BuffManager.Instance.GetTargetBuffById(target, buffId);
            if (buff != null)
            {
                value = buff.Info.effect_value;
            }
        }
        return value;
    }

    /// <summary>
    /// Scans a copy of the target's buffs filtered by effect_type. The result is the effect_value
    /// of the last matching buff in the target's list order, and 0 when none match.
    /// </summary>
    private static int GetEffectValueByType(object target, int buffType)
    {
        int value = 0;
        if (target != null)
        {
            List<Buff> lst = BuffManager.Instance.GetTargetBuffByType(target, buffType);
            if (lst != null)
            {
                for (int i = 0; i < lst.Count; i++)
                {
                    value = lst[i].Info.effect_value;
                }
            }
        }         
        return value;
    }
}

/// <summary>
/// BUFF管理
/// </summary>
public class BuffManager
{
    /// <summary>
    /// Flat list of every live buff across all targets. It is added to and removed from alongside
    /// buffDic.
    /// </summary>
    private List<Buff> buffLst = new List<Buff>();
    /// <summary>
    /// Per-target buff lists. Keys are the Army or CellPos passed in as object, and a target keeps
    /// its entry, possibly empty, after its buffs are removed.
    /// </summary>
    private Dictionary<object, List<Buff>> buffDic = new Dictionary<object, List<Buff>>();

    public BuffManager()
    {
    }

    /// <summary>
    /// Public Army and CellPos entry points keep at most one buff per id on a target: an existing
    /// one is reset, otherwise a new one is created.
    /// </summary>
    public void AddBuff(Army target, int buffId)
    {
        Buff buff = GetTargetBuffById(target, buffId);
        if (buff != null)
        {
            // Reset restores Round, and RefreshBuff updates the panel's low-rounds flashing for
            // the new count.
            buff.Reset();
            ArmyCtrlBhr armyCtrl = BattleHelper.DisplayMngr.Armys.GetArmy(target);
            armyCtrl.Blood.buffPanel.RefreshBuff(buff);
        }
        else
        {
            // Goes through the private object overload, which returns null when the config has no
            // entry for buffId. In that case no panel item is created.
            buff = AddBuff((object)target, buffId);
            if (buff != null)
            {
                ArmyCtrlBhr armyCtrl = BattleHelper.DisplayMngr.Armys.GetArmy(target);
                armyCtrl.Blood.buffPanel.AddBuff(buff);
            }
        }
    }

    /// <summary>
    /// Cell buffs have no display panel, so only the data is updated.
    /// </summary>
    public void AddBuff(CellPos target, int buffId)
    {
        Buff buff = GetTargetBuffById(target, buffId);
        if (buff != null)
        {
            buff.Reset();
        }
        else
        {
            AddBuff((object)target, buffId);
        }
    }

    /// <summary>
    /// Creates the Buff from the config entry and lazily creates or replaces a null list for the
    /// target before storing it.
    /// </summary>
    private Buff AddBuff(object target, int buffId)
    {
        if (target == null) return null;

        BuffInfo info = ConfigMgr.Instance.GetBuff(buffId);
        if (info != null)
        {
            Buff buff = new Buff(info);
            if (!buffDic.ContainsKey(target))
            {
                buffDic.Add(target, new List<Buff>());
            }
            else
            {
                if (buffDic[target] == null)
                {
                    buffDic[target] = new List<Buff>();
                }
            }
            // Registers in both stores, which RemoveBuff(object) later clears together.
            buffLst.Add(buff);
            buffDic[target].Add(buff);
            return buff;
        }
        return null;
    }

    /// <summary>
    /// 移除buff
    /// </summary>
    public void RemoveBuff(Army target, Buff buff)
    {
        if (target == null || buff == null)
        {
            return;
        }

        // Removal only happens if the target still holds a buff with this id, so a second removal
        // of the same buff is a no-op. The panel item is removed before the data.
        if (IsExistBuff(target, buff.Info.id))
        {
            ArmyCtrlBhr ctrl = BattleHelper.DisplayMngr.Armys.GetArmy(target);
            if (null != ctrl)
            {
                ctrl.Blood.buffPanel.RemoveBuff(buff);
            }
            RemoveBuff((object)target, buff);
        }
    }

    /// <summary>
    /// 只使用一轮的buff
    /// </summary>
    /// <param name="target"></param>
    public void RemoveOneTimeBuff(Army target)
    {
        if (target == null)
        {
            return;
        }

        List<Buff> list = GetAllBuffOnTarget(target);
        // Works on the copy from GetAllBuffOnTarget, so removing entries from the real list during
        // the loop is allowed.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            // -1 round_count marks one-round buffs. Timed buffs are left for OnRoundEnd.
            if (list[i].Info.round_count == -1)
            {
                RemoveBuff(target, list[i]);
            }
        }
    }
    
    public void RemoveBuff(CellPos target, Buff buff)
    {
        RemoveBuff((object)target, buff);
    }

    /// <summary>
    /// Drops the buff from both stores. Setting the parameter to null only affects this local copy
    /// of the reference.
    /// </summary>
    private void RemoveBuff(object target, Buff buff)
    {
        if (target == null || buff == null)
        {
            return;
        }

        buffLst.Remove(buff);
        buffDic[target].Remove(buff);
        buff = null;
    }

    /// <summary>
    /// 获取目标上的所有状态
    /// </summary>
    public List<Buff> GetAllBuffOnTarget(object target)
    {
        List<Buff> list = new List<Buff>();
        if (target != null && buffDic.ContainsKey(target))
        {
            //返回副本，避免外部修改引发错误
            list = buffDic[target].ToList();
        }
        return list;
    }

    /// <summary>
    /// 目标是否存在BUFF
    /// </summary>
    public bool IsExistBuff(object target, int buffId)
    {
        Buff buff = GetTargetBuffById(target, buffId);
        return buff != null;
    }

    /// <summary>
    /// Linear search of the target's list by config id, returning the first match or null.
    /// </summary>
    public Buff GetTargetBuffById(object target, int buffId)
    {
        if (target == null)
        {
            return null;
        }
        
        if (buffDic.ContainsKey(target))
        {
            List<Buff> buffList = buffDic[target];
           
            if (buffList != null)
            {
                for (int i = 0; i < buffList.Count; i++)
                {
                    Buff buff = buffList[i];
                    if (buff.Info.id == buffId)
                    { 
                        return buff;
                    }
                }
            }
        }
        return null;
    }

    //获的指定效果值类型的BUFF列表
    public List<Buff> GetTargetBuffByType(object target, int buffType)
    {
        // Always returns a new list, empty for a null or unknown target, so callers can test Count
        // without a null check.
        List<Buff> list = new List<Buff>();
        if (target != null)
        {
            List<Buff> buffList = GetAllBuffOnTarget(target);
            for (int i = 0; i < buffList.Count; i++)
            {
                Buff buff = buffList[i];
                if (buff.Info.effect_type == buffType)
                {
                    list.Add(buff);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Snapshots the keys so removals during the loop cannot disturb key enumeration.
    /// </summary>
    public void OnRoundEnd()
    {
        List<object> targetList = buffDic.Keys.ToList();
        for (int i = 0; i < targetList.Count; i++)
        {
            List<Buff> buffList = buffDic[targetList[i]];
            if (buffList != null && buffList.Count > 0)
            {
                // Iterates backwards because RemoveBuff deletes from this same list, which would
                // otherwise skip the next element.
                for (int j = buffList.Count - 1; j >= 0; j--)
                {
                    Buff buff = buffList[j];                    
                    // One-round buffs (-1) are not counted down here.
                    if (buff.Info.round_count != -1)
                    {
                        buff.Round--;
                        // Worked case: round_count 3 gives Round 3. After the first round end it
                        // is 2 and the panel is refreshed (flashing starts at 2), and after the
                        // third it reaches 0 and is removed.
                        if (buff.Round == 0)
                        {
                            if (targetList[i] is Army)
                            {
                                RemoveBuff((Army)targetList[i], buff);
                            }
                            else if (targetList[i] is CellPos)
                            {
                                RemoveBuff((CellPos)targetList[i], buff);
                            }
                        }
                        else if (targetList[i] is Army)
                        {
                            // Refreshes the whole panel of this army for every buff that is still
                            // running.
                            ArmyCtrlBhr ctrl = BattleHelper.DisplayMngr.Armys.GetArmy((Army)targetList[i]);
                            if (null != ctrl)
                            {
                                ctrl.Blood.buffPanel.RefreshAllBuff();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads the attacker's anger config and applies any buffs whose configured trigger time equals
    /// btt: self_buffid to the attacker and target_buffid to every living defender.
    /// </summary>
    public void TryTriggerBuff(Army attacker, List<Army> defenders, BuffTriggerTime btt)
    {
        AngerInfo angerInfo = InfoHelper.GetAngerInfoByArmyID(attacker.ArmyId);
          
        int buffID = 0;
        if (attacker != null)
        {
            // Ids are '&'-separated, e.g. "12&15" yields buffs 12 and 15.
            string[] selfBuffArr = angerInfo.self_buffid.Split('&');
            for (int i = 0; i < selfBuffArr.Length; i++)
            {
                // A piece that fails to parse leaves buffID at 0, and 0 is then looked up like any
                // other id.
                int.TryParse(selfBuffArr[i], out buffID);
                BuffInfo info = ConfigMgr.Instance.GetBuff(buffID); 
                // Only buffs whose time field equals the requested trigger time are applied during
                // this call.
                if (info != null && info.time == (int)btt)
                { 
                    AddBuff(attacker, buffID);
                }
            }
        }

        if (defenders != null)
        { 
            Army defender = null;
            string[] targetBuffArr = angerInfo.target_buffid.Split('&');
            for (int i = 0; i < defenders.Count; i++)
            {
                defender = defenders[i];
                // Null or dead defenders receive no buffs.
                if (defender == null || !defender.IsAlive()) continue;

                for (int j = 0; j < targetBuffArr.Length; j++)
                { 
                    int.TryParse(targetBuffArr[j], out buffID);
                    BuffInfo info = ConfigMgr.Instance.GetBuff(buffID); 
                    if (info != null && info.time == (int)btt)
                    { 
                        AddBuff(defender, buffID);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 单例
    /// </summary>
    public static BuffManager Instance = new BuffManager();
}
