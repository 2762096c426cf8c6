/*
 * Picks one acting army and builds its orders for the current AI turn. StartBat lets the first
 * army decide when every army passed in is a tower. Otherwise GetArmy turns the enemy/own power
 * ratio and the predicted damage ratio into attack, retreat and defend weights, draws an option
 * per army and keeps the best-scoring non-tower army. That army goes to Reconn (scouts), Attack,
 * Defend or Retreat. These fill a Strategy with moveOrder, attackOrder and KeepOrder entries,
 * using CostCalc reach and path queries and value helpers that each pick a maximum by linear scan
 * against the shared differnce threshold.
 */
using System;
using System.Collections.Generic;
using HexCore;
using HOT.Battle.Calculator;
using HOT.Common;
using HOT.Data;

namespace HOT.Battle.AI
{
    public class AIFighter
    {
        /// <summary>
        /// Tie threshold shared by every max scan here: a candidate replaces the current best only
        /// when its score is higher by more than this, so on equal scores the earliest candidate in
        /// list order is kept.
        /// </summary>
        public static float differnce = 0.000033329998f;
        //传入一队出动的部队,计算出各个部队的指令
        //由狙击或者范围移动的部队组成
        public static Strategy StartBat(List<Army> actionArmy, float damageToEnemy, float damageToUs, int strategy, CellPos city)
        {
            // The "default" map is fetched before the empty check and passed down, but several
            // builders fetch their own army lists through BattleHelper instead of using it.
            HexMap hexMap = BattleHelper.DataMngr.MapMngr.GetMap("default");
            
            // A null or empty list returns null directly, skipping StrategyFilter.
            if (actionArmy == null || actionArmy.Count == 0)
                return null;
            // Used as a 1/0 flag; the loop clears it at the first army whose type is not atTower.
            int AllTowers = 1;
            Strategy ret = null;

            //判断是否全部是塔, 塔的决策方式不同
            for (int i = 0; i < actionArmy.Count; ++i)
            {
                if (actionArmy[i].ArmyInfo.army_type != (int)eArmyType.atTower)
                {
                    AllTowers = 0;
                    break;
                }
            }

            if (AllTowers == 1)
            {
                // Only the first tower decides when all are towers; the other towers get no orders
                // from this call.
                ret = Tower(actionArmy[0], hexMap);
            }
            else
            {
                // At least one non-tower exists on this path, and GetArmy's score for it is
                // finite, so it always beats the float.MinValue start and pair.Key is set.
                var pair = GetArmy(actionArmy, damageToEnemy, damageToUs, strategy, city, hexMap);

                //如果时斥候，需要修改为侦查优先
                if (pair.Key.ArmyInfo.army_type == (int)eArmyType.atScout)
                {
                    // Scouts always go to Reconn, whatever option GetArmy drew for them.
                    ret = Reconn(pair.Key, hexMap, city);
                }
                else if (pair.Value == StrategyOption.Attack)
                {
                    ret = Attack(pair.Key, city, hexMap);
                }
                else if (pair.Value == StrategyOption.Defend)
                {
                    ret = Defend(pair.Key, city, hexMap);
                }
                else
                {
                    // Reached for Retreat and also for StrategyOption.None, which GetStrategy
                    // returns for unmatched AIRation codes.
                    ret = Retreat(pair.Key, hexMap, city);
                }
            }

            // Every non-null result passes through StrategyFilter before being returned.
            ret = StrategyCalc.StrategyFilter(ret);
            return ret;
        }
        //获取部队的火力分值
        public static float GetPowerValue(Army army)
        {

            // Maps the army type to its AIDefine firepower constant; towers and any unlisted type
            // return 0, so they add nothing to the power sums in GetArmy.
            if (army.ArmyInfo.army_type == (int)eArmyType.atScout)
                return AIDefine.ReconnaissanceUnitPower;

            if (army.ArmyInfo.army_type == (int)eArmyType.atClose)
                return AIDefine.MeleeUnitPower;

            if (army.ArmyInfo.army_type == (int)eArmyType.atThrow)
                return AIDefine.ProjectionUnitPower;

            if (army.ArmyInfo.army_type == (int)eArmyType.atSpear)
                return AIDefine.LongHandleUnitPower;

            if (army.ArmyInfo.army_type == (int)eArmyType.atRide)
                return AIDefine.RiderUnitPower;

            if (army.ArmyInfo.army_type == (int)eArmyType.atSuppress)
                return AIDefine.PressingUnitPower;

            return 0.0f;
        }
        //获取部队的动作分值
        public static float GetActionValue(Army army)
        {
            // Same type-to-constant mapping as GetPowerValue, using the action constants; this is
            // the type-dependent part of the selection score in GetArmy.
            if (army.ArmyInfo.army_type == (int)eArmyType.atScout)
                return AIDefine.ReconnaissanceUnitAction;

            if (army.ArmyInfo.army_type == (int)eArmyType.atClose)
                return AIDefine.MeleeUnitAction;

            if (army.ArmyInfo.army_type == (int)eArmyType.atThrow)
                return AIDefine.ProjectionUnitAction;

            if (army.ArmyInfo.army_type == (int)eArmyType.atSpear)
                return AIDefine.LongHandleUnitAction;

            if (army.ArmyInfo.army_type == (int)eArmyType.atRide)
                return AIDefine.RiderUnitAction;

            if (army.ArmyInfo.army_type == (int)eArmyType.atSuppress)
                return AIDefine.PressingUnitAction;

            return 0;
        }
        //获取部队精英值
        public static float GetEliteValue(Army army)
        {
            // Constant 1, so in GetArmy the product with GetActionValue equals the action value
            // alone.
            return 1.0f;
        }
        //获取部队的难以替代程度
        public static float GetLevelValue(Army army)
        {
            // Multiplier for GetAttackValue and GetChasingValue; unlike the other type maps it
            // also covers towers and type 8 (fixed 1.0). Any other type returns 0, which zeroes
            // those scores.
            if (army.ArmyInfo.army_type == (int)eArmyType.atScout)
                return AIDefine.ReconnaissanceUnitType;

            if (army.ArmyInfo.army_type == (int)eArmyType.atClose)
                return AIDefine.MeleeUnitType;

            if (army.ArmyInfo.army_type == (int)eArmyType.atThrow)
                return AIDefine.ProjectionUnitType;

            if (army.ArmyInfo.army_type == (int)eArmyType.atSpear)
                return AIDefine.LongHandleUnitType;

            if (army.ArmyInfo.army_type == (int)eArmyType.atRide)
                return AIDefine.RiderUnitType;

            if (army.ArmyInfo.army_type == (int)eArmyType.atSuppress)
                return AIDefine.PressingUnitType;
            if (army.ArmyInfo.army_type == (int)eArmyType.atTower)
                return AIDefine.TowerType;

            //影侍,先不考虑影侍
            if (army.ArmyInfo.army_type == 8)
                return 1.0f;

            return 0;
        }
        //获取部队的兵种相克
        public static float GetRestraintValue(Army army, Army enemy)
        {
            // A relation of 1 maps to AIDefine.Restraint, 0 to NoRestraint, and any other result
            // to BeRestraint.
            int ret = DamageCalc.GetRestrainRelaiton(army, enemy);
            if (ret == 1)
                return AIDefine.Restraint;
            else if (ret == 0)
                return AIDefine.NoRestraint;
            return AIDefine.BeRestraint;
        }

