/*
 * Fixed AI tuning numbers: power coefficients and action values per unit type, an elite
 * multiplier, type multipliers measured against melee units, counter multipliers and an income
 * value. Being const, the values are compiled into every place that reads them.
 */
namespace HOT.Battle.AI
{
    public class AIDefine
    {
        public const float MeleeUnitPower = 1;     //近战力量系数
        public const float ReconnaissanceUnitPower = 1f;    //侦察力量系数
        public const float RiderUnitPower = 1.1f;      //骑兵力量系数
        public const float ProjectionUnitPower = 0.8f; //远程力量系数
        public const float PressingUnitPower = 0.9f;   //压制军力量系数
        public const float LongHandleUnitPower = 1;    //长柄力量系数

        /// <summary>
        /// Action values run from 67 for melee up to 100 for reconnaissance.
        /// </summary>
        public const float MeleeUnitAction = 67f;      //近战军行动力
        public const float ReconnaissanceUnitAction = 100f; //侦察军行动力
        public const float RiderUnitAction = 85f;      //骑兵行动力
        public const float ProjectionUnitAction = 80f; //远程行动力
        public const float PressingUnitAction = 73f; //压制军行动力
        public const float LongHandleUnitAction = 70f; //长柄行动力

        /// <summary>
        /// Elite units weigh 1.1 times a normal unit, which stays at 1.
        /// </summary>
        public const float EliteUnit = 1.1f; //精英军
        public const float UnEliteUnit = 1f; //普通军

        //兵种付乘 以近战为基础兵种
        public const float MeleeUnitType = 1f; //近战付乘 
        public const float ReconnaissanceUnitType = 1f; //侦察付乘
        public const float RiderUnitType = 1.1f; //骑兵付乘
        public const float ProjectionUnitType = 1.2f; //远程付乘
        public const float PressingUnitType = 1.2f; //压制付乘
        public const float BuildingType = 1f; //建筑付乘
        public const float TowerType = 0.3f; //了望塔付乘
        public const float LongHandleUnitType = 1f; //长柄付乘
        /// <summary>
        /// 1.2 when a unit type counters its target, 1 when neither counters, and 0.8 in the case
        /// marked in the comment below.
        /// </summary>
        public const float Restraint = 1.2f; //兵种克制付乘
        public const float NoRestraint = 1f;
        public const float BeRestraint = 0.8f; //克制近战付乘
        //end
        public const float Income = 10; //收入
    }
}
