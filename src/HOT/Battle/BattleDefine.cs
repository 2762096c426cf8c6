/*
 * Shared battle constants and the two camp ids compared against GetArmyCamp results; Round is a
 * mutable static that scoring reads.
 */
namespace HOT.Battle
{
    public class BattleDefine
    {
        public const int Max_Energy = 100;
        public const int Max_Level = 20;

        //  AI类型
        public const int NearAttacker = 0;
        public const int FarAttacker = 1;

        //  伤害类型
        public const int Damage_Single = 1;
        public const int Damage_Multi = 2;

        public static int Round = 1;
    }

    public class LordDCamp
    {
        public static readonly int Blue = 1;
        public static readonly int Red = 2;
    }
}
