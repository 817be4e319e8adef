/// <summary>
/// Keeps the company route's departure and arrival airports and a route number, and turns them into
/// an ID. Reading the ID fills any missing airport from the global flight plan's origin and
/// destination airports, looked up again by ident (an empty ident when none is selected), so the
/// getter can change state. If either airport is still missing, a fixed fallback ID is returned.
/// Otherwise the two idents are joined and the number is padded to two digits: ABCD, WXYZ and 5
/// give ABCDWXYZ05, while 123 stays three digits. Clearing keeps the number.
/// </summary>
public class CompanyRoute
{
    private AirportJSON
        _CoRouteDepartureAirport,
        _CoRouteArrivalAirport;

    private int
        _CoRouteNumber = 0;
    
    public bool CorruptedData()
    {
        bool
            cr_dep_null = _CoRouteDepartureAirport == null,
            cr_arr_null = _CoRouteArrivalAirport == null;
        return cr_dep_null || cr_arr_null;
    }

    public string GetCoRouteID()
    {
        return BuildCoRouteID();
    }

    private string BuildCoRouteID()
    {
        //FIX FOR CO RTE DAC
        if (CorruptedData())
        {
            var flightPlanRoute = GlobalFlightData.Instance._flightplanProfile.GetRoute();
            _CoRouteDepartureAirport = AirportsDB.GetAirport(flightPlanRoute.GetOriginData().GetSelectedAirport()
                .GetAirportJS()?.ident ?? "");
            _CoRouteArrivalAirport = AirportsDB.GetAirport(flightPlanRoute.GetDestinationData().GetSelectedAirport()
                .GetAirportJS()?.ident ?? "");
        }
        if (CorruptedData())
        {
            return "NULLNULL00";
        }
        else
        {
            string textNum = _CoRouteNumber.ToString();
            if (textNum.Length < 2)
            {
                textNum = "0" + textNum;
            }
            return _CoRouteDepartureAirport.ident + _CoRouteArrivalAirport.ident + textNum;
        }
    }

    public AirportJSON GetCoRouteDep()
    {
        return _CoRouteDepartureAirport;
    }

    public AirportJSON GetCoRouteArr()
    {
        return _CoRouteArrivalAirport;
    }

    public void SetCoRouteID(AirportJSON coDep, AirportJSON coArr, int number = 0)
    {
        _CoRouteDepartureAirport = coDep;
        _CoRouteArrivalAirport = coArr;
        _CoRouteNumber = number;
        UnityEngine.Debug.Log("Set Co-Route ID to: " + GetCoRouteID() + ".");
    }

    public void ClearCompanyRoute()
    {
        _CoRouteDepartureAirport = null;
        _CoRouteArrivalAirport = null;
        UnityEngine.Debug.Log("FP Erased all CompanyRoute data.");
    }
}