        //获取部队的战力单位: 血量 * 行动力 * 火力分值
        public static float GetPowerUnit(Army army)
        {
            // HP × remaining motion × type firepower, e.g. HP 100, motion 3, power 2 gives 600; an
            // army with no motion left or an unlisted type contributes 0.
            if (army.FightInfo.attack_type == 0)
                return army.CurHP * army.CurMotion * GetPowerValue(army);

            return army.CurMotion * army.CurHP * GetPowerValue(army);
        }

        //根据AI策略类型和各策略权重得到部队的策略
        public static StrategyOption GetStrategy(Army army, float attackWeight, float retreatWeight, float defendWeight, int AIRation)
        {
            // AIRation works like a bit set: 1 Attack, 2 Retreat, 4 Defend, and 3, 5, 6, 7 are the
            // combinations drawn at random by weight. Any other code yields None.
            if (AIRation == 1)
                return StrategyOption.Attack;

            if (AIRation == 2)
                return StrategyOption.Retreat;

            if (AIRation == 4)
                return StrategyOption.Defend;

            //进攻或撤退
            if (AIRation == 3)
            {
                // Weights are truncated to int before the draw; a draw at or below the attack
                // weight picks Attack, so with 150 and 100 the draw runs up to 250 and Attack
                // takes roughly 150 of those 250 values.
                int attack = (int)attackWeight;
                int retreat = (int)retreatWeight;
                int total = attack + retreat;
                int rand = RandomHelper.RandomInt(1, total);
                if (rand <= attack)
                    return StrategyOption.Attack;
                return StrategyOption.Retreat;
            }

            //进攻或防守
            if (AIRation == 5)
            {
                int attack = (int)attackWeight;
                int defend = (int)defendWeight;
                int total = attack + defend;
                int rand = RandomHelper.RandomInt(1, total);
                if (rand <= attack)
                    return StrategyOption.Attack;
                return StrategyOption.Defend;
            }

            //撤退或防守
            if (AIRation == 6)
            {
                int retreat = (int)retreatWeight;
                int defend = (int)defendWeight;
                int total = retreat + defend;
                int rand = RandomHelper.RandomInt(1, total);
                if (rand <= retreat)
                    return StrategyOption.Retreat;
                return StrategyOption.Defend;
            }

            //三者皆有可能
            if (AIRation == 7)
            {
                int retreat = (int)retreatWeight;
                int defend = (int)defendWeight;
                int attack = (int)attackWeight;
                // The range is split in order retreat, defend, attack: with weights 100, 100, 300
                // a draw up to 100 retreats, up to 200 defends, and anything higher attacks.
                int rand = RandomHelper.RandomInt(1, retreat + defend + attack);
                if (rand <= retreat)
                    return StrategyOption.Retreat;
                if (rand <= retreat + defend)
                    return StrategyOption.Defend;
                return StrategyOption.Attack;
            }

            return StrategyOption.None;
        }

