/*
 * Base for quickbar buttons: Awake adds a Button at runtime and wires it to OnClick, which raises
 * a shared static click event and then records the click time.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIQuickbarButton : MonoBehaviour
{
    public static event System.Action<UIQuickbarButton> OnQuickbarButtonClicked;

    public float _clickTime = 0f;

    Button _UIbutton;

    protected virtual void Awake()
    {
        _UIbutton = gameObject.AddComponent<Button>();
        _UIbutton.onClick.AddListener(OnClick);
    }

    public virtual void OnClick()
    {
        // Announcing before storing the time means listeners reading _clickTime still see the
        // previous click.
        AnnounceOnClick();
        _clickTime = Time.time;
    }

    public virtual void AnnounceOnClick()
    {
        OnQuickbarButtonClicked?.Invoke(this);
    }
}
