using UnityEngine;

namespace HOT.Battle {
    /// <summary>
    /// 数据管理接口
    /// </summary>
    public interface IDataManager {
        LordManager LordMngr { get; }
        HexCore.HexMapManager MapMngr { get; }
        RoundManager RoundMngr { get; }
        BattleData BatData { get; }
        /// <summary>
        /// Vision is looked up per lord token, while every other manager here is a single shared
        /// property.
        /// </summary>
        VisionManager GetVisionMngr(string LordToken);
        DamageStatistics DamageStatis { get; }

        /// <summary>
        /// 清除数据, 战斗结束时调用
        /// </summary>
        void Clear();
        /// <summary>
        /// 销毁数据, 退出战场时调用
        /// </summary>
        void Destroy();
    }
}
