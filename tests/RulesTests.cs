/*
 * Checks flight-plan and FMC rules on bare objects, with no scene loaded: parsing of flight
 * levels, Zulu times and flaps entries, regex typing of entries and waypoint names, runway
 * reciprocals, weight and balance, company route ids and route section editing. Components that
 * need a GameObject are added to an inactive one and their methods called by hand, while private
 * fields are read and written through SceneKit. Airport and Wp build the minimal airports and
 * waypoints the route tests need.
 */
using System.Linq;
using Code.SOLNETIA_Code.Flight_Plan;
using SOLNETIA.Player;
using UnityEngine;
using Xunit;

namespace SOLNETIA.Tests
{
    /// <summary>Rules that need no scene: string utility, regex typing, runways, weight and balance, company routes, route sections.</summary>
    public class RulesTests
    {
        /// <summary>
        /// Only the ident is set; the route and company-route code here needs no more.
        /// </summary>
        static AirportJSON Airport(string icao) => new AirportJSON { ident = icao };
        /// <summary>
        /// removable false makes a waypoint that erase calls leave in place, as the last test
        /// checks.
        /// </summary>
        static FlightplanWaypoint Wp(string name, bool removable = true) => new FlightplanWaypoint(name, WaypointType.Fix, removable);

        [Fact]
        public void FlightLevelOnlyFromFLAndThreeDigits()
        {
            Assert.True(FMCStringUtility.GetCruiseAltitudeFromValidFlightLevelString("FL350", out _));
            // Digits alone are refused and the out value is left 0.
            Assert.False(FMCStringUtility.GetCruiseAltitudeFromValidFlightLevelString("35000", out int fl));
            Assert.Equal(0, fl);
            // Two digits after FL don't convert and give 0.
            Assert.Equal(0, FMCStringUtility.ConvertToCruiseInt("FL35"));
        }

        /// <summary>
        /// 350 hundreds of feet is 35000.
        /// </summary>
        [Fact]
        public void FlightLevelIsHundredsOfFeet() => Assert.Equal(35000, FMCStringUtility.ConvertToCruiseInt("FL350"));

