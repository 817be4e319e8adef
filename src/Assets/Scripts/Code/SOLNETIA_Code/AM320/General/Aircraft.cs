/*
 * MonoBehaviour exposing the aircraft's camera-view component through IAircraft. Awake caches the
 * AircraftViews on the same GameObject, so both view getters return null until Awake has run. The
 * strobe-light getter always returns null.
 */
using Code.SOLNETIA_Code.AM320.General;
using UnityEngine;

namespace Code.SOLNETIA_Code.AM320.General
{
    public class Aircraft : MonoBehaviour, IAircraft
    {
        [SerializeField] private AircraftEngines enginesSystem;

        public AircraftViews GetAircraftViews() => _cameraViews;
        
        public StrobeLightSystem GetStrobeLightSystem()
        {
            return null;
        }

        public AircraftViews GetAircraftCameraViews()
        {
            return _cameraViews;
        }

        #region Cam crap
        private AircraftViews _cameraViews = null;
        #endregion

        private void Awake()
        {
            _cameraViews = gameObject.GetComponent<AircraftViews>();
        }
    }
}
