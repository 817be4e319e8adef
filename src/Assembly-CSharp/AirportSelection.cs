/*
 * Holds one airport choice and an optional runway for it, each paired with a flight plan waypoint
 * built from it. Setting a different airport drops the runway before the airport waypoint is
 * rebuilt. ClearAll empties the runway, then the airport, then rebuilds the waypoint from the
 * empty airport. The airport also serves as the data returned by GetSource.
 */
using Code.SOLNETIA_Code.Flight_Plan;

public class AirportSelection : IWaypointConvertable
{
    private AirportJSON _airport;
    private RunwayJS _Runway;
    private FlightplanWaypoint _airportWaypoint = new FlightplanWaypoint("AAAA", WaypointType.Airport, true);
    private FlightplanWaypoint _runwayWaypoint = new FlightplanWaypoint("00L", WaypointType.Runway, true);

    public AirportSelection(AirportJSON airport)
    {
        _airport = airport;
    }

    //Airports
    public AirportJSON GetAirportJS()
    {
        return _airport;
    }

    public void SetAirport(AirportJSON airport)
    {
        if (airport == null)
        {
            UnityEngine.Debug.LogError("Provided airport is null.");
        }
        else
        {
            // Clearing only on a changed airport keeps a chosen runway when the same airport is
            // set again; SetRunway(null) also rebuilds the runway waypoint from no runway.
            if (airport != _airport) SetRunway(null);
            _airport = airport;
            UpdateWaypointFromData();
        }
    }

    public bool AirportAssigned()
    {
        return _airport != null;
    }

    //Runways
    public RunwayJS GetRunway()
    {
        return _Runway;
    }

    public FlightplanWaypoint GetRunwayAsWaypoint()
    {
        return _runwayWaypoint;
    }

    public void SetRunway(RunwayJS runway)
    {
        _Runway = runway;
        _runwayWaypoint = new FlightplanWaypoint(GetRunway(), true);
    }

    public bool RunwayAssigned()
    {
        return _Runway != null;
    }

    //Combined
    public void ClearAll()
    {
        SetRunway(null);
        _airport = null;
        UpdateWaypointFromData();
    }
    
    public FlightplanWaypoint GetWaypoint()
    {
        return _airportWaypoint;
    }
    
    public void SetWaypoint(FlightplanWaypoint waypoint)
    {
        _airportWaypoint = waypoint;
    }

    public void UpdateWaypointFromData()
    {
        // A null waypoint, as left by SetWaypoint(null), stops every later airport change from
        // rebuilding it.
        if (_airportWaypoint == null) return;
        _airportWaypoint = new FlightplanWaypoint(GetAirportJS(), true);
    }

    public FMCDataJS GetSource()
    {
        return GetAirportJS();
    }
}
