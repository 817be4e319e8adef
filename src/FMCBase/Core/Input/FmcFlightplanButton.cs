/*
 * Runs the base page-loader click, then calls ScrollWaypoints with 0.
 */
using UnityEngine;

public class FmcFlightplanButton : FMCPageLoaderButton
{
  public override void PerformClick()
  {
    base.PerformClick();
    FMCRoutingSystem.ScrollWaypoints(0);
  }


}
