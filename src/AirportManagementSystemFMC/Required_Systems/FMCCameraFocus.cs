using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Camera))]
public class FMCCameraFocus : MonoBehaviour
{
    [SerializeField] private bool temporaryFocus = true;
    [SerializeField] private float focus_fov = 40;
    [SerializeField] private float focus_ortho = 1;
    [SerializeField] private float focus_last_time = 999;
    [SerializeField] private float focus_duration = 999;
    [SerializeField] private KeyCode _keybind_focus_FMC;
    [SerializeField] protected Vector3 focusOffset = Vector3.zero;
    /// <summary>
    /// Static, so every instance shares one focus state, and other classes such as UIPilotCursor
    /// read it through GetFMCFocused.
    /// </summary>
    protected static bool _isFMCFocused = false;
    [SerializeField] private Transform _FMCTransform;
    [SerializeField] private Transform _FMCScreenTransform;
    [SerializeField] private Camera _camera;
    public static bool GetFMCFocused()
    {
        return _isFMCFocused;
    }
    public static event UnityAction<FMCCameraFocusSettings> OnFMCFocused;
    public static event UnityAction OnFMCFocusReset;
    protected virtual void ToggleFMCFocus(bool focused)
    {
        _isFMCFocused = focused;
    }
    protected bool FMCFocusPressed()
    {
        return Input.GetKeyDown(_keybind_focus_FMC);
    }
    private void Start()
    {
        _camera = GetComponent<Camera>();
        // Both Instance singletons must already be set when Start runs, or this throws.
        _FMCScreenTransform = FMCPhysicalScreen.Instance.transform;
        _FMCTransform = FMCController.Instance.transform;
    }

    private void Update() {
        FMCFocus();
        // Reset only while focused, so the reset event isn't raised on every right click.
        if(Input.GetKeyDown(KeyCode.Mouse1))
        {
            if(GetFMCFocused()) ResetFMCFocus();
        }
    }
    protected Vector3 GetFMCScreenWorldPos()
    {
        return _FMCScreenTransform.position;
    }
    protected Vector3 GetFMCWorldPos()
    {
        return _FMCTransform.position;
    }
    protected virtual void FMCFocus()
    {
        if (FMCFocusPressed())
        {
            // Flips the shared flag. On a flip to unfocused, ResetFMCFocus clears it again and
            // raises the reset event.
            ToggleFMCFocus(!_isFMCFocused);
            if (GetFMCFocused())
            {
                focus_last_time = Time.time;
                // This is the raw vector from the camera to the screen, not normalized. The Ortho
                // settings zero its y.
                Vector3 cameraToScreen = (_FMCScreenTransform.transform.position - _camera.transform.position);
                // Listeners receive a duration of 10. The expiry check below uses focus_duration
                // instead.
                OnFMCFocused?.Invoke(new FMCCameraFocusSettings(FMCCameraFocusSettings.CamType.Ortho, focus_ortho, cameraToScreen, 10));
            }
            else
            {
                ResetFMCFocus();
            }
        }
        // Runs every frame after key handling. The event fires before the flag clears, so
        // listeners calling GetFMCFocused still see true. ResetFMCFocus clears it first.
        if (GetFocusTimeEnded()
            && _isFMCFocused)
        {
            OnFMCFocusReset?.Invoke();
            _isFMCFocused = false;
        }
    }

    protected bool GetFocusTimeEnded()
    {
        if (temporaryFocus)
        {
            // Strictly greater, and focus_last_time is refreshed only when focus turns on.
            return Time.time > focus_last_time + focus_duration;
        }
        else
        {
            return false;
        }
    }

    protected virtual void ResetFMCFocus()
    {
        _isFMCFocused = false;
        OnFMCFocusReset?.Invoke();
    }
}


public sealed class FMCCameraFocusSettings
{
    public enum CamType
    {
        Pers,
        Ortho
    }
    public CamType _camType = CamType.Ortho;
    /// <summary>
    /// How far from the object to position the camera by modifying camera location and fov.
    /// </summary>
    public Vector3 focus_offest = Vector3.zero;

    public float camera_fov = 70;
    public float camera_ortho = 70;
    public float focus_duration= 5;
    public float fov_lerp_rate = 10;

    /// <summary>
    /// This constructor takes in four parameters. The first being a Cam Type. The second being the designated FOV or Orthographic value, depending on if the camera is in Perspective mode or Orthographic mode. The third being the offset to the target for the camera view. The fourth being the duration of camera focus on the target.
    /// </summary>
    /// <param name="_type">The Cam Type, either Pers or Ortho.</param>
    /// <param name="FovOrOrthoValue">The designated FOV or Orthographic value, depending on if the camera is in Perspective mode or Orthographic mode.</param>
    /// <param name="offest">The offset to the target for the camera view.</param>
    /// <param name="duration">The duration of camera focus on the target.</param>
    public FMCCameraFocusSettings(CamType _type, float FovOrOrthoValue, Vector3 offest, float duration = 5f)
    {
        _camType = _type;
        if (_type == CamType.Pers)
        {
            camera_fov = FovOrOrthoValue;
        }
        else
        {
            // Orthographic focus drops the vertical component of the offset.
            offest.y = 0;
            camera_ortho = FovOrOrthoValue;
        }
        focus_offest = offest;
        focus_duration = duration;
    }
}
