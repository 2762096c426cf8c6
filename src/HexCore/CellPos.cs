/*
 * A value-type grid coordinate of two ints that compares and hashes by its fields, so it can serve
 * as a dictionary key or set member and be checked with == and !=.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace HexCore
{
    public struct CellPos
    {
        public int x;
        public int y;
        public CellPos(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        #region overrides
        //用于字段或属性类型是引用（reference）的场合
        //值类型是值（value）而不是引用（reference），对于值类型
        public override bool Equals(object obj)
        {
            // A non-CellPos or null argument returns false before the unbox on the next line, so
            // that cast cannot throw.
            if (!(obj is CellPos))
                return false;
            CellPos item = (CellPos)obj;
            return this.x == item.x && this.y == item.y;
        }

        //用于排序、搜索，如果没有Equals方法，就不能得到对象之间的比较依据。
        public override int GetHashCode()
        {
            // Folds x and then y into a seed with a fixed multiplier, so (1,2) and (2,1) hash
            // differently; overflow wraps in C#'s default unchecked context.
            int num = 1502939027;
            num = num * -1521134295 + this.x.GetHashCode();
            num = num * -1521134295 + this.y.GetHashCode();
            return num;
        }
        #endregion

        #region operators
        /// <summary>
        /// Each get builds a fresh value, so callers may change the result without touching a
        /// shared instance.
        /// </summary>
        public static CellPos Zero
        {
            get { return new CellPos(0, 0); }
        }

        public static CellPos One
        {
            get { return new CellPos(1, 1); }
        }

        public static CellPos Minus
        {
            get { return new CellPos(-1, -1); }
        }

        /// <summary>
        /// Both operands get boxed for object.Equals, and a boxed struct is never null, so the
        /// comparison comes down to the field check below.
        /// </summary>
        public static bool operator ==(CellPos ls, CellPos rs)
        {
            if (object.Equals(ls, null) || object.Equals(rs, null))
            {
                return object.Equals(ls, rs);
            }

            return ls.x == rs.x && ls.y == rs.y;
        }
        public static bool operator !=(CellPos ls, CellPos rs)
        {
            if (object.Equals(ls, null) || object.Equals(rs, null))
            {
                return !object.Equals(ls, rs);
            }

            return !(ls.x == rs.x && ls.y == rs.y);
        }
        #endregion
    }
}
