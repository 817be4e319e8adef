/*
 * Flashes two optional lights in repeating bursts from a coroutine started in Start;
 * ToggleStrobeLights(false) stops it and turns both lights off. Null lights are skipped
 * everywhere.
 */
using UnityEngine;
using System.Collections;

public class StrobeLightSystem : MonoBehaviour
{
    [Header("Light Components")]
    public Light light1;
    public Light light2;

    [Header("Strobe Settings")]
    [Tooltip("Number of flashes per cycle")]
    public int flashesPerCycle = 3;
    [Tooltip("Time between each flash (in seconds)")]
    public float flashSpeed = 0.1f;
    [Tooltip("Time between each cycle of flashes (in seconds)")]
    public float intervalBetweenCycles = 1f;

    [Header("Toggle Key")]
    [Tooltip("Key to toggle the strobe effect on/off")]
    public KeyCode toggleKey = KeyCode.Space;

    private bool isStrobeActive = false;
    private bool isFlashing = false;

    void Start()
    {
        if (light1 != null) light1.enabled = false;
        if (light2 != null) light2.enabled = false;
        // Both lights are switched off before this call, so the first burst begins from a dark
        // state.
        ToggleStrobeLights(true);
    }

    void Update()
    {
    }

    protected virtual void ToggleStrobeLights(bool active)
    {
            isStrobeActive = active;

            if (!isStrobeActive)
            {
                // Stops every coroutine on this component, not only the strobe loop.
                StopAllCoroutines();
                if (light1 != null) light1.enabled = false;
                if (light2 != null) light2.enabled = false;
            }
            else
            {
                // Each call with true starts another coroutine; only a call with false stops them.
                StartCoroutine(StrobeEffect());
            }
    }

    private IEnumerator StrobeEffect()
    {
        // The flag is read only between bursts, so one cycle lasts flashesPerCycle × 2 ×
        // flashSpeed + intervalBetweenCycles: 3 × 2 × 0.1 + 1 = 1.6 s with the defaults. A zero or
        // negative flashesPerCycle leaves only the interval wait.
        while (isStrobeActive)
        {
            // Perform flashes
            for (int i = 0; i < flashesPerCycle; i++)
            {
                ToggleLights(true);
                yield return new WaitForSeconds(flashSpeed);
                ToggleLights(false);
                yield return new WaitForSeconds(flashSpeed);
            }

            // Interval between cycles
            yield return new WaitForSeconds(intervalBetweenCycles);
        }
    }

    // Toggle lights on/off for flash effect
    private void ToggleLights(bool state)
    {
        if (light1 != null) light1.enabled = state;
        if (light2 != null) light2.enabled = state;
    }
}
