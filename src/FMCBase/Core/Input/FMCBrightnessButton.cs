/*
 * Steps the FMC screen brightness by 0.1 per click, up for Add and down for Dim, and the M key
 * also triggers an Add button. Before the FMC is ready, an Add starts the launch sequence instead.
 */
using UnityEngine;

public class FMCBrightnessButton : FMCButton
{
  public BrightnessMode brightnessMode;
  private static float incDecRate = 0.1f; //CAD intensity is 0-1;

  private static CanvasGroup _FMCScreenCanvasGroup;

  protected override void Update()
  {
    if (brightnessMode == BrightnessMode.Add && Input.GetKeyDown(KeyCode.M))
    {
      IncrementBrightness();
    }
  }

  public void IncrementBrightness()
  {
    if (FirstFMCStartUp())
    {
      FMCStarter.StartFMCLaunchSequence();
    }
    else
      FMCScreenRenderer.Instance.AddScreenBrightness01(incDecRate);
  }

  protected bool FirstFMCStartUp()
  {
    return !FMCStarter.GetFMCReady();
  }

  public void DecrementBrightness()
  {
    FMCScreenRenderer.Instance.AddScreenBrightness01(-incDecRate);
  }

  public override void PerformClick()
  {
    base.PerformClick();
    // The first click runs while the FMC is not ready, and on an Add button it starts the FMC. The
    // lock set at the end then blocks clicks until the FMC reports ready.
    if (locked)
    {
      if (FMCStarter.GetFMCReady())
        locked = false;
      else
        return;
    }

    switch (brightnessMode)
    {
      case BrightnessMode.Add:
        IncrementBrightness();
        break;
      case BrightnessMode.Dim:
        DecrementBrightness();
        break;
    }
    locked = true;
  }

  public enum BrightnessMode
  {
    Add, Dim
  }
}
