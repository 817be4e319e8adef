/*
 * Shows or hides the main-menu buttons canvas when UIChecklistEffect broadcasts a checklist state
 * change.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMenuButtonsManager : MonoBehaviour
{
    [SerializeField] private Canvas canvas;
    public static UIMenuButtonsManager Instance;

    private void Awake()
    {
        Instance = this;
        // Replaces any canvas assigned in the Inspector with the one on this object.
        canvas = GetComponent<Canvas>();

        UIChecklistEffect.OnChecklistStateChange += UIChecklistEffectListener;
    }

    private void OnDestroy()
    {
        // Unsubscribing stops the static event from calling into this destroyed component.
        UIChecklistEffect.OnChecklistStateChange -= UIChecklistEffectListener;
    }

    private void Update()
    {
    }

    protected virtual void UIChecklistEffectListener(UIChecklistEffect.ChecklistUpdateMode newState)
    {
        if (newState == UIChecklistEffect.ChecklistUpdateMode.Complete)
        { ToggleMainMenuButtonsCanvas(true); }
        else if (newState == UIChecklistEffect.ChecklistUpdateMode.Start)
        { ToggleMainMenuButtonsCanvas(false); }
    }

    protected virtual void ToggleMainMenuButtonsCanvas(bool visible)
    {
        // Showing also requires the menu to be in its MenuScreen state; hiding ignores that state.
        canvas.enabled = visible && MainMenuStateManager.Instance.State == MainMenuStateManager.MenuState.MenuScreen;
    }
        
    public void SetLaunchState()
    {
        canvas.enabled = false;
    }
}
