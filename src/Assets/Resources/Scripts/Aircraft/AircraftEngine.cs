/*
 * Engine definition asset that also carries the engine's live state, so every component
 * referencing the same asset reads and writes one set of values. Tuning fields fix idle, cruise,
 * full and overclocked power. Callers set a goal with SetTargetDPM, call UpdateDPM each frame to
 * move currentDPM toward it, and read GetN1Perc01 for a normalized power value. RotateFanBone
 * turns the attached fan transform in step with currentDPM, and ResetEngineRuntimeStats zeroes the
 * live values.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Aircraft Engine", menuName = "Aircraft/Aircraft Engine")]
public class AircraftEngine : ScriptableObject
{
    [SerializeField] string _EngineName = "Engine-A320";
    [SerializeField] float idleDPM = 324000f;
    [SerializeField] float fullPowerDPM = 1440000f;
    [SerializeField] float maxOverclock01 = 1.1f;
    [SerializeField] float cruiseDPM = 1080000f;
    [SerializeField] float deltaDPM = 72000f;
    [SerializeField] float deadEngineDPM = 0f;
    [SerializeField] float fan_feather_rate  = 740000f;
    [SerializeField, HideInInspector] float deltaDPMDriver = 0f;
    [SerializeField] float maxDeltaDPMDriver = 1f;
    [SerializeField] float deltaDPMRate  = 0.2f;
    [SerializeField] float DPM_REDUC_MULTI = 2f;
    [SerializeField] bool runtime_operational = false;
    [SerializeField] float currentDPM = 0f;
    [SerializeField] float DPM_Target = 324000f;
    [SerializeField] float DPM_DIFF_MAX_TOL = 100f;
    [SerializeField] private AircraftEngineAudioProfile _audioProfile;
    private bool _allowAutothrottle = true;
    private Transform attachedFanBone = null;

    // GETTERS & SETTERS //
    public string GetEngineName() => _EngineName;
    private float GetIdlePower() => idleDPM;

    public float GetOverclockRatio() => maxOverclock01;
   
    
    public float GetFullPowerDPM() => fullPowerDPM;
    public float GetFullPowerDPMOverclocked() => GetFullPowerDPM() * maxOverclock01;
    public float GetCruiseDPM() => cruiseDPM;
    public float GetDeltaDPM() => deltaDPM;
    private float GetDeadEngineDPM() => deadEngineDPM;
    public float GetDeadEngineFeatherRate() => fan_feather_rate;
    public float GetDeltaDPMDriver() => deltaDPMDriver;
    public void SetDeltaDPMDriver(float _driver) => deltaDPMDriver = Mathf.Clamp(_driver, 0f, GetMaxDeltaDPMDriver());
    public float GetMaxDeltaDPMDriver() => maxDeltaDPMDriver;
    public float GetDeltaDPMRate() => deltaDPMRate;
    public float GetDPM_REDUC_Multiplier() => DPM_REDUC_MULTI;
    public bool GetIsOperationalInRuntime() =>  runtime_operational;
    public void SetIsOperationalInRuntime(bool x) => runtime_operational = x;
    public float GetCurrentDPM() => currentDPM;

    public void UpdateDPM()
    {
        // Nothing moves while the gap to the target is within DPM_DIFF_MAX_TOL, so the engine
        // settles once it is close instead of making endless tiny corrections.
        if(CurrentDPMBeyondTolerance())
            {
                // Step size is deltaDPM scaled by the 0..1 driver and by frame time. Far from the
                // target the driver is 1, so with the defaults and a 0.02 s frame the step is
                // 72000 × 1 × 0.02 = 1440 DPM.
                float torque = GetDeltaDPM() * GetDynamicTorque() * Time.deltaTime;
                if(currentDPM < GetTargetDPM())
                    {
                        currentDPM += torque;
                    }
                else
                if(currentDPM > GetTargetDPM())
                    {
                        currentDPM -= torque;
                    }
            }
        Debug.Log($"Eng: {name} N1 = {GetN1Perc01() * 100}%");
    }
    

    private void SetDPM(float dpm) 
        {
            currentDPM = dpm;
            Debug.Log($"Current DPM set to: {dpm}");
        }

    

    // get torque according to difference between current and target DPM (the more pressed the throttle is, the greater the response in DPM)
    private float GetDynamicTorque()
        {
            float difference = Mathf.Abs(GetCurrentDPM() - GetTargetDPM());
            difference = Mathf.Clamp(difference, 0f, difference);
            Debug.Log($"Eng {name} difference to target DPM = {difference}DPMs.");

            // Gaps at or above deltaDPM saturate the driver, while smaller gaps scale it down, so
            // the approach slows near the target. Example: target 1080000 and current 1044000 give
            // a gap of 36000, and 36000 / 72000 = 0.5.
            float final_driver_perc = Mathf.Clamp(difference / GetDeltaDPM(), 0f, GetMaxDeltaDPMDriver());
            Debug.Log($"Eng {name} ratio to target DPM = {final_driver_perc * 100}%.");
            Debug.Log($"Dynamic DPM driver = {final_driver_perc}");

            return final_driver_perc;
        }

    // get the ratio [0, overclock ratio] of current DPM to overclocked full power
    public float GetN1Perc01()
        {
            // Divides by overclocked full power, not plain full power. At the default 1440000 DPM
            // the result is 1440000 / 1584000 ≈ 0.91, so 1.0 is reached only at full overclock.
            float pwr = Mathf.Clamp( GetCurrentDPM() / GetFullPowerDPMOverclocked(), 0f, GetOverclockRatio() );
            Debug.Log($"N1 = {pwr}");
            return pwr;
        }

    public bool OverClocking()
        {
            // Compares against plain full power, so with the defaults any currentDPM above 1440000
            // counts as overclocking even while N1 is still below 1.
            return GetCurrentDPM() / GetFullPowerDPM() > 1f;
        }

    public float GetTargetDPM() => DPM_Target;
    /// <summary>
    /// Targets are limited to 0..full power × overclock ratio, which is 1584000 DPM with the
    /// defaults, so a larger request is capped without warning.
    /// </summary>
    public void SetTargetDPM(float dpm) => DPM_Target = Mathf.Clamp(dpm, 0f, GetFullPowerDPMOverclocked());
    public float GetDPMDifferenceMaxTolerance() => DPM_DIFF_MAX_TOL;
    public AircraftEngineAudioProfile GetEngineAudioPack() => _audioProfile;

    // AUTOTHROTTLE //
    public bool CurrentDPMBeyondTolerance()
        {
            float diff = Mathf.Abs(GetCurrentDPM() - GetTargetDPM()); 

            // Strict comparison: a gap of exactly the tolerance counts as reached, and UpdateDPM
            // then leaves currentDPM alone.
            bool is_beyond = diff > GetDPMDifferenceMaxTolerance();
            Debug.Log($"Engine {name} is " + ( is_beyond ? "beyond" : "NOT beyond" ) + $" autothrottle limits. ATHR: " + (is_beyond ? "ACTIVE." : "INACTIVE.") );

            return is_beyond;
        }

    /// <summary>
    /// Define if given engine is overridable/eligible to participate of autothrottle DPM controls 
    /// </summary>
    /// <returns><see langword="True"/> if autothrottle is allowed for given engine.</returns>
    public bool GetAutoThrottleAllowed() => _allowAutothrottle;
    public void SetAutoThrottleAllowed(bool x) => _allowAutothrottle = x;    
    // AUTOTHROTTLE //


    // ENGINE FAN //
    public void AttachFanBone(Transform bone)
        {
            // A null bone also clears any previously attached bone, so RotateFanBone stops turning
            // the fan.
            if( bone == null )
                {
                    Debug.LogError($"Assigned a NULL bone to engine: {GetEngineName()}");
                    attachedFanBone = null;
                    return;
                }
            
            attachedFanBone = bone;
            Debug.Log($"Attached {bone.name} as a fan bone to engine: {GetEngineName()}");
        }

    public Transform GetAttachedFanBone() => attachedFanBone;

    public void RotateFanBone()
        {
             
            if(GetAttachedFanBone() != null)
                {
                    // DPM360 -> RPM = DPM / 60
                    // deltaTime unifies two moments of the update into a single, continuous value, eliminating discrepancies
                    GetAttachedFanBone().transform.Rotate(new Vector3(0f, GetCurrentDPM() * 1f/60f * Time.deltaTime, 0f));
                }
        }
    // ENGINE FAN // 

    /// <summary>
    /// Resets Driver, Target DPM and Engine Current turbine DPM to 000 DPM.
    /// </summary>
    public void ResetEngineRuntimeStats()
        {
            // The target is zeroed too, so after the reset the gap is 0 and UpdateDPM keeps the
            // engine at rest instead of spinning it back up.
            SetDPM(0f);
            SetDeltaDPMDriver(0f);
            SetTargetDPM(0f);
            Debug.Log($"Reset {name} runtime stats.");
        }
}
