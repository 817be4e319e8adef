/*
 * Eases the attached camera toward a focus pose every frame. On Start it records the camera's
 * initial position, orthographic size and field of view, then subscribes to the static focus
 * events of FMCCameraFocus. A focus event sets an offset and a target size or FOV, and a reset
 * event restores the recorded starting values. Update interpolates the position, and then
 * whichever of size or FOV matches the current projection.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class FMCCameraController : MonoBehaviour
{ 
    protected Camera m_Camera;

    protected Vector3 start_pos;
    protected float start_fov = 70f;
    protected float start_ortho = 3f;

    protected Vector3 focus_offset;
    protected float focus_ortho = 3f;
    protected float focus_fov = 40f;

    [SerializeField] private float pos_lerp_speed = 10f;
    [SerializeField] private float ortho_lerp_speed = 1f;
    [SerializeField] private float fov_lerp_speed = 10f;

    protected Vector3 GetFinalPos()
    {
        return start_pos + focus_offset;
    }

    private void Start()
    {
        m_Camera = GetComponent<Camera>();
        start_pos = transform.position;
        start_ortho = m_Camera.orthographicSize;
        start_fov = m_Camera.fieldOfView;

        // Procure event subscriptions
        FMCCameraFocus.OnFMCFocused += OnFMCFocus;
        FMCCameraFocus.OnFMCFocusReset += ResetFocusPos;
    }

    private void OnDestroy()
    {
        FMCCameraFocus.OnFMCFocused -= OnFMCFocus;
        FMCCameraFocus.OnFMCFocusReset -= ResetFocusPos;
    }

    private void Update()
    {
        LerpToFinalPositions();
        LerpToOrthoSize();
    }

    protected virtual void OnFMCFocus(FMCCameraFocusSettings settings)
    {
        m_Camera.orthographic = settings._camType == FMCCameraFocusSettings.CamType.Ortho;

        focus_offset = settings.focus_offest;

        if (settings._camType == FMCCameraFocusSettings.CamType.Pers)
        {
            focus_fov = settings.camera_fov;
        }
        else if (settings._camType == FMCCameraFocusSettings.CamType.Ortho)
        {
            focus_ortho = settings.camera_ortho;
        }
    }

    protected virtual void ResetFocusPos()
    {
        focus_offset = Vector3.zero;
        focus_fov = start_fov;
        focus_ortho = start_ortho;
    }

    protected virtual void LerpToFinalPositions()
    {
        Vector3 start = transform.position; 
        Vector3 end = GetFinalPos();

        // With t = speed × deltaTime, Lerp covers a fixed fraction of the remaining distance each
        // frame, so motion slows near the target; at speed 10 and 60 fps, t ≈ 0.167. If t reaches
        // 1 (deltaTime of 0.1 s at speed 10), Lerp clamps it and the camera snaps to the end.
        transform.position = Vector3.Lerp(start, end, pos_lerp_speed * Time.deltaTime);
    }

    protected virtual void LerpToOrthoSize()
    {
        if (m_Camera.orthographic)
        {
            m_Camera.orthographicSize = Mathf.Lerp(m_Camera.orthographicSize, focus_ortho, ortho_lerp_speed * Time.deltaTime);
        }
        else
        {
            m_Camera.fieldOfView = Mathf.Lerp(m_Camera.fieldOfView, focus_fov, fov_lerp_speed * Time.deltaTime);
        }
    }
}
