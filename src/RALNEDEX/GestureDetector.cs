/*
 * Turns mouse or first-touch input into gesture events each frame. A press records its start
 * point, and release fires onSwipe with the vector from that start. While held, onMove gets the
 * per-frame delta, or onZoom gets a pinch amount when two touches are down. An optional overlay
 * rectangle limits where input counts, and Instance points at the last enabled detector.
 */
using UnityEngine;

namespace RALNEDEX
{
    /// <summary>
    /// Component for detect touches on screen.
    /// </summary>
    public class GestureDetector : MonoBehaviour
    {
        /// <summary> Callback for OnSwipe event. </summary>
        /// <param name="swipeVector"> Simbolize direction and length swiping. </param>
        public delegate void SwipeDelegate(Vector2 swipeVector);

        /// <summary>
        /// Receives the pointer's movement since the previous frame.
        /// </summary>
        public delegate void MoveDelegate(Vector2 swipeVector);

        /// <summary>
        /// Positive when two fingers move together, negative when they spread.
        /// </summary>
        public delegate void ZoomDelegate(float zoomDelta);

        /// <summary>
        /// Set on enable and cleared on disable, so it is null while no detector is enabled.
        /// </summary>
        private static GestureDetector instance;

        public RectTransform touchOverlay;

        private Vector3 prevTouchPosition;

        private Vector3 pressStartPosition;

        private bool isPressed;

        private Canvas canvas;

        /// <summary> Event will be called whan touches screen and dragging. </summary>
        public event SwipeDelegate onSwipe;

        public event MoveDelegate onMove;

        public event ZoomDelegate onZoom;

        /// <summary> Link to a single instance of the GestureDetector. </summary>
        public static GestureDetector Instance
        {
            get { return instance; }
        }

        private void Awake()
        {
            canvas = GetComponentInParent<Canvas>();

            if (canvas == null && touchOverlay != null)
            {
                // Only logs; without a Canvas the overlay bounds check below is skipped.
                Debug.Log("GestureDetector have to be a child of Canvas for access to extended touch functionality.");
            }
        }

        private void Update()
        {
            if (touchOverlay != null && canvas != null)
            {
                var overlayPos = touchOverlay.position;
                var overlaySize = touchOverlay.rect;
                var mousePos = Input.mousePosition;

                // Treats the overlay's position as its top-left corner in screen pixels. At (100,
                // 500), 200 × 100 and scaleFactor 2, the area is x 100–500 and y 300–500. Leaving
                // it drops the press without a swipe.
                if (mousePos.x < overlayPos.x || mousePos.x > overlayPos.x + overlaySize.width * canvas.scaleFactor
                    || mousePos.y > overlayPos.y || mousePos.y < overlayPos.y - overlaySize.height * canvas.scaleFactor)
                {
                    isPressed = false;
                    return;
                }
            }

            // The isPressed guard keeps a repeated button-down from moving the start point of a
            // press already running.
            if (Input.GetMouseButtonDown(0) && !isPressed)
            {
                isPressed = true;
                prevTouchPosition = Input.mousePosition;
                pressStartPosition = Input.mousePosition;
            }

            if (Input.GetMouseButtonUp(0))
            {
                if (onSwipe != null && isPressed)
                {
                    // A swipe is measured from where the press began.
                    onSwipe(Input.mousePosition - pressStartPosition);
                }

                isPressed = false;
            }

            if (!isPressed)
            {
                return;
            }

            // On frames with two touches zoom replaces move, and the previous position is still
            // updated afterwards.
            if (Input.touchCount == 2 && onZoom != null)
            {          
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);
                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float currentMagnitude = (touchZero.position - touchOne.position).magnitude;

                // Fingers 300 px apart last frame and 250 now give +50.
                float deltaMagnitudeDiff = prevMagnitude - currentMagnitude;

                onZoom(deltaMagnitudeDiff);
            }
            else if (onMove != null)
            {
                onMove(Input.mousePosition - prevTouchPosition);
            }

            // Stored after the callbacks so the next frame's move delta is measured from here.
            prevTouchPosition = Input.mousePosition;
        }

        private void OnEnable()
        {
            instance = this;
        }

        private void OnDisable()
        {
            instance = null;
        }
    }
}
