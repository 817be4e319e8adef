/*
 * Moves a camera between eleven predefined view transforms on the aircraft. Each frame, Update
 * eases or snaps the camera toward the transform selected by activePosIndex. It then reads the M
 * and N keys to step that index forward or backward with wraparound, and the B key to mirror the
 * selected view across its local X axis. Each step re-runs CheckTransitionMode, which raycasts
 * from the camera to the new target. If geometry lies between them, the move becomes an instant
 * cut instead of a smooth lerp, so the camera is not moved through intervening geometry. The
 * chosen mode stays in force until the next step.
 */
using UnityEngine;

namespace Code.SOLNETIA_Code.AM320.General
{
    public class AircraftViews : MonoBehaviour
    {
        #region Defs
        /// <summary>
        /// Lerp eases the camera toward the target a fraction per frame; Cut places it on the
        /// target in a single frame.
        /// </summary>
        private enum CameraTransitionMode
        {
            Lerp,
            Cut,
        }
        #endregion

        #region Vars
        [SerializeField]
        private Camera _cam = null;

        /// <summary>
        /// Starts as Lerp and is changed only by CheckTransitionMode, so it holds the mode chosen
        /// at the most recent cycle step.
        /// </summary>
        private CameraTransitionMode _camTransitMode = CameraTransitionMode.Lerp;

        /// <summary>
        /// Multiplied by smoothing and Time.deltaTime to form the per-frame lerp fraction; 1.0 ×
        /// 1.25 at 60 fps gives about 0.021, closing roughly 2% of the remaining gap each frame.
        /// </summary>
        [SerializeField]
        private float translationSpeed = 1.0f;
        /// <summary>
        /// Same scheme for rotation: 2.0 × 1.25 / 60 ≈ 0.042 of the way from the current to the
        /// target rotation per frame.
        /// </summary>
        [SerializeField]
        private float rotationSpeed = 2.0f;
        [SerializeField]
        private float smoothing = 1.25f;
        [Space]

        // Cockpit
        [Header("Cockpit Views")]
        [SerializeField]
        private Transform _cockpitViewTrans = null;
        [SerializeField]
        private Transform _FmcCameraTrans = null;
        [SerializeField]
        private Transform _FcuCameraTrans = null;
        [Space]
        // Wings
        [Header("Wing Views")]
        [SerializeField]
        private Transform _EngineLeftViewTransform = null;
        [SerializeField]
        private Transform _EngineInsideLeftViewTransform;
        [SerializeField]
        private Transform _WingForwardLeftCameraPos = null;
        [SerializeField]
        private Transform _WingAftLeftCameraPos = null;
        [Space]

        // External
        [Header("External Views")]
        [SerializeField]
        private Transform _externalLookAt1 = null;
        [SerializeField]
        private Transform _landingGearFwd = null;
        [SerializeField]
        private Transform _landingGearAft = null;
        [SerializeField]
        private Transform _tailForward = null;
        [Space]

        // camera selected
        [Header("Move System")]
        [SerializeField]
        private int activePosIndex = 0;
        [SerializeField]
        private Transform _activeViewTransform = null;
        #endregion

        #region Get
        private Vector3 GetCurrentPosition() => _cam.transform.position;
        /// <summary>
        /// Returns the current position index in the active system.
        /// </summary>
        private int GetActivePosIndex() => activePosIndex;
        /// <summary>
        /// Changes active position forward
        /// </summary>
        private void CycleForward()
        {
            activePosIndex++;

            // Wraps past the last view back to the first, e.g. index 10 advancing to 11 becomes 0.
            if (activePosIndex > GetAllViewTransforms().Length - 1)
            {
                activePosIndex = 0;
            }

            // The mode is decided once per step, from where the camera is at the moment of the key
            // press, and is not re-evaluated while the move is in progress.
            CheckTransitionMode();
        }
        /// <summary>
        /// Changes active position backward
        /// </summary>
        private void CycleBackward()
        {
            activePosIndex--;

            if (activePosIndex < 0)
            {
                // Wraps from the first view to the last one, index 10.
                activePosIndex = GetAllViewTransforms().Length - 1;
            }

            CheckTransitionMode();
        }

        public Transform GetActiveViewTransform() => GetActiveTransform();

        private Vector3 GetTargetPosition()
        {
            return GetActiveTransform().position;
        }

        public Transform GetCockpitViewTransform() => _cockpitViewTrans;
        public Transform GetFmcViewTransform() => _FmcCameraTrans;
        public Transform GetFcuViewTrans() => _FcuCameraTrans;
        public Transform GetEngineLeftViewTransform() => _EngineLeftViewTransform;
        public Transform GetEngineLeftInsideViewTransform() => _EngineInsideLeftViewTransform;
        public Transform GetWingForwardLeftViewTransform() => _WingForwardLeftCameraPos;
        public Transform GetWingAftLeftViewTransform() => _WingAftLeftCameraPos;
        public Transform GetLandingGearForwardView() => _landingGearFwd;
        public Transform GetLandingGearAftView() => _landingGearAft;
        public Transform GetExternalLookAt1ViewTrans() => _externalLookAt1;
        public Transform GetTailForwardViewTrans() => _tailForward;

