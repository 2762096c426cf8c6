/*
 * Lets a UI dialog be dragged by the pointer while the grabbed point stays under the cursor.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace HOT.Common
{
    #region 对话框的拖拽
    public class DragDialog : MonoBehaviour, IDragHandler, IBeginDragHandler
    {
        //位置偏差
        private Vector3 offset;
        //开始拖拽
        public void OnBeginDrag(PointerEventData eventData)
        {
            //获取对话框与鼠标的偏差
            offset = transform.position - new Vector3(eventData.position.x, eventData.position.y, transform.position.z);
        }

        //拖拽中
        public void OnDrag(PointerEventData eventData)
        {
            // For example, a dialog at (400,300) grabbed at (420,310) has offset (-20,-10); moving
            // the pointer to (500,350) puts it at (480,340). Depth is kept unchanged.
            transform.position = offset + new Vector3(eventData.position.x, eventData.position.y, transform.position.z);
        }
    }
    #endregion
}
