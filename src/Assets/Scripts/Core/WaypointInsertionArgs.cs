/*
 * Holds the data for inserting a waypoint into the flight plan. The subclass adds a second
 * waypoint to use when a discontinuity is replaced. Both fields are public and start as null.
 */
using Code.SOLNETIA_Code.Flight_Plan;
using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_.Data__FMC_;
using UnityEngine;

public class WaypointInsertionArgs
{
  public FlightplanWaypoint waypoint = null;

  public WaypointInsertionArgs(FlightplanWaypoint wpt)
  {
    this.waypoint = wpt;
  }
}

public class DiscontinuityReplacementArgs : WaypointInsertionArgs
{
  public FlightplanWaypoint replacementWaypoint = null;

  public DiscontinuityReplacementArgs(FlightplanWaypoint wpt, FlightplanWaypoint replacement) : base(wpt)
  {
    this.replacementWaypoint = replacement;
  }
}
