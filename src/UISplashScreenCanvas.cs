/*
 * Runs the launch splash. On start it puts the menu into its launch state and registers both its
 * own canvas and a transition canvas in the blackout controller's history. While in that state,
 * the first key or mouse press other than Escape hides this canvas and fires a switch-on
 * transition toward the transition canvas. It then deactivates this object, moves the menu on and
 * shows the checklist effect.
 */
using UnityEngine;

public class UISplashScreenCanvas : UICanvas
{
    [SerializeField] private Canvas transitionCanvas;

    private void Start()
    {
        MainMenuStateManager.Instance.State = MainMenuStateManager.MenuState.LaunchScreen;
        UITransitionBlackoutController.instance.AddToHistory(GetCanvas());
        UITransitionBlackoutController.instance.AddToHistory(transitionCanvas);
        UIMenuButtonsManager.Instance.SetLaunchState();
    }

    protected override void Update()
    {
        if (MainMenuStateManager.Instance.State != MainMenuStateManager.MenuState.LaunchScreen)
        { return;}

        base.Update();
        if (Input.anyKeyDown)
        {
            // The state is always the launch state at this point, so Escape alone is ignored.
            if (Input.GetKeyDown(KeyCode.Escape))
            { if (MainMenuStateManager.Instance.State == MainMenuStateManager.MenuState.LaunchScreen) return; }
        
            GetCanvas().enabled = false;
            UITransitionBlackoutController.instance.SetTargetCanvas(GetCanvas(), transitionCanvas);
            UITransitionBlackoutController.instance.targetMode = UITransitionBlackoutController.TransitionMode.SwitchOn;
            UITransitionBlackoutController.instance.Fire();
            // Once the object is inactive its Update stops running, so the press is handled only
            // once.
            gameObject.SetActive(false);

            MainMenuStateManager.Instance.State = MainMenuStateManager.MenuState.MenuScreen;

            UIChecklistEffect.Instance.gameObject.SetActive(true);
        }
    }
}