        /// <summary>
        /// Returns all PREDEFINED CAMERA POSITION transforms.
        /// </summary>
        public Transform[] GetAllViewTransforms()
        {
            // The order here defines cycling order: index 0 is the cockpit view and index 10 the
            // tail view. A new array is built on every call, and GetActiveTransform calls this
            // several times per frame.
            return new Transform[]
            {
            GetCockpitViewTransform(),
            GetFcuViewTrans(),
            GetFmcViewTransform(),
            GetEngineLeftViewTransform(),
            GetEngineLeftInsideViewTransform(),
            GetWingForwardLeftViewTransform(),
            GetWingAftLeftViewTransform(),
            GetExternalLookAt1ViewTrans(),
            GetLandingGearForwardView(),
            GetLandingGearAftView(),
            GetTailForwardViewTrans()
            };
        }
        #endregion

        #region Move
        // Update is called once per frame
        void Update()
        {
            // Movement runs before input is read, so a key press only affects the camera from the
            // next frame on.
            MoveCameraToActiveTransform();
            CycleViews(true); // cycle flag determines if the views can be cycled via keystrokes (M->forward, N->backward).
            Invert(); // invert to another side
        }
        /// <summary>
        /// Cycle is enabled?
        /// </summary>
        /// <param name="enabled"></param>
        private void CycleViews(bool enabled)
        {
            if (!enabled) return;

            if (Input.GetKeyDown(KeyCode.M))
            {
                CycleForward();
            }
            else if (Input.GetKeyDown(KeyCode.N))
            {
                CycleBackward();
            }
        }

        private void CheckTransitionMode()
        {
            // The distance bounds the raycast so that only geometry between the camera and the
            // target counts, not anything beyond the target.
            var dis = Vector3.Distance(GetCurrentPosition(), GetTargetPosition());

            // Backface hits are enabled just for this cast so the ray also hits surfaces seen from
            // inside, such as a shell surrounding the camera. The global flag is set to false
            // afterward.
            Physics.queriesHitBackfaces = true;
            var occluded = Physics.Raycast(GetCurrentPosition(), GetTargetPosition() - GetCurrentPosition(), dis);

            Physics.queriesHitBackfaces = false;

            // Any hit means something blocks the straight path, so the camera snaps; otherwise it
            // eases.
            if (occluded)
                _camTransitMode = CameraTransitionMode.Cut;
            else
                _camTransitMode = CameraTransitionMode.Lerp;

            Debug.Log($"Selected transit mode = {_camTransitMode}");
        }

        // Main function that calls both.
        private void MoveCameraToActiveTransform()
        {
            TranslateToActivePosition();
            RotateToActiveRotation();
        }

        private void TranslateToActivePosition()
        {
            if (_camTransitMode == CameraTransitionMode.Lerp)
            {
                // A fixed fraction per frame makes the approach exponential: the camera slows as
                // it nears the target rather than stopping at a set time.
                _cam.transform.position = Vector3.Lerp(_cam.transform.position, GetActiveTransform().position, (translationSpeed * Time.deltaTime) * smoothing);
                return;
            }

            _cam.transform.position = GetActiveTransform().position; // immediately teleport; no lerp.
        }

        private void RotateToActiveRotation()
        {
            float speed = rotationSpeed * Time.deltaTime * smoothing;

            Quaternion startRot = _cam.transform.rotation;

            // Only the target's forward direction is used, and LookRotation assumes world up, so
            // any roll on the target transform is ignored.
            Vector3 fwd = GetActiveTransform().transform.forward;

            var sampleRot = Quaternion.LookRotation(fwd);

            if (_camTransitMode == CameraTransitionMode.Lerp)
            {
                // Quaternion.Lerp clamps its fraction to 0..1, so a long frame that pushes speed
                // above 1 simply lands on the target rotation.
                _cam.transform.rotation = Quaternion.Lerp(startRot, sampleRot, speed);
                return;
            }

            _cam.transform.rotation = sampleRot; // immediately rotate without lerp
        }
        /// <summary>
        /// Returns active transform by its index.
        /// </summary>
        private Transform GetActiveTransform()
        {
            // Rebuilds the full array to read a single element; an index outside 0..Length-1
            // throws.
            return GetAllViewTransforms()[(GetActivePosIndex())];
        }

        /// <summary>
        /// Flips camera on other side of plane.
        /// </summary>
        private void Invert()
        {
            // Mirrors the selected view transform itself, not the camera. Negating local x and yaw
            // moves it to the opposite side: a view at x = -3 with yaw 30 becomes x = 3 with yaw
            // -30. The change persists on that transform, and pressing B again restores it. No
            // occlusion check runs here, so the camera follows with the last chosen mode.
            if (Input.GetKeyDown(KeyCode.B))
            {
                Vector3 pos = GetActiveTransform().localPosition;
                pos.x *= -1;

                Vector3 rot = GetActiveTransform().localEulerAngles;
                rot.y *= -1;

                GetActiveTransform().localPosition = pos;
                GetActiveTransform().localEulerAngles = rot;
            }
        }
        #endregion
    }
}
