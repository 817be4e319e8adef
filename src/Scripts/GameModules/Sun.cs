/*
 * Rotates a directional light steadily about motionVector and sets its intensity from how far it
 * points downward. Every frame it also broadcasts the light's forward direction through the static
 * OnSunRotation event.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class Sun : MonoBehaviour
{
    [SerializeField] Light _light;
    [SerializeField] float _rotationSpeed = 2f;
    [SerializeField] float maxIntensity = 1.5f;

    [SerializeField] Vector3 motionVector = Vector3.zero;
    [SerializeField] bool dynamicIntensity = false;

    public static event System.Action<Vector3> OnSunRotation;

    protected float GetDynamicIntensity()
        {
            // A light pointing straight down gives a dot product of 1 and full maxIntensity, while
            // horizontal or upward directions clamp to 0, so the light goes dark.
            float down = Vector3.Dot(Vector3.down, transform.forward);
            down = Mathf.Clamp01(down);
            return down * maxIntensity;
        }

    void Awake()
        {
            _light = GetComponent<Light>();
        }

    void Start()
    {
        RandomizeEuler();
    }

    void Update()
    {
        // Rotation runs before the lighting update and the event, so both use this frame's
        // orientation. A zero motionVector normalizes to zero and leaves the light still.
        Rotate(motionVector.normalized * _rotationSpeed * Time.deltaTime);
        UpdateDynamicLighting();
        AnnounceRotation();    
    }

    protected virtual void UpdateDynamicLighting()
        {
            if(dynamicIntensity)
                {
                    _light.intensity = GetDynamicIntensity();
                }
            else _light.intensity = maxIntensity;
        }

    void Rotate(Vector3 vec)
        {
            transform.Rotate(vec);
        }

    void RandomizeEuler()
        {
            float base_euler_y = Random.Range(0f, 360f);
            Vector3 baseEuler = motionVector * base_euler_y;
            transform.eulerAngles = baseEuler;
        }

    void AnnounceRotation()
        {
            OnSunRotation?.Invoke(transform.forward);
        }
}
