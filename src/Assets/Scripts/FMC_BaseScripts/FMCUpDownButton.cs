/*
 * Turns a click into a one-step waypoint scroll in the routing system, passing -1 for UP and +1
 * for DOWN.
 */
using UnityEngine;

public class FMCUpDownButton : MonoBehaviour, IFMCClickable
{
    public enum FMCUpDownButtonType { None, UP, DOWN}

    public FMCUpDownButtonType ButtonType = FMCUpDownButtonType.None;

    public void PerformClick()
    {
        // None and any unlisted type fall through the switch, so the click does nothing.
        switch(ButtonType)
        {
            case FMCUpDownButtonType.UP:
                PageUp();
                break;
            case FMCUpDownButtonType.DOWN:
                PageDown();
                break;
        }
    }

    void PageUp()
    {
        FMCRoutingSystem.ScrollWaypoints(-1);
        Debug.Log($"Page Up clicked");
    }

    void PageDown()
    {
        FMCRoutingSystem.ScrollWaypoints(+1);
        Debug.Log($"Page Down clicked");
    }
}
