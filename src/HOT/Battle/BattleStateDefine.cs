/*
 * Integer codes for a battle's state: fighting, won or lost.
 */
using HOT.Data;
using HexCore;

namespace HOT.Battle
{
    public class BattleStateDefine
    {
        public const int Fighting = 0;
        public const int Win = 1;
        public const int Lose = 2;
    }
}
