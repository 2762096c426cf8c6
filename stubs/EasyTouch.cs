// Stands in for the EasyTouch plug-in (namespace HedgehogTeam.EasyTouch): the touch events the
// game subscribes to, the touch count and the two-finger position. Here the touch screen is the
// host: its tap, pinch and fingerdrag commands call Tap, Pinch and Drag below, which set the
// touch state and raise the events.
using System;
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaPinch;
    }

    /// <summary>
    /// The scene's EasyTouch object; instance is set when it wakes.
    /// </summary>
    public class EasyTouch : MonoBehaviour
    {
        public static EasyTouch instance;

        public static event Action<Gesture> On_TouchUp;
        public static event Action<Gesture> On_PinchIn;
        public static event Action<Gesture> On_PinchOut;
        public static event Action<Gesture> On_PinchEnd;
        public static event Action<Gesture> On_Drag;

        // The gesture being raised and its finger count; no finger touches between gestures.
        static Gesture current = new Gesture();
        static int touchCount;

        void Awake()
        {
            instance = this;
        }

        public static int GetTouchCount()
        {
            return touchCount;
        }

        public Vector2 GetTwoFingersPos()
        {
            return current.position;
        }

        public Vector2 GetTwoFingersDeltaPos()
        {
            return current.deltaPosition;
        }

        /// <summary>
        /// One finger released at screen point pos: On_TouchUp.
        /// </summary>
        public static void Tap(Vector2 pos)
        {
            Raise(On_TouchUp, 1, new Gesture { position = pos });
        }

        /// <summary>
        /// One finger dragged by delta: On_Drag.
        /// </summary>
        public static void Drag(Vector2 delta)
        {
            Raise(On_Drag, 1, new Gesture { deltaPosition = delta });
        }

        /// <summary>
        /// Two fingers pinching by delta: On_PinchIn when delta &lt; 0, On_PinchOut when delta &gt; 0,
        /// each with deltaPinch = |delta|, then On_PinchEnd.
        /// </summary>
        public static void Pinch(float delta)
        {
            Gesture g = new Gesture { deltaPinch = Math.Abs(delta) };
            if (delta < 0)
                Raise(On_PinchIn, 2, g);
            else if (delta > 0)
                Raise(On_PinchOut, 2, g);
            Raise(On_PinchEnd, 2, g);
        }

        // A handler of an object that is gone (a scene that was torn down) is not called.
        static void Raise(Action<Gesture> handler, int fingers, Gesture g)
        {
            current = g;
            touchCount = fingers;
            if (handler != null)
                foreach (Action<Gesture> h in handler.GetInvocationList())
                    if (!(h.Target is UnityEngine.Object) || (UnityEngine.Object)h.Target != null)
                        h(g);
            touchCount = 0;
        }
    }
}