        //根据敌我战力对比得到各策略权重,选出本次行动的部队及其策略
        public static KeyValuePair<Army, StrategyOption> GetArmy(List<Army> actionArmy, float damageToEnemy, float damageToUs, int strategy, CellPos city, HexMap hexMap)
        {
            // Friend and foe are both resolved from the first army's position, so every army in
            // the list is treated as belonging to that side.
            List<Army> allEnemy = BattleHelper.GetEnemyArmys(actionArmy[0].CurPos);
            List<Army> allMyArmy = BattleHelper.GetMyArmys(actionArmy[0].CurPos);

            float enemyPower = 0f;
            float myPower = 0f;
            float powerRate;
            // The divisor is at least 1, so zero predicted damage to us gives no division by zero;
            // 30 dealt and 0 received gives 30.
            float damageRate = damageToEnemy / Math.Max(damageToUs, 1f);

            for (int i = 0; i < allEnemy.Count; ++i)
                enemyPower += GetPowerUnit(allEnemy[i]);

            for (int i = 0; i < allMyArmy.Count; ++i)
                myPower += GetPowerUnit(allMyArmy[i]);

            powerRate = enemyPower / myPower;

            // Each weight is floored at 100 by the outer Max. With s = powerRate + damageRate: s =
            // 2 gives attack (115−100)×3 = 45 → 100 and retreat negative → 100; s = 0.5 gives
            // attack 270, retreat 100; s = 4 gives attack 100, retreat and defend 270.
            float attackWeight = Math.Max(Math.Max(0f, (115f - (powerRate + damageRate) * 50f) * 3f), 100f);
            float retreatWeight = Math.Max(Math.Max(0f, ((powerRate + damageRate) * 50f - 110f) * 3f), 100f);
            float defendWeight = Math.Max(Math.Max(0f, ((powerRate + damageRate) * 50f - 110f) * 3f), 100f);

            float max = float.MinValue;
            Army ans = null;
            StrategyOption option = StrategyOption.Attack;
            // Each non-tower draws its own option; the score is action value × elite value + HP,
            // plus 15 per cell of distance to the city for Attack, minus it for Retreat, unchanged
            // for Defend. With action 10, HP 80, distance 4 this gives 150, 90 or 30.
            for (int i = 0; i < actionArmy.Count; ++i)
            {
                //塔不参与选择
                if (actionArmy[i].ArmyInfo.army_type == (int)eArmyType.atTower)
                    continue;

                StrategyOption temp = GetStrategy(actionArmy[i], attackWeight, retreatWeight, defendWeight, strategy);
                int dis = CostCalc.GetDistanceInDis(actionArmy[i].CurPos, city);
                float value;
                if (temp == StrategyOption.Attack)
                {
                    value = GetActionValue(actionArmy[i]) * GetEliteValue(actionArmy[i]) + actionArmy[i].CurHP + dis * 15;
                }
                else if (temp == StrategyOption.Defend)
                {
                    value = GetActionValue(actionArmy[i]) * GetEliteValue(actionArmy[i]) + actionArmy[i].CurHP;
                }
                else
                {
                    value = GetActionValue(actionArmy[i]) * GetEliteValue(actionArmy[i]) + actionArmy[i].CurHP - dis * 15;
                }

                if (value - max > differnce)
                {
                    max = value;
                    ans = actionArmy[i];
                    // The winner's own drawn option is returned with it, so the returned option
                    // belongs to the chosen army.
                    option = temp;
                }
            }
            return new KeyValuePair<Army, StrategyOption>(ans, option);
        }

