/*
 * Drives the FMC's flight-plan page through the shared Play helpers and checks both the printed
 * screen and the route model behind it. Fpln clears the FROM/TO entry and any pending deletion,
 * enters a departure/arrival pair on INIT A, puts en-route waypoints straight into the global
 * route, then opens F-PLN; most tests begin there. Route, Names, Screen and Title read the global
 * flight data and the printed screen afresh on each call, so every assertion sees the state the
 * preceding clicks left. The last two tests work on section objects and reader locking directly,
 * with little scene input.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Code.SOLNETIA_Code.Flight_Plan;
using Code.SOLNETIA_Code.FMC.FMC_Code.Core.Input__FMC_.Data__FMC_;
using Xunit;

namespace SOLNETIA.Tests
{
    /// <summary>The F-PLN page: route rows, adding and inserting waypoints, deleting, scrolling; the rules under them.</summary>
    public class FplnTests
    {
        /// <summary>
        /// Fetched through the global singleton on every call, so it always reflects the route as
        /// the latest click or Fpln left it.
        /// </summary>
        static FlightplanRoute Route => GlobalFlightData.Instance.GetFlightplanProfile().GetRoute();
        /// <summary>
        /// Names in route order, origin first and destination last, as the expected arrays below
        /// show.
        /// </summary>
        static string[] Names => Route.GetCompleteRouteWaypoints().Select(w => w.GetWaypointRealName()).ToArray();
        static string Screen() => Play.Screen();
        /// <summary>
        /// Index 2 of the printed lines is the page title row, read after runs of spaces are
        /// squeezed to one.
        /// </summary>
        static string Title() => Screen().Split('\n')[2];
        /// <summary>
        /// Every helper-made waypoint is a Fix; a waypoint typed through the FMC takes its type
        /// from lookup instead, as the JDW insert shows.
        /// </summary>
        static FlightplanWaypoint Wp(string name) => new FlightplanWaypoint(name, WaypointType.Fix);

        static void Type(string text) => Play.Type(text);

        /// <summary>The lit FMC with FROM/TO OEJN/OERK entered on INIT A, on F-PLN with the given waypoints en route.</summary>
        static void Fpln(params string[] enroute)
        {
            // Starts the game unpaced and waits a second before any clicks.
            Play.Main();
            // A deletion left armed by an earlier test would otherwise turn the first row click
            // into a delete.
            FMCDeletionSystem.ResetDeletionSystem();
            // The FROM/TO element is an asset shared across runs, so its value carries from one
            // test to the next unless put back.
            FMCDataElement fromTo = FMCDataRelay.GetFmcDataElement(FmclrButton.FmcFunc.SetDepartureArrival);
            fromTo.dataValue = fromTo.resetValue; // a new run of the game: the row shows no earlier entry
            Play.Run("click BRT\nclick INIT");
            Type("OEJN/OERK");
            // R1 takes the scratchpad into the FROM/TO row, which sets the origin and destination
            // the route rows show.
            Play.Run("click R1");
            // Added through the model rather than the keys; they land in the given order at the
            // end of the en-route section.
            foreach (string name in enroute) Route.AddWaypoint(Wp(name), FlightplanSection.Enroute);
            Play.Run("click F-PLN");
        }

        [Fact]
        public void RouteRowsShowOriginWaypointsAndDestinationFooterElseDashes()
        {
            Play.Main();
            Play.Run("click BRT\nclick F-PLN");
            // Six dashed rows, one for each row slot on the page.
            Assert.Equal(6, Regex.Matches(Screen(), @"\| ----- \|").Count);
            Assert.Contains("| NO F-PLN FOUND. |", Screen());

            Fpln();
            var wp = Wp("SUDAN");
            // Speed first, then altitude: they print as 230/12000 on SUDAN's row.
            wp.SetConstraints(230, 12000);
            Route.AddWaypoint(wp, FlightplanSection.Enroute);
            Play.Run("click F-PLN");
            // The origin shows the default 250/10000, a blank line follows, then SUDAN with its
            // own constraints; times are checked only as four digits and z.
            Assert.Matches(@"\| UTC SPD/ALT \|\n\| OEJN \d{4}z 250/10000 \|\n\| \|\n\| SUDAN \d{4}z 230/12000 \|", Screen());
            // The destination sits in the footer, not among the rows.
            Assert.Contains("| DEST TIME DIST EFOB |\n| OERK 1234z 00.0 00.0 |", Screen());
        }

        [Fact]
        public void TypedNameOnTheRowBelowAddsAUserWaypointInThatSection()
        {
            Fpln();
            // A SID waypoint makes the rows below the origin and below SID1 fall in different
            // sections.
            Route.GetDepartureProcedureData().AddWaypoint(Wp("SID1"));
            Play.Run("click F-PLN");
            Type("ABC");
            Play.Run("click L2");                       // below the origin: en route
            Assert.Equal("| SID1 <Fix DATA> 1/1 |", Title()); // the click then opens the pressed row's waypoint
            Play.Run("click F-PLN");
            Type("DEF");
            Play.Run("click L3");                       // below SID1: in the SID
            // ABC went en route after SID1 and DEF into the SID after SID1, so DEF comes ahead of
            // ABC.
            Assert.Equal(new[] { "OEJN", "SID1", "DEF", "ABC", "OERK" }, Names);
            var added = Route.GetCompleteRouteWaypoints()[2];
            // Typed names become User waypoints that carry the section of the row above.
            Assert.Equal((WaypointType.User, FlightplanSection.SID), (added.GetWaypointType(), added.GetWaypointFlightplanSection()));

            Play.Run("click F-PLN");
            Type("DEF");
            Play.Run("click L4");                       // the same name as the row above
            // A name equal to the row above is not added: the count stays five.
            Assert.Equal(5, Names.Length);
            Assert.Contains("| DEF |", Screen());
        }

        [Fact]
        public void WaypointRowOpensItsDataPageWhereAnIdentInsertsAfterIt()
        {
            Fpln("ABC");
            Play.Run("click L1");
            // L1 on an unscrolled page is the origin, an airport.
            Assert.Equal("| OEJN <Airport DATA> 1/1 |", Title());
            Type("JDW");
            // R3 on a data page inserts the scratchpad ident after that waypoint and goes back to
            // F-PLN.
            Play.Run("click R3");
            Assert.Equal("| F-PLN 1/1 |", Title());
            Assert.Equal(new[] { "OEJN", "JDW", "ABC", "OERK" }, Names);
            Assert.Matches(@"\| JDW \d{4}z 250/10000 \|", Screen());
            // Unlike the helper's Fix, the inserted ident carries a looked-up type.
            Assert.Equal(WaypointType.Vordme, Route.GetCompleteRouteWaypoints()[1].GetWaypointType());

            // L6 is the destination row.
            Play.Run("click L6");
            Assert.Equal("| OERK <Airport DATA> 1/1 |", Title());
            Type("OEMA");
            Play.Run("click R3");
            // The insert is refused with a message and the route keeps its four waypoints.
            Assert.Contains("| CANT INSERT AFTER DESTINATION. |", Screen());
            Assert.Equal(4, Names.Length);
        }

        [Fact]
        public void ClrThenRowDeletesTheWaypointButNotOriginOrDestination()
        {
            Fpln("ABC", "DEF");
            // CLR arms a deletion; the next row click removes that row's waypoint, ABC in L2 here.
            Play.Run("click CLR\nclick L2");
            Assert.Equal("| F-PLN 1/1 |", Title());       // not DEF's data page, though DEF moved up into the row
            Assert.Equal(new[] { "OEJN", "DEF", "OERK" }, Names);
            Assert.Matches(@"\| DEF \d{4}z", Screen());

            // The origin refuses deletion: the route stays at three.
            Play.Run("click CLR\nclick L1");
            Assert.Equal(3, Names.Length);
            Play.Run("click L2");                        // the refused deletion is over: the row opens its waypoint
            Assert.Equal("| DEF <Fix DATA> 1/1 |", Title());

            // The destination row refuses deletion as well, with the footer message.
            Play.Run("click F-PLN\nclick CLR\nclick CLR\nclick L6");
            Assert.Contains("| FOOTER DEL. ABORT |", Screen());
            Assert.Equal(3, Names.Length);
        }

        [Fact]
        public void APendingDeletionCancelledByAKeyLeavesTheRowsOpeningTheirPages()
        {
            Fpln("ABC");
            // The test expects L1 to open the origin's page after this sequence, so no deletion is
            // armed by then.
            Play.Run("click CLR\nclick A\nclick CLR\nclick L1");
            Assert.Equal("| OEJN <Airport DATA> 1/1 |", Title());
        }

        [Fact]
        public void ArrowsScrollARowAtATimeWithinTheListAndFplnGoesBackToTop()
        {
            Fpln("AAA", "BBB", "CCC", "DDD", "EEE");
            string Row(int n) => Screen().Split('\n')[2 + 2 * n].Split(' ')[1];
            // Seven entries, five en route: rows 1 to 5 show origin through DDD and row 6 the
            // destination.
            Assert.Equal(("OEJN", "DDD", "OERK"), (Row(1), Row(5), Row(6)));
            Play.Run("click DOWN");
            // One DOWN moves rows 1 to 5 on by one, AAA through EEE, while row 6 keeps the
            // destination.
            Assert.Equal(("AAA", "EEE", "OERK"), (Row(1), Row(5), Row(6)));
            Play.Run("click DOWN");                      // already at the last row
            Assert.Equal(("AAA", "EEE"), (Row(1), Row(5)));
            Play.Run("click UP\nclick UP");
            Assert.Contains("| UTC SPD/ALT |\n| OEJN", Screen());
            // Keyboard arrows scroll as the screen's arrow keys do.
            Play.Run("press DownArrow");
            Assert.Equal("AAA", Row(1));
            // UP then DOWN leave one row scrolled, which the F-PLN click undoes.
            Play.Run("press UpArrow\npress DownArrow\nclick F-PLN");
            Assert.Contains("| UTC SPD/ALT |\n| OEJN", Screen());
        }

        [Fact]
        public void ScrolledRowsOpenTheWaypointTheyShow()
        {
            Fpln("AAA", "BBB", "CCC", "DDD", "EEE");
            // After one DOWN, L1 shows AAA, so it opens AAA rather than the origin.
            Play.Run("click DOWN\nclick L1");
            Assert.Equal("| AAA <Fix DATA> 1/1 |", Title());
        }

        [Fact]
        public void ScrollBoundsFollowTheRouteLength()
        {
            Fpln("AAA", "BBB", "CCC", "DDD");
            var routing = FMCRoutingSystem.instance;
            Assert.Equal(0, routing.GetMaxScrollIndex());   // six rows: all on the page
            Play.Run("click DOWN");
            Assert.Contains("| UTC SPD/ALT |\n| OEJN", Screen());

            // Seven entries on six rows leave one row of scroll, as the two bounds before and
            // after show.
            Route.AddWaypoint(Wp("EEE"), FlightplanSection.Enroute);
            Assert.Equal(1, routing.GetMaxScrollIndex());
            Play.Run("click DOWN\nclick CLR\nclick L2"); // delete while scrolled: back within the shorter list
            Assert.Contains("| UTC SPD/ALT |\n| OEJN", Screen());
        }

        [Fact]
        public void ProcedureAndEnrouteSectionsInsertAroundTheirTargetAndErase()
        {
            // Section objects built bare, outside any route.
            var sid = new DepartureProcedureData();
            FlightplanWaypoint a = Wp("A"), b = Wp("B"), top = Wp("TOP"), end = Wp("END"), stray = Wp("STRAY");
            sid.InsertWaypoint(a, null);                 // no target: added
            sid.AddWaypoint(b);
            sid.InsertWaypoint(top, a, -1);              // above the first
            sid.InsertWaypoint(end, b, 0);               // after the last
            sid.InsertWaypoint(stray, Wp("NONE"), 0);    // a target elsewhere: refused
            // The offset picks the side of the target: -1 above it, 0 below it.
            Assert.Equal(new[] { top, a, b, end }, sid.GetAllWaypoints());
            // Joining the SID sets the waypoint's section.
            Assert.Equal(FlightplanSection.SID, top.GetWaypointFlightplanSection());
            sid.EraseWaypoint(a);
            // Both calls take a waypoint out; b, removed, goes back to Undefined.
            sid.TryRemoveWaypoint(b);
            Assert.Equal(new[] { top, end }, sid.GetAllWaypoints());
            Assert.Equal(FlightplanSection.Undefined, b.GetWaypointFlightplanSection());

            var star = new ArrivalProcedureData();
            // stray, refused by the SID, is still free to join the STAR.
            star.AddWaypoint(stray);
            Assert.Equal(FlightplanSection.STAR, stray.GetWaypointFlightplanSection());

            var enroute = new EnrouteData();
            enroute.InsertWaypoint(a, null);
            enroute.InsertWaypoint(b, stray, 0);         // not en route: refused
            Assert.Equal(new[] { a }, enroute.GetAllWaypoints());
        }

        [Fact]
        public void ReadersLockedByRoutingHoldOnFplnOnly()
        {
            Fpln("ABC");
            // The reader behind row L3, locked by hand rather than by the page.
            var reader = FMCScreenRenderer.Instance.GetButtonUIReader(FmclrButton.FmclrSide.L3);
            FMCRoutingSystem.instance.LockReader(reader);
            reader.SetSubText("X");
            reader.SetMainText("Y");
            // While locked, the set calls are ignored: the sub text stays empty and the main text
            // a single space.
            Assert.Equal(("", " "), (reader.GetSubText(), reader.GetMainText()));
            // The reader can't free itself while routing holds it.
            Assert.False(reader.TryUnlockReader());
            Assert.Equal(new[] { reader }, FMCRoutingSystem.instance.GetLockedReaders());

            Play.Run("click INIT");                       // off F-PLN the routing system lets its readers go
            Assert.True(reader.TryUnlockReader());
            Assert.Empty(FMCRoutingSystem.instance.GetLockedReaders());
        }
    }
}
