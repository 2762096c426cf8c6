/*
 * Keeps the six neighbour offsets for the grid and a lookup from terrain type to texture.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HexCore
{
    public class HexDefine
    {
        //相邻的6个格子
        public static int[,] go = new int[6, 2]
        {
            { 1, 1 }, { 2, 0 },
            { 1, -1 }, { -1, -1 },
            { -2, 0 }, { -1, 1 }
        };

        public static Dictionary<HexCellType, Texture2D> DicTexture = new Dictionary<HexCellType, Texture2D>();

        public HexDefine()
        {

        }

        /// <summary>
        /// Returns null for any type with no entry in DicTexture.
        /// </summary>
        public static Texture2D GetTexture(HexCellType hct)
        {
            if (DicTexture.ContainsKey(hct))
            {
                return DicTexture[hct];
            }
            return null;
        }
    }
}
