/*
 * Fills the FMC with a randomly generated flight whose values agree with each other. A request
 * raises the started event, runs the chosen mode, then raises the finished event. Only the random
 * mode does work: the plan-based mode throws, so its finished event is never raised. The random
 * mode pools international airports from two region prefixes. It then writes each value one
 * channel at a time through FMCDataWriter.WriteToFP, clears the keypad and redraws the page. All
 * fuel values derive from one random trip figure, so block fuel stays within the aircraft's
 * maximum fuel.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Code.SOLNETIA_Code.Flight_Plan;
using UnityEngine;

public class FMCInitializerSystem
{
    public enum FMCInitRequestType { RANDOM, FP_BASED}

    public static event Action OnFmcInitRequestFlightDataStarted;
    public static event Action OnFmcInitRequestFlightDataFinished;

    //
    // -- methods --
    //

    public static void StartFmcInitRequestFlightData(FMCInitRequestType mode)
    {
        OnFmcInitRequestFlightDataStarted?.Invoke();
        switch (mode)
        {
            case FMCInitRequestType.RANDOM:
                InitializeFMC_Random_Flight();
                break;
            case FMCInitRequestType.FP_BASED:
                throw (new NotImplementedException("Havent implemented FP-based FMC initialization."));
        }
        OnFmcInitRequestFlightDataFinished?.Invoke();
    }

    private static void InitializeFMC_Random_Flight()
    {
        // collect global data
        FlightplanProfile flightplanProfile = GlobalFlightData.Instance._flightplanProfile;
        AircraftProfile aircraftProfile = GlobalFlightData.Instance._aircraftProfile;

        // collect non-submitted flightplan data
        List<AirportJSON> airport_list = GetAirports(true, new string[] { "OE", "HE" });

        // "blast into the FMC shall now commence"
        SubmitRandomFlightNumber();
        // Departure and arrival are drawn before the runway and route entries because those
        // strings use their idents.
        SubmitRandomDepartureArrivalAirports(airport_list, out AirportJSON dep_airport, out AirportJSON arr_airport);
        SubmitRandomDepartureRunway(dep_airport);
        SubmitInputAndWriteBackEnd(UnityEngine.Random.Range(35, 86).ToString(), FmclrButton.FmcFunc.SetCostIndex);
        SubmitInputAndWriteBackEnd("TEST1A", FmclrButton.FmcFunc.SetDepSid);
        // The integer Range excludes its upper bound, so altitudes run from 21000 to 39999.
        // Truncating to thousands and dividing by 100 gives a level: 34567 becomes 34000, then
        // 340, written as "FL340".
        int cruise_alt = UnityEngine.Random.Range(21000, 40000);
        cruise_alt = 1000 * (cruise_alt / 1000);
        cruise_alt /= 100;
        string cruise_temp = $"FL{cruise_alt}";
        int cruise_deviation = UnityEngine.Random.Range(0, 10);
        string cruise_deviation_str = cruise_deviation.ToString();
        // The deviation, 0 to 9, is zero-padded to two digits, so 7 turns the entry into
        // "FL340/07".
        if (cruise_deviation_str.Length < 2)
        {
            cruise_deviation_str = cruise_deviation_str.Insert(0, "0");

        }
        cruise_temp += $"/{cruise_deviation_str}"; // pad out the "TEMP" string with the corresponding deviation value
        SubmitInputAndWriteBackEnd(cruise_temp, FmclrButton.FmcFunc.SetCruiseTemp);
        SubmitInputAndWriteBackEnd(UnityEngine.Random.Range(12, 38).ToString(), FmclrButton.FmcFunc.SetGroundTemp);
        SubmitInputAndWriteBackEnd((UnityEngine.Random.Range(60, 71)).ToString(), FmclrButton.FmcFunc.SetFlexTemp);
        // Takes 1000 to 3000 and rounds down to tens: 2347 becomes 2340.
        int eng_out_acc = UnityEngine.Random.Range(1000, 3001);
        eng_out_acc = 10 * (eng_out_acc / 10);
        SubmitInputAndWriteBackEnd(eng_out_acc.ToString(), FmclrButton.FmcFunc.SetEngineOutAcc);
        // Rounds down to whole thousands, giving 10000 to 18000.
        int trans_alt = UnityEngine.Random.Range(10000, 18001);
        trans_alt = 1000 * (trans_alt / 1000);
        SubmitInputAndWriteBackEnd(trans_alt.ToString(), FmclrButton.FmcFunc.SetTransitionAltitude);
        // The company route joins the departure ident, the arrival ident and a number from 1 to 99
        // with no separator.
        string CoRte = $"{dep_airport.ident}{arr_airport.ident}";
        int CoRteSuffix = UnityEngine.Random.Range(1, 100);
        CoRte = $"{CoRte}{CoRteSuffix}";
        SubmitInputAndWriteBackEnd(CoRte, FmclrButton.FmcFunc.SetCoRoute);
        AirportJSON alt_airport = GetRandomAirport(airport_list);
        // Written as the alternate ident, a slash, then the arrival ident joined to the alternate
        // ident. The alternate is drawn with no exclusion, so it can match the departure or
        // arrival.
        string altn_corte = $"{alt_airport.ident}/{arr_airport.ident}{alt_airport.ident}";
        SubmitInputAndWriteBackEnd(altn_corte, FmclrButton.FmcFunc.SetAltnCorte);
        AssignRandomVSpeeds(150);
        // flaps and TakeoffTrim
        int flaps = UnityEngine.Random.Range(1, 3);
        float trim = UnityEngine.Random.Range(-1.5f, 1.5f);
        string flapsTrim = $"{flaps}";
        flapsTrim += "/" + (trim > 0 ? "UP" : "DN") + Mathf.Abs(trim).ToString("F1", CultureInfo.InvariantCulture);
        Debug.Log($"XYW {flapsTrim}");
        SubmitInputAndWriteBackEnd(flapsTrim, FmclrButton.FmcFunc.SetFlapsThs);
        SubmitInputAndWriteBackEnd("TST", FmclrButton.FmcFunc.SetDepSidTrans);
        // taxi
        float taxi = UnityEngine.Random.Range(0.8f, 5f);
        // Taxi fuel is in tonnes; the fuel sums below use taxi * 1000 to get kilograms.
        SubmitInputAndWriteBackEnd(taxi.ToString("F1", CultureInfo.InvariantCulture), FmclrButton.FmcFunc.SetTaxiFuel);

        // passengers and cargo
        int paxCap = GlobalFlightData.Instance._aircraftProfile._PAX_CAP;
        float cargoKgCap = GlobalFlightData.Instance._aircraftProfile._CARGO_CAP_KG;
        // The integer Range excludes paxCap, so passengers run from a quarter of capacity to one
        // below capacity. Cargo uses the float overload, from a quarter of capacity up to full
        // capacity.
        int randomPaxCount = UnityEngine.Random.Range((int)(paxCap * 0.25f), paxCap);
        float randomCargoKg = UnityEngine.Random.Range((cargoKgCap * 0.25f), cargoKgCap);

        // trip, alt, final fuels (block = 1.65 x trip + taxi, within the tanks)
        float randomTripFuelKg = UnityEngine.Random.Range(aircraftProfile._MAX_FUEL_KGS / 8f, (aircraftProfile._MAX_FUEL_KGS - taxi * 1000) / 1.65f);
        // The trip draw above is capped so block fuel fits. Alternate fuel is 0.5 of trip and
        // final fuel is 0.1 of trip plus alternate, so the three total 1.65 × trip. Adding taxi ×
        // 1000 then stays within the maximum. Trip time is 1 to 6 hours plus 0 to 59 minutes.
        int randomHourVal = UnityEngine.Random.Range(1, 7);
        int randomMinVal = UnityEngine.Random.Range(0, 60);
        string finalTripFuel_Formatted = FMCStringUtility.GET_FUEL_TIME_FORMAT(randomTripFuelKg / 1000, randomHourVal, randomMinVal);
        SubmitInputAndWriteBackEnd(finalTripFuel_Formatted, FmclrButton.FmcFunc.SetTripTime);
        // alt fuel is always 50% of trip fuel
        float randomAltFuelKg = randomTripFuelKg / 2f;
        // Alternate time is half the trip time in whole minutes: 3 h 25 is 205 min, halved to 102,
        // written as 1 h 42.
        int altFuelHourVal = (randomHourVal * 60 + randomMinVal) / 2 / 60;
        int altFuelMinVal = (randomHourVal * 60 + randomMinVal) / 2 % 60;
        string finalAltFuel_Formatted = FMCStringUtility.GET_FUEL_TIME_FORMAT(randomAltFuelKg / 1000, altFuelHourVal, altFuelMinVal);
        SubmitInputAndWriteBackEnd(finalAltFuel_Formatted, FmclrButton.FmcFunc.SetAltnTime);
        // final fuel is always 10% of both trip and alt fuel
        float randomFinalFuelKg = (randomTripFuelKg + randomAltFuelKg) * 0.10f;
        // Final time is a tenth of the alternate time in whole minutes: 102 min gives 10, written
        // as 0 h 10.
        int finalFuelHourVal = (altFuelHourVal * 60 + altFuelMinVal) / 10 / 60;
        int finalFuelMinVal = (altFuelHourVal * 60 + altFuelMinVal) / 10 % 60;
        string finalFinalFuel_Formatted = FMCStringUtility.GET_FUEL_TIME_FORMAT(randomFinalFuelKg / 1000, finalFuelHourVal, finalFuelMinVal);
        SubmitInputAndWriteBackEnd(finalFinalFuel_Formatted, FmclrButton.FmcFunc.SetFinalTime);

        // ** temp block fuel handling **
        // block = trip + alt + final + taxi fuels
        float randomBlockFuelKg = randomTripFuelKg + randomAltFuelKg + randomFinalFuelKg + taxi * 1000;
        // Block fuel is the sum of all four fuels, written in tonnes with two decimals.
        SubmitInputAndWriteBackEnd((randomBlockFuelKg / 1000).ToString("F2", CultureInfo.InvariantCulture), FmclrButton.FmcFunc.SetBlockFuel);

        // ** ZFW-CG handling **
        GlobalFlightData.Instance._flightplanProfile.SetPaxCount(randomPaxCount);
        // Passenger count and cargo are set before the ZFW and CG calls below, which are passed
        // the flight plan profile.
        GlobalFlightData.Instance._flightplanProfile.SetCargo_kg(randomCargoKg);
        float ZFW_metric_tons = (WeightAndBalance.CalculateZfw(flightplanProfile, aircraftProfile)) / 1000f;
        float ZFW_cg_maf = WeightAndBalance.CalculateZFWCG(aircraftProfile, flightplanProfile);
        // combine ZFW and ZFW-CG values
        string ZFW_ZFWCG = ZFW_metric_tons.ToString("F1", CultureInfo.InvariantCulture) + "/" + ZFW_cg_maf.ToString("F1", CultureInfo.InvariantCulture);
        SubmitInputAndWriteBackEnd(ZFW_ZFWCG, FmclrButton.FmcFunc.SetZfwZfwcg);

        // clear keypad buffer at the end always
        FMCScreenRenderer.Instance.ClearKeypad();
        // The redraw runs only after every write above.
        FMCController.Instance.RefreshFMCPage();
        Debug.Log($"InitializeFMC_Random_Flight() Completed.");
    }
    private static void AssignRandomVSpeeds(int baseV)
    {
        // With base 150, V1 is 150 to 160, VR is V1 to V1+5 and V2 is VR+11 to VR+15, so V1 ≤ VR <
        // V2 always holds.
        int v1 = UnityEngine.Random.Range(baseV, baseV + 11); // +0~+10
        SubmitInputAndWriteBackEnd(v1.ToString(), FmclrButton.FmcFunc.SetV1);

        int vr = UnityEngine.Random.Range(v1, v1 + 6); // +0~+5
        SubmitInputAndWriteBackEnd(vr.ToString(), FmclrButton.FmcFunc.SetVr);

        int v2 = UnityEngine.Random.Range(vr + 11, vr + 16); // +11~+15
        SubmitInputAndWriteBackEnd(v2.ToString(), FmclrButton.FmcFunc.SetV2);
    }
    private static void SubmitRandomFlightNumber()
    {
        string[] airlineCodes = { "SV", "XY", "F3", "RXI" };
        // The exclusive upper bound still lets every carrier code be picked. A flight number from
        // 100 to 999 is appended directly, as in "SV482".
        int indx = UnityEngine.Random.Range(0, airlineCodes.Length);
        string carrierCode = airlineCodes[indx];
        int flightNum = UnityEngine.Random.Range(100, 1000);
        string flightNumber = carrierCode + flightNum.ToString();
        SubmitInputAndWriteBackEnd(flightNumber, FmclrButton.FmcFunc.SetFlightNumber);
    }
    private static void SubmitRandomDepartureRunway(AirportJSON dep_airport)
    {
        var rwyList = AirportsDB.GetWorldRunways();
        string rwy_to_use = "";

        // Uses the he_ident of the first runway listed for the departure ident. If none is listed,
        // an empty string is still submitted.
        foreach (RunwayJS rwy in rwyList) { if (rwy.airport_ident == dep_airport.ident) { rwy_to_use = rwy.he_ident; break; } }
        SubmitInputAndWriteBackEnd(rwy_to_use, FmclrButton.FmcFunc.SetRunway);
    }

    protected static void SubmitInputAndWriteBackEnd(string input, FmclrButton.FmcFunc chl)
    {
        // Every value in this class is written through this one call, keyed by FMC function
        // channel.
        FMCDataWriter.WriteToFP(chl, input);
    }

    private static List<AirportJSON> GetAirports(bool intlsOnly, params string[] region_initials_desired)
    {
        List<AirportJSON> airports = new List<AirportJSON>();
        foreach (string initial in region_initials_desired)
        {
            // Each region prefix filters a fresh copy of the world airport list, and the results
            // are joined in argument order.
            airports.AddRange(AirportsDB.GetWorldAirportsFiltered(AirportsDB.GetWorldAirports().ToList(), intlsOnly, initial));
        }
        return airports;
    }

    public static void SubmitRandomDepartureArrivalAirports(List<AirportJSON> collection, out AirportJSON Dep_Airport, out AirportJSON Arr_Airport)
    {
        Dep_Airport = GetRandomAirport(collection);
        // Redraws until the arrival differs from the departure by ==. The list needs two distinct
        // entries or this loop never ends.
        do Arr_Airport = GetRandomAirport(collection); while (Arr_Airport == Dep_Airport);
        Debug.Log($"Randomized Dep airport: {Dep_Airport.ident}");
        Debug.Log($"Randomized Arr airport: {Arr_Airport.ident}");
        SubmitDepartureArrivalAirports(Dep_Airport, Arr_Airport);
    }
    public static AirportJSON GetRandomAirport(List<AirportJSON> collection)
    {
        int collection_size = collection.Count;
        // Range(0, count) excludes count, so every index is valid for a non-empty list. An empty
        // list gives index 0, and the indexer throws.
        int randomIndex = UnityEngine.Random.Range(0, collection_size);
        return collection[randomIndex];
    }
    public static void SubmitDepartureArrivalAirports(AirportJSON departure_airport, AirportJSON arrival_airport)
    {
        SubmitInputAndWriteBackEnd($"{departure_airport.ident}/{arrival_airport.ident}", FmclrButton.FmcFunc.SetDepartureArrival);

        // if on route page, traverse up to flight-plan page after route submitted
        if (FMCController.Instance.GetCurrentPage().GetFMCPageCategory() == FMCPage.FMCPageCategory.ROUTESEL)
        {
            // The R6 key's button is clicked only when the current page is in the route selection
            // category.
            FMCScreenRenderer.GetUIReader(FmclrButton.FmclrSide.R6).GetCorrespondingFMCLRButton().PerformClick();
        }
    }

    public static void SubmitRandomAlternateAirport(List<AirportJSON> collection, out AirportJSON alternate_airport)
    {
        // The draw has no exclusion, so the alternate may be an airport already chosen.
        alternate_airport = GetRandomAirport(collection);
        SubmitAlternateAirport(alternate_airport);
    }

    public static void SubmitAlternateAirport(AirportJSON ICAO_Alt)
    {
        // The ident is upper-cased before it is written.
        SubmitInputAndWriteBackEnd($"{ICAO_Alt.ident.ToUpper()}", FmclrButton.FmcFunc.SetAlternateAirport);
    }
}
