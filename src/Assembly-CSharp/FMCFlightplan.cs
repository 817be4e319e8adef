/*
 * Bridges FMC airport queries and the shared flight plan. It reads route and airport idents from
 * the global flight plan profile, and when AirportsDB reports a successful query made in input
 * mode, it hands the result to an apply method chosen by channel. Each apply method writes the
 * profile, updates the FMC screen and stores the value in the selected FMC database, while
 * failures show a not-in-database error. The component keeps itself in a static instance from
 * Awake and stays subscribed from Start until OnDestroy.
 */
using System;
using System.Text.RegularExpressions;
using Code.SOLNETIA_Code.Flight_Plan;
using UnityEngine;

public class FMCFlightplan : MonoBehaviour, IFMCQuerier
{
    /// <summary>
    /// Set in Awake; with more than one component, the last to wake is kept.
    /// </summary>
    public static FMCFlightplan instance;

    /// <summary>
    /// No route is held here; each call reads through GlobalFlightData, so all getters follow the
    /// current profile.
    /// </summary>
    public FlightplanRoute GetRoute()
    {
        return GlobalFlightData.Instance._flightplanProfile.GetRoute();
    }

    public string GetDepartureAirportICAO()
    {
        // The null-conditional gives null, not an empty string, when no airport is selected.
        return GetRoute().GetOriginData().GetSelectedAirport().GetAirportJS()?.ident;
    }

    public string GetArrivalAirportICAO()
    {
        return GetRoute().GetDestinationData().GetSelectedAirport().GetAirportJS()?.ident;
    }

    public string GetAlternateAirportICAO()
    {
        return GetRoute().GetAlternateFlightplanData().GetSelectedAirport().GetAirportJS()?.ident;
    }

    public static event Action<string[]> OnFMCWrite_DEPARR;

