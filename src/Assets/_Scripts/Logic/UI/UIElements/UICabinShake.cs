/*
 * Jitters a UI element around the anchored position captured in Awake. Each frame it checks
 * whether the scheduled time has passed, then applies a fresh random offset and schedules the next
 * shake.
 */
using UnityEngine;

public class UICabinShake : MonoBehaviour
{
    [SerializeField]
    private float cabinShakeIntensity = 1;
    [SerializeField]
    private float cabinshakeInterval = 0.1f;
    [SerializeField]
    private float cabinShakeIntervalRandom = 0.300f;
    [SerializeField]
    private float nextShakeTime = 999;

    [SerializeField]
    private Vector2 originAnchoredPos = Vector2.zero;
    [SerializeField]
    private Vector2 nextShakeVector = Vector2.zero, lastShakeVector = Vector2.zero;

    [SerializeField] private float Max_X_Offset = 20;
    [SerializeField] private float Max_Y_Offset = 20;

    [SerializeField]
    private float turbulenceFactor = 1;

    RectTransform rectT;
    void Awake()
    {
        rectT = GetComponent<RectTransform>();
        originAnchoredPos = rectT.anchoredPosition;
    }

    private void Start()
    {
        // Delay is cabinshakeInterval plus up to cabinShakeIntervalRandom, so 0.1 to 0.4 seconds
        // with defaults.
        ScheduleNextCameraShake(cabinshakeInterval + Random.Range(0, cabinShakeIntervalRandom));
    }
    void Update()
    {
        ShakeOnTime();
    }

    protected virtual void ShakeOnTime()
    {
        if (Time.time >= nextShakeTime)
        {
            // X spans a quarter of the intensity and Y half, both scaled by turbulence, so
            // defaults give X within ±0.25 and Y within ±0.5.
            float _X = Random.Range(-cabinShakeIntensity / 4, cabinShakeIntensity / 4) * turbulenceFactor;
            float _Y = Random.Range(-cabinShakeIntensity / 2, cabinShakeIntensity / 2) * turbulenceFactor;
            Vector2 _shiftedPos = new Vector2(_X, _Y);
            // Clamping bites only at high values: turbulence 100 gives Y up to ±50, cut to ±20.
            _shiftedPos.x = Mathf.Clamp(_shiftedPos.x, -Max_X_Offset, Max_X_Offset);
            _shiftedPos.y = Mathf.Clamp(_shiftedPos.y, -Max_Y_Offset, Max_Y_Offset);

            // The offset is added to the stored origin, not the current position, so shakes never
            // accumulate drift.
            rectT.anchoredPosition = originAnchoredPos + _shiftedPos;
            ScheduleNextCameraShake(cabinshakeInterval + Random.Range(0, cabinShakeIntervalRandom));
        }
    }
    protected virtual void ScheduleNextCameraShake(float addTime)
    {
        nextShakeTime = Time.time + addTime;
    }
}
