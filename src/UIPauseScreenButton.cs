/*
 * Adds no members of its own to FMCUIButton and exists only as a separate type.
 */
using UnityEngine.UI;

public class UIPauseScreenButton : FMCUIButton
{
}
