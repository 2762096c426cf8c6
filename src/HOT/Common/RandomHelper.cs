/*
 * Produces random integers, seeding a new System.Random from cryptographic bytes on every call.
 */
using System;


namespace HOT.Common
{
    public class RandomHelper
    {
        /// <summary>
        /// 产生随机种子
        /// </summary>
        /// <returns></returns>
        public static int CreateSeed()
        {
            byte[] value = new byte[4];   //种子数值4个字节
            System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider();
            rng.GetBytes(value);
            rng.Dispose();

            // The four random bytes span the whole int range, so the seed may be negative.
            return System.BitConverter.ToInt32(value, 0);
        }

        /// <summary>
        /// 获取一个[min, max)的随机数
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public static int RandomInt(int min, int max)
        {
            Random seed = new Random(CreateSeed());
            // Next excludes max: RandomInt(1, 7) returns 1 to 6, and equal bounds return min.
            return seed.Next(min, max);
        }
    }
}
