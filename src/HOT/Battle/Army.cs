/*
 * Holds one army's live battle state: HP, position, motion, energy, level, attack count and
 * exposure. Static data comes from config by ArmyId through ArmyInfo and FacaInfo, and combat
 * stats from a FightInfoEx created once per instance. Move and DoAttack spend motion and Reset
 * restores it. Attacks are gated by CanAttack, which checks motion, a cooldown measured from
 * LastAttackRound against BattleDefine.Round, and the per-turn attack count. Energy builds up to
 * BattleDefine.Max_Energy and is spent by AngerAttack.
 */
using HexCore;
using HOT.Config;
using HOT.Data;
using System;

namespace HOT.Battle
{
    public class Army
    {
        public string LordToken;
        public string ArmyToken;
        /// <summary>
        /// 部队id
        /// </summary>
        public int ArmyId;

        /// <summary>
        /// Created once in the constructor from the id and this instance, and returned by FightInfo
        /// on each access.
        /// </summary>
        private readonly FightInfoEx fInfoEx;
        public int CurHP;
        public CellPos CurPos;
        public int CurMotion;
        public int CurEnergy;
        public int CurLevel;
        public int AttackTimes;
        public bool Exposed;
        public bool Preparing;  // 在红灯报警的炮车上.

        /// <summary>
        /// Starts at −999, so Freezing is false until an attack happens unless cd_attack is at
        /// least Round + 999.
        /// </summary>
        private int LastAttackRound = -999;
        public Army(int armyid, string token = "")
        {

            // A null or empty token gets a new GUID string, so each army without a supplied token
            // gets its own.
            if (string.IsNullOrEmpty(token))
            {
                ArmyToken = CreateToken();
            }
            else
            {
                ArmyToken = token;
            }
            ArmyId = armyid;
            fInfoEx = new FightInfoEx(armyid, this);
            CurPos = CellPos.Zero;
            CurEnergy = 0;
            CurLevel = 1;
            // HP and motion start at the configured maxima from FightInfo, which must be set up
            // first; this is why fInfoEx is built above.
            CurHP = FightInfo.hp;
            CurMotion = FightInfo.actionValue;
            AttackTimes = 0;
            // Only ArmyId 11 starts exposed.
            Exposed = (armyid == 11);
        }

        public ArmyInfo ArmyInfo
        {
            // Looked up from ConfigMgr on every access rather than cached.
            get { return ConfigMgr.Instance.GetArmy(ArmyId); }
        }

        public int ArmyFightid
        {
            get { return ArmyInfo.fight_id; }
        }

        public FightInfoEx FightInfo
        {
            get { return fInfoEx; }
        }

        public FacadeInfo FacaInfo
        {
            get { return ConfigMgr.Instance.GetFacade(ArmyInfo.facade_id); }
        }

        public void Destroy()
        {
        }

        private string CreateToken()
        {
            return Guid.NewGuid().ToString();
        }

        public Army Clone()
        {
            // The clone gets a fresh token and its own FightInfoEx; LordToken and the runtime
            // fields are copied, ArmyToken is not.
            var newarmy = new Army(ArmyId, string.Empty);
            newarmy.CurEnergy = CurEnergy;
            newarmy.CurHP = CurHP;
            newarmy.CurPos = CurPos;
            newarmy.CurMotion = CurMotion;
            newarmy.CurLevel = CurLevel;
            newarmy.AttackTimes = AttackTimes;
            newarmy.LastAttackRound = LastAttackRound;
            newarmy.Exposed = Exposed;
            newarmy.Preparing = Preparing;
            newarmy.LordToken = LordToken;
            return newarmy;
        }

        public void Move(CellPos cp, int cost)
        {
            CurPos = cp;
            // Position is set whatever the cost, and motion is clamped at 0: motion 2 with cost 3
            // leaves 0.
            CurMotion = Math.Max(CurMotion - cost, 0);
        }

        public bool CanMove()
        {
            // Towers can never move, whatever their motion.
            return CurMotion > 0 && ArmyInfo.army_type != (int)eArmyType.atTower;
        }

        public void Reset()
        {
            CurMotion = FightInfo.actionValue;
            AttackTimes = 0;
        }

        public bool CanAttack()
        {
            return CurMotion > 0 && !Freezing() &&
                AttackTimes < FightInfo.attackValue;
        }

        public bool Freezing()
        {
            // The cooldown includes its end round: with cd_attack 1 and an attack in round 5,
            // rounds 5 and 6 are frozen and round 7 is free.
            return (BattleDefine.Round - LastAttackRound) <= FightInfo.cd_attack;
        }

        public void Attack()
        {
            if (CanAttack())
            {
                DoAttack();
            }
            else
            {
                throw new Exception("无法进行普通攻击！可能受行动力、攻击次数、CD等属性限制！");
            }
        }

        public void AngerAttack()
        {
            // Needs full energy as well as a normal attack being allowed, and empties the energy
            // afterwards.
            if (CanAttack() && IsBurning())
            {
                DoAttack();
                ClearEnergy();
            }
            else
            {
                throw new Exception("无法进行怒气攻击！可能受行动力、攻击次数、CD、怒气值不够等属性限制！");
            }
        }

        public void StandBy()
        {
            // Zero motion also blocks CanAttack, so this ends both moving and attacking for the
            // turn.
            CurMotion = 0;
        }

        /// <summary>
        /// 扣血, 返回是否存活
        /// </summary>
        public bool Hurt(int damage)
        {
            LogHelper.Log(string.Format("armyid={0}，扣血{1}-{2}", ArmyId, CurHP, damage));
            CurHP = Math.Max(0, CurHP - damage);
            return CurHP > 0;
        }

        /// <summary>
        /// 可以行动，或者可以攻击
        /// </summary>
        public bool CanAct()
        {
            return CurHP > 0 && (CanMove() || CanAttack());
        }

        public bool IsAlive()
        {
            return (CurHP > 0);
        }

        public void AddEnergy(int val)
        {
            // Only armies with a skill gain energy, capped at Max_Energy.
            if (ArmyInfo.skill_id > 0)
            {
                LogHelper.Log(string.Format("armyid={0}，加怒气{1}+{2}", ArmyId, CurEnergy, val));
                CurEnergy = Math.Min(CurEnergy + val, BattleDefine.Max_Energy);
            }
        }

        public bool IsBurning()
        {
            return CurEnergy >= BattleDefine.Max_Energy;
        }

        public void heal(int val)
        {
            LogHelper.Log(string.Format("armyid={0}，吸血{1}+{2}", ArmyId, CurHP, val));
            // Healing is capped at the configured HP maximum.
            CurHP = Math.Min(FightInfo.hp, CurHP + val);
        }

        public void ClearEnergy()
        {
            CurEnergy = 0;
        }

        public void UpdateMotionLimitVal()
        {
            CurMotion = Math.Min(CurMotion, FightInfo.actionValue);
        }

        private void DoAttack()
        {
            // Records the round that Freezing measures from. ArmyId aidCavalry spends one motion
            // point per attack, so it can attack again while motion and AttackTimes allow; any
            // other army spends all its motion.
            LastAttackRound = BattleDefine.Round;
            if (ArmyId == CArmyID.aidCavalry)
            {
                // 刀攻击只消耗1点行动力
                CurMotion = Math.Max(CurMotion - 1, 0);// 这边用来计算连击伤害
            }
            else
            {
                CurMotion = 0;
            }
            AttackTimes++;
            // After an attack only towers become exposed; any other army is reset to not exposed.
            Exposed = (ArmyInfo.army_type == (int)eArmyType.atTower);
        }
    }
}
