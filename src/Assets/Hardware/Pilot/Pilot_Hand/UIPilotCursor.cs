/*
 * A cursor image that follows the mouse, shows the click sprite while the left button is held, and
 * stays inside a screen rectangle. It fades to minAlpha when the pointer leaves that rectangle.
 * While the FMC camera focus is on, both the clamping and the fading are lifted. A quickbar event
 * shows or hides the image, and the system cursor is shown whenever the pointer is off the
 * rectangle or the hand image is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
[RequireComponent(typeof(CanvasGroup))]
public class UIPilotCursor : UIFollowMouse
{
    [SerializeField] private bool disableSystemCursor = true;
    [SerializeField] private Image _image;
    [SerializeField] private Sprite _hoverSprite;
    [SerializeField] private Sprite _clickSprite;
    [SerializeField] private CanvasGroup _canvasGroup;
    [SerializeField] private float minAlpha = 0;
    [SerializeField] private float maxAlpha = 0.5f;
    [SerializeField] private Vector3 _minPos_screen = Vector3.zero;
    [SerializeField] private Vector3 _maxPos_screen = Vector3.zero;
    [SerializeField] private bool IsOffGrid = false;
    bool HandIsToggled() {
        return _image.enabled;
    }
    protected virtual bool GetIsOffGrid() {
        return IsOffGrid && !FMCCameraFocus.GetFMCFocused();
    }
    protected override void Awake() {
        base.Awake();
        _image = GetComponent<Image>();
        _canvasGroup = GetComponent<CanvasGroup>();
        // When disableSystemCursor is set, the system cursor is hidden from the start so that only
        // this image shows.
        Cursor.visible = !disableSystemCursor;
    }
    private void Start() {
        UIQuickbarPilotHandButton.OnQuickbarTogglePilotHand += OnPilotHandToggledByQuickbar;
    }
    private void OnDestroy() {
        UIQuickbarPilotHandButton.OnQuickbarTogglePilotHand -= OnPilotHandToggledByQuickbar;
    }
    protected override void FixedUpdate()
    {
        // base.FixedUpdate runs TrackMouse first, so its visibility check reads the IsOffGrid
        // value set by the previous tick's OffGridAlphaUpdate.
        base.FixedUpdate();
        UpdateSpriteOnClick();
        OffGridAlphaUpdate();
    }

    protected virtual void UpdateSpriteOnClick() {
        bool pressed = Input.GetMouseButton(0);
        _image.sprite = pressed ? _clickSprite : _hoverSprite;
    }
    protected override void TrackMouse()
    {
        base.TrackMouse();
        LimitPilotCursorPositionBounds();
        SetMouseVisibility(GetIsOffGrid() || !HandIsToggled());
    }
    protected virtual void SetMouseVisibility(bool visible) {
        Cursor.visible = visible;
    }
    protected virtual void LimitPilotCursorPositionBounds() {
        if(!FMCCameraFocus.GetFMCFocused())
        {
            Vector3 tempPos = _rectT.anchoredPosition;
            // With min (100,50) and max (800,600), a pointer at (900,20) is held at (800,50). If
            // both bounds are left at zero, the cursor is pinned at the origin.
            tempPos.x = Mathf.Clamp(tempPos.x, _minPos_screen.x, _maxPos_screen.x);
            tempPos.y = Mathf.Clamp(tempPos.y, _minPos_screen.y, _maxPos_screen.y);

            _rectT.anchoredPosition = tempPos;
        }
    }
    protected virtual void OffGridAlphaUpdate() {
        bool aboveMaxX = GetMousePos2D().x > _maxPos_screen.x;
        bool aboveMaxY = GetMousePos2D().y > _maxPos_screen.y;
        bool belowMinX = GetMousePos2D().x < _minPos_screen.x;
        bool belowMinY = GetMousePos2D().y < _minPos_screen.y;

        bool offGrid = aboveMaxX || aboveMaxY || belowMinX || belowMinY;
        // Under FMC focus the pointer never counts as off-grid, so alpha stays at maxAlpha.
        offGrid &= !FMCCameraFocus.GetFMCFocused();

        if(offGrid) {
            _canvasGroup.alpha = minAlpha;
        }
        else {
            _canvasGroup.alpha = maxAlpha;
        }
        IsOffGrid = offGrid;
    }
    protected virtual void OnPilotHandToggledByQuickbar(bool toggled) {
        _image.enabled = toggled;
    }
}
