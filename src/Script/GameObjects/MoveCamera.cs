using Assets.Script.ScriptObjects;
using UnityEngine;

namespace Assets.Script.GameObjects
{
    public class MoveCamVariables
    {
        public static float turnSpeed = 4.0f;      // Speed of camera turning when mouse moves in along an axis
        public static float panSpeed = 4.0f;       // Speed of the camera when being panned
        public static float zoomSpeed = 4.0f;      // Speed of the camera going back and forth
        public static bool bCanRotating;
        public static bool bCanPanning;
        public static bool bCanZooming;
        public static bool isRotating;
        public static bool isPanning;
        public static bool isZooming;
    }
    /// <summary>
    /// Mouse-driven orbit, pan and zoom for the camera this is attached to. Nothing runs unless
    /// bPanActive is set, and each motion also needs its bCan flag in MoveCamVariables.
    /// </summary>
    public class MoveCamera : MonoBehaviour
    {
        public int iPanKey;              // The mouse button that activates panning
        public int iRotateKey = 1;
        /// <summary>
        /// This is static, so every MoveCamera shares it. Update clears it whenever the pan button
        /// is not held, so it must be set again for each drag.
        /// </summary>
        public static bool bPanActive = false;    // The state of panning

        private Vector3 mouseOrigin;    // Position of cursor when mouse dragging starts
        public GameObject gmeCamObj;
        private Camera cmeCamera;

        // Use this for initialization
        void Start()
        {
            cmeCamera = GetComponent<Camera>();
        }

        // Update is called once per frame
        void Update()
        {
            if (!bPanActive)
                return;

            // A button press stores the drag start. Motion is measured from this point every
            // frame, not from the last frame, so holding the cursor away from it keeps the camera
            // moving.
            if (Input.GetMouseButtonDown(iRotateKey))
            {
                mouseOrigin = Input.mousePosition;
                MoveCamVariables.isRotating = true;
            }
            if (Input.GetMouseButtonDown(iPanKey))
            {
                mouseOrigin = Input.mousePosition;
                MoveCamVariables.isPanning = true;
            }

            if (Input.GetMouseButtonDown(2))
            {
                mouseOrigin = Input.mousePosition;
                MoveCamVariables.isZooming = true;
            }

            // Disable movements on button release
            if (!Input.GetMouseButton(iRotateKey))
                MoveCamVariables.isRotating = false;
            // Releasing the pan button also turns this script off until bPanActive is set again.
            if (!Input.GetMouseButton(iPanKey)) 
            {
                MoveCamVariables.isPanning = false;
                bPanActive = false;
            }
            if (!Input.GetMouseButton(2))
                MoveCamVariables.isZooming = false;


            // Rotate camera along X and Y axis
            if (MoveCamVariables.isRotating && MoveCamVariables.bCanRotating)
            {
                // For a full-screen camera, a 192-pixel drag on a 1920-wide screen gives 0.1, and
                // 0.1 times a turnSpeed of 4 is 0.4 degrees per frame.
                Vector3 pos = cmeCamera.ScreenToViewportPoint(Input.mousePosition - mouseOrigin);
                transform.RotateAround(transform.position, transform.right, -pos.y * MoveCamVariables.turnSpeed);
                transform.RotateAround(transform.position, Vector3.up, pos.x * MoveCamVariables.turnSpeed);
            }

            // Move the camera on it's XY plane
            if (MoveCamVariables.isPanning && MoveCamVariables.bCanPanning)
            {
                Vector3 pos = cmeCamera.ScreenToViewportPoint(Input.mousePosition - mouseOrigin);

                Vector3 move = new Vector3(pos.x * MoveCamVariables.panSpeed, pos.y * MoveCamVariables.panSpeed, 0);
                // Negated so the scene follows the cursor.
                transform.Translate(-move, Space.Self);
            }

            // Move the camera linearly along Z axis
            if (MoveCamVariables.isZooming && MoveCamVariables.bCanZooming)
            {
                Vector3 pos = cmeCamera.ScreenToViewportPoint(Input.mousePosition - mouseOrigin);
                
                Vector3 move = pos.y * MoveCamVariables.zoomSpeed * transform.forward;
                transform.Translate(move, Space.World);
            }
        }
    }
}
