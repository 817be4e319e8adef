/*
 * Quickbar toggle that flips a mute flag on each click, after the base click event, and broadcasts
 * it, so the first click sends true.
 */
using UnityEngine;

public class UIQuickbarAudioButton : UIQuickbarButton
{
    public static event System.Action<bool> OnQuickbarAudioClicked;

    bool muted = false;

    public override void OnClick()
    {
        base.OnClick();
        muted = !muted;
        OnQuickbarAudioClicked?.Invoke(muted);
    }
}
