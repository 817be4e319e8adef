using UnityEngine;

public class ForwardRaycaster : MonoBehaviour
    {
        [SerializeField] GameObject _scannedObject;
        [SerializeField] bool overrideGlobalTarget = true;
        RaycastHit hit;
        private IRaycastTarget _localRaycastedScript;
        /// <summary>
        /// Shared by every raycaster with overrideGlobalTarget set. Within a frame, the last of
        /// them to run decides its value.
        /// </summary>
        public static IRaycastTarget globalRaycastedScript;

        public RaycastHit GetHitData() => hit;
        public IRaycastTarget GetLocalRaycastedScript() => _localRaycastedScript;
        public static IRaycastTarget GetGlobalRaycastedScript() => globalRaycastedScript;


        void Update()
        {
            Raycast();
        }

        public void Raycast()
            {
                // Adjust the raycast start point if needed
                bool hadSuccess = Physics.Raycast(Camera.main.transform.position, transform.forward, out hit);
                _localRaycastedScript = null; // no target unless this ray hits one
                // Cleared before casting, so a miss or a hit on a non-target leaves null rather
                // than the previous frame's target.
                if(overrideGlobalTarget) globalRaycastedScript = null;
                if (hadSuccess) 
                    {
                        // Not cleared on a miss, so this holds the last object hit, not
                        // necessarily the current one.
                        _scannedObject = hit.transform.gameObject; // target object + scripts container
                        // Looked up on hit.transform's GameObject. With a Rigidbody, that is the
                        // body's object rather than the collider's.
                        IRaycastTarget scanTarget = _scannedObject.GetComponent<IRaycastTarget>(); // find inheritor of interface

                        if(scanTarget != null) 
                            { 
                                _localRaycastedScript = scanTarget; // store local data about current raycast INFO
                                if(overrideGlobalTarget) globalRaycastedScript = scanTarget; // override global last raycasted info
                            } // check if actual valid script is on
                    }
            }
    }
