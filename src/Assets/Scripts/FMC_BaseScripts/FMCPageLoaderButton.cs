/*
 * After the base click handling, asks the FMC controller to load this button's assigned target
 * page.
 */
using UnityEngine;

public class FMCPageLoaderButton : FMCButton
{
    [SerializeField] FMCPage targetFMCPage;

    public FMCPage GetFMCPage() { return targetFMCPage; }

    public override void PerformClick()
    {
        base.PerformClick();
        FMCController.Instance.LoadFMCPage(targetFMCPage, true);
    }
}
