/*
 * Pans and zooms a two-level camera rig: this transform moves over the map in x and z, and the
 * child stick moves along its local z to set the viewing distance. Drags arrive from EasyTouch
 * gestures and from HexTouch.onDragCell, pinches from EasyTouch, and wheel input from Update; all
 * subscriptions are made in Awake and removed in OnDestroy. SetData must run before panning,
 * because it supplies the map size that ClampPosition uses.
 */
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

using HedgehogTeam.EasyTouch;
using UnityEngine.EventSystems;

namespace HexCore
{
    public class HexMapCamera : MonoBehaviour
    {
        public Transform stick;

        public float stickMinZoom;
        public float stickMaxZoom;

        public float mouseSensitivity = 8f;
        public float dragScale = 0.012f;

        public float moveSpeed;

        /// <summary>
        /// Normalized zoom, 0 at stickMinZoom and 1 at stickMaxZoom; pinch and wheel change it in
        /// steps.
        /// </summary>
        private float zoom = 1f;

        private int mapWidth;
        private int mapHeight;

        private Vector3 defaultStick_10x10 = new Vector3(0, 0, -86f);
        private Vector3 defaultStick_20x20 = new Vector3(0, 0, -127f);

        public bool DragSwitch = true;

        void Awake()
        {
            EasyTouch.On_PinchIn += OnHandlePinchIn;
            EasyTouch.On_PinchOut += OnHandlePinchOut;
            EasyTouch.On_PinchEnd += OnHandlePinchEnd;
            EasyTouch.On_Drag += OnHandleDrag;

            HexTouch.Instance.onDragCell += OnHandleDrag;
        }
        void OnDestroy()
        {
            EasyTouch.On_PinchIn -= OnHandlePinchIn;
            EasyTouch.On_PinchOut -= OnHandlePinchOut;
            EasyTouch.On_PinchEnd -= OnHandlePinchEnd;
            EasyTouch.On_Drag -= OnHandleDrag;

            HexTouch.Instance.onDragCell -= OnHandleDrag;
        }
        public void SetData(int width, int height, int mapDimensions, CellPos middlePos)
        {
            mapWidth = width;
            mapHeight = height;

            SetDefaultPos(mapDimensions, middlePos);
        }
        private void SetDefaultPos(int mapDimensions, CellPos middlePos)
        {
            // Maps of up to 100 cells use the nearer stick offset; larger maps use the farther
            // one.
            if (mapDimensions <= 100)
            {
                stick.localPosition = defaultStick_10x10;
            }
            else
            {
                stick.localPosition = defaultStick_20x20;
            }

            transform.localPosition = HexMetrics.GetWorldPosByCoord(middlePos);
            // The inverse of the Lerp in AdjustZoom, so later zooming continues from this offset.
            // Example: with stickMinZoom −200 and stickMaxZoom −50, an offset of −86 gives (−86 +
            // 200) / 150 = 0.76.
            zoom = (stick.localPosition.z - stickMinZoom) / (stickMaxZoom - stickMinZoom);
        }
        void OnHandleDrag(PointerEventData eventData)
        {
            if (!DragSwitch)
            {
                return;
            }

            var delta = eventData.delta * mouseSensitivity;

            // Negated so the map follows the finger: dragging right moves the rig left.
            var xDelta = -(delta.x * dragScale);
            var zDelta = -(delta.y * dragScale);

            if (0 != xDelta || 0 != zDelta)
            {
                AdjustPosition(xDelta, zDelta);
            }
        }
        void OnHandleDrag(Gesture gesture)
        {
            if (!DragSwitch)
            {
                return;
            }

            //如果是双指操作则不要触发该事件
            if (EasyTouch.GetTouchCount() > 1)
            {
                return;
            }

            var delta = gesture.deltaPosition*mouseSensitivity;
            var xDelta = -(delta.x * dragScale);
            var zDelta = -(delta.y * dragScale);
            if (0 != xDelta || 0 != zDelta)
            {
                AdjustPosition(xDelta, zDelta);
            }
        }

        private void AdjustPosition(float xDelta, float zDelta)
        {
            //这里的y一定要设置为0,如果不设置为0,会出现点击了左上角之后，水平移动的速度比之前快很多
            Vector3 direction = transform.localRotation * new Vector3(xDelta, 0f, zDelta).normalized;
            //迷之单位统一
            float damping = Mathf.Max(Mathf.Abs(xDelta), Mathf.Abs(zDelta));
            // Speed scales with the larger axis delta and the frame time, while direction comes
            // from the normalized vector turned by the rig's rotation.
            float distance = moveSpeed * damping * Time.deltaTime;
            Vector3 position = transform.localPosition;
            position += direction * distance;
            transform.localPosition = ClampPosition(position);
        }

        private Vector3 ClampPosition(Vector3 position)
        {
            // x is clamped to the centre of the last column: width 10 gives 9 × 17.32 ≈ 155.9,
            // because columns are two innerRadius steps apart.
            float xMax = (mapWidth - 1) * (2f * HexMetrics.innerRadius);
            position.x = Mathf.Clamp(position.x, 0f, xMax);

            float zMax = (mapHeight - 1) * (1.5f * HexMetrics.outerRadius);
            position.z = Mathf.Clamp(position.z, 0f, zMax);

            return position;
        }

        private void Update()
        {
            //编辑器下鼠标滚动调整大小，自动化测试下会有问题
            float zoomDelta = Input.GetAxis("Mouse ScrollWheel");
            if (0f != zoomDelta)
            {
                AdjustZoom(zoomDelta);
            }
        }

        private void AdjustZoom(float delta)
        {
            // Clamped to 0..1 so the stick never leaves the range between stickMinZoom and
            // stickMaxZoom.
            zoom = Mathf.Clamp01(zoom + delta);

            float distance = Mathf.Lerp(stickMinZoom, stickMaxZoom, zoom);
            stick.localPosition = new Vector3(0f, 0f, distance);
        }

        private void OnHandlePinchIn(Gesture gesture)
        {
            // Only pinches with exactly two fingers zoom; pinching in passes a negative delta,
            // which zooms toward stickMinZoom.
            if(EasyTouch.GetTouchCount()==2)
            OnPinch(-gesture.deltaPinch, EasyTouch.instance.GetTwoFingersPos(), EasyTouch.instance.GetTwoFingersDeltaPos());
        }
        private void OnHandlePinchOut(Gesture gesture)
        {
            if (EasyTouch.GetTouchCount() == 2)
            OnPinch(gesture.deltaPinch, EasyTouch.instance.GetTwoFingersPos(), EasyTouch.instance.GetTwoFingersDeltaPos());
        }
        private void OnHandlePinchEnd(Gesture gesture)
        {
           
        }

        private void OnPinch(float delta, Vector2 pinchCenterPos, Vector2 deltaPos)
        {
            // Scaled down, so a deltaPinch of 100 changes zoom by 0.1.
            delta = delta / 1000f;
            AdjustZoom(delta);
        }

    }
}