        //传入的damage, damageToMe为 攻击的预测伤害, 掉血的预测伤害 
        //方法的返回值为 击杀所得价值 - 战斗损失的价值
        public static float GetAttackValue(Army me, Army enemy, ref float damage, ref float damageTome)
        {
            //damageFromMe为计算得到的该部队对敌方造成的伤害
            float damageFromMe = DamageCalc.GetAttackDamage(me, enemy);
            //damageToMe为计算得到的敌方快要，或者是正在对该部队造成的伤害
            float damageToMe = DamageCalc.GetAttackDamageToMe(enemy);
            // The out parameters receive the raw predictions; the return is level × (dealt −
            // received), e.g. level 2, 40 dealt, 25 received gives 30. The received part depends
            // only on the enemy.
            damage = damageFromMe;
            damageTome = damageToMe;
            return GetLevelValue(enemy) * (damageFromMe - damageToMe);
        }

        public static float GetChasingValue(Army my, Army enemy, HexMap map, List<Army> allMyArmy, List<Army> allEnemy, CellPos city)
        {
            //enemy距离我的最小消耗
            int cost = CostCalc.CanAttackMinCost(my.CurPos, my.FightInfo.max_range, my.FightInfo.min_range, enemy.CurPos);            
            // CanAttackMinCost returns −1 when no cell in range of the enemy can be reached; that
            // enemy scores 0.
            if (cost == -1) return 0;
            //计算手中我部队需要追逐会损失多少机动性和距离
            int actDis = (cost - 1) / my.CurMotion;
            //计算距离我方主城得到的距离
            int disValue = CostCalc.GetDistanceInDis(enemy.CurPos, city);
            // Enemies nearer our city score higher: city distance 2 with the example above gives
            // 200 − 30 − 150 = 20, then scaled by level and restraint.
            return (200 - (disValue * 15) - ((actDis + 1) * 50)) * GetLevelValue(enemy) * GetRestraintValue(my, enemy);

        }
        //得到追击分值最大的敌人
        public static Army GetMxChasingValue(Army my, List<Army> allEnemy, CellPos city, HexMap map, List<Army> allMyArmy)
        {
            // Returns null for an empty enemy list; Attack checks for that before pathing.
            float max = float.MinValue;
            Army ans = null;
            for (int i = 0; i < allEnemy.Count; ++i)
            {
                float temp = GetChasingValue(my, allEnemy[i], map, allMyArmy, allEnemy, city);
                if (temp - max > differnce)
                {
                    max = temp;
                    ans = allEnemy[i];
                }
            }
            return ans;
        }
        //得到攻击价值最大的敌人
        public static Army GetMxAttackValue(Army my, List<Army> enemy, ref float damage, ref float damageToMe)
        {
            // damage and damageToMe are overwritten only when a new best is taken, so they always
            // describe the returned enemy; with an empty list they are left as passed in and null
            // is returned.
            float max = float.MinValue;
            Army ans = null;
            for (int i = 0; i < enemy.Count; ++i)
            {
                float damageTemp = 0;
                float damageToMeTemp = 0;
                float temp = GetAttackValue(my, enemy[i], ref damageTemp, ref damageToMeTemp);
                if (temp - max > differnce)
                {
                    max = temp;
                    ans = enemy[i];
                    damage = damageTemp;
                    damageToMe = damageToMeTemp;
                }
            }
            return ans;
        }

        //防守价值:
        public static CellPos GetMxStrategyValue(List<CellPos> cells, CellPos city, List<Army> allMyArmy, HexMap map)
        {
            float max = float.MinValue;
            // cells[0] is read before the loop, so the list must be non-empty; callers check this
            // first.
            CellPos ans = cells[0];
            for (int i = 0; i < cells.Count; ++i)
            {
                float temp = GetStrategyValue(cells[i], allMyArmy, city, map);
                if (temp - max > differnce)
                {
                    max = temp;
                    ans = cells[i];
                }
            }
            return ans;
        }

