/// <summary>
/// For components that need to read the FMC animation state or react when it changes.
/// </summary>
public interface IRequireFMCAnimationState
{
    FMCAnimationController.FMCAnimationState GetFMCAnimationState(); // check current fmc state

    void OnProceedToFMCAnimationListener(FMCAnimationController.FMCAnimationState state); // listener for pure animation (visual-only) state change
}
