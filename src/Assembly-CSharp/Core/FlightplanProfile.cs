/*
 * Stores the values of one flight plan: the route with its airports, runway, procedures,
 * temperatures, altitudes, takeoff speeds and settings, fuel, passenger load and weights, mostly
 * as fields behind plain getters and setters. SetData takes the text typed on an FMC channel,
 * parses it for that channel, writes the matching fields and logs each write. GetDataString reads
 * airport idents back per channel, and Erase clears per channel. Airports are not kept here but in
 * the FlightplanRoute, whose origin, destination and alternate entries each hold an
 * AirportSelection, so changes made there and here meet in the same object.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Code.SOLNETIA_Code.Flight_Plan;
using UnityEngine;

public class FlightplanProfile
{
    /// <summary>
    /// Default flight number; erasing its channel sets it to an empty string, not back to this
    /// value.
    /// </summary>
    public string _flightNumber = "SVA123";

    /// <summary>
    /// Created with the profile and never replaced, so every caller of GetRoute reads and changes
    /// this one route.
    /// </summary>
    private FlightplanRoute _route = new FlightplanRoute();
    
    /// <summary>
    /// Public, and written directly by FMCFlightplan when a runway query succeeds, so the setter is
    /// not the only way in.
    /// </summary>
    public string _departureRunway = "";
    /// <summary>
    /// The three alternate company route strings are only set together, by SetAltCoRouteID, and
    /// hold text rather than airport records.
    /// </summary>
    private string _AltCoRouteID = "";
    private string _AltCoRouteDep = "";
    private string _AltCoRouteArr = "";
    
    private string _departureSID = "";
    private string _arrivalSTAR = "";
    private string _departure_sid_trans = "";

    /// <summary>
    /// cruiseFL holds the flight level times 100, as written by the cruise temperature channel;
    /// GetCruiseFLFormatted divides it back.
    /// </summary>
    private int
        cruiseFL = 0,
        _groundTemperature = 0,
        flexTemp = 0,
        CruiseTemp = 0,
        takeOffFlaps = 0;
    private float
        takeoffTrim = 0f,
        takeoffTrimHorizontalStabilizer = 0f,
        blockFuel = 0f,
        taxiFuel = 0f;

    /// <summary>
    /// Default cost index; erasing its channel is a no-op, so this value or the last one set stays.
    /// </summary>
    private int _costIndex = 65;
    /*      Performance data     */

    public float _flightStraightLineDistance = 0f;

    /// <summary>
    /// The three altitudes have no initializer and start at the int default of 0, like the speeds.
    /// </summary>
    private int
        _v1 = 0,
        _vr = 0,
        _v2 = 0,
        _tropoAltitude,
        _transAltitude,
        _engOutAccAltitude;

    /* PAX */
    private int _paxCount = 7;
    /// <summary>
    /// Per-passenger mass in kilograms; its setter is private, so outside code can only read it.
    /// </summary>
    private float _pax_wgt_kg_single = 104f;
    private float _cargo_kg = 0f;

    /* Fuel related */
    private float trip_fuel = 0f;
    /// <summary>
    /// The trip fields are private, while the alternate and final fuel and time fields are also
    /// public, so they can change without their setters.
    /// </summary>
    private int trip_time_minutes = 0;
    public int alternate_time_minutes = 0;
    public float alternate_fuel = 0f;
    public float final_fuel = 0f;
    public int final_time_minutes = 0;

    private float zeroFuelWeight = 0f;
    
    //CG
    private float zeroFuelWeightCG = 0f;

    public string GetFlightNumber()
    {
        return _flightNumber;
    }
    
    public FlightplanRoute GetRoute()
    {
        return _route;
    }

    public string GetDepartureRunway()
    {
        return _departureRunway;
    }

    public void SetDepartureRunway(string rwy)
    {
        _departureRunway = rwy;
    }
    
    public string GetAltCoRouteID()
    {
        return _AltCoRouteID;
    }
    
    public string GetAltCoRouteDep()
    {
        return _AltCoRouteDep;
    }
    
    public string GetAltCoRouteArr()
    {
        return _AltCoRouteArr;
    }
    
    public void SetAltCoRouteID(string _id, string coDep, string coArr)
    {
        _AltCoRouteID = _id;
        _AltCoRouteDep = coDep;
        _AltCoRouteArr = coArr;
    }

    public string GetDepartureSID()
    {
        return _departureSID;
    }

    public void SetDepartureSID(string sid)
    {
        _departureSID = sid;
    }
    
    public string GetArrivalSTAR()
    {
        return _arrivalSTAR;
    }

    public void SetArrivalSTAR(string star)
    {
        _arrivalSTAR = star;
    }
    
    public string GetDepartureSID_trans()
    {
        return _departure_sid_trans;
    }

    public void SetDepartureSID_trans(string trans)
    {
        _departure_sid_trans = trans;
    }

    public int GetCruiseFL()
    {
        return cruiseFL;
    }
    
    /// <summary>
    /// Integer division drops the last two digits before FL is prefixed: 35000 and 35099 both give
    /// FL350, and any value under 100 gives FL0.
    /// </summary>
    public string GetCruiseFLFormatted()
    {
        string text = (cruiseFL / 100).ToString();
        text = text.Insert(0, "FL");
        return text;
    }
    
    public void SetCruiseFL(int FL)
    {
        cruiseFL = FL;
    }

    public int GetGroundTemperature()
    {
        return _groundTemperature;
    }

    public void SetGroundTemp(int temp)
    {
        _groundTemperature = temp;
    }

    public int GetFlexTemp()
    {
        return flexTemp;
    }

    public void SetFlexTemp(int temp)
    {
        flexTemp = temp;
    }

    public int GetCruiseTemp()
    {
        return CruiseTemp;
    }

    public void SetCruiseTemp(int temp)
    {
        CruiseTemp = temp;
    }
    
    public int GetTropoAltitude()
    {
        return _tropoAltitude;
    }

    public void SetTropoAltitude(int tropo)
    {
        _tropoAltitude = tropo;
    }
    
    public int GetTransAltitude()
    {
        return _transAltitude;
    }

    public void SetTransAltitude(int trans)
    {
        _transAltitude = trans;
    }

    public int GetEngOutAccAltitude()
    {
        return _engOutAccAltitude;
    }
    
    public void SetEngOutAccAltitude(int accAlt)
    {
        _engOutAccAltitude = accAlt;
    }
    
    public int GetTakeoffFlaps()
    {
        return takeOffFlaps;
    }

    public void SetTakeoffFlaps(int flap)
    {
        takeOffFlaps = flap;
    }

    public void SetTakeoffTrim(float trim)
    {
        takeoffTrim = trim;
    }

    public float GetTHS()
    {
        return takeoffTrimHorizontalStabilizer;
    }

    public void SetTHS(float _ths)
    {
        takeoffTrimHorizontalStabilizer = _ths;
    }
    
    public float GetBlockFuel()
    {
        return blockFuel;
    }

    public void SetBlockFuel(float block)
    {
        blockFuel = block;
    }

    public float GetTaxiFuel()
    {
        return taxiFuel;
    }

    public void SetTaxiFuel(float taxi)
    {
        taxiFuel = taxi;
    }

    public int GetCostIndex()
    {
        return _costIndex;
    }

    public void SetCostIndex(int cost)
    {
        _costIndex = cost;
    }

    public int GetV1()
    {
        return _v1;
    }

    public void SetV1(int v1)
    {
        _v1 = v1;
    }

    public int GetVR()
    {
        return _vr;
    }

    public void SetVR(int vr)
    {
        _vr = vr;
    }

    public int GetV2()
    {
        return _v2;
    }

    public void SetV2(int v2)
    {
        _v2 = v2;
    }

    public int GetPaxCount()
    {
        return _paxCount;
    }

    public void SetPaxCount(int px)
    {
        _paxCount = px;
    }

    public float GetSinglePaxWeightKg()
    {
        return _pax_wgt_kg_single;
    }

    private void SetPaxWeightKg(float kg)
    {
        _pax_wgt_kg_single = kg;
    }

    public float GetCargo_kg()
    {
        return _cargo_kg;
    }

    public void SetCargo_kg(float kg)
    {
        _cargo_kg = kg;
    }

    public float GetTrip_fuel()
    {
        return trip_fuel;
    }

    public void SetTrip_fuel(float fuel)
    {
        trip_fuel = fuel;
    }

    public int GetTripTimeMinutes()
    {
        return trip_time_minutes;
    }

    public void SetTripTimeMinutes(int time)
    {
        trip_time_minutes = time;
    }

    public int GetAlternateTimeMinutes()
    {
        return alternate_time_minutes;
    }

    public void SetAlternateTimeMinutes(int time)
    {
        alternate_time_minutes = time;
    }

    public float GetAlternateFuel()
    {
        return alternate_fuel;
    }

    public void SetAlternateFuel(float fuel)
    {
        alternate_fuel = fuel;
    }

    public float GetFinalFuel()
    {
        return final_fuel;
    }

    public void SetFinalFuel(float final)
    {
        final_fuel = final;
    }

    public int GetFinalTimeMinutes()
    {
        return final_time_minutes;
    }

    public void SetFinalTimeMinutes(int time)
    {
        final_time_minutes = time;
    }
    
    public float GetZeroFuelWeight()
    {
        return zeroFuelWeight;
    }

    public float GetZeroFuelWeightCG()
    {
        return zeroFuelWeightCG;
    }

    public void SetZeroFuelWeight(float zfw)
    {
        zeroFuelWeight = zfw;
    }

    public void SetZeroFuelWeightCG(float cg)
    {
        zeroFuelWeightCG = cg;
    }

    public void SetData(FmclrButton.FmcFunc channel, string input)
    {
        // Split on '/' once for every channel; only the two-part channels (cruise, trip, ZFW,
        // alternate and final) read split[0] and split[1].
        var split = FMCStringUtility.Separate(input, '/');
        // Names what was written in the closing log; the flaps and ZFW channels replace it with
        // their parsed values.
        string dataName = input;
        
        switch (channel)
        {
            default:
                // Unknown channels only log an error, and the closing log below still runs.
                UnityEngine.Debug.LogError("Failed to write " + input + " to FP on channel: " + channel);
                break;
            case FmclrButton.FmcFunc.SetDepartureArrival:
                
                // The first two airport matches, in typing order, become departure then arrival;
                // with fewer than two matches the indexer throws and nothing is set.
                MatchCollection matchedAirports = Regex.Matches(input, FMCRegex._airportRegex);
                AirportJSON departure = AirportsDB.GetAirport(matchedAirports[0].Value);
                AirportJSON arrival = AirportsDB.GetAirport(matchedAirports[1].Value);
                
                OriginFlightplanData originData = _route.GetOriginData();
                DestinationFlightplanData destinationData = _route.GetDestinationData();
                
                originData.SetSelectedAirport(departure);
                destinationData.SetSelectedAirport(arrival);
                Debug.Log($"FP DEP/ARR: {originData.GetSelectedAirport()} & " +
                          $"{destinationData.GetSelectedAirport()}");
                
                break;
            case FmclrButton.FmcFunc.SetDepartureAirport:
                // The whole input is the ident here, unlike the combined channel, which pulls
                // idents out with a regex.
                _route.GetOriginData().SetSelectedAirport(AirportsDB.GetAirport(input));
                break;
            case FmclrButton.FmcFunc.SetArrivalAirport:
                _route.GetDestinationData().SetSelectedAirport(AirportsDB.GetAirport(input));
                break;
            case FmclrButton.FmcFunc.SetAlternateAirport:
                throw new System.NotImplementedException("Assignment of alternate airport is still in development.");
            case FmclrButton.FmcFunc.SetRunway:
                // Stored as typed, with no check against the selected airport's runways.
                _departureRunway = input;
                break;
            case FmclrButton.FmcFunc.SetDepSid:
                _departureSID = input;
                break;
            case FmclrButton.FmcFunc.SetCostIndex:
                // int.Parse throws on text that is not a whole number, so input must be checked
                // before it reaches this channel; the same holds for the other parsed channels.
                _costIndex = int.Parse(input);
                break;
            case FmclrButton.FmcFunc.SetCruiseTemp:
                bool valid;
                int cruiseAltitudeValue;
                // split[0] must be a valid flight level; when it is not, neither the level nor the
                // temperature is changed. A helper result of 350 is stored as cruiseFL 35000.
                valid = FMCStringUtility.GetCruiseAltitudeFromValidFlightLevelString(split[0], out cruiseAltitudeValue);
                if (valid) { cruiseFL = cruiseAltitudeValue * 100; CruiseTemp = int.Parse(split[1]); }
                break;
            case FmclrButton.FmcFunc.SetFlightNumber:
                _flightNumber = input;
                break;
            
            case FmclrButton.FmcFunc.SetTransitionAltitude:
                _transAltitude = int.Parse(input);
                break;
            case FmclrButton.FmcFunc.SetEngineOutAcc:
                _engOutAccAltitude = int.Parse(input);
                break;
            
            case FmclrButton.FmcFunc.SetFlexTemp:
                flexTemp = int.Parse(input);
                break;
            
            case FmclrButton.FmcFunc.SetGroundTemp:
                _groundTemperature = int.Parse(input);
                break;
            
            case FmclrButton.FmcFunc.SetCoRoute: //Used only in adverse circumstances. Try not to use this.
                
                // A slash is put after the first four characters so the split yields the departure
                // ident and the rest: ABCDWXYZ01 becomes ABCD and WXYZ01, and only WXYZ is kept
                // for arrival. The typed route number is not passed on, so the company route
                // number becomes 0; input shorter than four characters throws.
                string slashedInput = input.Insert(4, "/");
                string[] coRouteParts = FMCStringUtility.Separate(slashedInput, '/');
                AirportJSON departureAirportInput = AirportsDB.GetAirport(coRouteParts[0]);
                AirportJSON arrivalAirportInput = AirportsDB.GetAirport(coRouteParts[1].Substring(0, 4));
                
                _route.GetCompanyRoute().SetCoRouteID(departureAirportInput, arrivalAirportInput);
                
                break;
            
            case FmclrButton.FmcFunc.SetAltnCorte:
                
                // Only the part of the input matching the company route ID pattern is used; with
                // no match the value is empty and Insert(4) throws.
                string altnCoRouteID = Regex.Match(input, FMCRegex.coRteIdRegex).Value;
                string slashedAltnCoRouteID = altnCoRouteID.Insert(4, "/");
                string[] altnCoRouteParts = FMCStringUtility.Separate(slashedAltnCoRouteID, '/');
                // Unlike the company route channel, the arrival part is not cut to four
                // characters, so ABCDWXYZ01 stores ABCD and WXYZ01.
                SetAltCoRouteID(altnCoRouteID, altnCoRouteParts[0], altnCoRouteParts[1]);
                
                break;
            case FmclrButton.FmcFunc.SetV1:
                SetV1(int.Parse(input));
                break;
            case FmclrButton.FmcFunc.SetVr:
                SetVR(int.Parse(input));
                break;
            case FmclrButton.FmcFunc.SetV2:
                SetV2(int.Parse(input));
                break;

            case FmclrButton.FmcFunc.SetFlapsThs:

                int takeoffFlaps;
                string nullOp;
                float takeoffTrim;
                
                // The middle out value is parsed but not used here.
                FMCStringUtility.ExtractFrom_FLAPS_THS(input, out takeoffFlaps, out nullOp, out takeoffTrim);
                
                SetTakeoffFlaps(takeoffFlaps);
                // The trim goes to takeoffTrim, which is separate from the value behind GetTHS and
                // SetTHS.
                SetTakeoffTrim(takeoffTrim);
                
                dataName = $"\nFlaps: {takeoffFlaps} \nTrim: {takeoffTrim.ToString()}";
                break;

            case FmclrButton.FmcFunc.SetDepSidTrans:
                SetDepartureSID_trans(input);
                break;
            
            case FmclrButton.FmcFunc.SetTaxiFuel:
                // Invariant culture makes '.' the decimal mark whatever the device locale, so 12.5
                // parses the same everywhere.
                SetTaxiFuel(float.Parse(input, CultureInfo.InvariantCulture));
                break;
            case FmclrButton.FmcFunc.SetBlockFuel:
                SetBlockFuel(float.Parse(input, CultureInfo.InvariantCulture));
                break;

            case FmclrButton.FmcFunc.SetTripTime:
                // This channel carries fuel and time together: split[0] becomes trip fuel, and the
                // helper turns split[1] into minutes.
                SetTrip_fuel(float.Parse(split[0], CultureInfo.InvariantCulture));
                Debug.Log($"Set trip fuel to {split[0]} in FP.");
                string splitTimeString = split[1];
                SetTripTimeMinutes(FMCStringUtility.GetMinutesFromZuluFormat(splitTimeString));
                break;
            case FmclrButton.FmcFunc.SetZfwZfwcg:
                // Both parts parse before either setter runs, so a bad CG leaves the weight
                // unchanged too.
                float ZFW = float.Parse(split[0], CultureInfo.InvariantCulture);
                float ZFWCG = float.Parse(split[1], CultureInfo.InvariantCulture);
                SetZeroFuelWeight(ZFW);
                SetZeroFuelWeightCG(ZFWCG);
                dataName = $"Set ZFW to {ZFW} and ZFWCG to {ZFWCG}";
                break;
            case FmclrButton.FmcFunc.SetAltnTime:
                // Same fuel/time layout as the trip channel, with fuel first and time second in
                // the input.
                SetAlternateTimeMinutes(FMCStringUtility.GetMinutesFromZuluFormat(split[1]));
                SetAlternateFuel(float.Parse(split[0], CultureInfo.InvariantCulture));
                break;
            case FmclrButton.FmcFunc.SetFinalTime:
                SetFinalFuel(float.Parse(split[0], CultureInfo.InvariantCulture));
                SetFinalTimeMinutes(FMCStringUtility.GetMinutesFromZuluFormat(split[1]));
                break;
        }

        // Runs after every channel that returns normally, including unknown ones.
        string debg = "---------- FLIGHTPLAN EDITED ----------";
        debg += "\nWrote " + dataName + " to " + channel.ToString() + " in flightplan.";
        debg += "\n---------- ----------------- ----------";
        Debug.Log(debg);
    }

    /// <summary>
    /// Only the departure, arrival and alternate airport channels return text; an unselected
    /// airport gives an empty string, and every other channel gives String.Empty.
    /// </summary>
    public string GetDataString(FmclrButton.FmcFunc channel)
    {
        switch (channel)
        {
            case FmclrButton.FmcFunc.SetDepartureAirport:
            {
                var depAirportJs = _route.GetOriginData().GetSelectedAirport().GetAirportJS();
                var depAirportIdent = depAirportJs != null ? depAirportJs.ident : "";
                UnityEngine.Debug.Log($"Retrieving data from channel: {channel.ToString()} :: [{depAirportIdent}]");
                return depAirportIdent;
            }
            case FmclrButton.FmcFunc.SetArrivalAirport:
            {
                var arrAirportJs = _route.GetDestinationData().GetSelectedAirport().GetAirportJS();
                var arrAirportIdent = arrAirportJs != null ? arrAirportJs.ident : "";
                UnityEngine.Debug.Log($"Retrieving data from channel: {channel.ToString()} :: [{arrAirportIdent}]");
                return arrAirportIdent;
                }
            case FmclrButton.FmcFunc.SetAlternateAirport:
            {
                var alnAirportJs = _route.GetAlternateFlightplanData().GetSelectedAirport().GetAirportJS();
                string alnIdent = alnAirportJs != null ? alnAirportJs.ident : "";
                UnityEngine.Debug.Log($"Retrieving data from channel: {channel.ToString()} :: [{alnIdent}]");
                return alnIdent;
                }
            default:
                return String.Empty;
        }
    }

    /// <summary>
    /// Channels not listed here do nothing, and the cost index and route channels are listed but
    /// also do nothing.
    /// </summary>
    public void Erase(FmclrButton.FmcFunc _channel)
    {
        switch (_channel)
        {
            case FmclrButton.FmcFunc.SetDepartureAirport:
                // ClearAll also drops the runway held in that selection.
                _route.GetOriginData().GetSelectedAirport().ClearAll();
                UnityEngine.Debug.Log("FP Erased _departureAirport");
                break;
            case FmclrButton.FmcFunc.SetArrivalAirport:
                _route.GetDestinationData().GetSelectedAirport().ClearAll();
                UnityEngine.Debug.Log("FP Erased _arrivalAirport");
                break;
            case FmclrButton.FmcFunc.SetDepartureArrival:
                // Clears both airports without a log line, unlike the single-airport cases.
                _route.GetOriginData().GetSelectedAirport().ClearAll();
                _route.GetDestinationData().GetSelectedAirport().ClearAll();
                break;
            case FmclrButton.FmcFunc.SetAlternateAirport:
                _route.GetAlternateFlightplanData().GetSelectedAirport().ClearAll();
                UnityEngine.Debug.Log("FP Erased _alternateAirport");
                break;
            case FmclrButton.FmcFunc.SetRunway:
                _departureRunway = "";
                UnityEngine.Debug.Log("FP Erased _departureRunway");
                break;
            case FmclrButton.FmcFunc.SetFlightNumber:
                _flightNumber = "";
                UnityEngine.Debug.Log("FP Erased _flightNumber");
                break;
            case FmclrButton.FmcFunc.SetCoRoute:
                // Only the company route airports are cleared; the number stays, and the next ID
                // read refills the airports from the flight plan.
                _route.GetCompanyRoute().ClearCompanyRoute();
                break;
            case FmclrButton.FmcFunc.SetCostIndex:
                break;
            case FmclrButton.FmcFunc.SetRoute:
                break;
        }
    }
    
}