    public static event Action<string, string, string> OnFMCWrite_CORTE;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // The events are static, so removing these handlers in OnDestroy keeps AirportsDB from
        // calling a destroyed component.
        AirportsDB.OnFMCQuerySuccess += OnFMCDataInputQuerySuccess;
        AirportsDB.OnFMCQueryFailure += OnFMCDataInputFail;
        Debug.Log("Subscribed to OnAirportSearchSuccess");
    }

    private void Update()
    {
    }

    private void OnDestroy()
    {
        AirportsDB.OnFMCQuerySuccess -= OnFMCDataInputQuerySuccess;
        AirportsDB.OnFMCQueryFailure -= OnFMCDataInputFail;
    }

    public void OnFMCDataInputQuerySuccess(FMCQueryResult result)
    {
        var settings = result._requestForThisResult.settings;
        // Results of other query modes, and results not marked Success, are ignored here.
        if (settings.queryMode != FMCQuerySettings.QueryMode.Input) return;
        if (result.result != FMCQueryResult.FMCQueryResultEnum.Success) return;

        switch (result._requestForThisResult.settings.channel)
        {
            case FmclrButton.FmcFunc.SetDepartureArrival:
                ApplyDepartureArrival(result);
                break;
            case FmclrButton.FmcFunc.SetRunway:
                ApplyDepartureRunway(result);
                break;
            case FmclrButton.FmcFunc.SetCoRoute:
                ApplyCoRoute(result);
                break;
            case FmclrButton.FmcFunc.SetAlternateAirport:
                ApplyAlternate(result);
                break;
            case FmclrButton.FmcFunc.SetRoute:
                break;
            default:
                return;
        }
    }

    public void OnNAVAIDQuerySuccessListener(FMCQueryResult result)
    {
    }

    public void OnFMCDataInputFail(FMCRequest req)
    {
        // The request is not inspected, so every failure AirportsDB raises shows this error,
        // whatever the query mode.
        FMCScreenRenderer.Instance.DisplayNotInDatabaseError();
    }
    
    [Obsolete("SOME CONTENTS SHOULD BE MOVED TO THE FMC CONFLICT SCRIPT.")]
    private void ApplyDepartureArrival(FMCQueryResult result)
    {
        FmclrButton.FmcFunc needChannel = result._requestForThisResult.settings.channel;
        FMCQuerySettings.QueryType needType = result._requestForThisResult.settings._queryType;

        if (needChannel != FmclrButton.FmcFunc.SetDepartureArrival) return;
        if (needType != FMCQuerySettings.QueryType.Airport) return;
        
        
        AirportJSON[] fmcQueriedAirports = result._JSdataset as AirportJSON[];
        
        //Correct DEP/ARR if input is DEP then ARR
        string queriedString = result._requestForThisResult.queriedStrings[0];
        var firstQueriedAirport = fmcQueriedAirports[0];
        // The results are not trusted to keep the typed order. If the first result's ident
        // differs, case-sensitively, from the first typed string, the first two are swapped: typed
        // ABCD then WXYZ, with results WXYZ then ABCD, still gives departure ABCD.
        bool isFirstAirport2Input = !queriedString.Equals(firstQueriedAirport.ident);

        if (isFirstAirport2Input)
        {
            (fmcQueriedAirports[0], fmcQueriedAirports[1]) = (fmcQueriedAirports[1], fmcQueriedAirports[0]);
            //If ident was swapped, reverse the order of the airports in the DEP/ARR array.
            Debug.Log($"Cleared a DEP/ARR swap bug. Dep is now: " +
                      $"{fmcQueriedAirports[0].ident}, Arr is now: {fmcQueriedAirports[1].ident}");
        }
        
        //Should there be a reversal, the order of these operations will be reversed too.
        //Thus, results will stay the same.
        FlightplanRoute flightplanData = GlobalFlightData.Instance._flightplanProfile.GetRoute();

        flightplanData.GetOriginData().SetSelectedAirport(fmcQueriedAirports[0]);
        flightplanData.GetDestinationData().SetSelectedAirport(fmcQueriedAirports[1]);
        
        string departureString = flightplanData.GetOriginData().GetSelectedAirport().GetAirportJS().ident;
        string destinationString = flightplanData.GetDestinationData().GetSelectedAirport().GetAirportJS().ident;
        
        Debug.Log($"DEPARTURE --> {departureString} ARRIVAL --> {destinationString}");

        // A third, non-null result is set as the alternate airport.
        if (result._JSdataset.Length >= 3)
        {
            if (result._JSdataset[2] != null)
            {
                flightplanData.GetAlternateFlightplanData().SetSelectedAirport(fmcQueriedAirports[2]);
            }
        }

        if (fmcQueriedAirports[0].ident != flightplanData.GetOriginData().GetSelectedAirport().GetAirportJS().ident)
        {
            flightplanData.GetAlternateFlightplanData().GetSelectedAirport().ClearAll();
        }
        
        FMCScreenUIElement reader = FMCScreenRenderer.GetUIReader(needChannel);
        // The keypad text is shown as the field's sub-text before the keypad is cleared.
        reader.SetSubTextAndClearKeypad(FMCScreenRenderer.Instance.GetKeypadText());
        
        var operativeFMCDatabase = FMCDataRelay.instance.GetSelectedFMCDatabase();
        // The database keeps the pair as one DEP/ARR string, such as ABCD/WXYZ.
        operativeFMCDatabase.PullDataSave(needChannel).dataValue = fmcQueriedAirports[0].ident + "/" +
                                                                   fmcQueriedAirports[1].ident;
        
        
        //Clear company route:
        AirportJSON coRouteDepartureAirport =
            GlobalFlightData.Instance._flightplanProfile.GetRoute().GetCompanyRoute().GetCoRouteDep();
        AirportJSON coRouteArrivalAirport =
            GlobalFlightData.Instance._flightplanProfile.GetRoute().GetCompanyRoute().GetCoRouteArr();

        // A company route airport that is not set never counts as a change. A set one that
        // differs, ignoring case, erases the company route through the database rather than
        // through the route object.
        bool
            cr_dep_unequal = coRouteDepartureAirport != null &&
                             fmcQueriedAirports[0].ident.ToUpper() != coRouteDepartureAirport.ident.ToUpper(),
            cr_arr_unequal = coRouteArrivalAirport != null &&
                             fmcQueriedAirports[1].ident.ToUpper() != coRouteArrivalAirport.ident.ToUpper();
        bool fp_route_changed = cr_dep_unequal || cr_arr_unequal;

        if (fp_route_changed)
        {
            operativeFMCDatabase.EraseData(FmclrButton.FmcFunc.SetCoRoute);
        }
        
        
        Debug.Log($"ROUTESEL TITLE: {fmcQueriedAirports[0].ident} {fmcQueriedAirports[1].ident}");
        // The route selection page is loaded last, after the plan and the database hold the new
        // pair.
        FMCPageManager.LoadRouteSelectionPage(fmcQueriedAirports[0].ident, fmcQueriedAirports[1].ident);
    }

    private void ApplyAlternate(FMCQueryResult result)
    {
        FmclrButton.FmcFunc needChannel = FmclrButton.FmcFunc.SetAlternateAirport;

        string
            needString = ""; //Usually at index 2, but there is the chance there isn't an alternate airport already,
                             //so it would be at index 0 in that case.

        if (result._requestForThisResult.queriedStrings.Length == 3)
        {
            needString = result._requestForThisResult.queriedStrings[2];
        }
        else if (result._requestForThisResult.queriedStrings.Length == 1)
        {
            needString = result._requestForThisResult.queriedStrings[0];
        }

        // Uppercasing first means the screen, the airport lookup and the database all receive the
        // same casing.
        needString = needString.ToUpper();

        bool
            str_matches_regex = Regex.IsMatch(needString, FMCRegex._airportRegex),
            need_is_valid = str_matches_regex;

        Debug.Log("Obtaining alternate airport from request: " + needString);
        if (need_is_valid)
        {
            FMCScreenUIElement reader = FMCScreenRenderer.GetUIReader(needChannel);
            // A missing screen field only skips the display; the plan and the database are still
            // updated.
            if (reader != null)
                reader.SetSubTextAndClearKeypad(needString);
            
            FlightplanRoute route = GlobalFlightData.Instance._flightplanProfile.GetRoute();

            AirportJSON airportJs = AirportsDB.GetAirport(needString);
            route.GetAlternateFlightplanData().SetSelectedAirport(airportJs);
            FMCDataRelay.instance.GetSelectedFMCDatabase().PushStringData(needChannel, needString);
        }
        else
        {
            Debug.LogError("Error: Alternate airport string (" + needString + ") from request is not valid.");
        }
    }

    private void ApplyDepartureRunway(FMCQueryResult result)
    {
        if (result._requestForThisResult.settings.channel != FmclrButton.FmcFunc.SetRunway) return;
        if (result.result == FMCQueryResult.FMCQueryResultEnum.Fail) return;
        
        FlightplanProfile flightplanProfile = GlobalFlightData.Instance._flightplanProfile;
        
        var rwy = result._requestForThisResult.queriedStrings[0];
        // Writes the public field directly, with the first queried string as typed.
        flightplanProfile._departureRunway = rwy;
        // The keypad is cleared and the value pushed before the page refresh, which then redraws
        // from the updated state.
        FMCScreenRenderer.Instance.ClearKeypad();
        FMCDataRelay.instance.GetSelectedFMCDatabase().PushStringData(FmclrButton.FmcFunc.SetRunway, rwy);
        FMCController.Instance.RefreshFMCPage();
        UnityEngine.Debug.Log("Set departure runway to: " + rwy);
    }
    
    private void ApplyCoRoute(FMCQueryResult result)
    {
        // Only logs; the company route is not written here.
        Debug.Log("Applied Co-Route successfully after verification.");
    }
}
