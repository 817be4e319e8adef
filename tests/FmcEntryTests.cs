/*
 * Drives the FMC through scripted clicks to check data entry on INIT A, INIT B, the take-off page,
 * the departures page and INIT REQUEST. Results are read back from the printed screen, the
 * scratchpad and the flight plan profile. InitA sets every data element of the selected database
 * back to its reset value and resets the deletion system before opening INIT A, and FromTo builds
 * on it by entering a city pair. Enter empties the scratchpad before and after each entry, so each
 * call returns only what that entry left there. Query hooks the airports database's static success
 * and failure events around one VerifyData call and unhooks them in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Code.SOLNETIA_Code.Flight_Plan;
using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_.Data__FMC_;
using SOLNETIA.Player;
using UnityEngine;
using Xunit;
using F = FmclrButton.FmcFunc;

namespace SOLNETIA.Tests
{
    /// <summary>Data entry on INIT A, INIT B, PERF TAKE OFF and DEPARTURES, INIT REQUEST; the queries and formats under them.</summary>
    public class FmcEntryTests : FmcTest
    {

        /// <summary>
        /// Both are read through singletons on every access, so they reflect whatever the last
        /// click wrote.
        /// </summary>
        static FlightplanProfile Profile => GlobalFlightData.Instance.GetFlightplanProfile();
        static FMCFlightplan Plan => FMCFlightplan.instance;
        static string Screen() => Play.Screen();
        static string Pad() => Play.Pad();

        /// <summary>A new run of the game (nothing saved yet), lit, on INIT A.</summary>
        static void InitA()
        {
            Play.Main();
            // Writing each resetValue back removes values left by earlier tests, and the deletion
            // reset keeps deletion state from carrying over into this test's first key.
            foreach (FMCDataElement e in FMCDataRelay.instance.GetSelectedFMCDatabase().GetFMCDataElements()) e.dataValue = e.resetValue;
            FMCDeletionSystem.ResetDeletionSystem();
            // The screen starts dark (FmcStartTests checks this), so BRT lights it before INIT
            // opens INIT A.
            Play.Run("click BRT\nclick INIT");
        }

        /// <summary>INIT A with FROM/TO OEJN/OERK entered, back from the route selection page.</summary>
        static void FromTo()
        {
            InitA();
            // R1 is the FROM/TO row. An accepted pair opens the route selection page, and R6 goes
            // back to INIT A, as the first test checks.
            Enter("OEJN/OERK", "R1");
            Play.Run("click R6");
        }

        /// <summary>Clicks each character's key into an empty scratchpad, presses the row's key and gives back the scratchpad,
        /// then empties it.</summary>
        static string Enter(string text, string key)
        {
            // Clearing first means the typed characters are the only content when the key is
            // pressed. The clear afterwards leaves the next Enter or Play.Run starting from an
            // empty scratchpad.
            FMCScreenRenderer.Instance.ClearKeypad();
            // Builds one script. For example, text "AB" and key "R1" give "click A\nclick B\nclick
            // R1". Each character, including '/', '.' and '-', is used as a key name.
            Play.Run(string.Concat(text.Select(c => "click " + c + "\n")) + "click " + key);
            // An accepted entry leaves the scratchpad empty, so "" means accepted. A refused entry
            // leaves its message, such as "NOT IN DATABASE.".
            string pad = Pad();
            FMCScreenRenderer.Instance.ClearKeypad();
            return pad;
        }

        [Fact]
        public void FromToSetsTheFlightPlanAndOpensItsRouteSelectionWhoseReturnShowsThePair()
        {
            InitA();
            Assert.Equal("", Enter("OEJN/OERK", "R1"));
            Assert.Equal(("OEJN", "OERK"), (Plan.GetDepartureAirportICAO(), Plan.GetArrivalAirportICAO()));
            string page = Screen();
            Assert.Contains("| OEJN/OERK 1/1 |", page);
            // The route selection page lists the pair's company routes 01, 02 and 03 in that
            // order, each with a flight number.
            Assert.Matches(@"\| CO RTE \|\n\| OEJNOERK01\s+SV138 \|\n\| CO RTE \|\n\| OEJNOERK02\s+SV42 \|\n\| CO RTE \|\n\| OEJNOERK03\s+SV26 \|", page);
            Play.Run("click R6");
            // Back on INIT A, the FROM/TO row shows the pair and the CO RTE row shows dashes.
            Assert.Contains("| CO RTE FROM/TO |\n| ---------- OEJN/OERK |", Screen());
        }

        [Fact]
        public void FromToRefusesUnknownAirportsAndFormatsAndANewPairClearsTheRunwayAndAnUnmatchedCoRoute()
        {
            InitA();
            // An unknown ICAO code and a single code without a slash are refused with different
            // messages, and neither sets the origin.
            Assert.Equal("NOT IN DATABASE.", Enter("ZZZZ/OERK", "R1"));
            Assert.Equal("INCORRECT FORMAT.", Enter("OEJN", "R1"));
            Assert.False(Profile.GetRoute().GetOriginData().IsInitialized());

            Enter("OEJN/OERK", "R1");
            Play.Run("click R6");
            // L1 is the CO RTE row. The runway is then entered on PERF, where it is checked
            // against the departure airport.
            Enter("OEJNOERK01", "L1");
            Play.Run("click PERF");
            Enter("34R", "R1");
            Assert.Equal("34R", Profile.GetDepartureRunway());
            Play.Run("click INIT");
            // Changing only the destination makes the chosen route OEJNOERK01 no longer match. The
            // assertions expect the departure runway to be emptied and the company route's
            // departure to become null.
            Enter("OEJN/HECA", "R1");
            Play.Run("click R6");
            Assert.Contains("| ---------- OEJN/HECA |", Screen());
            Assert.Equal("", Profile.GetDepartureRunway());
            Assert.Null(Profile.GetRoute().GetCompanyRoute().GetCoRouteDep());
        }

        [Fact]
        public void WithoutAirportsCoRouteAndAlternateAreEmptyAndThreeSwappedAirportsKeepTheThird()
        {
            InitA();
            // A fresh CompanyRoute reports "NULLNULL00" as its ID, and a plan without an alternate
            // returns null.
            Assert.Equal("NULLNULL00", new CompanyRoute().GetCoRouteID());
            Assert.Null(Plan.GetAlternateAirportICAO());
            // Calls the plan's success handler directly with the airports listed as OERK, OEJN,
            // HECA. The assertion expects departure, arrival and alternate to follow the request's
            // order, not the result's.
            var request = new FMCQueryRequest(Plan, FMCQuerySettings.GetAirportsInputSettings(), new[] { "OEJN", "OERK", "HECA" });
            Plan.OnFMCDataInputQuerySuccess(new FMCQueryResult(request, FMCQueryResult.FMCQueryResultEnum.Success,
                new[] { "OERK", "OEJN", "HECA" }.Select(AirportsDB.GetAirport).ToArray())); // found in another order
            Assert.Equal(("OEJN", "OERK", "HECA"), (Plan.GetDepartureAirportICAO(), Plan.GetArrivalAirportICAO(), Plan.GetAlternateAirportICAO()));
        }

        [Fact]
        public void CoRouteMatchingFromToIsShownElseInvalid()
        {
            FromTo();
            // Each of these IDs has the wrong pair: reversed, wrong destination, or wrong origin.
            foreach (string other in new[] { "OERKOEJN01", "OEJNHECA01", "HECAOERK01" })
                Assert.Equal("INVALID CO ROUTE.", Enter(other, "L1"));
            // An ID of the right pair with no number is accepted and shown as number 00.
            Assert.Equal("", Enter("OEJNOERK", "L1"));
            Assert.Contains("| OEJNOERK00 OEJN/OERK |", Screen());
            Assert.Equal("", Enter("OEJNOERK01", "L1"));
            Assert.Contains("| OEJNOERK01 OEJN/OERK |", Screen());
            Assert.Equal("OEJNOERK01", Profile.GetRoute().GetCompanyRoute().GetCoRouteID());
        }

        [Fact]
        public void CoRoutesBeforeFromToAreRefusedAndTheNextEntryIsTaken()
        {
            InitA();
            // Before FROM/TO is set, both CO RTE (L1) and ALTN/CO RTE (L2) are refused. The cost
            // index on L5 is still taken afterwards.
            Assert.Equal("INVALID CO ROUTE.", Enter("OEJNOERK01", "L1"));
            Assert.Equal("DEST/ALTN MISMATCH.", Enter("HECA/OERKHECA", "L2"));
            Assert.Equal("", Enter("45", "L5"));
            Assert.Contains("| 45 ", Screen());
        }

        [Fact]
        public void AlternateIsCheckedAndSetAndItsCoRouteMustRunFromTheDestinationToIt()
        {
            FromTo();
            Assert.Equal("NOT IN DATABASE.", Enter("ZZZZ", "L4"));
            Assert.Equal("", Enter("HECA", "L4"));
            Assert.Equal("HECA", Plan.GetAlternateAirportICAO());
            // The L2 entry is ALTN/route, and the route must run from the destination OERK to the
            // alternate HECA. "OEJNHECA" starts at the origin instead, and "OERKHEGN" ends
            // elsewhere.
            Assert.Equal("DEST/ALTN MISMATCH.", Enter("HECA/OEJNHECA", "L2"));
            Assert.Equal("DEST/ALTN MISMATCH.", Enter("HECA/OERKHEGN", "L2"));
            Assert.Equal("", Enter("HECA/OERKHECA", "L2"));
            Assert.Contains("| ALTN/CO RTE INIT |\n| HECA/OERKHECA REQUEST* |", Screen());
            Assert.Contains("| ALTN |\n| HECA |", Screen());
            // The profile splits the route ID "OERKHECA" into its departure OERK and its arrival
            // HECA.
            Assert.Equal(("OERKHECA", "OERK", "HECA"), (Profile.GetAltCoRouteID(), Profile.GetAltCoRouteDep(), Profile.GetAltCoRouteArr()));
        }

        [Fact]
        public void FlightNumberCostIndexGroundTemperatureAndTropopauseAreSet()
        {
            InitA();
            // The keys are L3 flight number, L5 cost index, R6 ground temperature and R5
            // tropopause.
            foreach (var (text, key) in new[] { ("SVA123", "L3"), ("75", "L5"), ("-5", "R6"), ("36000", "R5") })
                Assert.Equal("", Enter(text, key));
            Assert.Contains("| FLT NBR |\n| SVA123 |", Screen());
            // The cost index and tropopause share one line. The unset cruise row shows dashes
            // beside the ground temperature.
            Assert.Contains("| 75 36000 |\n| CRZ FL/TEMP GND TEMP |\n| -----/--- -5 |", Screen());
            Assert.Equal(("SVA123", -5), (Profile.GetFlightNumber(), Profile.GetGroundTemperature()));
        }

        [Fact]
        public void CruiseTemperatureTurnsNegativeAboveFl240AndAboveFl510IsTheMoon()
        {
            InitA();
            // "50" entered with FL350 is stored and shown as -50. At FL200, "05" stays positive
            // with its leading zero, and FL520 is refused with a message.
            Assert.Equal("", Enter("FL350/50", "L6"));
            Assert.Contains("| FL350/-50 --- |", Screen());
            Assert.Equal((35000, -50), (Profile.GetCruiseFL(), Profile.GetCruiseTemp()));
            // The return values are not checked here; only the stored level and temperature are.
            Enter("FL370/-56", "L6");
            Assert.Equal((37000, -56), (Profile.GetCruiseFL(), Profile.GetCruiseTemp()));
            Enter("FL200/05", "L6");
            Assert.Contains("| FL200/05 --- |", Screen());
            Assert.Equal("TO THE MOON, CAPT?", Enter("FL520/50", "L6"));

            // PROG's L1 row sets the cruise level. Back on INIT A it shows FL330 and keeps the
            // temperature -50 set earlier.
            Play.Run("click PROG");
            Assert.Equal("", Enter("330", "L1"));
            Assert.Contains("| CRZ |\n| FL330 |", Screen());
            Play.Run("click INIT");
            Assert.Contains("| FL330/-50 --- |", Screen());
            Assert.Equal((33000, -50), (Profile.GetCruiseFL(), Profile.GetCruiseTemp()));
        }

        [Fact]
        public void TakeOffPageTakesSpeedsFlapsTemperatureAltitudesAndARunwayOfTheDepartureAirport()
        {
            InitA();
            Play.Run("click PERF");
            // A runway entered before any departure airport is refused.
            Assert.Equal("DEPARTURE AIRPORT NOT SET.", Enter("34R", "R1"));
            Play.Run("click INIT");
            Enter("OEJN/OERK", "R1");
            Play.Run("click PERF");
            Assert.Equal("NOT IN DATABASE.", Enter("33R", "R1")); // Riyadh's, not Jeddah's
            Assert.Equal("", Enter("16L", "R1"));                  // the other end of 34R
            // L1 to L3 take V1, VR and V2, L4 the transition altitude, R3 flaps/THS, R4 the flex
            // temperature and R5 the engine-out acceleration altitude.
            foreach (var (text, key) in new[] { ("145", "L1"), ("150", "L2"), ("160", "L3"), ("18000", "L4"), ("1/UP1.0", "R3"), ("60", "R4"), ("1500", "R5") })
                Assert.Equal("", Enter(text, key));
            Assert.Contains("| V1 RWY |\n| 145 16L |\n| VR |\n| 150 |\n| V2 FLAPS/THS |\n| 160 1/UP1.0 |\n| TRANS ALT FLEX TO TEMP |\n| 18000 60 |\n| ENG OUT ACC |\n| 1500 |",
                Screen());
            // From "1/UP1.0" the profile keeps the flap setting 1 as its takeoff flaps.
            Assert.Equal(("16L", 145, 150, 160, 1, 60, 18000, 1500), (Profile.GetDepartureRunway(), Profile.GetV1(), Profile.GetVR(), Profile.GetV2(),
                Profile.GetTakeoffFlaps(), Profile.GetFlexTemp(), Profile.GetTransAltitude(), Profile.GetEngOutAccAltitude()));
        }

        [Fact]
        public void DeparturesPageOfTheOriginTakesSidAndTransition()
        {
            FromTo();
            // The two L1 clicks lead from the flight plan page to the origin's DEPARTURES page.
            Play.Run("click F-PLN\nclick L1\nclick L1");
            Assert.Contains("| DEPARTURES 1/1 |", Screen());
            // L2 takes the SID and R1 its transition. The runway row stays dashed because no
            // runway was set.
            Assert.Equal("", Enter("KD1A", "L2"));
            Assert.Equal("", Enter("ALDEN", "R1"));
            Assert.Contains("| RWY TRANS |\n| --- ALDEN |\n| SID |\n| KD1A |", Screen());
            Assert.Equal(("KD1A", "ALDEN"), (Profile.GetDepartureSID(), Profile.GetDepartureSID_trans()));
        }

        [Fact]
        public void InitBTakesFuelsTimesWeightAndMinimumFuel()
        {
            InitA();
            // NEXT PAGE moves from INIT A to INIT B.
            Play.Run("click NEXT PAGE");
            // Fuels and weights are in tonnes with one decimal, and times are written as four hhmm
            // digits.
            foreach (var (text, key) in new[] { ("0.2", "L1"), ("5.2/0145", "L2"), ("1.8/0035", "L4"), ("1.1/0030", "L5"), ("8.5", "R2"), ("62.5/25.0", "R1"), ("2.0", "L6") })
                Assert.Equal("", Enter(text, key));
            Assert.Contains("| TAXI ZFW/ZFWCG |\n| 0.2 62.5/25.0 |\n| TRIP/TIME BLOCK |\n| 5.2/0145 8.5 |\n| |\n| |\n| ALTN/TIME |\n| 1.8/0035 |\n| FINAL/TIME |\n| 1.1/0030 |\n| MIN DEST FOB |\n| 2.0 |",
                Screen());
            var p = Profile;
            // Times are stored in minutes: "0145" gives 1×60+45 = 105, and "0035" and "0030" give
            // 35 and 30. "62.5/25.0" splits into the zero fuel weight and its CG.
            Assert.Equal((0.2f, 5.2f, 105, 1.8f, 35, 1.1f, 30, 8.5f, 62.5f, 25f), (p.GetTaxiFuel(), p.GetTrip_fuel(), p.GetTripTimeMinutes(), p.GetAlternateFuel(),
                p.GetAlternateTimeMinutes(), p.GetFinalFuel(), p.GetFinalTimeMinutes(), p.GetBlockFuel(), p.GetZeroFuelWeight(), p.GetZeroFuelWeightCG()));
        }

        [Fact]
        public void InitRequestFillsARandomFlightThatEveryPageShows()
        {
            InitA();
            // Seeding Unity's generator makes the random INIT REQUEST flight repeat from run to
            // run. R2 on INIT A is the request key.
            UnityEngine.Random.InitState(3);
            Play.Run("click R2");
            Assert.Equal("INIT REQUEST COMPLETE.", Pad());
            string dep = Plan.GetDepartureAirportICAO(), arr = Plan.GetArrivalAirportICAO();
            Assert.Matches("^(OE|HE)", dep);
            Assert.Matches("^(OE|HE)", arr);
            Assert.NotEqual(dep, arr);
            // Checks the CO RTE and FROM/TO row, an alternate route starting at the destination,
            // the flight number, a two-digit cost index beside tropopause 36090, and the cruise
            // row. The doubled braces in this interpolated string are literal regex quantifiers.
            Assert.Matches($@"\| {dep}{arr}\d+ {dep}/{arr} \|\n\| ALTN/CO RTE \|\n\| [A-Z]{{4}}/{arr}[A-Z]{{4}} \|\n\| FLT NBR \|\n\| {Profile.GetFlightNumber()} \|\n.*\n.*\n" +
                @"\| COST INDEX TROPO \|\n\| \d{2} 36090 \|\n\| CRZ FL/TEMP GND TEMP \|\n\| FL\d{3}/0\d \d{2} \|", Screen());
            Assert.Matches(@"^(SV|XY|F3|RXI)\d{3}$", Profile.GetFlightNumber());

            Play.Run("click NEXT PAGE");
            // The expected ZFW is recomputed from the profile and aircraft profile, divided by
            // 1000 and formatted with one decimal to match INIT B.
            string zfw = (WeightAndBalance.CalculateZfw(Profile, GlobalFlightData.Instance._aircraftProfile) / 1000f).ToString("F1");
            Assert.Matches($@"\| \d\.\d {zfw}/\d+\.\d \|\n.*\n\| \d+\.\d/\d{{4}} \d+\.\d\d \|\n.*\n.*\n.*\n\| \d+\.\d/\d{{4}} \|\n.*\n\| \d+\.\d/\d{{4}} \|", Screen());
            Play.Run("click PERF");
            // The chosen runway must be one of the departure airport's runways, matched on
            // he_ident.
            Assert.Contains(AirportsDB.GetWorldRunways(), r => r.airport_ident == dep && r.he_ident == Profile.GetDepartureRunway());
            Assert.Matches($@"\| \d{{3}} {Profile.GetDepartureRunway()} \|\n.*\n\| \d{{3}} \|\n.*\n\| \d{{3}} [12]/(UP|DN)\d\.\d \|\n.*\n\| \d{{5}} \d{{2}} \|\n.*\n\| \d{{4}} \|",
                Screen());
            Play.Run("click F-PLN");
            // The F-PLN page starts at the departure airport and names the arrival on the DEST
            // row.
            Assert.Matches($@"\| {dep} (.*\n)+\| DEST TIME DIST EFOB \|\n\| {arr} ", Screen());
        }

        [Fact]
        public void InitRequestBlockIsItsFuelsInTonnesWithinTheTanks()
        {
            InitA();
            UnityEngine.Random.InitState(3);
            Play.Run("click R2");
            var p = Profile;
            // Block fuel must equal trip + alternate + final + taxi within ±0.25 t. It must also
            // lie between zero and the aircraft's maximum fuel, converted from kg to tonnes.
            Assert.InRange(p.GetBlockFuel() - p.GetTrip_fuel() - p.GetAlternateFuel() - p.GetFinalFuel() - p.GetTaxiFuel(), -0.25f, 0.25f);
            Assert.InRange(p.GetBlockFuel(), 0, GlobalFlightData.Instance._aircraftProfile._MAX_FUEL_KGS / 1000f);
        }

        [Fact]
        public void DecimalsKeepTheFmcsPointOnACommaLocale()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // German formatting uses a comma as the decimal separator. INIT B must still print
            // points, and entries with points must still parse to the same floats.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                InitA();
                Play.Run("click R2\nclick NEXT PAGE");
                Assert.Equal("INIT REQUEST COMPLETE.", Pad());
                Assert.Matches(@"\| \d\.\d \d+\.\d/\d+\.\d \|", Screen());
                foreach (var (text, key) in new[] { ("0.2", "L1"), ("5.2/0145", "L2"), ("1.8/0035", "L4"), ("8.5", "R2") })
                    Enter(text, key);
                Assert.Equal((0.2f, 5.2f, 1.8f, 8.5f), (Profile.GetTaxiFuel(), Profile.GetTrip_fuel(), Profile.GetAlternateFuel(), Profile.GetBlockFuel()));
            }
            finally
            {
                // Restoring the culture in finally keeps this setting from leaking into later
                // tests even when an assertion fails.
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>Sends a query to the airports database and gives back what it announced: the data found, or a failure.</summary>
        static (string found, bool failed) Query(FMCQuerySettings settings, string support, FMCInputProcessor.FMCDataType supportType, params string[] strings)
        {
            // The handlers write into these locals: success keeps the dataset, and failure only
            // sets the flag.
            FMCDataJS[] found = null;
            bool failed = false;
            Action<FMCQueryResult> success = r => found = r._JSdataset;
            Action<FMCQueryRequest> failure = r => failed = true;
            AirportsDB.OnFMCQuerySuccess += success;
            AirportsDB.OnFMCQueryFailure += failure;
            try
            {
                // supportString and supportDataType give the context a query needs, such as the
                // airport a runway belongs to.
                AirportsDB.Instance.VerifyData(new FMCQueryRequest(Plan, settings, strings) { supportString = support, supportDataType = supportType });
            }
            finally
            {
                AirportsDB.OnFMCQuerySuccess -= success;
                AirportsDB.OnFMCQueryFailure -= failure;
            }
            // Runways are named by he_ident and other data by airport ident, then sorted and
            // joined with spaces. For example, "OEJN" and "heca" give "HECA OEJN". The result is
            // null when no success was announced.
            return (found == null ? null : string.Join(" ", found.Select(d => d is RunwayJS r ? r.he_ident : ((AirportJSON)d).ident).OrderBy(s => s)), failed);
        }

        [Fact]
        public void AirportQueryFindsEveryStringOrFails()
        {
            Play.Main();
            var search = FMCQuerySettings.GetAirportSearchSettings();
            const FMCInputProcessor.FMCDataType none = FMCInputProcessor.FMCDataType.None;
            // Lower-case "heca" is found, while one unknown code among several fails the whole
            // query.
            Assert.Equal(("HECA OEJN", false), Query(search, "", none, "OEJN", "heca"));
            Assert.Equal(((string)null, true), Query(search, "", none, "ZZZZ"));
            Assert.Equal(((string)null, true), Query(search, "", none, "OEJN", "ZZZZ"));
        }

        [Fact]
        public void RunwayQueryFindsEitherEndOfTheDepartureAirportsRunwaysAndNeedsAnAirportSupportString()
        {
            Play.Main();
            // SetData sets the departure airport directly, without clicking through INIT A.
            Profile.SetData(F.SetDepartureArrival, "OEJN/OERK");
            var runway = new FMCQuerySettings(F.SetRunway, FMCQuerySettings.QueryMode.Verification, FMCQuerySettings.QueryType.RWY);
            const FMCInputProcessor.FMCDataType airport = FMCInputProcessor.FMCDataType.Airport;
            // Both ends of one runway (34R and 16L) are found at OEJN. "15" and OERK's "33R" fail.
            Assert.Equal(("34R", false), Query(runway, "OEJN", airport, "34R"));
            Assert.Equal(("16L", false), Query(runway, "OEJN", airport, "16L"));
            Assert.Equal(((string)null, true), Query(runway, "OEJN", airport, "15"));
            Assert.Equal(((string)null, true), Query(runway, "OEJN", airport, "33R"));
            // With a None support type, or a support string that is not an airport, neither event
            // fires, so the result is (null, false).
            Assert.Equal(((string)null, false), Query(runway, "OEJN", FMCInputProcessor.FMCDataType.None, "34R"));
            Assert.Equal(((string)null, false), Query(runway, "34R", airport, "34R"));
        }

        [Fact]
        public void SetDataReadsTheFormatsTheInitializerWrites()
        {
            Play.Main();
            // A new profile is filled only through SetData, with no pages involved.
            var p = new FlightplanProfile();
            p.SetData(F.SetDepartureArrival, "OEJN/HECA");
            Assert.Equal(("OEJN", "HECA"), (p.GetRoute().GetOriginData().GetDataName(), p.GetRoute().GetDestinationData().GetDataName()));
            // The route ID "OEJNHECA57" yields departure OEJN and arrival HECA.
            p.SetData(F.SetCoRoute, "OEJNHECA57");
            Assert.Equal(("OEJN", "HECA"), (p.GetRoute().GetCompanyRoute().GetCoRouteDep().ident, p.GetRoute().GetCompanyRoute().GetCoRouteArr().ident));
            // "OERK/HECAOERK" gives alternate OERK and route HECAOERK, which runs from HECA to
            // OERK.
            p.SetData(F.SetAltnCorte, "OERK/HECAOERK");
            Assert.Equal(("HECAOERK", "HECA", "OERK"), (p.GetAltCoRouteID(), p.GetAltCoRouteDep(), p.GetAltCoRouteArr()));
            // "FL300/02" becomes 30000 ft and 2 degrees.
            p.SetData(F.SetCruiseTemp, "FL300/02");
            Assert.Equal((30000, 2), (p.GetCruiseFL(), p.GetCruiseTemp()));
            p.SetData(F.SetFlapsThs, "2/DN0.7");
            Assert.Equal(2, p.GetTakeoffFlaps());
        }
    }
}
