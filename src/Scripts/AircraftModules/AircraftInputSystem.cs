/*
 * Polls the configured key each frame and toggles the landing gear once per press, since
 * GetKeyDown is true only on the frame the key goes down.
 */
using UnityEngine;

public class AircraftInputSystem : MonoBehaviour
    {
        [SerializeField] private AircraftLandingGear landingGearSystem;
        [SerializeField] private KeyCode landingGearKeybind = KeyCode.G;

        void Update()
        {
            CheckLandingGearInput();
        }

        void CheckLandingGearInput()
            {
                if (Input.GetKeyDown(landingGearKeybind))
                    {
                        landingGearSystem.ToggleGear();
                    }
            }
    }
