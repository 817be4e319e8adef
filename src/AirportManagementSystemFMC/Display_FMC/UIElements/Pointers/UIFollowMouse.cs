/*
 * Keeps a UI element at the mouse position plus a fixed offset, moving it every FixedUpdate.
 * Subclasses override TrackMouse or GetMousePos2D to change how it follows the pointer.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class UIFollowMouse : MonoBehaviour
{
    [Header("Auto-set")]
    [SerializeField] protected RectTransform _rectT;

    [Header("Offset from Mouse 2D")]
    [SerializeField] private Vector3 _offset = Vector3.zero;

    protected virtual void Awake() {
        _rectT = GetComponent<RectTransform>();
    }
    protected virtual void FixedUpdate() {
        TrackMouse();
    }

    protected virtual void TrackMouse() {
        // Input.mousePosition is in pixels from the screen's bottom-left. It is written directly
        // as the anchored position, with the offset added.
        _rectT.anchoredPosition = GetMousePos2D() + _offset;
    }
    protected virtual Vector3 GetMousePos2D() {
        return Input.mousePosition;
    }
}
