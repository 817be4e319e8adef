/*
 * Reapplies the serialized intensity whenever the light's value differs from it, and toggles the
 * light each time the keybind is pressed.
 */
using UnityEngine;

public class PlayerFlashlight : MonoBehaviour
{
    [SerializeField] float intensity = 3;
    [SerializeField] private Light _flashlight;
    [SerializeField] private KeyCode keybind = KeyCode.F;
    private void Awake() {
        // Falls back to a Light on this same object when none is assigned.
        if(_flashlight == null) _flashlight = gameObject.GetComponent<Light>();
    }
    private void Start() {
        UpdateIntensity();
    }
    private void Update() {
        if(_flashlight.intensity != intensity) UpdateIntensity();
        ToggleFlashlight();
    }
    private void ToggleFlashlight() {
        if(Input.GetKeyDown(keybind)) {
            _flashlight.enabled = !_flashlight.enabled;
        }
    }
    private void UpdateIntensity() {
        _flashlight.intensity = intensity;
    }
}
