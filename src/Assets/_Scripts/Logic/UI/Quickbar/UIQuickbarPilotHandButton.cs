/*
 * Quickbar button that toggles pilot-hand visibility, swapping its icon sprite and broadcasting
 * the new state after the base click event.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIQuickbarPilotHandButton : UIQuickbarButton
{
    public static event System.Action<bool> OnQuickbarTogglePilotHand;

    [SerializeField] private Sprite toggledHandSprite, hiddenHandSprite;
    [SerializeField] Image handIconImage;

    /// <summary>
    /// Starts true, so the first click sends false and shows toggledHandSprite.
    /// </summary>
    bool toggled = true;

    /// <summary>
    /// True maps to hiddenHandSprite, false to toggledHandSprite.
    /// </summary>
    Sprite GetHandToggleSprite(bool state)
    {
        switch (state)
        {
            default:
                return toggledHandSprite;
            case true:
                return hiddenHandSprite;
        }
    }

    public override void OnClick()
    {
        base.OnClick();

        toggled = !toggled;
        handIconImage.sprite = GetHandToggleSprite(toggled);

        OnQuickbarTogglePilotHand?.Invoke(toggled);
    }
}
