/*
 * Start button that adds its own static event, raised right after the shared quickbar click event
 * inside OnClick.
 */
using UnityEngine;

public class UIQuickbarStartButton : UIQuickbarButton
{
    public static event System.Action OnQuickbarFMCStartClicked;

    public override void AnnounceOnClick()
    {
        base.AnnounceOnClick();
        OnQuickbarFMCStartClicked?.Invoke();
    }
}
