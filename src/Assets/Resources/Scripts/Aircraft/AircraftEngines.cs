/*
 * Drives both engines every frame: it moves each engine's target DPM either from the W and S keys
 * or through the global autothrottle, feeds the average N1 fraction to the engine sound pitch,
 * spins both fans and then lets each engine update its DPM. Both control modes change targets only
 * through SetTargetDPM, either directly or via AddEngineDPM.
 */
using UnityEngine;

public class AircraftEngines : MonoBehaviour {

    [SerializeField] AircraftEngine engine_left;
    [SerializeField] AircraftEngine engine_right;
    [SerializeField] Transform fan_Left_transform;
    [SerializeField] Transform fan_Right_transform;
    [SerializeField] AircraftEngineSounds _engineSoundSystem;
    [SerializeField] private bool autothrottleGlobal = false;
    [SerializeField] float autothrottleGlobalTargetDPM = 324000f;

    // returns true if any engine DPM is beyond autothrottle tolerance
    bool AnyEngineBeyondAutothrottleTolerance() {
        if (engine_left.GetAutoThrottleAllowed()) engine_left.SetTargetDPM(autothrottleGlobalTargetDPM);
        if (engine_right.GetAutoThrottleAllowed()) engine_right.SetTargetDPM(autothrottleGlobalTargetDPM);
         
        return engine_right.CurrentDPMBeyondTolerance() || engine_left.CurrentDPMBeyondTolerance();
    }

    void Awake() {
        engine_left.AttachFanBone(fan_Left_transform);
        engine_right.AttachFanBone(fan_Right_transform);
    }

    void Start() {

        // start with zero runtime data
        engine_left.ResetEngineRuntimeStats();
        engine_right.ResetEngineRuntimeStats();

        engine_left.SetIsOperationalInRuntime(true);
        engine_right.SetIsOperationalInRuntime(true);
    }

    void Update()
        {
            ControlPowerDPM(); // turbine DPM user control

            // fan rotation rotates continuosly
            // it will be clockwise spinned if DPM is positive, anticlockwise if negative
            // which means no need for negative DPM checks as the engine individually goes to zero DPM when failed.
            RotateAllEngineFans();

            // Runs after this frame's target changes have been made.
            engine_left.UpdateDPM();
            engine_right.UpdateDPM();
        }

    /// <summary>
    /// With N1 fractions 0.4 and 0.6 the average is 0.5, and with the default pitches 1 and 3 the
    /// sound pitch becomes 1 + 2 × 0.5 = 2.
    /// </summary>
    void ControlPowerDPM()
        {
            if(autothrottleGlobal) AutothrottleDPMControl();
            else ManualPowerDPMControl();

            // feed average N1 percentage to engine audio source controller script
            _engineSoundSystem.UpdateEnginesPitch( ( engine_left.GetN1Perc01() + engine_right.GetN1Perc01() ) / 2f );
        }

    void AutothrottleDPMControl()
        {
            if(!AnyEngineBeyondAutothrottleTolerance())
                {
                    RelaxDPMDriver(engine_left); RelaxDPMDriver(engine_right); return;
                }
            
            AutoThrottleEngine(engine_left, autothrottleGlobalTargetDPM);
            AutoThrottleEngine(engine_right, autothrottleGlobalTargetDPM);
        }

    void AutoThrottleEngine(AircraftEngine eng, float targetDPM)
        {
            // Engines inside tolerance or with autothrottle disallowed are skipped, even when the
            // other engine is outside tolerance.
            if (!eng.CurrentDPMBeyondTolerance() || !eng.GetAutoThrottleAllowed()) return;

            eng.SetTargetDPM(targetDPM);

            // AddEngineDPM adds its step onto the value GetTargetDPM returns after the
            // SetTargetDPM call above; with delta 5000 and a 0.02 s frame the step is ±100.
            if (eng.GetCurrentDPM() < eng.GetTargetDPM())
                {
                    AddEngineDPM(eng.GetDeltaDPM(), eng);
                    Debug.Log($"Autothrottle increasing DPMs to: {eng.GetTargetDPM()}");
                }
            else 
            if (eng.GetCurrentDPM() > eng.GetTargetDPM())
                {
                    AddEngineDPM(-eng.GetDeltaDPM(), eng);
                    Debug.Log($"Autothrottle increasing DPMs to: {eng.GetTargetDPM()}");
                }
            else
                {
                    // Equal current and target DPM relaxes both engines, not only eng.
                    RelaxDPMDriver(engine_left);
                    RelaxDPMDriver(engine_right);
                    Debug.Log($"ENG L MAINTAIN PWR TARGET: {engine_left.GetTargetDPM()}");
                    Debug.Log($"ENG R MAINTAIN PWR TARGET: {engine_right.GetTargetDPM()}");
                }
        }

    void ManualPowerDPMControl()
        {
            // W wins when both keys are held.
            if (Input.GetKey(KeyCode.W))
                {
                    AddEngineDPM(engine_left.GetDeltaDPM(), engine_left);
                    AddEngineDPM(engine_right.GetDeltaDPM(), engine_right);
                }
            else if (Input.GetKey(KeyCode.S))
                {
                    AddEngineDPM(-engine_left.GetDeltaDPM(), engine_left);
                    AddEngineDPM(-engine_right.GetDeltaDPM(), engine_right);
                }
            else
                { RelaxDPMDriver(engine_left); RelaxDPMDriver(engine_right); }
        }
    
    
    void RelaxDPMDriver(AircraftEngine eng)
        {
        }

    /// <summary>
    /// Rate is in DPM per second: rate 1000 over a 0.02 s frame adds 20 to the target, and a
    /// negative rate lowers it.
    /// </summary>
    void AddEngineDPM(float rate, AircraftEngine eng)
        {
            eng.SetTargetDPM(eng.GetTargetDPM() + rate * Time.deltaTime);
        }

    void RotateAllEngineFans()
        {
            engine_left.RotateFanBone();
            engine_right.RotateFanBone();
        }
}