        /// <summary>Inactive, so the engine wakes nothing: the test calls what it needs.</summary>
        static T Inactive<T>() where T : Component
        {
            var go = new GameObject();
            // Deactivated before AddComponent, so Unity runs neither Awake nor Start on its own.
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        [Fact]
        public void AChannelWithNoRegexAssetReadsInvalidAndHasNoSeparators()
        {
            // A bare FMCRegex has no regex asset for the channel: the read fails and the separator
            // table is empty.
            Assert.False(Inactive<FMCRegex>().CheckValidRead("M.78", FmclrButton.FmcFunc.SetCruiseMach));
            Assert.Empty(FMCRegex.GetScopedRegexSeparationTable(FmclrButton.FmcFunc.SetCruiseMach));
        }

#pragma warning disable CS0618 // the obsolete dual validator still runs as written
        [Fact]
        public void DualValidatorFillsEmptySlotsAndConfirmsOnlyWhenTheLastIsFilled()
        {
            var dv = Inactive<FmcDualValidation>();
            // Reads the private slot array after each step.
            string[] Cache() => (string[])SceneKit.Get(dv, "awaitedInputs");
            // Called by hand since the object is inactive; the asserts show the slots follow
            // maxInputCount after it.
            dv.Awake();
            dv.CacheInput("98");
            dv.CacheInput("99");                            // the default single slot: full, so the next one starts it anew
            Assert.Equal(new[] { "99" }, Cache());
            SceneKit.Set(dv, "maxInputCount", 2);
            SceneKit.Set(dv, "validationFMCDataType", new[] { FMCInputProcessor.FMCDataType.Int, FMCInputProcessor.FMCDataType.Int });
            dv.Awake();
            SceneKit.Set(dv, "awaitedInputIndex", 1);      // the last slot
            dv.CacheInput("15");
            // Filling the last of two slots leaves the first empty.
            Assert.Equal(new[] { "", "15" }, Cache());
            SceneKit.Set(dv, "awaitedInputIndex", 0);
            // Awake again clears the slots, with the index back at the first.
            dv.Awake();
            var fragment = new FMCFragmentProcess { _inputString = "98", _fmcDataType = FMCInputProcessor.FMCDataType.Int };
            // One processed Int fragment of 98 goes through the input handler, the path a typed
            // entry takes.
            dv._OnInputProcess(new FMCProcessedInformation { fMCProcessedinputGroups = new[] { new FMCProcessedinputGroup { processedInputs = { fragment } } } });
            Assert.Equal(new[] { "98", "" }, Cache());       // the second is still awaited
        }
#pragma warning restore CS0618

        /// <summary>
        /// 0145 is 1 h 45 min, 105; 2023Z is 20 x 60 + 23, 1223, the Z ignored; 1:45 doesn't parse
        /// and gives 0.
        /// </summary>
        [Theory]
        [InlineData("0145", 105)]
        [InlineData("2023Z", 1223)]
        [InlineData("1:45", 0)]
        public void ZuluTimeToMinutes(string zulu, int minutes) => Assert.Equal(minutes, FMCStringUtility.GetMinutesFromZuluFormat(zulu));

        [Theory]
        [InlineData("1/UP1.0", 1, "UP1.0", 1.0f)]
        [InlineData("2/DN0.5", 2, "DN0.5", -0.5f)]
        public void FlapsAndTrimFromFlapsThs(string input, int flaps, string ths, float trim)
        {
            FMCStringUtility.ExtractFrom_FLAPS_THS(input, out int f, out string t, out float tr);
            Assert.Equal((flaps, ths, trim), (f, t, tr));
        }

        [Fact]
        public void SeparateKeepsEmptyLeadingField()
        {
            Assert.Equal(new[] { "5.2", "0145" }, FMCStringUtility.Separate("5.2/0145", '/'));
            // A leading separator yields an empty first field rather than being dropped.
            Assert.Equal(new[] { "", "FL350" }, FMCStringUtility.Separate("/FL350", '/'));
        }

        /// <summary>
        /// The first pattern to match decides the type, so each entry here tests one pattern's
        /// place in that order; #/# matches none.
        /// </summary>
        [Theory]
        [InlineData("OEJN", FMCInputProcessor.FMCDataType.Airport)]
        [InlineData("350", FMCInputProcessor.FMCDataType.Int)]
        [InlineData("118.20", FMCInputProcessor.FMCDataType.Frequency)]
        [InlineData("1.5", FMCInputProcessor.FMCDataType.Float)]
        [InlineData("34R", FMCInputProcessor.FMCDataType.Runway)]
        [InlineData("JED", FMCInputProcessor.FMCDataType.NavAid)]
        [InlineData("SV", FMCInputProcessor.FMCDataType.AirlineID)]
        [InlineData("UP1.0", FMCInputProcessor.FMCDataType.THS)]
        [InlineData("FL350", FMCInputProcessor.FMCDataType.Flightlevel)]
        [InlineData("SUDA1A", FMCInputProcessor.FMCDataType.SIDSTAR)]
        [InlineData("#/#", FMCInputProcessor.FMCDataType.None)]
        public void EntryTypedByFirstMatchingRegex(string entry, FMCInputProcessor.FMCDataType type)
            => Assert.Equal(type, FMCRegex.GetFmcDataTypeForString(entry));

        /// <summary>
        /// The number moves by 18, kept to two digits (34 to 16, 23 to 05), L and R swap and C
        /// stays; a bare 18 becomes 36.
        /// </summary>
        [Theory]
        [InlineData("34R", "16L")]
        [InlineData("23R", "05L")]
        [InlineData("34C", "16C")]
        [InlineData("18", "36")]
        public void ReciprocalRunway(string rwy, string reciprocal) => Assert.Equal(reciprocal, AirportsDB.GetReciprocalRunwayIdentForRunway(rwy));

        [Fact]
        public void ZfwAndCgOfA320()
        {
            var fp = new FlightplanProfile();
            fp.SetPaxCount(150);
            fp.SetCargo_kg(2000f);
            var a320 = new AircraftProfile(AircraftProfile.AircraftType.A320);
            // 42600 DOW + 150 x 104 kg + 2000 cargo; moments 42600x15.5 + 15600x17 + 2000x20 over LEMAC 14 m, MAC 4.19 m
            Assert.Equal(60200f, WeightAndBalance.CalculateZfw(fp, a320));
            // 965500 kg m of moment over 60200 kg is about 16.04 m, 2.04 past LEMAC, and 2.04 /
            // 4.19 gives 48.64 to two places.
            Assert.Equal(48.64, WeightAndBalance.CalculateZFWCGPercMAC(a320, fp), 2);
        }

        [Theory]
        [InlineData(0, "OEJNOERK00")]
        [InlineData(12, "OEJNOERK12")]
        public void CompanyRouteId(int number, string id)
        {
            var coRoute = new CompanyRoute();
            coRoute.SetCoRouteID(Airport("OEJN"), Airport("OERK"), number);
            Assert.Equal(id, coRoute.GetCoRouteID());
        }

        [Fact]
        public void RouteSectionsAddInsertAndReplace()
        {
            var route = new FlightplanRoute();
            route.GetOriginData().SetSelectedAirport(Airport("OEJN"));
            route.GetDestinationData().SetSelectedAirport(Airport("OERK"));
            FlightplanWaypoint sid = Wp("SID1"), first = Wp("AAA"), last = Wp("ZZZ"), star = Wp("STAR1");
            route.AddWaypoint(sid, FlightplanSection.SID);
            route.AddWaypoint(first, FlightplanSection.Origin); // after the origin: en route
            route.AddWaypoint(star, FlightplanSection.STAR);
            var enroute = route.GetEnrouteData();
            enroute.InsertWaypoint(last, first, 0);             // below its target, at the end
            var above = Wp("TOP");
            enroute.InsertWaypoint(above, first, -1);           // right above the first
            FlightplanWaypoint mid = Wp("MID"), replacement = Wp("NEW");
            enroute.InsertWaypoint(mid, first, 0);              // between two
            // The replacement takes mid's place and its en-route section.
            route.TryReplaceWaypointWith(mid, replacement);

            Assert.Equal(new[] { "OEJN", "SID1", "TOP", "AAA", "NEW", "ZZZ", "STAR1", "OERK" },
                route.GetCompleteRouteWaypoints().Select(w => w.GetWaypointRealName()));
            Assert.Equal(new[] { FlightplanSection.SID, FlightplanSection.Enroute, FlightplanSection.Enroute, FlightplanSection.STAR },
                new[] { sid, above, replacement, star }.Select(w => w.GetWaypointFlightplanSection()));
            // With origin, destination and waypoints the structure is valid; a new empty route is
            // not.
            Assert.True(route.ValidRouteStructure());
            Assert.False(new FlightplanRoute().ValidRouteStructure());
        }

        [Fact]
        public void RouteWithoutADestinationWaypointIsInvalidAndClearsWhole()
        {
            var route = new FlightplanRoute();
            Assert.Equal("", route.GetDestinationData().GetDataName());
            // Origin, destination and alternate each take an airport in one pass.
            foreach (var (data, icao) in new OriginFlightplanData[] { route.GetOriginData(), route.GetDestinationData(), route.GetAlternateFlightplanData() }.Zip(new[] { "OEJN", "OERK", "HECA" }))
                data.SetSelectedAirport(Airport(icao));
            // Dropping only the destination airport's waypoint makes the structure invalid.
            route.GetDestinationData().GetSelectedAirport().SetWaypoint(null);
            Assert.False(route.ValidRouteStructure());
            // ClearAllData leaves destination and alternate uninitialized as well.
            route.ClearAllData();
            Assert.False(route.GetDestinationData().IsInitialized() || route.GetAlternateFlightplanData().IsInitialized());
        }

        [Theory]
        [InlineData("JED", WaypointType.Vor)]
        [InlineData("OEJN", WaypointType.Airport)]
        [InlineData("ALDEN", WaypointType.Fix)]
        [InlineData("AB-C", WaypointType.Undefined)]
        public void WaypointTypedByItsNarrowestPatternElseInvalid(string name, WaypointType type)
        {
            // The bool agrees with the type found: a match gives true, Undefined gives false.
            Assert.Equal(type != WaypointType.Undefined, FlightplanWaypoint.CheckValidRegex(name, out WaypointType found));
            Assert.Equal(type, found);
        }

        [Fact]
        public void OnlyRemovableWaypointsErased()
        {
            var route = new FlightplanRoute();
            route.GetOriginData().SetSelectedAirport(Airport("OEJN"));
            var origin = route.GetOriginData().GetSelectedAirport().GetWaypoint();
            route.EraseWaypoint(origin);
            // The origin's waypoint stays first after the erase attempt.
            Assert.Same(origin, route.GetCompleteRouteWaypoints()[0]);

            FlightplanWaypoint fixedWp = Wp("KEEP", false), wp = Wp("GONE");
            // fixedWp was built with removable false, so only wp is erased and reset to Undefined.
            route.GetEnrouteData().SetEnrouteWaypoints(fixedWp, wp);
            route.GetEnrouteData().EraseWaypoint(fixedWp);
            route.GetEnrouteData().EraseWaypoint(wp);
            Assert.Equal(new[] { fixedWp }, route.GetEnrouteData().GetAllWaypoints());
            Assert.Equal(FlightplanSection.Undefined, wp.GetWaypointFlightplanSection());
        }
    }
}
