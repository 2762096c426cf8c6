/*
 * Computes combat damage between two armies as a product of multipliers: a random base attack, the
 * sniper addition from TacticsHelper, the defender's terrain, the counter relation, a type bonus
 * and per-unit multipliers. AOE and anger-skill damage build on that normal attack value,
 * splitting or scaling it per cell. Counter damage uses only the defender's base attack and a type
 * ratio. The Int variants round with Math.Round, which rounds halves to even.
 */
using Hot.Battle.Calculator;
using HexCore;
using HOT.Common;
using HOT.Config;
using HOT.Data;
using System;

namespace HOT.Battle.Calculator
{
    public class DamageCalc
    {
        /// <summary>
        /// Returns 1 when my restrain type equals the enemy's army_type, -1 when the enemy's
        /// restrain type equals mine, and 0 otherwise; if both hold, the first check wins and 1 is
        /// returned.
        /// </summary>
        public static int GetRestrainRelaiton(Army me, Army enemy)
        {
            if (InfoHelper.GetRestrainTypeID(me.ArmyId) == enemy.ArmyInfo.army_type)
            {
                return 1;
            }
            else if (InfoHelper.GetRestrainTypeID(enemy.ArmyId) == me.ArmyInfo.army_type)
            {
                return -1;
            }

            return 0;
        }

        public static float GetRestraintDamege(Army me, Army enemy)
        {
            int restrainRelation = GetRestrainRelaiton(me, enemy);

            // Only a relation of 1 raises damage; being countered (-1) leaves the multiplier at 1
            // rather than lowering it.
            if (restrainRelation == 1)
            {
                return CalcDefine.Restraint2;
            }

            return 1;
        }

        public static float GetBaseDamage(Army army)
        {
            int min = army.FightInfo.attack_min;
            int max = army.FightInfo.attack_max;

            if (min == max)
            {
                return min;
            }

            return RandomHelper.RandomInt(min, max);
        }

        public static int GetAngerSkillDamage(Army me, Army enemy, CellPos target, int cellsCnt)
        {
            if (me == null || enemy == null)
            {
                return 0;
            }

            float AttackDamage = 0;
            // Ballista and catapult anger skills reuse the per-cell AOE formula, so cellsCnt and
            // target affect them; other armies use the single-target damage.
            if (me.ArmyInfo.army_id == CArmyID.aidBallista || me.ArmyInfo.army_id == CArmyID.aidCatapult)
            {
                AttackDamage = GetAoeAttackDamage(me, target, enemy, cellsCnt);
            }
            else
            {
                AttackDamage = GetAttackDamage(me, enemy);
            }

            float SkillAdd = AngerCalc.GetSkillAdd(me.ArmyInfo.skill_id);

            LogHelper.Log($"【怒气技】攻击伤害={SkillAdd}*{AttackDamage}");
            // For example, a skill add of 1.5 on 25 damage gives 37.5, which Math.Round's default
            // half-to-even rounding turns into 38.
            return (int)Math.Round(SkillAdd * AttackDamage);
        }

        public static float GetAoeAttackDamage(Army me, CellPos toPos, Army enemy, int cellsCnt)
        {
            float AttackDamage = GetAttackDamage(me, enemy);

            if (me.ArmyInfo.army_id == CArmyID.aidBallista)
            {
                LogHelper.Log($"【弩车AOE】攻击伤害=1/{cellsCnt}*{AttackDamage}");
                // Ballista damage is shared evenly across every cell hit, so 30 damage over 3
                // cells gives 10 per cell before any buff bonus is added.
                AttackDamage = (1f / (cellsCnt * 1f)) * AttackDamage;

                AttackDamage = AdjustBallistaDamage(me, enemy, AttackDamage);

                return AttackDamage;
            }
            else if (enemy.CurPos == toPos)
            {
                LogHelper.Log($"【AOE】攻击伤害(目标点)={AttackDamage}");
                return AttackDamage;
            }


            return GetSpurtingDamage(me, AttackDamage);
        }

        /// <summary>
        /// Adds buff 601's effect value as a flat bonus to the already-split ballista damage. This
        /// happens only when the attacker has that buff, the target lies on a hex line from the
        /// attacker, and CanFirstEnemyFallBack returns CellPos.Minus for that pair.
        /// </summary>
        private static float AdjustBallistaDamage(Army attacker, Army firstenemy, float BaseDamage)
        {
            if (!BuffManager.Instance.IsExistBuff(attacker, 601))
            {
                return BaseDamage;
            }

            HexCore.HexLineType ltype = HexCore.HexHelper.GetRelation(attacker.CurPos, firstenemy.CurPos);

            if (ltype == HexLineType.hltNone)
            {
                return BaseDamage;
            }

            if (BattleHelper.CanFirstEnemyFallBack(attacker.CurPos, firstenemy.CurPos) != CellPos.Minus)
            {
                return BaseDamage;
            }

            return BaseDamage + BuffCalc.GetEffectValueById(attacker, 601);
        }

