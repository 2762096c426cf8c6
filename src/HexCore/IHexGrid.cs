using System.Collections.Generic;
using UnityEngine;

namespace HexCore {
    /// <summary>
    /// 格子系统管理接口
    /// </summary>
    public interface IHexGrid {
        /// <summary>
        /// 创建一个格子
        /// </summary>
        /// <param name="index">格子索引</param>
        /// <param name="type">格子类型</param>
        void CreateCell(CellPos index, HexCellType type);

        /// <summary>
        /// 移除一个格子
        /// </summary>
        /// <param name="index">格子索引</param>
        void RemoveCell(CellPos index);

        /// <summary>
        /// 刷新一个格子类型
        /// </summary>
        /// <param name="index">格子索引</param>
        /// <param name="type">格子类型</param>
        void RefreshCell(CellPos index, HexCellType type);

        /// <summary>
        /// 判断格子索引是否已存在
        /// </summary>
        /// <param name="index">格子索引</param>
        /// <returns>true:存在 false:不存在</returns>
        bool IsExistCell(CellPos index);

        /// <summary>
        /// 设置格子高亮显示/关闭高亮显示
        /// </summary>
        /// <param name="index">格子索引</param>
        /// <param name="c">渐变颜色</param>
        /// <param name="show">是否显示</param>
        void SetCellHighlight(CellPos index, Color c, bool show);

        /// <summary>
        /// 清除高亮显示
        /// </summary>
        void ClearCellHightlight();

        /// <summary>
        /// 设置格子禁止标记显示/关闭禁止标记显示
        /// </summary>
        /// <param name="index">格子索引</param>
        /// <param name="show">是否显示</param>
        void SetCellForbidShow(CellPos index, bool show);

        /// <summary>
        /// 清除禁止标记
        /// </summary>
        void ClearCellForbid();

        /// <summary>
        /// 显示烟雾弹效果
        /// </summary>
        void ShowSmokeBombEffect(CellPos index);

        /// <summary>
        /// 显示双刀流斩效果
        /// </summary>
        void ShowDoubleSwordEffect(List<CellPos> cellLst);

        /// <summary>
        /// Counterpart of ShowDoubleSwordEffect; it clears the effect from every cell it was shown
        /// on.
        /// </summary>
        void ClearDoubleSwordEffect();

        /// <summary>
        /// 格子边框显示
        /// </summary>
        void ShowCellEdge(List<CellPos> cellLst, Color c);

        /// <summary>
        /// Counterpart of ShowCellEdge; edges are cleared whatever colour they were drawn with.
        /// </summary>
        void ClearCellEdge();

        /// <summary>
        /// 显示视野范围
        /// </summary>
        void ShowCellVision(List<CellPos> cellLst);

        /// <summary>
        /// Counterpart of ShowCellVision; it clears the whole vision range in one call.
        /// </summary>
        void ClearCellVision();

        /// <summary>
        /// 显示所有格子坐标
        /// </summary>
        void ShowAllCellPos();

        void Clear();
        void Destroy();
    }
}
