using UnityEngine;

/// <summary>
/// Defines a section of the flight plan.
/// </summary>
public enum FlightplanSection
{
    /// <summary>
    /// Undefined is value 0, so an unset FlightplanSection field reads as Undefined.
    /// </summary>
    Undefined,
    Origin,
    Destination,
    SID,
    Enroute,
    STAR,
    Approach,
    Alternate1,
    Alternate2,
    Alternate3
}

namespace Code.SOLNETIA_Code.Flight_Plan
{
    #region Enums

    /// <summary>
    /// Specifies a type of waypoint flight.
    /// </summary>
    public enum WaypointType
    {
        /// <summary>
        /// Undefined is value 0, so an unset WaypointType reads as Undefined.
        /// </summary>
        Undefined,
        Custom,

        Fix,
        Vor,
        Vordme,
        Vortac,
        Ndb,
        Airport,
        Runway,
        Intersection,

        Rnav,
        User,

        discontinuity,

        TOC,
        TOD,
        RWY_HDG
    }
    #endregion

    /// <summary>
    /// Manages fp data.
    /// </summary>
    public interface IFlightplanData
    {
        /// <summary>
        /// Return all wpts
        /// </summary>
        FlightplanWaypoint[] GetAllWaypoints();

        /// <summary>
        /// Empty the FP
        /// </summary>
        void ClearAllData();

        void EraseWaypoint(FlightplanWaypoint wp);

        /// <summary>
        /// The first argument is the waypoint to swap out, and the second takes its place.
        /// </summary>
        void ReplaceWaypoint(FlightplanWaypoint target, FlightplanWaypoint replacement);

        bool HasWaypoint(FlightplanWaypoint wp);

        FlightplanSection GetFlightplanSection();
    }
}
