using UnityEngine;

namespace HexCore {
    /// <summary>
    /// 序列化接口
    /// </summary>
    public interface IHexSerialization {
        /// <summary>
        /// 保存方法
        /// </summary>
        /// <returns>序列化数据</returns>
        string Save(HexMap map);

        /// <summary>
        /// 载入方法
        /// </summary>
        /// <param name="data">序列化数据</param>
        /// <returns>格子信息列表</returns>
        HexMap Load(string data);
    }
}
