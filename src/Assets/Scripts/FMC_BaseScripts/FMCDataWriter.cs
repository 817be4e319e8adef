/*
 * Applies processed FMC keypad entries to the flight plan profile and to the selected FMC
 * database. Start subscribes WriteDataToFlight to FMCInputProcessor.OnDataProcessComplete and
 * OnFMCDataInputQuerySuccess to AirportsDB.OnFMCQuerySuccess, and OnDestroy removes both, so the
 * component reacts only while it exists. WriteDataToFlight switches on the input's channel. Simple
 * fields go straight through WriteToFP. Airport-based entries are sent to AirportsDB.VerifyData
 * and are finished later in OnFMCDataInputQuerySuccess, once a successful Input-mode result comes
 * back. After the switch it tidies the keypad, refreshes the page and raises OnFMCDataWritten.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
///     This class handles how to write processed data to the flight plan.
/// </summary>
public class FMCDataWriter : MonoBehaviour, IFMCQuerier
{
    /// <summary>
    /// Raised at the end of WriteDataToFlight with the handled channel and the processed input.
    /// This includes channels the switch has no case for and airport entries whose verification is
    /// still pending.
    /// </summary>
    public static event Action<FmclrButton.FmcFunc, FMCProcessedInformation> OnFMCDataWritten;

    /// <summary>
    /// Writes the value to two stores under the same channel: first the flight plan profile via
    /// SetData, then the selected FMC database via PushStringData. Cases that skip this method,
    /// such as the cost index, update only one of the two.
    /// </summary>
    public static void WriteToFP(FmclrButton.FmcFunc channel, string val)
    {
        GlobalFlightData.Instance.GetFlightplanProfile().SetData(channel, val);
        FMCDataRelay.instance.GetSelectedFMCDatabase().PushStringData(channel, val);
    }

    // Start is called before the first frame update
    private void Start()
    {
        // Both handlers sit on static events, so the matching unsubscribes in OnDestroy are what
        // stop a destroyed writer from still receiving input and query results.
        FMCInputProcessor.OnDataProcessComplete += WriteDataToFlight;
        // Alphanumeric INPUTS
        AirportsDB.OnFMCQuerySuccess += OnFMCDataInputQuerySuccess;
    }

    private void OnDestroy()
    {
        FMCInputProcessor.OnDataProcessComplete -= WriteDataToFlight;
        AirportsDB.OnFMCQuerySuccess -= OnFMCDataInputQuerySuccess;
    }

    /// <summary>
    /// Entry point for each processed keypad submission. input holds the full submitted keypad
    /// string, but several cases read GetImmediateString or a typed group instead, so which text
    /// reaches the store depends on the case.
    /// </summary>
    protected virtual void WriteDataToFlight(FMCProcessedInformation _input)
    {
        var input = _input.GetSubmittedKeypadString();
        var channel = _input.GetFMCChannel();
        // Querier for the alternate airport request only. The DEP/ARR request passes
        // FMCFlightplan.instance directly, and the ALTN/CO RTE request passes this writer.
        IFMCQuerier querier = FMCFlightplan.instance;

        switch (channel)
        {
            case FmclrButton.FmcFunc.SetDepartureArrival:
                // Only a verification request is sent here; nothing is written yet. If a
                // successful Input-mode result on the SetDepartureArrival channel reaches
                // OnFMCDataInputQuerySuccess, the departure runway is erased.
                var airportStrings =
                    _input.GetGroupByDataType(FMCInputProcessor.FMCDataType.Airport).GetAllStringsFromAllFragments();
                AirportsDB.Instance.VerifyData(new FMCQueryRequest(FMCFlightplan.instance,
                    FMCQuerySettings.GetAirportsInputSettings(), airportStrings));
                Debug.Log("Verification request sent for DEP/ARR airports...");
                break;

            // FP1 to FP6 store the immediate string unchanged under their own channel.
            case FmclrButton.FmcFunc.FP1:
                WriteToFP(FmclrButton.FmcFunc.FP1, _input.GetImmediateString());
                break;
            case FmclrButton.FmcFunc.FP2:
                WriteToFP(FmclrButton.FmcFunc.FP2, _input.GetImmediateString());
                break;
            case FmclrButton.FmcFunc.FP3:
                WriteToFP(FmclrButton.FmcFunc.FP3, _input.GetImmediateString());
                break;
            case FmclrButton.FmcFunc.FP4:
                WriteToFP(FmclrButton.FmcFunc.FP4, _input.GetImmediateString());
                break;
            case FmclrButton.FmcFunc.FP5:
                WriteToFP(FmclrButton.FmcFunc.FP5, _input.GetImmediateString());
                break;
            case FmclrButton.FmcFunc.FP6:
                WriteToFP(FmclrButton.FmcFunc.FP6, _input.GetImmediateString());
                break;
            case FmclrButton.FmcFunc.SetCostIndex:
                // Parses the first Int-group input and pushes it only to the FMC database, not to
                // the profile. Round-tripping through int normalises the text: a keypad "045" is
                // stored as "45".
                var costIndex = int.Parse(_input.GetGroupByDataType(FMCInputProcessor.FMCDataType.Int)
                    .processedInputs[0]._inputString);
                FMCDataRelay.instance.GetSelectedFMCDatabase()
                    .PushStringData(FmclrButton.FmcFunc.SetCostIndex, costIndex.ToString());
                Debug.Log("CI set to :" + costIndex);
                break;
            case FmclrButton.FmcFunc.SetFlightNumber:
                var fltNumber = input;
                WriteToFP(channel, fltNumber);
                Debug.Log("FLT NBR SET TO: " + fltNumber);
                break;
            case FmclrButton.FmcFunc.SetCrzAlt:
                // The keypad value is in hundreds of feet: "350" gives fl = 35000 and flightLevel
                // "FL350".
                var fl = int.Parse(_input.GetImmediateString()) * 100;
                GlobalFlightData.Instance._flightplanProfile.SetCruiseFL(fl);
                var flightLevel = string.Format("FL{0}", fl / 100);
                // Reuses the temperature already held in the profile, without its sign and padded
                // to two digits. A stored -5 becomes "05", giving "FL350/05".
                var stdCruiseTemp = Mathf.Abs(GlobalFlightData.Instance._flightplanProfile.GetCruiseTemp()).ToString();
                var newCrzTemp = flightLevel + "/" + (stdCruiseTemp.Length < 2 ? "0" + stdCruiseTemp : stdCruiseTemp);
                // Above 24000 ft the minus is put back at index 6, just after the slash of a
                // three-digit level, so "FL350/05" becomes "FL350/-05".
                if (fl > 24000) newCrzTemp = newCrzTemp.Insert(6, "-");

                Debug.Log("Update CRZ/TEMP = " + newCrzTemp);
                // Only the two display strings are written here; the profile's cruise temperature
                // value itself is not changed by this case.
                WriteToFP(FmclrButton.FmcFunc.SetCruiseTemp, newCrzTemp);
                WriteToFP(FmclrButton.FmcFunc.SetCrzAlt, flightLevel);
                break;
            case FmclrButton.FmcFunc.SetCruiseTemp:
                WriteToCruiseFlightlevelAndTemperature(_input);
                break;
            case FmclrButton.FmcFunc.SetGroundTemp:
                WriteToGroundTemperature(_input);
                break;
            case FmclrButton.FmcFunc.SetTropo:
                // Reads the renderer's keypad text rather than _input. int.Parse throws on a
                // non-integer before anything is written, and it is the text, not the parsed
                // number, that is stored.
                var tropo = FMCScreenRenderer.Instance.GetKeypadText();
                var fl2 = int.Parse(tropo);
                WriteToFP(channel, tropo);
                Debug.Log("TROPO SET TO: " + tropo);
                break;
            case FmclrButton.FmcFunc.SetCoRoute:
                WriteToCORoute(_input);
                break;
            // Sent as an Airport/Input query on this channel with FMCFlightplan.instance as the
            // querier. OnFMCDataInputQuerySuccess in this class has no branch for
            // SetAlternateAirport.
            case FmclrButton.FmcFunc.SetAlternateAirport:
                var alternateAirport = FMCScreenRenderer.Instance.GetKeypadText();
                var type = FMCQuerySettings.QueryType.Airport;
                var mode = FMCQuerySettings.QueryMode.Input;
                var setting = new FMCQuerySettings(channel, mode, type);
                var request = new FMCQueryRequest(querier, setting, new[] { alternateAirport });
                AirportsDB.Instance.VerifyData(request);
                break;
            case FmclrButton.FmcFunc.SetAltnCorte:
                var airportRegex = FMCRegex._airportRegex;
                var coRteIdRegex = FMCRegex.coRteIdRegex;
                var raw = _input.GetSubmittedKeypadString();
                Debug.Log("ALTN/CO RTE raw: " + raw);
                // The first three airport-shaped matches, in order of appearance, become the
                // queried strings that WriteToAlternateCORTE later reads as [0], [1] and [2]. The
                // raw string therefore needs at least three of them.
                var matches = Regex.Matches(raw, airportRegex);
                var arrString = matches[0].Value;
                Debug.Log($"ALTN/CO RTE matches: {matches.Count} Airport 1 as: \"{arrString}\"");
                Debug.Log($"ALTN/CO RTE matches: {matches.Count} Airport 2 as: \"{matches[1].Value}\"");
                Debug.Log($"ALTN/CO RTE matches: {matches.Count} Airport 3 as: \"{matches[2].Value}\"");
                var arr = new string[3];
                for (var i = 0; i < arr.Length; i++)
                    arr[i] = matches[i].Value;

                foreach (var sa in arr)
                    Debug.Log("Sorted CO RTE airport string: " + sa);

                // The company-route ID match is only logged; the request below carries just the
                // three airport strings.
                matches = Regex.Matches(raw, coRteIdRegex);
                var cortString = matches[0].Value;
                Debug.Log($"ALTN/CO RTE matches: {matches.Count} ID(s) as: \"{cortString}\"");
                var Airportsettings = new FMCQuerySettings(_input.GetFMCChannel(), FMCQuerySettings.QueryMode.Input,
                    FMCQuerySettings.QueryType.Airport);
                // This writer is the querier and the channel is SetAltnCorte, so
                // OnFMCDataInputQuerySuccess routes a successful result to WriteToAlternateCORTE.
                var Airportrequest = new FMCQueryRequest(this, Airportsettings, arr);
                AirportsDB.Instance.VerifyData(Airportrequest);
                break;
            case FmclrButton.FmcFunc.SetBlockFuel:
                var blockFuel = input;
                // float.Parse works as a format check: a non-numeric entry throws before
                // WriteToFP, and the original text rather than the parsed value is stored.
                var blockValue = float.Parse(blockFuel);
                WriteToFP(channel, blockFuel);
                Debug.Log("BLK SET TO: " + blockFuel);
                break;
            case FmclrButton.FmcFunc.SetZfwZfwcg:
                var zfwcg = input;
                WriteToFP(channel, zfwcg);
                Debug.Log("ZFWCG SET TO: " + zfwcg);
                break;
            case FmclrButton.FmcFunc.SetTaxiFuel:
                var taxiFuel = _input.GetImmediateString();
                // Same format check as block fuel: the parse must succeed before the text is
                // written.
                var taxiValue = float.Parse(taxiFuel);
                WriteToFP(channel, taxiFuel);
                Debug.Log("TXFUEL SET TO: " + taxiFuel);
                break;
            case FmclrButton.FmcFunc.SetAltnTime:
                var altnTime = input;
                WriteToFP(channel, altnTime);
                Debug.Log("ALTTIME SET TO: " + altnTime);
                break;
            case FmclrButton.FmcFunc.SetFinalTime:
                var finalTime = input;
                WriteToFP(channel, finalTime);
                Debug.Log("FINALTIME SET TO: " + finalTime);
                break;
            case FmclrButton.FmcFunc.SetMinDestFob:
                var minDest = _input.GetImmediateString();
                WriteToFP(channel, minDest);
                Debug.Log("MINDESTFOB SET TO: " + minDest);
                break;
            case FmclrButton.FmcFunc.SetV1:
                var v1 = _input.GetImmediateString();
                // int.Parse rejects non-integer speeds by throwing before the write. VR and V2
                // below follow the same pattern.
                var val1 = int.Parse(v1);
                WriteToFP(channel, v1);
                Debug.Log("V1 SET TO: " + v1);
                break;
            case FmclrButton.FmcFunc.SetVr:
                var vr = _input.GetImmediateString();
                var valr = int.Parse(vr);
                WriteToFP(channel, vr);
                Debug.Log("VR SET TO: " + vr);
                break;
            case FmclrButton.FmcFunc.SetV2:
                var v2 = _input.GetImmediateString();
                var val2 = int.Parse(v2);
                WriteToFP(channel, v2);
                Debug.Log("V2 SET TO: " + v2);
                break;
            case FmclrButton.FmcFunc.SetTransitionAltitude:
                var ta = _input.GetImmediateString();
                WriteToFP(channel, ta);
                Debug.Log("TA SET TO: " + ta);
                break;
            case FmclrButton.FmcFunc.SetFlapsThs:
                var flapsData = _input.GetImmediateString();
                // Builds one value from three sources: the immediate string as flaps, the
                // direction token found by "/(UP|DN)" in the upper-cased submission, and the first
                // Float input as THS. With immediate "1", submission "1/up1.5" and Float "1.5",
                // the stored value is "1/UP1.5". With no UP/DN token the direction is empty and
                // the result is "11.5".
                var thsData = _input.GetGroupByDataType(FMCInputProcessor.FMCDataType.Float).processedInputs[0]
                    ._inputString;
                var splitReg = "/(UP|DN)";
                var thsDir = Regex.Match(_input.GetSubmittedKeypadString().ToUpper(), splitReg).Value;
                var flapsAndThsData = flapsData + thsDir + thsData;
                WriteToFP(channel, flapsAndThsData);
                Debug.Log("FLAPSTHS SET TO: " + flapsData);
                break;
            case FmclrButton.FmcFunc.SetFlexTemp:
                var flex = _input.GetImmediateString();
                Debug.Log("tyty " + _input.GetSubmittedKeypadString());
                var flexVal = int.Parse(flex);
                WriteToFP(channel, flex);
                Debug.Log("FLXTEMP SET TO: " + flex);
                break;
            case FmclrButton.FmcFunc.SetEngineOutAcc:
                var acc = _input.GetImmediateString();
                WriteToFP(channel, acc);
                Debug.Log("ENGOUTACC SET TO: " + acc);
                break;
            case FmclrButton.FmcFunc.SetRunway:
                WriteToDepartureRunway(_input);
                break;
            case FmclrButton.FmcFunc.SetDepSid:
                var sid = _input.GetImmediateString();
                WriteToFP(channel, sid);
                Debug.Log("DEP_RWY SET TO: " + sid);
                break;
            case FmclrButton.FmcFunc.SetDepSidTrans:
                var sidTrans = _input.GetImmediateString();
                WriteToFP(channel, sidTrans);
                Debug.Log("SID_TRANS SET TO: " + sidTrans);
                break;
            case FmclrButton.FmcFunc.SetTripTime:
                var tripTime = input;
                WriteToFP(channel, tripTime);
                Debug.Log("TRIPTIME SET TO: " + tripTime);
                break;
        }

        // The keypad is cleared only if it still shows exactly the submitted text, so anything
        // placed there since then is kept.
        if (FMCScreenRenderer.Instance.GetKeypadText() == input) FMCScreenRenderer.Instance.ClearKeypad();
        // DEP/ARR is the one channel that skips the page refresh at this point.
        if (channel != FmclrButton.FmcFunc.SetDepartureArrival) FMCController.Instance.RefreshFMCPage();
        OnFMCDataWritten?.Invoke(channel, _input);
    }

    /// <summary>
    /// A null input erases the stored co route. Otherwise the first airport string must equal the
    /// flight plan's departure ICAO and the second must equal its arrival ICAO; any other
    /// combination shows INVALID CO ROUTE. and writes nothing.
    /// </summary>
    protected virtual void WriteToCORoute(FMCProcessedInformation _input)
    {
        if (_input == null)
        {
            FMCDataRelay.instance.GetSelectedFMCDatabase()
                .EraseData(FmclrButton.FmcFunc.SetCoRoute);
            return;
        }

        var airportStrings = _input.GetGroupByDataType(FMCInputProcessor.FMCDataType.Airport)
            .GetAllStringsFromAllFragments();
        // Without an Int group the route number stays 0. With one, its first string is parsed, so
        // "2" becomes 2.
        var CORTENumber = 0;
        var corteIDValid = _input
                               .GetGroupByDataType(FMCInputProcessor.FMCDataType.Int) !=
                           null;
        if (corteIDValid)
            CORTENumber = int.Parse(_input.GetGroupByDataType(FMCInputProcessor.FMCDataType.Int)
                .GetAllStringsFromAllFragments()[0]);


        var flightplanDepartureAirport =
            FMCFlightplan.instance.GetDepartureAirportICAO();
        var flightplanArrivalAirport = FMCFlightplan.instance.GetArrivalAirportICAO();

        var isDEPRWYAgreement = flightplanDepartureAirport == airportStrings[0];
        var isARRRWYAgreement = flightplanArrivalAirport == airportStrings[1];
        var coRouteIsValid = isDEPRWYAgreement && isARRRWYAgreement;

        if (coRouteIsValid)
        {
            Debug.Log("FMC: VALID CO ROUTE!");
            var dep = AirportsDB.GetAirport(airportStrings[0]);
            var arr = AirportsDB.GetAirport(airportStrings[1]);

            var asCRTData = GlobalFlightData.Instance._flightplanProfile.GetRoute().GetCompanyRoute();
            // The identifier built from both airports and the number is read back from the company
            // route. It is then shown as the line's sub text and force-pushed to the database.
            asCRTData.SetCoRouteID(dep, arr, CORTENumber);

            var identifier = asCRTData.GetCoRouteID();
            _input.GetFMCReader().SetSubTextAndClearKeypad(identifier);

            //Write to DB.
            FMCDataRelay.instance.GetSelectedFMCDatabase()
                .PushStringDataForced(FmclrButton.FmcFunc.SetCoRoute, identifier);

            return;
        }

        FMCScreenRenderer.Instance.ThrowFMCError("INVALID CO ROUTE.");
        Debug.LogError("FMC: **INVALID CO ROUTE INSERTED**");
    }

    /// <summary>
    /// Finishes the ALTN/CO RTE entry using the three strings from the original request. It writes
    /// only when strings[0] equals strings[2] and strings[1] equals the ident of the destination
    /// currently selected in the flight plan. Either mismatch shows DEST/ALTN MISMATCH. and stops
    /// before the profile is touched.
    /// </summary>
    private void WriteToAlternateCORTE(FMCQueryResult result)
    {
        var strings = result._requestForThisResult.queriedStrings;
        var corte = strings[1] + strings[2];
        var isDestValid = strings[0] != strings[2];

        // The ?. operator yields null when no airport data is loaded, and null cannot equal a
        // matched airport string, so the entry is refused in that case.
        var pendingFlightplanDestination = GlobalFlightData.Instance._flightplanProfile.GetRoute()
            .GetDestinationData().GetSelectedAirport().GetAirportJS()?.ident;
        var isDestMatch = strings[1] != pendingFlightplanDestination;

        var hasErrors = isDestValid || isDestMatch;
        if (hasErrors)
        {
            FMCScreenRenderer.Instance.ThrowFMCError("DEST/ALTN MISMATCH.");
            return;
        }

        //Write to profile.
        GlobalFlightData.Instance._flightplanProfile.SetAltCoRouteID(corte, strings[1], strings[2]);

        //To screen and fmc relay
        var btn = FMCScreenRenderer.Instance.GetButtonUIReader(FmclrButton.FmcFunc.SetAltnCorte);
        // With queried strings CCCC, BBBB, CCCC and destination BBBB, corte is "BBBBCCCC", and
        // both the sub text and the database value are "CCCC/BBBBCCCC".
        var fragment = strings[2] + "/" + corte;
        btn.SetSubTextAndClearKeypad(fragment);
        FMCDataRelay.instance.GetSelectedFMCDatabase()
            .PushStringDataForced(FmclrButton.FmcFunc.SetAltnCorte, fragment);

        Debug.Log($"Applied ALT CO RTE. DEP: {strings[1]} ARR: {strings[2]}, ID: {corte}");
    }

    /// <summary>
    /// Null erases the stored runway; OnFMCDataInputQuerySuccess uses this after a FROM/TO entry is
    /// confirmed. Otherwise the runway is only sent for verification, with the origin airport ident
    /// attached as supportString of type Airport; nothing is stored here.
    /// </summary>
    protected virtual void WriteToDepartureRunway(FMCProcessedInformation _input)
    {
        if (_input == null)
        {
            FMCDataRelay.instance.GetSelectedFMCDatabase()
                .EraseData(FmclrButton.FmcFunc.SetRunway);
            return;
        }

        IFMCQuerier querier = FMCFlightplan.instance;
        var departureRunway = _input.GetImmediateString();

        // The ?? operator turns missing airport data into "", which leads to the DEPARTURE AIRPORT
        // NOT SET. error instead of a query.
        var departureAirport = GlobalFlightData.Instance._flightplanProfile.GetRoute()
            .GetOriginData().GetSelectedAirport().GetAirportJS()?.ident ?? "";

        if (departureAirport != "")
        {
            Debug.Log("verification request sent for departure runway: " + departureRunway +
                      " from current departure airport: " + departureAirport);

            var request = new FMCQueryRequest(querier,
                FMCQuerySettings.GetDepRunwayInputSettings(FmclrButton.FmcFunc.SetRunway),
                new[] { departureRunway });
            request.supportString = departureAirport;
            request.supportDataType = FMCInputProcessor.FMCDataType.Airport;

            AirportsDB.Instance.VerifyData(request);
        }
        else
        {
            FMCScreenRenderer.Instance.ThrowFMCError("DEPARTURE AIRPORT NOT SET.");
        }
    }
    

    /// <summary>
    /// Parses a combined level/temperature entry from the first fragment's inserted keypad text and
    /// stores both in the profile. For example, "FL350/05" gives level 35000 and temperature 5, and
    /// above 24000 ft the temperature becomes -5.
    /// </summary>
    protected virtual void WriteToCruiseFlightlevelAndTemperature(FMCProcessedInformation _input)
    {
        var querySource = _input.fMCProcessedinputGroups[0].processedInputs[0]._ProcessedFragment.insertedKeypad;
        var match1 = FMCRegex._FlightLevelRegex;

        var firstMatch = "FL000";
        var match2 = @"/-?[0-9]{2}";
        var secondMatch = "/00";


        var matches = Regex.Matches(querySource, match1);
        firstMatch = matches[0].Value;

        var raw = "";
        // Characters 2 to 4 of the FL match are the three level digits: "FL350" gives "350", and
        // times 100 that is 35000.
        raw += firstMatch[2];
        raw += firstMatch[3];
        raw += firstMatch[4];
        var flightlevelValue = int.Parse(raw);
        flightlevelValue *= 100;

        var display = flightlevelValue.ToString();

        // This separator is used only in the log and fits five-digit levels: 35000 becomes
        // "35,000".
        display = display.Insert(2, ",");

        matches = Regex.Matches(querySource, match2);
        secondMatch = matches[0].Value;


        // Drops the slash and keeps any sign, so "/-05" parses to -5 and "/05" parses to 5.
        var raw2 = secondMatch.Substring(1);
        var tempValue = int.Parse(raw2);

        var inputSceenReflection = _input.GetSubmittedKeypadString();
        // Above 24000 ft, an unsigned non-zero temperature is taken as negative, and "-" is
        // inserted at index 6 of the echoed string, right after the "FLnnn/" prefix. At or below
        // 24000 ft, any minus is removed from the echoed string only; tempValue keeps its parsed
        // sign.
        if (flightlevelValue > 24000)
        {
            if (!secondMatch.Contains('-') && tempValue != 0)
            {
                tempValue *= -1;
                inputSceenReflection = inputSceenReflection.Insert(6, "-");
            }
        }
        else
        {
            if (secondMatch.Contains('-')) inputSceenReflection = inputSceenReflection.Replace("-", "");
        }

        // The profile is updated first so that GetCruiseFLFormatted already reflects the new level
        // when it is pushed. The temperature is pushed as the echoed keypad text, not as
        // tempValue.
        GlobalFlightData.Instance._flightplanProfile.SetCruiseFL(flightlevelValue);
        GlobalFlightData.Instance._flightplanProfile.SetCruiseTemp(tempValue);

        //update flight plan
        FMCDataRelay.instance.GetSelectedFMCDatabase()
            .PushStringDataForced(FmclrButton.FmcFunc.SetCrzAlt,
                GlobalFlightData.Instance._flightplanProfile.GetCruiseFLFormatted());
        Debug.Log("Cruise flight level set as: " + display + "ft.");
        Debug.Log($"Cruise temperature set as {tempValue}.");
        FMCDataRelay.instance.GetSelectedFMCDatabase()
            .PushStringDataForced(FmclrButton.FmcFunc.SetCruiseTemp, inputSceenReflection);

        // The level is stored before this check, so anything above 51000 ft is kept and only
        // flagged with an error message.
        if (flightlevelValue > 51000)
            FMCScreenRenderer.Instance.ThrowFMCError("TO THE MOON, CAPT?");
    }

    protected virtual void WriteToGroundTemperature(FMCProcessedInformation _input)
    {
        // Input meant for another channel is logged as an error and ignored, leaving the profile
        // untouched.
        if (_input.GetFMCChannel() != FmclrButton.FmcFunc.SetGroundTemp)
        {
            Debug.LogError("Attempting to set ground temperature with an incorrect processed input info parameter.");
            return;
        }

        var groundTemp = int.Parse(_input.GetImmediateString());
        GlobalFlightData.Instance._flightplanProfile.SetGroundTemp(groundTemp);
        FMCDataRelay.instance.GetSelectedFMCDatabase()
            .PushStringDataForced(FmclrButton.FmcFunc.SetGroundTemp, groundTemp.ToString());

        Debug.Log("GND_T SET TO: " + groundTemp);
    }

    public void OnFMCDataInputQuerySuccess(FMCQueryResult result)
    {
        // Failed queries are ignored. Of the successful ones, only Input-mode results are acted
        // on, dispatched by the channel of the originating request.
        if (result.result != FMCQueryResult.FMCQueryResultEnum.Success) return;

        if (result._requestForThisResult.settings.queryMode == FMCQuerySettings.QueryMode.Input)
            switch (result._requestForThisResult.settings.channel)
            {
                case FmclrButton.FmcFunc.SetDepartureArrival:
                    // Passing null takes the erase path of WriteToDepartureRunway, which drops a
                    // runway chosen for the previous departure airport.
                    WriteToDepartureRunway(null);
                    Debug.Log("Cleared departure runway due to FROM/TO override.");
                    break;
                case FmclrButton.FmcFunc.SetAltnCorte:
                    WriteToAlternateCORTE(result);
                    break;
            }
    }

    public void OnNAVAIDQuerySuccessListener(FMCQueryResult result)
    {
    }
}