        //安营扎寨价值:
        public static CellPos GetMxMoveValue(List<CellPos> cells, List<Army> allEnemy, List<Army> allMyArmy, CellPos city, HexMap map)
        {
            float max = float.MinValue;
            // Same non-empty requirement as GetMxStrategyValue, since cells[0] is the default
            // answer.
            CellPos ans = cells[0];
            for (int i = 0; i < cells.Count; ++i)
            {
                float temp = GetMoveValue(cells[i], allEnemy, city, allMyArmy, map);
                if (temp - max > differnce)
                {
                    max = temp;
                    ans = cells[i];
                }
            }
            return ans;
        }
        //得到效益函数的价值
        //移动力为0则不能移动, 部队类型为岩浆
        public static List<CellPos> RidePath(CellPos curPos, int nowPower, List<Army> allEnemy, List<Army> allMyArmy, HexMap map, CellPos city, CellPos armyPos)
        {
            return new List<CellPos>();
        }

        //计算当前回合是否还能发动针对防守价值最高的兵的攻击
        public static Strategy Attack(Army army, CellPos city, HexMap map)
        {
            // Orders are built in sequence: an optional move toward or into attack range, then the
            // attack, then whatever MoveAfterDeath adds.
            Strategy strategy = new Strategy();

            List<Army> allMyArmy  = BattleHelper.GetMyArmys(army.CurPos);
            List<Army> allEnemy   = BattleHelper.GetEnemyArmys(army.CurPos);

            List<CellPos> path1 = new List<CellPos>();
            //计算当前回合可以攻击的敌人
            List<Army> attackable = CostCalc.AllCanAttackArmy(army.CurPos, army.CurMotion, army.FightInfo.max_range, army.FightInfo.min_range);


            //当前无法攻击 /  攻击能力已经使用 
            if (attackable.Count == 0 || !army.CanAttack())
            {
                // With nothing to hit or no attack left, the army chases the enemy with the best
                // chasing value; the NoArrive path heads toward the enemy's cell without entering
                // it.
                Army max = GetMxChasingValue(army, allEnemy, city, map, allMyArmy);
                if(max != null)
                {
                    //根据求到的敌人移动
                    List<CellPos> path = CostCalc.GetShortestPathNoArrive(army.CurPos, army.CurMotion, max.CurPos, false);

                    for (int i = 0; i < path.Count; ++i)
                        path1.Add(path[i]);
                }
                // If no enemy was found, path1 is empty, so this is a move order that leaves the
                // army in place.
                moveOrder move1 = new moveOrder(army.CurPos, path1);
                strategy.Add(move1);
                return strategy;
            }

            //找到最适合攻击的敌人
            float damage            = 0;
            float damageToMe        = 0;
            // attackable is non-empty here, so a target is found and damage/damageToMe hold its
            // predictions.
            Army  attackArmy        = GetMxAttackValue(army, attackable, ref damage,ref damageToMe);

            //得到能够攻击该敌人的格子
            List<CellPos> attackPos = CostCalc.GetAllCellCanAttackEnemy(army.CurPos, army.CurMotion,
                army.FightInfo.max_range, army.FightInfo.min_range, attackArmy);
            //没有这样的格子则留在原来格子
            if (attackPos.Count == 0)
            {
                moveOrder move2 = new moveOrder(army.CurPos, path1);
                strategy.Add(move2);
                return strategy;
            }
            //在格子中选出最优的攻击价值
            CellPos aggresive  = GetMxStrategyValue(attackPos, city, allMyArmy, map);

            //求出终点
            List<CellPos> path2 = CostCalc.GetShortestPathCanArrive(army.CurPos, army.CurMotion, aggresive, false);

            for (int i = 0; i < path2.Count; ++i)
                path1.Add(path2[i]);

            //将分析得到的指令加回来
            strategy.Add(new moveOrder(army.CurPos, path1));

            // Predicted damage is rounded with Math.Round's default to-even rule, so 12.5 becomes
            // 12 and 13.5 becomes 14.
            attackOrder attack = new attackOrder(army.CurPos, attackArmy.CurPos, (int)Math.Round(damage), (int)Math.Round(damageToMe));
            strategy.Add(attack);


            //对派生出攻击辅助的策略判定
            strategy = StrategyCalc.MoveAfterDeath(strategy, army);

            // flag becomes 1 when MoveAfterDeath left something other than the attack as the last
            // order.
            int flag = 0;
            if (strategy.GetLast().oType != OrderType.otAttack)
                flag = 1;

            if (army.ArmyInfo.army_type == (int)eArmyType.atRide)
            {
                // The ride follow-up starts from the attack cell, or from the target's cell when
                // flag is set, with motion left after the move cost minus one more point; motion 5
                // and move cost 2 leave 2.
                int lost = CostCalc.GetMoveCost(army.CurPos, aggresive);
                if (flag == 1)
                {
                    aggresive = attackArmy.CurPos;
                }
                List<CellPos> way = RidePath(aggresive, army.CurMotion - lost - 1, allEnemy, allMyArmy, map, city, army.CurPos);
                if(way.Count > 0)
                {
                    strategy.Add(new moveOrder(army.CurPos, way));
                }

                return strategy;
            }
            else
            {
                return strategy;
            }
        }

