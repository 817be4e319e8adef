/*
 * Menu button whose click opens an external web page with Application.OpenURL.
 */
using UnityEngine;

public class UIAboutUsMenuButton : FMCUIButton
{
    public override void PerformClick()
    {
        Application.OpenURL("https://www.flighttraining.example");
    }

    protected override void Start()
    {
        base.Start();
    }
}
