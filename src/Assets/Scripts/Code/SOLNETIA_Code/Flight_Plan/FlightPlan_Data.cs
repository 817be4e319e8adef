/*
 * Holds an editable flight plan split into sections and turns it into one ordered list of
 * waypoints for checking and display. FlightplanRoute owns one object per section (origin,
 * destination, alternate, SID, enroute, STAR) plus a company route, and joins origin airport, SID,
 * enroute, STAR and destination into a single array. FlightplanWaypoint carries a name, type,
 * section tag, removability flag and speed/altitude constraints, and a static regex table sorts
 * typed identifiers into waypoint types. The section classes stamp their section onto a waypoint
 * when they add, insert, replace or report it. Route-level replace reads that stamp, while
 * route-level erase searches the sections in a fixed order. FrequencyData formats a two-part
 * number, and StructuredRouteArgs carries a route split by phase that also has an approach
 * segment.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using System.Linq;
using System;
using TMPro;

namespace Code.SOLNETIA_Code.Flight_Plan
{
    /// <summary>
    /// Root of the flight plan: every section object is created when the route is created, so the
    /// getters below return live, shared instances that callers change directly.
    /// </summary>
    public class FlightplanRoute
    {
        /// <summary>
        /// Origin, destination and alternate each hold a single airport selection, while SID,
        /// enroute and STAR each hold an ordered list of waypoints.
        /// </summary>
        private OriginFlightplanData _originFlightplanData = new OriginFlightplanData();
        private DestinationFlightplanData _destinationFlightplanData = new DestinationFlightplanData();
        private AlternateFlightplanData _alternateFlightplanData = new AlternateFlightplanData();
        private DepartureProcedureData _departureProcedureData = new DepartureProcedureData();
        private EnrouteData _enrouteData = new EnrouteData();
        private ArrivalProcedureData _arrivalProcedureData = new ArrivalProcedureData();
        private CompanyRoute _companyRoute = new CompanyRoute();

        public OriginFlightplanData GetOriginData() => _originFlightplanData;
        public DestinationFlightplanData GetDestinationData() => _destinationFlightplanData;
        public AlternateFlightplanData GetAlternateFlightplanData() => _alternateFlightplanData;
        public DepartureProcedureData GetDepartureProcedureData() => _departureProcedureData;
        public EnrouteData GetEnrouteData() => _enrouteData;
        public ArrivalProcedureData GetArrivalProcedureData() => _arrivalProcedureData;
        public CompanyRoute GetCompanyRoute() => _companyRoute;
        /// <summary>
        /// Replaces the company route object as given; BuildCoRoute is the path that builds a fresh
        /// one from the selected airports.
        /// </summary>
        public void SetCompanyRoute(CompanyRoute corte)
        {
            _companyRoute = corte;
        }

        /// <summary>
        /// Discards any earlier company route and builds its identifier from the origin and
        /// destination airport data; both selections must already hold an airport.
        /// </summary>
        public void BuildCoRoute()
        {
            _companyRoute = new CompanyRoute();
            _companyRoute.SetCoRouteID(_originFlightplanData.GetSelectedAirport().GetAirportJS(),_destinationFlightplanData.GetSelectedAirport().GetAirportJS(),0);
        }
        
        /// <summary>
        /// Rebuilds the full route array to look for null entries, which appear once an airport
        /// selection's waypoint has been erased.
        /// </summary>
        private bool WaypointsHasNull()
        {
            FlightplanWaypoint[] wps = GetCompleteRouteWaypoints();
            foreach(FlightplanWaypoint wp in wps)
            {
                if (wp == null)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Order is origin airport, SID, enroute, STAR, destination airport; the alternate is left
        /// out. For example, 2 SID, 3 enroute and 1 STAR waypoints give an array of 8.
        /// </summary>
        public FlightplanWaypoint[] GetCompleteRouteWaypoints()
        {
            List<FlightplanWaypoint> routeWaypoints = new List<FlightplanWaypoint>();

            routeWaypoints.Add(GetOriginData().GetSelectedAirport().GetWaypoint());

            FlightplanWaypoint[] sidWaypoints = GetDepartureProcedureData().GetAllWaypoints();
            routeWaypoints.AddRange(sidWaypoints);
            Debug.Log($"Added {sidWaypoints.Length} SID waypoints.");

            FlightplanWaypoint[] enrouteWaypoints = GetEnrouteData().GetAllWaypoints();
            routeWaypoints.AddRange(enrouteWaypoints);
            Debug.Log($"Added {enrouteWaypoints.Length} enroute waypoints.");

            FlightplanWaypoint[] starWaypoints = GetArrivalProcedureData().GetAllWaypoints();
            routeWaypoints.AddRange(starWaypoints);
            Debug.Log($"Added {starWaypoints.Length} STAR waypoints.");

            routeWaypoints.Add(GetDestinationData().GetSelectedAirport().GetWaypoint());

            return routeWaypoints.ToArray();
        }

        /// <summary>
        /// Static, so subscribers hear erasures from every route instance; it fires only after a
        /// waypoint has actually been removed.
        /// </summary>
        public static event Action<FlightplanWaypoint> OnFlightplanWaypointErased;
        /// <summary>
        /// Sections are searched in the listed order, and the first one that contains the waypoint
        /// ends the search, whether or not the erase succeeds.
        /// </summary>
        public void EraseWaypoint(FlightplanWaypoint WP_TO_ERASE)
        {
            List<IFlightplanData> dataSets = new List<IFlightplanData> {
                GetOriginData(),
                GetDestinationData(),
                GetAlternateFlightplanData(),
                GetDepartureProcedureData(),
                GetArrivalProcedureData(),
                GetEnrouteData()
            };

            Debug.Log($"Searching for Waypoint: {WP_TO_ERASE.GetWaypointRealName()} to erase...");

            // The origin and destination GetAllWaypoints calls also restamp their airport
            // waypoint's section each time they run.
            foreach (var dataset in dataSets)
            {
                FlightplanWaypoint[] wps = dataset.GetAllWaypoints();
                if (wps.Contains(WP_TO_ERASE))
                {
                    Debug.Log($"Found Waypoint: {WP_TO_ERASE.GetWaypointRealName()} in section: {dataset.GetFlightplanSection()}.");
                    // SetSelectedAirport marks origin and destination airport waypoints as
                    // non-removable, so those airport waypoints land in the error branch instead
                    // of being erased.
                    if (WP_TO_ERASE.IsRemovable()) {
                        dataset.EraseWaypoint(WP_TO_ERASE);
                        // The FMC page is refreshed before listeners are told, so the screen
                        // already shows the shorter route when the event handlers run.
                        FMCController.Instance.RefreshFMCPage();
                        OnFlightplanWaypointErased?.Invoke(WP_TO_ERASE);
                        Debug.Log($"Erased Waypoint: {WP_TO_ERASE.GetWaypointRealName()} from waypoints.");
                        break;
                    } else {
                        Debug.LogError($"Unable to Erase Non-Rem. Waypoint: {WP_TO_ERASE.GetWaypointRealName()} from waypoints.");
                        break;
                    }
                }
            }
            Debug.Log("Waypoint Erase operation has concluded.");
        }
        /// <summary>
        /// Dispatches on the section stamp of the target, not on a search. A target stamped Origin,
        /// Destination or Undefined is silently ignored, and nothing is logged.
        /// </summary>
        public void TryReplaceWaypointWith(FlightplanWaypoint target, FlightplanWaypoint replacement)
        {
            if(target == null) return;
            if(replacement == null) return;
            bool FOUND = false;
            // The replacement takes the target's index in that section's list and gets that
            // section's stamp; the target keeps its old stamp.
            switch(target.GetWaypointFlightplanSection())
            {
                case FlightplanSection.SID: {
                    GetDepartureProcedureData().ReplaceWaypoint(target, replacement);
                    FOUND = true;
                } break;
                case FlightplanSection.Enroute: {
                    GetEnrouteData().ReplaceWaypoint(target, replacement);
                    FOUND = true;
                    break;
                }
                case FlightplanSection.STAR:
                {
                    GetArrivalProcedureData().ReplaceWaypoint(target, replacement);
                    FOUND = true;
                    break;
                }
                   
            }
            if(FOUND) {
                Debug.Log($"Replaced {target.GetWaypointRealName()} with {replacement.GetWaypointRealName()} / Section: {replacement.GetWaypointFlightplanSection()}");
            }
        }

        /// <summary>
        /// Origin requests go into the enroute list. Destination and any other section are ignored
        /// without a log.
        /// </summary>
        public void AddWaypoint(FlightplanWaypoint wpx, FlightplanSection section) {
            switch(section) {
                case FlightplanSection.Origin: GetEnrouteData().AddWaypoint(wpx);
                    break;
                case FlightplanSection.SID: GetDepartureProcedureData().AddWaypoint(wpx);
                    break;
                case FlightplanSection.Enroute: GetEnrouteData().AddWaypoint(wpx);
                    break;
                case FlightplanSection.STAR: GetArrivalProcedureData().AddWaypoint(wpx);
                    break;
            }
        }

        /// <summary>
        /// A route is valid when an origin airport is loaded, the joined route has at least two
        /// entries, and its first and last entries are airports.
        /// </summary>
        public bool ValidRouteStructure() {
            if(GetOriginData().IsInitialized()) {
                var waypoints = GetCompleteRouteWaypoints();
                Debug.Log($"VRS 0 :: {waypoints[0]?.GetWaypointRealName()}");
                Debug.Log($"VRS ^1 :: {waypoints[waypoints.Length-1]?.GetWaypointRealName()}");
                if(waypoints.Length == 0) return false;
                bool MINIMUM_WAYPOINTS = waypoints.Length >= 2;
                if(!MINIMUM_WAYPOINTS) return false;

                // With exactly two entries, both are the airport endpoints, so a null means an
                // airport selection lost its waypoint.
                if (waypoints.Length == 2 && WaypointsHasNull())
                {
                    Debug.LogError("Waypoints has only 2 elements and one of them is NULL. returning INVALID route bool.");
                    return false;
                }
                // The null-conditional makes a null endpoint compare unequal to Airport, which
                // gives false instead of throwing. Example: origin and destination airports with
                // no procedures give two Airport entries, which is valid.
                bool ORIGIN_IS_AIRPORT = waypoints[0]?.GetWaypointType() == WaypointType.Airport;
                bool DESTINATION_IS_AIRPORT = waypoints[waypoints.Length-1]?.GetWaypointType() == WaypointType.Airport;
                bool AIRPORT_BASED = ORIGIN_IS_AIRPORT && DESTINATION_IS_AIRPORT;
                Debug.Log($"Valid route structure: {AIRPORT_BASED}");
                return AIRPORT_BASED;
            } else {
                Debug.LogError("Invalid route structure.");
                return false;
            }
        }

        /// <summary>
        /// Tests only that the selection objects exist, not that an airport is loaded into them;
        /// IsInitialized is the check for a loaded airport.
        /// </summary>
        public bool DirectRouteCreationPossible() {
            bool ORIGIN_VALID = _originFlightplanData.GetSelectedAirport() != null;
            bool DESTINATION_VALID = _destinationFlightplanData.GetSelectedAirport() != null;
            return ORIGIN_VALID && DESTINATION_VALID;
    
        }

        /// <summary>
        /// Resets every section; the company route is left as it is.
        /// </summary>
        public void ClearAllData() {
            GetOriginData().ClearAllData();
            GetDestinationData().ClearAllData();
            GetAlternateFlightplanData().ClearAllData();
            GetDepartureProcedureData().ClearAllData();
            GetArrivalProcedureData().ClearAllData();
            GetEnrouteData().ClearAllData();
        }

    }

    /// <summary>
    /// One entry in the plan. Its section stamp is written by the section containers, and its type
    /// decides the display text and the regex used for it.
    /// </summary>
    public class FlightplanWaypoint
    {
        private FMCDataJS _source = null;
        /// <summary>
        /// Builds the name and type from the data source: an airport uses its ident, a runway uses
        /// he_ident, and any other source gets an empty name and Undefined type.
        /// </summary>
        public FlightplanWaypoint(FMCDataJS dataset, bool removable = true)
        {
            string wpName = "";
            WaypointType type = WaypointType.Undefined;

            if(dataset is AirportJSON airportJS) {
                wpName = airportJS.ident;
                type = WaypointType.Airport;
            } else if(dataset is RunwayJS runwayJS) {
                wpName = runwayJS.he_ident;
                type = WaypointType.Runway;
            }

            WaypointName = wpName;
            WaypointType = type;
            _removable = removable;
            _source = dataset;
        }
        /// <summary>
        /// Builds a waypoint from a typed name with no backing data, so GetDataSource returns null.
        /// </summary>
        public FlightplanWaypoint(string name,  WaypointType type, bool removable = true)
        {
            WaypointName = name;
            WaypointType = type;
            _removable = removable;
            _source = null;
        }
        public FMCDataJS GetDataSource() => _source;
        public void SetWaypointName(string _name) => WaypointName = _name;
        /// <summary>
        /// Both constructors assign this name, so the initializer value never survives
        /// construction.
        /// </summary>
        private string WaypointName = "WP1";

        private bool _removable = true;
        public bool IsRemovable() => _removable;

        public void SetRemovable(bool removable)
        {
            _removable = removable;
            Debug.Log($"Set removable to [{_removable}] for {GetWaypointRealName()}.");
        }


        private string waypointTitle = " ";

        /// <summary>
        /// Stays Undefined until a section container adds, inserts or replaces it. Only
        /// TryRemoveWaypoint and enroute erase reset it afterwards.
        /// </summary>
        private FlightplanSection _waypointSection = FlightplanSection.Undefined;
        public string GetWaypointTitle() => waypointTitle;
        public void SetWaypointTitle(string _title) => waypointTitle = _title;
        public FlightplanSection GetWaypointFlightplanSection() => _waypointSection;
        public void SetWaypointFlightplanSection(FlightplanSection sect)
        {
            _waypointSection = sect;
            Debug.Log($"Set waypoint section of {GetWaypointRealName()} to: {_waypointSection}");
        }

        /// <summary>
        /// Uppercased once at type initialisation, so the four leading spaces stay part of the text
        /// that CheckDiscontinuityLine compares against.
        /// </summary>
        private static string _discontinuityLine = "    --- F-PLN Discontinuity ---".ToUpper();
        public static string GetDiscontinuityString() => _discontinuityLine;

        /// <summary>
        /// After ConvertToDiscontinuity, display code gets the discontinuity banner, while
        /// GetWaypointRealName still returns the stored name for lookups and logs.
        /// </summary>
        public string GetWaypointDisplayName()
        {
            if(IsDiscontinuity()) 
            {
                return _discontinuityLine;
            }
            else return WaypointName;
        }

        public string GetWaypointRealName() => WaypointName;

        private FMCScreenUIElement _linkedReader = null;
        public FMCScreenUIElement GetLinkedReader() => _linkedReader;
        public void SetFMCReader(FMCScreenUIElement _rdr) => _linkedReader = _rdr;

        private WaypointType WaypointType = WaypointType.Undefined;
        public WaypointType GetWaypointType() => WaypointType;

        /// <summary>
        /// Constraints default to 250 and 10000, so a new waypoint's constraint string reads
        /// "250/10000".
        /// </summary>
        private int _speedConstraint = 250;
        public int GetSpeedConstraint() => _speedConstraint;
        public void SetSpeedConstraint(int value) => _speedConstraint = value;
        private int _altitudeConstraint = 10000;
        public int GetAltitudeConstraint() => _altitudeConstraint;
        public void SetAltitudeConstraint(int value) => _altitudeConstraint = value;
        public void SetConstraints(int speed, int alt) {
            SetSpeedConstraint(speed);
            SetAltitudeConstraint(alt);
        }
        public void GetConstraints(out int speed, out int alt) {
            speed = _speedConstraint;
            alt = _altitudeConstraint;
        }
        public string GetConstraintString() => $"{GetSpeedConstraint()}/{GetAltitudeConstraint()}";
        
        /// <summary>
        /// Only the type changes to discontinuity; name, section and removability stay the same,
        /// and the constraint string becomes "0/0".
        /// </summary>
        public void ConvertToDiscontinuity() {
            WaypointType = WaypointType.discontinuity;
            _speedConstraint = 0;
            _altitudeConstraint = 0;
            Debug.Log($"Converted {GetWaypointRealName()} to Discontinuity");
        }
        public bool IsDiscontinuity() => WaypointType == WaypointType.discontinuity;

        /// <summary>
        /// Comparison ignores case but keeps spacing exactly, and line must not be null because
        /// ToLower is called on it.
        /// </summary>
        public static bool CheckDiscontinuityLine(string line) => line.ToLower() == GetDiscontinuityString().ToLower();

        /// <summary>
        /// Types missing from the map, such as discontinuity, fall back to the Undefined pattern,
        /// which accepts any text.
        /// </summary>
        public string GetRegexForWaypointType() => WaypointTypeRegexMap.GetValueOrDefault(WaypointType, WaypointTypeRegexMap[WaypointType.Undefined]);
        /// <summary>
        /// Patterns are anchored and case-sensitive (uppercase letters only), and several overlap:
        /// a three-letter ident like ABC matches the Vor, Vordme, Vortac, Ndb, Fix, Intersection,
        /// Rnav and Custom entries.
        /// </summary>
        public static readonly Dictionary<WaypointType, string> WaypointTypeRegexMap = new Dictionary<WaypointType, string>
        {
            { WaypointType.Vor, @"^[A-Z]{3}$" },
            { WaypointType.Vordme, @"^[A-Z]{3}$" },
            { WaypointType.Vortac, @"^[A-Z]{3}$" },
            { WaypointType.Ndb, @"^[A-Z]{1,3}$" },
            { WaypointType.Airport, @"^[A-Z]{4}$" },
            { WaypointType.Runway, @"^(RWY)?[0-9]{2}[LCR]?$" },
            { WaypointType.Fix, @"^[A-Z0-9]{2,5}$" },
            { WaypointType.Intersection, @"^[A-Z0-9]{2,5}$" },
            { WaypointType.Rnav, @"^[A-Z0-9]{2,12}$" },
            { WaypointType.Custom, @"^[A-Z0-9]{1,12}$" },
            { WaypointType.Undefined, ".*" },
            { WaypointType.User, ".*" }
        };

        /// <summary>
        /// Overload that keeps only the success flag.
        /// </summary>
        public static bool CheckValidRegex(string input) => CheckValidRegex(input, out WaypointType WP_TYPE);
        
        
        /// <summary>
        /// Reports just the type of the first matching map entry.
        /// </summary>
        public static bool CheckValidRegex(string input, out WaypointType WP_TYPE) {
            bool success = CheckValidRegex(input, out KeyValuePair<WaypointType, string> OUTPUT_KVP);
            WP_TYPE = OUTPUT_KVP.Key;
            return success;
        }
        /// <summary>
        /// Returns the first entry, in dictionary enumeration order, whose pattern matches.
        /// Lowercase input such as "abc" matches none of the uppercase-only patterns and returns
        /// false.
        /// </summary>
        public static bool CheckValidRegex(string input, out KeyValuePair<WaypointType, string> OUTPUT_KVP)
        {
            
            foreach (var kvp in WaypointTypeRegexMap)
            {
                string regex = kvp.Value;
                bool isMatch = regex != ".*" && Regex.IsMatch(input, regex); // a catch-all pattern validates nothing
                if (isMatch)
                {
                    OUTPUT_KVP = kvp;
                    return true;
                }
            }
            // On failure the out value is a default pair, so its Key is the enum's default value
            // and not a looked-up type.
            OUTPUT_KVP = new KeyValuePair<WaypointType, string>();
            return false;
        }
        
        /// <summary>
        /// Unlike CheckValidRegex, this keeps the catch-all patterns, so any non-null string
        /// returns at least Undefined and User in addition to any specific types that match.
        /// </summary>
        public static WaypointType[] GetWaypointTypesForString(string input)
        {
            List<WaypointType> wpTypes = new List<WaypointType>();
            foreach (var kvp in WaypointTypeRegexMap)
            {
                string regex = kvp.Value;
                bool isMatch = Regex.IsMatch(input, regex);
                if(isMatch)
                    wpTypes.Add(kvp.Key);
            }
            bool HasWP = wpTypes.Count > 0;
            if(!HasWP) return new WaypointType[1];
            else if(HasWP)
            {
                return wpTypes.ToArray();
            } 
            return new WaypointType[1];
        }
        
        /// <summary>
        /// Takes element 0 of the list, which is the first match in dictionary enumeration order,
        /// so it depends on the map's order when several types match.
        /// </summary>
        public static WaypointType GetFirstWaypointTypeForString(string input) {
            return GetWaypointTypesForString(input)[0];
        }
        
        /// <summary>
        /// Static and shared by all routes and screens; it stays null until the first
        /// SetLastInteractedWaypoint call.
        /// </summary>
        public static FlightplanWaypoint GetLastInteractedWaypoint() {
            return _lastClickedWaypoint;
        }
        /// <summary>
        /// wpt must not be null, because the log line reads its name.
        /// </summary>
        public static void SetLastInteractedWaypoint(FlightplanWaypoint wpt) {
            _lastClickedWaypoint = wpt;
            Debug.Log($"Set last-interacted waypoint to: {_lastClickedWaypoint.GetWaypointRealName()}");
        }
        private static FlightplanWaypoint _lastClickedWaypoint;
    }

    /// <summary>
    /// Behaves like a destination in every way, including reporting the Destination section, since
    /// it overrides nothing.
    /// </summary>
    public class AlternateFlightplanData : DestinationFlightplanData
    {
    }

    /// <summary>
    /// Reuses the SID list logic; only the section stamp becomes STAR.
    /// </summary>
    public class ArrivalProcedureData : DepartureProcedureData
    {
        public override FlightplanSection GetFlightplanSection() => FlightplanSection.STAR;
    }

    /// <summary>
    /// Ordered list of procedure waypoints. Every add, insert, replace and bulk set stamps the
    /// waypoint with this container's section.
    /// </summary>
    public class DepartureProcedureData : IFlightplanData 
    {
        private List<FlightplanWaypoint> _waypoints = new List<FlightplanWaypoint>();
        public void AddWaypoint(FlightplanWaypoint waypoint) {
            _waypoints.Add(waypoint);
            waypoint.SetWaypointFlightplanSection(GetFlightplanSection());
        }
        /// <summary>
        /// Places waypoint after the anchor, shifted by offset. Without an anchor, or with an empty
        /// list, it appends; if the anchor is missing from the list it logs and adds nothing.
        /// </summary>
        public void InsertWaypoint(FlightplanWaypoint waypoint, FlightplanWaypoint indexOfWaypoint, int offset = 0) {
            if(_waypoints.Count == 0 || indexOfWaypoint == null) {
                AddWaypoint(waypoint);
                Debug.LogWarning("InsertWaypoint failed due to null or zero waypoints length. Adding waypoint normally.");
            } else {
                if(!_waypoints.Contains(indexOfWaypoint)) {
                    Debug.LogError($"SID does NOT contain {indexOfWaypoint.GetWaypointRealName()} to insert at.");
                    return;
                }
                // Example with [A,B,C] and anchor B: offset 0 gives 2, so [A,B,X,C]; offset -2
                // gives 0, so X goes first; offset -5 gives -3, so X is prepended; offset 1 or
                // more reaches 3 or beyond, so X is appended.
                int newIndex = _waypoints.IndexOf(indexOfWaypoint) + 1 + offset;
                if(newIndex < _waypoints.Count) {
                    if(newIndex < 0) {
                        List<FlightplanWaypoint> newWaypoints = new List<FlightplanWaypoint> { waypoint };
                        newWaypoints.AddRange(_waypoints);
                        _waypoints = newWaypoints;
                    } else {
                        _waypoints.Insert(newIndex, waypoint);
                    }
                } else {
                    AddWaypoint(waypoint);
                }
                waypoint.SetWaypointFlightplanSection(GetFlightplanSection());
            }
        }
        /// <summary>
        /// Removes the waypoint and clears its section stamp, unlike EraseWaypoint below, which
        /// leaves the stamp as it was.
        /// </summary>
        public void TryRemoveWaypoint(FlightplanWaypoint waypoint) {
            if(_waypoints.Contains(waypoint)) {
                _waypoints.Remove(waypoint);
                waypoint.SetWaypointFlightplanSection(FlightplanSection.Undefined);
            }
        }
        /// <summary>
        /// Replaces the whole list. Waypoints from the old list keep their old section stamps.
        /// </summary>
        public void SetWaypoints(params FlightplanWaypoint[] waypoints) {
            _waypoints = new List<FlightplanWaypoint>();
            foreach(var wp in waypoints) {
                AddWaypoint(wp);
            }
        }

        public virtual FlightplanSection GetFlightplanSection() => FlightplanSection.SID;
        public FlightplanWaypoint[] GetAllWaypoints() {
            return _waypoints.ToArray();
        }
        public void ClearAllData() {
            _waypoints.Clear();
        }

        /// <summary>
        /// Removes the first matching reference without checking IsRemovable;
        /// FlightplanRoute.EraseWaypoint makes that check before calling here.
        /// </summary>
        public void EraseWaypoint(FlightplanWaypoint wp) {
            if(_waypoints.Contains(wp)) {
                _waypoints.Remove(wp);
                _waypoints.TrimExcess();
                Debug.Log($"Erased {wp.GetWaypointRealName()} from {GetFlightplanSection().ToString()}.");
            }
        }

        public bool HasWaypoint(FlightplanWaypoint wp) {
            return GetAllWaypoints().Contains(wp);
        }

        /// <summary>
        /// Swaps the replacement into the target's slot, keeping the list order; nothing happens if
        /// the target is absent.
        /// </summary>
        public void ReplaceWaypoint(FlightplanWaypoint target, FlightplanWaypoint replacement) {
            if(GetAllWaypoints().Contains(target)) {
                int index = _waypoints.IndexOf(target);
                _waypoints[index] = replacement;
                replacement.SetWaypointFlightplanSection(GetFlightplanSection());
            }
        }
    }
    /// <summary>
    /// Same single-airport storage as the origin; only the section stamp becomes Destination.
    /// </summary>
    public class DestinationFlightplanData : OriginFlightplanData
    {
        public override FlightplanSection GetFlightplanSection() => FlightplanSection.Destination;
    }

    /// <summary>
    /// Ordered enroute list with the same insert and replace rules as the procedure lists, but its
    /// erase checks removability itself.
    /// </summary>
    public class EnrouteData : IFlightplanData 
    {
        private List<FlightplanWaypoint> _enrouteWaypoints = new List<FlightplanWaypoint>();
        public void SetEnrouteWaypoints(params FlightplanWaypoint[] waypoints) {
            _enrouteWaypoints = new List<FlightplanWaypoint>();
            foreach(var wp in waypoints) {
                AddWaypoint(wp);
            }
        }
        public void AddWaypoint(FlightplanWaypoint waypoint) {
            _enrouteWaypoints.Add(waypoint);
            waypoint.SetWaypointFlightplanSection(GetFlightplanSection());
        }
        /// <summary>
        /// Same index rule as the procedure insert: the position is the anchor's index plus one
        /// plus offset, a negative result prepends, and a result at or past the end appends.
        /// </summary>
        public void InsertWaypoint(FlightplanWaypoint waypoint, FlightplanWaypoint indexOfWaypoint, int offset = 0) {
            if(_enrouteWaypoints.Count == 0 || indexOfWaypoint == null) {
                AddWaypoint(waypoint);
                Debug.LogWarning("InsertWaypoint failed due to null or zero waypoints length. Adding waypoint normally.");
            } else {
                if(!_enrouteWaypoints.Contains(indexOfWaypoint)) {
                    Debug.LogError($"SID does NOT contain {indexOfWaypoint} to insert at.");
                    return;
                }
                int newIndex = _enrouteWaypoints.IndexOf(indexOfWaypoint) + 1 + offset;
                if(newIndex < _enrouteWaypoints.Count) {
                    if(newIndex < 0) {
                        List<FlightplanWaypoint> newWaypoints = new List<FlightplanWaypoint> { waypoint };
                        newWaypoints.AddRange(_enrouteWaypoints);
                        _enrouteWaypoints = newWaypoints;
                    } else {
                        _enrouteWaypoints.Insert(newIndex, waypoint);
                    }
                } else {
                    AddWaypoint(waypoint);
                }
                waypoint.SetWaypointFlightplanSection(GetFlightplanSection());
            }
        }

        public void ReplaceWaypoint(FlightplanWaypoint target, FlightplanWaypoint replacement) {
            if(GetAllWaypoints().Contains(target)) {
                int index = _enrouteWaypoints.IndexOf(target);
                _enrouteWaypoints[index] = replacement;
                replacement.SetWaypointFlightplanSection(GetFlightplanSection());
            }
        }

        /// <summary>
        /// Rejects null and non-removable waypoints with an error log, then removes the waypoint
        /// and resets its section stamp to Undefined.
        /// </summary>
        public void EraseWaypoint(FlightplanWaypoint waypoint) {
            if(waypoint == null) {
                Debug.LogError("Can not erase NULL waypoint [???].");
                return;
            }
            if(!waypoint.IsRemovable()) {
                Debug.LogError($"Can not erase non-removable waypoint [{waypoint.GetWaypointRealName()}].");
                return;
            }
            // Works on a copied array and then swaps the new list in, so the stored list is
            // replaced instead of changed in place.
            FlightplanWaypoint[] wpxs = GetAllWaypoints();
            if(wpxs.Contains(waypoint)) {
                var curWps = wpxs.ToList();
                curWps.Remove(waypoint);
                curWps.TrimExcess();
                _enrouteWaypoints = curWps;
                waypoint.SetWaypointFlightplanSection(FlightplanSection.Undefined);
            }
        }

        public FlightplanSection GetFlightplanSection() => FlightplanSection.Enroute;
        /// <summary>
        /// Returns a copy, so changing the array does not change the route; each call also writes a
        /// log line, HasWaypoint calls included.
        /// </summary>
        public FlightplanWaypoint[] GetAllWaypoints() {
            var wps = _enrouteWaypoints.ToArray();
            Debug.Log($"Retrieved {_enrouteWaypoints.Count} enroute waypoints.");
            return wps;
        }
        public void ClearAllData() {
            Debug.Log($"Cleared {_enrouteWaypoints.Count} enroute waypoints.");
            _enrouteWaypoints.Clear();
        }

        public bool HasWaypoint(FlightplanWaypoint wp) {
            return GetAllWaypoints().Contains(wp);
        }
    }

    /// <summary>
    /// Formats a two-part number as primary, separator, secondary. For example (118, 5) gives
    /// "118.5", or "[118.5]" with includePrefixAndSuffix; the secondary part is not zero-padded.
    /// </summary>
    public class FrequencyData {
        private int _primaryDigits = 0;
        private int _secondaryDigits = 0;
        private char _separator = '.';
        public bool includePrefixAndSuffix = false;
        private char _prefix = '[';
        private char _suffix = ']';
        public FrequencyData(int primaryDigits, int secondaryDigits) {
            this._primaryDigits = primaryDigits;
            this._secondaryDigits = secondaryDigits;
        }
        /// <summary>
        /// Each part goes through int.ToString, so leading zeros in the secondary digits are lost:
        /// (118, 05) and (118, 5) both give "118.5".
        /// </summary>
        private string GetConstructedFrequency() {
            return _primaryDigits.ToString() + _separator.ToString() + _secondaryDigits.ToString();
        }
        public string GetFrequencyAsString() {
            return GetPrefix() + GetConstructedFrequency() + GetSuffix();
        }
        public void SetSeparator(char separator) {
            this._separator = separator;
        }
        private string GetPrefix() {
            return includePrefixAndSuffix ? _prefix.ToString() : string.Empty;
        }
        private string GetSuffix() {
            return includePrefixAndSuffix ? _suffix.ToString() : string.Empty;
        }
        public int GetPrimaryDigits() => _primaryDigits;
        public int GetSecondaryDigits() => _secondaryDigits;
    }
    
    

    /// <summary>
    /// Wraps one AirportSelection; its waypoint is the only entry this section reports, and
    /// Destination and Alternate reuse this behaviour.
    /// </summary>
    public class OriginFlightplanData : IFlightplanData
    {
        /// <summary>
        /// Starts with an empty selection so the getters are never null; IsInitialized then reports
        /// false until an airport is loaded.
        /// </summary>
        private AirportSelection _selectedAirport = new AirportSelection(null);
        public bool IsInitialized() => GetSelectedAirport().GetAirportJS() != null;
        public AirportSelection GetSelectedAirport() {
            return _selectedAirport;
        }
        /// <summary>
        /// Returns the airport ident, or an empty string when no airport is loaded.
        /// </summary>
        public string GetDataName() {
            string airportId = GetSelectedAirport().GetAirportJS()?.ident;
            return airportId == null ? "" : airportId;
        }
        /// <summary>
        /// After loading the airport, pins its waypoint as non-removable and stamps this section,
        /// so route-level erase refuses it.
        /// </summary>
        public void SetSelectedAirport(AirportJSON airport) {
            _selectedAirport.SetAirport(airport);
            _selectedAirport.GetWaypoint().SetRemovable(false);
            _selectedAirport.GetWaypoint().SetWaypointFlightplanSection(GetFlightplanSection());
            Debug.Log($"ODD: Departure Airport: {_selectedAirport.GetAirportJS().ident}");
        }
        /// <summary>
        /// Swaps in a whole selection without touching removability; the section is stamped later,
        /// whenever GetAllWaypoints runs.
        /// </summary>
        public void SetSelectedAirport(AirportSelection sel) {
            _selectedAirport = sel;
            Debug.Log($"Updated Departure airport selection.");
        }
        public virtual FlightplanSection GetFlightplanSection() => FlightplanSection.Origin;

        /// <summary>
        /// Stamps the section on every call, so reading the origin or destination also corrects the
        /// airport waypoint's section.
        /// </summary>
        public FlightplanWaypoint[] GetAllWaypoints() {
            var wp = _selectedAirport.GetWaypoint();
            wp.SetWaypointFlightplanSection(GetFlightplanSection());
            return new FlightplanWaypoint[] { wp };
        }
        public void ClearAllData() {
            _selectedAirport.ClearAll();
            Debug.Log($"Cleared departure airport data.");
        }
        /// <summary>
        /// Clears the selection's waypoint only when the same reference is passed, which leaves a
        /// null that the route builder then includes.
        /// </summary>
        public void EraseWaypoint(FlightplanWaypoint wp) {
            if(wp == _selectedAirport.GetWaypoint())
                _selectedAirport.SetWaypoint(null);
        }

        /// <summary>
        /// Airport sections refuse replacement and only log; TryReplaceWaypointWith never reaches
        /// them because it handles only the SID, enroute and STAR stamps.
        /// </summary>
        public void ReplaceWaypoint(FlightplanWaypoint target, FlightplanWaypoint replacement) {
            Debug.LogError("Can not replace departure airport with waypoint through using ReplaceWaypoint().");
        }

        public bool HasWaypoint(FlightplanWaypoint wp) {
            return GetAllWaypoints().Contains(wp);
        }
    }
    /// <summary>
    /// Carries a route split into phases, separate from FlightplanRoute; it has an approach segment
    /// that FlightplanRoute does not.
    /// </summary>
    public class StructuredRouteArgs {
        private AirportSelection _origin;
        private AirportSelection _destination;
        private FlightplanWaypoint[] departureWaypoints = new FlightplanWaypoint[0];
        private FlightplanWaypoint[] enroutewaypoints = new FlightplanWaypoint[0];
        private FlightplanWaypoint[] arrivalWaypoints = new FlightplanWaypoint[0];
        private FlightplanWaypoint[] approachWaypoints = new FlightplanWaypoint[0];

        /// <summary>
        /// Stores the given arrays by reference, without copying them. Both selections must already
        /// hold airport data, because the log reads each ident.
        /// </summary>
        public StructuredRouteArgs(AirportSelection origin, FlightplanWaypoint[] sid, FlightplanWaypoint[] enroute, FlightplanWaypoint[] star, FlightplanWaypoint[] app, AirportSelection destination) {
            this._origin = origin;
            this._destination = destination;
            this.departureWaypoints = sid;
            this.enroutewaypoints = enroute;
            this.arrivalWaypoints = star;
            this.approachWaypoints = app;
            string DEBUGOUT = $"Structured Route Created:\n";
            DEBUGOUT += $"Origin: {_origin.GetAirportJS().ident}\n";
            DEBUGOUT += $"Departure: {departureWaypoints.Length}\n";
            DEBUGOUT += $"Enroute: {enroute.Length}\n";
            DEBUGOUT += $"Arrival: {arrivalWaypoints.Length}\n";
            DEBUGOUT += $"Approach: {approachWaypoints.Length}\n";
            DEBUGOUT += $"Destination: {destination.GetAirportJS().ident}\n";
            Debug.Log(DEBUGOUT);
        }

        public AirportSelection GetOrigin() => _origin;
        public AirportSelection GetDestination() => _destination;
        /// <summary>
        /// Each setter replaces the stored array with the one passed, again without copying it.
        /// </summary>
        public void SetSIDWaypoints(params FlightplanWaypoint[] waypoints) => departureWaypoints = waypoints;
        public FlightplanWaypoint[] GetDepartureWaypoints() => departureWaypoints;
        public void SetEnrouteWaypoints(params FlightplanWaypoint[] waypoints) => enroutewaypoints = waypoints;
        public FlightplanWaypoint[] GetEnrouteWaypoints() => enroutewaypoints;
        public void SetArrivalWaypoints(params FlightplanWaypoint[] waypoints) => arrivalWaypoints = waypoints;
        public FlightplanWaypoint[] GetArrivalWaypoints() => arrivalWaypoints;
        public void SetApproachWaypoints(params FlightplanWaypoint[] waypoints) => approachWaypoints = waypoints;
        public FlightplanWaypoint[] GetApproachWaypoints() => approachWaypoints;
        
        /// <summary>
        /// Joins the phases in the order origin, SID, enroute, STAR, approach, destination, so it
        /// runs one segment longer than FlightplanRoute's joined list.
        /// </summary>
        public FlightplanWaypoint[] GetCompleteRouteWaypoints() {
            List<FlightplanWaypoint> returnableWaypoints = new List<FlightplanWaypoint>();
            returnableWaypoints.Add(_origin.GetWaypoint());
            returnableWaypoints.AddRange(departureWaypoints);
            returnableWaypoints.AddRange(enroutewaypoints);
            returnableWaypoints.AddRange(arrivalWaypoints);
            returnableWaypoints.AddRange(approachWaypoints);
            returnableWaypoints.Add(_destination.GetWaypoint());

            return returnableWaypoints.ToArray();
        }
    }
}