        private static float GetSpurtingDamage(Army attacker, float BaseDamage)
        {
            if (attacker != null)
            {
                int AoeDamageAdd = BuffCalc.GetAoeDamageAdd(attacker);

                // AoeDamageAdd is a percentage, so 30 gives 0.3 times the damage; a zero or
                // negative value, or a null attacker, falls through to the default half.
                if (AoeDamageAdd > 0)
                {
                    float ratio = (AoeDamageAdd * 1f / 100f);
                    LogHelper.Log($"【AOE】攻击伤害(溅射)={ratio}*{BaseDamage}");
                    return ratio * BaseDamage;
                }
            }

            LogHelper.Log($"【AOE】攻击伤害(溅射)={BaseDamage}*0.5");
            return 0.5f * BaseDamage;
        }

        public static float GetAttackDamage(Army me, Army enemy)
        {
            if (me == null || enemy == null)
            {
                return 0;
            }

            float meBaseDamage = GetBaseDamage(me);
            float SniperRatio = GetSniperAddition(me, enemy);
            float terrainBonus = GetTerrainValue(enemy);
            float restraintDamege = GetRestraintDamege(me, enemy);
            float mTypeDamage = GetAddDamage(me);
            float dTimes = GetDamageTimes(me, enemy);

            // All six factors multiply, so any zero factor zeroes the hit; base 20 with terrain
            // 0.8 (battle_amend 80) and every other factor 1 gives 16.
            float AttackDamage = meBaseDamage * SniperRatio * terrainBonus * restraintDamege * mTypeDamage * dTimes;

            LogHelper.Log($"【普通】攻击伤害={meBaseDamage}*{SniperRatio}*{terrainBonus}*{restraintDamege}*{mTypeDamage}*{dTimes}");
            LogHelper.Log($"【普通】攻击伤害={AttackDamage}");

            return AttackDamage;
        }

        public static int GetAttackDamageInt(Army me, Army enemy)
        {
            float AttackDamage = GetAttackDamage(me, enemy);
            return (int)System.Math.Round(AttackDamage);
        }

        public static int GetAttackDamageToMeInt(Army enemy)
        {
            float DamageToMe = GetAttackDamageToMe(enemy);
            return (int)System.Math.Round(DamageToMe);
        }

        /// <summary>
        /// Counter damage ignores terrain, sniper and counter multipliers: it is the enemy's base
        /// attack times 1 for spear armies, or 0.5 otherwise.
        /// </summary>
        public static float GetAttackDamageToMe(Army enemy)
        {
            float enemyBaseDamage = GetBaseDamage(enemy);
            float DamageToMeRatio = GetAddDamageToMe(enemy);

            LogHelper.Log($"反击伤害={enemyBaseDamage}*{DamageToMeRatio}");
            return enemyBaseDamage * DamageToMeRatio;
        }

        public static float GetAddDamageToMe(Army enemy)
        {
            if (enemy.ArmyInfo.army_type == (int)eArmyType.atSpear)
            {
                return 1;
            }
            return 0.5f;
        }

        public static float GetTerrainValue(Army army)
        {
            return GetDefensiveTerrainBonus(army.CurPos);
        }

        public static float GetAddDamage(Army me)
        {
            if (me.ArmyInfo.army_type == (int)eArmyType.atRide)
            {
                return CalcDefine.TypeAddRide;
            }
            return CalcDefine.TypeAddOther;
        }

        /// <summary>
        /// The scout check runs first, so a scout against a lone enemy gets ScoutAgainstAloneEnemy
        /// and a crossbow tower against a ride-type army gets ArrowTowerAgainstRide; every other
        /// pairing gets 1.
        /// </summary>
        private static float GetDamageTimes(Army me, Army enemy)
        {
            if (me.ArmyInfo.army_id == CArmyID.aidScout)
            {
                if (CostCalc.ArmyIsAlone(enemy))
                {
                    return CalcDefine.ScoutAgainstAloneEnemy;
                }
            }

            if (me.ArmyInfo.army_id == CArmyID.aidCrossbowTower && enemy.ArmyInfo.army_type == (int)eArmyType.atRide)
            {
                return CalcDefine.ArrowTowerAgainstRide;
            }

            return 1;
        }

        /// <summary>
        /// Reads the terrain config for the cell's type and turns battle_amend from a percentage
        /// into a multiplier, so 120 becomes 1.2; callers apply it at the defender's position.
        /// </summary>
        public static float GetDefensiveTerrainBonus(CellPos cell)
        {
            HexCellType type = BattleHelper.DataMngr.MapMngr.GetMap().GetCell(cell).CellType;
            TerrainInfo info = ConfigMgr.Instance.GetTerrain((int)type);

            return info.battle_amend * 1f / 100;
        }

        public static float GetSniperAddition(Army attacker, Army defender)
        {
            return TacticsHelper.GetTotalSinperAddition(attacker, defender);
        }
    }

}
