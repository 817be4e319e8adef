/*
 * Pulses a CanvasGroup's alpha between minOpacity and maxOpacity, easing toward one bound each
 * frame and reversing once within tolerance.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class UIElementFlashing : MonoBehaviour
{
    [SerializeField] private CanvasGroup cgroup;
    [SerializeField] private float maxOpacity = 1;
    [SerializeField] private float minOpacity = 0.1f;
    [SerializeField] private float lerpRate = 1;
    private bool reset = false;
    private float tolerance = 0.01f;

    void Start()
    {
        if(cgroup == null)
        {
            cgroup = GetComponent<CanvasGroup>();
        }
    }
    void Update()
    {
        // Each frame closes a lerpRate*deltaTime fraction of the remaining gap; at 60 fps with
        // rate 1 that is about 1.7%.
        cgroup.alpha = Mathf.LerpUnclamped(cgroup.alpha, (reset)? minOpacity : maxOpacity, lerpRate * Time.deltaTime);    

        if (cgroup.alpha <= minOpacity + tolerance || cgroup.alpha >= maxOpacity - tolerance)
        {
            reset = !reset;
        }
    }
}
