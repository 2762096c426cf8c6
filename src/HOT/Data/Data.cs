/*
 * Groups integer constants into holder classes: army ids, tactics ids, buff effect types and the
 * maximum army star level. As const fields their values are copied into calling code at compile
 * time, so changing one needs every assembly that uses it rebuilt.
 */
namespace HOT.Data
{
    public class CArmyID
    {
        /// <summary>
        /// Army ids run 1 to 20 without gaps; the comments mark 11 and above as castle, tower and
        /// guard entries.
        /// </summary>
        public const int aidScout = 1;      //斥候
        public const int aidInfantry = 2;   //步兵
        public const int aidArcher = 3;     //弓箭兵
        public const int aidSpearman = 4;   //长矛兵
        public const int aidCavalry = 5;    //骑兵
        public const int aidBallista = 6;   //弩兵
        public const int aidCatapult = 7;   //投石机
        public const int aidElephant = 8;   //战象
        public const int aidNinja = 9;      //忍者
        public const int aidRiprap = 10;     //砾石

        public const int aidCastle = 11;    //城堡
        public const int aidHighTower = 12; //箭塔（空）
        public const int aidArcherTower = 13;//箭塔-箭塔兵
        public const int aidTurret = 14;    //箭塔-炮塔
        public const int aidCrossbowTower = 15;//箭塔-弩塔
        public const int aidArtillery = 16; //炮塔
        public const int aidFireTower = 17; //炮塔-火塔
        public const int aidBallistaDen = 18;//弩塔
        public const int aidBallistaTower = 19;//弩塔-上弦塔
        public const int aidGuardForce = 20; //警卫部队
    }

    public class CTacticsID
    {
        public const int Besiege = 1;     //攻坚
        public const int Compose = 2;     //合成
        public const int Garrison = 3;   //驻守
    }

    public class CBuffType
    {
        /// <summary>
        /// Buff types run 1 to 10 with no zero entry.
        /// </summary>
        public const int BTForceChange = 1; //改变兵力
        public const int BTExpandRange = 2; //扩大射程
        public const int BTBackoff = 3; //击退
        public const int BTAddAction = 4; //增加行动力
        public const int BTReduceAction = 5; //减少行动力
        public const int BTSucking = 6; //持续吸怒
        public const int BTSputtering = 7; //持续放怒
        public const int BTFreeze = 8; //冰冻无法行动
        public const int BTAddAnger = 9; //增加怒气
        public const int BTAddHPAndPower = 10; //增加攻击、血量
    }

    public class DataDefine
    {
        public const int Max_ArmyLevel = 3;     //军队最大星级
    }
}