        //当前格子的价值
        public static float GetStrategyValue(CellPos cell, List<Army> allMyArmy, CellPos city, HexMap map)
        {
            //地形加成
            float terrian = DamageCalc.GetDefensiveTerrainBonus(cell);
            //距离己方主城的距离若近则防守价值提升
            float dis = CostCalc.GetDistanceInDis(cell, city);

            for (int i = 0; i < allMyArmy.Count; ++i)
            {
                dis += CostCalc.GetDistanceInDis(cell, allMyArmy[i].CurPos);
            }
            //防御能力越高越好,距离越近越好
            return terrian / dis;
        }
        //当前格子的价值
        public static float GetMoveValue(CellPos cell, List<Army> enemys, CellPos city, List<Army> myArmy, HexMap map)
        {
            // Counts the enemies that could hit this cell with their current motion and range.
            int enemy = 0;
            for (int i = 0; i < enemys.Count; ++i)
            {
                //如果敌方能够攻击本格子,则enemy++
                if (CostCalc.IsCanAttack(enemys[i].CurPos, cell, enemys[i].CurMotion,
                    enemys[i].FightInfo.max_range, enemys[i].FightInfo.min_range))
                {
                    ++enemy;
                }
            }

            //当前格子能被攻击的可能性越小越好
            //驻扎在己方主城周边更好
            float teammateDis = 0.0f;
            for (int i = 0; i < myArmy.Count; ++i)
                teammateDis += CostCalc.GetDistanceInDis(cell, myArmy[i].CurPos);
            teammateDis += CostCalc.GetDistanceInDis(cell, city);

            // Each threat costs 50, each cell of summed distance to teammates and city costs 15,
            // and terrain bonus adds 100 per unit: 1 threat, distance 6, bonus 0.2 gives 500 − 50
            // − 90 + 20 = 380.
            return 500 - (enemy * 50) - (teammateDis * 15) + DamageCalc.GetDefensiveTerrainBonus(cell) * 100;
        }
        //格子是否为山地或森林
        public static bool GetTerrianType(CellPos cell)
        {
            // Reads the "default" map directly, so it ignores any map passed to the caller.
            HexCellType type = BattleHelper.DataMngr.MapMngr.GetMap("default").GetCell(cell).CellType;
            if (type == HexCellType.hctMountain)
                return true;
            if (type == HexCellType.hctForest)
                return true;
            return false;
        }
        //正常驻扎获得的分值
        public static float GetIncomeValue()
        {
            return AIDefine.Income;
        }
        //驻扎分值
        public static float GetStationValue(Army army, CellPos cell, List<Army> allEnemy, HexMap map, List<Army> allMyArmy, CellPos city)
        {
            //距离消耗
            int cost = CostCalc.CanAttackMinCost(army.CurPos, 0, 0, cell);
            float distance = 0;
            int dangerArmy = 0;
            for (int i = 0; i < allEnemy.Count; ++i)
            {
                if (CostCalc.IsCanAttack(allEnemy[i].CurPos, cell, allEnemy[i].CurMotion, allEnemy[i].FightInfo.max_range,
                    allEnemy[i].FightInfo.min_range))
                {
                    ++dangerArmy;
                }
            }

            for (int i = 0; i < allMyArmy.Count; ++i)
            {
                distance += CostCalc.GetDistanceInDis(allMyArmy[i].CurPos, cell);
            }
            distance += CostCalc.GetDistanceInDis(city, cell);

            // The first factor is integer turns to arrive: cost 4 with motion 3 gives 3/3 + 1 = 2;
            // one threat halves it to 1, and a summed distance of 5 gives 0.2.
            return ((cost - 1) / army.CurMotion + 1) * 1f / (dangerArmy + 1) / distance;

        }
        //从一个范围中得到最懂的驻扎格子
        public static CellPos GetMxStationCell(Army army, List<CellPos> cells, List<Army> allEnemy, List<Army> allMyArmy, CellPos city, HexMap map)
        {
            // The list must be non-empty, since cells[0] is read before the loop; Defend and
            // Reconn check this first.
            CellPos ans = cells[0];
            float max = float.MinValue;
            for (int i = 0; i < cells.Count; ++i)
            {
                float temp = GetStationValue(army, cells[i], allEnemy, map, allMyArmy, city);
                if (temp - max > differnce)
                {
                    max = temp;
                    ans = cells[i];
                }
            }
            return ans;
        }
        //坦克可以进行攻击后的操作
        public static Strategy Defend(Army army, CellPos city, HexMap map)
        {
            List<Army> allEnemy = BattleHelper.GetEnemyArmys(army.CurPos);
            List<Army> allMyArmy = BattleHelper.GetMyArmys(army.CurPos);

            Strategy strategy = new Strategy();
            int cost = 0;
            // On mountain or forest the search radius is the current motion; elsewhere it is three
            // times it, e.g. motion 2 gives 6 on open ground.
            if (GetTerrianType(army.CurPos))
            {
                cost = army.CurMotion;
            }
            else
            {
                cost = army.CurMotion * 3;
            }

            var cells = CostCalc.GetAllCanArriveCell(army.CurPos, cost, false);
            // With no reachable cells the strategy is returned with no orders.
            if (cells == null || cells.Count == 0)
            {
                return strategy;
            }

            CellPos station = GetMxStationCell(army, cells, allEnemy, allMyArmy, city, map);
            //若原地即为最适合驻扎的地点
            if (station == army.CurPos)
            {
                //坦克希望通过攻击操作达到机动性调节
                var attackable = CostCalc.AllCanAttackArmy(army.CurPos, cost, army.FightInfo.max_range,
                    army.FightInfo.min_range);
                float maxValue = float.MinValue;
                Army max = null;

                if (max == null || maxValue - GetIncomeValue() < differnce)
                {
                    strategy.Add(new KeepOrder(army.CurPos));
                    return strategy;
                }
                return Attack(army, city, map);
            }

            // The path budget is CurMotion, while the candidate cells were gathered with cost,
            // which can be up to three times larger.
            var path = CostCalc.GetShortestPathCanArrive(army.CurPos, army.CurMotion, station, false);
            strategy.Add(new moveOrder(army.CurPos, path));
            return strategy;
        }
        //撤退的分值和攻击的分值相同
        //撤退可以得到贡献
        //如果撤退都不划算,那么就别撤退了
        public static Strategy Retreat(Army army, HexMap map, CellPos city)
        {
            Strategy strategy = new Strategy();
            // Farther than 3 from the city the army always heads home; the NoArrive path moves
            // toward the city without entering its cell.
            if (CostCalc.GetDistanceInDis(army.CurPos, city) > 3)
            {
                List<CellPos> path = CostCalc.GetShortestPathNoArrive(army.CurPos, army.CurMotion, city, false);
                strategy.Add(new moveOrder(army.CurPos, path));
                return strategy;                
            }
            else 
            {
                float damageTemp = 0;
                float damageToMeTemp = 0;
                List<Army> attackable = CostCalc.AllCanAttackArmy(army.CurPos, army.CurMotion, army.FightInfo.max_range, army.FightInfo.min_range);
                float attackValue = float.MinValue;
                Army attackArmy = null;
                //可以攻击任何一支部队
                if (attackable != null && attackable.Count != 0)
                {
                    attackArmy = GetMxAttackValue(army, attackable, ref damageTemp, ref damageToMeTemp);
                    damageTemp = 0;
                    damageToMeTemp = 0;
                    attackValue = GetAttackValue(army, attackArmy, ref damageTemp, ref damageToMeTemp);
                }
                // Attacking is chosen when the best attack value is at least the income value;
                // Attack then repeats its own target selection.
                if(attackArmy != null && attackValue >= GetIncomeValue())
                {
                    //攻击价值不低于驻扎收益则攻击
                    return Attack(army, city, map);
                }
                // Otherwise the army keeps moving toward the city.
                List<CellPos> path = CostCalc.GetShortestPathNoArrive(army.CurPos, army.CurMotion, city, false);
                strategy.Add(new moveOrder(army.CurPos, path));
                return strategy;
            }
        }

