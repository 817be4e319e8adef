/*
 * Keeps the landing gear position, mirrors it to the animator's GearDown bool and rate-limits
 * changes: every accepted change blocks further changes for 12.5 seconds.
 */
using UnityEngine;

public class AircraftLandingGear : MonoBehaviour
    {
        [SerializeField] AircraftAnimator aircraftAnimSystem;
        float landingGearActionWaitTime = 12.5f;
        float lastLandingGearChangeTime = -10f;
        float nextLandingGearAvilableAction = 0f;
        bool gearDown = true;

        void Start()
            {
                // Goes through the same cooldown, so the starting position is pushed to the
                // animator and the first later change is possible only 12.5 s afterwards.
                SetGearPosition(gearDown);
            }
        
        public void ToggleGear()
            {
                SetGearPosition(!gearDown);
            }
        
        public void Extend()
            {
                SetGearPosition(true);
            }
        
        public void Retract()
            {
                SetGearPosition(false);
            }

        void SetGearPosition(bool down)
            {
                // A change at t = 3 s sets the next allowed time to 15.5 s; a request at 10 s only
                // logs an error and keeps the old position.
                if(Time.time >= nextLandingGearAvilableAction)
                    {
                        gearDown = down;
                        UpdateAnimator();

                        lastLandingGearChangeTime = Time.time;
                        nextLandingGearAvilableAction = Time.time + landingGearActionWaitTime;

                        Debug.Log($"Landing Gear Down = {gearDown}");
                    }
                else Debug.LogError($"Aborted landing gear position change: timer not finished.");
            }

        void UpdateAnimator()
            {
                aircraftAnimSystem.GetAnimator().SetBool("GearDown", gearDown);
            }
    }
