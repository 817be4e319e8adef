/*
 * Tilts and shifts a UI element every frame according to where the mouse sits relative to the
 * screen center. Awake caches the starting anchored position and the center point. Update then
 * records the mouse position, sets the rotation, and offsets from the cached start, so the offsets
 * never accumulate from frame to frame.
 */
using UnityEngine;

public class UIMouseSwayPan : MonoBehaviour
{
    [SerializeField] private RectTransform rectT;
    [SerializeField] private float maxSwayPixels = 50f;
    [SerializeField] private float swaySensitivityRadius = 2160;
    [SerializeField] private float panSensitivityRadius = 2160;
    [SerializeField] private float maxPanPixels = 50f;
    [SerializeField] private Vector2 _pan = Vector2.zero;
    [SerializeField] private Vector2 startPos = Vector2.zero;
    [SerializeField] private Vector2 mousePosCurrent = Vector2.zero;
    [SerializeField] private Vector2 screenCenter = Vector2.zero;

    private Vector2 mouseToCenterVector()
    { return mousePosCurrent - screenCenter; }

    private float mouseToCenterRadius()
    { return mouseToCenterVector().magnitude; }

    private float mouseToCenterRatio()
    { return mouseToCenterRadius() / swaySensitivityRadius; }

    private void Awake()
    {
        rectT = GetComponent<RectTransform>();
        startPos = rectT.anchoredPosition;
        // The center is computed only here, so it reflects the screen size at wake time.
        screenCenter = new Vector2(Screen.width / 2f, Screen.height / 2f);
    }

    private void Update()
    {
        RecordMousePos();
        Sway();
        Pan();
    }

    protected virtual void RecordMousePos()
    {
        mousePosCurrent = Input.mousePosition;
    }

    protected virtual void Sway()
    {
        // The tilt in degrees grows with distance from the center. With the mouse 1080 px straight
        // up, a radius of 2160 and a maximum of 50, x = 1 × 0.5 × 50 = 25 and y = 0. At the exact
        // center the normalized vector is zero, so there is no tilt.
        float x = ( mouseToCenterVector().normalized.y * Mathf.Abs( mouseToCenterRatio() ) ) * maxSwayPixels;
        float y = - (mouseToCenterVector().normalized.x * Mathf.Abs( mouseToCenterRatio() ) ) * maxSwayPixels;
        Quaternion newRot = Quaternion.Euler(x, y, 0);
        rectT.rotation = newRot;
    }

    protected virtual void Pan()
    {
        // The pan moves opposite to the mouse. With the mouse 1080 px right of center, x =
        // -(1080/2160) × 50 = -25 px from the start position.
        float x = -(mouseToCenterVector().x / panSensitivityRadius) * maxPanPixels;
        float y = -(mouseToCenterVector().y / panSensitivityRadius) * maxPanPixels;
        rectT.anchoredPosition = startPos + new Vector2(x, y);
    }
}
