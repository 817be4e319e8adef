using Code.SOLNETIA_Code.Flight_Plan;
using UnityEngine;


namespace Code.SOLNETIA_Code.Flight_Plan
{
    /// <summary>
    /// Converts observer to waypoint (and vice-versa).
    /// </summary>
    public interface IWaypointConvertable
    {
        /// <summary>
        /// Gives the waypoint form of this object.
        /// </summary>
        FlightplanWaypoint GetWaypoint();

        void UpdateWaypointFromData();

        FMCDataJS GetSource();
    }
}