        //移动需要考虑能够攻击的位置,如果当前无法移动, 则选择攻击
        //斥候的攻击
        //除非本回合优先侦查(只能ominrange等于max range等于1)
        //不可以攻击能找到的任何一个位置
        //斥候可行动能力采用驻扎分值——追击分值与周边分值总和
        public static Strategy Reconn(Army army, HexMap map, CellPos city)
        {
            List<Army> allMyArmy = BattleHelper.GetMyArmys(army.CurPos);
            List<Army> allEnemy = BattleHelper.GetEnemyArmys(army.CurPos);

            Strategy strategy = new Strategy();
            int cost = army.CurMotion;
            List<CellPos> cells = new List<CellPos>();
            CellPos curPos = army.CurPos;

           

            // With no motion left the scout only keeps its position.
            if (cost > 0)
            {
                //当前无法攻击,则进入驻扎策略
                List<Army> attack = CostCalc.AllCanAttackArmy(curPos, cost, army.FightInfo.max_range,
                    army.FightInfo.min_range);
                // With nothing in reach to attack, the scout moves to the best station cell
                // reachable with its motion.
                if(attack.Count == 0)
                {
                    List<CellPos> cell = CostCalc.GetAllCanArriveCell(curPos, cost, false);
                    if(cell != null && cell.Count != 0)
                    {
                        CellPos move = GetMxStationCell(army, cell, allEnemy, allMyArmy, city, map);

                        List<CellPos> path = CostCalc.GetShortestPathCanArrive(curPos, cost, move, false);
                        for (int i = 0; i < path.Count; ++i)
                            cells.Add(path[i]);

                        strategy.Add(new moveOrder(army.CurPos, cells));
                        return strategy;
                    }
                    //无法移动, 无法攻击,则留守在原地
                    strategy.Add(new KeepOrder(army.CurPos));
                    return strategy;
                }
                //根据价值函数得到当前移动得到最好的格子,进行移动
                //代替派生策略
                List<CellPos> moveCells = new List<CellPos>();

                float damageTemp = 0;
                float damageToMeTemp = 0;

                Army bestArmy = GetMxAttackValue(army, attack, ref damageTemp, ref damageToMeTemp);

                // Cells from which the best-valued target can be hit; if there are none the
                // strategy is returned with no orders.
                List<CellPos> best = CostCalc.GetAllCellCanAttackEnemy(curPos, cost, army.FightInfo.max_range, army.FightInfo.min_range, bestArmy);

                if(best != null && best.Count != 0)
                {

                    CellPos aggresive = GetMxStrategyValue(best, city, allMyArmy, map);
                    List<CellPos> path = CostCalc.GetShortestPathCanArrive(curPos, cost, aggresive, false);

                    for(int i = 0; i < path.Count; ++i)
                    {
                        moveCells.Add(path[i]);
                    }
                    strategy.Add(new moveOrder(army.CurPos, moveCells));
                    // Damage predictions are rounded the same way as in Attack, and MoveAfterDeath
                    // may append orders after the hit.
                    attackOrder attackOrfer = new attackOrder(army.CurPos, bestArmy.CurPos, (int)Math.Round(damageTemp), (int)Math.Round(damageToMeTemp));
                    strategy.Add(attackOrfer);
                    strategy = StrategyCalc.MoveAfterDeath(strategy, army);
                }

                return strategy;
            }
            else
            {
                strategy.Add(new KeepOrder(army.CurPos));
                return strategy;
            }
            
        }
        //炮塔的决策方式
        //如果能打一定打
        //否则什么都不做
        public static Strategy Tower(Army army, HexMap map)
        {
            Strategy strategy = new Strategy();
            //计算当前回合可以攻击的敌人
            List<Army> attackable = CostCalc.AllCanAttackArmy(army.CurPos, army.CurMotion, army.FightInfo.max_range, army.FightInfo.min_range);
            if(attackable.Count != 0)
            {
                float damageTemp = 0;
                float damageToMeTemp = 0;

                Army bestArmy = GetMxAttackValue(army, attackable, ref damageTemp, ref damageToMeTemp);
                strategy.Add(new attackOrder(army.CurPos, bestArmy.CurPos, (int)Math.Round(damageTemp), (int)Math.Round(damageToMeTemp)));
            }
            else
            {
                strategy.Add(new KeepOrder(army.CurPos));
            }
            return strategy;
        }
    }
}
